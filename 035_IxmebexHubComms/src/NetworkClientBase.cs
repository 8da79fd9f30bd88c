/*
 * Abstract base for network clients. It stores the server address and port and exposes
 * subscribable events for received data and connection status. It also turns raw byte totals into
 * per-second rates. Subclasses add to m_totalBytesRead and m_totalBytesSent. A one-second timer,
 * running only while the status is Connected, copies those totals into the rate fields and zeroes
 * them. ConnectionUpdate is where status is recorded, subscribers are notified, errors are logged
 * with the caller's location, and the timer is started or stopped.
 */
using Ixmebex.HubHelper;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Timers;

namespace Ixmebex.HubComms
{
    public abstract class NetworkClientBase : MarshalByRefObject
    {
        protected event DataReceivedEvent ReceiveDataEvent;
        protected event System.Action<ConnectionStatus> ConnectedEvent;

        /// <summary>
        /// While true, a ConnectionError status is still recorded but is not passed to
        /// ConnectedEvent subscribers.
        /// </summary>
        protected bool m_bClose;
        protected IPAddress m_serverAddress;
        protected int m_serverPortNumber;
        /// <summary>
        /// Running totals for the current one-second window. They are reset by each timer tick.
        /// </summary>
        protected int m_totalBytesRead;
        protected int m_totalBytesSent;
        /// <summary>
        /// Rates from the last completed window, as reported by GetCounters.
        /// </summary>
        protected int m_nBpsRead;
        protected int m_nBpsSent;

        protected Timer m_tmTicker;

        protected ConnectionStatus m_connected = ConnectionStatus.NeverConnected;
        public ConnectionStatus Connected { get { return m_connected; } }
        public abstract bool IsOpen();
        public abstract void Open();
        public abstract void Close();
        public abstract bool Transmit(byte[] dataToWrite);

        protected abstract void OnCompleteRead(System.IAsyncResult asyncResult);
        protected abstract void OnCompleteWrite(IAsyncResult asyncResult);

        protected NetworkClientBase(IPAddress ipAddress, int nPort )
        {
            m_serverAddress = ipAddress;
            m_serverPortNumber = nPort;
            m_totalBytesRead = 0;
            m_totalBytesSent = 0;
            m_nBpsRead = 0;
            m_nBpsSent = 0;

            // Not started here; ConnectionUpdate starts it once the status becomes Connected.
            m_tmTicker = new Timer(1000);
            m_tmTicker.Elapsed += m_tmTicker_Elapsed;
        }

        /// <summary>
        /// For example, if 2048 bytes were read during the last second, m_nBpsRead becomes 2048 and
        /// the running total starts again at zero.
        /// </summary>
        private void m_tmTicker_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_nBpsSent = m_totalBytesSent;
            m_nBpsRead = m_totalBytesRead;
            m_totalBytesRead = 0;
            m_totalBytesSent = 0;
        }

        /// <summary>
        /// Reports the last one-second rates, not cumulative totals.
        /// </summary>
        public void GetCounters(out int receivedBytes, out int sentBytes)
        {
            receivedBytes = m_nBpsRead;
            sentBytes = m_nBpsSent;
        }

        public void SubscribeForReception(DataReceivedEvent rxDataHandler)
        {
            ReceiveDataEvent += rxDataHandler;
        }

        public void UnSubscribeForReception(DataReceivedEvent rxDataHandler)
        {
            ReceiveDataEvent -= rxDataHandler;
        }
        /// <summary>
        /// The array is passed by reference, so a handler may replace it.
        /// </summary>
        protected void DataReceived(ref byte[] data)
        {
            ReceiveDataEvent?.Invoke(ref data);
        }

        /// <summary>
        /// Logging is skipped when no error logger has been set up.
        /// </summary>
        protected void Log(string sMsg)
        {
            if( FileWriter.m_errorLogging != null )
                FileWriter.m_errorLogging.LogMsg( sMsg );
        }
        public void SubscribeToConnectionStatus(System.Action<ConnectionStatus> ev)
        {
            ConnectedEvent += ev;
        }

        public void UnsubscribeToConnectionStatus(System.Action<ConnectionStatus> ev)
        {
            ConnectedEvent -= ev;
        }

        protected void ConnectionUpdate(ConnectionStatus conn)
        {
            m_connected = conn;
            // Suppresses only error notifications after a close has been flagged. Every other
            // status still reaches subscribers.
            if (false == m_bClose || conn != ConnectionStatus.ConnectionError)
                ConnectedEvent?.Invoke(conn);

            if (conn == ConnectionStatus.ConnectionError)
            {
                string sVer = Assembly.GetEntryAssembly().GetName().Version.ToString();
                // Frame 1 is the method that called ConnectionUpdate, so the log shows where the
                // error was raised. File name and line number depend on debug symbols being
                // available.
                var t = new StackFrame(1, true);
                var path = t.GetFileName();
                var line = t.GetFileLineNumber().ToString();
                string method = t.GetMethod().ToString();
                var sMsg = $"Connection {m_serverAddress}:{m_serverPortNumber}: {conn}";
                sMsg += $"  |  {sVer,10} $ {path,10} $ {method,10} $ {line,10}";
                Log( sMsg );
            }
            
            // Rates are only sampled while connected. Any other status freezes them at their last
            // values.
            if( m_connected == ConnectionStatus.Connected)
                m_tmTicker.Start();
            else
                m_tmTicker.Stop();
        }

        /// <summary>
        /// Returning null gives this remoting object an unlimited lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
