/*
 * Keeps one shared ActiveConfig for offline use, plus static export, print and last-result-folder
 * settings, each in its own binary file under the instrument database's Config folder. The static
 * constructor sets the last-result file path, loads that file and creates the instance, in that
 * order, before any static member is used. Export and print settings share one pattern. A load
 * replaces the static object with the file's content or defaults, and a Set call copies into the
 * current object and saves it. Initialize loads both.
 */
using System;
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Config;
using FileDbHandler;

namespace TALRARIO
{
    public class OfflineActiveConfig : ActiveConfig
    {
        static string m_LastResultDirectoryInfoPath;
        static LastResultDirectoryInfo m_LastResultDirectoryInfo;

        static public LastResultDirectoryInfo LastResultDirectoryInfo
        {
            get
            {
                return m_LastResultDirectoryInfo;
            }
        }

        /// <summary>
        /// Reference to the only object of this class, from within the class itself
        /// </summary>
        static private OfflineActiveConfig m_instance = null;

        #region Export Excel Results/ Print Data 
        /// <summary>
        /// File names are joined to the Config folder path at each load and save, so
        /// App.InstrumentId is read anew every time.
        /// </summary>
        private static string m_strActiveExportConfigFileName = "ExportConfig.cnfg";
        private static string m_strPrintConfigFileName = "PrintConfig.cnfg";

        /// <summary>
        /// Defaults that stand until a load replaces them; static field initializers run before the
        /// static constructor body.
        /// </summary>
        private static ExportResultsConfig m_exportConfig = new ExportResultsConfig();
        private static PrintResultConfig m_printResultConfig = new PrintResultConfig();
        #endregion Export Excel Results/ Print Data

        #region Properties
        /// <summary>
        /// Returns pointer to the only object of this class
        /// </summary>
        public static OfflineActiveConfig Instance
        {
            get
            {
                return m_instance;
            }
            // The setter lets callers swap the shared instance; the static constructor has already
            // created one.
            set
            {
                m_instance = value;
            }
        }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// The path must be set first, because LoadLastResultDirectoryInfo reads
        /// m_LastResultDirectoryInfoPath.
        /// </summary>
        static OfflineActiveConfig()
        {
            m_LastResultDirectoryInfoPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\LastResultDirectoryInfo.cnfg";
            LoadLastResultDirectoryInfo();
            m_instance = new OfflineActiveConfig();
        }
        #endregion Constructors

        #region Properties
        public static ExportResultsConfig ExportConfig
        {
            get
            {
                return m_exportConfig;
            }
            set
            {
                m_exportConfig = value;
            }
        }

        public static PrintResultConfig PrintResultConfig
        {
            get
            {
                return m_printResultConfig;
            }
            set
            {
                m_printResultConfig = value;
            }
        }
        #endregion Properties

        #region Methods
        public static bool SetExportConfig(ExportResultsConfig exportConfig)
        {
            // The passed exportConfig is copied into the active settings and saved to the file.
            ExportResultsConfig oldconfig = null;
            GetExportConfig(ref oldconfig);


            m_exportConfig.CopyFrom(exportConfig);

            // Returns the save result; the in-memory settings are already updated even when saving
            // fails.
            return (SaveExportConfigToFile());
        }

        /// <summary>
        /// Loads from the file into the caller's variable, not the static settings, and returns
        /// true even when defaults were used.
        /// </summary>
        public static bool GetExportConfig(ref ExportResultsConfig exportConfig)
        {
            return LoadExportConfigFromFile(ref exportConfig);
        }


        private static bool LoadExportConfigFromFile()
        {
            return LoadExportConfigFromFile(ref m_exportConfig);
        }

        /// <summary>
        /// On success the loaded object gets PrepareListOfFields; on a failed load, an empty list
        /// or a null entry a new default object is used without that call. Returns true in every
        /// case.
        /// </summary>
        private static bool LoadExportConfigFromFile(ref ExportResultsConfig exportConfig)
        {
            BinaryData binData = new BinaryData(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strActiveExportConfigFileName);

            string error = string.Empty;
            bool result = true;

            if (false == binData.Load(ref error))
            {
                result = false;
            }
            else if (0 >= binData.DataList.Count)
            {
                result = false;
            }
            else
            {
                exportConfig = ((ExportResultsConfig)binData.DataList[0]);
                exportConfig.PrepareListOfFields();             
            }

            if ((false == result) || (null == exportConfig))
            {
                exportConfig = new ExportResultsConfig();
            }

            return true;
        }

