using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Xunit;

// Shared by the test projects that run the program against the hub (linked into each with
// <Compile Include="../Shared/HubFixture.cs" />).
namespace Shared.Tests
{
    /// <summary>
    /// Starts the hub (_SN_SprintHub.exe under mono, own HOME, internal servers on BasePort+1..+4)
    /// and the INS unit stand-in on loopback (replies of Data/unit_replies.txt if there is one,
    /// telegrams of Data/unit_telegrams.txt), connects the program's ManagementPort and SPRINT
    /// command link, and makes the hub's SPRINT port connect to the unit. The test assembly's name
    /// names its temporary home and event log source.
    /// </summary>
    public sealed class HubFixture : IDisposable
    {
        private Process m_hub;
        private Process m_unit;
        private readonly List<string> m_unitLines = new List<string>();
        private string m_home;

        public ManagementPort Manager { get; private set; }
        public int BasePort { get; private set; }
        public int UnitPort { get; private set; }
        public ushort SprintUid { get; private set; }

        public HubFixture()
        {
            try
            {
                Setup();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void Setup()
        {
            string dir = Path.GetDirectoryName(typeof(HubFixture).Assembly.Location);
            string name = typeof(HubFixture).Assembly.GetName().Name;
            m_home = Path.Combine(Path.GetTempPath(), name.Replace(".", "") + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_home);
            GenericPage.s_Report = new TestReport(Path.Combine(m_home, "ui.log"));
            Ixmebex.Helpers.WindowsEvent.Initialise(name);
            // The event log writer reads the entry assembly, which a test host lacks; running an
            // exe's Main once in this domain gives it one.
            if (System.Reflection.Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, "InsUnit.exe"));

            BasePort = FreePort();
            WriteHubXml(m_home, BasePort);
            UnitPort = FreePort();
            string replies = File.Exists(Path.Combine(dir, "Data", "unit_replies.txt")) ? "--replies Data/unit_replies.txt " : "";
            m_unit = StartMono(dir, "InsUnit.exe", $"--port {UnitPort} {replies}--telegrams Data/unit_telegrams.txt --period 300", m_home);
            m_unit.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_unitLines) m_unitLines.Add(e.Data); };
            m_unit.BeginOutputReadLine();
            m_hub = StartMono(dir, "_SN_SprintHub.exe", "", m_home);
            m_hub.OutputDataReceived += (s, e) => { if (e.Data != null) lock (this) File.AppendAllText(Path.Combine(m_home, "hub.out"), e.Data + "\n"); };
            m_hub.BeginOutputReadLine();
            WaitForHubPorts(m_home, BasePort);

            var managementCfg = new ManagementPortCfg();
            managementCfg.SetSocketId((uint)BasePort + 1);
            Manager = new ManagementPort(managementCfg);
            Assert.True(Wait(() => Manager.GetStatus() == ConnectionStatus.Connected, 10000), "management link did not connect");

            HubConfigMain cfg = HubConfigMain.GetConfig();
            Manager.NewPort(new NewPortCmdParams { m_sName = "SPRINT", m_sFormat = "A5", m_sType = "Client" }, null);
            Assert.True(Wait(() => cfg.FindPortFromName("SPRINT") != null, 10000), "SPRINT port not created");
            SprintUid = cfg.FindPortFromName("SPRINT").Uid;
            Manager.ConfigPort(new SocketCfg(SprintUid, UnitPort), null);
            Manager.ConnectPort(SprintUid, null);
            Assert.True(Wait(() => UnitLines.Any(l => l.StartsWith("client")), 15000), "SPRINT port did not reach the unit");

            // The program's CLI link to the unit (MainForm: LodestarPort.GetPort, GenericPage.s_Port).
            LodestarPort.m_portConfig = new LodestarPortCfg(IPAddress.Loopback, (uint)BasePort + 3);
            ILodestar port = LodestarPort.GetPort();
            port.Connect();
            Assert.True(Wait(() => port.GetStatus() == ConnectionStatus.Connected, 10000), "SPRINT command link did not connect");
            GenericPage.s_Port = port;
        }

        /// <summary>
        /// What the main UI's periodic comms check does: reconnects the management and SPRINT
        /// command links (a hub configuration load restarts the hub's ports).
        /// </summary>
        public void EnsureLinks()
        {
            ILodestar port = LodestarPort.GetPort();
            Assert.True(Wait(() =>
            {
                if (Manager.GetStatus() != ConnectionStatus.Connected && Manager.GetStatus() != ConnectionStatus.Open)
                    Manager.Connect();
                if (port.GetStatus() != ConnectionStatus.Connected && port.GetStatus() != ConnectionStatus.Open)
                    port.Connect();
                return Manager.GetStatus() == ConnectionStatus.Connected && port.GetStatus() == ConnectionStatus.Connected;
            }, 15000), "links to the hub did not come back");
            GenericPage.s_Port = port;
        }

