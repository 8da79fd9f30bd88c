using System;
using System.Drawing.Design;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using Ixmebex.HubConfig;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.PageInterfaces;
using Ixmebex.LsCommsPage;
using Ixmebex.Helpers;
using Ixmebex.ViewWrapper;
using Ixmebex.RegistryEntries;
namespace Ixmebex.InsConsole
{
    /// <summary>
    /// The settings class holds configuration used in real time.
    /// There is only one set of settings. Settings file processing takes place in initialisation here. 
    /// </summary>
    public class Settings
    {
        #region Static Fields
        /// <summary>
        /// Constant name of settings comm port configuration entries.
        /// </summary>
        public const string m_cName = "InsConsole";
        /// <summary>
        /// Settings file name.
        /// </summary>
        private string m_file;
        /// <summary>
        /// The single application settings instance.
        /// </summary>
        protected static Settings m_settings;
        #endregion Static Fields

        #region Fields
        /// <summary>
        /// Configuration management port.
        /// </summary>
        public ManagementPortCfg m_managementPort;
        /// <summary>
        /// Configuration monitor port.
        /// </summary>
        public MonitorPortCfg m_monitorPort;
        /// <summary>
        /// Configuration Lodestar port.
        /// </summary>
        public IPortConfig m_lsPort;
        /// <summary>
        /// Configuration alarm port.
        /// </summary>
        public AlarmPortCfg m_alPort;
        #endregion Fields

        #region FileName

        /// <summary>
        /// Get name of associated settings file.
        /// </summary>
        /// <returns>The settings file name.</returns>
        public string GetFileName()
        {
            return m_file;
        }

        #endregion FileName
        #region Class Interface

        /// <summary>
        /// A static access method to return the application settings.
        /// </summary>
        /// <returns>The application settings. Constructed for the first time if it does not already exist.</returns>
        public static Settings GetSettings()
        {
            //  if it does not exist, construct it.
            return m_settings ?? (m_settings = new Settings());
        }

        /// <summary>
        /// Initialise the model.
        /// </summary>
        /// <param name="sIniFile">The settings file.</param>
        public static void InitSettings(string sIniFile)
        {
            //  check for settings
            if (m_settings == null)
            {
                //  not present so construct it
                m_settings = new Settings(sIniFile);
            }
            else
            {
                // The existing instance keeps its loaded objects; LoadConfig then replaces only
                // the sections found in the new file, so sections absent from it keep their
                // earlier values.
                m_settings.m_file = sIniFile;
            }

            //  populate from file
            m_settings.LoadConfig();
            LodestarPort.m_portConfig = m_settings.m_lsPort;
        }

        #endregion Class Interface

        #region Construction
        /// <summary>
        /// Constructor of default hard-wired settings
        /// </summary>
        protected Settings()
        {
            //  initialise variables
            Init();
        }

        /// <summary>
        /// Initialise all variables.
        /// </summary>
        private void Init()
        {
            bool bNewFile = false;
            // A missing or empty registry value selects the default file under the resources root
            // and records that path in the registry.
            m_file = FileWriter.ParseForAllUserProfile((string)SprintRegistry.GetRegistryValue(SprintRegistryKey.LastConfigFilePathUi), "SPRINT");
            if (string.IsNullOrEmpty(m_file))
            {
                m_file = SprintRegistry.GetResourcesFileRoot() + @"\SPRINTTelegrams.xml";
                SprintRegistry.SetRegistryValue(SprintRegistryKey.LastConfigFilePathUi, m_file);
                bNewFile = true;
            }
            //  Task Feed file may point to deleted user profile so create in installation profile
            if (!(File.Exists(m_file)))
            {
                // The registry path can name a file that no longer exists, such as one in a
                // deleted user profile. The default location is used instead and stored back in
                // the registry.
                m_file = SprintRegistry.GetResourcesFileRoot() + @"\SPRINTTelegrams.xml";
                SprintRegistry.SetRegistryValue(SprintRegistryKey.LastConfigFilePathUi, m_file);
                bNewFile = true;
            }
            //  create a new file if not already present
            if (bNewFile)
            {
                // The default file is copied from a resource embedded in the PageInterfaces
                // assembly. If that resource is absent, nothing is written here, and LoadConfig
                // logs the missing file and then saves a file built from defaults.
                var pageInterfacesAssembly = Assembly.Load("PageInterfaces");
                System.IO.Stream manifestResourceStream = pageInterfacesAssembly.GetManifestResourceStream("Ixmebex.PageInterfaces.DefaultTelegrams.xml");
                if (manifestResourceStream != null)
                {
                    Int64 iFileSize = manifestResourceStream.Length;
                    byte[] aFileData = new byte[iFileSize];
                    manifestResourceStream.Read(aFileData, 0, (int)iFileSize);

                    // FileMode.Create truncates any file already at this path.
                    System.IO.FileStream fsTaskFeedFileOut = new System.IO.FileStream(m_file, System.IO.FileMode.Create);
                    fsTaskFeedFileOut.Write(aFileData, 0, (int)iFileSize);
                    fsTaskFeedFileOut.Close();
                }
            }
            //  initialise configurations
            LoadConfig();
            // LoadConfig has run CheckInitialisation, so m_lsPort is never null here.
            LodestarPort.m_portConfig = m_lsPort;
        }

