/*
 * UDP settings: a target address, separate send and receive ports, and whether sending is allowed.
 */
using System.Net;

namespace Ixmebex.HubComms
{
    public interface IUdpConfig : IPortConfig
    {
        bool CanSend { get; }
        IPAddress Address { get; set; }
        int SendPort { get; set; }
        int ReceivePort { get; set; }
    }
}
