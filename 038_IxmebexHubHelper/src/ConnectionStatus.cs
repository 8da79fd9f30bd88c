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
        NotConnected,
        // further states named by the connections (035) and their clients (018, 069)
        Disconnected,
        Error,
        ConnectionFailed,
        ConnectionError,
        NeverConnected,
        Listening,
        Open,
        Opened,
        Openning,
        Closing,
        Closed,
        IConnected,
        Invalid,
        Absent,
        Pending,
        Idle,
        Timeout,
        Stopped,
        PortError,
        CONNECTED,
        // names that differ only in spelling stand for the same state
        DisConnected = Disconnected,
        IDisconnected = Disconnected,
        OPEN = Open,
        CLOSED = Closed,
        ERROR = Error,
    }
}
