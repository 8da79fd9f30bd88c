namespace Ixmebex.HubHelper
{
    /// <summary>
    ///     Constants indicating the status of the connection to the Hub.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        ///     The connection is opening.
        /// </summary>
        Connecting,
        /// <summary>
        ///     Hub has successfully connected via TCP
        /// </summary>
        Connected,
        /// <summary>
        ///     Connection failed.
        /// </summary>
        Failed,
        /// <summary>
        ///     A connection has been established but there is no Hub
        /// </summary>
        NotConnected
    }
}
