/*
 * Shows a scrolling table of lines received from the port and commands sent to it, and lets the
 * user type commands, send text or binary files, highlight lines, pause the display and log lines
 * to a file. Received lines enter through AddLine, which Initialise subscribes to LodestarCfg;
 * AddItem stamps them and AddItemToTable shows them, then raises DisplayLineEv. While logging is
 * on, WriteToFile is attached to that event, so lines still reach the file when the display is
 * paused. Typed commands pass through tbCmd_KeyPress, where "INS USE" commands are checked against
 * the license. Initialise must run before the first key press, because it creates m_pCmd.
 */
using Ixmebex.PageInterfaces;
using Ixmebex.LsCommsPage;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using XPTable.Models;
using XPTable.Renderers;

namespace Ixmebex.ToolsForms
{
    public partial class UcTerminal : UserControl
    {
        /// <summary>
        /// Reads the shared static port from GenericPage on each access; it can be null, so every
        /// handler that uses it checks for null first.
        /// </summary>
        static ILodestar Port
        {
            get { return GenericPage.s_Port; }
        }

        /// <summary>
        /// Handlers receive a two-element array: the formatted timestamp, then the message text.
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
                this.DisplayLineEv -= ev;
            }
        }
        /// <summary>
        /// Raised by AddItemToTable for every line, whether or not the display is paused.
        /// </summary>
        void FireDisplayLine(string[] str)
        {
            if (DisplayLineEv != null)
            {
                this.DisplayLineEv(str);
            }
        }

        /// <summary>
        /// Captures the usage list after "INS USE" and an optional "+" as the group Use; with
        /// IgnoreCase, "ins use dvl gps" gives Use = "dvl gps".
        /// </summary>
        private Regex m_pCmd;
        /// <summary>
        /// Upper bound on rows kept in the table; each row added beyond it removes the oldest row.
        /// </summary>
        protected ushort m_maxNumLines = 500;
        private string m_destinationPath = "";
        /// <summary>
        /// True while code copies the port's command mode into the checkbox, so
        /// cbCommandMode_CheckedChanged does not send that change back to the port.
        /// </summary>
        private bool m_bSettingCommandMode = false;
        /// <summary>
        /// Open log writer; non-null only while logging to a file is active.
        /// </summary>
        private StreamWriter m_stream;
        /// <summary>
        /// When true, lines are not added to the table but are still passed to DisplayLineEv
        /// subscribers.
        /// </summary>
        private bool m_bPause;

        public UcTerminal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes to received lines only if a port exists at this moment; a port set later is
        /// not picked up here.
        /// </summary>
        public void Initialise()
        {
            if (Port != null)
            {
                LodestarCfg.SubscribeToReceiveLine(AddLine);
            }

            m_pCmd = new Regex(@"INS USE[ ]*(\+?[ ]*)?(?<Use>[A-Z0 ]+)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            // Fits the message column to the remaining width, with a 23-pixel margin; at the
            // designer width, 517 - 120 - 23 gives 374.
            int width = this.xtbTerminal.Width - txtColTimeStamp.Width - 23;
            this.txtColMessage.Width = width;
            // The cleanup handler is attached here, so it is only registered once Initialise has
            // run.
            this.Disposed += new System.EventHandler(this.ucTerminal_Disposed);
        }

        private void ucTerminal_Disposed(object sender, System.EventArgs e)
        {
            LodestarCfg.UnsubscribeToReceiveLine(AddLine);
            this.UnsubscribeFromDisplayLine(WriteToFile);
            //clean up
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream.Dispose();
                m_stream = null;
            }
            this.xtbTerminal.Dispose();
            this.tableModel1.Dispose();
            this.columnModel1.Dispose();
        }

        /// <summary>
        /// Can be called from a non-UI thread; Invoke reruns it on the UI thread and blocks the
        /// caller until the row has been added.
        /// </summary>
        void AddLine(string sMsg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new GenericPage.ReceiveLine(AddLine), sMsg);
            }
            else
            {
                this.AddItem(sMsg, true);
            }
        }

        /// <summary>
        /// Uses device time when the LSTime object is initialised, and PC UTC time otherwise. The
        /// column header is renamed so the user can see which clock is in use.
        /// </summary>
        void AddItem(string sMsg, bool bRx)
        {
            LodestarTime.LSTime lstimeObj = LodestarTime.LSTime.TimeObj;
            DateTime timestamp;
            if (lstimeObj.m_bInitialised)
            {

                timestamp = LodestarTime.LSTime.GetDateTimeFromMicroSecs(lstimeObj.GetCurrentLSTime());
                if (this.txtColTimeStamp.Text != "SPRINT-Timestamp")
                {
                    this.txtColTimeStamp.Text = "SPRINT-Timestamp";
                }
            }
            else
            {
                timestamp = DateTime.UtcNow;
                if (this.txtColTimeStamp.Text != "PC-Timestamp")
                {
                    this.txtColTimeStamp.Text = "PC-Timestamp";
                }
            }

            // Time of day to hundredths with no date, for example "13:04:05.27".
            string[] saItem = { timestamp.ToString("HH:mm:ss.ff"), sMsg };
            AddItemToTable(saItem, bRx);
        }

        /// <summary>
        /// Received lines are blue and sent lines dark cyan. If the highlight box contains text,
        /// any message holding it as a case-insensitive substring is red; a filter of "gps" turns
        /// "INS USE GPS" red.
        /// </summary>
        void AddItemToTable(string[] saItem, bool bRx = false)
        {
            if (!m_bPause)
            {
                //add this to the Terminal table
                Color lineColour = bRx ? Color.Blue : Color.DarkCyan;
                this.xtbTerminal.EnableWordWrap = true;

                Row Terminalrow = new Row();
                Cell cell = new Cell(saItem[0]);
                Terminalrow.Cells.Add(cell);

                cell = new Cell(saItem[1])
                {
                    WordWrap = true
                };
                Terminalrow.Cells.Add(cell);

                if (!String.IsNullOrEmpty(m_tbFilter.Text))
                {
                    Terminalrow.ForeColor = saItem[1].ToUpper().Contains(m_tbFilter.Text.ToUpper())
                        ? Color.Red
                        : lineColour;
                }
                else
                {
                    Terminalrow.ForeColor = lineColour;
                }

                this.xtbTerminal.TableModel.Rows.Add(Terminalrow);

                // When the 501st row arrives under the default limit, row 0 is dropped so the
                // count stays at 500.
                if (this.xtbTerminal.TableModel.Rows.Count > m_maxNumLines)
                {
                    this.xtbTerminal.TableModel.Rows.RemoveAt(0);
                }
                // Scrolls to the newest row so the display follows incoming traffic.
                this.xtbTerminal.EnsureVisible(this.xtbTerminal.TableModel.Rows.Count - 1, 1);
            }

            FireDisplayLine(saItem);
        }

        /// <summary>
        /// Acts only on Enter (character 13). Text that does not match m_pCmd is always sent. For
        /// "INS USE" commands, each recognised usage needs both its license flag and a licensed
        /// sensor type; unrecognised or empty tokens, such as those from double spaces, are
        /// ignored. For example, "INS USE DVL GPS" with GPS unlicensed is neither sent nor shown.
        /// The box is cleared in every case.
        /// </summary>
        private void tbCmd_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                String sSndCmd = this.tbCmd.Text;

                bool bSend = true;
                if (m_pCmd.IsMatch(sSndCmd))
                {
                    Match m = m_pCmd.Match(sSndCmd);
                    if (!String.IsNullOrEmpty(m.Groups["Use"].Value))
                    {
                        var license = LicenseInfo.SprintLicense.GetLicenseDetails();

                        bool licensedForSensorType = false;

                        var sysConfig = SystemPage.SystemCfg.GetCfg();
                        // If the system configuration or its sensor type is not initialised,
                        // licensedForSensorType stays false, so any recognised usage blocks the
                        // send.
                        if (sysConfig.IsLodestarSensorTypeInitialised && sysConfig.Initialised)
                        {
                            if (license.ImuSensorType == sysConfig.LodestarSensorType)
                            {
                                licensedForSensorType = true;
                            }
                        }

                        string[] susages = m.Groups["Use"].Value.Split(' ');
                        foreach (string susage in susages)
                        {
                            switch (susage.ToUpper())
                            {
                                case "DVL":
                                    bSend = bSend && license.DVL & licensedForSensorType;
                                    break;
                                case "LBL":
                                    bSend = bSend && license.LBL & licensedForSensorType;
                                    break;
                                case "SUSBL":
                                    bSend = bSend && license.Susbl & licensedForSensorType;
                                    break;
                                case "PRESS":
                                    bSend = bSend && license.Pressure & licensedForSensorType;
                                    break;
                                case "ZMD":
                                    bSend = bSend && license.ZMD & licensedForSensorType;
                                    break;
                                case "ZUPT":
                                    bSend = bSend && license.Zupt & licensedForSensorType;
                                    break;
                                case "XPOS":
                                    bSend = bSend && license.ExternalPosition & licensedForSensorType;
                                    break;
                                case "GPS":
                                    bSend = bSend && license.GPS & licensedForSensorType;
                                    break;
                            }
                        }
                    }
                }

                // Only commands that were actually sent are echoed to the table, with bRx false so
                // they show in dark cyan.
                if (bSend && Port != null)
                {
                    Port.SendCmd(sSndCmd, false);
                    AddItem(sSndCmd, false);
                }

                this.tbCmd.Text = "";
            }
        }

        /// <summary>
        /// Initialise is skipped in the designer, where the port and runtime subscriptions are not
        /// available.
        /// </summary>
        private void ucTerminal_Load(object sender, System.EventArgs e)
        {
            if (!this.DesignMode)
            {
                Initialise();
            }

            m_tbFileLocation.Text = m_destinationPath = "";
            tbCmd.Select();
        }

        private void ucTerminal_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                if (Port != null)
                {
                    // The flag keeps this programmatic update from reaching the port through
                    // cbCommandMode_CheckedChanged.
                    m_bSettingCommandMode = true;
                    cbCommandMode.Checked = Port.IsCommandMode;
                    m_bSettingCommandMode = false;
                }

                tbCmd.Select();
            }
        }

        /// <summary>
        /// Reads the whole file as ASCII and splits it only on '\n', so lines from CRLF files keep
        /// their '\r'. Every piece is sent, including an empty one after a final newline. File
        /// lines are not echoed to the table.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            if (Port != null && ofdLoadFile.ShowDialog() == DialogResult.OK)
            {
                Stream fileLoad = ofdLoadFile.OpenFile();

                //convert to byte array and split the file into lines before sending
                byte[] saReadCmds = StreamToByte(fileLoad);
                string[] sReadCmds = Encoding.ASCII.GetString(saReadCmds).Split('\n');
                foreach (string str in sReadCmds)
                {
                    Port.SendCmd(str, false);
                }
                fileLoad.Close();
            }
        }

        /// <summary>
        /// Needs a seekable stream, because it uses Position and Length. It loops because Read may
        /// return fewer bytes than asked for, and it stops on end of file, leaving any unread tail
        /// as zero bytes. It closes the stream before returning.
        /// </summary>
        private static byte[] StreamToByte(Stream s)
        {
            s.Position = 0;
            var saBuf = new byte[s.Length];
            int iCount = (int)s.Length;
            int iSumBytesRead = 0;

            while (iCount > 0)
            {
                int iReadCount = s.Read(saBuf, iSumBytesRead, iCount);
                if (iReadCount == 0)
                    break; // EOF
                iSumBytesRead += iReadCount;
                iCount -= iReadCount;
            }
            s.Close();
            return saBuf;
        }

        /// <summary>
        /// Sends the whole file as the packet of a single telegram with tag (64, 253), without
        /// splitting it into lines.
        /// </summary>
        private void btnBinFile_Click(object sender, EventArgs e)
        {
            if (Port != null && ofdLoadFile.ShowDialog() == DialogResult.OK)
            {
                Stream fileLoad = ofdLoadFile.OpenFile();

                var tele = new HubHelper.Telegram();
                tele.MsgTag = new HubHelper.TelegramUid(64, 253);
                tele.m_packet = StreamToByte(fileLoad);
                Port.SendTelegram(tele);
                
                fileLoad.Close();
            }
        }

        /// <summary>
        /// Checking requests command mode and unchecking sends an escape. The designer leaves this
        /// checkbox hidden and disabled.
        /// </summary>
        private void cbCommandMode_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bSettingCommandMode && Port != null)
            {
                if (cbCommandMode.Checked)
                {
                    Port.SetCommandMode(true);
                }
                else
                {
                    Port.SetEscape(true);
                }
            }
        }

        /// <summary>
        /// Re-syncs the checkbox with the port's actual mode, guarded the same way as in
        /// ucTerminal_VisibleChanged.
        /// </summary>
        private void ucTerminal_EnabledChanged(object sender, EventArgs e)
        {
            if (Port != null)
            {
                m_bSettingCommandMode = true;
                cbCommandMode.Checked = Port.IsCommandMode;
                m_bSettingCommandMode = false;
            }
        }
        /// <summary>
        /// The file dialog stands in for a folder picker: only the directory part of the chosen
        /// name is kept, and CheckFileExists is off so any name is accepted.
        /// </summary>
        private void m_tbnBrowse_Click(object sender, EventArgs e)
        {
            if (ofdUserFolder.ShowDialog() == DialogResult.OK)
            {
                if (m_destinationPath != Path.GetDirectoryName(ofdUserFolder.FileName))
                {
                    m_tbFileLocation.Text =
                        m_destinationPath =
                            Path.GetDirectoryName(ofdUserFolder.FileName);
                }
            }
        }

        /// <summary>
        /// The button's FlatStyle records the logging state: Standard means idle and Popup means
        /// writing. Nothing happens until a folder has been chosen. Browse is disabled while
        /// writing so the path cannot change under an open file.
        /// </summary>
        private void m_btnWriteToFile_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(m_destinationPath))
            {
                if (m_btnWriteToFile.FlatStyle == FlatStyle.Standard)
                {
                    if (m_stream != null)
                    {
                        m_stream.Close();
                        m_stream.Dispose();
                        m_stream = null;
                    }

                    // Logs go into a _CommsLogFiles subfolder, for example
                    // "<folder>\_CommsLogFiles\Sprint_Terminal_13_04_05_27.txt" named from UTC
                    // time; FileMode.Create overwrites a file of the same name.
                    var path = m_destinationPath + @"\_CommsLogFiles\";

                    if (CreateDirectory(path))
                    {
                        this.m_tbnBrowse.Enabled = false;
                        m_stream = new StreamWriter(
                            File.Open(path + "Sprint_Terminal_" + DateTime.UtcNow.ToString("HH_mm_ss_ff") + ".txt",
                                FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            // Every line reaches disk as soon as it is written, so the file is
                            // readable while logging continues; FileShare.Read lets other programs
                            // open it.
                            AutoFlush = true
                        };

                        //indicate we are writing to a file
                        m_btnWriteToFile.FlatStyle = System.Windows.Forms.FlatStyle.Popup;

                        //Subscribe to write terminals to file
                        this.SubscribeToDisplayLine(WriteToFile);
                    }
                    else
                    {
                        // If the folder cannot be prepared, the path is cleared and the user must
                        // browse again.
                        m_destinationPath = m_tbFileLocation.Text = "";
                    }
                }
                else
                {
                    this.m_tbnBrowse.Enabled = true;
                    //  stop writing to file and revert the button
                    this.UnsubscribeFromDisplayLine(WriteToFile);

                    if (m_stream != null)
                    {
                        m_stream.Close();
                        m_stream.Dispose();
                        m_stream = null;
                    }

                    m_btnWriteToFile.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                }
            }
        }

        /// <summary>
        /// Applies the access rules built by SetUserDirectorySecurity, on creation for a new folder
        /// or to the existing folder otherwise. Any exception is caught and reported as false.
        /// </summary>
        private bool CreateDirectory(string sDirPath)
        {
            bool bSuccess = true;
            try
            {
                if (!Directory.Exists(sDirPath))
                {
                    // Set permissions on all subdirectories to allow anyone to modify.
                    DirectorySecurity dirSecurity = new DirectorySecurity();
                    HubComms.SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                    Directory.CreateDirectory(sDirPath, dirSecurity);
                }
                else
                {
                    // Set permissions on all subdirectories to allow anyone to modify.
                    DirectorySecurity dirSecurity = new DirectorySecurity();
                    HubComms.SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                    Directory.SetAccessControl(sDirPath, dirSecurity);
                }
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and writes "timestamp  message" with two spaces
        /// between. If writing fails, the error is logged and the control returns to the
        /// not-logging state with the path cleared.
        /// </summary>
        private void WriteToFile(object[] str)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DisplayLineEvent(WriteToFile), str);
            }
            else
            {
                try
                {
                    if (m_stream != null)
                        m_stream.WriteLine(string.Format("{0}  {1}", str[0], str[1]));
                }
                catch (Exception ex)
                {
                    PageInterfaces.GenericPage.s_Report.LogMsg(ex.ToString());
                    this.m_tbnBrowse.Enabled = true;
                    this.UnsubscribeFromDisplayLine(WriteToFile);
                    m_stream = null;
                    m_btnWriteToFile.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                    m_destinationPath = m_tbFileLocation.Text = "";
                }
            }
        }

        /// <summary>
        /// Toggles pause. The pause icon shows while lines are displayed, and the play icon shows
        /// while they are held back.
        /// </summary>
        private void m_btnPlay_Click(object sender, EventArgs e)
        {
            if (m_bPause)
            {
                m_bPause = false;
                m_btnPlay.BackgroundImage = global::Ixmebex.ToolsForms.Properties.Resources.button_red_pause;
            }
            else
            {
                m_bPause = true;
                m_btnPlay.BackgroundImage = global::Ixmebex.ToolsForms.Properties.Resources.button_green_play;
            }
        }

        /// <summary>
        /// Repeats the column-width calculation from Initialise so the message column keeps filling
        /// the table after a resize.
        /// </summary>
        private void ucTerminal_SizeChanged(object sender, System.EventArgs e)
        {
            int width = this.xtbTerminal.Width - txtColTimeStamp.Width - 23;
            this.txtColMessage.Width = width;

        }
    }
}
