using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.INSUtilityLib;
using Ixmebex.InsConsole;
using Ixmebex.LBLBeaconDatabase;
using Ixmebex.LeverArmsPage;
using Ixmebex.LsCommsPage;
using Ixmebex.ModuleConfigForms;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;
using Ixmebex.TimePage;
using Ixmebex.UI;
using Ixmebex.UIChart;
using Ixmebex.UISprintConfiguration;

namespace Ixmebex.UISubseaINS
{
    public partial class MainForm
    {
        /// <summary>
        /// Where the link to the unit stands: set up the port, wait for the unit's configuration,
        /// then listen; a system reset or shutdown passes through its own states.
        /// </summary>
        internal enum LsState
        {
            Unknown,
            SetPort,
            Initialising,
            Initialised,
            Listening,
            SystemReset,
            SystemResetWait,
            SystemResetDone,
            LodestarShutdown
        }

        /// <summary>
        /// The hub port ids of the sensors, looked up by port name when the port list changes.
        /// </summary>
        private class PcPortIds
        {
            public ushort LodestarUid;
            public ushort SusblUid;
            public ushort DepthUid;
            public ushort SoundVelocityUid;
            public ushort LblUid;
            public ushort GpsUid;
            public ushort TimeUid;
            public ushort XposUid;
        }

        private const double RAD2DEG = 180.0 / Math.PI;
        private const double DEG2RAD = Math.PI / 180.0;

        /// <summary>
        /// Below this a latitude and longitude pair counts as no fix, and a beacon that moves less
        /// than this is not redrawn.
        /// </summary>
        private readonly double m_tolerance = 1e-6;

        private StatusLoader StatusDetails { get; set; }

        private IConfiguration m_settings;
        private ManagementPort m_manager;
        private ILodestar m_lsPort;
        private ILodestarTelegramPort m_lsTelegramPort;
        private LsState m_state = LsState.Unknown;
        private Form m_activeForm;
        private ChartHandling m_chart;
        private UcNavChartAx m_navChart;
        private ToolTip m_toolTip;
        private SPosition m_extPos;
        private readonly PcPortIds m_pcPortIds = new PcPortIds();
        private StatusLookup m_statusLookUp;
        private KeepTrackOfAiding m_keepTrackOfAiding;
        private SprintTelegrams m_telegramConfig;
        private FmConnectToLodestar m_lsConnect;
        private FmPleaseWait m_pleaseWaitForm;
        private InsMain m_fmHub;
        private Terminal m_fmTerminal;
        private FmLicenseExpireAlert m_fmDongleAlert;
        private HubAlarms m_hubAlarms;
        private readonly ParseByteStream m_monitorParser = new ParseByteStream();

        private Status m_lodestarStatus;
        private Status m_susblStatus;
        private Status m_pDepthStatus;
        private Status m_ahrsStatus;
        private Status m_ainsStatus;
        private Status m_singleDVLStatus;
        private Status m_multiDVLStatus;
        private Status m_svStatus;
        private Status m_lblStatus;
        private Status m_gpsStatus;
        private Status m_timeSynchStatus;
        private Status m_zuptStatus;
        private Status m_zmdStatus;
        private Status m_xposStatus;

        /// <summary>
        /// The hub's alarm sentence: $HBALR,hhmmss.ms,level,source,condition,text*CS.
        /// </summary>
        private readonly CommandSet m_pHubRegexCmd = NewHubAlarmCommandSet();

        private bool m_bINSInitialised;
        private bool m_insNotInitialised;
        private bool m_bInitialisationStatusReceived;
        private bool m_bLblObservationsBlocked;
        private bool m_bHasExternalPower = true;
        private bool m_bSaveConfig;
        private bool m_bDelegateAdded;
        private bool m_bForm1Close;
        private bool m_bMetrologyDataLogging;
        private bool m_bRaiseUiWatchCircleAlarmEnabled;
        private bool m_bINSChartObjectAdded;
        private bool m_bSusblChartObjectAdded;
        private bool m_bGPSChartObjectAdded;
        private bool m_bXPOSChartObjectAdded;
        private int m_numberOfAccepts;
        private int m_numberOfRejects;
        private long m_latestGGAMessageCounter = -1;

