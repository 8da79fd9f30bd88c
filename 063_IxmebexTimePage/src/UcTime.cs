/*
 * Presents and edits a unit's clock and its external time synchronisation settings as a wrapped
 * configuration page. After Load, the shared TimeCfg object is read and its change notifications
 * call the Refresh methods. Those methods marshal onto the UI thread and copy stored values into
 * the combos, and a one-second timer then advances the shown clock locally. Apply compares each
 * combo with the stored configuration and, only when something differs, sends text commands
 * through the shared port in a fixed order: serial settings, source mode, ZDA port, then PPS
 * settings. Enabling or disabling the page, and the test checkbox, start and stop a GPS message
 * log, with a flag so the page only stops a log it started itself.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using Ixmebex.FeedPages;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;


namespace Ixmebex.TimePage
{
    public partial class UcTime : UserControl, IWrappedPage
    {
        /// <summary>
        /// Shared configuration from TimeCfg.GetCfg; it is null until Initialise runs on Load,
        /// which StartZdaLog, StopZdaLog and Reset check for.
        /// </summary>
        private TimeCfg m_timeCfg;
        /// <summary>
        /// Stays false until the first clock value arrives, so the ticker never advances the
        /// picker's designer default.
        /// </summary>
        private bool m_bTimeReceived;
        /// <summary>
        /// True only while a GPS log started by StartZdaLog has not been stopped; StopZdaLog needs
        /// it set, so the page never turns off a log it did not start.
        /// </summary>
        private bool m_bZdaLogStarted;

        /// <summary>
        /// Container owning the ticker timer; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSet;
        private System.Windows.Forms.Timer tmTicker;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox grpZDA;
        private System.Windows.Forms.ComboBox cmbMode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblData;
        private System.Windows.Forms.Label lblStop;
        private System.Windows.Forms.Label lblParity;
        private System.Windows.Forms.ComboBox cmbData;
        private System.Windows.Forms.ComboBox cmbStop;
        private System.Windows.Forms.ComboBox cmbParity;
        private System.Windows.Forms.Label lblProtocol;
        private System.Windows.Forms.ComboBox cmbProtocol;
        private System.Windows.Forms.ComboBox cmbBaud;
        private System.Windows.Forms.Label lblBaud;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbPort;
        private System.Windows.Forms.GroupBox grpPPS;
        private System.Windows.Forms.TextBox tbZdaTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbEdge;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbPpsPort;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbPpsMode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox cbTestZda;

        // Forward on to the static version
        private static ILodestar Port
        {
            // Every page reads the same static port object, so commands from here go out through
            // the one port the other pages use.
            get { return GenericPage.s_Port; }
        }

        public UcTime()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs every 1000 ms and keeps the shown clock moving between updates; each RefreshTime or
        /// RefreshZdaTime replaces the incremented value with a received one.
        /// </summary>
        private void tmTicker_Tick(object sender, EventArgs e)
        {
            // Suppress any changes until we have received the 'now' value once
            if (m_bTimeReceived == false)
                return;

            // Add one second to the current displayed value
            TimeSpan ts = new TimeSpan(0, 0, 1);
            dtpDate.Value = dtpDate.Value + ts;
        }

        /// <summary>
        /// Refresh the comms port list
        /// </summary>
        private void RefreshPortList()
        {
            // Clearing drops the designer's placeholder items, so the list holds the serial ports
            // first and then the net sockets; every index check against m_lsPortList.Count
            // elsewhere depends on that order.
            cmbPort.Items.Clear();
            // The first ones should always be C1, T1 and T2 named serial ports
            cmbPort.Items.AddRange(CommCfg.m_lsPortList.ToArray());
            // Then add the ones that match the net ip ports eg 6000 etc
            foreach ( NetPortCfg nettty in NetParser.GetCfg().m_ports)
            {
                // Net ports appear as their socket number text, e.g. "6001", which is also how
                // m_sZdaPort names a selected net port.
                cmbPort.Items.Add(nettty.m_nSocket.ToString());
            }

        }

        /// <summary>
        /// Selects the stored ZDA and PPS ports and shows their settings. A stored ZDA value below
        /// the serial port count is a combo index; otherwise it is a socket number chosen by text,
        /// so "6001" selects the item "6001".
        /// </summary>
        private void RefreshComms()
        {
            if (InvokeRequired)
            {
                // Marshal request to correct thread
                this.Invoke(new GenericPage.PropertyChangedHandler(RefreshComms));
                return;
            }

            RefreshPortList();

            // Sort out the indexes for the drop down lists
            // Convert the port string into the index value, the combo's are zero based
            int nPort = System.Convert.ToInt32(m_timeCfg.m_sZdaPort);

            // do not allow an index out of range
            if ( nPort < CommCfg.m_lsPortList.Count)
                cmbPort.SelectedIndex = nPort;
            else
                cmbPort.SelectedItem = m_timeCfg.m_sZdaPort;


            RefreshZda(nPort);

            // Setting Checked raises cbTestZda_CheckedChanged, but the flag guards in StartZdaLog
            // and StopZdaLog make that call send nothing, since the state already matches.
            cbTestZda.Checked = m_bZdaLogStarted;
            nPort = System.Convert.ToInt32(m_timeCfg.m_sPpsPort);
            // A stored PPS port of 0 means none is set, so the PPS combos keep their current
            // selection; otherwise ports count from 1, so PPS port 3 selects combo index 2 and
            // trigger 2.
            if (nPort > 0)
            {
                cmbPpsPort.SelectedIndex = nPort - 1;
                RefreshPps(nPort-1);
            }
        }

        /// <summary>
        /// Brings the whole page back to the stored configuration: mode, group enabling, then ports
        /// and serial settings. It is used by CancelChanges and whenever the config list changes.
        /// </summary>
        private void RefreshDisplay()
        {
            if (InvokeRequired)
            {
                // Marshal request to correct thread
                this.Invoke(new GenericPage.PropertyChangedHandler(RefreshDisplay));
                return;
            }

            int nMode = m_timeCfg.GetSourceIndex();

            cmbMode.SelectedIndex = nMode;
            // Same enabling as cmbMode_SelectedIndexChanged, but this path also stops a
            // page-started GPS log for modes 0 and 2, matching ucTime_EnabledChanged, which starts
            // it only for mode 1.
            switch (nMode)
            {
                case 0:
                    grpZDA.Enabled = false;
                    grpPPS.Enabled = false;
                    StopZdaLog();
                    break;
                case 1:
                    grpZDA.Enabled = true;
                    grpPPS.Enabled = false;
                    break;
                case 2:
                    grpPPS.Enabled = true;
                    grpZDA.Enabled = true;
                    StopZdaLog();
                    break;
            }

            RefreshComms();
        }

        private void StopZdaLog()
        {
            // Sends the stop only when the config reports GPS logging and this page set the flag,
            // then clears the flag.
            if (m_timeCfg != null && m_timeCfg.IsLoggingGPS() && m_bZdaLogStarted)
            {
                Port.SendCmd("log 0 msg - GPS", false);
                m_bZdaLogStarted = false;
            }
        }

        private void StartZdaLog()
        {
            // Mirror of StopZdaLog: starts only when no GPS logging is reported and this page has
            // not already started one.
            if (m_timeCfg != null && !m_timeCfg.IsLoggingGPS() && !m_bZdaLogStarted)
            {
                Port.SendCmd("log 0 msg + GPS", false);
                m_bZdaLogStarted = true;
            }
        }

        /// <summary>
        /// nPort is the zero-based trigger index, one less than the stored PPS port number.
        /// </summary>
        private void RefreshPps(int nPort)
        {
            TrigCfg trig = CommCfg.m_trigList[nPort];

            // m_active is used directly as the index into the Falling, Rising item order.
            cmbEdge.SelectedIndex = trig.m_active;
            cmbPpsMode.SelectedIndex = m_timeCfg.GetPpsSequenceIndex();
        }

        /// <summary>
        /// Handler for the PPS change subscription; it only sends the mode query and changes no
        /// controls.
        /// </summary>
        private static void RefreshPps()
        {
            Port.SendCmd("tsys ppsmode", false);
        }

        /// <summary>
        /// Copies the stored serial settings of ZDA port nPort into the combos and shows them; for
        /// a net socket index, at or beyond the serial count, every serial control is hidden.
        /// </summary>
        private void RefreshZda(int nPort)
        {
            bool bComm = false;
            bool bProtocol = false;
            // We need to update these at an interval so cannot only rely on them being set by the event
            if (nPort < CommCfg.m_lsPortList.Count)
            {
                
                CommCfg comm = CommCfg.m_commList[nPort];
                cmbBaud.SelectedIndex = HubConfigMain.FindIndexOfBaudRate(comm.m_serialSettings.BaudRate);
                cmbParity.SelectedIndex = comm.GetParityId();
                cmbData.SelectedIndex = comm.GetDataId();
                // Stop bits are held as text, so "1" selects index 0 and "2" selects index 1.
                cmbStop.SelectedIndex = System.Convert.ToInt32(comm.m_serialSettings.StopBits) - 1;

                // The C1 port doesn't have a protocol setting, assume its RS232
                bProtocol = !string.IsNullOrEmpty(comm.Protocol);
                // A port with no protocol text keeps its protocol combo hidden and unchanged.
                if (bProtocol)
                    cmbProtocol.SelectedIndex = comm.GetProtocolId(); // returns -1 for the C1 which isn't expected, only used for the other ports
                              
                bComm = true;

            }

            // Visibility is set on each call, so switching from a serial port to a net socket
            // hides the fields left from the last serial port.
            cmbBaud.Visible = bComm;
            lblBaud.Visible = bComm;
            cmbParity.Visible = bComm;
            lblParity.Visible = bComm;
            cmbData.Visible = bComm;
            lblData.Visible = bComm;
            cmbStop.Visible = bComm;
            lblStop.Visible = bComm;
            cmbProtocol.Visible = bProtocol;
            lblProtocol.Visible = bProtocol;
        }

        /// <summary>
        /// Just display the current time
        /// </summary>
        private void RefreshTime()
        {
            if (InvokeRequired)
            {
                // Marshal request to correct thread
                this.Invoke(new GenericPage.PropertyChangedHandler(RefreshTime));
                return;
            }

            // Overwrites any locally ticked value with the unit's time.
            dtpDate.Value = m_timeCfg.m_dtLsTime;

            // Mark that we have received it once, now we can just increment it using this page
            m_bTimeReceived = true;
        }

        /// <summary>
        /// Just display the ZDA time recorded
        /// </summary>
        private void RefreshZdaTime()
        {
            if (InvokeRequired)
            {
                // Marshal request to correct thread
                this.Invoke(new GenericPage.PropertyChangedHandler(RefreshZdaTime));
                return;
            }
            tbZdaTime.Text = m_timeCfg.m_dtZdaTime.ToString(CultureInfo.InvariantCulture);
            // The ZDA time also replaces the main clock display, and the ticker continues from it.
            dtpDate.Value = m_timeCfg.m_dtZdaTime;
        }

        /// <summary>
        /// Sends one OP command for each serial field that differs from the stored port, using the
        /// port's m_nId. Parity goes as the first letter of the item, so "Even" is sent as E.
        /// </summary>
        private void ApplySerialPortChanges()
        {
            // When a net comm port is selected there are no options to display
            if (cmbPort.SelectedIndex >= CommCfg.m_lsPortList.Count)
                return;

            // The combo index works as an m_commList index only because the serial ports lead the
            // combo list in the same order.
            CommCfg curcomm = CommCfg.m_commList[cmbPort.SelectedIndex];

            if (cmbBaud.SelectedIndex != HubConfigMain.FindIndexOfBaudRate(curcomm.m_serialSettings.BaudRate))
                Port.SendCmd(string.Format("OP {0} baud {1}", curcomm.m_nId, cmbBaud.SelectedItem));

            if (cmbParity.SelectedIndex != curcomm.GetParityId())
                Port.SendCmd(string.Format("OP {0} par {1}", curcomm.m_nId, cmbParity.SelectedItem.ToString()[0]));

            // Data and stop bits compare as text, so the combo items must match the stored strings
            // exactly, e.g. "8".
            if (cmbData.SelectedItem.ToString() != curcomm.m_serialSettings.DataBits)
                Port.SendCmd(string.Format("OP {0} data {1}", curcomm.m_nId, cmbData.SelectedItem));

            if (cmbStop.SelectedItem.ToString() != curcomm.m_serialSettings.StopBits)
                Port.SendCmd(string.Format("OP {0} stop {1}", curcomm.m_nId, cmbStop.SelectedItem));
        }

        /// <summary>
        /// Handle the C1, T1, T2 serial ports and the NetPort items, convert net port to expected string
        /// eg "6001 net tcp"
        /// </summary>
        /// <param name="nPort"></param>
        /// <returns></returns>
        private string ConvertPortToString(int nPort)
        {
            // If this is after C1, T1 or T2 then return use as the nPort value
            if (nPort >= CommCfg.m_lsPortList.Count)
                return string.Format("{0} net tcp", cmbPort.Items[nPort]);

            // Serial ports are sent as their list index, so T1 at index 1 gives "1", while a net
            // item above gives e.g. "6001 net tcp".
            return nPort.ToString();
        }

        /// <summary>
        /// Check if the port has changed
        /// </summary>
        /// <returns></returns>
        private bool HasPortChanged(int nPort)
        {
            // nPort is the stored value: an index for serial ports, a socket number for net ports.
            // With nothing selected, a stored net port counts as unchanged.
            bool bChanged = false;

            // compare the first 3 predefined items
            if (nPort < CommCfg.m_lsPortList.Count)
            {
                bChanged = !(cmbPort.SelectedIndex == nPort);
            }
            // otherwise this is one of the 8 extra net ports, see if the extra net port is the same as this
            else if( cmbPort.SelectedItem != null)
            {
                // Net items hold socket numbers as text, so a stored 6001 matches the item "6001"
                // whatever its position.
                bChanged = !(cmbPort.SelectedItem.ToString() == nPort.ToString());
            }

            return bChanged;
        }

 
        /// <summary>
        /// The unit is first told the new ZDA port, then ZDA input is removed from the old port and
        /// added on the new one.
        /// </summary>
        private void ApplyPortChanges()
        {
            // Only update port if some selection has changed
            int currentPort = System.Convert.ToInt32(m_timeCfg.m_sZdaPort);

            if (!HasPortChanged(currentPort))
                return;

            // E.g. moving from T1 (index 1) to net 6001 sends "tsys zda 6001 net tcp", "in 1 msg -
            // zda rp 0", then "in 6001 net tcp msg + zda rp 0".
            Port.SendCmd("tsys zda " + ConvertPortToString(cmbPort.SelectedIndex));
            // Remove the current setting, if we are logging. A current net port is held as its socket
            // number, not as a combo index
            Port.SendCmd("in " + (currentPort < CommCfg.m_lsPortList.Count ? ConvertPortToString(currentPort) : string.Format("{0} net tcp", currentPort)) + " msg - zda rp 0");
            // Enable the new port logging with 'RP' for log of Receive ZDA from Port
            Port.SendCmd("in " + ConvertPortToString(cmbPort.SelectedIndex) + " msg + zda rp 0");
        }

        /// <summary>
        /// m_timeCfg is not changed here, so each later comparison still sees the stored values. In
        /// mode 2 a PPS port change sends only "tsys pps N", with N the combo index plus one (T1 at
        /// index 2 gives 3); sequence and edge edits are sent only once the stored port matches the
        /// combo.
        /// </summary>
        private void ApplyChanges()
        {
            // Any serial port changes need to be done before setting the port so that if setting the
            // port automatically restarts the server, the serial port settings will already be applied
            ApplySerialPortChanges();

            // See if anything has changed
            if (cmbMode.SelectedIndex != m_timeCfg.GetSourceIndex())
            {
                // The item text itself is sent, e.g. "tsys source GPZDA_1PPS".
                Port.SendCmd(string.Format("tsys source {0}", cmbMode.SelectedItem));
                // Leaving mode 1 stops any GPS log this page started.
                if (cmbMode.SelectedIndex != 1 && m_bZdaLogStarted)
                    StopZdaLog();
                    
            }

            // Same for comm port
            ApplyPortChanges();

            // Pps
            if (cmbMode.SelectedIndex == 2)
            {
                // This should not change on the fly, if it does and there are 2 PPS signals then this could be a problem
                int nPort = System.Convert.ToInt32(m_timeCfg.m_sPpsPort);

                // Get the trigger list (PPS) associated with the current PPS index, subtract 1 as the list is zero based, and PPS starts at 1
                // A PPS port of zero (none set) has no trigger
                TrigCfg trig = nPort > 0 ? CommCfg.m_trigList[nPort-1] : null;

                // Only allow changing the pps port if the gps data is also changing
                // Otherwise we won't know which port what is changing
                if (m_timeCfg.m_sPpsPort != System.Convert.ToString(cmbPpsPort.SelectedIndex+1))
                {
                    // The port is already +1'ed from the 0 based combobox list
                    Port.SendCmd(string.Format("tsys pps {0}", (cmbPpsPort.SelectedIndex + 1)));
                }
                else
                {
                    // Only allow lower level changes if we are not changing the top level 'gps data' port
                    if (cmbPpsMode.SelectedIndex != m_timeCfg.GetPpsSequenceIndex())
                    {
                        // Do not need to change generic pps field (the clock source above should already ahve done that) , just zda pps field
                        Port.SendCmd(string.Format("tsys ppsmode {0}", m_timeCfg.ConvertPpsSeq(cmbPpsMode.SelectedIndex)));
                    }

                    // trig is null when the stored PPS port is 0, so no edge command can be sent
                    // then.
                    if (trig != null && trig.m_active != cmbEdge.SelectedIndex)
                    {
                        // nPort is the one-based stored port here, so stored port 3 with Rising
                        // selected sends "trig 3 active 1".
                        Port.SendCmd(string.Format("trig {0} active {1}", nPort, cmbEdge.SelectedIndex));
                    }
                }

                
            }

        }

        /// <summary>
        /// Drives Apply and both validity checks; the || short-circuits, so CompareZda and
        /// ComparePps run only when the mode is unchanged.
        /// </summary>
        private bool CheckForChanges()
        {
            // See if anything has changed
            return cmbMode.SelectedIndex != m_timeCfg.GetSourceIndex() || CompareZda() || ComparePps();
        }

        /// <summary>
        /// A port change counts in any mode, but serial setting differences count only when the
        /// mode is not NONE, and never for a net port.
        /// </summary>
        private bool CompareZda()
        {
            // See if the port has changed first
            int nPort = System.Convert.ToInt32(m_timeCfg.m_sZdaPort);
            bool bDifferent = HasPortChanged(nPort);

            if (bDifferent)
                return true;

            // Ignore if we have a net port number selected only check the range 0 - 2 (C1, T1,T2 )
            if (nPort >= CommCfg.m_lsPortList.Count)
                return bDifferent;

            CommCfg comm = CommCfg.m_commList[nPort];
            
            // Protocol is compared only when the stored port has one, the same case in which
            // RefreshZda shows its combo.
            bDifferent = cmbMode.SelectedIndex > 0 &&    // Mode is from GPS so we don't want it
                    (cmbBaud.SelectedIndex != HubConfigMain.FindIndexOfBaudRate (comm.m_serialSettings.BaudRate) ||
                    cmbParity.SelectedIndex != comm.GetParityId() ||
                    cmbStop.SelectedItem.ToString() != comm.m_serialSettings.StopBits ||
                    cmbData.SelectedItem.ToString() != comm.m_serialSettings.DataBits ||
                    // The C1 port doesn't have a protocol setting
                    (!String.IsNullOrEmpty(comm.Protocol) && !(cmbProtocol.SelectedIndex == comm.GetProtocolId() )));
            return bDifferent;
        }

        /// <summary>
        /// Only mode 2 can report a difference. The stored one-based port minus one is compared
        /// with the combo index, so a stored "0" gives -1 and matches only an empty selection.
        /// </summary>
        private bool ComparePps()
        {
            // Get the comm port number which is one less that the 'PPS Port' - this is not just 'cmbPpsPort.SelectedIndex - 1' in case the PPS
            // port is edited outside this page whilst displaying this page
            int nPort = System.Convert.ToInt32(m_timeCfg.m_sPpsPort);

            // Get the trigger list (PPS) associated with the current PPS index, subtract 1 as the list is zero based, and PPS starts at 1
            // A PPS port of zero (none set) has no trigger, so there is no edge to compare
            TrigCfg trig = nPort > 0 ? CommCfg.m_trigList[nPort-1] : null;

            return cmbMode.SelectedIndex == 2 && (cmbPpsPort.SelectedIndex != (nPort - 1) ||
                    (trig != null && cmbEdge.SelectedIndex != trig.m_active) ||
                    cmbPpsMode.SelectedIndex != m_timeCfg.GetPpsSequenceIndex());
        }

        // IWrappedPage interface

        public void Apply()
        {
            // Nothing is sent when every combo matches the stored configuration.
            if (CheckForChanges())
                ApplyChanges();
        }

        /// <summary>
        /// Asks the unit for its time settings again; the replies refresh the display.
        /// </summary>
        public void Reset()
        {
            // Skipped before Load, while m_timeCfg is still null, or when no port is set.
            if (Port != null && m_timeCfg != null)
                m_timeCfg.SendCommands(Port.SendCmd);
        }

        public void CancelChanges()
        {
            // Discards edits by copying stored values back; nothing is sent.
            RefreshDisplay();
        }

        public bool IsApplyValid()
        {
            return CheckForChanges();
        }

        public bool IsResetValid()
        {
            // The inverse of IsApplyValid, so exactly one of Apply and Reset is offered at a time.
            return !CheckForChanges();
        }

        public bool ShowSidePage()
        {
            return false;
        }


        /// <summary>
        /// Subscriptions are made before Reset sends its requests, and the display is filled from
        /// the stored config at once.
        /// </summary>
        private void Initialise()
        {
            m_timeCfg = TimeCfg.GetCfg();
            TimeCfg.SubscribeToListChanged(RefreshDisplay);
            m_timeCfg.SubscribeToTimeChanged(RefreshTime);
            m_timeCfg.SubscribeToZdaTimeChanged(RefreshZdaTime);
            // A new PPS port asks the unit for its PPS mode.
            m_timeCfg.SubscribeToPpsChanged(RefreshPps);
            RefreshDisplay();
            Reset();
        }

        private void ucTime_Load(object sender, EventArgs e)
        {
            // Skipped in the designer, so there no config is read and no command is sent.
            if (!DesignMode)
                Initialise();

        }

        /// <summary>
        /// Only updates group enabling as the user picks a mode; commands wait for Apply.
        /// </summary>
        private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbMode.SelectedIndex)
            {
                case 0:
                    grpZDA.Enabled = false;
                    grpPPS.Enabled = false;
                    break;
                case 1:
                    grpZDA.Enabled = true;
                    grpPPS.Enabled = false;
                    break;
                case 2:
                    grpPPS.Enabled = true;
                    grpZDA.Enabled = true;
                    break;
            }

        }

        /// <summary>
        /// Loads the newly chosen port's stored settings into the serial combos, replacing any
        /// unapplied edits shown for the previous port.
        /// </summary>
        private void cmbPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshZda(cmbPort.SelectedIndex);
        }

        /// <summary>
        /// The zero-based combo index is the trigger index, so picking T1 (index 2) shows the
        /// stored edge of m_trigList[2].
        /// </summary>
        private void cmbPpsPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert the selected index to the PPS trigger port number
            TrigCfg trig = CommCfg.m_trigList[cmbPpsPort.SelectedIndex];
            if (trig != null)
                cmbEdge.SelectedIndex = trig.m_active;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // Sends the picker value, including any seconds added by the ticker, as day/month/year
            // with a 24-hour time.
            if (Port != null)
                Port.SendCmd(string.Format("rtc datetime {0:dd/MM/yyyy HH:mm:ss}", dtpDate.Value));
        }

        /// <summary>
        /// STart or stop the Time refresh by selecting another tab or refreshing the whole app (which sends the enable as false )
        /// </summary>
        private void ucTime_EnabledChanged(object sender, EventArgs e)
        {

            // On enabling, mode 1 starts the GPS log, modes 0 and 2 stop a page-started one, and
            // Reset then asks for fresh values; disabling always tries to stop it.
            if (Enabled)
            {
                switch ( m_timeCfg.GetSourceIndex() )
                {
                    case 1:
                        StartZdaLog();
                        break;
                    case 0:
                    case 2:
                        StopZdaLog();
                        break;
                }

                Reset();
            }
            else
            {
                StopZdaLog();
            }
        }

        /// <summary>
        /// Lets the user watch ZDA receipt while the ZDA group is enabled; the flag guards keep
        /// repeated clicks from sending duplicate commands.
        /// </summary>
        private void cbTestZda_CheckedChanged(object sender, EventArgs e)
        {
            if (cbTestZda.Checked)
            {
                StartZdaLog();
            }
            else
            {
                StopZdaLog();
            }
               
        }

        //// Override this to allow us to dispose of any extra objects we created
        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the ticker timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. RefreshPortList replaces the cmbPort items given here, cmbMode's item
        /// texts are the values sent by "tsys source", and the item order of cmbPpsMode, cmbEdge
        /// and cmbPpsPort is what the index comparisons rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.tmTicker = new System.Windows.Forms.Timer( this.components );
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.grpPPS = new System.Windows.Forms.GroupBox();
            this.cmbPpsPort = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbPpsMode = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbEdge = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.grpZDA = new System.Windows.Forms.GroupBox();
            this.cbTestZda = new System.Windows.Forms.CheckBox();
            this.tbZdaTime = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.lblData = new System.Windows.Forms.Label();
            this.lblStop = new System.Windows.Forms.Label();
            this.lblParity = new System.Windows.Forms.Label();
            this.cmbData = new System.Windows.Forms.ComboBox();
            this.cmbStop = new System.Windows.Forms.ComboBox();
            this.cmbParity = new System.Windows.Forms.ComboBox();
            this.lblProtocol = new System.Windows.Forms.Label();
            this.cmbProtocol = new System.Windows.Forms.ComboBox();
            this.cmbBaud = new System.Windows.Forms.ComboBox();
            this.lblBaud = new System.Windows.Forms.Label();
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpPPS.SuspendLayout();
            this.grpZDA.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) );
            this.groupBox1.Controls.Add( this.btnSet );
            this.groupBox1.Controls.Add( this.dtpDate );
            this.groupBox1.Controls.Add( this.label1 );
            this.groupBox1.Location = new System.Drawing.Point( 3, 3 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 553, 59 );
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Clock Settings";
            // 
            // btnSet
            // 
            this.btnSet.Location = new System.Drawing.Point( 263, 26 );
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size( 71, 22 );
            this.btnSet.TabIndex = 5;
            this.btnSet.Text = "Set";
            this.btnSet.UseVisualStyleBackColor = true;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "dd MMM yyyy HH:mm:ss";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point( 92, 27 );
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.ShowUpDown = true;
            this.dtpDate.Size = new System.Drawing.Size( 165, 20 );
            this.dtpDate.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point( 6, 30 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 80, 13 );
            this.label1.TabIndex = 0;
            this.label1.Text = "Time and Date:";
            // 
            // tmTicker
            // 
            this.tmTicker.Enabled = true;
            this.tmTicker.Interval = 1000;
            this.tmTicker.Tick += new System.EventHandler(this.tmTicker_Tick);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) ));
            this.groupBox2.Controls.Add( this.grpPPS );
            this.groupBox2.Controls.Add( this.grpZDA );
            this.groupBox2.Controls.Add( this.cmbMode );
            this.groupBox2.Controls.Add( this.label3 );
            this.groupBox2.Location = new System.Drawing.Point( 3, 68 );
            this.groupBox2.MinimumSize = new System.Drawing.Size( 538, 264 );
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size( 553, 277 );
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "External Time Synchronisation";
            // 
            // grpPPS
            // 
            this.grpPPS.Controls.Add( this.cmbPpsPort );
            this.grpPPS.Controls.Add( this.label9 );
            this.grpPPS.Controls.Add( this.cmbPpsMode );
            this.grpPPS.Controls.Add( this.label8 );
            this.grpPPS.Controls.Add( this.cmbEdge );
            this.grpPPS.Controls.Add( this.label7 );
            this.grpPPS.Location = new System.Drawing.Point( 273, 46 );
            this.grpPPS.MinimumSize = new System.Drawing.Size( 259, 100 );
            this.grpPPS.Name = "grpPPS";
            this.grpPPS.Size = new System.Drawing.Size( 259, 100 );
            this.grpPPS.TabIndex = 5;
            this.grpPPS.TabStop = false;
            this.grpPPS.Text = "PPS Port";
            // 
            // cmbPpsPort
            // 
            this.cmbPpsPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPpsPort.FormattingEnabled = true;
            this.cmbPpsPort.Items.AddRange( new object[] {
            "C1",
            "C2",
            "T1",
            "T2"} );
            this.cmbPpsPort.Location = new System.Drawing.Point( 106, 72 );
            this.cmbPpsPort.Name = "cmbPpsPort";
            this.cmbPpsPort.Size = new System.Drawing.Size( 146, 21 );
            this.cmbPpsPort.TabIndex = 31;
            this.cmbPpsPort.SelectedIndexChanged += new System.EventHandler(this.cmbPpsPort_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point( 6, 75 );
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size( 65, 13 );
            this.label9.TabIndex = 30;
            this.label9.Text = "Trigger Port:";
            // 
            // cmbPpsMode
            // 
            this.cmbPpsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPpsMode.FormattingEnabled = true;
            this.cmbPpsMode.Items.AddRange( new object[] {
            "Before PPS",
            "Time of Arrival",
            "After PPS"} );
            this.cmbPpsMode.Location = new System.Drawing.Point( 106, 45 );
            this.cmbPpsMode.Name = "cmbPpsMode";
            this.cmbPpsMode.Size = new System.Drawing.Size( 147, 21 );
            this.cmbPpsMode.TabIndex = 29;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point( 6, 48 );
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size( 84, 13 );
            this.label8.TabIndex = 28;
            this.label8.Text = "ZDA Sequence:";
            // 
            // cmbEdge
            // 
            this.cmbEdge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEdge.FormattingEnabled = true;
            this.cmbEdge.Items.AddRange( new object[] {
            "Falling",
            "Rising"} );
            this.cmbEdge.Location = new System.Drawing.Point( 106, 18 );
            this.cmbEdge.Name = "cmbEdge";
            this.cmbEdge.Size = new System.Drawing.Size( 146, 21 );
            this.cmbEdge.TabIndex = 27;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point( 6, 21 );
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size( 71, 13 );
            this.label7.TabIndex = 26;
            this.label7.Text = "Trigger Edge:";
            // 
            // grpZDA
            // 
            this.grpZDA.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) ));
            this.grpZDA.Controls.Add( this.cbTestZda );
            this.grpZDA.Controls.Add( this.tbZdaTime );
            this.grpZDA.Controls.Add( this.label6 );
            this.grpZDA.Controls.Add( this.label5 );
            this.grpZDA.Controls.Add( this.cmbPort );
            this.grpZDA.Controls.Add( this.lblData );
            this.grpZDA.Controls.Add( this.lblStop );
            this.grpZDA.Controls.Add( this.lblParity );
            this.grpZDA.Controls.Add( this.cmbData );
            this.grpZDA.Controls.Add( this.cmbStop );
            this.grpZDA.Controls.Add( this.cmbParity );
            this.grpZDA.Controls.Add( this.lblProtocol );
            this.grpZDA.Controls.Add( this.cmbProtocol );
            this.grpZDA.Controls.Add( this.cmbBaud );
            this.grpZDA.Controls.Add( this.lblBaud );
            this.grpZDA.Location = new System.Drawing.Point( 6, 46 );
            this.grpZDA.MinimumSize = new System.Drawing.Size( 261, 212 );
            this.grpZDA.Name = "grpZDA";
            this.grpZDA.Size = new System.Drawing.Size( 261, 225 );
            this.grpZDA.TabIndex = 4;
            this.grpZDA.TabStop = false;
            this.grpZDA.Text = "ZDA Port";
            // 
            // cbTestZda
            // 
            this.cbTestZda.AutoSize = true;
            this.cbTestZda.Location = new System.Drawing.Point( 85, 201 );
            this.cbTestZda.Name = "cbTestZda";
            this.cbTestZda.Size = new System.Drawing.Size( 107, 17 );
            this.cbTestZda.TabIndex = 39;
            this.cbTestZda.Text = "Test ZDA receipt";
            this.cbTestZda.UseVisualStyleBackColor = true;
            this.cbTestZda.CheckedChanged += new System.EventHandler(this.cbTestZda_CheckedChanged);
            // 
            // tbZdaTime
            // 
            this.tbZdaTime.Location = new System.Drawing.Point( 85, 175 );
            this.tbZdaTime.Name = "tbZdaTime";
            this.tbZdaTime.ReadOnly = true;
            this.tbZdaTime.Size = new System.Drawing.Size( 165, 20 );
            this.tbZdaTime.TabIndex = 38;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point( 6, 178 );
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size( 58, 13 );
            this.label6.TabIndex = 37;
            this.label6.Text = "ZDA Time:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point( 6, 151 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 73, 13 );
            this.label5.TabIndex = 35;
            this.label5.Text = "SPRINT Port:";
            // 
            // cmbPort
            // 
            this.cmbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPort.FormattingEnabled = true;
            this.cmbPort.Items.AddRange( new object[] {
            "C1",
            "T1",
            "T2"} );
            this.cmbPort.Location = new System.Drawing.Point( 85, 148 );
            this.cmbPort.Name = "cmbPort";
            this.cmbPort.Size = new System.Drawing.Size( 166, 21 );
            this.cmbPort.TabIndex = 34;
            this.cmbPort.SelectedIndexChanged += new System.EventHandler(this.cmbPort_SelectedIndexChanged);
            // 
            // lblData
            // 
            this.lblData.AutoSize = true;
            this.lblData.Location = new System.Drawing.Point( 6, 98 );
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size( 52, 13 );
            this.lblData.TabIndex = 33;
            this.lblData.Text = "Data bits:";
            // 
            // lblStop
            // 
            this.lblStop.AutoSize = true;
            this.lblStop.Location = new System.Drawing.Point( 6, 124 );
            this.lblStop.Name = "lblStop";
            this.lblStop.Size = new System.Drawing.Size( 51, 13 );
            this.lblStop.TabIndex = 32;
            this.lblStop.Text = "Stop bits:";
            // 
            // lblParity
            // 
            this.lblParity.AutoSize = true;
            this.lblParity.Location = new System.Drawing.Point( 6, 70 );
            this.lblParity.Name = "lblParity";
            this.lblParity.Size = new System.Drawing.Size( 36, 13 );
            this.lblParity.TabIndex = 31;
            this.lblParity.Text = "Parity:";
            // 
            // cmbData
            // 
            this.cmbData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbData.FormattingEnabled = true;
            this.cmbData.Items.AddRange( new object[] {
            "7",
            "8"} );
            this.cmbData.Location = new System.Drawing.Point( 85, 94 );
            this.cmbData.Name = "cmbData";
            this.cmbData.Size = new System.Drawing.Size( 166, 21 );
            this.cmbData.TabIndex = 30;
            // 
            // cmbStop
            // 
            this.cmbStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStop.FormattingEnabled = true;
            this.cmbStop.Items.AddRange( new object[] {
            "1",
            "2"} );
            this.cmbStop.Location = new System.Drawing.Point( 85, 121 );
            this.cmbStop.Name = "cmbStop";
            this.cmbStop.Size = new System.Drawing.Size( 166, 21 );
            this.cmbStop.TabIndex = 29;
            // 
            // cmbParity
            // 
            this.cmbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbParity.FormattingEnabled = true;
            this.cmbParity.Items.AddRange( new object[] {
            "None",
            "Odd",
            "Even"} );
            this.cmbParity.Location = new System.Drawing.Point( 85, 67 );
            this.cmbParity.Name = "cmbParity";
            this.cmbParity.Size = new System.Drawing.Size( 166, 21 );
            this.cmbParity.TabIndex = 28;
            // 
            // lblProtocol
            // 
            this.lblProtocol.AutoSize = true;
            this.lblProtocol.Location = new System.Drawing.Point( 6, 44 );
            this.lblProtocol.Name = "lblProtocol";
            this.lblProtocol.Size = new System.Drawing.Size( 49, 13 );
            this.lblProtocol.TabIndex = 27;
            this.lblProtocol.Text = "Protocol:";
            // 
            // cmbProtocol
            // 
            this.cmbProtocol.FormattingEnabled = true;
            this.cmbProtocol.Items.AddRange( new object[] {
            "RS232",
            "Half Duplex RS485",
            "Full Duplex RS485/RS422"} );
            this.cmbProtocol.Location = new System.Drawing.Point( 85, 40 );
            this.cmbProtocol.Name = "cmbProtocol";
            this.cmbProtocol.Size = new System.Drawing.Size( 166, 21 );
            this.cmbProtocol.TabIndex = 26;
            // 
            // cmbBaud
            // 
            this.cmbBaud.FormattingEnabled = true;
            this.cmbBaud.Items.AddRange( Ixmebex.HubHelper.PortSettings.Baudrates );
            this.cmbBaud.Location = new System.Drawing.Point( 85, 13 );
            this.cmbBaud.Name = "cmbBaud";
            this.cmbBaud.Size = new System.Drawing.Size( 166, 21 );
            this.cmbBaud.TabIndex = 25;
            // 
            // lblBaud
            // 
            this.lblBaud.AutoSize = true;
            this.lblBaud.Location = new System.Drawing.Point( 6, 16 );
            this.lblBaud.Name = "lblBaud";
            this.lblBaud.Size = new System.Drawing.Size( 61, 13 );
            this.lblBaud.TabIndex = 24;
            this.lblBaud.Text = "Baud Rate:";
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Items.AddRange( new object[] {
            "NONE",
            "GPZDA",
            "GPZDA_1PPS"} );
            this.cmbMode.Location = new System.Drawing.Point( 50, 19 );
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size( 143, 21 );
            this.cmbMode.TabIndex = 3;
            this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point( 7, 22 );
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size( 37, 13 );
            this.label3.TabIndex = 2;
            this.label3.Text = "Mode:";
            // 
            // UcTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.groupBox2 );
            this.Controls.Add( this.groupBox1 );
            this.MinimumSize = new System.Drawing.Size( 559, 334 );
            this.Name = "UcTime";
            this.Size = new System.Drawing.Size( 559, 348 );
            this.Load += new System.EventHandler(this.ucTime_Load);
            this.EnabledChanged += new System.EventHandler(this.ucTime_EnabledChanged);
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout( false );
            this.groupBox2.PerformLayout();
            this.grpPPS.ResumeLayout( false );
            this.grpPPS.PerformLayout();
            this.grpZDA.ResumeLayout( false );
            this.grpZDA.PerformLayout();
            this.ResumeLayout( false );

        }
    }
}
