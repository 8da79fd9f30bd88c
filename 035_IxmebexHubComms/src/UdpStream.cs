/*
 * Connection that carries a port's traffic over UDP using the settings in an IUdpConfig. Open
 * builds a UdpPort, send-capable or listen-only as CanSend says, hooks this connection's status
 * and receive handlers onto it, then opens it. Close unhooks and closes the port before the base
 * close. Counters are read from the port, and Write passes data through the base Write before
 * transmitting it.
 */
using Ixmebex.Helpers;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public class UdpStream : Connection
    {
        private readonly IUdpConfig m_config;
        private UdpPort m_port;
        
        public UdpStream(IUdpConfig config) : base(config, null, null)
        {
            m_config = config;
        }

        #region
        public override void Open()
        {
            m_port = m_config.CanSend
                ? new UdpPort(m_config.Address, m_config.SendPort, m_config.ReceivePort)
                : new UdpPort(m_config.ReceivePort);
            // Subscribing before Open lets the OPEN or ERROR update raised by UdpPort.Open reach
            // this connection.
            m_port.SubscribeToConnectionStatus(ConnectionUpdate);
            m_port.SubscribeForReception(DataReceived);
            m_port.Open();
        }

        public override void Close()
        {
            // A Close before any Open skips the port and runs only the base close.
            if (m_port != null)
            {
                m_port.UnSubscribeForReception(DataReceived);
                m_port.Close();
                // Status is unsubscribed after Close so the CLOSED update raised by UdpPort.Close
                // still reaches this connection.
                m_port.UnsubscribeToConnectionStatus(ConnectionUpdate);
            }
            base.Close();
        }

        public override void GetCounters(out int nReceivedBytes, out int nSentBytes)
        {
            if (m_port != null)
            {
                m_port.GetCounters(out nReceivedBytes, out nSentBytes);
                return;
            }
            // Before Open there is no port, so both counters read zero.
            nReceivedBytes = 0;
            nSentBytes = 0;
        }

        public override void Write(ref byte[] data)
        {
            // A write to a listen-only port, or before Open, is dropped without calling the base
            // Write.
            if (m_port == null || !m_port.CanSend)
                return;
            
            // The base Write gets data by ref, so whatever array it leaves in data is the one
            // Transmit sends.
            base.Write(ref data);
            m_port.Transmit(data);
        }
        #endregion
    }
}