        private static CommandSet NewHubAlarmCommandSet()
        {
            var cs = new CommandSet(@"\$HBALR,(?<Hour>[0-9]{2})(?<Minute>[0-9]{2})(?<Second>[0-9]{2})\.(?<Milliseconds>[0-9]+),"
                + @"(?<Level>[0-9]+),(?<Source>[0-9]+),(?<EUniqueAlarmConditionNum>[0-9]+),", "Hub alarm");
            foreach (var name in new[] { "Hour", "Minute", "Second", "Milliseconds", "EUniqueAlarmConditionNum" })
                cs.m_lsParams.Add(new ParseCfgParam(name));
            return cs;
        }
        #region IErrorReport

        private readonly object m_logLock = new object();

        /// <summary>
        /// Writes a time-stamped line to SPRINT_UI.log in the program's data folder.
        /// </summary>
        public void LogMsg(string sMsg)
        {
            string sLine = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss.ff ") + sMsg + Environment.NewLine;
            try
            {
                lock (m_logLock)
                {
                    File.AppendAllText(Path.Combine(FileWriter.GetDataDirectory(true, false, "SPRINT"), "SPRINT_UI.log"), sLine);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.Write(sLine);
            }
        }

        /// <summary>
        /// Monitor reports are logged as text.
        /// </summary>
        public void Report(byte[] bMsg)
        {
            LogMsg(Encoding.ASCII.GetString(bMsg));
        }

        /// <summary>
        /// Alarms go to the hub through the alarm port.
        /// </summary>
        public void SendAlarm(Telegram tg)
        {
            AlarmPort.GetPort()?.SendTelegram(tg);
        }

        #endregion

        private void Log(string sMsg)
        {
            LogMsg(sMsg);
        }

        /// <summary>
        /// A fault reported by a unit connection is logged and shown on the status line.
        /// </summary>
        private void SendError(ILodestar port, string sMsg, Exception ex)
        {
            LogMsg($"{sMsg} {ex}");
            m_pat.SendMsg(sMsg ?? ex?.Message);
        }
            #region Hub ports, unit configuration

        /// <summary>
        /// Creates the hub alarms (the alarm port, hub port 4004, with its alarm button and
        /// viewer) and registers and connects the monitor port (4002), both from the settings.
        /// </summary>
        private void InitHubAlarm()
        {
            var settings = InsConsole.Settings.GetSettings();
            m_hubAlarms = new HubAlarms(settings.m_alPort);
            var monitorPort = new MonitorPort(settings.m_monitorPort, true);
            m_monitorParser.SubscribeToTelegramReceived(tw => FeedPages.HubReport.ProcessReport(tw.m_data));
            monitorPort.SubscribeToData(OnHubMonitorData);
            monitorPort.SetPort();
            monitorPort.Connect();
        }

        /// <summary>
        /// The hub's once-a-second port and pipe report comes A5 framed on the monitor port; it
        /// updates the hub report, which gives every port's connection state to the LEDs and the
        /// link checks.
        /// </summary>
        private bool OnHubMonitorData(ref byte[] data)
        {
            foreach (byte b in data)
                m_monitorParser.ProcessByte(b);
            return true;
        }

        /// <summary>
        /// Asks the unit for the configuration that the status checks and windows read: system,
        /// network, time and lever arms. The replies are parsed by the registered parsers.
        /// </summary>
        private void InitialiseConfigurations()
        {
            SystemCfg.GetCfg().SendCommands(SendCommand);
            NetParser.GetCfg().SendCommands(SendCommand);
            TimeCfg.GetCfg().SendCommands(SendCommand);
            Parser.GetCfg().SendCommands(SendCommand);
        }

        #endregion

        #region Nav chart

        /// <summary>
        /// Puts the nav chart into the left pane and wraps it for the chart handling: the Direct2D
        /// chart on Windows 7, the NavChartAX control elsewhere.
        /// </summary>
        private void Chart_Create()
        {
            if (ProductSettings.OperatingSystem == "Windows7")
            {
                var w7Chart = new D2DChartCore { Name = "m_w7Chart", Dock = DockStyle.Fill };
                m_MainUINavChartContainer.Panel1.Controls.Add(w7Chart);
                w7Chart.BringToFront();
                w7Chart.Initialize();
                m_chart = new ChartHandling(null, w7Chart);
                return;
            }
            m_navChart = new UcNavChartAx { Name = "m_navChart", Dock = DockStyle.Fill };
            m_MainUINavChartContainer.Panel1.Controls.Add(m_navChart);
            m_navChart.BringToFront();
            m_chart = new ChartHandling(m_navChart, null);
        }

        /// <summary>
        /// Draws the latest INS position, heading and error ellipse, centres the chart as set and
        /// refreshes the text panel (once a second from the clock).
        /// </summary>
        private void UpdateChart()
        {
            if (INSStatisticsData.m_bNavValid)
            {
                ChartData.m_INSEast = INSStatisticsData.m_insEast;
                ChartData.m_INSNorth = INSStatisticsData.m_insNorth;
                ChartData.m_INSReady = true;
                if (!m_bINSChartObjectAdded)
                {
                    m_chart.AddObject(GlobalUIDs.INS_CHART_HANDLE, ObjectType.INS, "INS", true, ChartSettings.INSHistoryLength,
                        ChartData.m_INSEast, ChartData.m_INSNorth, ChartSettings.Chart_INS_Use_Shape);
                    m_bINSChartObjectAdded = true;
                    UpdateChartProperties(true, false, false);
                }
                m_chart.SetObjectPosition(GlobalUIDs.INS_CHART_HANDLE, ChartData.m_INSEast, ChartData.m_INSNorth);
                m_chart.SetObjectHeading(GlobalUIDs.INS_CHART_HANDLE, INSStatisticsData.m_insHeading);
                m_chart.UpdateNavErrorElipse();
                if (ChartSettings.Chart_Centre_On_INS)
                    m_chart.CentreObject(GlobalUIDs.INS_CHART_HANDLE);
            }
            if (cbAutoScale.Checked)
                m_chart.ZoomToFit();
            RefreshTextPanel();
            m_chart.Refresh();
        }

        /// <summary>
        /// Applies the chart settings to the INS, SUSBL and XPOS objects that are on the chart:
        /// shape or plain symbol, shape offset and track length.
        /// </summary>
        private void UpdateChartProperties(bool ins, bool susbl, bool xpos)
        {
            m_bRaiseUiWatchCircleAlarmEnabled = ChartSettings.Chart_UserLimit_Enable;
            if (ins && m_bINSChartObjectAdded)
                ApplyObjectSettings(GlobalUIDs.INS_CHART_HANDLE, ChartSettings.Chart_INS_Use_Shape, ChartSettings.Chart_INS_Shape_File,
                    ChartSettings.Chart_INS_Shape_X_Offset, ChartSettings.Chart_INS_Shape_Y_Offset, ChartSettings.INSHistoryLength, System.Drawing.Color.Yellow);
            if (susbl && m_bSusblChartObjectAdded)
                ApplyObjectSettings(GlobalUIDs.SUSBL_CHART_HANDLE, ChartSettings.Chart_SUSBL_Use_Shape, ChartSettings.Chart_SUSBL_Shape_File,
                    ChartSettings.Chart_SUSBL_Shape_X_Offset, ChartSettings.Chart_SUSBL_Shape_Y_Offset, ChartSettings.SUSBLHistoryLength, System.Drawing.Color.Orange);
            if (xpos && m_bXPOSChartObjectAdded)
                ApplyObjectSettings(GlobalUIDs.XPOS_CHART_HANDLE, ChartSettings.Chart_XPOS_Use_Shape, ChartSettings.Chart_XPOS_Shape_File,
                    ChartSettings.Chart_XPOS_Shape_X_Offset, ChartSettings.Chart_XPOS_Shape_Y_Offset, ChartSettings.XPOSHistoryLength, System.Drawing.Color.Magenta);
            m_chart.Refresh();
        }

        private void ApplyObjectSettings(long uid, bool useShape, string shapeFile, double xOffset, double yOffset, int historyLength, System.Drawing.Color colour)
        {
            if (useShape && !string.IsNullOrEmpty(shapeFile))
            {
                m_chart.SetObjectShape(uid, shapeFile, colour);
                m_chart.SetObjectCRPToCenterMeters(uid, xOffset, yOffset);
            }
            else
            {
                m_chart.RemoveObjectShape(uid);
            }
            m_chart.SetObjectPositionHistoryLength(uid, historyLength);
        }

        private void AddSUSBL_XYToChart(double east, double north)
        {
            AddPositionToChart(GlobalUIDs.SUSBL_CHART_HANDLE, "USBL", ChartSettings.SUSBLHistoryLength, east, north, ref m_bSusblChartObjectAdded);
            if (ChartSettings.Chart_Centre_On_SUSBL)
                m_chart.CentreObject(GlobalUIDs.SUSBL_CHART_HANDLE);
        }

        private void AddGpsXyToChart(double east, double north)
        {
            AddPositionToChart(GlobalUIDs.GPS_CHART_HANDLE, "GPS", ChartSettings.SUSBLHistoryLength, east, north, ref m_bGPSChartObjectAdded);
        }

        private void AddXPOS_XYToChart(double east, double north)
        {
            AddPositionToChart(GlobalUIDs.XPOS_CHART_HANDLE, "XPOS", ChartSettings.XPOSHistoryLength, east, north, ref m_bXPOSChartObjectAdded);
            if (ChartSettings.Chart_Centre_On_XPOS)
                m_chart.CentreObject(GlobalUIDs.XPOS_CHART_HANDLE);
        }

        private void AddPositionToChart(long uid, string name, int historyLength, double east, double north, ref bool added)
        {
            if (!added)
            {
                m_chart.AddObject(uid, ObjectType.Vessel, name, false, historyLength, east, north, false);
                added = true;
                UpdateChartProperties(false, uid == GlobalUIDs.SUSBL_CHART_HANDLE, uid == GlobalUIDs.XPOS_CHART_HANDLE);
            }
            m_chart.SetObjectPosition(uid, east, north, true);
        }

        /// <summary>
        /// Puts an LBL beacon on the chart at its UTM position.
        /// </summary>
        private void AddLBLBcnXYToChart(ref LblbcnChartDetails details)
        {
            if (details.BCNAddedToChart)
            {
                m_chart.SetObjectPosition(details.BCNChartHandle, details.BCNEast, details.BCNNorth, true);
                return;
            }
            m_chart.AddObject(details.BCNChartHandle, ObjectType.LBL, "BCN " + details.BCNNo, false, 0, details.BCNEast, details.BCNNorth, false, true);
            details.BCNAddedToChart = true;
        }

        /// <summary>
        /// Draws the range line from the INS to the beacon that gave an LBL observation (its
        /// handle is the beacon's plus 100). With range history on, each range is kept as its own
        /// line from the INS position at that time, until the history length (s) runs out.
        /// </summary>
        private void AddLBLBcnRangeLineToChart(long address, bool isRejected, bool isDodgy)
        {
            LblbcnChartDetails details = m_lBCNChartDetails.Find(i => i.BCNNo == address);
            if (details == null || !details.BCNAddedToChart || !m_bINSChartObjectAdded)
                return;

            if (!ChartSettings.Chart_Show_LBL_BCNs_Range_Hist)
            {
                m_chart.RemoveAcousticRangeLine(details.BCNChartHandle + 100);
                m_chart.AddAcousticRangeLine(details.BCNChartHandle + 100, GlobalUIDs.INS_CHART_HANDLE, details.BCNChartHandle, isRejected, isDodgy);
                return;
            }

            if ((DateTime.UtcNow - ChartSettings.LBLHistoryStartTime).TotalSeconds > ChartSettings.LBLHistoryLength)
            {
                for (int u = GlobalUIDs.Chart_LBL_BCN_Hist_Start_Handle; u < GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle; u += 2)
                {
                    m_chart.RemoveAcousticRangeLine(u + 1);
                    m_chart.RemoveObject(u);
                }
                GlobalUIDs.Chart_LBL_BCN_Hist_Curr_Handle = GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle = GlobalUIDs.Chart_LBL_BCN_Hist_Start_Handle;
                ChartSettings.LBLHistoryStartTime = DateTime.UtcNow;
            }
            int handle = GlobalUIDs.Chart_LBL_BCN_Hist_Curr_Handle;
            m_chart.AddObject(handle, ObjectType.LBL, "", false, 0, ChartData.m_INSEast, ChartData.m_INSNorth, false);
            m_chart.AddAcousticRangeLine(handle + 1, handle, details.BCNChartHandle, isRejected, isDodgy);
            GlobalUIDs.Chart_LBL_BCN_Hist_Curr_Handle = handle + 2;
            GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle = Math.Max(GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle, handle + 2);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            m_chart.ZoomDeltaChange(0.5f);
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            m_chart.ZoomDeltaChange(2f);
        }

        private void btnClearHistory_Click(object sender, EventArgs e)
        {
            m_chart.ClearHistory();
        }

        /// <summary>
        /// Resets the unit's INS after the user confirms.
        /// </summary>
        private void m_btnINSReset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you wish to reset the INS?", "Please Confirm...", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
                m_lsPort.SendCmd("ins rst", false);
        }

