using SyviRix;
using TALRARIO.Controller.SelfTest;
using TALRARIO.Model;
using FileDbHandler;
using System;
using System.Threading;

namespace TALRARIO.Controller.SelfTest
{
    /// <summary>
    /// This is the main class for Self Test related functionality for Sanity Check. This is a xynchronized routine which constantly checks the current Self Test
    /// status and shows the updates accordingly
    /// </summary>
    public static class SelfTestController
    {
        /// <summary>
        /// States of the Current Pass being active.
        /// </summary>
        private enum SelfTestPass
        {
            None,
            Pass1,
            Pass2
        }

        /// <summary>
        /// Delegate and Event for notifying the UI/MessageServer for any change in Self Test parameters
        /// </summary>
        /// <param name="eSelfTestSection">Current Section in Sanity Check</param>
        /// <param name="eSelfTestSecItem">Current Item in Sanity Check</param>
        /// <param name="strMessage">Message for updating the Display</param>
        public delegate void _OnSelfTestChange(object sender, SanityCheckSection eSelfTestSection, SanityCheckItems eSelfTestSecItem, string strMessage);
        public static event _OnSelfTestChange OnSelfTestChange;

        /// <summary>
        /// This Event notifies the listeners about the change in the Self Test Status. Status is Private in nature and can be changed
        /// internally using the Start and Stop Methods.
        /// </summary>
        public delegate void _OnStatusChanged(object sender, SelfTestStatus status);
        public static event _OnStatusChanged OnStatusChanged;

        /// <summary>
        /// Private member for storing current status of the Self Test. This is a Synchronized Routine and doesn't offers a lock if the 
        /// status is being viewed when it is getting changed.
        /// </summary>
        private static SelfTestStatus m_SelfTestStatus;

        /// <summary>
        /// Guards the Start decision against the worker's final move to Idle.
        /// </summary>
        private static readonly object m_statusLock = new object();

        /// <summary>
        /// Each assignment raises OnStatusChanged with a null sender, even when the value is
        /// unchanged, and on whichever thread does the assigning; the self-test thread sets it to
        /// Idle at its very end, unless a Start arrived while it was stopping.
        /// </summary>
        public static SelfTestStatus SelfTestStatus
        {
            get { return m_SelfTestStatus; }
            set { m_SelfTestStatus = value; if(OnStatusChanged != null) OnStatusChanged(null, value); }
        }

        /// <summary>
        /// Thread for the Dispatcher to operate. Handle the Self Test UI and the Events.
        /// </summary>
        private static Thread threadSelfTestDialogDispatcher;


