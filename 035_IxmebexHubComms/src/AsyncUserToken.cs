/*
 * Holds the socket an asynchronous socket operation works on.
 */
using System.Net.Sockets;

namespace Ixmebex.HubComms
{
    class AsyncUserToken
    {
        public Socket m_socket;
    }
}
