using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    /// <summary>
    /// Kinds of message the hub sends back on the management link, named by their root element.
    /// DoNoSends loads a configuration (e.g. from the UI's own settings file) without answering the
    /// hub.
    /// </summary>
    public enum ConfigurationMessages
    {
        Unknown,
        DoNoSends,
        Configuration,
        PortConfiguration,
        PipeConfiguration,
        PortStatus,
        DeletePipe,
        FileList,
        SerialList,
        ErrorString
    }

    /// <summary>
    /// The UI's copy of the hub configuration: the port and pipe lists as the hub last reported
    /// them, the selection shown on the feeds page, and the events the pages and ports listen to.
    /// One instance per process (GetConfig).
    /// </summary>
    public class HubConfigMain : IHubAccess
    {
        public delegate void UpdatePortStatus(HubPortReport ps);
        public delegate void UpdatePipeStatus(PipeConfig pc);
        public delegate void ConfigDelegate(IPortConfig pc, PipeDrawer pp);

        private static HubConfigMain s_config;
        private readonly object m_lock = new object();

        public List<PortConfig> m_portList = new List<PortConfig>();
        public List<PipeDrawer> m_pipeList = new List<PipeDrawer>();
        public HubReport m_report;
        public string m_sCfgFile = "";
        public bool m_bShowHubPorts;
        public int m_nViewerCount;
        public int m_nNewPipe = 1;
        public string[] m_saFiles = new string[0];
        public string[] m_saSerialPorts = new string[0];

        private string m_sLogPath = "";
        private string m_sLogSize = "";
        private string m_sLogPeriod = "";

        private ushort m_selectedPort;
        private ushort m_selectedPipe;

        protected HubConfigMain()
        {
            m_report = HubReport.GetReport();
            m_report.SubscribeToStat(ReportUpdated);
        }

        public static HubConfigMain GetConfig()
        {
            return s_config ?? (s_config = new HubConfigMain());
        }

        /// <summary>
        /// A hub configuration (InsHub) to send the hub instead of the one it reports; it is sent
        /// when the next configuration arrives from the hub.
        /// </summary>
        public string DefaultConfiguration { get; set; }

        /// <summary>
        /// True from sending DefaultConfiguration until the hub reports its configuration again.
        /// </summary>
        public bool IsResettingHub { get; private set; }

        public bool IsLoadPortConfigBusy()
        {
            return IsResettingHub;
        }

        #region Messages
        public static ConfigurationMessages ConvertMessageToConfigurationMessages(string sName)
        {
            switch (sName)
            {
                case "InsHub": return ConfigurationMessages.Configuration;
                case "PortConfiguration": return ConfigurationMessages.PortConfiguration;
                case "PipeConfiguration": return ConfigurationMessages.PipeConfiguration;
                case "PortStatus": return ConfigurationMessages.PortStatus;
                case "DeletePipe": return ConfigurationMessages.DeletePipe;
                case "FileList": return ConfigurationMessages.FileList;
                case "SerialList": return ConfigurationMessages.SerialList;
                case "ErrorString": return ConfigurationMessages.ErrorString;
            }
            return ConfigurationMessages.Unknown;
        }

        /// <summary>
        /// Applies one message from the hub (or a stored configuration) to the lists and tells the
        /// listeners.
        /// </summary>
        public void ProcessXml(IXmlLoad xl, ConfigurationMessages msg)
        {
            switch (msg)
            {
                case ConfigurationMessages.DoNoSends:
                case ConfigurationMessages.Configuration:
                    LoadConfiguration(xl);
                    if (msg == ConfigurationMessages.Configuration)
                        CheckDefaultConfiguration();
                    break;
                case ConfigurationMessages.PortConfiguration:
                    PortConfig pc = HubConfig.HubConfigMain.LoadPortConfig(xl);
                    if (pc != null)
                    {
                        lock (m_lock)
                        {
                            m_portList.RemoveAll(p => p.Uid == pc.Uid);
                            m_portList.Add(pc);
                        }
                        AddPortReport(pc.Uid);
                        FireConfigDelegate(pc, null);
                        FirePortList();
                    }
                    break;
                case ConfigurationMessages.PipeConfiguration:
                    if (xl.TryGetChild("Pipe", out IXmlLoad xlPipe))
                    {
                        var pd = new PipeDrawer(xlPipe);
                        lock (m_lock)
                        {
                            m_pipeList.RemoveAll(p => p.Uid == pd.Uid);
                            m_pipeList.Add(pd);
                        }
                        FireConfigDelegate(null, pd);
                        FirePipeStatus(pd);
                    }
                    break;
                case ConfigurationMessages.PortStatus:
                    m_report.ProcessPortStatus(xl);
                    break;
                case ConfigurationMessages.DeletePipe:
                    ushort nPipe = xl.Load("UID", (ushort)0);
                    lock (m_lock)
                    {
                        m_pipeList.RemoveAll(p => p.Uid == nPipe);
                    }
                    FireConfigDelegate(null, null);
                    break;
                case ConfigurationMessages.FileList:
                    m_saFiles = SplitList(xl.Load("Names", ""));
                    break;
                case ConfigurationMessages.SerialList:
                    m_saSerialPorts = SplitList(xl.Load("Com", ""));
                    break;
                case ConfigurationMessages.ErrorString:
                    Log("Hub: " + xl.Load("Error", ""));
                    break;
            }
        }

        private static string[] SplitList(string s)
        {
            return s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void LoadConfiguration(IXmlLoad xlRoot)
        {
            var ports = new List<PortConfig>();
            var pipes = new List<PipeDrawer>();
            if (xlRoot.TryGetChild("Hub", out IXmlLoad xlHub))
            {
                m_sLogPath = xlHub.Load("BaseLogPath", "");
                m_sLogSize = xlHub.Load("MaxLogSize", "");
                m_sLogPeriod = xlHub.Load("LogPeriod", "");
                m_sCfgFile = xlHub.Load("CfgFileName", "");
            }
            if (xlRoot.TryGetChild("Ports", out IXmlLoad xlPorts))
            {
                ports.AddRange(xlPorts.GetArray("NetServer").Select(x => (PortConfig)new NetServer(x)));
                ports.AddRange(xlPorts.GetArray("Serial").Select(x => (PortConfig)new SerialPortConfig(x)));
                ports.AddRange(xlPorts.GetArray("NetClient").Select(x => (PortConfig)new NetClient(x)));
                ports.AddRange(xlPorts.GetArray("Udp").Select(x => (PortConfig)new UdpConfig(x)));
            }
            if (xlRoot.TryGetChild("Routing", out IXmlLoad xlRouting))
            {
                pipes.AddRange(xlRouting.GetArray("Pipe").Select(x => new PipeDrawer(x)));
            }
            lock (m_lock)
            {
                m_portList = ports.OrderBy(p => p.Uid).ToList();
                m_pipeList = pipes;
            }
            m_nViewerCount = ports.Count(p => p.Name.StartsWith("_Mon"));
            m_nNewPipe = pipes.Count + 1;
            ports.ForEach(p => AddPortReport(p.Uid));

            FireConfigDelegate(null, null);
            FirePortList();
            FireNetServer(LodestarEvent, "_SprintCommands");
            FireNetServer(AlarmPortEvent, "_SprintAlarms");
            FireNetServer(MonitorEvent, "_HubMonitor");
        }

        private void CheckDefaultConfiguration()
        {
            IsResettingHub = false;
            if (string.IsNullOrEmpty(DefaultConfiguration))
                return;
            IManagementPort port = ManagementPort.GetPort();
            if (port == null)
                return;
            port.SendConfig(DefaultConfiguration);
            DefaultConfiguration = null;
            IsResettingHub = true;
        }

        private void AddPortReport(ushort nUid)
        {
            if (m_report.m_lsPorts == null)
                m_report.m_lsPorts = new LockingList<HubPortReport>();
            if (m_report.FindPort(nUid) == null)
                m_report.m_lsPorts.Add(new HubPortReport { m_id = nUid });
        }

        private void ReportUpdated()
        {
            m_report.m_lsPorts?.ForEach(FirePortStatus);
        }

        /// <summary>
        /// Writes the configuration in the hub's own layout (InsHub), e.g. into the UI's settings.
        /// </summary>
        public void Save(IXmlSave xs)
        {
            IXmlSave xsRoot = xs.GetChild("InsHub");
            IXmlSave xsHub = xsRoot.GetChild("Hub");
            xsHub.Save("BaseLogPath", m_sLogPath);
            xsHub.Save("MaxLogSize", m_sLogSize);
            xsHub.Save("LogPeriod", m_sLogPeriod);
            xsHub.Save("CfgFileName", m_sCfgFile);
            IXmlSave xsPorts = xsRoot.GetChild("Ports");
            IXmlSave xsRouting = xsRoot.GetChild("Routing");
            lock (m_lock)
            {
                m_portList.ForEach(p => p.SetConfig(xsPorts));
                m_pipeList.ForEach(p => p.SetConfig(xsRouting));
            }
        }
        #endregion

        #region Lookups
        public IPortConfig FindPortFromId(ushort nId)
        {
            lock (m_lock) return m_portList.Find(p => p.Uid == nId);
        }

        public IPortConfig FindPortFromName(string sName)
        {
            lock (m_lock) return m_portList.Find(p => p.Name == sName);
        }

        public PipeDrawer FindPipeFromId(ushort nId)
        {
            lock (m_lock) return m_pipeList.Find(p => p.Uid == nId);
        }

        public PipeDrawer FindPipeFromName(string sName)
        {
            lock (m_lock) return m_pipeList.Find(p => p.Name == sName);
        }

        public PipeDrawer FindPipeFromMessageType(ushort nMsgType)
        {
            lock (m_lock) return m_pipeList.Find(p => p.Filter != null && p.Filter.MsgType == nMsgType);
        }

        /// <summary>
        /// Pipes into the port (bInto) or out of it.
        /// </summary>
        public PipeDrawer[] GetPipesFromPort(ushort nPort, bool bInto)
        {
            lock (m_lock) return m_pipeList.Where(p => (bInto ? p.OutPort : p.InPort) == nPort).ToArray();
        }

        /// <summary>
        /// Number of ports the feeds page shows: hub-internal ('_') ones only with m_bShowHubPorts.
        /// </summary>
        public int GetNumPorts()
        {
            lock (m_lock) return m_portList.Count(p => p.Name[0] != '_' || m_bShowHubPorts);
        }

        public string GetLogPath()
        {
            return m_sLogPath;
        }

        /// <summary>
        /// The hub reports the named port as connected (a green light).
        /// </summary>
        public bool IsConnected(string sName)
        {
            IPortConfig pc = FindPortFromName(sName);
            HubPortReport pr = pc == null ? null : m_report.FindPort(pc.Uid);
            return pr != null && pr.GetConnImageIndex() >= HubPortReport.m_scGreenLight;
        }

        public static int FindIndexOfBaudRate(int nBaud)
        {
            return Array.IndexOf(PortSettings.Baudrates, nBaud);
        }

        public static void Log(string sMsg)
        {
            GenericPage.s_Report?.LogMsg(sMsg);
        }

        public static void ProgressDone(string sMsg)
        {
            Log(sMsg);
        }
        #endregion

        #region Selection
        public ushort SelectedPort
        {
            get { return m_selectedPort; }
            set
            {
                if (m_selectedPort == value) return;
                m_selectedPort = value;
                SelectedPortChanged?.Invoke();
            }
        }

        public ushort SelectedPipe
        {
            get { return m_selectedPipe; }
            set
            {
                if (m_selectedPipe == value) return;
                m_selectedPipe = value;
                SelectedPipeChanged?.Invoke();
            }
        }

        private event GenericPage.PropertyChangedHandler SelectedPortChanged;
        public void SubscribeToSelectedPortChanged(GenericPage.PropertyChangedHandler ev) { SelectedPortChanged += ev; }
        public void UnsubscribeToSelectedPortChanged(GenericPage.PropertyChangedHandler ev) { SelectedPortChanged -= ev; }

        private event GenericPage.PropertyChangedHandler SelectedPipeChanged;
        public void SubscribeToSelectedPipeChanged(GenericPage.PropertyChangedHandler ev) { SelectedPipeChanged += ev; }
        public void UnsubscribeToSelectedPipeChanged(GenericPage.PropertyChangedHandler ev) { SelectedPipeChanged -= ev; }
        #endregion

        #region Events
        private event UpdatePortStatus PortStatusEvent;
        public void SubscribePortStatus(UpdatePortStatus ev) { PortStatusEvent += ev; }
        public void UnsubscribePortStatus(UpdatePortStatus ev) { PortStatusEvent -= ev; }
        private void FirePortStatus(HubPortReport ps) { PortStatusEvent?.Invoke(ps); }

        private event UpdatePipeStatus PipeStatusEvent;
        public void SubscribePipeStatus(UpdatePipeStatus ev) { PipeStatusEvent += ev; }
        public void UnsubscribePipeStatus(UpdatePipeStatus ev) { PipeStatusEvent -= ev; }
        private void FirePipeStatus(PipeConfig pc) { PipeStatusEvent?.Invoke(pc); }

        private event ConfigDelegate ConfigEvent;
        public void SubscribeConfigDelegate(ConfigDelegate ev) { ConfigEvent += ev; }
        public void UnsubscribeConfigDelegate(ConfigDelegate ev) { ConfigEvent -= ev; }
        private void FireConfigDelegate(IPortConfig pc, PipeDrawer pp) { ConfigEvent?.Invoke(pc, pp); }

        private event Action PortListEvent;
        public void SubscribeToPortList(Action ev) { PortListEvent += ev; }
        private void FirePortList() { PortListEvent?.Invoke(); }

        private event Action ApplyPortConfigEvent;
        public void SubscribeToApplyPortConfig(Action ev) { ApplyPortConfigEvent += ev; }
        public void UnsubscribeToApplyPortConfig(Action ev) { ApplyPortConfigEvent -= ev; }
        public void FireApplyPortConfig() { ApplyPortConfigEvent?.Invoke(); }

        private event Action ApplyPipeConfigEvent;
        public void SubscribeToApplyPipeConfig(Action ev) { ApplyPipeConfigEvent += ev; }
        public void UnsubscribeToApplyPipeConfig(Action ev) { ApplyPipeConfigEvent -= ev; }
        public void FireApplyPipeConfig() { ApplyPipeConfigEvent?.Invoke(); }

        private event Action SaveConfigEvent;
        public void SubscribeToSaveConfig(Action ev) { SaveConfigEvent += ev; }
        public void FireSaveConfig() { SaveConfigEvent?.Invoke(); }

        /// <summary>
        /// The hub servers that the client ports connect to: _SprintCommands (Lodestar),
        /// _SprintAlarms (AlarmPort) and _HubMonitor (Monitor). Each configuration from the hub
        /// hands the current one to the subscribers.
        /// </summary>
        private event Action<NetServer> LodestarEvent;
        public void SubscribeToLodestar(Action<NetServer> ev) { LodestarEvent += ev; }
        public void UnsubscribeToLodestar(Action<NetServer> ev) { LodestarEvent -= ev; }

        private event Action<NetServer> AlarmPortEvent;
        public void SubscribeToAlarmPort(Action<NetServer> ev) { AlarmPortEvent += ev; }
        public void UnsubscribeToAlarmPort(Action<NetServer> ev) { AlarmPortEvent -= ev; }

        private event Action<NetServer> MonitorEvent;
        public void SubscribeToMonitor(Action<NetServer> ev) { MonitorEvent += ev; }
        public void UnsubscribeToMonitor(Action<NetServer> ev) { MonitorEvent -= ev; }

        private void FireNetServer(Action<NetServer> ev, string sName)
        {
            if (FindPortFromName(sName) is NetServer ns)
                ev?.Invoke(ns);
        }
        #endregion
    }
}
