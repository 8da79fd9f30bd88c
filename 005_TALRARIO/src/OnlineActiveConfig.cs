using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Model;
using CommonUtils;
using FileDbHandler;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static TALRARIO.ACA3700Config;

namespace TALRARIO
{
    /// <summary>
    /// Process-wide holder of the active method config, tray offsets and detector gains, each kept
    /// in its own file under the instrument database folder.
    /// </summary>
    public class OnlineActiveConfig : ActiveConfig
    {
        static OnlineActiveConfig m_instance;  // Singleton instance of ActiveConfig

        static string m_strActiveConfigFileName = "ActiveConfig.cnfg";   // Name of file to store active config class
        static string m_strActiveTrayConfigFileName = "TrayOffsets.cnfg";
        static string m_strActiveDetectorGainFileName = "LastDetectorGain.cnfg";

        // Config tray Offset
        private static TrayOffsetConfig m_ConfigtrayOffset = new TrayOffsetConfig();

        // Detector gain config
        private static DetectorGainConfig m_detectorGainsConfig = new DetectorGainConfig();

        public static OnlineActiveConfig Instance
        {
            get
            {
                return m_instance;
            }
            set
            {
                m_instance = value;
            }
        }

        public static ACA3700Config ConfigData
        {
            get
            {
                return ((ActiveConfig)Instance).ConfigData;
            }
        }

        public static List<RSTMethodChannel> DetectorSettings
        {
            get
            {
                return ((ActiveConfig)Instance).DetectorSettings;
            }
        }

        static OnlineActiveConfig()
        {
            // The static constructor builds and initializes the instance, so the config files load
            // on first touch of any static member, and App.InstrumentId and App.PCSettings must
            // already be set by then.
            m_instance = new OnlineActiveConfig();
            m_instance.Initialize();
           
        }

        public static TrayOffsetConfig ConfigTrayOffset { get => m_ConfigtrayOffset; set => m_ConfigtrayOffset = value; }
        public static DetectorGainConfig DetectorGainsConfig { get => m_detectorGainsConfig; set => m_detectorGainsConfig = value; }

        public override void Initialize()
        {
            // Load previously saved ActiveMethod from file
            LoadFromFile();
            LoadTrayOffsetFromFile();
            LoadDetectorGainFromFile();

            // Merge is changed to adapt to local chassis Enable config setting
            var chassiss = App.PCSettings.ChassisConfigs;
            // Two channels per chassis: chassis n owns channels 2n and 2n+1, e.g. chassis 1 owns
            // channels 2 and 3. The loop runs over the PC settings count, so MethodChassises and
            // MethodChannels must be at least that long and twice that long.
            for (int iChassis = 0; iChassis < chassiss.Count; iChassis++)
            {
                // The local PC setting always overrides the Enabled flag stored in the config
                // file.
                ConfigData.MethodChassises[iChassis].Enabled = chassiss[iChassis].Enable;
                if (!ConfigData.MethodChassises[iChassis].Enabled)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        int iChannel = iChassis * 2 + i;
                        // The direct cast after "as" throws on the next line if a channel is not
                        // an ACA3700MethodData.
                        ACA3700MethodData methodData = ConfigData.MethodChannels[iChannel];
                        methodData.Enabled = false;
                    }
                }
            }