        /// <summary>
        /// Construct given containing configuration file.
        /// </summary>
        /// <param name="sIniFile">The settings File.</param>
        protected Settings(string sIniFile)
        {
            // This constructor skips Init, so there is no registry lookup, no default file and no
            // LodestarPort assignment; InitSettings calls LoadConfig straight after.
            m_file = sIniFile;
        }

        /// <summary>
        /// This runs only when the instance is collected, at a time the code does not control. It
        /// stores the last file set by InitSettings or SaveXml in the registry.
        /// </summary>
        ~Settings()
        {
            SprintRegistry.SetRegistryValue(SprintRegistryKey.LastConfigFilePathUi, m_file);
        }
        
        #endregion Construction

        #region Virtual functions

        /// <summary>
        /// Write configuration to configuration file.
        /// To be overridden as necessary.
        /// </summary>
        /// <param name="xs">The XML setter.</param>
        public virtual void SetConfig(IXmlSave xs)
        {
            // The ports can still be null if SaveXml is called on an instance built with a file
            // name before LoadConfig has run. A null port is left out of the file.
            m_managementPort?.SetConfig(xs);
            m_monitorPort?.SetConfig(xs);
            m_lsPort?.SetConfig(xs);
            m_alPort?.SetConfig(xs);
            TelegramCfg.SetConfigList(xs);
            LeverArmCfg.SetConfigList(xs);
            CommCfg.SetConfigList(xs);
            ChartCfg.SetConfigList(xs);
        }
        #endregion Virtual functions
        #region Save Xml

        /// <summary>
        /// Save to disk.
        /// An empty file name saves to the current settings file; otherwise the given file becomes the settings file.
        /// </summary>
        /// <param name="myFile">The file name.</param>
        public void SaveXml(string myFile)
        {
            if (string.IsNullOrEmpty(myFile))
            {
                myFile = m_file;
            }
            else
            {
                m_file = myFile;
            }
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
            // The root element is named m_cName, giving "InsConsole".
            var xs = XmlSupport.XmlSaveRoot(xml, m_cName);

            SetConfig(xs);
            xml.Save(myFile);
        }

        #endregion Save Xml
        
        #region Load Xml


        /// <summary>
        /// Load root.
        /// </summary>
        protected virtual void LoadConfig()
        {
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

            string sDescr;
            bool bLoadFailed = false;

            // Load failures are logged. CheckInitialisation still runs; a missing file is
            // written from defaults, but a file that fails to load is left untouched.
            try
            {
                if (File.Exists(m_file))
                {
                    xml.Load(m_file);
                    LoadXml(XmlSupport.XmlLoad(xml.DocumentElement));
                }
                else
                {
                    sDescr = "File not found " + m_file;
                    GenericPage.s_Report.LogMsg(sDescr);
                }
            }
            catch (Exception ex)
            {
                sDescr = string.Format("Error loading XML file {0}", ex);
                GenericPage.s_Report.LogMsg(sDescr);
                bLoadFailed = true;
            }
            CheckInitialisation();
            // A successful or missing-file load writes the settings back, so the file on disk
            // matches the in-memory set, including defaults added by CheckInitialisation.
            if (!bLoadFailed)
            {
                SaveXml(m_file);
            }
        }
        /// <summary>
        /// Check all objects initialised.
        /// Called from LoadConfig before the settings are saved back to disk.
        /// </summary>
        protected virtual void CheckInitialisation()
        {
            //  check all objects initialised
            if (m_managementPort == null)
            {
                m_managementPort = new ManagementPortCfg();
            }
            if (m_monitorPort == null)
            {
                m_monitorPort = new MonitorPortCfg();
            }
            if (m_lsPort == null)
            {
                m_lsPort = new LodestarPortCfg();
            }
            if (m_alPort == null)
            {
                m_alPort = new AlarmPortCfg();
            }
            //  check static classes
            LeverArmCfg.CheckInitialisation();
            CommCfg.CheckInitialisation();
        }

        /// <summary>
        /// Load XML root.
        /// </summary>
        /// <param name="root">The root.</param>
        protected void LoadXml(IXmlLoad root)
        {
            IXmlLoad xl;

            // Each section is rebuilt only when the file contains it. A missing section keeps its
            // current object, and CheckInitialisation then fills any that are still null.
            if (root.TryGetChild(ManagementPortCfg.m_configId, out xl))
            {
                m_managementPort = new ManagementPortCfg(xl);
            }
            if (root.TryGetChild(MonitorPortCfg.m_configId, out xl))
            {
                m_monitorPort = new MonitorPortCfg(xl);
            }
            if (root.TryGetChild(LodestarPortCfg.m_configId, out xl))
            {
                m_lsPort = new LodestarPortCfg(xl);
            }
            if (root.TryGetChild(AlarmPortCfg.m_configId, out xl))
            {
                m_alPort = new AlarmPortCfg(xl);
            }
            if (root.TryGetChild(TelegramCfg.m_configListId, out xl))
            {
                TelegramCfg.LoadConfig(xl);
            }
            if (root.TryGetChild(LeverArmCfg.m_configListId, out xl))
            {
                LeverArmCfg.LoadConfig(xl);
            }
            if (root.TryGetChild(CommCfg.m_configListId, out xl))
            {
                CommCfg.LoadConfig(xl);
            }
            if (root.TryGetChild(ChartCfg.m_configListId, out xl))
            {
                ChartCfg.LoadConfig(xl);
            }
        }
        
        #endregion Load Xml

    }
}
