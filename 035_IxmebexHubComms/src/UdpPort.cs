/*
 * Sends and receives UDP datagrams for the hub on top of NetworkClientBase. The three-argument
 * constructor gives the port a target to send to, while the one-argument form only listens. Open
 * binds a UdpClient to the listen port and starts an asynchronous receive loop, or, with no listen
 * port, creates an unbound IPv4 client that only sends; either outcome is reported through
 * ConnectionUpdate. Each completed receive is counted, handed to DataReceived and followed by a
 * new BeginReceive, and each completed send adds to the sent-byte counter.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Ixmebex.Helpers;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public class UdpPort : NetworkClientBase
    {
        /// <summary>
        /// Set true once Open has created the client, and false after a failed Open or a Close;
        /// IsOpen returns it.
        /// </summary>
        private bool m_isOpen;
        /// <summary>
        /// Created in Open and used for both sending and receiving. Before Open it is null, so a
        /// Transmit at that point fails inside its try, logs the error and returns false.
        /// </summary>
        private UdpClient m_client;
        /// <summary>
        /// Local port to bind and receive on; zero or less makes Open create a send-only client.
        /// </summary>
        private readonly int m_listenPort;

        /// <summary>
        /// Port that sends to ipAddress:port and also listens on listener when that number is
        /// positive.
        /// </summary>
        public UdpPort(IPAddress ipAddress, int port, int listener) : base(ipAddress,port)
        {
            if (ipAddress.GetAddressBytes()[0] == 0 && port > 0)
                m_serverAddress = IPAddress.Loopback;
            
            m_listenPort = listener;

            // CanSend is get-only, so it is fixed here for the life of the port.
            CanSend = true;
        }

        /// <summary>
        /// Receive-only port: the target is IPAddress.Any with port 0 and CanSend is false, so
        /// Transmit always returns false.
        /// </summary>
        public UdpPort(int listener) : base(IPAddress.Any, 0)
        {
            m_listenPort = listener;

            CanSend = false;
        }

        public bool CanSend { get; }

        #region Implementation of INetworkClientBase
        public override bool IsOpen()
        {
            return m_isOpen;
        }

        public override void Open()
        {
            try
            {
                // A positive listen port binds the client to that port, so it receives there and
                // also sends from it.
                if (m_listenPort > 0)
                {
                    Log(string.Format("Start listening on port {0}", m_listenPort));
                    m_client = new UdpClient(m_listenPort);
                    // Starts the receive loop; OnCompleteRead starts the next receive after each
                    // datagram.
                    m_client.BeginReceive(OnCompleteRead, null);
                }
                else
                {
                    Log(string.Format("Prepare a Udp client for sending to {0}:{1}", m_serverAddress, m_serverPortNumber));
                    // With no listen port, no receive is started, so this client never delivers
                    // incoming data.
                    m_client = new UdpClient(AddressFamily.InterNetwork);
                }
                
                // Reached only after the client exists and, when listening, the first receive has
                // been started.
                m_isOpen = true;
                ConnectionUpdate(ConnectionStatus.OPEN);
            }
            catch (Exception e)
            {
                // Any failure, such as the listen port already being in use, leaves the port
                // closed and reports ERROR.
                m_isOpen = false;
                Log(string.Format("Failed to open UDP port {0}, {1}", m_listenPort, e));
                ConnectionUpdate(ConnectionStatus.ERROR);
            }
        }

        public override void Close()
        {
            // Closing the client makes a pending BeginReceive end with an exception, which
            // OnCompleteRead logs and reports as CLOSED.
            m_client?.Close();
            m_isOpen = false;
            ConnectionUpdate(ConnectionStatus.CLOSED);
        }

        /// <summary>
        /// Returns true once the send has been queued, not when it completes; the byte count is
        /// added later in OnCompleteWrite.
        /// </summary>
        public override bool Transmit(byte[] dataToWrite)
        {
            // A receive-only port, or a target still at IPAddress.Any, refuses the send before any
            // socket call.
            if (!CanSend || m_serverAddress.Equals(IPAddress.Any))
                return false;
            IPEndPoint ipEndPoint = new IPEndPoint(m_serverAddress, m_serverPortNumber);
            try
            {
                // The endpoint is passed as the async state, but OnCompleteWrite does not read it.
                m_client.BeginSend(dataToWrite,dataToWrite.Length, ipEndPoint, OnCompleteWrite, ipEndPoint);
            }
            catch (Exception e)
            {
                Log(string.Format("Failed to send to {0}, {1}", ipEndPoint, e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Completes one asynchronous receive on a callback thread, which is why the counter is
        /// updated with Interlocked.
        /// </summary>
        protected override void OnCompleteRead(IAsyncResult asyncResult)
        {
            // EndReceive fills ep with the sender's address, but the address is not passed on to
            // listeners.
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                var bytesRead = m_client.EndReceive(asyncResult, ref ep);
                // An empty datagram is neither counted nor forwarded, but the receive loop still
                // continues.
                if (bytesRead.Length != 0)
                {
                    // Keep count of bytes received.
                    System.Threading.Interlocked.Add(ref m_totalBytesRead, bytesRead.Length);

                    // Tell anyone who wants to know, new bytes have arrived.
                    DataReceived(ref bytesRead);
                }

                // Start a new read.
                m_client.BeginReceive(OnCompleteRead, null);
            }
            catch (Exception e)
            {
                // Any failure, including the one caused by a closed client, ends the loop because
                // no new receive is started, and is reported as CLOSED.
                Log(string.Format("OnCompleteRead: {0}", e));
                ConnectionUpdate(ConnectionStatus.CLOSED);
            }
        }

        /// <summary>
        /// Finishes a send started by Transmit; a failure is only logged and does not change the
        /// connection status.
        /// </summary>
        protected override void OnCompleteWrite(IAsyncResult asyncResult)
        {
            try
            {
                var nSent = m_client.EndSend(asyncResult);
                // A zero or negative byte count leaves the sent counter unchanged.
                if (nSent <= 0)
                    return;
                // Keep count of bytes sent.
                System.Threading.Interlocked.Add(ref m_totalBytesSent, nSent);
            }
            catch (Exception e)
            {
                Log(string.Format("OnCompleteWrite: {0}", e));
            }
        }
        #endregion
    }
}
