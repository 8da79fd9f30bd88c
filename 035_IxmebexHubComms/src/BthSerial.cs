/*
 * Wraps a System.IO.Ports.SerialPort as a Connection. Open applies baud rate, data bits, parity
 * and port name from the config, then opens the port through a delegate on another thread,
 * reporting Openning and later Open. A static port-to-instance map lets the static DataReceived
 * handler hand bytes to the right instance. Writes go out asynchronously only while the status is
 * Open. A one-second ticker turns running byte totals into per-second counters, and a second timer
 * ends a line break after m_nBreakDuration milliseconds. Failures are stored through SetError and
 * reported as Error, often followed by Close.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {
    /// <summary>
    /// Provides basic serial comms support for the Hub
    /// </summary>
    public class BthSerial : Connection {
        /// <summary>
        /// Keyed by port so the static event handlers can find the owning instance; the constructor
        /// adds the entry and the finalizer removes it.
        /// </summary>
        private static readonly Dictionary<SerialPort, BthSerial> s_dicPorts = new Dictionary<SerialPort, BthSerial>();


        protected ISerialConfig m_portConfig;


        /// <summary>
        /// Candidates for ConvertParityFromString, matched by enum name.
        /// </summary>
        private static readonly Parity[] s_parityList = {
                                                            Parity.None,
                                                            Parity.Mark,
                                                            Parity.Even,
                                                            Parity.Odd,
                                                            Parity.Space
                                                        };

        private readonly SerialPort m_port;
        private bool m_bOpenInProgress;

        private AsyncCallback m_asyncWriteCallback;

        /// <summary>
        /// Running totals for the current second; the ticker copies them into m_bpsRead and
        /// m_bpsSent and resets them to zero.
        /// </summary>
        private int m_totalReceivedBytes;
        private int m_totalSentBytes;
        private int m_bpsRead, m_bpsSent;
        private Timer m_tmTicker, m_tmBreakTimer;
        /// <summary>
        /// Read once by Initialise to set the break timer interval, so changing it later leaves the
        /// existing timer unchanged.
        /// </summary>
        public int m_nBreakDuration = 80;
        private delegate void DelAsyncOpen();

        private delegate void DelAsyncClose();

        public BthSerial(ISerialConfig sp) : base(sp, null, null) {
            m_port = new SerialPort();
            m_portConfig = sp;

            s_dicPorts.Add(m_port, this);
            Initialise();
        }

        ~BthSerial() {
            s_dicPorts.Remove(m_port);
        }

        public override string GetLastError() {
            // Returns the stored error and clears it, so a second call with no new error returns
            // an empty string.
            string retval = m_sLastError;
            m_sLastError = "";
            return retval;
        }

        public override void Open() {
            try {
                m_port.BaudRate = Convert.ToInt32(m_portConfig.GetBaudRate());
                m_port.DataBits = Convert.ToInt32(m_portConfig.GetDataBits());
                m_port.Parity = ConvertParityFromString(m_portConfig.GetParity());

                // A new port id can only be applied to a closed port, so an open port is closed
                // first; an open port with the same name is left as it is and reported Open.
                if(m_port.PortName != m_portConfig.GetPortId() && m_port.IsOpen) {
                    m_port.Close();
                    m_port.PortName = m_portConfig.GetPortId();
                } else if(!m_port.IsOpen) {
                    m_port.PortName = m_portConfig.GetPortId();
                }
                if(!m_port.IsOpen) {
                    BeginOpen();
                    ConnectionUpdate(ConnectionStatus.Openning);
                } else {
                    ConnectionUpdate(ConnectionStatus.Open);
                }
            } catch(Exception exc) {
                // An exception anywhere in setup marks the connection as Error and closes it.
                SetError(exc.ToString());
                ConnectionUpdate(ConnectionStatus.Error);
                Close();
            }
        }


        public override void Close() {
            try {
                m_tmTicker.Stop();
                ConnectionUpdate(ConnectionStatus.Closing);
                BeginClose();
            } catch(Exception exc) {
                SetError(exc.ToString());
            }
        }

        public override void Write(ref byte[] data) {
            if(m_connected == ConnectionStatus.Open)
                WriteAsync(data);
        }

        public void WriteAsync(byte[] dataToWrite) {
            try {
                if(m_connected != ConnectionStatus.Open) {
                    return;
                }

                // BeginWrite returns at once and the byte count is added straight away;
                // OnCompleteWrite ends the operation later.
                if(m_port.IsOpen && dataToWrite != null && m_port.BaseStream.CanWrite) {
                    byte[] data = dataToWrite;
                    // Because data is a separate variable, an array the base Write assigns back
                    // through ref does not change what goes to the port; dataToWrite is sent.
                    base.Write(ref data);
                    m_port.BaseStream.BeginWrite(dataToWrite, 0, dataToWrite.Length, m_asyncWriteCallback, this);
                    m_totalSentBytes += dataToWrite.Length;
                }
            } catch(Exception exc) {
                SetError(exc.ToString());
                ConnectionUpdate(ConnectionStatus.Error);
            }
        }

        public override void GetCounters(out int nRead, out int nSent) {
            // These are the byte counts of the last full ticker second, not running totals.
            nRead = m_bpsRead;
            nSent = m_bpsSent;
        }

        public void SendBreak() {
            try {
                if(!m_port.IsOpen) return;
                // Holds the line in break state; m_tmBreakTimer_Elapsed clears it when the timer
                // fires.
                m_port.BreakState = true;
                m_tmBreakTimer.Start();
            } catch(Exception exc) {
                SetError(exc.ToString());
            }
        }

        private static void ErrorReceived(object sender, SerialErrorReceivedEventArgs e) {
        }
    
        private static void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e) {
            var port = sender as SerialPort;
            if(port == null) return;
            var c = s_dicPorts[port];
            if(c == null) return;
            // Reads only what is available when the event fires; later bytes raise another event.
            var cnt = port.BytesToRead;
            byte[] buffer = new byte[cnt];
            port.Read(buffer, 0, cnt);
            c.m_totalReceivedBytes += cnt;
            c.DataReceived(ref buffer);
        }

        private void m_tmBreakTimer_Elapsed(object sender, ElapsedEventArgs e) {
            if(!m_port.IsOpen) return;
            m_port.BreakState = false;
            m_tmBreakTimer.Stop();
        }

        private void m_tmTicker_Elapsed(object sender, ElapsedEventArgs e) {
            // Runs every 1000 ms, so the snapshot is bytes per second.
            m_bpsSent = m_totalSentBytes;
            m_bpsRead = m_totalReceivedBytes;
            m_totalReceivedBytes = 0;
            m_totalSentBytes = 0;
        }



        private void OnCompleteWrite(IAsyncResult asyncResult) {
            try {
                if(m_port.IsOpen) {
                    m_port.BaseStream.EndWrite(asyncResult);
                }
            } catch(Exception exc) {
                ConnectionUpdate(ConnectionStatus.Error);
                SetError(exc.ToString());
            }
        }

        private void BeginOpen() {
            // Skips a second open while the status already reads Openning.
            if(m_connected == ConnectionStatus.Openning) {
                return;
            }
            DelAsyncOpen dlgt = AsyncOpen;
            // AsyncOpen runs on a thread-pool thread, and OnCompleteOpen runs when it finishes,
            // including after a failed open.
            dlgt.BeginInvoke(OnCompleteOpen, this);
        }

        private void AsyncOpen() {
            try {
                // m_bOpenInProgress blocks overlapping opens until OnCompleteOpen clears it.
                if(!m_bOpenInProgress && !m_port.IsOpen) {
                    m_port.Handshake = Handshake.None;
                    m_port.RtsEnable = true;
                    m_port.Open();
                    m_bOpenInProgress = true;
                }
            } catch(Exception exc) {
                SetError(exc.ToString());
                ConnectionUpdate(ConnectionStatus.Error);
                m_bOpenInProgress = false;
                Close();
            }
        }

        private void OnCompleteOpen(IAsyncResult asyncResult) {
            try {
                m_bOpenInProgress = false;
                if(m_port.IsOpen) {
                    // Drops bytes received before the connection is reported Open, then starts the
                    // per-second counters.
                    m_port.DiscardInBuffer();
                    ConnectionUpdate(ConnectionStatus.Open);
                    m_tmTicker.Start();
                }
            } catch(Exception exc) {
                SetError(exc.ToString());
                ConnectionUpdate(ConnectionStatus.Error);
                Close();
            }
        }

        private void BeginClose() {
            DelAsyncClose dlgt = AsyncClose;
            dlgt.BeginInvoke(OnCompleteClose, this);
        }

        private void AsyncClose() {
            // The base Close runs before the port is closed; a port error is recorded but does not
            // stop the close.
            base.Close();
            try {
                m_port.Close();
            } catch(Exception exc) {
                SetError(exc.ToString());
            }
        }

        private static void OnCompleteClose(IAsyncResult asyncResult) {
        }

        private void Initialise() {
            m_tmTicker = new Timer(1000);
            m_tmTicker.Elapsed += m_tmTicker_Elapsed;
            m_tmBreakTimer = new Timer(m_nBreakDuration);
            m_tmBreakTimer.Elapsed += m_tmBreakTimer_Elapsed;
            m_port.ErrorReceived += ErrorReceived;
            m_port.DataReceived += DataReceivedHandler;

            m_asyncWriteCallback = OnCompleteWrite;
        }

        private Parity ConvertParityFromString(string p) {
            Parity retval = Parity.None;
            foreach(Parity item in s_parityList) {
                // The comparison is case-sensitive against the enum name; e.g. "Even" gives
                // Parity.Even, while "even" or an unknown string falls back to Parity.None.
                if(p != item.ToString()) continue;
                retval = item;
                break;
            }
            return retval;
        }
    }

}
