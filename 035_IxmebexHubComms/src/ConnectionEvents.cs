using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    // A delegate type for hooking up connection status events.
    public delegate void ConnectionStatusEvent(ConnectionStatus conn);

    // A delegate type for hooking up receipt of marshalled incoming data.
    public delegate bool DataReceivedEvent(ref byte[] bytesReceived);

    // A delegate type for hooking up receipt of marshalled incoming data.
    public delegate void MarshalledDataReceivedEvent(byte[] bytesReceived);
}
