/*
 * Network client configuration holding a numeric socket id, a target IP address and a retry
 * switch, on top of the port and logging settings.
 */
using System.Net;
using System.Net.Sockets;
using Ixmebex.Helpers;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public interface INetClient : IPortConfig, ILogging
    {
        uint GetSocketId();
        void SetSocketId(uint n);
        IPAddress GetIpAddress();
        void SetIpAddress(IPAddress n);
        bool GetRetry();
        void SetRetry(bool b);
    }
}