            // Runs after the merge, so base initialization sees the PC-adjusted enable flags.
            base.Initialize();
        }

        /// <summary>
        /// Initialize DebugLog Enable flag from App setting configuration (PC settings) if it does not exist.
        /// </summary>
        public override void InitializeDebugLogEnablbe()
        {
            base.InitializeDebugLogEnablbe();

            // Debug Log Enable Flag is only defined in PC settings.
            ConfigData.PCSettings.EnableDebugLog = ACA3700IniConfig.EnableDebugLogDefault;
            // Writes all three files, so they exist with current values once the debug-log default
            // is applied.
            SaveToFile();

            // Init tray offset.
            SaveTrayOffsetToFile();

            // Init detector gain offset.
            SaveDetectorGainToFile();
        }


        public bool SetData(ACA3700Config configData, ref string errMsg)
        {
            // Methods are refreshed into the incoming config first; on failure nothing is saved
            // and errMsg holds a localized message.
            if (!MethodHandler.UpdateMethodsInConfig(configData))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_UNABLE_TO_LOAD_METHODS");
                return false;
            }

            // The loaded copy is not used further; the file is read before being overwritten.
            ACA3700Config curConfigData = null;
            GetData(ref curConfigData);

            // Will copy 6 detector settings (to new TestMethod)
            SetData(configData);
            // The result reports only the save; the in-memory change already took effect even if
            // the save fails.
            return SaveToFile();
        }

        public bool GetData(ref ACA3700Config configData)
        {
            return LoadFromFile(ref configData);
        }

        private bool LoadFromFile()
        {
            string filepath = GetActiveConfigFilePath();

            return LoadFromFile(filepath);
        }

        private string GetActiveConfigFilePath()
        {
            string folderpath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\";

            string filepath = folderpath + m_strActiveConfigFileName;
            return filepath;
        }

        private bool LoadFromFile(ref ACA3700Config configData)
        {
            string filepath = GetActiveConfigFilePath();

            return LoadFromFile(filepath, ref configData);
        }

        public bool SaveToFile()
        {
            string filepath = GetActiveConfigFilePath();

            return SaveToFile(filepath);
        }
        #region User Interface Global Status settings



        /// <summary>
        /// Set Tray offset data
        /// </summary>
        /// <param name="trayOffaetConfig"></param>
        /// <returns></returns>
        public static bool SetTrayOffsetData(TrayOffsetConfig trayOffaetConfig)
        {
            // The loaded copy is discarded; only the argument's values are copied into the shared
            // instance.
            TrayOffsetConfig curConfigTrayOffest = null;
            GetOffsetData(ref curConfigTrayOffest);
            // Copies into the existing object rather than replacing it, so holders of
            // ConfigTrayOffset see the new values.
            ConfigTrayOffset.CopyFrom(trayOffaetConfig);
            return SaveTrayOffsetToFile();
        }

        /// <summary>
        /// Get Tray Offset data
        /// </summary>
        /// <param name="trayOffsetConfig"></param>
        /// <returns></returns>
        public static bool GetOffsetData(ref TrayOffsetConfig trayOffsetConfig)
        {
            return LoadTrayOffsetFromFile(ref trayOffsetConfig);
        }

        /// <summary>
        /// Load tray offset file from data base
        /// </summary>
        /// <returns></returns>
        private static bool LoadTrayOffsetFromFile()
        {
            return LoadTrayOffsetFromFile(ref m_ConfigtrayOffset);
        }

        /// <summary>
        /// Load offset from data base and create a new TrayOffsetConfig if loading fails
        /// </summary>
        /// <param name="trayOffsetConfig"></param>
        /// <returns></returns>
        private static bool LoadTrayOffsetFromFile(ref TrayOffsetConfig trayOffsetConfig)
        {
            // Tray offsets live under "\Tray\" while the config and gains live under "\Config\".
            string filepath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Tray\\" + m_strActiveTrayConfigFileName;

            BinaryData binData = new BinaryData(filepath);

            string errMsg = string.Empty;

            bool result = true;
            if (!binData.Load(ref errMsg))
            {
                result = false;
            }
            else if (binData.DataList.Count <= 0)
            {
                result = false;
            }
            else
            {
                trayOffsetConfig = (TrayOffsetConfig)binData.DataList[0];
            }

            // This tests the shared static, not the ref argument, so a null item read from the
            // file is not replaced here.
            if (!result || ConfigTrayOffset == null)
            {
                trayOffsetConfig = new TrayOffsetConfig();
            }

            // Always returns true; a missing or empty file yields a default object rather than a
            // failure.
            return true;
        }

        /// <summary>
        /// Save tray offset data into database
        /// </summary>
        /// <returns></returns>
        public static bool SaveTrayOffsetToFile()
        {
            string filepath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Tray\\" + m_strActiveTrayConfigFileName;

            BinaryData binData = new BinaryData(filepath, new object[] { ConfigTrayOffset });

            string errMsg = string.Empty;

            return binData.Save(ref errMsg);
        }


        /// <summary>
        /// Set detector Gain
        /// </summary>
        /// <param name="detectorGainConfig"></param>
        /// <returns></returns>
        public static bool SetDetectorGain(DetectorGainConfig detectorGainConfig)
        {
            DetectorGainConfig curDetectorGain = null;
            // The loaded copy is discarded; only the argument's values are copied into the shared
            // gains before saving.
            GetDetectorGainData(ref curDetectorGain);
            DetectorGainsConfig.CopyFrom(detectorGainConfig);
            return SaveDetectorGainToFile();
        }

        /// <summary>
        /// Get Gain detector data
        /// </summary>
        /// <param name="detectorGainConfig"></param>
        /// <returns></returns>
        public static bool GetDetectorGainData(ref DetectorGainConfig detectorGainConfig)
        {
            return LoadDetectorGainFromFile(ref detectorGainConfig);
        }

        /// <summary>
        /// Load detector gain file from data base
        /// </summary>
        /// <returns></returns>
        private static bool LoadDetectorGainFromFile()
        {
            return LoadDetectorGainFromFile(ref m_detectorGainsConfig);
        }

        /// <summary>
        /// Load detector gains from data base and create a new DetectorGainConfig if loading fails
        /// </summary>
        /// <param name="detectorGainConfig"></param>
        /// <returns></returns>
        private static bool LoadDetectorGainFromFile(ref DetectorGainConfig detectorGainConfig)
        {
            string filepath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strActiveDetectorGainFileName;

            BinaryData binData = new BinaryData(filepath);

            string errMsg = string.Empty;

            bool result = true;
            if (!binData.Load(ref errMsg))
            {
                result = false;
            }
            else if (binData.DataList.Count <= 0)
            {
                result = false;
            }
            else
            {
                detectorGainConfig = (DetectorGainConfig)binData.DataList[0];
            }

            // On a failed load, an empty list or a null item, six default Gains entries are
            // created, one per detector channel.
            if (!result || detectorGainConfig == null)
            {
                detectorGainConfig = new DetectorGainConfig();
                for (int i = 0; i < 6; i++)
                    detectorGainConfig.GainDetectors.Add(new Gains());
            }

            // Always true, as for tray offsets.
            return true;
        }

        /// <summary>
        /// Save detector gain data into database
        /// </summary>
        /// <returns></returns>
        public static bool SaveDetectorGainToFile()
        {
            string filepath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strActiveDetectorGainFileName;

            // Saves the backing field, which is the same object DetectorGainsConfig returns unless
            // the setter replaced it.
            BinaryData binData = new BinaryData(filepath, new object[] { m_detectorGainsConfig });

            string errMsg = string.Empty;

            return binData.Save(ref errMsg);
        }


        #endregion


        /// <summary>
        /// Validate data directory exists
        /// </summary>
        private static void ValidateDirectory()
        {
            string folderpath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId);
            GenUtil.ValidateDirectory(folderpath);

            GenUtil.ValidateDirectory(folderpath + "\\Config\\");
            GenUtil.ValidateDirectory(folderpath + "\\Tray\\");
        }

        /// <summary>
        /// Get correct amount needed to move to vial staged center (need to add/subtract to offset values) based on which tray position vial is located,
        /// Inner of Out tray option, and the vial slot number
        /// </summary>
        /// <param name="vialID">Vial ID (100's place is tray position)</param>
        /// <param name="xCorrect">x correction</param>
        /// <param name="yCorrect">y correction</param>
        public void GetVialXYCorrectionValues(int vialID, ref int xCorrect, ref int yCorrect)
        {
            // First determine tray number
            int trayNum = 0;
            // The hundreds digit gives the 1-based tray, e.g. vial 215 is tray 2, index 1.
            trayNum = vialID / 100;
            // Vial IDs below 100, or with a tray beyond the offset list, get zero correction
            // instead of an index error.
            if (trayNum <= 0 || trayNum > ConfigTrayOffset.TrayOffsets.Count)
            {
                // Tray number out of range
                xCorrect = 0;
                yCorrect = 0;
                return;
            }

            // Determine if outer or inner is selected
            if ((ConfigData.SamplerSettings.TraySamplerOption[trayNum - 1] == TraySamplePositions.OUTER))
            {
                // Casting to int truncates toward zero, e.g. 2.7 becomes 2 and -2.7 becomes -2.
                xCorrect = (int)(ConfigTrayOffset.TrayOffsets[trayNum - 1].Offset[0].X);
                yCorrect = (int)(ConfigTrayOffset.TrayOffsets[trayNum - 1].Offset[0].Y);
            }
            else
            {
                xCorrect = (int)(ConfigTrayOffset.TrayOffsets[trayNum - 1].Offset[1].X);
                yCorrect = (int)(ConfigTrayOffset.TrayOffsets[trayNum - 1].Offset[1].Y);
            }
        }
    }
}
