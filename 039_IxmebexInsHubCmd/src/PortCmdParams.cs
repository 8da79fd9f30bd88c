/*
 * Holds parameter sets for three port kinds. Each passes id, name, type and format to an abstract
 * base that stores them as read-only properties. The serial and UDP kinds fix their type text to
 * "Serial" and "Udp", while the network kind takes its type from the caller. ReplacePortCmdParams
 * tells the kinds apart by the interface each one implements.
 */
namespace Ixmebex.InsHubCmd
{
    public abstract class PortCmdParams : IPortParams
    {
        public ushort Id { get; }
        public string Name { get; }
        public string Type { get; }
        public string Format { get; }

        protected PortCmdParams(ushort id, string name, string type, string format)
        {
            Id = id;
            Name = name;
            Type = type;
            Format = format;
        }
    }

    /// <summary>
    /// The constructor takes format before portId and baud, and type is not a parameter.
    /// </summary>
    public class SerialCmdParams : PortCmdParams, ISerialParams
    {
        public SerialCmdParams(ushort id, string name, string format, string portId, string baud)
            : base(id, name, "Serial", format)
        {
            PortId = portId;
            Baud = baud;
        }

        public string PortId { get; }
        public string Baud { get; }
    }

    public class NetCmdParams : PortCmdParams, INetParams
    {
        /// <summary>
        /// The type is passed through unchanged, so the caller chooses the network port's type
        /// text.
        /// </summary>
        public NetCmdParams(ushort id, string name, string type, string format, string address, string socket)
            : base(id, name, type, format)
        {
            Address = address;
            Socket = socket;
        }

        public string Address { get; }
        public string Socket { get; }
    }

    public class UdpCmdParams : PortCmdParams, IUdpParams
    {
        /// <summary>
        /// The constructor takes send before receive, while ReplacePortCmdParams writes the receive
        /// port (UI) before the send port (UO).
        /// </summary>
        public UdpCmdParams(ushort id, string name, string format, string address, string send, string receive)
            : base(id, name, "Udp", format)
        {
            Address = address;
            SendPort = send;
            ReceivePort = receive;
        }

        public string Address { get; }
        public string SendPort { get; }
        public string ReceivePort { get; }
    }
}
