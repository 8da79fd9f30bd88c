using System;
using System.Net;
using System.Net.Sockets;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    /// <summary>
    /// TCP client to one address and port. Status: Open while connecting, Connected once
    /// connected, ConnectionFailed when the connection can't be made (or drops while m_bRetry
    /// asks for another attempt), DisConnected when it is closed or drops.
    /// </summary>
    public class SocketClient : NetworkClientBase
    {
        public bool m_bRetry;
        private Socket m_socket;
        private readonly byte[] m_buffer = new byte[4096];

        public SocketClient(IPAddress ipAddress, int nPort) : base(ipAddress, nPort)
        {
        }

        public void Init()
        {
            m_bClose = false;
        }

        public override bool IsOpen()
        {
            return m_socket != null && m_socket.Connected;
        }

        public override void Open()
        {
            try
            {
                m_bClose = false;
                m_socket?.Close();
                m_socket = new Socket(m_serverAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                ConnectionUpdate(ConnectionStatus.Open);
                m_socket.BeginConnect(m_serverAddress, m_serverPortNumber, OnConnect, m_socket);
            }
            catch (Exception e)
            {
                Log($"Failed to connect to {m_serverAddress}:{m_serverPortNumber}, {e.Message}");
                ConnectionUpdate(ConnectionStatus.ConnectionFailed);
            }
        }

        private void OnConnect(IAsyncResult ar)
        {
            var socket = (Socket)ar.AsyncState;
            try
            {
                socket.EndConnect(ar);
            }
            catch (Exception e)
            {
                if (!m_bClose)
                {
                    Log($"Failed to connect to {m_serverAddress}:{m_serverPortNumber}, {e.Message}");
                    ConnectionUpdate(ConnectionStatus.ConnectionFailed);
                }
                return;
            }
            ConnectionUpdate(ConnectionStatus.Connected);
            StartRead(socket);
        }

        private void StartRead(Socket socket)
        {
            try
            {
                socket.BeginReceive(m_buffer, 0, m_buffer.Length, SocketFlags.None, OnCompleteRead, socket);
            }
            catch (Exception)
            {
                Dropped(socket);
            }
        }

        protected override void OnCompleteRead(IAsyncResult asyncResult)
        {
            var socket = (Socket)asyncResult.AsyncState;
            int nRead;
            try
            {
                nRead = socket.EndReceive(asyncResult);
            }
            catch (Exception)
            {
                nRead = 0;
            }
            if (nRead <= 0)
            {
                Dropped(socket);
                return;
            }
            System.Threading.Interlocked.Add(ref m_totalBytesRead, nRead);
            byte[] data = new byte[nRead];
            Array.Copy(m_buffer, data, nRead);
            DataReceived(ref data);
            StartRead(socket);
        }

        private void Dropped(Socket socket)
        {
            try { socket.Close(); } catch (Exception) { }
            if (m_bClose || socket != m_socket)
                return;
            ConnectionUpdate(m_bRetry ? ConnectionStatus.ConnectionFailed : ConnectionStatus.DisConnected);
        }

        public override bool Transmit(byte[] dataToWrite)
        {
            Socket socket = m_socket;
            if (socket == null || !socket.Connected)
                return false;
            try
            {
                socket.BeginSend(dataToWrite, 0, dataToWrite.Length, SocketFlags.None, OnCompleteWrite, socket);
            }
            catch (Exception e)
            {
                Log($"Failed to send to {m_serverAddress}:{m_serverPortNumber}, {e.Message}");
                return false;
            }
            return true;
        }

        protected override void OnCompleteWrite(IAsyncResult asyncResult)
        {
            var socket = (Socket)asyncResult.AsyncState;
            try
            {
                int nSent = socket.EndSend(asyncResult);
                System.Threading.Interlocked.Add(ref m_totalBytesSent, nSent);
            }
            catch (Exception)
            {
                Dropped(socket);
            }
        }

        public override void Close()
        {
            m_bClose = true;
            Socket socket = m_socket;
            m_socket = null;
            if (socket != null)
            {
                try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
                socket.Close();
            }
            ConnectionUpdate(ConnectionStatus.DisConnected);
        }
    }
}
