/*
 * Persists and restores the UI configuration as XML, adding a telegram port config, status
 * details, hub configuration and a list of stored text commands on top of the inherited console
 * settings. A single instance lives in the inherited m_settings field and is created by
 * InitSettings or GetSettings. ImportSettings lets the base LoadXml parse the file, then rebuilds
 * the extra sections, and either flags NeedToSendConfiguration or pushes the filtered commands to
 * the port straight away. SetConfig writes the same sections back, and ShouldTheCommandBeSent
 * decides which stored commands SendConfiguration transmits.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.LsCommsPage;
using Ixmebex.InsConsole;
using Ixmebex.FeedPages;
using Ixmebex.PageInterfaces;
using Ixmebex.RegistryEntries;
using Ixmebex.UISprintConfiguration;

namespace Ixmebex.UISubseaINS
{
    class Settings : InsConsole.Settings, IConfiguration, ISaveSettings
    {
        protected const string                  m_sRegKey = @"Software\Ixmebex International Ltd\SPRINT\Settings";
        /// <summary>
        /// Stays null until ImportSettings finds a SprintTelegramPort section or
        /// CheckInitialisation supplies a default; SetConfig dereferences it, so it must be set
        /// before any save.
        /// </summary>
        private          IPortConfig            m_lsTelePort;
        public           ManagementPortCfg      Management => m_managementPort;
        /// <summary>
        /// Set only at the end of ImportSettings and cleared at the start of SendConfiguration.
        /// </summary>
        public           bool                   NeedToSendConfiguration { get; private set; }
        public           IPortConfig            Telegram => m_lsTelePort;
        /// <summary>
        /// Raw command lines kept in file order; replaced wholesale by ImportSettings (only when
        /// the file has a LodestarConfiguration section) and by StoreLodestarConfiguration.
        /// </summary>
        private readonly List<string>           m_lsLodestarConfiguration = new List<string>();


        /// <summary>
        /// Only for use when we have a valid ini file path.
        /// </summary>
        internal static IConfiguration GetSettings()
        {
            // Lazily creates the instance with no ini path; the cast yields null if the shared
            // field already holds an object that is not this Settings type.
            if (m_settings == null) m_settings = new Settings();

            return m_settings as Settings;
        }


        /// <summary>
        /// Initialises the settings class, providing all the file names that we need
        /// </summary>
        /// <param name="sIniFile">name of the base-addresses ini file</param>
        public static void InitSettings(string sIniFile)
        {
            // Only the first call creates the instance, so a later call with another path keeps
            // the old object, although the base initialisation below still runs every time.
            if (m_settings == null) m_settings = new Settings(sIniFile);

            InsConsole.Settings.InitSettings(sIniFile);
        }


        /// <summary>
        /// protected constructor so no one else can create an instance
        /// </summary>
        protected Settings() { }

        /// <summary>
        /// protected constructor so no one else can create an instance
        /// </summary>
        /// <param name="sIniFile">name of the base-addresses ini file</param>
        protected Settings(string sIniFile) : base(sIniFile) { }

        /// <summary>
        /// Destructor - save settings file name into registry
        /// </summary>
        ~Settings()
        {
            // Runs on the finaliser thread at a time chosen by the garbage collector, recording
            // whichever file name is current then.
            SprintRegistry.SetRegistryValue(SprintRegistryKey.LastConfigFilePathUi, GetFileName());
        }

        /// <summary>
        ///   Save settings in XML format to the specified xml-savable interface.
        /// </summary>
        /// <param name="xs">Xml-Save interface</param>
        public override void SetConfig(IXmlSave xs)
        {
            // Writes the telegram port, base settings, status details and hub config in that
            // order, then nests the command list.
            m_lsTelePort .SetConfig(xs);
            base.SetConfig(xs);
            StatusLoader.GetStatusDetails().SetConfig(xs);

            HubConfigMain.GetConfig().Save(xs);

            // From here xs points at the LodestarConfiguration child, so every command is saved
            // beneath it, matching the GetArray("Command") read in ImportSettings.
            xs = xs.GetChild("LodestarConfiguration");

            foreach (var cmd in m_lsLodestarConfiguration)
            {
                xs.GetChild("Command").Save("Text", cmd);
            }
        }

        public void Backup(ICustomConfigurations customConfigurations)
        {
            // The name is the backup prefix, the UTC time formatted as yyyyMMdd_HH.mm_, then
            // SPRINT.xml, so the name only changes from one minute to the next.
            string sFile = string.Format("{0}{1:yyyyMMdd_HH.mm_}SPRINT.xml", customConfigurations.GetBackupPrefix(), System.DateTime.UtcNow);

            customConfigurations.SaveConfiguration(this, Path.Combine(customConfigurations.CustomPath, sFile));
        }


        /// <summary>
        /// Save a set of configurations to an XML file
        /// </summary>
        /// <param name="file">XML file path</param>
        public void ExportToFile(string file)
        {
            var doc  = new XmlDocument();
            // ImportSettings reads from DocumentElement whatever its name, so the InsConsole root
            // is not checked on load.
            var root = doc.XmlSaveRoot("InsConsole");

            SetConfig(root);

            doc.Save(file);
        }


        // ReSharper disable once CyclomaticComplexity
        /// <summary>
        /// Load an XML file and reset this config block with those settings
        /// </summary>
        /// <param name="file">Filename</param>
        public void ImportSettings(string file, bool sendHubConfiguration = false)
        {
            try
            {
                // Becomes true only when the file carries hub configuration.
                bool sendRequired = false;

                var xDoc = new XmlDocument();
                if (File.Exists(file))
                {
                    xDoc.Load(file);
                    // A document with no root element leaves every setting unchanged.
                    if (xDoc.DocumentElement == null) return;
                    var xs = XmlSupport.XmlLoad(xDoc.DocumentElement);
                    LoadXml(xs);

                    // The telegram port is replaced only when this section exists; otherwise the
                    // previous value, possibly null, is kept for CheckInitialisation to fill.
                    if (xs.TryGetChild("SprintTelegramPort", out var xPattern)) {
                        m_lsTelePort = new LodestarTelegramPortCfg(xPattern);
                    }

                    StatusLoader.GetStatusDetails().Load(xs);

                    // Check for hub configuration
                    var hubConfigs = xDoc.DocumentElement.GetElementsByTagName("InsHub");
                    // The tag search covers the whole DOM, while TryGetChild looks for a direct
                    // child, so both must find InsHub before the hub config is touched.
                    if (hubConfigs.Count > 0 && xs.TryGetChild("InsHub", out xPattern))
                    {
                        HubConfigMain hubConfig = HubConfigMain.GetConfig();

                        var oneNode = hubConfigs.Item(0);
                        // The first InsHub element's raw XML becomes the hub's default
                        // configuration only when the caller asked for sending.
                        if (sendHubConfiguration && oneNode != null) hubConfig.DefaultConfiguration = oneNode.OuterXml;
                        // DoNoSends applies the configuration locally without transmitting it; the
                        // hub receives it later.
                        hubConfig.ProcessXml(xPattern, ConfigurationMessages.DoNoSends);

                        // Wait until we get it back with a Apply command, always send this configuration to the hub
                        sendRequired = true;
                    }

                    // Without a LodestarConfiguration section the method returns here, keeping the
                    // old command list, leaving NeedToSendConfiguration unchanged and sending
                    // nothing.
                    if (!xs.TryGetChild("LodestarConfiguration", out xPattern)) return;

                    m_lsLodestarConfiguration.Clear();
                    foreach (var config in xPattern.GetArray("Command"))
                    {
                        // Entries with missing or empty Text are dropped.
                        string sCommand = config.Load("Text", "");
                        if (!string.IsNullOrEmpty(sCommand)) {
                            m_lsLodestarConfiguration.Add(sCommand);
                        }
                    }

                    // Hub config present with sendHubConfiguration true gives true; hub config
                    // present with false gives false and nothing is sent; no hub config gives
                    // false and the commands go out below.
                    NeedToSendConfiguration = sendRequired && sendHubConfiguration;
                    if (sendRequired) return;

                    var port = LodestarPort.GetPort();
                    // The port's parser entries are cleared before the stored commands are
                    // replayed through SendCmd.
                    NetParser.GetCfg().ClearPorts(port);
                    SendConfiguration(port.SendCmd);
                }
                else
                {
                    // A missing file is only logged, so in LoadConfig the defaults from
                    // CheckInitialisation are still filled in and saved, creating the file on a
                    // first run.
                    var sMsg = "File not found " + file;
                    GenericPage.s_Report.LogMsg(sMsg);
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are logged and swallowed, and any sections already loaded before the
                // failure keep their new values.
                var sMsg = $"Error loading XML file { e }";
                GenericPage.s_Report.LogMsg(sMsg);
            }
        }



        /// <summary>
        /// Determines if the setup command needs to be sent to the hub to bring it up,
        /// Note that some commands, such as FPORT and inet still need to be sent to the hub, but via Hub Config page
        /// </summary>
        /// <param name="cmd">Command (e.g OP 1 NET UDP RXADDR 474842 EN TRUE)</param>
        /// <returns>True if the command should be sent, false if the command should only be stored in the configuration</returns>
        // ReSharper disable once CyclomaticComplexity
        private static bool ShouldTheCommandBeSent(string cmd)
        {
            // Blocks are tried in order; a block with an unconditional return decides, while a
            // block whose inner if fails falls through to later checks. Contains is a substring
            // test, so a keyword also matches inside a longer word.
            if (cmd.StartsWith(@"SYS "))
            {
                return cmd.Contains(@"AUTOSHUTDOWN") || cmd.Contains(@"PTPENABLE");
            }

            if (cmd.StartsWith(@"OP SD "))
            {
                return cmd.Contains(@"MULTIPLEX") || cmd.Contains(@"MSG");
            }

            // Trace for "OP 1 NET UDP RXADDR 474842 EN TRUE": it does not start with "OP SD ", it
            // contains NET UDP, and it contains EN, so it is sent.
            if (cmd.StartsWith(@"OP "))
            {
                if (cmd.Contains(@"NET TCP") || cmd.Contains(@"NET UDP"))
                    return cmd.Contains(@"HOLDOFF") || cmd.Contains(@"ECHO") || cmd.Contains(@"EN") || cmd.Contains(@"MULTIPLEX") || cmd.Contains(@"MSG");
            }

            // OP commands that are not NET commands reach here; cmd[3] is the character right
            // after "OP ".
            if (cmd.StartsWith(@"OP ") && cmd.Length > 5)
            {
                // For "OP 2 SER 115200", cmd[3] is '2' and SER is present, so it is sent; channels
                // 5 to 9 skip this block and end up false unless a later check matches.
                if (cmd[3] == '0' || cmd[3] == '1' || cmd[3] == '2' || cmd[3] == '3' || cmd[3] == '4')
                    return cmd.Contains(@"SER") || cmd.Contains(@"ECHO") || cmd.Contains(@"EN") || cmd.Contains(@"PROT") || cmd.Contains(@"TERM") || cmd.Contains(@"POWER") || cmd.Contains(@"MULTIPLEX") || cmd.Contains(@"MSG");
            }

            // Same channel test as OP, but an input channel is sent only for MSG settings.
            if (cmd.StartsWith(@"IN ") && cmd.Length > 5)
            {
                if (cmd[3] == '0' || cmd[3] == '1' || cmd[3] == '2' || cmd[3] == '3' || cmd[3] == '4')
                    return cmd.Contains(@"MSG");
            }

            if (cmd.StartsWith(@"IN "))
            {
                if (cmd.Contains(@"NET TCP") || cmd.Contains(@"NET UDP"))
                    return cmd.Contains(@"MSG");
            }

            if (cmd.StartsWith(@"LOG "))
            {
                if (cmd.Contains(@"NET TCP") || cmd.Contains(@"NET UDP"))
                    return cmd.Contains(@"MSG");
            }

            // cmd[4] is the character right after "LOG ", and the length check keeps that index in
            // range.
            if (cmd.StartsWith(@"LOG ") && cmd.Length > 6)
            {
                if (cmd[4] == '0' || cmd[4] == '1' || cmd[4] == '2' || cmd[4] == '3' || cmd[4] == '4')
                    return cmd.Contains(@"MSG");
            }

            // Rotation and SD logging commands are always sent, whatever follows the prefix.
            if (cmd.StartsWith(@"LOG ROTATE ") || cmd.StartsWith(@"LOG SD "))
            {
                return true;
            }

            if (cmd.StartsWith(@"PORT ") && cmd.Contains(@"PWRPASS"))
            {
                return true;
            }

            if (cmd.StartsWith(@"TSYS "))
            {
                return cmd.Contains(@"PPS") || cmd.Contains(@"ZDA") || cmd.Contains(@"PPSMODE") || cmd.Contains(@"SOURCE") || cmd.Contains(@"ZDALATENCY") || cmd.Contains(@"LSZDA");
            }

            // Only trigger channels 1 to 4 at cmd[5] are sent; anything else falls through.
            if (cmd.StartsWith(@"TRIG ") && cmd.Length > 7)
            {
                if (cmd[5] == '1' || cmd[5] == '2' || cmd[5] == '3' || cmd[5] == '4')
                    return true;
            }

            // Handled before the general DVL block, so every DVL TRIG command is sent.
            if (cmd.StartsWith(@"DVL TRIG"))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS USE") || cmd.StartsWith(@"INS NSWMEAN") || cmd.StartsWith(@"INS RELNAVOUT "))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS KF"))
            {
                return cmd.Contains(@"DELAY") || cmd.Contains(@"HPOSRST") || cmd.Contains(@"IPOS") || cmd.Contains(@"IATTHDG") || cmd.Contains(@"IVEL") || cmd.Contains(@"GYROBIAS") ||
                       cmd.Contains(@"ACCELBIAS") || cmd.Contains(@"GYROARW") || cmd.Contains(@"ACCRW") || cmd.Contains(@"ACOUQSCALE") || cmd.Contains(@"REJFILT") || cmd.Contains(@"HPOSBOOST");
            }

            if (cmd.StartsWith(@"INS PRESS NOISE"))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS XPOS KFHPOS"))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS XDEPTH LA"))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS XSAL "))
            {
                return true;
            }

            // Uses Contains instead of StartsWith, so INS XSV anywhere in the line qualifies.
            if (cmd.Contains(@"INS XSV"))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS LBL "))
            {
                return cmd.Contains(@"NOISE") || cmd.Contains(@"SMPAREJEN") || cmd.Contains(@"SMPAREJT") || cmd.Contains(@"KFHPOS") || cmd.Contains(@"KFVPOS") || cmd.Contains(@"KFSS");
            }

            if (cmd.StartsWith(@"INS SUSBL "))
            {
                return cmd.Contains(@"KFHPOS") || cmd.Contains(@"KFVPOS") || cmd.Contains(@"USEVERTICAL") || cmd.Contains(@"KFQMIN") || cmd.Contains(@"KFQMAX");
            }

            if (cmd.StartsWith(@"INS DVL "))
            {
                return cmd.Contains(@"KFVXY") || cmd.Contains(@"KFVZ") || cmd.Contains(@"KFSF") || cmd.Contains(@"KFMA");
            }

            if (cmd.StartsWith(@"INS GPS "))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS ZMD "))
            {
                return true;
            }

            if (cmd.StartsWith(@"INS XPOS "))
            {
                return cmd.Contains(@"KFVPOS") || cmd.Contains(@"USEVERTICAL");
            }

            if (cmd.StartsWith(@"INS FIXNONLINRATIO"))
            {
                return true;
            }

            // Because of the substring test, LA also matches LATENCY, and MA matches MAXVELSD and
            // MODE.
            if (cmd.StartsWith(@"DVL "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"MA") || cmd.Contains(@"LATENCY") || cmd.Contains(@"SFERROR") || cmd.Contains(@"PREPMAXTLAST") || cmd.Contains(@"PREPMAXACC") || cmd.Contains(@"KFEVEL") || cmd.Contains(@"MINBEAMS") || cmd.Contains(@"OPFORMAT BINARY") || cmd.Contains(@"MODE") || cmd.Contains(@"BEAMEN") || cmd.Contains(@"MINXC") || cmd.Contains(@"MINSNR") || cmd.Contains(@"MINSL") || cmd.Contains(@"MAXVELSD");
            }

            if (cmd.StartsWith(@"SUSBL "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"TPDR") || cmd.Contains(@"TSOURCE") || cmd.Contains(@"LATENCY") || cmd.Contains(@"TSYNCDLIM") || cmd.Contains(@"TSYNCSDLIM");
            }

            if (cmd.StartsWith(@"GPS "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"QUALITY");
            }

            if (cmd.StartsWith(@"SVS "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"TYPE") || cmd.Contains(@"PORT");
            }

            if (cmd.StartsWith(@"LBL "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"SIGNAL") || cmd.Contains(@"PASTOBSCNT") || cmd.Contains(@"MAXTSINCEPASTTWT") || cmd.Contains(@"RANGE");
            }

            if (cmd.StartsWith(@"GC SETTLE"))
            {
                return true;
            }

            if (cmd.StartsWith(@"IMU "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"MA") || cmd.Contains(@"USERAB") || cmd.Contains(@"USERGB");
            }

            if (cmd.StartsWith(@"PRESS "))
            {
                return cmd.Contains(@"LA") || cmd.Contains(@"OFFSET") || cmd.Contains(@"KELLRATE");
            }

            if (cmd.StartsWith(@"XPOS LA"))
            {
                return true;
            }

            if (cmd.StartsWith(@"ZMD "))
            {
                return cmd.Contains(@"CRPDEPTH") || cmd.Contains(@"CRPDEPTHUSE");
            }

            // Unmatched commands are kept in the configuration but never transmitted.
            return false;
        }


        /// <summary>
        /// Loads settings from the .config file, also initialises any variables that may not have been loaded from the file
        /// </summary>
        protected override void LoadConfig()
        { 
            // The base class resolves which config file is used.
            string sFile = GetFileName();
            
            // Need to do this to ensure that custom configuration code 
            // does not process the file in HubPage.OnCommandButton_Click
            // Also fixes first time installation
            ImportSettings(sFile);

            // Defaults are filled after the import, then written back, so the saved file always
            // includes the current settings even when the import failed or returned early.
            CheckInitialisation();
            SaveXml(sFile);

        }

        /// <summary>
        /// Make sure that any newly added settings don't contain rubbish 
        /// </summary>
        protected override void CheckInitialisation()
        {           
            base.CheckInitialisation();

            // Gives the telegram port a default when no file supplied one, so SetConfig can
            // dereference it.
            if (m_lsTelePort == null)
            {
                m_lsTelePort = new LodestarTelegramPortCfg();
            }

        }

        public void StoreLodestarConfiguration(IEnumerable<string> configuration)
        {
            // The list is replaced, not merged, and persisted straight away through the base
            // SaveXml.
            m_lsLodestarConfiguration.Clear();
            m_lsLodestarConfiguration.AddRange(configuration);

            SaveXml(null);
        }

        public void SendConfiguration(System.Action<string, bool> send)
        {
            // Cleared before sending, so a failing send delegate still leaves the flag false.
            NeedToSendConfiguration = false;
            foreach (string cmd in m_lsLodestarConfiguration)
            {
                // Filtered commands go out in stored order, each with the flag argument false.
                if (!ShouldTheCommandBeSent(cmd)) continue;

                send(cmd, false);
            }

            // USE: LBL now needs to be sent after INS USE
            send(@"ins use - lbl", false);

            // SAVE FLASH after sys config
            send(@"sys save flash", false);
            // After the flash save, the controller and the INS are reset with these fixed
            // commands, which are sent even when the stored list is empty.
            send(@"gc rst", false);
            send(@"ins rst", false);
        }

        /// <summary>
        /// Explicit interface member that forwards to the inherited SaveXml, so callers holding
        /// ISaveSettings reach the same save path.
        /// </summary>
        void ISaveSettings.SaveXml(string file) {
            SaveXml(file);
        }
    }
}
