using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using ComCommunication;
using FileDbHandler;
using TALRARIO.Model;
using TALRARIO.Controller;
using RSTReader;
using SyviRix;

namespace TALRARIO
{
    /// <summary>
    /// Entry point for configuring and commanding the hardware; register writes either go through
    /// the queued dispatcher or go straight to Hardware.
    /// </summary>
    public static class HardwareController
    {
        static bool m_bKeepWriteUpdaterRunning; //Keep this true, so that thread remains stay, false to stop the thread.
        static bool m_bIsMaintUpdateAllowed; //When maint update is allowed we stop updating the normal hardware registers.

        /// <summary>
        /// Indicates whether the hardware dispatcher should continue to run or not. Set to false to stop this.
        /// </summary>
        public static bool KeepWriteUpdaterRunning
        {
            get { return m_bKeepWriteUpdaterRunning; }
            set { m_bKeepWriteUpdaterRunning = value; }
        }


        /// <summary>
        ///  Property to indicate whether maintenance operation is allowed - like Flash Programming, Firmware Upload etc.
        /// </summary>
        public static bool IsMaintOperationAllowed
        {
            get { return m_bIsMaintUpdateAllowed; }
            set { m_bIsMaintUpdateAllowed = value; }
        }

        public static void UpdateRegisters(byte boardAddress, HardwareRegister.RegisterEnum eRegister, int nCount)
        {
            UpdateRegisters(boardAddress, eRegister, nCount, true);
        }

        public static void UpdateRegisters(byte boardAddress, HardwareRegister.RegisterEnum eRegister, int nCount, bool bReadRequired)
        {
            if (!bReadRequired)
                return;
            Hardware.UpdateRegisterValues(boardAddress, eRegister, nCount);
        }

        /// <summary>
        /// Every change of the active configuration pushes the new settings to the hardware again
        /// and rereads the detector revisions.
        /// </summary>
        static HardwareController()
        {
            //Set up the initial values for control properties
            IsMaintOperationAllowed = true;

            //Subscribe to change configuration events.
            OnlineActiveConfig.Instance.OnActiveConfigChanged += ActiveConfig_OnActiveConfigChanged;
        }

        static void ActiveConfig_OnActiveConfigChanged(object sender, ACA3700Config configData)
        {
            SendConfigToHardware();
            StatusPollar.ReadDetectorRevisions();
        }

        /// <summary>
        /// Logging is set up before the dilutor and serial port start, so their start-up can be
        /// logged.
        /// </summary>
        public static void Initialize()
        {
            ACA3700Config.PCSettingsConfig objPCSettings = OnlineActiveConfig.ConfigData.PCSettings;
            DebugLog.EnableLogging = objPCSettings.EnableDebugLog;
            DebugLog.FilePath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Logs\\" + objPCSettings.DebugLogPath;

            // Initialize the dilutor
            DilutorController.Instance.Init();

            //Initialize the ACA3700 communication components
            PCSettingsConfig acaPCSettings = GenConfigFile.GetInstrument(App.m_Args[0]);

            if (App.AppMode == SyviRix.PCSettingsConfig.ApplicationMode.Online)
            {
                Hardware.PortName = acaPCSettings.PortName;
                Hardware.BaudRate = acaPCSettings.BaudRate;
                // Retry count and port read timeout are set before Start opens the port.
                Hardware.RetryCount = 3;
                Hardware.PortReadTimeout = 800;

                Hardware.Start(); //Start the serial port

                DilutorController.Instance.StartDilutor(true);

                //Start the status polling thread and Command Queue dispatcher thread.
                StatusPollar.StartStatusPoller();
            }
        }

