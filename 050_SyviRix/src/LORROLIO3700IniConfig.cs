/*
 * Loads instrument tuning values from an INI file in the application directory into static fields,
 * which the rest of the program reads and may overwrite. The static constructor assigns built-in
 * defaults, sets the file path and then calls LoadData. LoadData reads each key through a typed
 * IniReadValue overload, and each overload decides what a missing or unreadable key leaves behind.
 * All of this happens once, on first access to any member of the class.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using CommonUtils;

namespace SyviRix
{
    public static class ACA3700IniConfig
    {
        /// <summary>
        /// This is the size of ScaleFactor and the number of ModbusAddressCHN and ScaleFactorN key
        /// pairs LoadData reads, with N running from 1 to 6.
        /// </summary>
        public const int MaxDetectorCount = 6;

        /// <summary>
        /// Full path of the INI file. It stays empty until the static constructor sets it just
        /// before LoadData.
        /// </summary>
        private static string path;
        private static int m_d1V_K;
        /// <summary>
        /// Holds one entry per detector channel, with index 0 for ScaleFactor1. LoadData stores
        /// only values of 1 or more.
        /// </summary>
        private static int[] m_ScaleFactor;
        private static int m_nZeroBaselineTime;
        private static int m_nCycleStartTimeForSample;
        private static int m_nAdvanceTimeToMoveAutosampler;
        private static int m_nSyncPeakStartTollerence;
        private static bool m_bEnableDebugLogDefault;
        private static int m_nAutoGainWaitTime;
        private static int m_nCoZeroVial;
        private static int m_NumberOfSegmentsFor2ndOrderCurve;
        private static int m_NumberOfSegmentsFor3ndOrderCurve;
        private static int m_nVisibilityOfComputedChannels;
        private static double m_dMaxAllowedHeaterSetPoint;
        private static int[] m_DetectorAddressRegisters;
        private static int m_detectorUpgradeRegister;
        private static int m_commsUpgradeRegister;
        private static int m_mainPICUpgradeRegister;
        private static int m_mainPICUpgradeValue;
        private static int m_detectorUpgradeValue;
        private static int m_commsUpgradeValue;
        private static int pausePumpSpeed;
        private static bool pauseHeaterState;
        private static bool pauseUvLampState;
        private static int waitTimeResume;

        /// <summary>
        /// The string overload of IniReadValue treats the result as the count of characters read,
        /// where 0 means nothing came back.
        /// </summary>
        private static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            return IniFile.GetPrivateProfileString(section, key, def, retVal, size, filePath);
        }

        private static uint GetPrivateProfileInt(string section, string key, int def, string filePath)
        {
            return IniFile.GetPrivateProfileInt(section, key, def, filePath);
        }

        /// <summary>
        /// 2nd order Number of segments for curve fit
        /// </summary>
        public static int NumberOfSegmentsFor2ndOrderCurve { get { return m_NumberOfSegmentsFor2ndOrderCurve; } set { m_NumberOfSegmentsFor2ndOrderCurve = value; } }


        /// <summary>
        /// 3rd order Number of segments for curve fit
        /// </summary>
        public static int NumberOfSegmentsFor3ndOrderCurve { get { return m_NumberOfSegmentsFor3ndOrderCurve; } set { m_NumberOfSegmentsFor3ndOrderCurve = value; } }

        public static int WaitTimeResume { get { return waitTimeResume; } set { waitTimeResume = value; } }
        public static int CoZeroVial { get { return m_nCoZeroVial; } set { m_nCoZeroVial = value; } }

        public static int SyncPeakStartTollerence { get { return m_nSyncPeakStartTollerence; } set { m_nSyncPeakStartTollerence = value; } }

        public static int PausePumpSpeed { get { return pausePumpSpeed; } set { pausePumpSpeed = value; } }

        public static bool PauseHeaterState { get { return pauseHeaterState; } set { pauseHeaterState = value; } }

        public static bool PauseUvLampState { get { return pauseUvLampState; } set { pauseUvLampState = value; } }

        /// <summary>
        /// The array itself is returned, so a caller that changes an element changes the setting
        /// for every reader.
        /// </summary>
        public static int[] ScaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

        public static int D1V_K { get { return m_d1V_K; } set { m_d1V_K = value; } }

        public static int ZeroBaselineTime { get { return m_nZeroBaselineTime; } set { m_nZeroBaselineTime = value; } }

        public static int CycleStartTimeForSample { get { return m_nCycleStartTimeForSample; } set { m_nCycleStartTimeForSample = value; } }

        public static int AdvanceTimeToMoveAutosampler { get { return m_nAdvanceTimeToMoveAutosampler; } set { m_nAdvanceTimeToMoveAutosampler = value; } }

        public static bool EnableDebugLogDefault { get { return m_bEnableDebugLogDefault; } set { m_bEnableDebugLogDefault = value; } }

        public static int AutoGainWaitTime { get { return m_nAutoGainWaitTime; } set { m_nAutoGainWaitTime = value; } }

        public static double MaxAllowedHeaterSetPoint { get { return m_dMaxAllowedHeaterSetPoint; } set { m_dMaxAllowedHeaterSetPoint = value; } }
        public static int VisibilityOfComputedChannelsScreen { get { return m_nVisibilityOfComputedChannels; } set { m_nVisibilityOfComputedChannels = value; } }

        public static int MainPICUpgradeRegister { get { return m_mainPICUpgradeRegister; } set { m_mainPICUpgradeRegister = value; } }
        public static int DetectorUpgradeRegister { get { return m_detectorUpgradeRegister; } set { m_detectorUpgradeRegister = value; } }

        public static int[] DetectorAddressRegisters { get { return m_DetectorAddressRegisters; } set { m_DetectorAddressRegisters = value; } }
        public static int CommsUpgradeRegister { get { return m_commsUpgradeRegister; } set { m_commsUpgradeRegister = value; } }

        public static int MainPICUpgradeValue { get { return m_mainPICUpgradeValue; } set { m_mainPICUpgradeValue = value; } }
        public static int DetectorUpgradeValue { get { return m_detectorUpgradeValue; } set { m_detectorUpgradeValue = value; } }
        public static int CommsUpgradeValue { get { return m_commsUpgradeValue; } set { m_commsUpgradeValue = value; } }

        /// <summary>
        /// Defaults are assigned before the path is set and LoadData runs, so they are what the
        /// readers fall back to.
        /// </summary>
        static ACA3700IniConfig()
        {
            path = "";

            m_d1V_K = 2;
            m_nZeroBaselineTime = 15;
            // These come from the defaults only: 15 + 5 = 20, then 20 - 5 = 15 for the autosampler
            // advance. LoadData does not recompute them when it reads a different
            // ZeroBaselineTime; they change only through their own keys.
            m_nCycleStartTimeForSample = m_nZeroBaselineTime + 5;
            m_nAdvanceTimeToMoveAutosampler = m_nCycleStartTimeForSample - 5;
            m_nSyncPeakStartTollerence = 5;
            m_bEnableDebugLogDefault = false;
            m_nAutoGainWaitTime = 3;
            m_nCoZeroVial = 900;
            m_NumberOfSegmentsFor2ndOrderCurve = 50;
            m_NumberOfSegmentsFor3ndOrderCurve = 50;
            m_nVisibilityOfComputedChannels = 0;
            m_dMaxAllowedHeaterSetPoint = 50.0;
            m_DetectorAddressRegisters = new int[2];
            m_detectorUpgradeRegister = 0;
            m_commsUpgradeRegister = 0;
            m_mainPICUpgradeRegister = 0;
            m_mainPICUpgradeValue = 0;
            m_detectorUpgradeValue = 0;
            m_commsUpgradeValue = 0;
            m_ScaleFactor = new int [MaxDetectorCount];

            // Must be set before LoadData, since every read goes to this file.
            path = GenUtil.GetAppDirectory() + "\\LORROLIO3700Ini.ini";
            LoadData();
        }
        /// <summary>
        /// A result of 0 leaves strValue as the caller passed it, so a missing key and a key with
        /// an empty value are handled the same way.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref string strValue)
        {
            StringBuilder tempValue = new StringBuilder(255);
            int res = GetPrivateProfileString(Section, Key, "", tempValue, 255, path);
            if (res == 0)
            {
            }
            else
                strValue = tempValue.ToString();
        }
        /// <summary>
        /// The field's current value is passed as the lookup default, so a missing key falls back
        /// to the value set in the static constructor. The unsigned result is cast straight back to
        /// int.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref int Value)
        {
            uint res = GetPrivateProfileInt(Section, Key, Value, path);
            Value = (int)res;
        }

        /// <summary>
        /// The text is parsed with the invariant culture, so "50.5" means fifty and a half on any
        /// system locale. A missing key leaves sValue empty, the parse throws, and the catch leaves
        /// Value unchanged. Text that is not a number is handled the same way.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref double Value)
        {
            string sValue = "";
            try
            {
                IniReadValue(Section, Key, ref sValue);
                Value = Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }
        }
        /// <summary>
        /// The int overload is given 0 as its fallback, not the flag's current value, so the bool
        /// default does not carry through. Any non-zero number in the file, such as 1 or 5, gives
        /// true.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref bool Value)
        {
            int nValue = 0;
            IniReadValue(Section, Key, ref nValue);
            Value = (nValue != 0);
        }
        /// <summary>
        /// Each call updates its field in place through ref. What an absent key leaves behind
        /// depends on the overload used for the field's type.
        /// </summary>
        private static void LoadData()
        {
            IniReadValue("AutoSampler", "AdvanceTimeToMoveAutosampler", ref m_nAdvanceTimeToMoveAutosampler);
            IniReadValue("AutoSampler", "CoZeroVial", ref m_nCoZeroVial);

            IniReadValue("PeakIntegration", "D1V_K", ref m_d1V_K);
            IniReadValue("PeakIntegration", "ZeroBaselineTime", ref m_nZeroBaselineTime);
            IniReadValue("PeakIntegration", "SyncPeakStartTollerence", ref m_nSyncPeakStartTollerence);

            IniReadValue("Pause", "PausePumpSpeed", ref pausePumpSpeed);
            IniReadValue("Pause", "PauseHeater", ref pauseHeaterState);
            IniReadValue("Pause", "PauseUVLamp", ref pauseUvLampState);
            IniReadValue("Pause", "WaitTimeResume", ref waitTimeResume);

            // Channel index 0 uses the keys ModbusAddressCH1 and ScaleFactor1, and so on up to 6.
            for (int nCh = 0; nCh < MaxDetectorCount; nCh++)
            {

                int nAddressCH = nCh + 1;
                string strValue = "";
                // Starting at 2 makes 2 the fallback for an absent key, and a value of 0 or below
                // is raised to 1. So ScaleFactor3=0 stores 1, while a missing ScaleFactor3 stores
                // 2.
                int nscaleFactor = 2; // default value
                IniReadValue("Detector", "ModbusAddressCH" + nAddressCH.ToString(), ref strValue);
                IniReadValue("Detector", "ScaleFactor" + nAddressCH.ToString(), ref nscaleFactor);
                try
                {
                    if (nscaleFactor < 1) nscaleFactor = 1;
                    m_ScaleFactor[nCh] = nscaleFactor;
                }
                catch
                {
                    m_ScaleFactor[nCh] = 1;
                }
            }

            // Read after the derived default was computed, so a value here replaces the 15 + 5
            // result.
            IniReadValue("General", "CycleStartTimeForSample", ref m_nCycleStartTimeForSample);
            IniReadValue("General", "EnableDebugLogDefault", ref m_bEnableDebugLogDefault);
            IniReadValue("General", "AutoGainWaitTime", ref m_nAutoGainWaitTime);
            IniReadValue("General", "NumberOfSegmentsFor2ndOrderCurve", ref m_NumberOfSegmentsFor2ndOrderCurve);
            IniReadValue("General", "NumberOfSegmentsFor3ndOrderCurve", ref m_NumberOfSegmentsFor3ndOrderCurve);
            IniReadValue("General", "VisibilityOfComputedChannelsScreen", ref m_nVisibilityOfComputedChannels);
            // Goes through the double overload, so a value that is not a number keeps 50.0.
            IniReadValue("General", "MaxAllowedHeaterSetPoint", ref m_dMaxAllowedHeaterSetPoint);

            // The register and value defaults are all 0, which is what the int lookup falls back
            // to for an absent Upgrader key.
            IniReadValue("Upgrader", "MainPICUpgradeRegister", ref m_mainPICUpgradeRegister);
            IniReadValue("Upgrader", "DetectorUpgradeRegister", ref m_detectorUpgradeRegister);
            IniReadValue("Upgrader", "CommsUpgradeRegister", ref m_commsUpgradeRegister);

            IniReadValue("Upgrader", "MainPICUpgradeValue", ref m_mainPICUpgradeValue);
            IniReadValue("Upgrader", "DetectorUpgradeValue", ref m_detectorUpgradeValue);
            IniReadValue("Upgrader", "CommsUpgradeValue", ref m_commsUpgradeValue);

        }
    }
}
