using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.PageInterfaces;

namespace Ixmebex.LsCommsPage
{
    /// <summary>
    /// One aiding message the unit reads on an input port ("IN &lt;port&gt; MSG + &lt;msg&gt; RP
    /// &lt;lever&gt;"). A network input carries its protocol ("net tcp"), and m_port is then the
    /// socket.
    /// </summary>
    public class AidingMsg
    {
        public readonly int m_port;
        public readonly string m_sNet;
        public readonly string m_sMsg;
        public readonly byte m_nLever;

        public AidingMsg(int nPort, string sNet, string sMsg, byte nLever)
        {
            m_port = nPort;
            m_sNet = sNet ?? "";
            m_sMsg = sMsg;
            m_nLever = nLever;
        }

        /// <summary>
        /// The port as the CLI names it: "2" for a serial port, "6000 net tcp" for a socket.
        /// </summary>
        public string GetPort()
        {
            return m_sNet.Length == 0 ? m_port.ToString() : $"{m_port} {m_sNet}";
        }

        public override string ToString()
        {
            return $"in {GetPort()} msg + {m_sMsg} rp {m_nLever}";
        }
    }

    /// <summary>
    /// Line settings of a serial port as the unit reports them ("OP n SER baud data parity stop").
    /// </summary>
    public class SerialSettings
    {
        public int BaudRate = 9600;
        public string DataBits = "8";
        public string Parity = "N";
        public string StopBits = "1";
    }

    /// <summary>
    /// A trigger input ("TRIG n ACTIVE 0|1"): m_active is the active edge, 0 or 1.
    /// </summary>
    public class TrigCfg
    {
        public readonly int m_nId;
        public int m_active;

        public TrigCfg(int nId)
        {
            m_nId = nId;
        }
    }

    /// <summary>
    /// The unit's serial ports (names in m_lsPortList, settings in m_commList, by port number),
    /// its trigger inputs (m_trigList, trigger n at n - 1) and the aiding messages read on the
    /// serial ports. The lists are filled from the unit's replies to "op", "in" and "trig".
    /// </summary>
    public class CommCfg : GenericCfg
    {
        public static string m_configListId = "CommPorts";
        public static readonly List<string> m_lsPortList = new List<string>();
        public static readonly List<CommCfg> m_commList = new List<CommCfg>();
        public static readonly List<TrigCfg> m_trigList = new List<TrigCfg>();
        private static readonly List<AidingMsg> s_aiding = new List<AidingMsg>();
        private static readonly string[] s_defaultPorts = { "C1", "T1", "T2", "T3", "T4" };
        private static readonly string[] s_parity = { "N", "O", "E" };
        private static readonly string[] s_dataBits = { "7", "8" };
        private static readonly string[] s_protocols = { "RS232", "RS422", "RS485" };
        private static CommCfg s_parser;

        public readonly int m_nId;
        public readonly SerialSettings m_serialSettings = new SerialSettings();
        public string Protocol = "";

        private CommCfg(int nId)
        {
            m_nId = nId;
        }

        public int GetParityId() => Array.IndexOf(s_parity, m_serialSettings.Parity.ToUpper().Substring(0, 1));
        public int GetDataId() => Array.IndexOf(s_dataBits, m_serialSettings.DataBits);
        public int GetProtocolId() => Array.IndexOf(s_protocols, Protocol.ToUpper());

        /// <summary>
        /// Fills the lists with the default ports and triggers when none were loaded, and starts
        /// parsing the unit's replies.
        /// </summary>
        public static void CheckInitialisation()
        {
            if (m_lsPortList.Count == 0)
                SetPorts(s_defaultPorts);
            while (m_trigList.Count < 4)
                m_trigList.Add(new TrigCfg(m_trigList.Count + 1));
            if (s_parser == null)
            {
                s_parser = new CommCfg(-1);
                s_parser.Initialise();
            }
        }

        public static void LoadConfig(IXmlLoad xl)
        {
            string[] names = xl.GetArray("Port").Select(p => p.Load("Name", "")).Where(s => s.Length > 0).ToArray();
            if (names.Length > 0)
                SetPorts(names);
        }