        /// <summary>
        /// The hub's settings in its data folder under home: its internal servers on loopback,
        /// basePort+1 to basePort+4, then any further ports given.
        /// </summary>
        public static void WriteHubXml(string home, int basePort, string morePorts = "")
        {
            string dir = Path.Combine(home, "Ixmebex", "Hub");
            Directory.CreateDirectory(dir);
            string[] names = { "_Manager", "_HubMonitor", "_SprintCommands", "_SprintAlarms" };
            string ports = string.Concat(names.Select((n, i) =>
                $"<NetServer UID=\"{i + 1}\" Name=\"{n}\" Enabled=\"true\" IpAddress=\"127.0.0.1\" SocketId=\"{basePort + i + 1}\" MaxConnections=\"1\">" +
                "<Format Format=\"LengthEncodedTelegram\" /></NetServer>")) + morePorts;
            File.WriteAllText(Path.Combine(dir, "Hub.xml"), $"<InsHub><Ports>{ports}</Ports><Routing /></InsHub>");
        }

        /// <summary>
        /// The hub's log tells when it listens; a probe connection would take the only place on
        /// its servers.
        /// </summary>
        public static void WaitForHubPorts(string home, int basePort)
        {
            string log = Path.Combine(home, "Ixmebex", "Hub", "Logfiles");
            Assert.True(Wait(() => Directory.Exists(log) && Directory.GetFiles(log).Any(f =>
                ReadShared(f).Contains("Listening on 127.0.0.1:" + (basePort + 4))), 30000), "hub did not open its ports");
        }

        public AlarmPortCfg AlarmCfg()
        {
            var cfg = new AlarmPortCfg();
            cfg.SetSocketId((uint)BasePort + 4);
            return cfg;
        }

        public string Home
        {
            get { return m_home; }
        }

        public string[] UnitLines
        {
            get { lock (m_unitLines) return m_unitLines.ToArray(); }
        }

        public static bool Wait(Func<bool> condition, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// Waits while handling this thread's window messages (the forms under test live here).
        /// </summary>
        public static bool Pump(Func<bool> condition, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                if (condition())
                    return true;
                Thread.Sleep(20);
            }
            Application.DoEvents();
            return condition();
        }

        public static int FreePort()
        {
            while (true)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                if (port < 60000 && !Enumerable.Range(port + 1, 5).Any(CanConnect))
                    return port;
            }
        }

        private static string ReadShared(string file)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(fs))
                return r.ReadToEnd();
        }

        public static bool CanConnect(int port)
        {
            try
            {
                using (var c = new TcpClient())
                {
                    c.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static readonly object s_errLock = new object();

        /// <summary>Starts an exe of the test folder under mono with its own HOME; its errors go to home/exe.err.</summary>
        public static Process StartMono(string dir, string exe, string args, string home)
        {
            var psi = new ProcessStartInfo("mono", $"\"{Path.Combine(dir, exe)}\" {args}")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process p = Process.Start(psi);
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (s_errLock) File.AppendAllText(Path.Combine(home, exe + ".err"), e.Data + "\n"); };
            p.BeginErrorReadLine();
            return p;
        }

        public void Dispose()
        {
            foreach (Process p in new[] { m_hub, m_unit }.Where(p => p != null))
            {
                try
                {
                    if (!p.HasExited)
                        p.Kill();
                    p.WaitForExit(5000);
                }
                catch (InvalidOperationException)
                {
                }
            }
            try
            {
                if (m_home != null)
                    Directory.Delete(m_home, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// CFPT fields for a network port: address 127.0.0.1 and the given socket.
    /// </summary>
    public class SocketCfg : CfgParamsBase
    {
        private readonly int m_nSocket;

        public SocketCfg(ushort nId, int nSocket) : base(nId)
        {
            m_nSocket = nSocket;
        }

        protected override string GetFields()
        {
            return "IP127.0.0.1,SK" + m_nSocket;
        }
    }

    public class TestReport : IErrorReport
    {
        private readonly string m_file;
        public TestReport(string file) { m_file = file; }
        public void LogMsg(string sMsg)
        {
            // Tests that run after the fixture has gone (and its folder with it) log nowhere.
            lock (this)
                if (Directory.Exists(Path.GetDirectoryName(m_file)))
                    File.AppendAllText(m_file, sMsg + "\n");
        }
        public void Report(byte[] bMsg) { }
        public void SendAlarm(Telegram tg) { }
    }

    [CollectionDefinition("Hub")]
    public class HubCollection : ICollectionFixture<HubFixture>
    {
    }
}
