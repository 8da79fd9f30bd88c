/*
 * Shows live traffic from one comms port as a scrolling two-column table. Connect creates a
 * MonitorPort whose bytes arrive on the comms thread and are marshalled to the UI thread. There
 * they are fed one at a time into a ParseByteStream, which calls AddLine for each complete
 * telegram. AddLine either passes telegrams straight on or, for LS ports, filters by port number
 * and, in ASCII mode, joins data until a carriage return ends a line. AddItemToTable adds the row
 * unless paused and always raises DisplayLine, which drives file logging while it is switched on.
 * Disposal disconnects the port, drops subscriptions and closes any open log file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.CustomExtension;
using Ixmebex.FeedPages.Properties;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.LodestarTime;
using Ixmebex.PageInterfaces;
using XPTable.Models;

namespace Ixmebex.FeedPages
{
    public partial class UcMonitor : UserControl
    {
        #region Class Members ************************************************

        /// <summary>
        /// The log file name is this value followed by the UTC time and .txt, for example
        /// Comms_14_03_07_52.txt.
        /// </summary>
        public string MonitorName { get; set; } = "Comms";  // MonitorName is used when logging comms to a file

        /// <summary>
        /// Null until Connect runs; each Connect replaces it after disconnecting the previous port,
        /// and disposal clears it.
        /// </summary>
        protected MonitorPort m_port;
        public MonitorPortCfg m_config;
        private readonly HubConfigMain m_hcMain;
        private readonly LSTime m_lsTime;

        /// <summary>
        /// One accumulator per direction: PortSnoopTx telegrams use the Tx one, every other message
        /// type the Rx one. They keep partial ASCII text between calls, so a line split across
        /// several telegrams is joined before a carriage return closes it.
        /// </summary>
        private readonly TelegramWrapper m_tgSnoopRx = new TelegramWrapper();
        private readonly TelegramWrapper m_tgSnoopTx = new TelegramWrapper();

        /// <summary>
        /// Created once by the first Initialise and kept across reconnects, so AddLine is
        /// subscribed to it only once.
        /// </summary>
        private ParseByteStream m_parser;
        /// <summary>
        /// Non-null only while logging to file is switched on.
        /// </summary>
        private StreamWriter m_stream;
        /// <summary>
        /// Pausing stops new table rows but not the DisplayLine event, so file logging carries on
        /// while paused.
        /// </summary>
        private bool m_bPause;
        private bool m_bShowASCII = true;
        private string m_destinationPath = "";

        /// <summary>
        /// Row cap for the table; adding the 101st row removes the oldest one.
        /// </summary>
        protected ushort m_maxNumLines = 100;

        public string m_serverPort = "";
        #endregion

        #region Constructor, Disposal ****************************************
        public UcMonitor()
        {
            InitializeComponent();
            // The message column takes the table width less the timestamp column and a 23 pixel
            // margin; with the designer sizes that is 569 - 120 - 23 = 426. ucMonitor_SizeChanged
            // repeats this on every resize.
            int scWidth = table1.Width - txtColTimeStamp.Width - 23;
            textColumn4.Width = scWidth;

            // Only used in ucMonitor_Load to pick the default log folder.
            m_hcMain = HubConfigMain.GetConfig();

            m_lsTime = LSTime.TimeObj;
        }
        #endregion

        #region Properties ***************************************************

        public int StartIndex { get; set; }

        public ushort LsPortNo { get; set; }

        public bool IsLSPort { get; set; }

        /// <summary>
        /// Changes how later telegrams are formatted and, for LS ports, whether line accumulation
        /// is used; rows already in the table keep their format. The pressed-looking button is the
        /// Popup one, as in the two button handlers.
        /// </summary>
        public bool ShowDataInASCII
        {
            get => m_bShowASCII;
            set
            {
                m_bShowASCII = value;
                if (value)
                {
                    m_btnShowASCII.FlatStyle = FlatStyle.Popup;
                    m_btnShowHEX.FlatStyle = FlatStyle.Standard;
                }
                else
                {
                    m_btnShowASCII.FlatStyle = FlatStyle.Standard;
                    m_btnShowHEX.FlatStyle = FlatStyle.Popup;
                }
            }
        }

        #endregion

        #region Private Methods ****************************************

        /// <summary>
        /// Called by Connect after a new port is made, so DataHandler is subscribed to each new
        /// port in turn.
        /// </summary>
        private void Initialise()
        {
            m_port?.SubscribeToData(DataHandler);

            if (m_parser == null)
            {
                m_parser = new ParseByteStream();
                m_parser.SubscribeToTelegramReceived(AddLine);
            }

            Disposed += ucMonitor_Disposed;
        }


        /// <summary>
        /// Shuts down in this order: the port stops first so no more data arrives, then WriteToFile
        /// is unsubscribed before the stream is closed, so no line is written to a closed stream.
        /// </summary>
        private void ucMonitor_Disposed(object sender, EventArgs e)
        {
            if (m_port != null)
            {
                m_port.Disconnect();
                m_port.UnsubscribeToData(DataHandler);
                m_port = null;
            }

            m_parser?.UnsubscribeFromTelegramReceived(AddLine);

            UnsubscribeFromDisplayLine(WriteToFile);
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
                m_stream = null;
            }

            table1.Dispose();
            tableModel1.Dispose();
            columnModel1.Dispose();
        }

        #endregion

        #region Public Methods and Event Handlers ****************************

        /// <summary>
        /// Raised once for each row actually added to the table, with the telegram that produced
        /// it; not raised while paused.
        /// </summary>
        public delegate void SelectedLineEvent(TelegramWrapper tw);

        private event SelectedLineEvent SelectedLineEv;
        public void SubscribeToSelectedLine(SelectedLineEvent ev)
        {
            SelectedLineEv += ev;
        }

        public void UnsubscribeFromSelectedLine(SelectedLineEvent ev)
        {
            if (SelectedLineEv != null)
            {
                SelectedLineEv -= ev;
            }
        }

        private void FireSelectedLine(TelegramWrapper tw)
        {
            SelectedLineEv?.Invoke(tw);
        }

        /// <summary>
        /// Raised for every telegram reaching AddItemToTable, paused or not. Index 0 holds the
        /// display time only when not paused; otherwise it is whatever ToStringArray put there.
        /// Index 3 holds the message text.
        /// </summary>
        public delegate void DisplayLineEvent(string[] str);

        private event DisplayLineEvent DisplayLineEv;
        public void SubscribeToDisplayLine(DisplayLineEvent ev)
        {
            DisplayLineEv += ev;
        }

        public void UnsubscribeFromDisplayLine(DisplayLineEvent ev)
        {
            if (DisplayLineEv != null)
            {
                DisplayLineEv -= ev;
            }
        }

        private void FireDisplayLine(string[] str)
        {
            DisplayLineEv?.Invoke(str);
        }
        /// <summary>
        /// Does nothing until Connect has created a port, which is why Connect subscribes its
        /// callback only after making the new port.
        /// </summary>
        public void SubscribeToConnection(Action<ConnectionStatus> ev)
        {
            m_port?.SubscribeToConnection(ev);
        }

        public void UnsubscribeToConnection(Action<ConnectionStatus> ev)
        {
            m_port?.UnsubscribeToConnection(ev);
        }

        /// <summary>
        /// The old port is disconnected and unsubscribed first so it no longer feeds the shared
        /// parser. The connection callback is attached before m_port.Connect, so it is in place
        /// before the first status change.
        /// </summary>
        public void Connect(MonitorPortCfg pConfig, Action<ConnectionStatus> ev)
        {
            if (m_port != null)
            {
                m_port.Disconnect();
                m_port.UnsubscribeToData(DataHandler);
                m_port = null;
            }

            m_config = pConfig;

            m_port = new MonitorPort(m_config, false);

            Initialise();

            if (ev != null)
            {
                SubscribeToConnection(ev);
            }

            m_port.Connect();
        }


        private bool DataHandler(ref byte[] bData)
        {
            // This event handler runs in the context of the comms layer thread.
            // 
            // Getting consistently correct results requires that all byte record
            // processing occurs in the same thread, so we need to marshall some
            // processing to the UI thread.
            if (InvokeRequired)
            {
                // BeginInvoke does not block, so the comms thread carries on while the bytes wait
                // in order on the UI thread's queue.
                BeginInvoke(new MarshalledDataReceivedEvent(MDataHandler), new object[] { bData });
            }
            else
            {
                MDataHandler(bData);
            }

            return false;
        }

        /// <summary>
        /// The parser may call AddLine part way through this loop, several times if one buffer
        /// holds several telegrams.
        /// </summary>
        private void MDataHandler(byte[] bData)
        {
            if (m_parser != null)
            {
                foreach (byte t in bData)
                {
                    m_parser.ProcessByte(t);
                }
            }
        }

        /// <summary>
        /// For LS ports the first two data bytes, read with BitConverter, give the port number;
        /// telegrams for any other port are dropped.
        /// </summary>
        private void AddLine(TelegramWrapper tg)
        {
            // one TX comm could have numerous telegrams appended to each other
            // so the new line is only added whenever a '/r' character is detected
            if (IsLSPort)
            {
                ushort portNo = BitConverter.ToUInt16(tg.m_data, 0);
                if (portNo != LsPortNo)
                {
                    return;
                }

                var snoopTg = tg.m_tuid.MsgType == (byte)DataCommsType.PortSnoopTx ? m_tgSnoopTx : m_tgSnoopRx;

                if (m_bShowASCII)
                {

                    snoopTg.m_timeStamp = tg.m_timeStamp;
                    snoopTg.m_dtTime = tg.m_dtTime;
                    snoopTg.m_bUseTimeStamp = tg.m_bUseTimeStamp;
                    snoopTg.m_tuid = tg.m_tuid;
                    snoopTg.m_len += tg.m_len;
                    snoopTg.m_checksum = tg.m_checksum;
                    byte[] temp;
                    if (snoopTg.m_data != null)
                    {
                        // The new bytes after the StartIndex header are appended to what is held.
                        // Example: 2 bytes held, 6 new bytes with StartIndex 2 gives a 2 + 6 - 2 =
                        // 6 byte buffer.
                        temp = new byte[snoopTg.m_data.Length + tg.m_data.Length - StartIndex];
                        Array.ConstrainedCopy(snoopTg.m_data, 0, temp, 0, snoopTg.m_data.Length);
                        Array.ConstrainedCopy(tg.m_data, StartIndex, temp, snoopTg.m_data.Length, tg.m_data.Length - StartIndex);
                    }
                    else
                    {
                        temp = new byte[tg.m_data.Length - StartIndex];
                        Array.ConstrainedCopy(tg.m_data, StartIndex, temp, 0, tg.m_data.Length - StartIndex);
                    }

                    snoopTg.m_data = temp;

                    string line = Encoding.ASCII.GetString(snoopTg.m_data, 0, snoopTg.m_data.Length);

                    // Each pass splits the text before the first carriage return into its own row,
                    // drops that CR and a following LF, and keeps the rest for the next pass or a
                    // later telegram. Example: "OK\r\nERR" gives a row "OK" and keeps "ERR" until
                    // a later CR arrives.
                    while (line.Contains("\r"))
                    {
                        int indexOfCr = line.IndexOf("\r", StringComparison.Ordinal);
                        if (indexOfCr >= 0)  // find the first /r character
                        {
                            var tw = new TelegramWrapper
                            {
                                m_timeStamp = snoopTg.m_timeStamp,
                                m_dtTime = snoopTg.m_dtTime,
                                m_bUseTimeStamp = snoopTg.m_bUseTimeStamp,
                                m_tuid = snoopTg.m_tuid,
                                m_len = (ushort)indexOfCr,
                                m_checksum = tg.m_checksum
                            };

                            temp = new byte[indexOfCr];
                            Array.ConstrainedCopy(snoopTg.m_data, 0, temp, 0, indexOfCr);
                            tw.m_data = temp;

                            // When the CR is the last byte held, the accumulator is emptied so the
                            // next telegram starts a fresh line.
                            if (snoopTg.m_data.Length > indexOfCr + 1)  // need to skip carriage return and check for the new line as well
                            {
                                var n = (snoopTg.m_data[indexOfCr + 1] == 0x0A) ? 2 : 1;

                                byte[] temp2 = new byte[snoopTg.m_data.Length - indexOfCr - n];
                                Array.ConstrainedCopy(snoopTg.m_data, indexOfCr + n, temp2, 0, temp2.Length);
                                snoopTg.m_data = temp2;
                                snoopTg.m_len = (ushort)temp2.Length;

                                line = line.Remove(0, indexOfCr + n);
                            }
                            else
                            {
                                snoopTg.m_data = null;
                                line = "";
                            }

                            AddItemToTable(tw, 0); // start at 0 because the 2 index is already taken into consideration
                        }
                    }
                }
                else
                {
                    // In hex mode each telegram becomes one row with its first two bytes removed
                    // and no joining. The accumulator's data is overwritten, so any unfinished
                    // ASCII text held in it is dropped.
                    snoopTg.m_timeStamp = tg.m_timeStamp;
                    snoopTg.m_dtTime = tg.m_dtTime;
                    snoopTg.m_bUseTimeStamp = tg.m_bUseTimeStamp;
                    snoopTg.m_tuid = tg.m_tuid;
                    snoopTg.m_len = (ushort)(tg.m_len - 2);
                    snoopTg.m_checksum = tg.m_checksum;
                    byte[] temp = new byte[tg.m_data.Length - 2];
                    Array.ConstrainedCopy(tg.m_data, 2, temp, 0, temp.Length);
                    snoopTg.m_data = temp;

                    AddItemToTable(snoopTg, 0); // start at 0 because the 2 index is already taken into consideration
                }
            }
            else
            {
                // Non-LS telegrams go in whole; StartIndex tells ToStringArray how many leading
                // bytes to skip.
                AddItemToTable(tg, StartIndex);
            }
        }

        private void AddItemToTable(TelegramWrapper tg, int startIndex)
        {
            // Of this array only index 0, replaced below by the display time, and index 3, the
            // message text, are used here and by WriteToFile.
            string[] dataStrings = tg.ToStringArray(m_bShowASCII, startIndex);

            if (m_bPause == false)
            {
                // Tx rows are blue and all other rows dark cyan; a highlight match below overrides
                // both with red.
                Color textColor = (tg.m_tuid.MsgType == (byte)DataCommsType.PortSnoopTx ? Color.Blue : Color.DarkCyan);

                table1.EnableWordWrap = true;
                var row = new Row();
                long timeStamp = 0;

                // A null timestamp leaves 0, which makes the row show the current LS time instead.
                if (tg.m_timeStamp != null)
                {
                    timeStamp = tg.m_timeStamp.ToExtInt64(tg.m_timeStamp, 6, 0);
                }

                string timeString;
                // With LS time running, rows show milliseconds; otherwise they show the telegram's
                // PC time to hundredths. The column header is rewritten only when the mode
                // changes.
                if (m_lsTime.m_bInitialised)
                {
                    timeString = (timeStamp != 0)     // if there is a SPRINT timestamp (i.e. tooltipwith format: YY-MM-DD HH-MM-SS.TTTT = <nnn> uS) in the log then show it instead of the PC's timestamp
                        ? m_lsTime.GetTeleTime(timeStamp).ToString("HH:mm:ss.fff")
                        : LSTime.GetDateTimeFromMicroSecs(m_lsTime.GetCurrentLSTime()).ToString("HH:mm:ss.fff");

                    if (txtColTimeStamp.Text != "SPRINT-Timestamp")
                    {
                        txtColTimeStamp.Text = "SPRINT-Timestamp";
                    }
                }
                else
                {
                    timeString = tg.m_dtTime.ToString("HH:mm:ss.ff");

                    if (txtColTimeStamp.Text != "PC-Timestamp")
                    {
                        txtColTimeStamp.Text = "PC-Timestamp";
                    }
                }

                dataStrings[0] = timeString;

                var cell = new Cell(timeString);
                row.Cells.Add(cell);
                cell = new Cell(dataStrings[3]) { WordWrap = true };
                row.Cells.Add(cell);

                if (string.IsNullOrEmpty(m_tbFilter.Text) == false)
                {
                    // Matching ignores case because both strings are upper-cased; an empty filter
                    // highlights nothing.
                    row.ForeColor = dataStrings[3].ToUpper().Contains(m_tbFilter.Text.ToUpper()) ? Color.Red : textColor;
                }
                else
                {
                    row.ForeColor = textColor;
                }

                table1.TableModel.Rows.Add(row);

                // Only one row is removed because only one was added, so the count never goes past
                // m_maxNumLines.
                if (table1.TableModel.Rows.Count > m_maxNumLines)
                {
                    table1.TableModel.Rows.RemoveAt(0);
                }

                // Scrolls so the newest row is always in view.
                table1.EnsureVisible(table1.TableModel.Rows.Count - 1, 0);

                FireSelectedLine(tg);
            }

            FireDisplayLine(dataStrings);
        }

        #endregion


        #region File and View Handling **************************************

        private void m_btnShowASCII_Click(object sender, EventArgs e)
        {
            m_bShowASCII = true;
            m_btnShowASCII.FlatStyle = FlatStyle.Popup;
            m_btnShowHEX.FlatStyle = FlatStyle.Standard;
        }

        private void m_btnShowHEX_Click(object sender, EventArgs e)
        {
            m_bShowASCII = false;
            m_btnShowASCII.FlatStyle = FlatStyle.Standard;
            m_btnShowHEX.FlatStyle = FlatStyle.Popup;
        }

        /// <summary>
        /// The file dialog acts as a folder picker: CheckFileExists is off and it offers a
        /// placeholder name, and only the directory part of the chosen path is kept.
        /// </summary>
        private void m_tbnBrowse_Click(object sender, EventArgs e)
        {
            // Open a Folder Browser dialog until we reach the local user folder which is used for saving comms logs
            if (ofdUserFolder.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (m_destinationPath != Path.GetDirectoryName(ofdUserFolder.FileName))
            {
                m_tbFileLocation.Text = m_destinationPath = Path.GetDirectoryName(ofdUserFolder.FileName);
            }
        }

        /// <summary>
        /// The button's FlatStyle is the on/off state: Standard means logging is off and a click
        /// starts it, and Popup means it is on and a click stops it. With no destination folder the
        /// click does nothing.
        /// </summary>
        private void m_btnWriteToFile_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_destinationPath)) return;
            if (m_btnWriteToFile.FlatStyle == FlatStyle.Standard)
            {
                // Flush the stream before the create a new one
                if (m_stream != null)
                {
                    m_stream.Close();
                    m_stream.Dispose();
                    m_stream = null;
                }

                // Create the directory and the comms file
                string path = m_destinationPath + "\\_CommsLogFiles\\";
                // The log goes into a _CommsLogFiles subfolder of the chosen folder.
                if (CreateDirectory(path))
                {
                    // Browse is disabled while logging, so the destination cannot change under an
                    // open file.
                    m_tbnBrowse.Enabled = false;

                    // FileShare.Read lets other programs read the log while it grows, and
                    // AutoFlush puts each line on disk as soon as it is written.
                    var fs = File.Open(path + MonitorName + DateTime.UtcNow.ToString("_HH_mm_ss_ff") + ".txt", FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    m_stream = new StreamWriter(fs) { AutoFlush = true };
                    m_btnWriteToFile.FlatStyle = FlatStyle.Popup;
                    SubscribeToDisplayLine(WriteToFile);
                }
                else
                {
                    // If the folder cannot be prepared, the destination is cleared so the user has
                    // to browse again before logging.
                    m_destinationPath = m_tbFileLocation.Text = "";
                }
            }
            else
            {
                m_tbnBrowse.Enabled = true;
                UnsubscribeFromDisplayLine(WriteToFile);
                if (m_stream != null)
                {
                    m_stream.Close();
                    m_stream.Dispose();
                    m_stream = null;
                }
                m_btnWriteToFile.FlatStyle = FlatStyle.Standard;
            }
        }

        /// <summary>
        /// Applies the security set up by SystemSecurity.SetUserDirectorySecurity to an existing
        /// folder or a newly created one. Any exception gives false instead of being thrown.
        /// </summary>
        private bool CreateDirectory(string sDirPath)
        {
            bool bCreated = true;

            // Create directory and file
            try
            {
                if (Directory.Exists(sDirPath))
                {
                    // Update Permissions
                    var dsecurity = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(dsecurity);
                    Directory.SetAccessControl(sDirPath, dsecurity);
                }
                else
                {
                    // Create Directory
                    var dsecurity = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(dsecurity);
                    Directory.CreateDirectory(sDirPath, dsecurity);
                }
            }
            catch
            {
                bCreated = false;
            }

            return bCreated;
        }

        /// <summary>
        /// Invoke waits for the UI thread, so lines are written in the order the events were
        /// raised. Each line is the time and the message separated by two spaces.
        /// </summary>
        private void WriteToFile(object[] str)
        {
            if (InvokeRequired)
            {
                Invoke(new DisplayLineEvent(WriteToFile), str);
            }
            else
            {
                try
                {
                    m_stream?.WriteLine($"{str[0]}  {str[3]}");
                }
                catch (Exception ex)
                {
                    // After a failed write, logging is switched off and the destination cleared,
                    // putting the controls back in their idle state.
                    GenericPage.s_Report.LogMsg(ex.ToString());

                    m_tbnBrowse.Enabled = true;
                    UnsubscribeFromDisplayLine(WriteToFile);
                    m_stream = null;
                    m_btnWriteToFile.FlatStyle = FlatStyle.Standard;
                    m_destinationPath = m_tbFileLocation.Text = "";
                }
            }
        }

        #endregion

        /// <summary>
        /// Toggles the pause state and swaps the button image between pause and play; file logging
        /// is not affected.
        /// </summary>
        private void m_btnPlay_Click(object sender, EventArgs e)
        {
            if (m_bPause)
            {
                m_bPause = false;
                m_btnPlay.BackgroundImage = Resources.button_red_pause;
            }
            else
            {
                m_bPause = true;
                m_btnPlay.BackgroundImage = Resources.button_green_play;
            }
        }

        private void ucMonitor_SizeChanged(object sender, EventArgs e)
        {
            int scWidth = table1.Width - txtColTimeStamp.Width - 23;
            textColumn4.Width = scWidth;
        }

        /// <summary>
        /// Skipped in the designer; at run time the default log folder is the folder holding the
        /// hub configuration file.
        /// </summary>
        private void ucMonitor_Load(object sender, EventArgs e)
        {
            if (DesignMode == true) return;
            m_tbFileLocation.Text = m_destinationPath = Path.GetDirectoryName(m_hcMain.m_sCfgFile);
        }
    }
}