        public static void SetConfigList(IXmlSave xs)
        {
            xs = xs.GetChild(m_configListId);
            foreach (string s in m_lsPortList)
                xs.GetChild("Port").Save("Name", s);
        }

        private static void SetPorts(IEnumerable<string> names)
        {
            m_lsPortList.Clear();
            m_lsPortList.AddRange(names);
            m_commList.Clear();
            m_commList.AddRange(m_lsPortList.Select((s, i) => new CommCfg(i)));
        }

        /// <summary>
        /// Aiding messages on serial ports that carry one of the messages at this lever arm.
        /// </summary>
        public static List<AidingMsg> GetMultipleAiding(string[] saMsg, byte nLever)
        {
            return FindAiding(s_aiding, saMsg, nLever);
        }

        public static List<AidingMsg> GetAidingOnPort(int nPort)
        {
            lock (s_aiding) return s_aiding.Where(a => a.m_port == nPort).ToList();
        }

        public static void RemoveAiding(AidingMsg am)
        {
            lock (s_aiding) s_aiding.Remove(am);
        }

        internal static List<AidingMsg> FindAiding(List<AidingMsg> list, string[] saMsg, byte nLever)
        {
            lock (list)
                return list.Where(a => a.m_nLever == nLever &&
                                       saMsg.Any(m => string.Equals(m, a.m_sMsg, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        internal static void AddAiding(List<AidingMsg> list, AidingMsg am)
        {
            lock (list)
            {
                list.RemoveAll(a => a.m_port == am.m_port && a.m_sNet == am.m_sNet &&
                                    string.Equals(a.m_sMsg, am.m_sMsg, StringComparison.OrdinalIgnoreCase));
                list.Add(am);
            }
        }

        protected override void InitCommandResponses()
        {
            m_cmdResponseList.AddRange(new[] { "op", "in", "trig" });

            var cs = new CommandSet(@"^IN (?<Port>[0-9]+) MSG [+]?[ ]*(?<Msg>[A-Z0-9_]+)[ ]+RP[ ]*(?<Lever>[0-9]+)", "Input message");
            cs.m_lsParams.Add(new ParseCfgParam("Port"));
            cs.m_lsParams.Add(new ParseCfgParam("Msg"));
            cs.m_lsParams.Add(new ParseCfgParam("Lever"));
            m_lsRegEx.Add(cs);

            cs = new CommandSet(@"^OP (?<PortNo>[0-9]+) SER (?<Baud>[0-9]+) (?<Data>[78]) (?<Parity>[NOE]) (?<Stop>[12])([ ]+(?<Protocol>RS[0-9]+))?", "Serial port settings");
            cs.m_lsParams.Add(new ParseCfgParam("PortNo"));
            cs.m_lsParams.Add(new ParseCfgParam("Baud"));
            cs.m_lsParams.Add(new ParseCfgParam("Data"));
            cs.m_lsParams.Add(new ParseCfgParam("Parity"));
            cs.m_lsParams.Add(new ParseCfgParam("Stop"));
            cs.m_lsParams.Add(new ParseCfgParam("Protocol"));
            m_lsRegEx.Add(cs);

            cs = new CommandSet(@"^TRIG (?<Trig>[1-4]) ACTIVE (?<Active>[01])", "Trigger input");
            cs.m_lsParams.Add(new ParseCfgParam("Trig"));
            cs.m_lsParams.Add(new ParseCfgParam("Active"));
            m_lsRegEx.Add(cs);
        }

        protected override void ProcessCmd(CommandSet cmd)
        {
            string sPort = cmd.FindParam("Port");
            if (!string.IsNullOrEmpty(sPort))
            {
                AddAiding(s_aiding, new AidingMsg(int.Parse(sPort), "", cmd.FindParam("Msg"), byte.Parse(cmd.FindParam("Lever"))));
                return;
            }
            string sPortNo = cmd.FindParam("PortNo");
            if (!string.IsNullOrEmpty(sPortNo))
            {
                int n = int.Parse(sPortNo);
                if (n >= m_commList.Count)
                    return;
                CommCfg c = m_commList[n];
                c.m_serialSettings.BaudRate = int.Parse(cmd.FindParam("Baud"));
                c.m_serialSettings.DataBits = cmd.FindParam("Data");
                c.m_serialSettings.Parity = cmd.FindParam("Parity");
                c.m_serialSettings.StopBits = cmd.FindParam("Stop");
                c.Protocol = cmd.FindParam("Protocol") ?? "";
                return;
            }
            string sTrig = cmd.FindParam("Trig");
            if (!string.IsNullOrEmpty(sTrig))
            {
                int n = int.Parse(sTrig);
                while (m_trigList.Count < n)
                    m_trigList.Add(new TrigCfg(m_trigList.Count + 1));
                m_trigList[n - 1].m_active = int.Parse(cmd.FindParam("Active"));
            }
        }
    }

    /// <summary>
    /// A network input of the unit ("IN &lt;socket&gt; NET TCP|UDP ...").
    /// </summary>
    public class NetPortCfg
    {
        public readonly int m_nSocket;
        public readonly string m_sNet;

        public NetPortCfg(int nSocket, string sNet)
        {
            m_nSocket = nSocket;
            m_sNet = sNet;
        }
    }

    /// <summary>
    /// The unit's network inputs and the aiding messages read on them, from its replies to "in".
    /// </summary>
    public class NetParser : GenericCfg
    {
        private static NetParser s_config;
        public readonly List<NetPortCfg> m_ports = new List<NetPortCfg>();
        private readonly List<AidingMsg> m_aiding = new List<AidingMsg>();

        public static NetParser GetCfg()
        {
            if (s_config == null)
            {
                s_config = new NetParser();
                s_config.Initialise();
            }
            return s_config;
        }

        public List<AidingMsg> GetMultipleAiding(string[] saMsg, byte nLever)
        {
            return CommCfg.FindAiding(m_aiding, saMsg, nLever);
        }

        public List<AidingMsg> GetAidingOnPort(int nPort)
        {
            lock (m_aiding) return m_aiding.Where(a => a.m_port == nPort).ToList();
        }

        public void RemoveAiding(AidingMsg am)
        {
            lock (m_aiding) m_aiding.Remove(am);
        }

        /// <summary>
        /// Forgets the network inputs and their messages, then asks the unit for its inputs again.
        /// </summary>
        public void ClearPorts(ILodestar port)
        {
            lock (m_ports) m_ports.Clear();
            lock (m_aiding) m_aiding.Clear();
            port?.SendCmd("in", false);
        }

        protected override void InitCommandResponses()
        {
            m_cmdResponseList.Add("in");
            var cs = new CommandSet(@"^IN (?<Socket>[0-9]+) NET (?<Proto>TCP|UDP)([ ]+MSG [+]?[ ]*(?<Msg>[A-Z0-9_]+)[ ]+RP[ ]*(?<Lever>[0-9]+))?", "Network input");
            cs.m_lsParams.Add(new ParseCfgParam("Socket"));
            cs.m_lsParams.Add(new ParseCfgParam("Proto"));
            cs.m_lsParams.Add(new ParseCfgParam("Msg"));
            cs.m_lsParams.Add(new ParseCfgParam("Lever"));
            m_lsRegEx.Add(cs);
        }

        protected override void ProcessCmd(CommandSet cmd)
        {
            int nSocket = int.Parse(cmd.FindParam("Socket"));
            string sNet = "net " + cmd.FindParam("Proto").ToLower();
            lock (m_ports)
            {
                if (!m_ports.Any(p => p.m_nSocket == nSocket))
                    m_ports.Add(new NetPortCfg(nSocket, sNet));
            }
            string sMsg = cmd.FindParam("Msg");
            if (!string.IsNullOrEmpty(sMsg))
                CommCfg.AddAiding(m_aiding, new AidingMsg(nSocket, sNet, sMsg, byte.Parse(cmd.FindParam("Lever"))));
        }
    }
}
