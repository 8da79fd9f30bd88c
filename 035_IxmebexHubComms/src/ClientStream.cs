/*
 * Connects to a network endpoint through socket clients. Open creates a SocketClient for the
 * configured address and port, routes its status and received data into this Connection, and opens
 * it. For the Nsh stream type a second control socket is opened on the next port number and is
 * used only to send break requests. Close shuts both sockets before the base close.
 */
using System.Text;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {
    /// <summary>
    /// A constructor of telegrams client stream.
    /// </summary>
    public class ClientStream : Connection {

        private NetworkClientBase m_port;
        private readonly INetClient m_config;
        private NetworkClientBase m_ctlPort;

        /// <summary>
        /// Constructor
        /// </summary>
        public ClientStream(INetClient nc) : base(nc, null, null) {
            m_config = nc;
        }

        public override void Open() {
            // Only this data socket takes the retry setting.
            SocketClient port = new SocketClient(m_config.GetIpAddress(), (int)m_config.GetSocketId()) { m_bRetry = m_config.GetRetry() };
            port.Init();

            m_port = port;
            // From here on, status changes and received bytes reach this Connection's handlers.
            m_port.SubscribeToConnectionStatus(ConnectionUpdate);
            m_port.SubscribeForReception(DataReceived);
            m_port.Open();

            if(!m_config.IsType(StreamFormat.Nsh)) {
                return;
            }

            // The control socket uses the data port plus one, e.g. data on 4001 gives control on
            // 4002, and has no status or reception subscription.
            port = new SocketClient(m_config.GetIpAddress(), (int) m_config.GetSocketId() + 1);
            port.Init();

            m_ctlPort = port;
            m_ctlPort.Open();
        }

        public override void SendBreak(int nDuration) {
            if(!m_config.IsType(StreamFormat.Nsh) && !m_config.IsType(StreamFormat.Esh)) {
                return;
            }

            // Returns without sending when no control socket was opened or it is not open.
            if(m_ctlPort == null || !m_ctlPort.IsOpen()) {
                return;
            }

            // The request is plain ASCII text, e.g. "Break 250" for a duration of 250.
            byte[] data = Encoding.ASCII.GetBytes($"Break {nDuration}");
            m_ctlPort.Transmit(data);
        }

        public override void Close() {
            m_port?.Close();
            m_ctlPort?.Close();
            base.Close();
        }

        public override void GetCounters(out int receivedBytes, out int sentBytes) {
            // Reports zero for both counts when no socket exists yet.
            receivedBytes = sentBytes = 0;
            m_port?.GetCounters(out receivedBytes, out sentBytes);
        }

        public override void Write(ref byte[] data) {
            if (m_connected != ConnectionStatus.Connected) {
                return;
            }
            // Writes are dropped unless the status is Connected; the base class sees the data before it
            // is sent.
            base.Write(ref data);
            m_port.Transmit(data);
        }
    }

}
