namespace Ixmebex.MessageParser
{
    /// <summary>
    /// ObservationStatusMessage message parser
    /// </summary>
    internal class ObservationStatusMessage_DVLParser : TelegramParser
    {
        /// <summary>
        /// No parameters are defined; the binary DVL parser does not use tp.
        /// </summary>
        public ObservationStatusMessage_DVLParser()
        {
        }
    }
}
