using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    /// <summary>
    /// TCP listener on one address and port, accepting up to a maximum number of clients. Data from
    /// any client is passed on as received; data transmitted goes to every connected client.
    /// Status: Listening while no client is connected, Connected while at least one is.
    /// </summary>
    public class SocketServer : NetworkClientBase
    {
        private readonly int m_maxConnections;
        private TcpListener m_listener;
        private readonly List<Socket> m_clients = new List<Socket>();
        // Taken around a change of the client list and its status report, so a drop and an accept
        // at the same moment are reported in the order they happened (not taken by Transmit).
        private readonly object m_statusLock = new object();
        private const int m_bufferSize = 4096;

        public SocketServer(int maxConnections, IPAddress ipAddress, int nPort) : base(ipAddress, nPort)
        {
            m_maxConnections = maxConnections > 0 ? maxConnections : 1;
        }

        public void Init()
        {
            m_bClose = false;
        }

        public override bool IsOpen()
        {
            return m_listener != null;
        }

        public override void Open()
        {
            try
            {
                m_bClose = false;
                m_listener = new TcpListener(m_serverAddress, m_serverPortNumber);
                m_listener.Start();
                Log($"Listening on {m_serverAddress}:{m_serverPortNumber}");
                ConnectionUpdate(ConnectionStatus.Listening);
                m_listener.BeginAcceptSocket(OnAccept, m_listener);
            }
            catch (Exception e)
            {
                Log($"Failed to listen on {m_serverAddress}:{m_serverPortNumber}, {e.Message}");
                m_listener = null;
                ConnectionUpdate(ConnectionStatus.ConnectionFailed);
            }
        }

        private void OnAccept(IAsyncResult ar)
        {
            var listener = (TcpListener)ar.AsyncState;
            Socket client;
            try
            {
                client = listener.EndAcceptSocket(ar);
            }
            catch (Exception)
            {
                // the listener has been stopped
                return;
            }

            bool bAccepted;
            lock (m_statusLock)
            {
                lock (m_clients)
                {
                    // a client that has closed before its end of data was read makes room
                    if (m_clients.Count >= m_maxConnections)
                        m_clients.RemoveAll(c => c.Poll(0, SelectMode.SelectRead) && c.Available == 0);
                    bAccepted = m_clients.Count < m_maxConnections;
                    if (bAccepted)
                        m_clients.Add(client);
                }
                if (bAccepted)
                    ConnectionUpdate(ConnectionStatus.Connected);
            }

            if (bAccepted)
            {
                StartRead(new AsyncUserToken { m_socket = client }, new byte[m_bufferSize]);
            }
            else
            {
                Log($"{m_serverAddress}:{m_serverPortNumber} refused a client, {m_maxConnections} connected");
                client.Close();
            }

            try
            {
                listener.BeginAcceptSocket(OnAccept, listener);
            }
            catch (Exception)
            {
                // the listener has been stopped
            }
        }

        private void StartRead(AsyncUserToken token, byte[] buffer)
        {
            try
            {
                token.m_socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnCompleteRead, Tuple.Create(token, buffer));
            }
            catch (Exception)
            {
                DropClient(token.m_socket);
            }
        }

        protected override void OnCompleteRead(IAsyncResult asyncResult)
        {
            var state = (Tuple<AsyncUserToken, byte[]>)asyncResult.AsyncState;
            Socket client = state.Item1.m_socket;
            int nRead;
            try
            {
                nRead = client.EndReceive(asyncResult);
            }
            catch (Exception)
            {
                nRead = 0;
            }

            if (nRead <= 0)
            {
                DropClient(client);
                return;
            }

            System.Threading.Interlocked.Add(ref m_totalBytesRead, nRead);
            byte[] data = new byte[nRead];
            Array.Copy(state.Item2, data, nRead);
            DataReceived(ref data);

            StartRead(state.Item1, state.Item2);
        }

        private void DropClient(Socket client)
        {
            lock (m_statusLock)
            {
                bool bNoneLeft;
                lock (m_clients)
                {
                    if (!m_clients.Remove(client))
                        return;
                    bNoneLeft = m_clients.Count == 0;
                }
                if (bNoneLeft && !m_bClose)
                    ConnectionUpdate(ConnectionStatus.Listening);
            }
            try { client.Close(); } catch (Exception) { }
        }

        public override bool Transmit(byte[] dataToWrite)
        {
            Socket[] clients;
            lock (m_clients)
            {
                clients = m_clients.ToArray();
            }
            bool bSent = false;
            foreach (Socket client in clients)
            {
                try
                {
                    client.BeginSend(dataToWrite, 0, dataToWrite.Length, SocketFlags.None, OnCompleteWrite, client);
                    bSent = true;
                }
                catch (Exception e)
                {
                    Log($"Failed to send to a client of {m_serverPortNumber}, {e.Message}");
                    DropClient(client);
                }
            }
            return bSent;
        }

        protected override void OnCompleteWrite(IAsyncResult asyncResult)
        {
            var client = (Socket)asyncResult.AsyncState;
            try
            {
                int nSent = client.EndSend(asyncResult);
                System.Threading.Interlocked.Add(ref m_totalBytesSent, nSent);
            }
            catch (Exception)
            {
                DropClient(client);
            }
        }

        public override void Close()
        {
            m_bClose = true;
            try
            {
                m_listener?.Stop();
            }
            catch (Exception)
            {
            }
            m_listener = null;

            Socket[] clients;
            lock (m_clients)
            {
                clients = m_clients.ToArray();
                m_clients.Clear();
            }
            foreach (Socket client in clients)
            {
                // reset rather than wait out the close, so the port can be opened again at once
                // (configuration reload)
                try { client.LingerState = new LingerOption(true, 0); } catch (Exception) { }
                client.Close();
            }
            ConnectionUpdate(ConnectionStatus.Disconnected);
        }
    }
}
