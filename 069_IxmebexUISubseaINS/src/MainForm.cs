/*
 * Main window of the subsea navigation UI. The constructor can restart the hub server process and
 * blocks until a startup splash signals. It then builds per-sensor status objects, creates the
 * Lodestar port and hidden child forms, and subscribes handlers to many decoded-message parsers.
 * The decode handlers shown re-post themselves to the UI thread with BeginInvoke. They then update
 * observation counters, last-update times, status lookups and chart items. Command-queue length
 * notifications drive a progress message, a wait cursor and the timWait timeout through Wait.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using AxNAVCHARTAXLib;
using Ixmebex.A5Wrapper;
using Ixmebex.Helper;
using Ixmebex.HubHelper;
using Ixmebex.InsConsole;
using Ixmebex.LBLBeaconDatabase;
using Ixmebex.LicenseInfo;
using Ixmebex.LodestarTime;
using Ixmebex.LsCommsPage;
using Ixmebex.ModuleConfigForms;
using Ixmebex.FeedPages;
using Ixmebex.MessageParser;
using Ixmebex.PageInterfaces;
using Ixmebex.RegistryEntries;
using Ixmebex.SystemPage;
using Ixmebex.ToolsForms;
using Ixmebex.UISprintConfiguration;
using System.IO.Ports;
using System.Windows.Forms;
using Ixmebex.HubComms;

namespace Ixmebex.UISubseaINS
{
    public partial class MainForm : Form, IErrorReport
    {
        #region VARIABLES

        readonly ParseBytes m_byteParser = new ParseBytes();
        readonly private ICustomConfigurations m_customConfigurations = new CustomConfigurations();

        readonly LSTime m_lsTime = LSTime.TimeObj;

        /// <summary>
        /// Read once at construction. LaunchHub guards against this being null or empty before it
        /// builds the executable path.
        /// </summary>
        readonly string m_hubPath = (string)SprintRegistry.GetRegistryValue(SprintRegistryKey.HubPath);

        readonly UiSprintDefaults m_uiSprintDefaults = UiSprintDefaults.GetSoftwareConstSingleton();

        /// <summary>
        /// Not readonly because the constructor fetches the config singleton again after the child
        /// forms are created.
        /// </summary>
        HubConfigMain m_pConfig = HubConfigMain.GetConfig();
        readonly Postman m_pat = Postman.GetPostman();

        readonly LogStatus m_loggingStatus = LogStatus.GetLogStatus();
        readonly StatusManager m_stsManager = StatusManager.GetComponentStatusSingleton();

        /// <summary>
        /// Beacon positions for the chart, one entry per beacon address, searched and appended by
        /// PSONLBLBCNDataHandler.
        /// </summary>
        readonly LockingList<LblbcnChartDetails> m_lBCNChartDetails = new LockingList<LblbcnChartDetails>();

        /// <summary>
        /// Each next-due time below is paired with an interval in seconds. The settings backup is
        /// first due 15 minutes after the form is built, while its interval is 3600 s.
        /// </summary>
        DateTime m_sprintUpdateTime = DateTime.UtcNow;
        DateTime m_backupSettingsTime = DateTime.UtcNow.AddMinutes(15);
        double m_backupIntervalInSecs = 3600;
        DateTime m_updateSDSettingsTime = DateTime.UtcNow;
        double m_sdCardIntervalInSecs = 300;
        DateTime m_raiseUiWatchCircleTime = DateTime.UtcNow;
        DateTime m_picCheckTime = DateTime.UtcNow;
        double m_picCheckIntervalInSecs = 10;
        bool m_bPicCheckEnabled = true;
        DateTime m_uiStatusCheckTime = DateTime.UtcNow;
        double m_uiStatusIntervalInSecs = 5;
        DateTime m_commsStatusCheckTime = DateTime.UtcNow;
        double m_commsStatusIntervalInSecs = 20;

        bool m_recordLBLBcnEndCounter = true;
        bool m_bCheckPowerPassThroughSettings = true;

        #endregion

        /// <summary>
        /// With the default false, LaunchHub first kills any running server and starts a new one;
        /// true keeps the hub that is already running.
        /// </summary>
        public MainForm(bool useExistingHub = false)
        {
            FileWriter.GetDataDirectory(true, false, "SPRINT");
            m_customConfigurations.CheckDefaultFiles();

            if (!useExistingHub)
            {
                LaunchHub();
            }

            // The constructor blocks here until the splash callback on the thread pool sets the
            // event; 2500 is passed to that callback as its state.
            WaitHandle[] splashHandles = { new ManualResetEvent(false) };
            ThreadPool.QueueUserWorkItem(new SplashSwirl(splashHandles[0]).ThreadPoolCallbackOnlyForStartup, 2500);
            WaitHandle.WaitAll(splashHandles);

            // Page errors and hub file-writer errors are reported through this form's IErrorReport
            // implementation.
            PageInterfaces.GenericPage.s_Report = this;
            FileWriter.m_errorLogging = this; // apply error handler to hub

            StatusDetails = StatusLoader.GetStatusDetails();
            m_uiSprintDefaults.SetValue("SPRINT_VERSION", "VERSION",
                System.Reflection.Assembly.Load("UISubseaINS").GetName().Version.ToString());
            StatusDetails.SaveXml(null);


            m_lodestarStatus = new Status("SPRINT");
            m_susblStatus = new Status("USBL");
            m_pDepthStatus = new Status("Depth");
            m_ahrsStatus = new Status("AHRS");
            m_ainsStatus = new Status("INS");
            m_singleDVLStatus = new Status("DVL");
            // Single and multi DVL statuses share the "DVL" name but are separate objects.
            m_multiDVLStatus = new Status("DVL");
            m_svStatus = new Status("SoundVelocity");
            m_lblStatus = new Status("LBL");
            m_gpsStatus = new Status("GPS");
            m_timeSynchStatus = new Status("TimeSynch");
            m_zuptStatus = new Status("ZeroVelocityUpdate");
            m_zmdStatus = new Status("ZeroMeanDepth");
            m_xposStatus = new Status("ExternalPosition");

            m_statusLookUp = new StatusLookup(m_stsManager);

            m_settings = Settings.GetSettings();

            // Controls must exist before Chart_Create, before the child forms, and before
            // FmProgress.Initialise uses stslblStatus.
            InitializeComponent();
            Chart_Create();

            m_manager = new ManagementPort(m_settings.Management);

            SprintLicense.SubscribeToLicenseDetails(SprintLicenseDetailsHandler);

            SystemCfg.SubscribeToLodestarSensorType(LodestarSensorTypeChangedEvent);

            m_lsPort = LodestarPort.GetPort();
            // The response handler is attached before Connect, so responses that arrive right
            // after connecting reach PortCommandResponse.
            m_lsPort.SubscribeToCommandResponse(PortCommandResponse);
            m_lsPort.Connect();

            PageInterfaces.GenericPage.s_Port = m_lsPort;

            m_keepTrackOfAiding = new KeepTrackOfAiding(m_lsPort);

            m_pConfig.SubscribeToPortList(LsPortUpdated);
            InitialiseLED();

            m_fmHub = new InsMain(m_manager);
            // Show creates the window and Visible = false hides it again, so the form exists
            // without appearing; the same pattern is used for the terminal and the licence alert.
            m_fmHub.Show();
            m_fmHub.Visible = false;

            m_fmTerminal = new Terminal();
            m_fmTerminal.Show();
            m_fmTerminal.Visible = false;

            m_fmDongleAlert = new FmLicenseExpireAlert();
            m_fmDongleAlert.Show(this);
            m_fmDongleAlert.Visible = false;

            // Create the progress form
            FmProgress.Initialise(stslblStatus);

            m_pConfig = HubConfigMain.GetConfig();
            m_pConfig.SubscribePortStatus(HubReport);

            // Counters are sized from the port list as it stands at this point in startup.
            SystemCfg.GetCfg().InitCounters(CommCfg.m_lsPortList.ToArray());

            m_lsPort.SubscribeToQueueState(QueueHandler);
            m_lsPort.SubscribeToCurrentCommandInQueue(CurrentCommandInQueueHandler);

            // trap all of the sentences coming in on this port
            m_telegramConfig = new SprintTelegrams();
            m_telegramConfig.ConfigurePort();

            BlockLblObservationsFromLodestar();

            m_pConfig.SubscribeToSaveConfig(AutoSaveConfigDelay);

            InitHubAlarm();

            //subscribe to alarm port
            AlarmPort.GetPort().SubscribeToCommandResponse(AlarmPortMessageHandler);

            // Subscribe to the Chart Settings singleton so that we are told when something changes
            NavChartSettings.SubscribeToChartSettings(RefreshChartSettings);

            // Subscribe to the messageParser singleton to get access to all of the decoded messages
            ObservationStatusMessageBin_Parser.SubscribeToDecodeData(ObservationDataHandler);
            // These observation parsers share ObservationDataHandler, which tells messages apart
            // by MessageName. DVL and LBL observations use their own typed handlers instead.
            ObservationStatusMessageBin_GPSParser.SubscribeToDecodeData(ObservationDataHandler);
            ObservationStatusMessageBin_DepthParser.SubscribeToDecodeData(ObservationDataHandler);
            ObservationStatusMessageBin_USBLParser.SubscribeToDecodeData(ObservationDataHandler);
            ObservationStatusMessageBin_DVLParser.SubscribeToDvlObservation(OnDvlObservation);
            ObservationStatusMessageBin_LBLParser.SubscribeToDecodeData(LblObservationHandler);
            ObservationStatusMessageBin_XPOSParser.SubscribeToDecodeData(ObservationDataHandler);

            PSONLBLBCN_Parser.SubscribeToDecodeData(PSONLBLBCNDataHandler);

            TMSYS_SON2_Parser.SubscribeToDecodeData(SON2DataHandler);

            PSIMSSB_Parser.SubscribeToDecodeData(PSIMSSBDataHandler);

            GGA_Parser.SubscribeToDecodeData(GGADataHandler);

            ExternalPosition_Parser.SubscribeToDecodeData(XPOSDataHandler);

            NavQual_BinParser.SubscribeToDecodeData(NAVQUALDataHandler);

            Nav_BinParser.SubscribeToDecodeData(NAVDataHandler);

            DXMatrixData_BinParser.SubscribeToDecodeData(DXMatHandler);
            PDiagMatrixData_BinParser.SubscribeToDecodeData(PDiagMatHandler);

            // Every depth sentence format, text or binary, feeds the same DepthHandler.
            PRDDIGIQKPA_Parser.SubscribeToDecodeData(DepthHandler);
            PRDDIGIQM_Parser.SubscribeToDecodeData(DepthHandler);
            PRDDIGIQPSI_Parser.SubscribeToDecodeData(DepthHandler);
            DPT_Parser.SubscribeToDecodeData(DepthHandler);
            PRDDIGIQOPSI_BinParser.SubscribeToDecodeData(DepthHandler);
            TritechWinsonDepth_Parser.SubscribeToDecodeData(DepthHandler);
            PRDSVX2DBAR_Parser.SubscribeToDecodeData(DepthHandler);
            PSONDEP_Parser.SubscribeToDecodeData(DepthHandler);
            PRDXDEPTH_Parser.SubscribeToDecodeData(DepthHandler);
            PRDKELLBIN_BinParser.SubscribeToDecodeData(DepthHandler);

            BIST_BinParser.SubscribeToDecodeData(BISTDataHandler);

            BIST_BinParser.SubscribeToMessage(OnBistReceived);

            TimeSysBin_Parser.SubscribeToDecodeData(TimeSysDataHandler);

            // Alarm timeouts come from each status entry's "TimeLimit" detail. The
            // external-position timer takes the USBL limit, not an XPOS entry.
            m_luXPOS.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("USBL").GetDetail("TimeLimit"));

            m_luTimeSynch.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("TimeSynch").GetDetail("TimeLimit"));

            m_luDVL.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("DVL").GetDetail("TimeLimit"));

            m_luPressureDepth.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("Depth").GetDetail("TimeLimit"));
            m_luINSNav.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("INS").GetDetail("TimeLimit"));

            m_luLBL.WaitPeriodForAlarm =
                Convert.ToDouble(m_stsManager.GetStatusDetails("LBL").GetDetail("TimeLimit"));

            // Requested last, after SprintLicenseDetailsHandler was subscribed, so the dongle
            // details can reach that handler.
            m_manager.GetDongleInfo();
        }

        void OnDvlObservation(IDvlObservation iDvl)
        {
            // BeginInvoke returns at once, and the queued call runs this method again on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IDvlObservation>(OnDvlObservation), iDvl);
                return;
            }

            // A non-rejected observation counts as a pass. CountDVLPassFail then runs after the
            // status has been updated.
            m_obvDVL.AddObservationCount(!iDvl.Rejected);
            m_luDVL.LastUpdateTime = DateTime.UtcNow;
            tbDVLSoundVelocity.Data = (double)iDvl.SoundVelocity;

            m_statusLookUp.UpdateDvlStatus(iDvl, m_singleDVLStatus);
            CountDVLPassFail();
        }

        void LblObservationHandler(ILblObservation msg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ILblObservation>(LblObservationHandler), msg);
                return;
            }

            m_obvLBL.AddObservationCount(!msg.IsRejected);
            m_luLBL.LastUpdateTime = DateTime.UtcNow;

            // Range lines are drawn only while the chart setting is on. Counting and status
            // updates happen regardless of it.
            if (ChartSettings.Chart_Show_LBL_BCNs_And_Ranges)
            {
                AddLBLBcnRangeLineToChart(msg.Address, msg.IsRejected, msg.IsDodgy);
            }

            m_statusLookUp.UpdateLblStatus(msg, m_lblStatus);

            // Slam mode is flagged when either of the two lowest reject bits is set. The null
            // check covers an observation that arrives before the port exists.
            if ((msg.Reject & 0x03) > 0 && m_lsPort != null)
            {
                m_lsPort.SlamModeDetected = true;
            }

            // The LBL status is checked only when the INS uses received values and LBL is
            // monitored or configured on the Lodestar port.
            if (SystemCfg.GetCfg().InsUseValueReceived)
            {
                if (CheckMonitorEnabled("LBL") || IsSensorConfiguredOnLodestarPort("LBL"))
                {
                    CheckStatus(m_lblStatus);
                }
            }
        }

        void ObservationDataHandler(TelegramParser tp, TelegramWrapper tw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MessageParserDecodedDelegate(ObservationDataHandler), tp, tw);
                return;
            }

            // Only depth and external-position style messages are counted here. && binds tighter
            // than ||, so the SUSBL case holds when USBL-as-XPOS is set, or LBL-as-XPOS is set and
            // GPS-as-XPOS or XPOS-as-XPOS is clear, and only while differential GPS is off.
            // Example: LBL true, GPS true, XPOS false, Diff false: the second term is false, the
            // third is true, so the message is counted.
            switch (tp.GetParam("MessageName"))
            {
                case "obStPDEPTH":
                    // A reject value of 0 counts as an accepted observation; any other value
                    // counts as a rejection.
                    m_obvPressureDepth.AddObservationCount(tp.I64GetParam("reject") == 0 ? true : false);
                    break;

                case "obStSUSBL" when (ChartData.m_bUse_SUSBL_As_XPOS ||
                                       ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS ||
                                       ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_XPOS_As_XPOS) &&
                                      !ChartSettings.Chart_GPS_Use_Diff:
                    m_obvXPOS.AddObservationCount(tp.I64GetParam("reject") == 0);
                    break;

                case "obStXPOS" when (ChartData.m_bUse_XPOS_As_XPOS ||
                                      ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_GPS_As_XPOS ||
                                      ChartData.m_bUse_LBL_As_XPOS && !ChartData.m_bUse_XPOS_As_XPOS) &&
                                     !ChartSettings.Chart_GPS_Use_Diff:
                    m_obvXPOS.AddObservationCount(tp.I64GetParam("reject") == 0);
                    break;

                // GPS positions count toward external-position observations whenever GPS is used
                // as XPOS or differential GPS is on.
                case "obStGPSPos" when ChartData.m_bUse_GPS_As_XPOS ||
                                       ChartSettings.Chart_GPS_Use_Diff:
                    m_obvXPOS.AddObservationCount(tp.I64GetParam("reject") == 0);
                    break;

                // These names are matched only so they do nothing here; like every other message,
                // they still go to StatusMessageHandler below.
                case "obStSVS":
                    break;

                case "obStZUPT":
                    break;
                case "obStZMD":
                    break;
            }

            // Runs for every message, whether or not a case above counted it.
            StatusMessageHandler(tp, tp.GetParam("MessageName"));
        }

        void PSONLBLBCNDataHandler(IPsonLblbcn msg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IPsonLblbcn>
                    (PSONLBLBCNDataHandler), msg);
                return;
            }

            // The UTM zone is worked out from the beacon's own lat/lon and then passed to the
            // conversion, so each beacon is projected in its own zone.
            string easting_northing_zone = GeodesyLib.GeodesyLib.GetUTMZone(msg.Lat, msg.Lon);
            GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.Sprint, msg.Lat, msg.Lon, out var UTMNorthing, out var UTMEasting, easting_northing_zone);
            bool IsAdded = false;

            LblbcnChartDetails details = m_lBCNChartDetails.Find(i => i.BCNNo == msg.Address);

            if (null == details)
            {
                // New beacons get chart handle 100 plus the count before adding. The first beacon
                // gets 100, and the third gets 102.
                details = new LblbcnChartDetails
                {
                    BCNEast = UTMEasting,
                    BCNNo = msg.Address,
                    BCNNorth = UTMNorthing,
                    BCNChartHandle = 100 + m_lBCNChartDetails.Count
                };

                m_lBCNChartDetails.Add(details);
                IsAdded = true;
            }
            else
            {
                // A beacon that moved more than m_tolerance on either axis is updated and redrawn.
                // Otherwise it is redrawn only if it never reached the chart.
                if ((Math.Abs(details.BCNEast - UTMEasting) > m_tolerance) ||
                    (Math.Abs(details.BCNNorth - UTMNorthing) > m_tolerance)
                   )
                {
                    details.BCNEast = UTMEasting;
                    details.BCNNo = msg.Address;
                    details.BCNNorth = UTMNorthing;
                    IsAdded = true;
                }
                else if (!details.BCNAddedToChart)
                {
                    IsAdded = true;
                }
            }

            if (IsAdded && ChartSettings.Chart_Show_LBL_BCNs_And_Ranges)
            {
                // Passed by reference, so the call can act on the details object held in the list.
                AddLBLBcnXYToChart(ref details);
            }
        }

        void LaunchHub()
        {
            // Any running server is killed first. The one-second pause gives it time to exit
            // before a new one is started.
            Program.KillSprintServer();
            Thread.Sleep(1000);

            if (!string.IsNullOrEmpty(m_hubPath) && System.IO.File.Exists(System.IO.Path.Combine(m_hubPath, "_SN_SprintHub.exe")))
            {
                var handlerStartInfo = new ProcessStartInfo
                {
                    FileName = System.IO.Path.Combine(m_hubPath, "_SN_SprintHub.exe"),
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                var handler = new Process
                {
                    StartInfo = handlerStartInfo
                };

                // Writes back the same path that was read from the registry at construction.
                SprintRegistry.SetRegistryValue(SprintRegistryKey.HubPath, m_hubPath);

                handler.Start();

                // Priority can only be set once the process has started, so this must follow
                // Start.
                handler.PriorityClass = ProcessPriorityClass.AboveNormal;
            }
            else
            {
                // When the executable is missing, startup continues after the message without a
                // freshly started hub.
                MessageBox.Show("SPRINT Server executable file (_SN_SprintHub.exe) not found", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void timWait_Tick(object sender, EventArgs e)
        {
            // When the timer expires, the waiting state is cleared even if commands are still
            // queued.
            Wait(false, 0);
        }

        void QueueHandler(int nLen)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(QueueHandler), nLen);
                return;
            }

            // Above 20 commands a progress message is shown: "Sending" above 50, "Collecting" from
            // 21 to 50. For example, 60 gives "Sending Configuration 60 commands outstanding".
            // From 1 to 20 the progress is closed, but the wait still runs.
            if (nLen > 0)
            {
                if (nLen > 20)
                {
                    string action = (nLen > 50) ? "Sending" : "Collecting";

                    FmProgress.ShowProgress($"{action} Configuration {nLen} commands outstanding");
                }
                else
                {
                    FmProgress.ProgressDone("");
                }
                // The timeout grows with the queue: 30 commands give 15000 ms. A length of zero or
                // less ends the wait at once.
                Wait(true, nLen * 500);
            }
            else
            {
                Wait(false, 0);
            }
        }

        void Wait(bool wait, int waitMilliseconds)
        {
            // The timer interval is refreshed on every call with a non-zero time. This happens
            // before the duplicate-handler guard below, so repeated queue updates keep extending
            // the timeout.
            if (waitMilliseconds != 0)
            {
                timWait.Enabled = true;
                timWait.Interval = waitMilliseconds;
            }

            if (!wait)
            {
                // Leaving the wait state unhooks the cursor handler, restores the cursor, stops
                // the timer and reports "Commands Sent".
                m_MainUINavChartContainer.Panel1.MouseMove -= ChartWait;
                Application.UseWaitCursor = false;
                m_bDelegateAdded = false;
                timWait.Enabled = false;

                FmProgress.ProgressDone("Commands Sent");
            }
            else
            {
                // The guard stops ChartWait being attached twice while the queue keeps reporting.
                if (m_bDelegateAdded)
                {
                    return;
                }

                m_MainUINavChartContainer.Panel1.MouseMove += ChartWait;
                m_bDelegateAdded = true;
            }
        }

        static void ChartWait(object o, MouseEventArgs e)
        {
            // The wait cursor turns on only when the mouse moves over the chart panel after
            // waiting has begun.
            Application.UseWaitCursor = true;
        }

        void LsPortUpdated()
        {
            //port name has been changed on config page, so update the port
            Log("Form1::LsPortUpdated");

            //If the telegram port hasnt been setup yet, see if it exists and is enabled on the config page
            //  and set it up
            if (m_lsTelegramPort == null && m_telegramConfig != null)
            {
                // The ?. chain treats a missing config or port name the same as a disabled port.
                // The telegram port is created once at most, because it is no longer null
                // afterwards.
                if (m_pConfig?.FindPortFromName(m_telegramConfig.Name)?.Enabled == true)
                {
                    Log("SprintTelegram port detected");

                    m_lsTelegramPort = LodestarTelegramPort.NewPort(m_settings.Telegram);
                    m_lsTelegramPort.SetPort();
                    m_lsTelegramPort.Connect();
                    m_lsTelegramPort.SubscribeToTelegrams(PortTelegram);
                }
            }

            //check the types of ports configured on the LodestarPort
            m_pcPortIds.LodestarUid = ConStatHelper("SPRINT");
            // The connection IDs for each sensor type are recomputed on every port-list change,
            // whether or not the telegram port was created.
            m_pcPortIds.SusblUid = ConStatHelper("USBL");
            m_pcPortIds.DepthUid = ConStatHelper("PRESS");
            m_pcPortIds.SoundVelocityUid = ConStatHelper("SVS");
            m_pcPortIds.LblUid = ConStatHelper("LBL");
            m_pcPortIds.GpsUid = ConStatHelper("GPS");
            m_pcPortIds.TimeUid = ConStatHelper("Time");
            m_pcPortIds.XposUid = ConStatHelper("XPOS");
        }
    }
}