        public static bool SaveExportConfigToFile()
        {
            BinaryData binData = new BinaryData(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strActiveExportConfigFileName, m_exportConfig);
            string error = string.Empty;

            return binData.Save(ref error);
        }

        /// <summary>
        /// Same pattern as SetExportConfig: copy into the current static print settings, then save
        /// them.
        /// </summary>
        public static bool SetPrintConfig(PrintResultConfig printConfig)
        {
            PrintResultConfig oldconfig = null;
            GetPrintConfig(ref oldconfig);


            m_printResultConfig.CopyFrom(printConfig);

            return (SavePrintConfigToFile());
        }

        public static bool GetPrintConfig(ref PrintResultConfig PrintConfig)
        {
            return LoadPrintConfigFromFile(ref PrintConfig);
        }


        private static bool LoadPrintConfigFromFile()
        {
            return LoadPrintConfigFromFile(ref m_printResultConfig);
        }

        //Loading Printresultconfig
        private static bool LoadPrintConfigFromFile(ref PrintResultConfig printConfig)
        {
            // Mirrors the export loader with PrintConfig.cnfg; if the first stored entry is of
            // another type, the cast throws.
            BinaryData binData = new BinaryData(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strPrintConfigFileName);

            string error = string.Empty;
            bool result = true;

            if (false == binData.Load(ref error))
            {
                result = false;
            }
            else if (0 >= binData.DataList.Count)
            {
                result = false;
            }
            else
            {
                printConfig = ((PrintResultConfig)binData.DataList[0]);
                printConfig.PrepareListOfFields();             
            }

            if ((false == result) || (null == printConfig))
            {
                printConfig = new PrintResultConfig();
            }

            return true;
        }

        public static bool SavePrintConfigToFile()
        {
            BinaryData binData = new BinaryData(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Config\\" + m_strPrintConfigFileName, m_printResultConfig);
            string error = string.Empty;

            return binData.Save(ref error);
        }
        #endregion Methods

        #region Initializing
        /// <summary>
        /// Does not call the base, so this override only loads the two files; folder checks and the
        /// Initializing flag are not run by it.
        /// </summary>
        public override void Initialize()
        {
            LoadExportConfigFromFile();
            LoadPrintConfigFromFile();
        }

        /// <summary>
        /// Writes the current export and print settings, defaults included, back to their files.
        /// </summary>
        public override void InitializeDebugLogEnablbe()
        {
            SaveExportConfigToFile();
            SavePrintConfigToFile();
        }

        #endregion Initializing

        private static void LoadLastResultDirectoryInfo()
        {
            // Starts from a default object, replaced only when the file yields a non-null first
            // entry.
            m_LastResultDirectoryInfo = new LastResultDirectoryInfo();
            BinaryData binData = new BinaryData(m_LastResultDirectoryInfoPath);

            string error = string.Empty;
            bool result = true;

            if (false == binData.Load(ref error))
            {
                result = false;
            }
            else if (0 >= binData.DataList.Count)
            {
                result = false;
            }
            else
            {
                m_LastResultDirectoryInfo = ((LastResultDirectoryInfo)binData.DataList[0]);
            }

            if ((false == result) || (null == m_LastResultDirectoryInfo))
            {
                m_LastResultDirectoryInfo = new LastResultDirectoryInfo();
            }
        }

        /// <summary>
        /// Saves the current last-result info; the Save result and its error text are discarded.
        /// </summary>
        public static void SaveLastResultDirectoryInfo()
        {
            BinaryData binData = new BinaryData(m_LastResultDirectoryInfoPath, m_LastResultDirectoryInfo);
            string error = string.Empty;

            binData.Save(ref error);
        }
    }  // OfflineActiveConfig
} // namespace
