/*
 * Network server configuration holding an IP address, a socket id and a ushort maximum connection
 * count.
 */
using System.Net;

namespace Ixmebex.HubComms
{
    public interface INetServer : IPortConfig, ILogging
    {
        IPAddress GetIpAddress();
        void SetIpAddress(IPAddress n);
        uint GetSocketId();
        void SetSocketId(uint n);
        ushort GetMaxConnections();
        void SetMaxConnections(ushort n);
    }
}
