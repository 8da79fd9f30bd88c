/*
 * Tracks the link to the SPRINT port through a small state machine in m_state. It also reloads
 * chart and history settings from the software constants, and moves hub port reports, alarm
 * messages, BIST and TIMESYS telegrams onto the UI thread. PortCommandResponse advances the state
 * on each reply. In Unknown it calls CheckPortConnection, which starts the handshake by moving to
 * SetPort and sending "port". SetPort waits until SystemCfg is initialised; Initialising then
 * captures the current configuration, refreshes chart settings and settles in Listening.
 * CurrentCommandInQueueHandler can force SystemReset or LodestarShutdown from queued commands, and
 * CheckPortConnection then acts on them.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.LodestarTime;
using Ixmebex.LsCommsPage;
using Ixmebex.MessageParser;
using Ixmebex.ModuleConfigForms;
using Ixmebex.PageInterfaces;
using Ixmebex.SystemPage;
using Ixmebex.TextBoxForTimeSeriesPlot;
using Ixmebex.UISprintConfiguration;

namespace Ixmebex.UISubseaINS
{
	public partial class MainForm : Form, IErrorReport
	{
        #region " Utility functions "

        /// <summary>
        /// Copies chart switches, shape files, history lengths and user limits into the static
        /// ChartSettings, pushes the history window to the statistics forms and chart objects, and
        /// clears LBL beacon drawings, then redraws the text panel and chart. If the constants
        /// table is empty, only the final refresh calls run.
        /// </summary>
        private void RefreshChartSettings()
        {
            if (!m_customConfigurations.IsReady)
            {
                // Until the custom configurations are ready nothing is refreshed, not even the
                // text panel or chart properties.
                return;
            }

            var constSingleton = UiSprintDefaults.GetSoftwareConstSingleton();
            if (constSingleton.GetSize() > 0)
            {
                // Each Convert call throws on a value it cannot convert and nothing here catches
                // it, so settings after a bad entry keep their previous values.
                ChartSettings.INS_Shape_Number = Convert.ToInt32(constSingleton.GetValueByName("INS_SHAPE_NUMBER", "ChartNumbers"));
                ChartSettings.SUSBL_Shape_Number = Convert.ToInt32(constSingleton.GetValueByName("SUSBL_SHAPE_NUMBER", "ChartNumbers"));
                ChartSettings.XPOS_Shape_Number = Convert.ToInt32(constSingleton.GetValueByName("XPOS_SHAPE_NUMBER", "ChartNumbers"));
                ChartSettings.Chart_Centre_On_INS = Convert.ToBoolean(constSingleton.GetValueByName("CentreOnINS", "ChartSwitches"));
                ChartSettings.Chart_Centre_On_SUSBL = Convert.ToBoolean(constSingleton.GetValueByName("CentreOnSUSBL", "ChartSwitches"));
                ChartSettings.Chart_Centre_On_XPOS = Convert.ToBoolean(constSingleton.GetValueByName("CentreOnXPOS", "ChartSwitches"));
                // Centring on the reference is always cleared here rather than read from the
                // constants.
                ChartSettings.Chart_Centre_On_Reference = false;
                ChartSettings.Chart_INS_Use_Shape = Convert.ToBoolean(constSingleton.GetValueByName("INSUseShape", "ChartSwitches"));
                ChartSettings.Chart_SUSBL_Use_Shape = Convert.ToBoolean(constSingleton.GetValueByName("SUSBLUSESHAPE", "ChartSwitches"));
                ChartSettings.Chart_XPOS_Use_Shape = Convert.ToBoolean(constSingleton.GetValueByName("XPOSUSESHAPE", "ChartSwitches"));
                ChartSettings.Chart_GPS_Use_Diff = Convert.ToBoolean(constSingleton.GetValueByName("XPOSDiffUseGPS", "ChartSwitches"));
                // The shape file key is built from the shape number read above, e.g.
                // INS_SHAPE_NUMBER 2 reads the "INSShape2" entry of ChartShapes, so the numbers
                // must be set before these lines.
                ChartSettings.Chart_INS_Shape_File = constSingleton.GetValueByName("INSShape" + ChartSettings.INS_Shape_Number, "ChartShapes");
                ChartSettings.Chart_SUSBL_Shape_File = constSingleton.GetValueByName("XPOSShape" + ChartSettings.SUSBL_Shape_Number, "ChartShapes");
                ChartSettings.Chart_XPOS_Shape_File = constSingleton.GetValueByName("XPOSShape" + ChartSettings.XPOS_Shape_Number, "ChartShapes");
                ChartSettings.Chart_INS_Shape_X_Offset = Convert.ToDouble(constSingleton.GetValueByName("INS_SHAPE_X_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_INS_Shape_Y_Offset = Convert.ToDouble(constSingleton.GetValueByName("INS_SHAPE_Y_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_SUSBL_Shape_X_Offset = Convert.ToDouble(constSingleton.GetValueByName("SUSBL_SHAPE_X_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_SUSBL_Shape_Y_Offset = Convert.ToDouble(constSingleton.GetValueByName("SUSBL_SHAPE_Y_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_XPOS_Shape_X_Offset = Convert.ToDouble(constSingleton.GetValueByName("XPOS_SHAPE_X_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_XPOS_Shape_Y_Offset = Convert.ToDouble(constSingleton.GetValueByName("XPOS_SHAPE_Y_OFFSET", "ChartNumbers"));
                ChartSettings.Chart_INS_Err_Ellipse_Scale_Factor = Convert.ToDouble(constSingleton.GetValueByName("INSElipseScaleFactor", "ChartNumbers"));
                ChartSettings.Chart_INS_Accuracy_Measures = constSingleton.GetValueByName("INSAccuracyMeasures", "ChartNumbers");
                ChartSettings.INSHistoryLength = Convert.ToInt32(constSingleton.GetValueByName("INSHistoryLength", "ChartNumbers"));
				ChartSettings.TimeSeries_HistoryLengthInMins = Convert.ToDouble(constSingleton.GetValueByName("HISTORYLENGTH", "TIME_SERIES_LIMITS"));
                ChartSettings.Manual_XPOS_Latitude = Convert.ToDouble(constSingleton.GetValueByName("LATITUDE", "MANUAL_XPOS_POSITION"));
                ChartSettings.Manual_XPOS_Longitude = Convert.ToDouble(constSingleton.GetValueByName("LONGITUDE", "MANUAL_XPOS_POSITION"));
                ChartSettings.Lodestar_MAC_Address = constSingleton.GetValueByName("SPRINT_MAC_ADDRESS", "SPRINTPORT");

                // BACKUP_RATE is given in hours and stored in seconds, e.g. 6 becomes 21600; an
                // unparsable value falls back to 86400 seconds, one day.
                if (double.TryParse(constSingleton.GetValueByName("BACKUP_RATE", "JOB"), out m_backupIntervalInSecs))
                    m_backupIntervalInSecs = 3600 * m_backupIntervalInSecs;
                else
                    m_backupIntervalInSecs = 24 * 60 * 60;

                // Converted back to hours for display, e.g. 21600 / 3600.0 gives 6.
                ChartSettings.JobfileBackupRate = Convert.ToDecimal(m_backupIntervalInSecs / 3600.0);

                // The time-series window is in minutes and is shared in seconds, e.g. 30 minutes
                // gives 1800, so the text chart and every statistics form below keep the same
                // history length.
                long nHistoryLenInSecs = Convert.ToInt64(ChartSettings.TimeSeries_HistoryLengthInMins * 60.0);
                FmTextBoxTimeSeriesChart.HistoryLengthInSecs = nHistoryLenInSecs;
                FmLBLStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;
                FmDVLStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;
                FmUSBLStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;
                FmPressureDepthStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;
                FmGPSStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;
                FmExternalPositionStatistic.MaxHistoryLengthInSecs = nHistoryLenInSecs;

                ChartSettings.LBLHistoryLength = Convert.ToDouble(constSingleton.GetValueByName("LBLHISTORYLENGTH", "ChartNumbers"));
				ChartSettings.Chart_Show_LBL_BCNs_And_Ranges = Convert.ToBoolean(constSingleton.GetValueByName("SHOW_LBL_BCNS_AND_RANGES", "ChartSwitches"));
				// Range history is switched on only when the constant is true and the operating
				// system setting is exactly "Windows7".
				ChartSettings.Chart_Show_LBL_BCNs_Range_Hist = Convert.ToBoolean(constSingleton.GetValueByName("SHOW_LBL_RANGE_HIST", "ChartSwitches")) && ProductSettings.OperatingSystem == "Windows7";
				// Chart objects use handles 1 to 4, and a history length is pushed only to objects
				// already added; the GPS object on handle 3 takes the SUSBL length.
				if (m_bINSChartObjectAdded) 
                    m_chart.SetObjectPositionHistoryLength(1, ChartSettings.INSHistoryLength, false);
				ChartSettings.SUSBLHistoryLength = Convert.ToInt32(constSingleton.GetValueByName("SUSBLHISTORYLENGTH", "ChartNumbers"));
				if (m_bSusblChartObjectAdded) 
                    m_chart.SetObjectPositionHistoryLength(2, ChartSettings.SUSBLHistoryLength, false);
				if (m_bGPSChartObjectAdded) 
                    m_chart.SetObjectPositionHistoryLength(3, ChartSettings.SUSBLHistoryLength, false);
				ChartSettings.XPOSHistoryLength = Convert.ToInt32(constSingleton.GetValueByName("XPOSHISTORYLENGTH", "ChartNumbers"));
				if (m_bXPOSChartObjectAdded) 
                    m_chart.SetObjectPositionHistoryLength(4, ChartSettings.XPOSHistoryLength, false);

                ChartSettings.Chart_Show_Position_In_Lat_Long = Convert.ToBoolean(constSingleton.GetValueByName("SHOW_POS_IN_LAT_LONG", "ChartSwitches"));

                ChartSettings.Chart_UserLimit_Enable = Convert.ToBoolean(constSingleton.GetValueByName("ENABLE", "USER_LIMITS"));
                ChartSettings.Chart_Horiz_INS_Quality_Limit = Convert.ToDouble(constSingleton.GetValueByName("HORIZ_INS_QUALITY_LIMIT", "USER_LIMITS"));
                ChartSettings.Chart_Depth_INS_Quality_Limit = Convert.ToDouble(constSingleton.GetValueByName("DEPTH_INS_QUALITY_LIMIT", "USER_LIMITS"));
                ChartSettings.Chart_Heading_INS_Quality_Limit = Convert.ToDouble(constSingleton.GetValueByName("HEADING_INS_QUALITY_LIMIT", "USER_LIMITS"));

                // With beacons hidden, each beacon's range line (beacon handle plus 100) and the
                // beacon itself are removed, and the beacon is marked as not on the chart.
                if (!ChartSettings.Chart_Show_LBL_BCNs_And_Ranges)
                {
                    m_lBCNChartDetails.ForEach(p =>
                    {
                        m_chart.RemoveAcousticRangeLine(p.BCNChartHandle + 100);
                        m_chart.RemoveObject(p.BCNChartHandle);
                        p.BCNAddedToChart = false;
                    });
                }

                // With range history on, only the live range lines are removed, the beacons stay,
                // and the history start time restarts at now.
                if (ChartSettings.Chart_Show_LBL_BCNs_Range_Hist)
                {
                    m_lBCNChartDetails.ForEach(p =>
                    {
                        m_chart.RemoveAcousticRangeLine(p.BCNChartHandle + 100);
                    });

                    ChartSettings.LBLHistoryStartTime = DateTime.UtcNow;
                }

                for (int u = GlobalUIDs.Chart_LBL_BCN_Hist_Start_Handle; u < GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle; u += 2)
                {
                    m_chart.RemoveAcousticRangeLine(u + 1);
                    m_chart.RemoveObject(u);
                }
                GlobalUIDs.Chart_LBL_BCN_Hist_Curr_Handle = GlobalUIDs.Chart_LBL_BCN_Hist_End_Handle = GlobalUIDs.Chart_LBL_BCN_Hist_Start_Handle;
            }

            RefreshTextPanel();
            UpdateChartProperties(true, true, true);
        }

		/// <summary>
		/// Returns true only on the call that begins the handshake. The checks run in order:
		/// shutdown closes the form, a busy port-config load or an empty port list defers, and then
		/// the SPRINT port and its hub status decide the state.
		/// </summary>
		private bool CheckPortConnection()
		{
            bool bRet = false;

            if (m_state == LsState.LodestarShutdown)
            {
                // The close flag is set before Close is called, and the caller gets false so no
                // state work follows.
                m_bForm1Close = true;
                Close();
                return false;   //nothing more to do...
            }

            if (m_pConfig.IsLoadPortConfigBusy())
            {
                return false;
            }

            // With no ports known yet, the manager is asked for the configuration and a later call
            // tries again.
            if (m_pConfig.m_portList.Count == 0)
            {
                m_manager.GetConfig(null);
                return false;
            }

            m_telegramConfig?.CheckIfWeShouldUpdate();

            var spPort = m_pConfig.FindPortFromName("SPRINT");
            var sysCfg = SystemCfg.GetCfg();

            // With no SPRINT port configured, the state is reset only when m_lsConnect is null.
            if (spPort == null)
            {
                if (m_lsConnect == null)
                    ResetLsState(sysCfg);
            }
            else
            {
                var sp_status = m_pConfig.m_report.FindPort(spPort.Uid);
                // Both the local command port and the hub's report for the SPRINT port must exist
                // and be connected; any other combination resets the state.
                if (m_lsPort.GetStatus() == ConnectionStatus.Connected && sp_status != null)
                {
                    var st = sp_status.GetConnection();
                    switch (st)
                    {
                        case ConnectionStatus.Connected:
                            // Only a first connection (Unknown) or a finished reset wait starts
                            // the handshake: the please-wait form is closed, the state becomes
                            // SetPort and "port" is sent after an escape. PortCommandResponse
                            // continues from SetPort.
                            if (m_state == LsState.Unknown || m_state == LsState.SystemResetDone)
                            {
                                if (m_pleaseWaitForm != null)
                                {
                                    m_pleaseWaitForm.Close();
                                    m_pleaseWaitForm.Dispose();
                                    m_pleaseWaitForm = null;
                                }

                                m_state = LsState.SetPort;
                                m_lsPort.SetEscape(true);
                                m_lsPort.SendCmd("port", false);
                                m_pat.SendMsg("Connection to the SPRINT PC/LCH Port established.");
                                bRet = true;
                            }

                            // Resending the configuration does not depend on state: the parsed
                            // ports for this port are cleared, the configuration is re-requested
                            // and the settings are sent through SendCommand.
                            if (m_settings.NeedToSendConfiguration)
                            {
                                NetParser.GetCfg().ClearPorts(m_lsPort);
                                m_manager.GetConfig(null);
                                m_settings.SendConfiguration(SendCommand);
                            }
                            break;
                        // A closed port only triggers a status request for the SPRINT port and
                        // leaves m_state as it is.
                        case ConnectionStatus.Closed:
                            m_manager.GetStatus(spPort.Uid, null);
                            break;
                        default:
                            // A SystemResetWait state survives connection statuses other than
                            // Connected and Closed.
                            if (m_state != LsState.SystemResetWait)
                            {
                                ResetLsState(sysCfg);
                            }
                            break;
                    }

                    // Outside SystemResetWait the method ends here. Inside it, the please-wait
                    // form is shown or raised, the status polling intervals become 20 and 8
                    // seconds, and the state moves to SystemResetDone. The next Connected report
                    // then redoes the handshake, and this path returns false.
                    if (m_state != LsState.SystemResetWait)
                    {
                        return bRet;
                    }

                    if (m_pleaseWaitForm == null)
                    {
                        m_pleaseWaitForm = new FmPleaseWait();
                        m_pleaseWaitForm.Display();
                    }
                    else
                    {
                        m_pleaseWaitForm.BringToFront();
                    }

                    m_uiStatusIntervalInSecs = 20.0;
                    m_commsStatusIntervalInSecs = 8.0;
                    m_state = LsState.SystemResetDone;
                }
                else
                {
                    ResetLsState(sysCfg);
                }
            }
            return bRet;
        }

		/// <summary>
		/// Drops back to Unknown and clears Initialised, so the Unknown and SetPort branches of
		/// PortCommandResponse wait for the configuration again; a null configuration is tolerated.
		/// </summary>
		private void ResetLsState(SystemCfg sysCfg)
		{
            m_state = LsState.Unknown;
            if (sysCfg != null)
                sysCfg.Initialised = false;
            m_pat.SendMsg("Connection to the SPRINT PC/LCH Port lost or disconnected.");
        }        

		/// <summary>
		/// Runs on the UI thread through a non-blocking BeginInvoke. It updates the connection
		/// indicator for any port, and for the SPRINT port also updates logging counts and the log
		/// path when the status manager holds entries. All exceptions are discarded.
		/// </summary>
		private void HubReport(HubPortReport ps)
		{
			try
			{
				if (InvokeRequired)
				{
					BeginInvoke(new FeedPages.HubConfigMain.UpdatePortStatus(HubReport), new object[]{ps});
				}
				else
				{
					MonitorConnectionStatus(ps);
                    if (ps.m_id == m_pcPortIds.LodestarUid)
                    {
						 if (m_stsManager != null && m_stsManager.GetCount() != 0)
						 {
							 m_loggingStatus.UpdateStatus(ps.m_rx, ps.m_nInLog, m_pConfig.GetLogPath());
						 }
                    }
				}
			}
			catch
			{
                // ignored
			}
		}

		/// <summary>
		/// Runs on the UI thread and ignores empty or non-matching text. Each regex match is parsed
		/// into named parameters, which give a time of day and an alarm code; only the checksum
		/// alarm codes change any status.
		/// </summary>
		private void AlarmPortMessageHandler(string sMsg)
		{
			try
			{
				if (InvokeRequired)
				{
					BeginInvoke(new FeedPages.CommandQueue.CommandResponse(AlarmPortMessageHandler), new object[]{sMsg});
					return;
				}
				if (string.IsNullOrEmpty(sMsg))
				{
					return;
				}
				if (!m_pHubRegexCmd.m_regEx.IsMatch(sMsg))
				{
					return;
				}
				var matches = m_pHubRegexCmd.m_regEx.Matches(sMsg);

                foreach (Match match in matches)
				{
					if (m_pHubRegexCmd.ParseCmds(match))
					{
						int hour = 0;
						int minutes = 0;
						int seconds = 0;
						int miliseconds = 0;
						// Parameters that a match does not carry keep these starting values.
						var eAlarmCondition = (EUniqueAlarmConditionNumber)99;

                        foreach (var prm in m_pHubRegexCmd.m_lsParams)
						{
							switch (prm.m_sName)
							{
								case "Hour":
									// A non-numeric parameter throws here; the outer catch logs it
									// and any remaining matches are skipped.
									hour = Convert.ToInt32(prm.Value);
									break;
								case "Minute":
									minutes = Convert.ToInt32(prm.Value);
									break;
								case "Second":
									seconds = Convert.ToInt32(prm.Value);
									break;
								case "Milliseconds":
									miliseconds = Convert.ToInt32(prm.Value);
									break;
								case "EUniqueAlarmConditionNum":
									eAlarmCondition = (EUniqueAlarmConditionNumber)Convert.ToInt32(prm.Value);
									break;
							}
						}
                        
						// The alarm time is rebuilt from the parsed hour, minute, second and
						// millisecond.
						var lscurrentTime = LSTime.GetDTfromHrsMinsSecs(hour, minutes, seconds, miliseconds);
						var sp_status = StatusManager.GetComponentStatusSingleton().GetStatusDetails("SPRINT");

                        switch (eAlarmCondition)
                        {
                            case EUniqueAlarmConditionNumber.ChecksumError:
                                // The error level and description come from the "SPRINT" component
                                // status details and are applied both to the SPRINT status and to
                                // the logging status, which must be a UISprintConfiguration.Status
                                // or the cast throws.
                                m_lodestarStatus.SetChecksumError(Convert.ToInt32(sp_status.GetDetail("ChecksumErrorLevel")), Convert.ToInt32(sp_status.GetDetail("ChecksumErrorDesc")), lscurrentTime);
                                ((UISprintConfiguration.Status)m_loggingStatus).SetChecksumError(Convert.ToInt32(sp_status.GetDetail("ChecksumErrorLevel")), Convert.ToInt32(sp_status.GetDetail("ChecksumErrorDesc")), lscurrentTime);
                                break;
                            case EUniqueAlarmConditionNumber.NoChecksumError:
                                m_lodestarStatus.SetChecksumError(1, 0, lscurrentTime); //when user clears alarm - set status to OK
                                ((UISprintConfiguration.Status)m_loggingStatus).SetChecksumError(1, 0, lscurrentTime);  //when user clears alarm - set status to OK
                                break;
                        }
                    }
				}
			}
			catch (Exception ex)
			{
				// Any failure is logged through the shared report and not rethrown.
				GenericPage.s_Report.LogMsg(ex.ToString());
			}
		}

		/// <summary>
		/// Maps the port's connection state to an indicator code and applies it to the status
		/// object whose port id matches; ids that match no configured sensor are ignored. The
		/// SPRINT port drives three indicators at once, and nothing runs once the form is disposed.
		/// </summary>
		private void MonitorConnectionStatus(HubPortReport ps)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new FeedPages.HubConfigMain.UpdatePortStatus(MonitorConnectionStatus), new object[]{ps});
				return;
			}
			if (IsDisposed || ps == null)
			{
				return;
			}
			int nConnectionStatus = CheckCon(ps.GetConnection());

            if (m_pcPortIds.LodestarUid == ps.m_id)
            {
                m_lodestarStatus.SetConnectionStatus("SPRINT", nConnectionStatus);
                m_ahrsStatus.SetConnectionStatus("AHRS", nConnectionStatus);
                m_ainsStatus.SetConnectionStatus("INS", nConnectionStatus);
            }
            else if (m_pcPortIds.SusblUid == ps.m_id)
            {
                m_susblStatus.SetConnectionStatus("USBL", nConnectionStatus);
            }
            else if (m_pcPortIds.DepthUid == ps.m_id)
            {
                m_pDepthStatus.SetConnectionStatus("Depth", nConnectionStatus);
            }
            else if (m_pcPortIds.SoundVelocityUid == ps.m_id)
            {
                m_svStatus.SetConnectionStatus("SoundVelocity", nConnectionStatus);
            }
            else if (m_pcPortIds.LblUid == ps.m_id)
            {
                m_lblStatus.SetConnectionStatus("LBL", nConnectionStatus);
            }
            else if (m_pcPortIds.GpsUid == ps.m_id)
            {
                m_gpsStatus.SetConnectionStatus("GPS", nConnectionStatus);
            }
            else if (m_pcPortIds.TimeUid == ps.m_id)
			{
				m_timeSynchStatus.SetConnectionStatus("TimeSynch", nConnectionStatus);
			}
            else if (m_pcPortIds.XposUid == ps.m_id)
			{
				m_xposStatus.SetConnectionStatus("ExternalPosition", nConnectionStatus);
			}
		}

        /// <summary>
        /// Returns the uid of the named port, or 0 when no port with that name is configured.
        /// </summary>
        private ushort ConStatHelper(string name)
        {
            ushort uid = 0;
            var cfg_id = m_pConfig.FindPortFromName(name);
            if (cfg_id != null)
            {
                uid = cfg_id.Uid;
            }

            return uid;
        }
		/// <summary>
		/// Indicator codes: Connected gives 1, Closed gives 2, Opened and PortError both give 3,
		/// and any other status gives 0.
		/// </summary>
		private int CheckCon(ConnectionStatus status)
		{
			switch (status)
			{
				case ConnectionStatus.Connected: 
					return 1;
				case ConnectionStatus.Closed: 
					return 2;
				case ConnectionStatus.Opened: 
					return 3;
				case ConnectionStatus.PortError: 
					return 3;
			}
			return 0;
		}

        /// <summary>
        /// The telegram is passed by reference to the byte parser, and any parse exception is
        /// discarded so it does not reach the caller.
        /// </summary>
        private void PortTelegram(TelegramWrapper tw)
        {
            try
            {
                m_byteParser.ProcessData(ref tw);
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// SPRINT, AHRS, INS and logging lights are always on. Most sensor lights come on when the
        /// sensor is on the SPRINT port or its monitor is enabled. Sound velocity needs both, time
        /// sync needs only the port, and ZUPT and ZMD need only the monitor flag.
        /// </summary>
        private void InitialiseLED()
        {

            ledLodestar.On = true;
            ledDepth.On = IsSensorConfiguredOnLodestarPort("Depth") || CheckMonitorEnabled("Depth");
            ledAHRS.On = true;
            ledINS.On = true;
            ledGPS.On = IsSensorConfiguredOnLodestarPort("GPS") || CheckMonitorEnabled("GPS");
            ledLBL.On = IsSensorConfiguredOnLodestarPort("LBL") || CheckMonitorEnabled("LBL");
            ledUSBL.On = IsSensorConfiguredOnLodestarPort("USBL") || CheckMonitorEnabled("USBL");
            ledXPos.On = IsSensorConfiguredOnLodestarPort("ExternalPosition") || CheckMonitorEnabled("ExternalPosition");
            ledTimeSynch.On = IsSensorConfiguredOnLodestarPort("TimeSynch");
            ledLogging.On = true;
            ledSV.On = IsSensorConfiguredOnLodestarPort("SoundVelocity") && CheckMonitorEnabled("SoundVelocity");
            ledDVL.On = IsSensorConfiguredOnLodestarPort("DVL") || CheckMonitorEnabled("DVL");
            ledZUPT.On = CheckMonitorEnabled("ZeroVelocityUpdate");
            ledZMD.On = CheckMonitorEnabled("ZeroMeanDepth");

        }

		/// <summary>
		/// Uses a blocking Invoke, so the caller waits until the response is handled. A "SYS MAC"
		/// reply, matched in any case, stores a changed MAC address in the defaults and saves it
		/// before the state machine advances.
		/// </summary>
		private void PortCommandResponse(string response)
		{
			if (InvokeRequired)
			{
				Invoke(new FeedPages.CommandQueue.CommandResponse(PortCommandResponse), new object[]{response});
				return;
			}
            var sysCfg = SystemCfg.GetCfg();
            if (sysCfg.Initialised && response.ToUpper().Contains("SYS MAC") && ChartSettings.Lodestar_MAC_Address != sysCfg.MacAddress)
            {
                ChartSettings.Lodestar_MAC_Address = sysCfg.MacAddress;
                m_uiSprintDefaults.SetValue("SPRINTPORT", "SPRINT_MAC_ADDRESS", sysCfg.MacAddress);
                StatusDetails.SaveXml();
            }
            switch (m_state)
			{
				case LsState.Unknown:
					// From Unknown, Initialising is reached directly only when this same response
					// both starts the handshake and finds the configuration already initialised.
					if (CheckPortConnection() && sysCfg.Initialised)
					{
						m_state = LsState.Initialising;
                        InitialiseConfigurations();
					}
					break;
				case LsState.SystemReset:
					// A reset with the SPRINT port still configured waits for the restart; without
					// that port the state is reset.
					if (m_pConfig.FindPortFromName("SPRINT") != null)
					{
						m_state = LsState.SystemResetWait;
						m_pat.SendMsg("SPRINT is re-starting, please wait...");
					}
					else
					{
                        ResetLsState(sysCfg);
					}
					break;
				case LsState.SetPort:
					// In SetPort, "port" keeps being resent after an escape until the system
					// configuration reports itself initialised.
					if (!sysCfg.Initialised)
					{
						m_lsPort.SendEscapeAndCommand("port");
					}
					else
					{
						m_state = LsState.Initialising;
                        InitialiseConfigurations();
					}
					break;
				case LsState.Initialising:
                    // Blocks LBL observations and starts capturing the current configuration,
                    // which arrives later in OnConfigurationStored. Chart settings are then
                    // refreshed and the state settles in Listening, which no branch here leaves.
                    BlockLblObservationsFromLodestar();
                    var saver = new StoreCurrentConfiguration(m_lsPort);
                    saver.SendCommands();
                    saver.SubscribeToConfigurationCollected(OnConfigurationStored);

                    RefreshChartSettings();
					m_state = LsState.Listening;
					break;
				case LsState.Initialised:
					m_state = LsState.Listening;
					break;
				case LsState.Listening:
					break;
			}
		}

        private void OnConfigurationStored(IStoreCurrentConfiguration saver)
        {
            // Unsubscribes first so each saver delivers only once, then stores the collected
            // configuration in the settings and saves them through the custom configurations.
            saver.UnsubscribeToConfigurationCollected(OnConfigurationStored);
            m_settings.StoreLodestarConfiguration(saver.Configuration);
            m_customConfigurations.SaveConfiguration(m_settings);
        }

        private void AutoSaveConfigDelay()
		{
			// Only raises the save flag; AutoSaveConfig clears it when it runs.
			m_bSaveConfig = true;
		}

		private void AutoSaveConfig()
		{
			m_bSaveConfig = false;
			var saver = new StoreCurrentConfiguration(m_lsPort);
		    saver.SubscribeToConfigurationCollected(OnConfigurationStored);
		    saver.SendCommands();
		}

		/// <summary>
		/// Matching ignores case. "sys rst" sets SystemReset, but "tsys rst" also contains that
		/// text and is excluded; "sys shutdown" sets LodestarShutdown, which the next
		/// CheckPortConnection acts on by closing the form.
		/// </summary>
		private void CurrentCommandInQueueHandler(string cmd)
		{
			if (cmd.ToLower().Contains("sys rst") && !cmd.ToLower().Contains("tsys rst"))
			{
				m_state = LsState.SystemReset;
			}
            
			if (cmd.ToLower().Contains("sys shutdown"))
			{
                m_state = LsState.LodestarShutdown;
            }
		}

        private void OnBistReceived(IBist msg)
        {
            // Saves the configuration only on the change from external power present to power
            // failed. For example, good then failed saves once, and further failed reports do not
            // save again until power returns.
            bool bPowerFail = ((BistImu) msg.Imu).HasFlag(BistImu.ExtPwrNotOk);

            if (m_bHasExternalPower && bPowerFail)
                AutoSaveConfig();

            m_bHasExternalPower = !bPowerFail;
        }

		private void BISTDataHandler(TelegramParser tp, TelegramWrapper tw)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MessageParser.MessageParserDecodedDelegate(BISTDataHandler), new object[]{tp, tw});
				return;
			}
            var oInsBist = tp.GetParamAsBytes("AINS");
            // Bit 0x2 of the first AINS byte set means the INS is not initialised, e.g. 0x03 gives
            // false and 0x01 gives true.
            m_bINSInitialised = !((oInsBist[0] & 0x2) == 0x2);
            m_bInitialisationStatusReceived = true;

			// An open INS configuration form is told the new initialisation state.
			var FmINS = this.m_activeForm as ModuleConfigForms.INS;
			if (FmINS != null)
			{
			    FmINS.InsInitialised = m_bINSInitialised;
            }

			StatusMessageHandler(tp, "BIST");

			// The power pass-through comparison runs on one BIST only, because the flag is cleared
			// whether or not the settings differ. On a difference, the active form is hidden and
			// replaced by the monitor form, which gets " Differs..." added to its title and is
			// shown or raised.
			if (m_bCheckPowerPassThroughSettings)
			{
				var formPowerMonitor = MonitorPowerPassThrough.GetStaticForm();
				if (formPowerMonitor.ComparePowerPortSettings(tp, tw))
				{
					if (m_activeForm != null)
					{
						m_activeForm.Hide();
						m_activeForm = formPowerMonitor;
					}
					formPowerMonitor.Title = formPowerMonitor.Title + " Differs...";

					if (formPowerMonitor.Visible)
						formPowerMonitor.BringToFront();
					else
						formPowerMonitor.Show(this);
				}

				m_bCheckPowerPassThroughSettings = false;
			}
		}

		/// <summary>
		/// Runs on the UI thread and uses the report only when stdDev parses. The UTC and system
		/// times are passed on only when both parse. Parsing errors are discarded, and
		/// StatusMessageHandler runs in every case.
		/// </summary>
		private void TimeSysDataHandler(TelegramParser parser, TelegramWrapper tw)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MessageParser.MessageParserDecodedDelegate(TimeSysDataHandler), new object[]{parser, tw});
				return;
			}
            try
            {
                if (double.TryParse(parser.GetParam("stdDev"), out double stdDev))
                {
                    tbStdDevTimeSynch.Data = stdDev;

                    if (long.TryParse(parser.GetParam("utcTime"), out long utcTime) && long.TryParse(parser.GetParam("sysTime"), out long sysTime))
                    {
                        m_lsTime.TimeSysIn(utcTime, sysTime);
                    }
                    // With time sync on the SPRINT port, the last update is dated back by
                    // timeSinceUpdate in microseconds, e.g. 2500000 gives 2.5 seconds ago;
                    // otherwise it is now.
                    m_luTimeSynch.LastUpdateTime = IsSensorConfiguredOnLodestarPort("TimeSynch") ? DateTime.UtcNow.AddSeconds(-(parser.I64GetParam("timeSinceUpdate") / 1e6)) : DateTime.UtcNow;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            StatusMessageHandler(parser, "TIMESYS");
		}

		/// <summary>
		/// Returns true when no defaults are loaded, and false when the flag is missing, with USBL
		/// falling back to the SUSBL flag. A flag value of exactly "True" returns true. Any other
		/// value is decided by whether the INS aiding list names the sensor.
		/// </summary>
		private bool CheckMonitorEnabled(string name)
		{
			if (m_uiSprintDefaults.GetSize() <= 0)
			{
				return true;
			}
			var monitor = m_uiSprintDefaults.GetMonitorFlag(name);
            if (monitor == null && name == "USBL")
                monitor = m_uiSprintDefaults.GetMonitorFlag("SUSBL");

            if (monitor == null)
			    return false;

		    string value = monitor.Value;
			if (m_uiSprintDefaults.GetSize() == 0 || value != "True")
			{
				SystemCfg sysCfg = SystemCfg.GetCfg();
                switch (name)
                {
                    case "GPS":
                        if (sysCfg.InsUse.Contains("GPS"))
                        {
                            return true;
                        }
                        break;
                    case "LBL":
                        if (sysCfg.InsUse.Contains("LBL"))
                        {
                            return true;
                        }
                        break;
                    case "Depth":
                        // For Depth, ZMD in the aiding list wins over PRESS, so a list with both
                        // returns false.
                        if (sysCfg.InsUse.Contains("ZMD"))
                        {
                            return false;
                        }
                        if (sysCfg.InsUse.Contains("PRESS"))
                        {
                            return true;
                        }
                        break;
                    case "DVL":
                        if (sysCfg.InsUse.Contains("DVL"))
                        {
                            return true;
                        }
                        break;
                    case "USBL":
                        if (sysCfg.InsUse.Contains("USBL"))
                        {
                            return true;
                        }
                        break;
                    case "SoundVelocity":
                        // Sound velocity is enabled by DVL aiding, not by an entry of its own.
                        if (sysCfg.InsUse.Contains("DVL"))
                        {
                            return true;
                        }
                        break;
                    case "ZeroVelocityUpdate":
                        if (sysCfg.InsUse.Contains("ZUPT"))
                        {
                            return true;
                        }
                        break;
                    case "ExternalPosition":
                        if (sysCfg.InsUse.Contains("XPOS"))
                        {
                            return true;
                        }
                        break;
                    case "ZeroMeanDepth":
                        if (sysCfg.InsUse.Contains("ZMD"))
                        {
                            return true;
                        }
                        break;
                }
                return false;
			}
			return true;
		}
        #endregion
    }
}
