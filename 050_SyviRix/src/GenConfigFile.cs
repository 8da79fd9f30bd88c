using FileDbHandler;
using System;
using System.Collections.Generic;
using System.Reflection;
using CommonUtils;

namespace SyviRix
{
    /// <summary>
    /// Keeps the per-instrument PC settings as a single list, stored in one config file as the
    /// first item of the BinaryData list. Every add, update or remove rewrites the whole file.
    /// </summary>
    public static class GenConfigFile
    {
        public static string m_filePath;
        private static DropListOption[] m_arrUpgraderChasisCombo =
        {
            new DropListOption(ChassisConfig.ChassisType.Primary, "3700 Primary"),
            new DropListOption(ChassisConfig.ChassisType.Auxiliary1, "3700 Aux1"),
            new DropListOption(ChassisConfig.ChassisType.Auxiliary2, "3700 Aux2"),
        };
        public static DropListOption[] ArrUpgraderChasisCombo
        {
            get { return GenConfigFile.m_arrUpgraderChasisCombo; }
            set { GenConfigFile.m_arrUpgraderChasisCombo = value; }
        }

        /// <summary>
        /// static constructor
        /// </summary>
        static GenConfigFile()
        {
            // The static constructor runs before the first member is used. It creates the folder
            // so that a later save can write the file.
            m_filePath = ACA3700DatabasePath.CommonDatabasePath + "\\General Config\\GenConfig.cnfg";
            ValidateFolder();
        }

        private static void ValidateFolder()
        {
            string strFolderPath = ACA3700DatabasePath.CommonDatabasePath + "\\General Config";
            if (!System.IO.Directory.Exists(strFolderPath))
            {
                System.IO.Directory.CreateDirectory(strFolderPath);
            }
        }

        public static string GetAppPath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        /// <summary>
        /// Returns the folder of the executing assembly, without a trailing backslash. If the path
        /// holds no backslash, the result is an empty string.
        /// </summary>
        public static string GetAppDirectory()
        {
            string appPath = GetAppPath();
            int n = appPath.LastIndexOf("\\");
            if (n >= 0)
            {
                return appPath.Substring(0, n);
            }
            else return string.Empty;
        }

        public static string GetCommonDataPath()
        {
            return GenUtil.GetCommonDatabasePath() + "\\SynoRio\\FlowView";
        }

        public static string GetDataFilesPath()
        {
            return GenUtil.GetCommonDataFilesPath();
        }

        public static string GetDatabasePath()
        {
            return GetCommonDataPath() + "\\Database";
        }

        public static string GetBitmapsPath()
        {
            return GetCommonDataPath() + "\\Bitmaps";
        }

        public static string GetIconsPath()
        {
            return GetCommonDataPath() + "\\Icons";
        }

        public static string GetTrainingPath()
        {
            return GetCommonDataPath() + "\\Training";
        }

        public static string GetFWUpgradesPath()
        {
            return GetCommonDataPath() + "\\FW Upgrades";
        }

        /// <summary>
        /// Loads the PCSettings from file.Each element of the list holds PC setting of one instrument.
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public static bool LoadFromFile(out List<PCSettingsConfig> configData)
        {
            bool result = true;
            configData = null;
            BinaryData binData = new BinaryData(m_filePath);
            string sErr = string.Empty;
            if (!binData.Load(ref sErr))
            {
                result = false;
            }
            else if (binData.DataList.Count <= 0)
            {
                result = false;
            }
            else
            {
                // The cast throws if the first stored item is not a List<PCSettingsConfig>. That
                // exception is not caught here.
                configData = (List<PCSettingsConfig>)binData.DataList[0];
            }
            if ((!result) || (configData == null))
            {
                configData = new List<PCSettingsConfig>();
            }
            return result;
        }

        /// <summary>
        /// Saves the PCSettings to file.Each element of the list holds PC setting of one instrument.
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public static bool SaveToFile(List<PCSettingsConfig> configData)
        {
            BinaryData binData = new BinaryData(m_filePath, configData);
            string sErr = string.Empty;
            return binData.Save(ref sErr);
        }


        /// <summary>
        /// Add PC Settings config of the instrument to the file. The data is appended to the last in the collection.
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public static bool AddInstrument(PCSettingsConfig configData)
        {
            //Load the instruments config
            List<PCSettingsConfig> lstConfig;
            if (!LoadFromFile(out lstConfig) && System.IO.File.Exists(m_filePath))
            {
                return false;
            }

            //Add the instrument details to the list
            lstConfig.Add(configData);

            //Save the changed layout to file
            return SaveToFile(lstConfig);
        }


        /// <summary>
        /// Update the PC Settings of the instrument to the file.
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public static bool UpdateInstrument(PCSettingsConfig configData)
        {
            //Load the instruments config
            List<PCSettingsConfig> lstConfig;
            // LoadFromFile returns false when the file cannot be loaded or holds no data, so
            // nothing is saved in that case.
            if (!LoadFromFile(out lstConfig))
            {
                return false;
            }

            //Update the details
            for (int i = 0; i < lstConfig.Count; i++)
            {
                PCSettingsConfig config = lstConfig[i];
                if (config.InstrumentID == configData.InstrumentID)
                {
                    config.CopyFrom(configData);
                    break;
                }
            }

            //Save the changed layout to file
            return SaveToFile(lstConfig);
        }


        /// <summary>
        /// Removes the PCSettings config of the instrument from the file.
        /// </summary>
        /// <param name="configData"></param>
        /// <returns></returns>
        public static bool RemoveInstrument(PCSettingsConfig configData)
        {
            //Load the instruments config
            List<PCSettingsConfig> lstConfig;
            // When the file is unreadable the load fails and nothing is saved over it. Only the
            // first entry with the matching ID is removed.
            if (!LoadFromFile(out lstConfig))
            {
                return false;
            }

            //Remove the instrument
            for (int i = 0; i < lstConfig.Count; i++)
            {
                PCSettingsConfig config = lstConfig[i];
                if (config.InstrumentID == configData.InstrumentID)
                {
                    lstConfig.RemoveAt(i);
                    break;
                }
            }

            //Save the changed layout to file
            return SaveToFile(lstConfig);
        }


        /// <summary>
        /// Returns the PC Settings of the specified instrument.
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static PCSettingsConfig GetInstrument(string instrumentId)
        {
            //Load the instruments config
            List<PCSettingsConfig> lstConfig;
            if (!LoadFromFile(out lstConfig))
            {
                return null;
            }

            for (int i = 0; i < lstConfig.Count; i++)
            {
                PCSettingsConfig config = lstConfig[i];
                if (config.InstrumentID == instrumentId)
                {
                    return config;
                }
            }
            return null;
        }
    }
}