        /// <summary>
        /// Static Array for storing the Sanity Check Sections for all the checks
        /// </summary>
        private static SelfTestSectionInfo[] m_sections = new SelfTestSectionInfo[] 
                                                          { new SelfTestSectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELF_AlwaysON"), SanityCheckSection.AlwaysOn,
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELF_DETECTORS"), SanityCheckItems.Detectors),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELF_HEATER1"), SanityCheckItems.Heater1),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELF_HEATER2"), SanityCheckItems.Heater2),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELF_UVLAMP"), SanityCheckItems.UVLamp)),

                                                            new SelfTestSectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_CONTINUOUS_CYCLE"), SanityCheckSection.ContinuousCycle,
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_VALVE1"),        SanityCheckItems.Valve1),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_VALVE2"),        SanityCheckItems.Valve2),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_RELAY1"),        SanityCheckItems.Relay1),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_RELAY2"),        SanityCheckItems.Relay2),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_AS_STATUS"),     SanityCheckItems.ASStatus),
                                                                            new SelfTestSecItemInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_PUMP_STATUS"),   SanityCheckItems.PumpStatus)
                                                                            )
                                                          };
        
        /// <summary>
        /// Current Pass Value: Synchronized treatment is not required like most of the ACA instances. This needs to keep
        /// track on the current pass running for the Continuous Cycle part of the Sanity check
        /// </summary>
        private static SelfTestPass m_currentPass = SelfTestPass.None;
        private static SelfTestPass CurrentPass
        {
            get { return m_currentPass; }
            set { m_currentPass = value; }
        }
        private static TextFile m_debugLog;

        static SelfTestController()
        {
            // The log path is built once per process from the instrument database path, so the
            // instrument must be known before any member of this class is first touched.
            m_debugLog = new TextFile(ACA3700DatabasePath.GetInstrumentDatabasePath(TALRARIO.App.InstrumentId) + @"\Logs\SelfTestLogs.txt");
            // The log is cleared each time the type initializes, so it only holds activity since
            // the application started.
            m_debugLog.Clear();
        }

        /// <summary>
        /// This Method Starts the thread which runs the Self Test in the back session. This is the main method which starts the thread for
        /// self Test instance, so that all the routines work together.
        /// </summary>
        /// <param name="strErrMsg">The Logging Message can be accessed using this parameter if this method fails or doesn't execute properly.</param>
        /// <returns>true if succesful, false otherwise.</returns>
        public static bool Start(ref string strErrMsg)
        {
            bool result = true;
            // Only Idle launches a new worker thread. Any other status, Stopping included, is just
            // set back to Running, which lets a paused test resume and keeps a second thread from
            // starting.
            lock (m_statusLock)
            {
                if (SelfTestStatus == SelfTestStatus.Idle)
                {
                    AddLogMessage("Self Test Start requested.");
                    // Resetting to None makes the first dispatch of the continuous cycle run Pass1
                    // before Pass2.
                    CurrentPass = SelfTestPass.None;
                    SelfTestStatus = SelfTestStatus.Running;
                    threadSelfTestDialogDispatcher = new Thread(new ParameterizedThreadStart(DataDispatcherSelfTestThread));
                    threadSelfTestDialogDispatcher.Start();
                    return result;
                }
                else
                {
                    // Otherwise resume it by changing its status
                    SelfTestStatus = SelfTestStatus.Running;
                    return result;
                }
            }
        }

        public static SelfTestSectionInfo[] Sections
        {
            get { return m_sections; }
            set { m_sections = value; }
        }

        /// <summary>
        /// This Method stops a running Self Test thread and waits for sufficient amount of time to allow it to stop. If the thread is 
        /// stopping, then Idle Status will guarantee that the thread was successfully stopped.
        /// </summary>
        /// <returns>Returns true always</returns>
        public static bool Stop()
        {
            AddLogMessage("Self Test Stop requested.");
            // If it is not Idle, Stop it.
            if (SelfTestStatus != SelfTestStatus.Idle)
                SelfTestStatus = SelfTestStatus.Stopping;
            // Stop does not join the thread; it sleeps 1 s, which at 500 ms per Wait poll is
            // usually enough for the worker to see Stopping. The worker sets Idle itself once it
            // has restored settings, and always returns true.
            Thread.Sleep(1000);
            return true;
        }

        /// <summary>
        /// This Method gets the Self Test properties in the back session, else the Dlg may NOT respond which may cause slow behaviour
        /// and waiting of the User.
        /// </summary>
        /// <param name="param"></param>
        private static void DataDispatcherSelfTestThread(object param)
        {
            string strMsg = "";
            AddLogMessage("Thread started to perform Self Test.");
            SanityCheckResult res = SanityCheckResult.Pass;

            // Test Detectors
            OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Detectors, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_ON"));
            // The AlwaysOn steps nest, so each restore block runs only when the step before it got
            // past its wait. A stop during the detector wait skips every heater and lamp change
            // and restore, because none of them has happened yet.
            if (Wait(1))
            {
                OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Detectors, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ACUIRING"));
                // Test Heater 1
                OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_CURR_SET"));
                // Outdated Method while Multiple chassis were available. This makes sure that every operation is performed for the first chassis.
                HardwareController.UpdateRegisters(0, HardwareRegister.RegisterEnum.HeaterEnableDisableMask, 1);
                HardwareController.UpdateRegisters(0, HardwareRegister.RegisterEnum.SetpointTemperatureZone1, 1);
                SelfTestSecItemInfo item = GetItem(SanityCheckItems.Heater1);
                // InitialValue1 holds the enabled flag and InitialValue2 the actual temperature,
                // and the restore casts them to bool and double, so those types have to match.
                item.InitialValue1 = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[0].HeatedZones.HeaterInfoes[0].Enabled;
                item.InitialValue2 = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[0].HeatedZones.HeaterInfoes[0].ActualTemperature;

                OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SET_POINT"));
                HardwareController.SetHeaterTemperature(0, 40);
                HardwareController.EnableDisableHeater(0,true);
                if (Wait(1))
                {
                    OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater1, res, "40C");
                    // Test Heater 2
                    OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_CURR_SET"));
                    // Outdated Method while Multiple chassis were available. This makes sure that every operation is performed for the first chassis.
                    HardwareController.UpdateRegisters(0, HardwareRegister.RegisterEnum.SetpointTemperatureZone2, 1);
                    item = GetItem(SanityCheckItems.Heater2);
                    // Chassis 0 is the only chassis addressed; heater index 1 is the second
                    // heater.
                    var chs = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[0];
                    item.InitialValue1 = chs.HeatedZones.HeaterInfoes[1].Enabled;
                    item.InitialValue2 = chs.HeatedZones.HeaterInfoes[1].ActualTemperature;

                    OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SET_POINT"));
                    HardwareController.SetHeaterTemperature(1, 40);
                    HardwareController.EnableDisableHeater(1, true);
                    if (Wait(1))
                    {
                        OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater2, res, "40C");
                        // Test UV Lamp
                        OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.UVLamp, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_ON"));
                        HardwareController.UpdateRegisters(0, HardwareRegister.RegisterEnum.StatusValvesUVLamps, 1);
                        item = GetItem(SanityCheckItems.UVLamp);
                        // Find Initial Values to restore them
                        item.InitialValue1 = chs.Valves.UVLamp;

                        HardwareController.SetUVLamp(true);
                        if (Wait(1))
                        {
                            OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.UVLamp, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ON"));
                            // The continuous cycle loops until Stop moves the status out of
                            // Running or Paused. While Paused it only polls once a second and
                            // sends nothing to the hardware.
                            while (SelfTestStatus == SelfTestStatus.Running || SelfTestStatus == SelfTestStatus.Paused)
                            {
                                if (SelfTestStatus == SelfTestStatus.Running)
                                    DispatchToSelfTestDlg();
                                Wait(1);
                            }
                            // The final Pass2 runs with stopOnError false, so valves and relays
                            // are driven back to inject/off even though Wait now returns false at
                            // once.
                            Pass2(false);
                        }
                        // Restores run in reverse order of setup: lamp, then Heater2, then
                        // Heater1, then the detectors.
                        OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.UVLamp, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_RESTORE"));
                        item = GetItem(SanityCheckItems.UVLamp);
                        HardwareController.SetUVLamp((bool)item.InitialValue1);
                        Wait(1);

                        strMsg = ((bool)item.InitialValue1) ? "ON" : "OFF";
                        OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.UVLamp, res, strMsg);
                    }
                    OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_RESTORE"));
                    item = GetItem(SanityCheckItems.Heater2);
                    // The setpoint restored is the measured temperature captured earlier, not the
                    // earlier setpoint. For example, a heater reading 23.5 before the test is left
                    // with a setpoint of 23.5.
                    HardwareController.SetHeaterTemperature(1, (double)item.InitialValue2);
                    HardwareController.EnableDisableHeater(1, (bool)item.InitialValue1);
                    Wait(1);

                    strMsg = ((bool)item.InitialValue1) ? SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ENABLE") : SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_DISABLE");
                    strMsg += " (" + item.InitialValue2.ToString() + ")";
                    OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater2, res, strMsg);
                }
                OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_RESTORE"));
                item = GetItem(SanityCheckItems.Heater1);
                HardwareController.SetHeaterTemperature(0, (double)item.InitialValue2);
                HardwareController.EnableDisableHeater(0, (bool)item.InitialValue1);
                Wait(1);

                strMsg = ((bool)item.InitialValue1) ? SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ENABLE") : SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_DISABLE");
                strMsg += " (" + item.InitialValue2.ToString() + ")";
                OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Heater1, res, strMsg);
            }
            OnStartTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Detectors, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_OFF"));
            Wait(1);

            OnEndTestItem(SanityCheckSection.AlwaysOn, SanityCheckItems.Detectors, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_STOPPED"));
            bool restart;
            lock (m_statusLock)
            {
                restart = m_SelfTestStatus == SelfTestStatus.Running;
                if (!restart)
                    m_SelfTestStatus = SelfTestStatus.Idle;
                else
                {
                    CurrentPass = SelfTestPass.None;
                    threadSelfTestDialogDispatcher = new Thread(new ParameterizedThreadStart(DataDispatcherSelfTestThread));
                    threadSelfTestDialogDispatcher.Start();
                }
            }
            if (!restart && OnStatusChanged != null)
                OnStatusChanged(null, SelfTestStatus.Idle);
            AddLogMessage("Thread performing Self Test, has stopped.");
        }

        /// <summary>
        /// Call the second pass if first pass is active, else call the first pass.
        /// </summary>
        private static void DispatchToSelfTestDlg()
        {
            // Passes alternate: None or Pass2 leads to Pass1, and Pass1 leads to Pass2, so each
            // Running loop turns valves/relays on and off in turn.
            if (CurrentPass == SelfTestPass.Pass1)
                Pass2(true);
            else
                Pass1();
        }

        /// <summary>
        /// Pass One of the Self Test 
        /// </summary>
        private static void Pass1()
        {
            AddLogMessage("Continuous:: Pass1 started");
            Pass1Proc();
            AddLogMessage("Continuous:: Pass1 stopped");
        }

        /// <summary>
        /// Pass Two of the Self Test
        /// </summary>
        /// <param name="stopOnError"></param>
        private static void Pass2(bool stopOnError)
        {
            AddLogMessage("Continuous:: Pass2 started");
            Pass2Proc(stopOnError);
            AddLogMessage("Continuous:: Pass2 stopped");

        }

        /// <summary>
        /// This Class handles the Processing for Pass1
        /// </summary>
        private static void Pass1Proc()
        {
            // CurrentPass is set first, so even a pass cut short counts as Pass1 and the next
            // dispatch runs Pass2, turning back off whatever was switched on.
            CurrentPass = SelfTestPass.Pass1;
            SanityCheckResult res = SanityCheckResult.Pass;
            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SETT_LOAD"));
            HardwareController.SetValveState(0, true);
            // A stop request ends Pass1 straight away and leaves the item in Processing; the final
            // Pass2 then resets the outputs.
            if (!Wait(1)) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve1, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_LOAD"));

            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SETT_LOAD"));
            HardwareController.SetValveState(1, true);
            if (!Wait(1)) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve2, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_LOAD"));

            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_ON"));
            HardwareController.SetRelayOutPut1(true);
            if (!Wait(1)) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay1, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ON"));

            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_ON"));
            HardwareController.SetRelayOutPut2(true);
            if (!Wait(1)) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay2, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_ON"));

            TestAutoSamplerAndPump();
            // Complete is not a case in the section's UpdateStatus, so the section image keeps its
            // earlier state.
            GetSection(SanityCheckSection.ContinuousCycle).Status = SanityCheckStatus.Complete;
        }

        /// <summary>
        /// This Class handles the Processing for Pass2
        /// </summary>
        private static void Pass2Proc(bool stopOnError)
        {
            CurrentPass = SelfTestPass.Pass2;
            // Initialized is also not drawn by the section, so this only resets the stored state
            // for the new cycle.
            GetSection(SanityCheckSection.ContinuousCycle).Status = SanityCheckStatus.Initialized;
            SanityCheckResult res = SanityCheckResult.Pass;

            OnInitializeTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SETT_INJECT"));
            HardwareController.SetValveState(0, false);
            GetItem(SanityCheckItems.Valve1).Status = SanityCheckStatus.Initialized;
            // When stopOnError is false, a stop during the wait does not prevent the remaining
            // outputs from being reset.
            if (!Wait(1) && stopOnError) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve1, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTTEST_INJECT"));

            OnInitializeTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_SETT_INJECT"));
            HardwareController.SetValveState(1, false);
            GetItem(SanityCheckItems.Valve2).Status = SanityCheckStatus.Initialized;
            if (!Wait(1) && stopOnError) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Valve2, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTTEST_INJECT"));

            OnInitializeTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay1, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_OFF"));
            HardwareController.SetRelayOutPut1(false);
            GetItem(SanityCheckItems.Relay1).Status = SanityCheckStatus.Initialized;
            if (!Wait(1) && stopOnError) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay1, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_OFF"));

            OnInitializeTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay2, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_TURNING_OFF"));
            HardwareController.SetRelayOutPut2(false);
            GetItem(SanityCheckItems.Relay2).Status = SanityCheckStatus.Initialized;
            if (!Wait(1) && stopOnError) return;
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.Relay2, res, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_OFF"));
            TestAutoSamplerAndPump();
        }

        /// <summary>
        /// This Method updates the State of the Autosampler and pump. Both of the components can not be pinged so the best option is
        /// to ping their CE Flow Values which should get updated if the instruments are in running Mode.
        /// </summary>
        private static void TestAutoSamplerAndPump()
        {
            string strMsg1 = "";
            SanityCheckResult res1 = SanityCheckResult.Pass;
            string strMsg2 = "";
            SanityCheckResult res2 = SanityCheckResult.Pass;
            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.ASStatus, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_CHK_STAT"));
            OnStartTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.PumpStatus, SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_CHK_STAT"));
            // Set the Macros
            bool bAutoSampler = ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.Version);
            bool bPump = ACA3700Pump.Instances[0].SetIsmatecMacro(ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.Version);
            // Wait for 3 Seconds
            Wait(3);
            // Get the Commstatus and its infomations
            if (!bAutoSampler)
            {
                res1 = SanityCheckResult.Fail;
                strMsg1 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_FAIL");
            }
            if (!bPump)
            {
                res2 = SanityCheckResult.Fail;
                strMsg2 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_FAIL");
            }
            ushort status = 0;
            // A successful status-mask read overrides the macro results, so a failed macro call
            // can still end as Pass here.
            if (ACA3700AutoSampler.InstancePrimary.GetStatusMask(ref status))
            {
                // Check If the commuication is fine
                if ((((status & 0x2) == 0) && ((status & 0x4) == 0)))
                {
                    res1 = SanityCheckResult.Pass;
                    strMsg1 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_PASS");
                }
                else
                {
                    res1 = SanityCheckResult.Fail;
                    strMsg1 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_NOT_COMM");
                }

                // Check If the commuication is fine
                if ((((status & 0x200) == 0) && ((status & 0x400) == 0)))
                {
                    res2 = SanityCheckResult.Pass;
                    strMsg2 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_PASS");
                }
                else
                {
                    res2 = SanityCheckResult.Fail;
                    strMsg2 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_NOT_COMM");
                }
            }
            else
            {
                // Assume that both of them have failed if we can't read the status
                res1 = SanityCheckResult.Fail;
                strMsg1 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_ERROR");;
                res2 = SanityCheckResult.Fail;
                strMsg2 = SyviRix.LocalizedStrings.GetLocalizedString("IDS_ERROR");;
            }

            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.ASStatus, res1, strMsg1);
            OnEndTestItem(SanityCheckSection.ContinuousCycle, SanityCheckItems.PumpStatus, res2, strMsg2);
        }
        
        /// <summary>
        /// This class notifies the progress of the Self Test via Events: Essentially ths Event can be uded for UI updates.
        /// </summary>
        /// <param name="section">Current Section</param>
        /// <param name="item">Current Item</param>
        /// <param name="msg">Message according to the Current Event</param>
        private static void NotifyProgress(SanityCheckSection section, SanityCheckItems item, string msg)
        {
            if (OnSelfTestChange != null)
                OnSelfTestChange(null, section, item, msg);
        }


        /// <summary>
        /// Handle the Starting Hooks for the Subsystems of the SelfTest. Message updates the Logging message and provide the updates for portions of Sanity Check.
        /// </summary>
        /// <param name="section">Section which is getting started</param>
        /// <param name="item">Item which is getting started</param>
        /// <param name="msg">GUI Hook Message</param>
        private static void OnStartTestItem(SanityCheckSection section, SanityCheckItems item, string msg)
        {
            AddLogMessage("Starting test item: " + section.ToString() + "->" + item.ToString() + " - " + msg);
            SelfTestSecItemInfo sectionItem = GetItem(item);
            sectionItem.Status = SanityCheckStatus.Processing;
            sectionItem.Message = msg;

            NotifyProgress(section, item, msg);
        }


        /// <summary>
        /// This method handles the End Hooks for the Sanity Check and also notifies it to any listener. It's Result has not much of a use but for the Completeness 
        /// we included it. It updates the UI.
        /// </summary>
        /// <param name="section">Current Section which is finishing its tests</param>
        /// <param name="item">Current Item which is finishing its tests</param>
        /// <param name="result">Current Result of the Item</param>
        /// <param name="msg">GUI Hook Message</param>
        private static void OnEndTestItem(SanityCheckSection section, SanityCheckItems item, SanityCheckResult result, string msg)
        {
            SelfTestSecItemInfo sectionItem = GetItem(item);
            // Warning has no case here, so the item status stays at Processing while Result
            // records Warning.
            switch (result)
            {
                case SanityCheckResult.Fail:        sectionItem.Status = SanityCheckStatus.Fail;        break;
                case SanityCheckResult.Pass:        sectionItem.Status = SanityCheckStatus.Complete;    break;
            }
            sectionItem.Result = result;
            sectionItem.Message = msg;

            NotifyProgress(section, item, msg);
            AddLogMessage("Ending test item: " + section.ToString() + "->" + item.ToString() + " - " + msg);
        }
        
        /// <summary>
        /// Hooks for Initializing the test items. Updates the UI and changes the Values as well.
        /// </summary>
        /// <param name="section">Current Section</param>
        /// <param name="item">Current Item</param>
        /// <param name="msg">Hook message</param>
        private static void OnInitializeTestItem(SanityCheckSection section, SanityCheckItems item, string msg)
        {
            AddLogMessage("Initializing test item: " + section.ToString() + "->" + item.ToString() + " - " + msg);
            SelfTestSecItemInfo sectionItem = GetItem(item);
            sectionItem.Status = SanityCheckStatus.Processing;
            sectionItem.Message = msg;

            NotifyProgress(section, item, msg);
        }

        #region Sanity Check 
        /// <summary>
        /// Different Sections of the Sanity Check
        /// </summary>
        public enum SanityCheckSection
        {
            None = -1,
            AlwaysOn,
            ContinuousCycle,
        }

        /// <summary>
        /// The Different Sanity Check Items
        /// </summary>
        public enum SanityCheckItems
        {
            None = -1,
            Detectors,
            Heater1,
            Heater2,
            UVLamp,
            Valve1,
            Valve2,
            Relay1,
            Relay2,
            ASStatus,
            PumpStatus,
        }

        /// <summary>
        /// Different Statuses of the Item Result
        /// </summary>
        public enum SanityCheckStatus
        {
            Initialized,
            Pending,
            Start,
            Processing,
            Pass,
            Warning,
            Fail,
            Complete
        }


        /// <summary>
        /// Indirect Synonym for Pass or Fail
        /// </summary>
        public enum SanityCheckResult
        {
            Pass,
            Warning,
            Fail
        }
        #endregion

        /// <summary>
        /// This method returns the Section Object for the Passed parameter. This acquires the reference to the object and provides the functionality in the outer instance..
        /// </summary>
        /// <param name="sntySection">Section Enumeration for which Object needs to be returned.</param>
        /// <returns>the Sanity Check Object if found, null otherwise.</returns>
        public static SelfTestSectionInfo GetSection(SanityCheckSection sntySection)
        {
            // A linear search over the two sections; null is returned for None or an unknown
            // value, so a caller that dereferences the result straight away would throw.
            foreach (SelfTestSectionInfo section in m_sections)
            {
                if (section.SectionName == sntySection)
                {
                    return section;
                }
            }
            return null;
        }


        /// <summary>
        /// This method returns the Item Object for the Passed parameter. This acquires the reference to the object and provides the functionality in the outer instance..
        /// </summary>
        /// <param name="sntyItem">Item Enumeration for which Object needs to be returned.</param>
        /// <returns>the Sanity Check Object if found, null otherwise.</returns>
        public static SelfTestSecItemInfo GetItem(SanityCheckItems sntyItem)
        {
            // Items are looked up in every section and the first match is returned, so each item
            // enum value has to appear in just one section. Null is returned for None.
            foreach (SelfTestSectionInfo section in m_sections)
            {
                SelfTestSecItemInfo item = section.FindItem(sntyItem);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }


        /// <summary>
        /// This Method provides the Local Implementation of the non blocking wait for the numberous operations
        /// </summary>
        /// <param name="waitTimeSec">Time to wait in Seconds</param>
        /// <returns>true if completel wait otherwise false.</returns>
        private static bool Wait(int waitTimeSec)
        {
            // Wait polls every 500 ms and stops early on Idle or Stopping. It always sleeps at
            // least once, so Wait(1) takes about 1 s and Wait(3) about 3 s. The TickCount
            // subtraction stays correct across the counter's wraparound.
            int msTimeout = waitTimeSec * 1000;
            int tickBegin = Environment.TickCount;
            for (int tickNow = tickBegin; tickNow - tickBegin < msTimeout; tickNow = Environment.TickCount)
            {
                Thread.Sleep(500);
                if (SelfTestStatus == SelfTestStatus.Idle || SelfTestStatus == SelfTestStatus.Stopping)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// This method can be used to provide the logging for internals of activities happening for the Self Test.
        /// </summary>
        /// <param name="msg">Contents of the Log message</param>
        private static void AddLogMessage(string msg)
        {
            m_debugLog.AddLine(msg);
        }
    }
}