        /// <summary>
        /// Powerup sequence at the beginning
        /// </summary>
        public static void PerformPowerUp()
        {
            // Does nothing unless the application is in Online mode.
            if (App.AppMode != SyviRix.PCSettingsConfig.ApplicationMode.Online)
                return;

            // Update sys info like Build Number, BCD, SCD, Firmware version etc,.
            StatusPollar.ReadSystemInformation();

            // The rinse is skipped if the autosampler is still busy after the wait; power-up goes
            // on either way.
            if (WaitForAutosamplerReady())
            {
                ACA3700AutoSampler.InstancePrimary.Rinse();
            }

            //Write the oic specific config parameters to hardware
            // The macros are written straight to the first chassis, where the queue would send
            // them, because the heater writes of the configuration below bypass the queue.
            Hardware.WriteRegister(Hardware.ChassisAddresses[0], HardwareRegister.RegisterEnum.SystemMacroCommand3700, (ushort)HardwareRegister.SystemMacroCommand3700Bit.ClearResetOccurred);
            Hardware.WriteRegister(Hardware.ChassisAddresses[0], HardwareRegister.RegisterEnum.SystemMacroCommand3700, (ushort)HardwareRegister.SystemMacroCommand3700Bit.InitializeSystemGoToStandby);

            // Configuration is sent after the standby macro has been written.
            SendConfigToHardware();
        }

        /// <summary>
        /// Write configuration file to hardware registers
        /// </summary>
        public static void SendConfigToHardware()
        {
            string strDebugLog = String.Format("\nEntered SendConfigToHardware ==============>>");
            // Turns all three chassis lamps off, then turns each lamp back on for a chassis that
            // has an enabled channel asking for it. Disabled channels also get their heaters
            // turned off.
            if (App.AppMode == SyviRix.PCSettingsConfig.ApplicationMode.Online)
            {
                #region Heater Commands
                bool flag = false;
                string strLog = String.Empty;
                int nPreviousChasisNumber = 0;

                //Turn off the UV Lamp and disable the heaters.

                SetUVLamp(0, false);
                SetUVLamp(1, false);
                SetUVLamp(2, false);
                strLog = "\nAll UVLamps turned OFF Chassis 1, 2 & 3";

                for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
                {
                    RSTMethodChannelHeaterSettings heaterSettings = OnlineActiveConfig.ConfigData.MethodChannels[i].HeaterSettings;
                    RSTMethodChannelUVLampSettings uvLampSettings = OnlineActiveConfig.ConfigData.MethodChannels[i].UVLampSettings;

                    strDebugLog = String.Format("\nChannel ENABLE: {0}  ---->  Chasis No: {1} Channel No: {2} UVLAmp : {3} Heater: {4}", OnlineActiveConfig.ConfigData.MethodChannels[i].Enabled, nPreviousChasisNumber, i, uvLampSettings.IsUVLampEnable, heaterSettings.IsHeaterEnable);
                   
                    if (OnlineActiveConfig.ConfigData.MethodChannels[i].Enabled)
                    {
                        EnableDisableHeater(OnlineActiveConfig.ConfigData.MethodChannels[i].ChannelIndex, heaterSettings.IsHeaterEnable);
                        if (heaterSettings.IsHeaterEnable == true)
                        {
                            // The set point uses the same ChannelIndex as the heater enable.
                            SetHeaterTemperature(OnlineActiveConfig.ConfigData.MethodChannels[i].ChannelIndex, heaterSettings.HeaterSetPoint);
                        }

                        //Calculate chassis address and set the status accordingly
                        //For a five chassis system, channels 0,1 are in chassis0, 2,3 are in chassis1 and 4 is in chassis2, each of these boards have an address of 0x20, 0x21 and 0x22
                        int nChasisNumber = Hardware.ChannelToChassisIndex(i);
                        // The flag resets when the loop moves to a higher chassis, so each chassis
                        // turns its lamp on at most once.
                        if (nChasisNumber > nPreviousChasisNumber)
                        {
                            nPreviousChasisNumber = nChasisNumber;
                            flag = false;
                        }
                        strDebugLog = String.Format("\nFlag: {0}  ---->  Chasis No: {1} Channel No: {2} UVLAmp : {3} ", flag, nPreviousChasisNumber, i, uvLampSettings.IsUVLampEnable);
                        if (flag == false && uvLampSettings.IsUVLampEnable == true)
                        {
                            SetUVLamp(nPreviousChasisNumber, uvLampSettings.IsUVLampEnable);
                            // Once a chassis lamp is on, later channels in the same chassis
                            // neither turn it on again nor turn it off.
                            flag = true;
                            strDebugLog = String.Format("\nFlag: {0}  ---->  Chasis No: {1} Channel No: {2} UVLAmp : {3} ", flag, nPreviousChasisNumber, i, uvLampSettings.IsUVLampEnable);
                        }
                    }

                    /*1. If Channel is not enabled in the method disable the heaters*/
                    if (OnlineActiveConfig.ConfigData.MethodChannels[i].Enabled == false)
                    {
                        EnableDisableHeater(OnlineActiveConfig.ConfigData.MethodChannels[i].ChannelIndex, false);
                    }
                }

                DebugLog.Add(strLog);

                SetDetectorGainSettings();
                #endregion
            }
        }

