/*
 * Extends SerialPort with asynchronous reads and writes, connection-state events, per-second byte
 * rates and a timed break signal. Every constructor calls InitialiseAsyncCallbackSubSystem, which
 * creates the callbacks and two timers. Open starts a read loop: BeginRead fills a fixed 64 KiB
 * buffer, and OnCompleteRead copies each chunk into a new array, raises ReceiveDataEvent and posts
 * the next read while the port stays open. Failures are stored as text with SetError and usually
 * reported as ConnectionError, and a failed read also closes the port. UpdateConnectionState
 * raises ConnectedEvent only when the state actually changes.
 */
using Microsoft.Win32;
using Ixmebex.HubHelper;
using Ixmebex.SerialPortTester;
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Ixmebex.HubComms
{
    public class Serialport : SerialPort
    {
        public event DataReceivedEvent ReceiveDataEvent;

        /// <summary>
        /// Running total of bytes delivered by OnCompleteRead. It is shown only in ErrorReceived
        /// messages and is never reset.
        /// </summary>
        private ulong m_numberOfBytesWritten;
        protected string m_sLastError = "";

        /// <summary>
        /// Returns the stored error and clears it, so a second call returns an empty string.
        /// </summary>
        public string GetLastError()
        {
            string sErr = m_sLastError;
            m_sLastError = "";
            return sErr;
        }
        protected void SetError(string sErr)
        {
            m_sLastError = sErr;
        }
        public event ConnectionStatusEvent ConnectedEvent;

        /// <summary>
        /// 65,536 bytes, so one completed read delivers at most this many.
        /// </summary>
        private readonly byte[] m_receiveBuffer = new byte[4096 * 16];
        private AsyncCallback m_asyncReadCallback;
        private AsyncCallback m_asyncWriteCallback;

        /// <summary>
        /// Totals for the current one-second window. m_tmTicker moves them into m_bpsRead and
        /// m_bpsSent.
        /// </summary>
        private int m_totalReceivedBytes;
        private int m_totalSentBytes;
        private int m_bpsRead;
        private int m_bpsSent;

        private System.Timers.Timer m_tmTicker;
        public ConnectionStatus m_connected = ConnectionStatus.NeverConnected;

        public int m_nBreakDuration = 80;   // Break command time in milliseconds.
        /// <summary>
        /// Holds the break state for m_nBreakDuration and then releases it.
        /// </summary>
        System.Timers.Timer m_tmBreakTimer;

        #region Constructors
        /// <summary>
        /// Every constructor runs the same setup, so callbacks, timers and the error handler exist
        /// whichever overload is used.
        /// </summary>
        public Serialport() : base()
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName) : base(sPortName)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(System.ComponentModel.IContainer iContainer) : base(iContainer)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int nBaudRate) : base(sPortName, nBaudRate)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int baudrate, Parity parity) : base(sPortName, baudrate, parity)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int baudrate, Parity parity, int databits) : base(sPortName, baudrate, parity, databits)
        {
            InitialiseAsyncCallbackSubSystem();
        }

        public Serialport(string sPortName, int baudrate, Parity parity, int databits, StopBits stopbits) : base(sPortName, baudrate, parity, databits, stopbits)
        {
            InitialiseAsyncCallbackSubSystem();
        }
        #endregion

        /// <summary>
        /// This hides SerialPort.Open, and only calls made through a Serialport reference reach
        /// this version. Each call first waits 100 ms, even when the port is already open.
        /// </summary>
        public void Open()
        {
            try
            {
                Thread.Sleep(100);
                if (false == IsOpen)
                {
                    // Counters are cleared so figures from an earlier session do not show up in
                    // the new one.
                    m_bpsRead = 0;
                    m_bpsSent = 0;
                    m_totalReceivedBytes = 0;
                    m_totalSentBytes = 0;

                    // Connecting is raised before the port opens. Connected is raised only after
                    // the first read has been posted.
                    UpdateConnectionState(ConnectionStatus.Connecting);
                    SerialPortFixer.Execute(PortName);
                    base.Open();
                    // Handshaking is turned off and RTS asserted after the open succeeds.
                    Handshake = Handshake.None;
                    RtsEnable = true;

                    // The port itself is passed as the state, and OnCompleteRead passes it on to
                    // every following read.
                    BaseStream.BeginRead(m_receiveBuffer, 0, m_receiveBuffer.Length, m_asyncReadCallback, this);
                    UpdateConnectionState(ConnectionStatus.Connected);
                    m_tmTicker.Start();
                }
                else
                    UpdateConnectionState(ConnectionStatus.Connected);
            }
            catch (Exception err)
            {
                // Any failure, including one from base.Open, leaves the error text and a
                // ConnectionError state.
                SetError( err.ToString());
                UpdateConnectionState(ConnectionStatus.ConnectionError);
            }
        }

        private void Serialport_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            System.Console.WriteLine( $"Port {PortName} - {e.EventType.ToString()} Error Found @ {m_numberOfBytesWritten}" );
        }

        /// <summary>
        /// This hides SerialPort.Close in the same way Open does.
        /// </summary>
        public void Close()
        {
            try
            {
                // The ticker is stopped first so the rates freeze. NeverConnected is reported
                // before the port is actually closed.
                m_tmTicker.Stop();
                UpdateConnectionState(ConnectionStatus.NeverConnected);
                base.Close();
            }
            catch (Exception err)
            {
                SetError(err.ToString());
            }
        }

        public void WriteAsync(byte[] dataToWrite)
        {
            try
            {
                // Data is dropped silently when the port is closed or the array is null.
                if (false == IsOpen || null == dataToWrite)
                    return;

                if (false == BaseStream.CanWrite)
                    return;

                BaseStream.BeginWrite(dataToWrite, 0, dataToWrite.Length, m_asyncWriteCallback, this);
                // Bytes are counted when the write is started, not when it completes.
                m_totalSentBytes += dataToWrite.Length;
            }
            catch (Exception err)
            {
                UpdateConnectionState(ConnectionStatus.ConnectionError);
                SetError(err.ToString());
            }
        }

        /// <summary>
        /// Returns the rates from the last one-second window.
        /// </summary>
        public void GetCounters(out int read, out int sent)
        {
            read = m_bpsRead;
            sent = m_bpsSent;
        }

        public void SendBreak()
        {
            try
            {
                if (false == IsOpen)
                    return;

                // A zero or negative duration keeps the previous interval, which starts at 80 ms.
                if (m_nBreakDuration > 0)
                    m_tmBreakTimer.Interval = m_nBreakDuration;
                // The line stays in the break state until m_tmBreakTimer elapses and clears it.
                BreakState = true;
                m_tmBreakTimer.Start();
            }
            catch (Exception err)
            {
                SetError(err.ToString());
            }
        }


        #region Comms Helper Functions
        public static string[] GetPortNames()
        {
            // If anything throws, the array held at that moment is returned. That is the single
            // null entry if listing the ports failed.
            string[] ports = new string[1];
            try
            {
                ports = SerialPort.GetPortNames();     // normal way Standard
                // The first three characters of each name are dropped so only the remainder is
                // compared when sorting. "COM" is put back afterwards, so "COM12" is sorted as
                // "12" and returned as "COM12".
                for (int index = 0; index != ports.Length; index++)
                    ports[index] = ports[index].Remove(0, 3);
                Array.Sort(ports, new ns.NumericComparer());
                for (int index = 0; index != ports.Length; index++)
                    ports[index] = ports[index].Insert(0, "COM");
            }
            catch (Exception)
            {
            }

            return ports;
        }


        // Extracts the list of serial ports from the Registry ...
        protected static string m_sRegKey = $"Hardware\\DeviceMap\\SerialComm";
        /// <summary>
        /// Each value name is split on backslashes, and its third segment is paired with the value
        /// data. For example, "\Device\Serial0" splits into "", "Device" and "Serial0". Entries
        /// with fewer than three segments or null data are skipped, and a missing key gives an
        /// empty array.
        /// </summary>
        public static Tuple<string, string>[] GetPortList()
        {
            var kDevRoot = Registry.LocalMachine.OpenSubKey(m_sRegKey);
            var l_Ports = new System.Collections.Generic.List<Tuple<string, string>>();
            if (null == kDevRoot)
                return l_Ports.ToArray();

            string[] saAllDeviceEntries = kDevRoot.GetValueNames();

            l_Ports.AddRange(saAllDeviceEntries
                .Select(s => new { s, oVal = kDevRoot.GetValue(s) })
                .Select(b => new { b, saDevice = b.s.Split('\\') })
                .Where(b => null != b.b.oVal && b.saDevice.Length > 2)
                .Select(b => new Tuple<string, string>( b.saDevice[2], b.b.oVal.ToString() ) ));

            return l_Ports.ToArray();        }

        #endregion
        public void SubscribeForReception(DataReceivedEvent rxDataHandler)
        {
            ReceiveDataEvent += rxDataHandler;
        }

        public void UnSubscribeForReception(DataReceivedEvent rxDataHandler)
        {
            // Returns early when there are no subscribers.
            if (null == ReceiveDataEvent)
                return;
            ReceiveDataEvent -= rxDataHandler;
        }

        protected void SendDataReceived(ref byte[] data)
        {
            // Received bytes are counted before the event is raised, whether or not anyone is
            // subscribed.
            m_totalReceivedBytes += data.Length;

            ReceiveDataEvent?.Invoke(ref data);
        }

        public void SubscribeToConnectionStatus(ConnectionStatusEvent ev)
        {
            ConnectedEvent += ev;
        }

        public void UnsubscribeToConnectionStatus(ConnectionStatusEvent ev)
        {
            ConnectedEvent -= ev;
        }

        protected void UpdateConnectionState(ConnectionStatus newState)
        {
            // A repeated state is ignored, so an Open on an already open port does not notify
            // subscribers again.
            if (newState == m_connected)
                return;

            m_connected = newState;
            ConnectedEvent?.Invoke(m_connected);
        }
        public ConnectionStatus Connected { get { return m_connected; } }




        private void InitialiseAsyncCallbackSubSystem()
        {
            try
            {
                m_asyncReadCallback = OnCompleteRead;
                m_asyncWriteCallback = OnCompleteWrite;

                // The BreakTimer will accept a break command, hold the break state active and then release it
                m_tmBreakTimer = new System.Timers.Timer(m_nBreakDuration);
                m_tmBreakTimer.Elapsed += m_tmBreakTimer_Elapsed;

                // The one-second rate timer, started by Open and stopped by Close.
                m_tmTicker = new System.Timers.Timer(1000);
                m_tmTicker.Elapsed += m_tmTicker_Elapsed;

                // Serial errors are only written to the console, together with the received-byte
                // total at that moment.
                ErrorReceived += Serialport_ErrorReceived;
            }
            catch (Exception err)
            {
                UpdateConnectionState(ConnectionStatus.ConnectionError);
                SetError(err.ToString());
            }

        }

        private void m_tmBreakTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Clears the break and stops the timer only if the port is still open.
            if (IsOpen) 
            {
                BreakState = false;
                m_tmBreakTimer.Stop();
            }
        }

        /// <summary>
        /// Each second the window totals become the reported rates and the totals restart at zero.
        /// </summary>
        private void m_tmTicker_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_bpsSent = m_totalSentBytes;
            m_bpsRead = m_totalReceivedBytes;
            m_totalReceivedBytes = 0;
            m_totalSentBytes = 0;
        }

        private void OnCompleteRead(IAsyncResult asyncResult)
        {
            try
            {
                // If the port has been closed, the callback does nothing and the read loop ends.
                if (IsOpen && BaseStream.CanRead )
                {
                    int nBytesRead = BaseStream.EndRead(asyncResult);
                    if (nBytesRead > 0)
                    {
                        // Bytes count toward the rate even when there is no subscriber to receive
                        // them.
                        m_totalReceivedBytes += nBytesRead;
                        if (null != ReceiveDataEvent)
                        {
                            // Read the actual amount of returned bytes ...
                            var bytes = new byte[nBytesRead];
                            // A copy is needed because the shared buffer is refilled by the next
                            // BeginRead.
                            System.Array.Copy(m_receiveBuffer, bytes, nBytesRead);
                            m_numberOfBytesWritten += (ulong)bytes.Length;

                            ReceiveDataEvent(ref bytes);
                        }
                    }

                    // The next read reuses the same state object, which keeps the loop going until
                    // the port closes.
                    if (IsOpen)
                        BaseStream.BeginRead(m_receiveBuffer, 0, m_receiveBuffer.Length, m_asyncReadCallback, asyncResult.AsyncState);
                }
            }
            catch (Exception err)
            {
                // For a failed read, subscribers see ConnectionError and then NeverConnected, the
                // second one raised by Close.
                UpdateConnectionState(ConnectionStatus.ConnectionError);
                SetError(err.ToString());
                Close();
            }

        }

        private void OnCompleteWrite(IAsyncResult asyncResult)
        {
            try
            {
                // A write that completes after the port has closed is not ended.
                if (IsOpen)
                    BaseStream.EndWrite(asyncResult);
            }
            catch (Exception err)
            {
                UpdateConnectionState(ConnectionStatus.ConnectionError);
                SetError(err.ToString());
            }

        }

    }

}
