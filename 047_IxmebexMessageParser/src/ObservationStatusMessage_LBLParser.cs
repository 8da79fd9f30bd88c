namespace Ixmebex.MessageParser
{
    /// <summary>
    /// ObservationStatusMessage Telegram parser
    /// </summary>
    internal class ObservationStatusMessage_LBLParser : TelegramParser
    {
        /// <summary>
        /// No parameters are defined; the binary LBL parser does not use tp.
        /// </summary>
        public ObservationStatusMessage_LBLParser()
        {
        }
    }
}
