/*
 * Holds the hub's process-wide configuration: the port creators, the pipe configs and the log
 * path, size and period, loaded from an XML file and written back to it. A lazily created
 * singleton is reached through GetSettings or InitSettings. The parameterless constructor restores
 * the config and log paths from application settings and falls back to Hub data folders when they
 * are empty or their folders are gone, then loads. Loading clears the lists, reads the Hub,
 * Routing and Ports sections, and ends with PostConfigurationCheck, which makes sure both lists
 * exist and that four underscore-named NetServer ports are present. SetConfig rebuilds the XML
 * that SaveXml and GetDoc write out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
namespace Ixmebex.HubCore
{
    public class Settings
    {
        /// <summary>
        /// Each entry pairs a port config with the code that builds the live port; entries flagged
        /// IsReserved survive ClearConfiguration.
        /// </summary>
        public LockingList<PortCreator> m_portList;
        /// <summary>
        /// Set to null by ClearConfiguration and stays null until LoadRouting or
        /// PostConfigurationCheck creates a new list.
        /// </summary>
        public LockingList<PipeConfig> m_pipeList;
        /// <summary>
        /// Path of the current XML config; when it has no ".xml" extension it is treated as a
        /// folder, both by SaveXml (which appends Hub.xml) and by ListFiles.
        /// </summary>
        protected string m_file;
        public string GetFileName() { return m_file; }
        protected string m_logPath = "";
        public string GetLogPath() { return m_logPath; }
        /// <summary>
        /// Besides storing the value, it saves it to application settings and pushes it into
        /// FileWriter's static base path, so later log files use it.
        /// </summary>
        public void SetLogPath(string s)
        {
            m_logPath = s;
            SetRegistryValue("LogPath", m_logPath);
            FileWriter.m_baseLogPath = m_logPath;
        }

        protected string m_logSize = "";
        public string GetLogSize() { return m_logSize; }
        /// <summary>
        /// The size is kept as the raw string and is not parsed here.
        /// </summary>
        public void SetLogSize(string s)
        {
            m_logSize = s;
            SetRegistryValue("LogSize", m_logSize);
        }
        protected string m_logPeriod = "";
        public string GetLogPeriod() { return m_logPeriod; }
        /// <summary>
        /// Not saved to application settings; the string is converted with Convert.ToUInt16, so a
        /// non-numeric value or one above 65535 throws after m_logPeriod has already been changed.
        /// </summary>
        public void SetLogPeriod(string sPeriod)
        {
            m_logPeriod = sPeriod;
            FileWriter.DefaultPeriod = Convert.ToUInt16(sPeriod);
        }

        /// <summary>
        /// The first call builds the instance from the stored application settings; every later
        /// call returns that same object.
        /// </summary>
        public static Settings GetSettings()
        {
            return s_settings ?? (s_settings = new Settings());
        }

        /// <summary>
        /// With no instance yet, the instance is built from the given file without reading stored
        /// paths; otherwise the existing instance is pointed at the file and reloaded, so
        /// references handed out earlier see the new configuration.
        /// </summary>
        public static void InitSettings(string sIniFile)
        {
            if (s_settings == null)
                s_settings = new Settings(sIniFile);
            else
            {
                s_settings.m_file = sIniFile;
                s_settings.LoadConfig();
            }
        }

        private Settings()
        {            
            m_file = FileWriter.ParseForAllUserProfile(GetRegistryValue("LastConfigFilePath"), "Hub");
            m_logPath = FileWriter.ParseForAllUserProfile(GetRegistryValue("LogPath"), "Hub");
            m_logSize = GetRegistryValue("LogSize");
            // When no config path is stored, or the stored file's folder no longer exists, Hub.xml
            // in the Hub data directory is used and recorded. Only the folder is checked; a
            // missing file is just logged later by LoadConfig.
            if (string.IsNullOrEmpty(m_file))
            {
                m_file = FileWriter.GetDataDirectory(true, false, "Hub") + "\\Hub.xml";
                SetRegistryValue("LastConfigFilePath", m_file);
            }
            else
            {
                if (!Directory.Exists(Path.GetDirectoryName(m_file)))
                {
                    m_file = FileWriter.GetDataDirectory(true, false, "Hub") + "\\Hub.xml";
                    SetRegistryValue("LastConfigFilePath", m_file);
                }
            }
            // The log path gets the same fallback: a Logfiles subdirectory created for Hub,
            // recorded for the next start.
            if (string.IsNullOrEmpty(m_logPath))
            {
                m_logPath = FileWriter.CreateSubDirectory("\\Logfiles", "Hub");
                SetRegistryValue("LogPath", m_logPath);
            }
            else
            {
                if (!Directory.Exists(m_logPath))
                {
                    m_logPath = FileWriter.CreateSubDirectory("\\Logfiles", "Hub");
                    SetRegistryValue("LogPath", m_logPath);
                }
            }
           
            // Loading comes last so that a BaseLogPath in the XML can override the path chosen
            // above.
            LoadConfig();
        }

        /// <summary>
        /// Used by InitSettings; stored application settings are not read, so m_logPath stays empty
        /// unless the XML supplies one.
        /// </summary>
        private Settings(string sIniFile)
        {
            m_file = sIniFile;
            LoadConfig();
        }

        /// <summary>
        /// At finalization the current configuration is written to m_file and its path recorded;
        /// any exception is discarded, because an exception escaping a finalizer ends the process.
        /// </summary>
        ~Settings()
        {
            try
            {
                SaveXml(null);
                SetRegistryValue("LastConfigFilePath", m_file);
            }
            catch (Exception)
            {
            }
        }

        
        /// <summary>
        /// Values come from Properties.Settings.Default; only the four names in the switch are
        /// known, and any other name returns an empty string.
        /// </summary>
        protected string GetRegistryValue(string regValueName)
        {
            string sReturn = "";
            switch (regValueName)
            {
                case "LastConfigFilePath":
                    sReturn = Properties.Settings.Default.LastConfigFilePath;
                    break;
                case "LogPath":
                    sReturn = Properties.Settings.Default.LogPath;
                    break;
                case "LogSize":
                    sReturn = Properties.Settings.Default.LogSize;
                    break;
                case "Manager":
                    sReturn = Properties.Settings.Default.Manager;
                    break;
            }
            return sReturn;
        }

        /// <summary>
        /// Every call saves the application settings at once, including for an unknown name, which
        /// changes no value.
        /// </summary>
        protected void SetRegistryValue(string regValueName, string sVal)
        {
            switch (regValueName)
            {
                case "LastConfigFilePath":
                    Properties.Settings.Default.LastConfigFilePath = sVal;
                    break;
                case "LogPath":
                    Properties.Settings.Default.LogPath = sVal;
                    break;
                case "LogSize":
                    Properties.Settings.Default.LogSize = sVal;
                    break;
                case "Manager":
                    Properties.Settings.Default.Manager = sVal;
                    break;
            }

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Builds a new document on each call, with root InsHub and children Hub, Ports and
        /// Routing; no field is changed. Ports are written in Uid order so the output does not
        /// depend on insertion order, while pipes keep list order.
        /// </summary>
        public XmlDocument SetConfig()
        {
            XmlDocument xmlDoc = new XmlDocument();
            Helpers.IXmlSave xsRoot = Helpers.XmlSupport.XmlSaveRoot(xmlDoc, "InsHub");

            Helpers.IXmlSave xsHub = xsRoot.GetChild("Hub");
            xsHub.Save("BaseLogPath", m_logPath);
            xsHub.Save("MaxLogSize", m_logSize);
            xsHub.Save("LogPeriod", m_logPeriod);
            xsHub.Save("CfgFileName", m_file);

            Helpers.IXmlSave xsPorts = xsRoot.GetChild("Ports");
            foreach (PortCreator pc in m_portList.OrderBy(p => p.Uid))
            {
                pc.SetConfig(xsPorts);
            }

            Helpers.IXmlSave xsRouting = xsRoot.GetChild("Routing");
            // With no pipes, nothing is written under Routing.
            if (m_pipeList.Count > 0)
            {
                m_pipeList.ForEach(r => r.SetConfig(xsRouting));
            }
            return xmlDoc;
        }

        /// <param name="myFile">No path will continue to use current path</param>
        public void SaveXml(string myFile)
        {
            // A bare name replaces the file name in the current folder: m_file "C:\Data\Hub.xml"
            // with myFile "B.xml" gives "C:\Data\B.xml". A rooted myFile is used as it is, since
            // Path.Combine returns the second path when it is rooted.
            if (!string.IsNullOrEmpty(myFile))
            {
                m_file = Path.Combine(Path.GetDirectoryName(m_file), myFile);
            }
            XmlDocument xmlDoc = SetConfig();
            // The comparison is exact and case-sensitive, so "C:\Data\Cfg.XML" becomes
            // "C:\Data\Cfg.XML\Hub.xml", and so does any name without ".xml".
            if (Path.GetExtension(m_file) != ".xml")
                m_file += "\\Hub.xml";
            xmlDoc.Save(m_file);
            SetRegistryValue("LastConfigFilePath", m_file);
        }

        /// <summary>
        /// List xml files in selected directory
        /// </summary>
        /// <returns>File names with extensions</returns>
        public string[] ListFiles()
        {
            // The folder is m_file itself when it lacks ".xml", otherwise the folder holding it;
            // if m_file is empty the current working directory is searched. Returned entries carry
            // the sDir prefix.
            string sDir = "";
            if (!string.IsNullOrEmpty(m_file))
            {
                if (Path.GetExtension(m_file) != ".xml")
                    sDir = m_file;
                else
                    sDir = Path.GetDirectoryName(m_file);
            }
            if (string.IsNullOrEmpty(sDir))
                sDir = Directory.GetCurrentDirectory();
            return Directory.GetFiles(sDir, "*.xml", 
                SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Pipes are dropped entirely, while ports flagged IsReserved are kept so they survive a
        /// reload.
        /// </summary>
        void ClearConfiguration()
        {
            if (m_pipeList != null)
            {
                m_pipeList.Clear();
                m_pipeList = null;
            }
            if (m_portList != null)
                m_portList.RemoveAll(p => !p.IsReserved);
        }

        /// <summary>
        /// A missing file or a parse error is logged, not thrown, and PostConfigurationCheck still
        /// runs, so both lists exist afterwards. On a successful load LoadXml runs the check as
        /// well; running it twice is harmless because it only adds what is missing.
        /// </summary>
        protected void LoadConfig()
        {
            XmlDocument xmlDoc = new XmlDocument();
            
            ClearConfiguration();

            try
            {
                if (File.Exists(m_file))
                {
                    xmlDoc.Load(m_file);
                    Helpers.IXmlLoad xlRoot = Helpers.XmlSupport.XmlLoad(xmlDoc.DocumentElement);
                    LoadXml(xlRoot);               
                }
                else
                    Manager.LogMessage("File not found " + m_file);
            }
            catch (Exception e)
            {
                Manager.LogMessage($"Error loading XML file {e}");
            }
            PostConfigurationCheck();         
        }

        /// <summary>
        /// Sections are read in the order Hub, Routing, Ports. An empty BaseLogPath keeps the
        /// current path, and a missing MaxLogSize or LogPeriod falls back to 10240 or 10.
        /// m_logPeriod is only stored here; FileWriter.DefaultPeriod changes only through
        /// SetLogPeriod. When the Hub section is absent, the log settings stay as they were.
        /// </summary>
        public void LoadXml(Helpers.IXmlLoad xlRoot)
        {
            ClearConfiguration();

            Helpers.IXmlLoad xlSettings;
            if (xlRoot.TryGetChild("Hub", out xlSettings))
            {
                string logPath = xlSettings.Load("BaseLogPath", m_logPath);
                if (!string.IsNullOrEmpty(logPath))
                    m_logPath = logPath;
                m_logSize = xlSettings.Load("MaxLogSize", "10240");
                m_logPeriod = xlSettings.Load("LogPeriod", "10");
                SetRegistryValue("LogPath", m_logPath);
                SetRegistryValue("LogSize", m_logSize);
            }
            // LoadRouting replaces the pipe list outright, even if the section holds no Pipe
            // elements.
            if (xlRoot.TryGetChild("Routing", out xlSettings))    // get routing config
            {
                LoadRouting(xlSettings);
            }
            if (xlRoot.TryGetChild("Ports", out xlSettings))    // get port config
            {
                LoadPortConfig(xlSettings);
            }

            PostConfigurationCheck();
        }

        /// <summary>
        /// After this runs, both lists exist and the names _Manager, _HubMonitor, _SprintCommands
        /// and _SprintAlarms each have a port, with logging enabled only on _Manager. For example,
        /// after loading a missing file the pipe list is empty and the port list holds the reserved
        /// entries plus any of the four defaults they lacked.
        /// </summary>
        public void PostConfigurationCheck()
        {
            if (m_pipeList == null)
                DefaultPipeList();
            if (m_portList == null)
                DefaultPortList();
            CheckforDefaultPort("_Manager", true);
            CheckforDefaultPort("_HubMonitor", false);
            CheckforDefaultPort("_SprintCommands", false);
            CheckforDefaultPort("_SprintAlarms", false);
            FileWriter.m_baseLogPath = m_logPath;

            if (string.IsNullOrEmpty(m_logPeriod))
                SetLogPeriod("10");
            // An empty size also resaves the current log path through SetLogPath, which re-applies
            // it to FileWriter.
            if (string.IsNullOrEmpty(m_logSize))
            {
                SetLogSize("10240");
                SetLogPath(m_logPath);
            }
            // The _Manager port's config summary is stored in application settings under "Manager"
            // on every check.
            if (m_portList != null && m_portList.Count > 0)
            {
                PortCreator pc = m_portList.Find(p => p.Name == "_Manager");
                if (pc != null)
                    SetRegistryValue("Manager", pc.GetConfig().GetSummary());
            }
        }

        protected void DefaultPortList()
        {
            m_portList = new LockingList<PortCreator>();
        }

        /// <summary>
        /// Ports are matched by Name only; a created server uses the length-encoded telegram format
        /// and starts enabled.
        /// </summary>
        protected void CheckforDefaultPort(string name, bool logging)
        {
            if (!m_portList.Any(p => p.Name == name))
            {
                NetServer ncp = new NetServer(true, false) {Name = name};
                ncp.SetFormat(StreamFormat.LengthEncodedTelegram);
                ncp.SetLogging(logging);
                ncp.Enabled = true;
                PortCreator pc = new NetServerCreator(ncp);
                m_portList.Add(pc);
            }
        }

        protected void DefaultPipeList()
        {
            m_pipeList = new LockingList<PipeConfig>();
        }

        /// <summary>
        /// Each Pipe element becomes a PipeConfig built with true as its second argument, unlike
        /// CreatePipes, which passes false.
        /// </summary>
        protected void LoadRouting(Helpers.IXmlLoad xlParent)
        {
            m_pipeList = new LockingList<PipeConfig>();
            foreach (Helpers.IXmlLoad xlChild in xlParent.GetArray("Pipe"))
            {
                PipeConfig pc = new PipeConfig(xlChild, true);
                m_pipeList.Add(pc);
            }
            PipeConfig.FreeUnusedUids(m_pipeList.ToArray());
        }

        #region PortList
        /// <summary>
        /// Child elements are tested in the order NetServer, Serial, NetClient, Udp, and the first
        /// match wins. An unrecognised type returns null and leaves the list unchanged. The Uid is
        /// looked up by Name before pc is added, so it belongs to a port already in the list with
        /// that name, or is 0 when there is none; the new creator is added without a Uid check.
        /// </summary>
        internal Tuple<ushort, PortCreator> CreatePort(Helpers.IXmlLoad xl)
        {
            PortCreator pc = null;
            Helpers.IXmlLoad xlChild;
            if (xl.TryGetChild("NetServer", out xlChild))
                pc = new NetServerCreator(new NetServer(xlChild));
            else if (xl.TryGetChild("Serial", out xlChild))
                pc = new SerialPortCreator(new SerialPortConfig(xlChild));
            else if (xl.TryGetChild("NetClient", out xlChild))
                pc = new NetClientCreator(new NetClient(xlChild));
            else if (xl.TryGetChild("Udp", out xlChild))
                pc = new UdpConfigCreator(new UdpConfig(xlChild));
            if (pc == null)     // config file upgrade etc. 
                return null;
            ushort uid = GetPortFromString(xlChild.Load("Name", ""));
            m_portList.Add(pc);
            return new Tuple<ushort, PortCreator>(uid, pc);
        }

        /// <summary>
        /// A pipe with the same name is removed first, so loading replaces it by name. portId fills
        /// whichever end is 0, InPort first: InPort 0, OutPort 5 and portId 3 give 3 to 5; when
        /// both ends are non-zero the pipe keeps them. Only the pipes created here are returned.
        /// </summary>
        internal IEnumerable<PipeConfig> CreatePipes(ushort portId, Helpers.IXmlLoad xlParent)
        {
            Helpers.IXmlLoad xlChild;
            List<PipeConfig> addedPipes = new List<PipeConfig>();
            if (xlParent.TryGetChild("Pipes", out xlChild))
            {
                foreach (Helpers.IXmlLoad xlPipe in xlChild.GetArray("Pipe"))
                {
                    PipeConfig pipeConfig = new PipeConfig(xlPipe, false);
                    ushort id = GetPipeFromString(pipeConfig.Name);
                    if (id > 0)
                        RemovePipe(id);
                    if (pipeConfig.InPort == 0)
                        pipeConfig.InPort = portId;
                    else if (pipeConfig.OutPort == 0)
                        pipeConfig.OutPort = portId;
                    m_pipeList.Add(pipeConfig);
                    addedPipes.Add(pipeConfig);
                }
            }
            return addedPipes;
        }

        /// <summary>
        /// Types are read in the order NetServer, Serial, NetClient, Udp. AddUniquePort skips any
        /// Uid already listed, so reserved ports kept by ClearConfiguration, or an earlier element
        /// with the same Uid, take precedence.
        /// </summary>
        protected void LoadPortConfig(Helpers.IXmlLoad xlParent)
        {
            if (m_portList == null)
                m_portList = new LockingList<PortCreator>();

            foreach (Helpers.IXmlLoad xlChild in xlParent.GetArray("NetServer"))
            {
                AddUniquePort(new NetServerCreator(new NetServer(xlChild)));
            }
            foreach (Helpers.IXmlLoad xlChild in (xlParent.GetArray("Serial")))
            {
                AddUniquePort(new SerialPortCreator(new SerialPortConfig(xlChild)));
            }
            foreach (Helpers.IXmlLoad xlChild in (xlParent.GetArray("NetClient")))
            {
                AddUniquePort(new NetClientCreator(new NetClient(xlChild)));
            }
            foreach (Helpers.IXmlLoad xlChild in (xlParent.GetArray("Udp")))
            {
                AddUniquePort(new UdpConfigCreator(new UdpConfig(xlChild)));
            }
            // All Uids in the list, reserved ones included, are passed on.
            PortConfig.FreeUnusedUids(m_portList.ConvertAll(p => p.Uid).ToArray());
        }

        private void AddUniquePort(PortCreator pc)
        {
            if (GetPortCreator(pc.Uid) == null)
                m_portList.Add(pc);
        }

        /// <summary>
        /// Returns an empty string when no port has the id.
        /// </summary>
        public string GetPortFromId(ushort id)
        {
            PortCreator port = m_portList.Find(p => p.Uid == id);
            return port == null ? "" : port.Name;
        }

        /// <summary>
        /// Returns the Uid of the first port whose Name matches exactly, or 0 when none does;
        /// GetPipeFromString works the same way for pipes.
        /// </summary>
        public ushort GetPortFromString(string name)
        {
            return m_portList
                .Where(port => port.Name == name)
                .Select(port => port.Uid)
                .FirstOrDefault();
        }

        public ushort GetPipeFromString(string name)
        {
            return m_pipeList
                .Where(pipe => pipe.Name == name)
                .Select(pipe => pipe.Uid)
                .FirstOrDefault();
        }

        /// <summary>
        /// The configuration is written to the caller's stream, which is neither closed nor rewound
        /// here.
        /// </summary>
        public void GetDoc(ref Stream s)
        {
            XmlDocument xmlDoc = SetConfig();
            xmlDoc.Save(s);
        }

        /// <summary>
        /// Builds a fresh config of the requested type that keeps the existing port's name and Uid,
        /// initialises it from Format, and swaps it into the list; the type may differ from the old
        /// port's. An unknown id, an unrecognised type, or UDP parameters that fail to parse return
        /// null and leave the list unchanged. Unlike NewPort, "server" and "client" are not
        /// accepted here.
        /// </summary>
        public PortCreator ReplacePort(HubCmdParser.IPortParams portParams)
        {
            PortCreator pc = null;
            PortConfig pCfg = null;
            if (GetPortCreator(portParams.Id) == null)
                return null;
            switch (portParams.Type.ToLower())
            {
                case "serial":
                case "s":
                    pCfg = new SerialPortConfig(false);
                    // The existing port must exist; this is checked before the switch. The new
                    // config keeps its name and Uid.
                    pc = GetPortCreator(portParams.Id);
                    pCfg.Name = pc.Name;
                    pCfg.UpdateUid(portParams.Id);
                    pCfg.Init(portParams.Format);
                    pc = new SerialPortCreator((SerialPortConfig)pCfg);
                    break;
                case "netserver":
                case "l":
                    pCfg = new NetServer(false, false);
                    pc = GetPortCreator(portParams.Id);
                    pCfg.Name = pc.Name;
                    pCfg.UpdateUid(portParams.Id);
                    pCfg.Init(portParams.Format);
                    pc = new NetServerCreator((NetServer)pCfg);
                    break;
                case "netclient":
                case "c":
                    pCfg = new NetClient(false);
                    pc = GetPortCreator(portParams.Id);
                    pCfg.Name = pc.Name;
                    pCfg.UpdateUid(portParams.Id);
                    pCfg.Init(portParams.Format);
                    pc = new NetClientCreator((NetClient)pCfg);
                    break;
                case "udp":
                    // UDP needs parameters that implement IUdpParams, with a parseable address and
                    // numeric send and receive ports; otherwise pCfg stays null.
                    if (portParams is HubCmdParser.IUdpParams udpParams && 
                        System.Net.IPAddress.TryParse(udpParams.Address, out var ipAddress) && 
                        int.TryParse(udpParams.SendPort, out var sendPort) && 
                        int.TryParse(udpParams.ReceivePort, out var receivePort))
                    {
                        pCfg = new UdpConfig(ipAddress, sendPort, receivePort);
                        pc = GetPortCreator(portParams.Id);
                        pCfg.Name = pc.Name;
                        pCfg.UpdateUid(portParams.Id);
                        pCfg.Init(portParams.Format);
                        pc = new UdpConfigCreator((UdpConfig)pCfg);
                    }
                    break;
            }
            if (pCfg == null)
                return null;
            // The old creator is looked up again because pc now holds the replacement.
            var oldPc = GetPortCreator(portParams.Id);
            m_portList.Remove(oldPc);
            m_portList.Add(pc);
            return pc;
        }

        /// <summary>
        /// Init runs before Name is assigned. A UDP port starts bound to IPAddress.Any with ports
        /// 0. An unknown type sets sError to "Invalid Type" and returns null; a valid type is added
        /// with no check for a duplicate name.
        /// </summary>
        public PortCreator NewPort(string sName, string sType, string format, out string sError)
        {
            sError = "";
            PortConfig pCfg = null;
            PortCreator pc = null;
            switch (sType.ToLower())
            {
                case "serial":
                case "s":
                    pCfg = new SerialPortConfig(false);
                    pCfg.Init(format);
                    pc = new SerialPortCreator((SerialPortConfig)pCfg);
                    break;
                case "server":
                case "netserver":
                case "l":
                    pCfg = new NetServer(false, false);
                    pCfg.Init(format);
                    pc = new NetServerCreator((NetServer)pCfg);
                    break;
                case "client":
                case "netclient":
                case "c":
                    pCfg = new NetClient(false);
                    pCfg.Init(format);
                    pc = new NetClientCreator((NetClient)pCfg);
                    break;
                case "udp":
                    pCfg = new UdpConfig(System.Net.IPAddress.Any,0,0);
                    pCfg.Init(format);
                    pc = new UdpConfigCreator((UdpConfig)pCfg);
                    break;
                default:
                    sError = "Invalid Type";
                    break;
            }
            if (pCfg == null)
                return null;
            pCfg.Name = sName;
            m_portList.Add(pc);
            return pc;
        }

        /// <summary>
        /// Null when no port has the id.
        /// </summary>
        public PortConfig GetPortCfg(ushort uId)
        {
            return m_portList.Find(p => p.Uid == uId)?.GetConfig();
        }

        public PortCreator GetPortCreator(ushort uId)
        {
            return m_portList.Find(p => p.Uid == uId);
        }

        /// <summary>
        /// Only the port is removed; pipes that refer to it stay in m_pipeList, and
        /// ListPipesFromPort finds them.
        /// </summary>
        public PortCreator RemovePort(ushort nId)
        {
            PortCreator port = GetPortCreator(nId);
            if (port != null)
                m_portList.Remove(port);
            return port;
        }
        #endregion PortList

        #region PipeList


        /// <summary>
        /// The pipe is added without checking that its ports exist or that its name is unique.
        /// </summary>
        public PipeConfig NewPipe(string name, ushort inPort, ushort outPort, TelegramUid filter)
        {
            PipeConfig p = new PipeConfig(name, inPort, outPort, filter);
            m_pipeList.Add(p);
            return p;
        }

        public PipeConfig GetPipeCfg(ushort uId)
        {
            return m_pipeList.Find(p => p.Uid == uId);
        }

        /// <summary>
        /// Returns the removed pipe, or null when no pipe has the id.
        /// </summary>
        public PipeConfig RemovePipe(ushort nId)
        {
            PipeConfig pipe = GetPipeCfg(nId);
            if (pipe != null)
                m_pipeList.Remove(pipe);
            return pipe;
        }

        /// <summary>
        /// A pipe is listed once even when both of its ends are on this port; the result is a new
        /// array.
        /// </summary>
        public IEnumerable<ushort> ListPipesFromPort(ushort nPortId)
        {
            List<ushort> ppList = new List<ushort>();
            m_pipeList.ForEach(p =>
            {
                if (p.InPort == nPortId || p.OutPort == nPortId)
                    ppList.Add(p.Uid);
            });
            return ppList.ToArray();
        }
        #endregion PipeList

        // Singleton         
        private static Settings s_settings;
    }

    /// <summary>
    /// Builds UDP ports from a UdpConfig. Callers reach the same object through GetConfig, so edits
    /// made through it apply to the next CreatePort.
    /// </summary>
    internal class UdpConfigCreator : PortCreator
    {
        private readonly UdpConfig m_udp;
        public UdpConfigCreator(UdpConfig pc) : base(pc)
        {
            m_udp = pc;
        }

        /// <summary>
        /// The base class builds the port; a UdpStream over the config is then attached, and the
        /// formatter is created for that config and connection. InitPort runs last, after both are
        /// set.
        /// </summary>
        public override Port CreatePort()
        {
            var newPort = base.CreatePort();
            newPort.m_connection = new HubComms.UdpStream(m_udp);
            newPort.m_streamFormatter = HubConfigMain.CreateFormatter(m_udp, newPort.m_connection);
            newPort.InitPort();
            return newPort;
        }

        public override void SetConfig(Helpers.IXmlSave xs)
        {
            m_udp.SetConfig(xs);
        }

        public override PortConfig GetConfig()
        {
            return m_udp;
        }
    }
}
