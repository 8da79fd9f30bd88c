/*
 * Runs the main window's periodic housekeeping from one timer tick. OnLSClock_Tick runs several
 * jobs, each on its own schedule, tracked by a last-run time or a deadline. The UI status job
 * passes each component Status through CheckStatus, which refreshes its timeout and connection
 * state; only when the status has changed does it record it and recolour the matching LED. Menu
 * enablement and the licence handler both compare the dongle's IMU sensor type with the configured
 * unit, and the licence handler also sends INS USE commands that drop unlicensed aiding. LBL
 * observation blocking is a small state machine held in m_bLblObservationsBlocked and
 * m_bInitialisationStatusReceived.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.SystemPage;
using Ixmebex.UISprintConfiguration;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.INSUtilityLib;
using Ixmebex.LsCommsPage;
using Ixmebex.ModuleConfigForms;
using Ixmebex.PageInterfaces;
using Ixmebex.PcPortHelper;
using Ixmebex.TimePage;
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.UISubseaINS {
    public partial class MainForm : Form, IErrorReport {
        /// <summary>
        /// Runs once per UI status interval from OnLSClock_Tick. It checks the core components on
        /// every call and the aiding sensors only after the unit has reported its INS USE value. It
        /// then hands over to the aiding tracker and, if a save is pending, to auto-save.
        /// </summary>
        private void CheckUiStatus() {
            // 1. Retrieve configuration and pending status message
            var systemCfg = SystemCfg.GetCfg();
            var statusMsg = m_pat.PopMsg();

            // 2. Setup status variables
            m_uiStatusIntervalInSecs = 1.0;
            // An empty or null message leaves the previous status text in place.
            if (!string.IsNullOrEmpty(statusMsg)) {
                stslblStatus.Text = statusMsg;
            }

            // 3. UI Logic Components
            SetMenuStripVisibility();
            InitialiseLED();

            // 4. Status Checks
            CheckStatus(m_lodestarStatus);
            CheckStatus(m_ahrsStatus);
            CheckStatus(m_ainsStatus);

            // TimeSynch is checked only when the time source is not NONE (see
            // IsSensorConfiguredOnLodestarPort).
            if (IsSensorConfiguredOnLodestarPort("TimeSynch")) {
                CheckStatus(m_timeSynchStatus);
            }

            CheckStatus(m_loggingStatus);

            // 5. Conditional Sensor Checks
            if (systemCfg.InsUseValueReceived) {
                // An aiding sensor is checked when it is either monitored or has messages
                // configured on a port.
                if (CheckMonitorEnabled("USBL") || IsSensorConfiguredOnLodestarPort("USBL"))
                    CheckStatus(m_susblStatus);

                if (CheckMonitorEnabled("Depth") || IsSensorConfiguredOnLodestarPort("Depth"))
                    CheckStatus(m_pDepthStatus);

                if (CheckMonitorEnabled("DVL") || IsSensorConfiguredOnLodestarPort("DVL"))
                    CheckStatus(m_multiDVLStatus);

                // Sound velocity needs both conditions, unlike the other aids, which need only
                // one.
                if (CheckMonitorEnabled("SoundVelocity") && IsSensorConfiguredOnLodestarPort("SoundVelocity")) {
                    var leverArm = LeverArmCfg.GetSpecificLeverArm(LeverArms.Speed_of_Sound, true);
                    // In MANUAL or AUTO mode the status is marked connected before the check, so
                    // the LED reflects the configured mode rather than waiting for connection
                    // data.
                    if (leverArm.SvsType.ToUpper() == "MANUAL" || leverArm.SvsType.ToUpper() == "AUTO") {
                        m_svStatus.SetConnectionStatus("SoundVelocity", 1);
                    }
                    CheckStatus(m_svStatus);
                }

                if (CheckMonitorEnabled("GPS") || IsSensorConfiguredOnLodestarPort("GPS"))
                    CheckStatus(m_gpsStatus);

                if (CheckMonitorEnabled("ExternalPosition") || IsSensorConfiguredOnLodestarPort("ExternalPosition"))
                    CheckStatus(m_xposStatus);

                if (CheckMonitorEnabled("LBL") || IsSensorConfiguredOnLodestarPort("LBL"))
                    CheckStatus(m_lblStatus);

                // ZUPT and ZMD have no port messages. Enabling the monitor is enough to mark them
                // connected.
                if (CheckMonitorEnabled("ZeroVelocityUpdate")) {
                    m_zuptStatus.SetConnectionStatus("ZeroVelocityUpdate", 1);
                    CheckStatus(m_zuptStatus);
                }

                if (CheckMonitorEnabled("ZeroMeanDepth")) {
                    m_zmdStatus.SetConnectionStatus("ZeroMeanDepth", 1);
                    CheckStatus(m_zmdStatus);
                }

                m_keepTrackOfAiding.CheckAiding();
            }

            // 6. Auto Save Configuration
            if (m_bSaveConfig) {
                AutoSaveConfig();
            }
        }

        /// <summary>
        /// This runs inside the timer tick, which has stopped the timer. While the connect dialog
        /// below is open, no further ticks run until it closes.
        /// </summary>
        private void CheckCommsStatus() {
            CheckPortConnection();

            // The connect dialog opens only when all of these hold: the unit is initialised, no
            // dialog is already open, the previous one closed on its own rather than by the user,
            // and the hub is not being reset.
            if (m_state == MainForm.LsState.Initialised && m_lsConnect == null &&
                FmConnectToLodestar.IsFormClosed && !FmConnectToLodestar.IsClosedByUser &&
                !HubConfigMain.GetConfig().IsResettingHub) {
                m_lsConnect = new ModuleConfigForms.FmConnectToLodestar(true);
                if (m_lsConnect.ShowDialog() == DialogResult.OK) {
                    CheckPortConnection();
                }
                // The dialog is disposed and the field cleared, so the null test above lets a
                // later tick open a new one.
                m_lsConnect.Dispose();
                m_lsConnect = null;
            }
            else if (m_state == MainForm.LsState.Initialised) {
                m_telegramConfig.CheckIfWeShouldUpdate();
            }

            RefreshHubPorts.CheckHubConnections(m_lsConnect, m_settings, m_telegramConfig,
                                                 m_lsTelegramPort, m_manager);
            ModuleConfigForms.DVL.LimitDvlOnSerial();
        }

        /// <summary>
        /// checkLicense is true only when the sensor type is known, the system is initialised, and
        /// the dongle's IMU type matches the unit's. Most configuration items need only
        /// initialisation, while INS settings and every aiding item need the licence match.
        /// </summary>
        private void SetMenuStripVisibility() {
            var systemCfg = SystemCfg.GetCfg();
            var licenseDetails = LicenseInfo.SprintLicense.GetLicenseDetails(null);
            bool checkLicense = false;

            if (systemCfg.IsLodestarSensorTypeInitialised && systemCfg.Initialised &&
                licenseDetails.ImuSensorType == systemCfg.LodestarSensorType) {
                checkLicense = true;
            }

            LoadDefaultConfigurationToolStripMenuItem.Enabled = systemCfg.Initialised;
            m_tsmi_LoadUserConfiguration.Enabled = systemCfg.Initialised;
            LoadConfigurationFileFromLibraryToolStripMenuItem.Enabled = systemCfg.Initialised;
            ExportConfigurationAndLogFilesToolStripMenuItem.Enabled = systemCfg.Initialised;
            INSToolStripMenuItem.Enabled = systemCfg.Initialised;
            TimeSynchToolStripMenuItem.Enabled = systemCfg.Initialised;
            OutputToolStripMenuItem1.Enabled = systemCfg.Initialised;
            // Power pass-through also needs V3 hardware.
            PowerPassThroughToolStripMenuItem.Enabled = systemCfg.Initialised &&
                systemCfg.HardwareVersionType == LodestarHardwareVersionType.V3;
            sensorOffsetsToolStripMenuItem.Enabled = systemCfg.Initialised;
            m_btnINSReset.Enabled = systemCfg.Initialised;
            INSSettingsToolStripMenuItem.Enabled = checkLicense;

            // ToUpper makes the SUBSEA_INS test case-insensitive. Each aiding menu then also needs
            // its own licence flag.
            bool isSubseaIns = checkLicense && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS");
            lBLToolStripMenuItem.Enabled = lBLAidingStatsToolStripMenuItem.Enabled = isSubseaIns && licenseDetails.LBL;
            DVLAidingToolStripMenuItem.Enabled = dVLAidingViewToolStripMenuItem.Enabled = isSubseaIns && licenseDetails.DVL;
            USBLAidingToolStripMenuItem.Enabled = USBLAidingViewToolStripMenuItem.Enabled = isSubseaIns && licenseDetails.Susbl;
            PressureDepthAidingToolStripMenuItem.Enabled = DepthAidingViewToolStripMenuItem.Enabled = isSubseaIns && licenseDetails.Pressure;
            gbZUPTLed.Visible = isSubseaIns && licenseDetails.Zupt;
            gbZMDLed.Visible = isSubseaIns && licenseDetails.ZMD;
            // GPS items and the ZUPT/ZMD LED groups are hidden rather than disabled when
            // unlicensed.
            tsmiGpsAiding.Visible = gbGPSLed.Visible = GPSAidingViewToolStripMenuItem.Visible = isSubseaIns && licenseDetails.GPS;
            metrologyToolStripMenuItem.Enabled = isSubseaIns && licenseDetails.Metrology;
            ExternalPositionAidingToolStripMenuItem.Enabled = ExternalPositionAidingViewToolStripMenuItem.Enabled =
                isSubseaIns && licenseDetails.ExternalPosition;
        }

        /// <summary>
        /// Loads the configured time-limit level and description into the status. CheckStatus calls
        /// UpdateTimeOut straight after this, and that call overwrites the result with (1, 0)
        /// whenever the component is still within its time limit.
        /// </summary>
        private void IsInitialised(Status status) {
            // Here the name is Logging, so it cannot also be TimeSynch. The inner test is always
            // true and Logging returns without changes.
            if (status.m_componentName == "Logging") {
                if (status.m_componentName != "TimeSynch" || LodestarTime.LSTime.TimeObj.m_bInitialised) {
                    return;
                }
            }
            // Components with no status details entry are left untouched.
            if (m_stsManager.GetStatusDetails(status.m_componentName) == null) {
                return;
            }
            int timeLimitLevel = Convert.ToInt32(m_stsManager.GetStatusDetails(status.m_componentName).GetDetail("TimeLimitLevel"));
            int timeLimitDesc = Convert.ToInt32(m_stsManager.GetStatusDetails(status.m_componentName).GetDetail("TimeLimitDesc"));
            status.SetUpdateTimeOut(timeLimitLevel, timeLimitDesc);
        }

        /// <summary>
        /// Marks a component as timed out once its last update is older than its limit plus a
        /// margin. Otherwise it sets level 1 with description 0.
        /// </summary>
        private void UpdateTimeOut(Status status) {
            if (status.m_componentName == "Logging") {
                return;
            }
            TimeSpan sinceUpdate = DateTime.UtcNow - status.TimeAtUpdate;
            IDetailsBundle details = m_stsManager.GetStatusDetails(status.m_componentName);
            if (details == null) {
                return;
            }
            double timeLimit = Convert.ToDouble(details.GetDetail("TimeLimit"));
            // The margin is 5 s plus two UI status intervals. Example: TimeLimit 10 with a 1 s
            // interval gives a threshold of 17 s, so an update 18 s ago times out. Math.Abs also
            // treats a TimeAtUpdate that lies in the future as elapsed time.
            if (Math.Abs(sinceUpdate.TotalSeconds) > timeLimit + 5.0 + m_uiStatusIntervalInSecs * 2.0) {
                int timeLimitLevel = Convert.ToInt32(details.GetDetail("TimeLimitLevel"));
                int timeLimitDesc = Convert.ToInt32(details.GetDetail("TimeLimitDesc"));
                status.SetUpdateTimeOut(timeLimitLevel, timeLimitDesc);
                return;
            }
            status.SetUpdateTimeOut(1, 0);
        }

        /// <summary>
        /// Empty names are skipped. Logging skips the timeout, critical and port checks and only
        /// reports changes. Order matters: IsInitialised runs before UpdateTimeOut, which runs
        /// before CheckSensorOnLodestarPort, and each can overwrite what the one before it set.
        /// </summary>
        private void CheckStatus(Status status) {
            if (string.IsNullOrEmpty(status.m_componentName)) {
                return;
            }
            if (status.m_componentName != "Logging") {
                IsInitialised(status);
                UpdateTimeOut(status);
                status.UpdateCriticalStatus(m_insNotInitialised);
                CheckSensorOnLodestarPort(status);
            }
            // Only a changed status is logged and recoloured, which keeps the LEDs and the status
            // list from being rewritten on every tick.
            if (!status.m_bStatusHasChanged) {
                return;
            }
            AddStatus(status);
            SetLedColour(status.StatusLevel, status.m_componentName);
            // Only Logging and LBL have their change flag cleared here. For every other component
            // the flag is left as it is.
            if (status.m_componentName == "Logging" || status.m_componentName == "LBL") {
                status.m_bStatusHasChanged = false;
            }
        }

        /// <summary>
        /// Maps the component name to its LED and records whether the component is an aiding
        /// source. Unknown names return without any change. Levels 1, 2 and 3 map to green, orange
        /// and red. Aiding sources show DeepSkyBlue while the INS is not initialised, or when they
        /// are not both monitored and configured. Any other level leaves the colour unchanged.
        /// </summary>
        private void SetLedColour(int status, string componentName) {
            Led led = null;
            bool isAiding = false;
            switch (componentName) {
                case "SPRINT":
                    led = ledLodestar;
                    break;
                case "USBL":
                    led = ledUSBL;
                    isAiding = true;
                    break;
                case "ExternalPosition":
                    led = ledXPos;
                    isAiding = true;
                    break;
                case "Depth":
                    led = ledDepth;
                    isAiding = true;
                    break;
                case "AHRS":
                    led = ledAHRS;
                    break;
                case "INS":
                    led = ledINS;
                    break;
                case "DVL":
                    led = ledDVL;
                    isAiding = true;
                    break;
                case "SoundVelocity":
                    led = ledSV;
                    isAiding = true;
                    break;
                case "TimeSynch":
                    led = ledTimeSynch;
                    break;
                case "Logging":
                    led = ledLogging;
                    break;
                case "GPS":
                    led = ledGPS;
                    isAiding = true;
                    break;
                case "LBL":
                    led = ledLBL;
                    isAiding = true;
                    break;
                case "ZeroVelocityUpdate":
                    led = ledZUPT;
                    isAiding = true;
                    break;
                case "ZeroMeanDepth":
                    led = ledZMD;
                    isAiding = true;
                    break;
            }
            if (led == null) {
                return;
            }
            Log(string.Format("Set LED Colour: {0} to {1}", componentName, status));
            bool isConfigured = IsSensorConfiguredOnLodestarPort(componentName);
            bool isMonitored = CheckMonitorEnabled(componentName);
            // Example: DVL at level 2, monitored and configured, INS initialised gives Orange. The
            // same case before INS initialisation gives DeepSkyBlue. Level 3 is red for every
            // component.
            switch (status) {
                case 1:
                    if (isAiding) {
                        if (m_insNotInitialised) {
                            led.ActiveColour = Color.DeepSkyBlue;
                        }
                        else if (isMonitored & isConfigured) {
                            led.ActiveColour = Color.Lime;
                        }
                        else {
                            led.ActiveColour = Color.DeepSkyBlue;
                        }
                    }
                    else {
                        led.ActiveColour = Color.Lime;
                    }
                    break;
                case 2:
                    if (isAiding) {
                        if (isMonitored & isConfigured) {
                            led.ActiveColour = m_insNotInitialised ? Color.DeepSkyBlue : Color.Orange;
                        }
                        else {
                            led.ActiveColour = Color.DeepSkyBlue;
                        }
                    }
                    else {
                        led.ActiveColour = Color.Orange;
                    }
                    break;
                case 3:
                    led.ActiveColour = Color.Red;
                    break;
            }
            // Runs on every recolour, whichever component it was for. The GPS LED is lit whenever
            // GPS is either configured on a port or monitored.
            ledGPS.On = IsSensorConfiguredOnLodestarPort("GPS") || CheckMonitorEnabled("GPS");
        }

        /// <summary>
        /// Runs about once per second from the tick. For each source that is not monitored, the
        /// panel's last update time is first set to now, so that panel never shows its data as old.
        /// The XPOS panel is set this way only when none of GPS, USBL or ExternalPosition is
        /// monitored.
        /// </summary>
        private void RefreshLastUpdateTimeForAll() {
            m_luINSNav.RefreshDisplay();
            if (!CheckMonitorEnabled("GPS") && !CheckMonitorEnabled("USBL") && !CheckMonitorEnabled("ExternalPosition")) {
                m_luXPOS.LastUpdateTime = DateTime.UtcNow;
            }
            m_luXPOS.RefreshDisplay();
            m_luTimeSynch.RefreshDisplay();
            if (!CheckMonitorEnabled("DVL")) {
                m_luDVL.LastUpdateTime = DateTime.UtcNow;
            }
            m_luDVL.RefreshDisplay();
            if (!CheckMonitorEnabled("Depth")) {
                m_luPressureDepth.LastUpdateTime = DateTime.UtcNow;
            }
            m_luPressureDepth.RefreshDisplay();
            if (!CheckMonitorEnabled("LBL")) {
                m_luLBL.LastUpdateTime = DateTime.UtcNow;
            }
            m_luLBL.RefreshDisplay();
        }

        private void SendCommand(string str, bool immediate) {
            // Empty strings and strings containing "//" are dropped without sending.
            if (string.IsNullOrEmpty(str) || str.Contains("//")) {
                return;
            }
            if (OpSysSdParser.GetConfiguration().ShouldISkipThisMessage(m_lsPort, str)) {
                return;
            }
            m_lsPort.SendCmd(str, immediate);
            // Sleep(0) gives up the rest of the current time slice after queuing the command.
            Thread.Sleep(0);
        }

        /// <summary>
        /// Runs on the pic check interval. A non-empty AppLevel containing SUBSEA_INS turns the
        /// check off for good. Any other non-empty AppLevel shows the warning and keeps the 300 s
        /// interval, so the warning comes back every five minutes. An empty AppLevel switches to
        /// 2.5 s polling with "pic list".
        /// </summary>
        private void CheckLodestarPicSettings() {
            m_picCheckIntervalInSecs = 300.0;
            var systemCfg = SystemCfg.GetCfg();
            if (!string.IsNullOrEmpty(systemCfg.AppLevel)) {
                if (systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS")) {
                    m_bPicCheckEnabled = false;
                    return;
                }
                var message = new StringBuilder();
                message.AppendFormat("The SPRINT unit is not set for SPRINT (Subsea INS) functionality.");
                message.AppendLine();
                message.AppendFormat("Please contact Ixmebex Support to request a SPRINT upgrade or functionality change");
                message.AppendLine();
                MessageBox.Show(message.ToString(), "SPRINT Functionality Level", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            m_picCheckIntervalInSecs = 2.5;
            // The query is sent only when a SPRINT port exists and the command queue is idle, so
            // it never queues behind pending traffic.
            if (m_pConfig.FindPortFromName("SPRINT") != null && !((ICommandQueue)m_lsPort).IsBusy()) {
                m_lsPort.SendCmd("pic list", false);
            }
        }

        /// <summary>
        /// A sensor counts as configured when any of its message types appears in the extra aiding
        /// list. There are exceptions: sound velocity in MANUAL or AUTO mode, TimeSynch with any
        /// source other than NONE, and ZUPT/ZMD when monitored. Names not listed here return false.
        /// </summary>
        private bool IsSensorConfiguredOnLodestarPort(string sComponentName) {
            bool isConfigured = false;
            string[] messages = null;
            List<AidingMsg> aidingMsgs;
            switch (sComponentName) {
                case "SoundVelocity":
                    var leverArm = LeverArmCfg.GetSpecificLeverArm(LeverArms.Speed_of_Sound, true);
                    if (leverArm.SvsType.ToUpper() == "MANUAL" || leverArm.SvsType.ToUpper() == "AUTO") {
                        isConfigured = true;
                        break;
                    }
                    messages = ModuleConfigForms.SoundVelocity.SoundVelocityMessages;
                    break;
                case "Depth":
                    messages = ModuleConfigForms.Depth.PressureMessages;
                    break;
                case "DVL":
                    messages = ModuleConfigForms.DVL.DvlMessages;
                    break;
                case "USBL":
                    messages = FmUSBL.USBLMessages;
                    break;
                case "ExternalPosition":
                    messages = FmExternalPosition.XPOSMessages;
                    break;
                case "GPS":
                    messages = FmGps.GpsMessages;
                    break;
                case "LBL":
                    messages = FmLBL.LblMessages;
                    break;
                case "TimeSynch":
                    isConfigured = TimeCfg.GetCfg().m_sSource.ToUpper() != "NONE";
                    break;
                case "ZeroVelocityUpdate":
                    isConfigured = CheckMonitorEnabled("ZeroVelocityUpdate");
                    break;
                case "ZeroMeanDepth":
                    isConfigured = CheckMonitorEnabled("ZeroMeanDepth");
                    break;
            }
            // Cases that set isConfigured directly leave messages null and return here without the
            // aiding-list lookup.
            if (messages == null) {
                return isConfigured;
            }
            aidingMsgs = PcPortConfig.FindExtraAidingList(messages, 0);
            if (aidingMsgs != null && aidingMsgs.Count > 0) {
                isConfigured = true;
            }
            return isConfigured;
        }

        /// <summary>
        /// For sound velocity, depth, DVL and TimeSynch, looks up where their messages are
        /// configured. If any of them sits on a port other than this unit's own port, the status is
        /// marked connected, because the data arrives through another port. When every message is
        /// on this unit's port, or none are found, All returns true and nothing changes.
        /// </summary>
        private void CheckSensorOnLodestarPort(Status statusObj) {
            string[] messages = null;
            switch (statusObj.m_componentName) {
                case "SoundVelocity":
                    messages = ModuleConfigForms.SoundVelocity.SoundVelocityMessages;
                    break;
                case "Depth":
                    messages = ModuleConfigForms.Depth.PressureMessages;
                    break;
                case "DVL":
                    messages = ModuleConfigForms.DVL.DvlMessages;
                    break;
                case "TimeSynch":
                    // Splitting a string with no comma gives a one-element array holding just ZDA.
                    messages = "ZDA".Split(',');
                    break;
            }
            if (messages == null) {
                return;
            }
            List<AidingMsg> aidingMsgs = PcPortConfig.FindExtraAidingList(messages, 0);
            var sysCfg = SystemCfg.GetCfg();
            // Example: this port is 2 and a DVL message is on port 3. All is false, so DVL is
            // marked connected.
            if (aidingMsgs.All(msg => Convert.ToInt32(sysCfg.m_sThisPort) == msg.m_port)) {
                return;
            }
            statusObj.SetConnectionStatus(statusObj.m_componentName, 1);
            if (statusObj.m_componentName == "DVL") {
                // The single-DVL status is kept in step with the multi-DVL status checked above.
                m_singleDVLStatus.SetConnectionStatus(statusObj.m_componentName, 1);
            }
        }

        /// <summary>
        /// Each job below has its own schedule. Most compare time since their last run with an
        /// interval. The backup job instead compares against a future deadline.
        /// </summary>
        private void OnLSClock_Tick(object sender, EventArgs e) {
            // Stopping the timer for the whole handler keeps ticks from stacking up or re-entering
            // while a message box or modal dialog pumps messages. The restart at the end depends
            // on no job throwing.
            timLSClock.Stop();

            if (m_bPicCheckEnabled &&
                (DateTime.UtcNow - m_picCheckTime).TotalSeconds > m_picCheckIntervalInSecs) {
                m_picCheckTime = DateTime.UtcNow;
                CheckLodestarPicSettings();
            }

            if ((DateTime.UtcNow - m_sprintUpdateTime).TotalSeconds > 1.0) {
                stsTimeValue.Text = LodestarTime.LSTime.GetDateTimeFromMicroSecs(
                    LodestarTime.LSTime.TimeObj.GetCurrentLSTime())
                    .ToString(CultureInfo.InvariantCulture);
                UpdateChart();
                RefreshLastUpdateTimeForAll();
                m_sprintUpdateTime = DateTime.UtcNow;
            }

            if (m_backupSettingsTime < DateTime.UtcNow) {
                // The deadline is set before the collection starts, so a slow collection cannot
                // trigger a second one.
                m_backupSettingsTime = DateTime.UtcNow.AddSeconds(m_backupIntervalInSecs);
                var storeConfig = new StoreCurrentConfiguration(m_lsPort);
                storeConfig.SubscribeToConfigurationCollected(OnMakeBackup);
                storeConfig.SendCommands();
            }

            if ((DateTime.UtcNow - m_updateSDSettingsTime).TotalSeconds > m_sdCardIntervalInSecs) {
                m_updateSDSettingsTime = DateTime.UtcNow;
                IPortConfig sprintPort = HubConfigMain.GetConfig().FindPortFromName("SPRINT");
                if (sprintPort != null) {
                    // The next SD interval is LogPeriod times 60, so a LogPeriod of 5 gives 300 s.
                    // If there is no SPRINT port, the previous interval stays.
                    m_sdCardIntervalInSecs = ((ILogging)sprintPort).LogPeriod * 60;
                }
                CustomConfigurations.SendSDCommandsToLodestar(m_lsPort);
            }

            if (m_bRaiseUiWatchCircleAlarmEnabled &&
                (DateTime.UtcNow - m_raiseUiWatchCircleTime).TotalSeconds > 0.5) {
                m_raiseUiWatchCircleTime = DateTime.UtcNow;
                RaiseUiWatchCircleAlarm();
            }

            if ((DateTime.UtcNow - m_uiStatusCheckTime).TotalSeconds > m_uiStatusIntervalInSecs) {
                m_uiStatusCheckTime = DateTime.UtcNow;
                CheckUiStatus();
                MonitorBlockingOfLblObservations();
            }

            // A pending configuration send forces the comms check even before its interval has
            // passed.
            if ((DateTime.UtcNow - m_commsStatusCheckTime).TotalSeconds > m_commsStatusIntervalInSecs ||
                m_settings.NeedToSendConfiguration) {
                m_commsStatusCheckTime = DateTime.UtcNow;
                CheckCommsStatus();
            }

            timLSClock.Start();
        }

        /// <summary>
        /// Acts only while LBL is blocked and an initialisation status has arrived since blocking.
        /// An initialised INS unblocks straight away. Otherwise it waits until the INS USE value
        /// has been received. If LBL is monitored, it removes LBL from INS use and saves to flash
        /// before unblocking. If neither condition holds, LBL stays blocked and the check repeats
        /// on the next status pass.
        /// </summary>
        private void MonitorBlockingOfLblObservations() {
            if (m_bLblObservationsBlocked && m_bInitialisationStatusReceived) {
                if (m_bINSInitialised) {
                    UnBlockLblObservationsFromLodestar();
                    return;
                }
                if (SystemCfg.GetCfg().InsUseValueReceived) {
                    if (CheckMonitorEnabled("LBL")) {
                        m_lsPort.SendCmd("INS USE - LBL", true);
                        m_lsPort.SendCmd("SYS SAVE FLASH", false);
                        UnBlockLblObservationsFromLodestar();
                        return;
                    }
                    UnBlockLblObservationsFromLodestar();
                    Console.WriteLine("LBL Obs are Unblocked");
                }
            }
        }

        /// <summary>
        /// Unsubscribes first, so each collection produces exactly one backup and handlers do not
        /// pile up across repeated backups.
        /// </summary>
        private void OnMakeBackup(IStoreCurrentConfiguration currentConfig) {
            currentConfig.UnsubscribeToConfigurationCollected(OnMakeBackup);
            m_settings.StoreLodestarConfiguration(currentConfig.Configuration);
            m_settings.Backup(m_customConfigurations);
        }

        /// <summary>
        /// Runs every 0.5 s while the watch circle alarm is enabled. Each quality value is rounded
        /// to two decimals before comparison. Example: 0.996 rounds to 1.00 and turns red against a
        /// limit of 1.00. The info text is set to Alarm in both branches.
        /// </summary>
        private void RaiseUiWatchCircleAlarm() {
            if (m_chart.IsCompassRingRed()) {
                m_chart.SetCompassBkgndColor(WatchStatus.Alarm);
                if (Math.Round(ChartData.m_posMajor, 2) >= ChartSettings.Chart_Horiz_INS_Quality_Limit) {
                    tbSemiMaj.ForeColor = Color.Red;
                }
                if (Math.Round(INSStatisticsData.m_qualDepth, 2) >= ChartSettings.Chart_Depth_INS_Quality_Limit) {
                    tbStdDepth.ForeColor = Color.Red;
                }
                if (Math.Round(INSStatisticsData.m_qualHeading, 2) >= ChartSettings.Chart_Heading_INS_Quality_Limit) {
                    tbStdHeading.ForeColor = Color.Red;
                }
            }
            else {
                // Outside the red ring, all three readouts go back to cyan, clearing any red set
                // by an earlier pass.
                m_chart.SetCompassBkgndColor(WatchStatus.Normal);
                tbStdDepth.ForeColor = Color.Cyan;
                tbSemiMaj.ForeColor = Color.Cyan;
                tbStdHeading.ForeColor = Color.Cyan;
            }
            m_chart.SetInfoTextColor(InfoBox.InsQuality, WatchStatus.Alarm);
        }

        private void Button_MouseEnter(object sender, EventArgs e) {
            var button = sender as Button;
            var checkBox = sender as CheckBox;
            string tip = "";
            // The previous tooltip is disposed before a new one is made, so hovering never leaves
            // more than one instance alive.
            if (m_toolTip != null) {
                m_toolTip.Dispose();
                m_toolTip = null;
            }
            // Delays are in milliseconds: the tip appears after 50 ms and stays for 15 s.
            m_toolTip = new ToolTip {
                AutomaticDelay = 50,
                AutoPopDelay = 15000,
                InitialDelay = 50,
                ReshowDelay = 10,
                ShowAlways = true,
                UseFading = false
            };
            m_toolTip.RemoveAll();
            if (button != null) {
                if (button == m_btnINSReset) {
                    tip = "Click here to reset INS.";
                }
                else if (button == btnClearHistory) {
                    tip = "Click here to clear chart.";
                }
                else if (button == btnZoomIn) {
                    tip = "Click here to zoom in.";
                }
                else if (button == btnZoomOut) {
                    tip = "Click here to zoom out.";
                }
                // Buttons not matched above get an empty tip.
                m_toolTip.SetToolTip(button, tip);
            }
            if (checkBox != null) {
                tip = "Click here to auto scale chart objects.";
                m_toolTip.SetToolTip(checkBox, tip);
            }
        }

        /// <summary>
        /// Licence events can arrive off the UI thread. BeginInvoke queues the same handler on the
        /// UI thread, then this call returns.
        /// </summary>
        private void SprintLicenseDetailsHandler(LicenseInfo.LicenseDetails lDetails) {
            if (InvokeRequired) {
                BeginInvoke(new Action<LicenseInfo.LicenseDetails>(SprintLicenseDetailsHandler), lDetails);
                return;
            }
            string dongleText = "Dongle: " + (lDetails.m_bValid ? "Valid" : "Invalid") + ", " + lDetails.m_sExpires;
            dongleText = dongleText + ", Date/Time of Expiry: " + lDetails.m_sExpiresInfo + ". ";
            stsSpacer.Text = dongleText;
            var systemCfg = SystemCfg.GetCfg();
            var defaults = UiSprintDefaults.GetSoftwareConstSingleton();
            // The status bar text is always updated, but enforcement waits until the sensor type
            // and system are initialised.
            if (!systemCfg.IsLodestarSensorTypeInitialised || !systemCfg.Initialised) {
                return;
            }
            // An IMU type that does not match disables all INS aiding. The incorrect-hardware text
            // is shown only for a dongle that is otherwise valid.
            if (lDetails.ImuSensorType != systemCfg.LodestarSensorType) {
                if (lDetails.m_bValid) {
                    stsSpacer.Text = "Dongle Configured to Incorrect Hardware.";
                }
                m_lsPort.SendCmd("INS USE 0", false);
                return;
            }
            // Builds a space-led list of aids that are in INS use but not licensed. Example: GPS
            // unlicensed and present in InsUse, DVL licensed, gives " GPS" and the command "INS
            // USE - GPS". Contains is a substring match on the InsUse text.
            string unlicensed = "";
            unlicensed += lDetails.GPS ? "" : systemCfg.InsUse.Contains("GPS") ? " GPS" : "";
            unlicensed += lDetails.DVL ? "" : systemCfg.InsUse.Contains("DVL") ? " DVL" : "";
            unlicensed += lDetails.Susbl ? "" : systemCfg.InsUse.Contains("USBL") ? " SUSBL" : "";
            unlicensed += lDetails.LBL ? "" : systemCfg.InsUse.Contains("LBL") ? " LBL" : "";
            unlicensed += lDetails.Pressure ? "" : systemCfg.InsUse.Contains("PRESS") ? " PRESS" : "";
            unlicensed += lDetails.ZMD ? "" : systemCfg.InsUse.Contains("ZMD") ? " ZMD" : "";
            unlicensed += lDetails.Zupt ? "" : systemCfg.InsUse.Contains("ZUPT") ? " ZUPT" : "";
            // The differential GPS chart switch needs both the default setting and a GPS licence.
            ChartSettings.Chart_GPS_Use_Diff = Convert.ToBoolean(defaults.GetValueByName("XPOSDiffUseGPS", "ChartSwitches")) & lDetails.GPS;
            if (!string.IsNullOrEmpty(unlicensed)) {
                m_lsPort.SendCmd("INS USE -" + unlicensed, false);
            }
        }

        private void LodestarSensorTypeChangedEvent() {
            SprintLicenseDetailsHandler(LicenseInfo.SprintLicense.GetLicenseDetails(null));
        }

        private void LoadUserConfiguration(object sender, EventArgs e) {
            // A successful import sets the state to Unknown, so the Initialised-only comms paths
            // are skipped until the state moves back to Initialised.
            if (m_customConfigurations.ImportConfiguration(m_settings, true, false)) {
                m_state = MainForm.LsState.Unknown;
            }
        }

        private void OnSaveConfig_Click(object sender, EventArgs e) {
            HubConfigMain.GetConfig().FireSaveConfig();
        }

        /// <summary>
        /// Disables the pipe found for message type 163. Clearing the received flag makes
        /// MonitorBlockingOfLblObservations wait for a fresh initialisation status. If there is no
        /// such pipe, neither flag changes.
        /// </summary>
        private void BlockLblObservationsFromLodestar() {
            PipeDrawer pipe = m_pConfig.FindPipeFromMessageType(163);
            if (pipe != null) {
                m_manager.DisablePipe(pipe.Uid, null);
                m_bLblObservationsBlocked = true;
                m_bInitialisationStatusReceived = false;
            }
        }

        /// <summary>
        /// The blocked flag is cleared only when the pipe exists. Without it, LBL stays marked as
        /// blocked and the monitor keeps trying.
        /// </summary>
        private void UnBlockLblObservationsFromLodestar() {
            PipeDrawer pipe = m_pConfig.FindPipeFromMessageType(163);
            if (pipe != null) {
                m_manager.EnablePipe(pipe.Uid, null);
                m_bLblObservationsBlocked = false;
            }
        }

        /// <summary>
        /// Disposes designer components only on an explicit dispose, then lets the base Form
        /// release its handle.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