        #endregion

        #region Text panel

        /// <summary>
        /// Shows the INS solution and its quality (in the chosen accuracy measure) in the text
        /// panel; the quality also sizes the error ellipse.
        /// </summary>
        private void RefreshTextPanel()
        {
            if (INSStatisticsData.m_bNavQualValid)
            {
                double horizontal;
                switch (ChartSettings.Chart_INS_Accuracy_Measures.ToUpper())
                {
                    case "2 SIGMA": horizontal = 2.0 * INSStatisticsData.m_semiMajor; break;
                    case "1DRMS": horizontal = INSStatisticsData.m_1Drms; break;
                    case "2DRMS": horizontal = 2.0 * INSStatisticsData.m_1Drms; break;
                    default: horizontal = INSStatisticsData.m_semiMajor; break;
                }
                double scale = INSStatisticsData.m_semiMajor > 0.0 ? horizontal / INSStatisticsData.m_semiMajor : 1.0;
                ChartData.m_posMajor = horizontal;
                ChartData.m_posMinor = INSStatisticsData.m_semiMinor * scale;
                ChartData.m_dirPMajor = INSStatisticsData.m_qualDirPMaj;
                tbSemiMaj.Data = horizontal;
                tbStdDepth.Data = INSStatisticsData.m_qualDepth;
                tbStdHeading.Data = INSStatisticsData.m_qualHeading;
            }
            var pos = new SPosition
            {
                CalledFrom = "INS",
                Lat = INSStatisticsData.m_insLat,
                L = INSStatisticsData.m_insLong,
                NorthSouth = INSStatisticsData.m_insNs,
                EastWest = INSStatisticsData.m_insEw,
                North = INSStatisticsData.m_insNorth,
                East = INSStatisticsData.m_insEast,
                Depth = INSStatisticsData.m_insDepth,
                DepthValid = true
            };
            UpdateNavTextPanel(pos);
        }

        private void ResetINSPositionDisplay()
        {
            tbINSLat_East.Text = "";
            tbINSLong_North.Text = "";
            tbINSDepth.Data = null;
            tbINSAltitude.Data = null;
            tbVelFwd.Data = null;
            tbVelDown.Data = null;
        }

        #endregion
    }
}
