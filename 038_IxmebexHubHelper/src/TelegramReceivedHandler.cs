namespace Ixmebex.HubHelper { 
    /// <summary>
    ///     Handler for a Telegram received from a Hub
    /// </summary>
    public delegate void TelegramReceivedHandler(Telegram tData);
}
