/*
 * Network-client port configuration that also carries a byte-sized port and an IPAddress.
 */
using System.Net;

namespace Ixmebex.HubComms
{
    public interface IEshConfig : INetClient, IPortConfig, ILogging
    {
        byte Port { get; set; }
        IPAddress EshIp { get; set; }
    }
}