        /// <summary>
        /// Goes through up to six detectors; an index past the number of configured detectors is
        /// skipped.
        /// </summary>
        public static void SetDetectorGainSettings()
        {
            #region Set Gain
            for (int i = 0; i < 6; i++)
            {
                #region Set Gain
                if (i < OnlineActiveConfig.DetectorSettings.Count)
                {
                    #region GAIN
                    DetectorTypes detectorType = OnlineActiveConfig.DetectorSettings[i].DetectorType;
                    // ECD, Amp and NDUV detectors use only the amperometric sample gain, and -1 is
                    // sent when the detector is disabled.
                    if (detectorType == DetectorTypes.ECD || detectorType == DetectorTypes.Amperometric || detectorType == DetectorTypes.Photometric)
                    {
                        if (OnlineActiveConfig.DetectorSettings[i].Enabled)
                        {
                            //Set the sample gain
                            LORROLIO3700Detector.SetAmperometricSampleGain(i, (int)(OnlineActiveConfig.DetectorSettings[i].DetectorSettings.SampleGain));
                        }
                        else
                        {
                            //Send off values to HW
                            LORROLIO3700Detector.SetAmperometricSampleGain(i, -1);
                        }
                    }
                    else
                    {
                        /*Dictionary of detector index and list of gain values*/
                        if (OnlineActiveConfig.DetectorSettings[i].DetectorSettings.SampleGain == DetectorGainSettings.GainAuto)
                        {
                            // AutoGain falls back to the default gain stored for this detector
                            // index in the gains configuration.
                            int DefaultSampleGain = OnlineActiveConfig.DetectorGainsConfig.GainDetectors[i].SampleGain;
                            LORROLIO3700Detector.SetPhotometricSampleGain(i, DefaultSampleGain);
                        }
                        else
                        {
                            LORROLIO3700Detector.SetPhotometricSampleGain(i, (int)OnlineActiveConfig.DetectorSettings[i].DetectorSettings.SampleGain);
                        }
                        if (OnlineActiveConfig.DetectorSettings[i].DetectorSettings.ReferenceGain == DetectorGainSettings.GainAuto)
                        {
                            int DefaultReferenceGain = OnlineActiveConfig.DetectorGainsConfig.GainDetectors[i].ReferenceGain;
                            LORROLIO3700Detector.SetPhotometricReferenceGain(i, DefaultReferenceGain);
                        }
                        else
                        {
                            LORROLIO3700Detector.SetPhotometricReferenceGain(i, (int)OnlineActiveConfig.DetectorSettings[i].DetectorSettings.ReferenceGain);
                        }
                        // Photometric detectors also get -1 on the amperometric gain.
                        LORROLIO3700Detector.SetAmperometricSampleGain(i, -1);
                    }
                    if (OnlineActiveConfig.DetectorSettings[i].Enabled)
                    {
                        //Set the cell potential
                        LORROLIO3700Detector.SetCellPotential(i, (OnlineActiveConfig.DetectorSettings[i].DetectorSettings.CellPotential));

                        //Set the source intensity
                        LORROLIO3700Detector.SetSourceIntensity(i, (OnlineActiveConfig.DetectorSettings[i].DetectorSettings.SourceIntensity));
                    }
                    // The detector mode is sent even when the detector is disabled.
                    LORROLIO3700Detector.SetDetectorMode(i, OnlineActiveConfig.DetectorSettings[i].DetectorType);
                    #endregion
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Waits until the Autosampler is ready/idle and returns
        /// </summary>
        /// <returns>True if autosampler is ready, false if it remains busy</returns>
        public static bool WaitForAutosamplerReady()
        {
            // Polls every 200 ms and gives up after 30 s. TickCount subtraction wraps correctly,
            // so the timeout still works across a counter rollover.
            int start = Environment.TickCount;
            while (CurrentHWStatus.HWStatus.CommBoardPrimary.MacroBusyCetac)
            {
                Thread.Sleep(200);
                if (Environment.TickCount - start > 30000)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Cleanup when application exits
        /// </summary>
        public static void Cleanup()
        {
            StatusPollar.StopStatusPoller();
            HardwareCommandDispatcher.Cleanup();
            Hardware.Stop();
            DilutorController.Instance.ShutdownDilutor();
        }

        public static string GetHeaterNames(int HeaterId)
        {
            string HeaterName = "";
            switch (HeaterId)
            {
                // Cases 0 and 1 both return "Sample1". Any other id returns an empty string.
                case 0:
                    HeaterName = "Sample1";
                    break;
                case 1:
                    HeaterName = "Sample1";
                    break;
                case 2:
                    HeaterName = "PCA Ambient";
                    break;
            }
            return HeaterName;
        }

        /// <summary>
        /// Write the specified register to the hardware
        /// </summary>
        /// <param name="eRegister"></param>
        /// <param name="uValue"></param>
        /// <returns></returns>
        public static bool WriteRegister(HardwareRegister.RegisterEnum eRegister, ushort uValue)
        {
            // Queued through the dispatcher; true only means the write was queued, not that it
            // reached the hardware.
            return HardwareCommandDispatcher.SendCommand(eRegister, uValue);
        }

        /// <summary>
        /// Write the specified register to this hardware
        /// </summary>
        /// <param name="eRegister">Register</param>
        /// <param name="lstValues"></param>
        /// <returns></returns>
        public static bool WriteRegisters(HardwareRegister.RegisterEnum eRegister, List<ushort> lstValues)
        {
            return HardwareCommandDispatcher.SendCommand(eRegister, lstValues);
        }

        /// <summary>
        /// Write the specified bit of the register to the hardware
        /// </summary>
        /// <param name="eRegister"></param>
        /// <param name="nBitPos"></param>
        /// <param name="bValue"></param>
        /// <returns></returns>
        public static bool WriteRegisterBit(HardwareRegister.RegisterEnum eRegister, int nBitPos, bool bValue)
        {
            return HardwareCommandDispatcher.SendCommand(eRegister, nBitPos, bValue);
        }

        /// <summary>
        /// 3700/5800: 
        /// Write the specified bit of the register to a specific board corresponding to the channel
        /// </summary>
        /// <param name="eRegister"></param>
        /// <param name="nBitPos"></param>
        /// <param name="bValue"></param>
        /// <returns></returns>
        public static bool WriteRegisterBit(int channelIndex,HardwareRegister.RegisterEnum eRegister, int nBitPos, bool bValue)
        {
            // The board address is taken from the channel, so the bit goes to that channel's
            // chassis instead of the default first one.
            return HardwareCommandDispatcher.SendCommand(Hardware.ChannelToChassisAddress(channelIndex), eRegister, nBitPos, bValue);
        }

        /// <summary>
        /// Set the state of the on/off valve.
        /// </summary>
        /// <param name="nValveIndex"></param>
        /// <param name="bOn"></param>
        /// <returns></returns>
        public static bool SetValveState(int nValveIndex, bool bOn)
        {
            byte chasisAddress = Hardware.ChannelToChassisAddress(nValveIndex);
            // Two channels share a board, so the valve bit is the channel parity. Example: valve 3
            // uses the chassis of channel 3 and bit 1. This write bypasses the queue.
            int valvePositionInChassis = nValveIndex % 2; //3700 - In each board there are two valves which are used for 2 channels,
                                                          //hence for getting the proper bit position after getting the chassis address of a
                                                          //particular board we need to get the position of the bit within the chassis.
            return Hardware.WriteRegisterBit(chasisAddress, (byte)HardwareRegister.RegisterEnum.StatusValvesUVLamps, valvePositionInChassis, bOn);
        }

        /// <summary>
        /// Turn on/off UV Lamps
        /// </summary>
        public static bool SetUVLamp(bool bOn)
        {
            return WriteRegisterBit(HardwareRegister.RegisterEnum.StatusValvesUVLamps, 2, bOn);
        }

        public static bool SetUVLamp(int ChassisNumber, bool bOn)
        {
            // Uses the first channel of the chassis to find its board address. Example: chassis 2
            // maps to channel 4.
            int nChannel = ChassisNumber * 2;
            string strlog = String.Format("SetUVLamp --> WriteRegisterBit Channel NO:{0} Chasis NO: {1} Enable: {2}", nChannel, ChassisNumber, bOn);
            //to bit represents UV Lamp # 1 and UV lamp #2 in the UV Lamp register.
            return WriteRegisterBit(nChannel, HardwareRegister.RegisterEnum.StatusValvesUVLamps, 2, bOn);
        }

        /// <summary>
        /// On the 3700/5800, this maps to the Square Wave Larso-Davis valve
        /// </summary>
        /// <param name="eValveId"></param>
        /// <param name="bOn"></param>
        /// <returns></returns>
        public static bool SetSixPortValve(ValveIds eValveId, bool bOn)
        {
            int nBit = (eValveId == ValveIds.SixPortValve1) ? 0 : 1; //0=bypass, 1=vessel
            return WriteRegisterBit(HardwareRegister.RegisterEnum.StatusValvesUVLamps, nBit, bOn);
        }

        public enum ValveIds
        {
            SixPortValve1 = 0,      //Square Wave Larso-Davis valve
            SixPortValve2 = 1
        }

        public static bool SetRelayOutPut1(int channelIndex, bool bOn)
        {
            return WriteRegisterBit(channelIndex, HardwareRegister.RegisterEnum.RelaysOutput, 0, bOn);
        }

        public static bool SetRelayOutPut1(bool bOn)
        {
            return WriteRegisterBit(HardwareRegister.RegisterEnum.RelaysOutput, 0, bOn);
        }

        public static bool SetRelayOutPut2(bool bOn)
        {
            return WriteRegisterBit(HardwareRegister.RegisterEnum.RelaysOutput, 1, bOn);
        }
        public static bool SetRelayOutPut2(int channelIndex, bool bOn)
        {
            return WriteRegisterBit(channelIndex, HardwareRegister.RegisterEnum.RelaysOutput, 1, bOn);
        }


        public static bool SetHeaterTemperature(int channelIndex, double dTemperatureSetValue)
        {
            byte chasisAddress = Hardware.ChannelToChassisAddress(channelIndex);
            // Set point is sent in tenths of a degree and truncated. Example: 45.67 is sent as
            // 456. Register 34 or 35 is chosen by channel parity, and the write bypasses the
            // queue.
            int nTempValue = (int)(dTemperatureSetValue * 10);
            int nRegister = (int)HardwareRegister.RegisterEnum.SetpointTemperatureZone1; 
            nRegister += (channelIndex % 2);  //Each board controls 2 heaters within the chassis.
            return Hardware.WriteRegister(chasisAddress, (byte)nRegister, (ushort)nTempValue);
        }

        public static bool EnableDisableHeater(int channelIndex, bool bEnable)
        {
           // Heater enable bits are in register 37, with the bit chosen by channel parity. This
           // write goes straight to Hardware, not through the queue.
           return Hardware.WriteRegisterBit(Hardware.ChannelToChassisAddress(channelIndex), (byte)HardwareRegister.RegisterEnum.HeaterEnableDisableMask, channelIndex % 2, bEnable);
        }

        public static bool RunSystemMacroCommand(HardwareRegister.SystemMacroCommand3700Bit macro)
        {
            // The macro's enum value is written as a whole register value to the system macro
            // register.
            if (HardwareCommandDispatcher.SendCommand(HardwareRegister.RegisterEnum.SystemMacroCommand3700, (ushort) macro))
            {
                return true;
            }
            return false;
        }
        
        public static void SendModbusPacketCommandText(string command, ref string response)
        {
            Hardware.SendModbusPacketText(command, ref response);
        }
    }
}
