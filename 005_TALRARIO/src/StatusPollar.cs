/*
 * Runs a background thread that powers up the hardware and then, about once a second while a flag
 * stays set, reads chassis registers, detector status and each enabled sampler's status mask into
 * shared status data. StartStatusPoller creates and starts the thread only when none is alive.
 * StopStatusPoller clears the flag and waits one second, and the loop sees the flag only between
 * passes. ReadSystemInformation separately reads chassis revision registers, detector firmware
 * revisions and sampler board versions into CurrentHWStatus. All state is static, so there is one
 * poller per process.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model;
using FileDbHandler;
using RSTReader;

namespace TALRARIO
{
    public static class StatusPollar
    {
        private static bool m_bMaintScreenVisible = false;

        /// <summary>
        /// Checked by the thread once per pass, and cleared by the thread itself when it ends, so
        /// it reads false after a failed power-up.
        /// </summary>
        private static bool m_bKeepStatusPollerRunning = false;
        
        private static bool m_bPollCurrentPressureSensor = false;

        private static Thread m_thStatusPollerThread = null;

        private static List<ushort> m_lstRegValues = new List<ushort>();

        public delegate void _OnIteration(object sender, object data);
        public static _OnIteration OnIteration;

        public static bool MaintScreenVisible
        {
            get
            {
                return m_bMaintScreenVisible;
            }

            set
            {
                if (m_bMaintScreenVisible != value)
                {
                    m_bMaintScreenVisible = value;
                }
            }
        }

        #region Properties
        public static bool KeepStatusPollerRunning
        {
            get
            {
                return m_bKeepStatusPollerRunning;
            }
            set
            {
                m_bKeepStatusPollerRunning = value;
            }
        }

        public static bool PollCurrentPressureSensor
        {
            get
            {
                return m_bPollCurrentPressureSensor;
            }
            set
            {
                m_bPollCurrentPressureSensor = value;
            }
        }
        #endregion Properties

        public static bool StartStatusPoller()
        {
            // A finished thread cannot be restarted, so a new one is made when the old one is
            // missing or no longer alive.
            if (m_thStatusPollerThread == null || !m_thStatusPollerThread.IsAlive)
            {
                m_thStatusPollerThread = new Thread(StatusUpdaterThreadProc);
                m_thStatusPollerThread.Name = "4670ASHardWareStatusPoller";
                m_thStatusPollerThread.Priority = ThreadPriority.AboveNormal;
            }

            // The flag is set before Start so the loop does not exit on its first check; a second
            // call while the thread runs changes nothing. Returns true in every case.
            if (!m_thStatusPollerThread.IsAlive)
            {
                KeepStatusPollerRunning = true;
                m_thStatusPollerThread.Start();
            }

            return true;
        }

        public static void StopStatusPoller()
        {
            if (m_thStatusPollerThread == null)
            {
                return;
            }
            if (!m_thStatusPollerThread.IsAlive)
            {
                return;
            }

            // Does not join the thread: it returns after a fixed one-second wait, and a pass
            // already under way runs to its end.
            KeepStatusPollerRunning = false;
            Thread.Sleep(1000);
        }

        #region PowerUp related methods
        public static void ReadDetectorRevisions()
        {
            // Read the revisions of Detector boards
            for (int iDetectorIndex = 0; iDetectorIndex < 6; iDetectorIndex++)
            {
                // Detectors map to chassis in pairs: index / 2 sends detectors 0 and 1 to chassis
                // 0, 2 and 3 to chassis 1, and 4 and 5 to chassis 2; only enabled detectors on
                // used chassis are read.
                if (ACA3700StateMachineController.NeedToUseChassis(iDetectorIndex / 2))
                {
                    if (OnlineActiveConfig.DetectorSettings[iDetectorIndex].Enabled
                        )
                    {
                        TALRARIO.Model.LORROLIO3700Detector.ReadFWRev(iDetectorIndex);
                    }
                }
            }
        }

        public static void ReadSystemInformation()
        {
            for (int iChassisIndex = 0; iChassisIndex < Hardware.ChassisAddresses.Length; iChassisIndex++)
            {
                if (ACA3700StateMachineController.NeedToUseChassis(iChassisIndex))
                {
                    // Reads six registers starting at IntrumentIDChassisRev from each chassis in
                    // use.
                    UpdateRegisters(Hardware.ChassisAddresses[iChassisIndex], HardwareRegister.RegisterEnum.IntrumentIDChassisRev, 6);
                }
            }

            ReadDetectorRevisions();

            string szFirmwareRev, szPCARev, szCetacVersion, szIsmatecVersion;

            szFirmwareRev = "";
            szPCARev = "";
            szCetacVersion = "";
            szIsmatecVersion = "";

            // Bounded by both the pump instances and the CommBoardInfo entries, so neither array
            // is indexed past its end.
            for (int nSampler = 0; nSampler < ACA3700Pump.Instances.Length && nSampler < CurrentHWStatus.HWStatus.CommBoardInfo.Length; nSampler++)
            {
                if (ACA3700Pump.Instances[nSampler].Enabled)
                {
                    ACA3700Pump.Instances[nSampler].GetBoardInfo(ref szFirmwareRev, ref szPCARev);
                    CurrentHWStatus.HWStatus.CommBoardInfo[nSampler].FirmwareRev = szFirmwareRev;
                    CurrentHWStatus.HWStatus.CommBoardInfo[nSampler].PCARev = szPCARev;

                    // The sampler's versions come from the pump and autosampler objects with the
                    // same index and go into that sampler's CommBoardInfo entry.
                    ACA3700AutoSampler.Instances[nSampler].GetCetacVersion(ref szCetacVersion);
                    CurrentHWStatus.HWStatus.CommBoardInfo[nSampler].CetacVersion = szCetacVersion;

                    ACA3700Pump.Instances[nSampler].GetIsamtecVersion(ref szIsmatecVersion);
                    CurrentHWStatus.HWStatus.CommBoardInfo[nSampler].IsmatecVersion = szIsmatecVersion;
                }
            }
        }
        #endregion PowerUp relted methods

        #region Thread Proc Methods

        public static void StatusUpdaterThreadProc()
        {
            try
            {
                // Power-up runs once on this thread before polling; if it throws, the outer catch
                // logs it and no pass runs.
                HardwareController.PerformPowerUp();

                while (KeepStatusPollerRunning)
                {
                    // TickCount, in milliseconds, marks the start of the pass for the one-second
                    // pacing below.
                    int tickCountAtStart = Environment.TickCount;
                    try
                    {
                        for (int iChassisIndex = 0; iChassisIndex < Hardware.ChassisAddresses.Length; iChassisIndex++)
                        {
                            if (ACA3700StateMachineController.NeedToUseChassis(iChassisIndex))
                            {
                                // For each chassis in use: the status mask, five registers from
                                // the zone 1 actual temperature, valve and lamp status, relay
                                // outputs, opto inputs, and four setpoint registers.
                                byte boardAddress = Hardware.ChassisAddresses[iChassisIndex];
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.StatusMask3700, 1);
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.ActualTemperatureZone1, 5);
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.StatusValvesUVLamps, 1);
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.RelaysOutput, 1);
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.OptoIsolatedInputs, 1);
                                UpdateRegisters(boardAddress, HardwareRegister.RegisterEnum.SetpointTemperatureZone1, 4);
                                
                            }
                        }

                        for (int iDetectorIndex = 0; iDetectorIndex < 6; iDetectorIndex++)
                        {
                            if (ACA3700StateMachineController.NeedToUseChassis(iDetectorIndex / 2))
                            {
                                LORROLIO3700Detector.ReadStatus(iDetectorIndex);
                            }
                        }

                        for (int nSampler = 0; nSampler < ACA3700Pump.Instances.Length; nSampler++)
                        {
                            if (ACA3700Pump.Instances[nSampler].Enabled)
                            {
                                ushort wValue = 0;
                                ACA3700AutoSampler.Instances[nSampler].GetStatusMask(ref wValue);
                                CurrentHWStatus.HWStatus.CommBoardInfo[nSampler].SetStatus(wValue);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed pass is logged and the loop moves on to the next pass instead
                        // of ending the thread.
                        DebugLog.Add("Exception occurred at Status Poller: " + ex.Message);
                    }
                    int cycleDuration = Environment.TickCount - tickCountAtStart;

                    // Pads each pass to one second: a 300 ms pass sleeps 700 ms, while a pass of
                    // 1000 ms or more starts the next one at once.
                    if (cycleDuration < 1000)
                    {
                        Thread.Sleep(1000 - cycleDuration);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception occurred at Status Poller power-up: " + ex.Message);
            }

            // Cleared once the loop ends or power-up fails, so KeepStatusPollerRunning reads false
            // after the thread stops.
            KeepStatusPollerRunning = false;
        }

        /// <summary>
        /// These private helpers only forward their arguments to Hardware or HardwareController.
        /// </summary>
        private static void UpdateCoils(byte boardAddress, HardwareRegister.CoilEnum eCoil, int nCount)
        {
            Hardware.UpdateCoilValues(boardAddress, eCoil, nCount);
        }

        private static void UpdateRegisters(byte boardAddress, HardwareRegister.RegisterEnum registerEnum, int count)
        {
            HardwareController.UpdateRegisters(boardAddress, registerEnum, count);
        }

        private static void UpdateRegisters(byte boardAddress, HardwareRegister.RegisterEnum registerEnum, int regCount, bool MaintScreenVisible)
        {
            HardwareController.UpdateRegisters(boardAddress, registerEnum, regCount, MaintScreenVisible);
        }
        #endregion Thread Proc Methods
    }
}
