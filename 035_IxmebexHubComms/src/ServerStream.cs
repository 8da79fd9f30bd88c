/*
 * Connection adapter for a listening socket server. Open builds a SocketServer from the INetServer
 * settings, subscribes to its status and received data, and opens it. Writes go to Transmit and
 * are sent only while the status is Connected, and Close detaches the handlers around closing the
 * server.
 */
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public class ServerStream : Connection
    {
        protected INetServer m_config;
        protected NetworkClientBase m_port;

        public ServerStream(INetServer ns) : base(ns, null, null)
        {
            m_config = ns;
        }

        public override void Open()
        {
            // Each Open builds a new SocketServer and replaces m_port with it.
            SocketServer ss = new SocketServer((int)m_config.GetMaxConnections(), m_config.GetIpAddress(), (int)m_config.GetSocketId() );
            ss.Init();
            m_port = ss;

            m_port.SubscribeToConnectionStatus(ConnectionUpdate);
            m_port.SubscribeForReception(DataReceived);
            m_port.Open();
        }

        public override void Close()
        {
            if (m_port != null)
            {
                // Uses the same teardown order as SerialStream: reception is detached first and
                // the status handler last.
                m_port.UnSubscribeForReception(DataReceived);
                m_port.Close();
                m_port.UnsubscribeToConnectionStatus(ConnectionUpdate);
            }
            base.Close();
        }

        /// <summary>
        /// Reports zero rates until Open has created a server.
        /// </summary>
        public override void GetCounters(out int nReceivedBytes, out int nSentBytes)
        {
            if (m_port != null)
            {
                m_port.GetCounters(out nReceivedBytes, out nSentBytes);
            }
            else
            {
                nReceivedBytes = 0;
                nSentBytes = 0;
            }
        }

        public override void Write(ref byte[] data)
        {
            if (m_connected != ConnectionStatus.Connected)
                return;
            base.Write(ref data);
            m_port.Transmit(data);
        }
        
        public override ConnectionStatus GetStatus()
        {
            return m_connected;
        }
    }
}
