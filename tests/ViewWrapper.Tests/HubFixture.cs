using System;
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
using Ixmebex.PageInterfaces;
using Xunit;

namespace ViewWrapper.Tests
{
    /// <summary>
    /// Starts the hub (_SN_SprintHub.exe under mono, own HOME) and the INS unit stand-in on
    /// loopback, connects a ManagementPort to the hub and makes the hub's SPRINT port (a client,
    /// A5) connect to the unit, which sends the telegrams of Data/unit_telegrams.txt.
    /// </summary>
    public sealed class HubFixture : IDisposable
    {
        private Process m_hub;
        private Process m_unit;
        private string m_home;
        private readonly System.Collections.Generic.List<string> m_errors = new System.Collections.Generic.List<string>();

        public ManagementPort Manager { get; private set; }
        public int BasePort { get; private set; }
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
            string dir = Tests.Dir;
            m_home = Path.Combine(Path.GetTempPath(), "ViewWrapperTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_home);
            Tests.Init();

            BasePort = FreePort();
            WriteHubXml();
            int unitPort = FreePort();
            m_unit = Start(dir, "InsUnit.exe", $"--port {unitPort} --telegrams Data/unit_telegrams.txt --period 200");
            m_hub = Start(dir, "_SN_SprintHub.exe", "");
            string log = Path.Combine(m_home, "Ixmebex", "Hub", "Logfiles");
            Assert.True(Wait(() => Directory.Exists(log) && Directory.GetFiles(log).Any(f =>
                ReadShared(f).Contains("Listening on 127.0.0.1:" + (BasePort + 4))), 30000), "hub did not open its ports: " + string.Join("|", Directory.GetFiles(m_home, "*", SearchOption.AllDirectories)) + (Directory.Exists(log) ? string.Concat(Directory.GetFiles(log).Select(ReadShared)) : "") + (m_hub.HasExited ? " exit " + m_hub.ExitCode : "") + string.Join("\n", m_errors));

            var managementCfg = new ManagementPortCfg();
            managementCfg.SetSocketId((uint)BasePort + 1);
            Manager = new ManagementPort(managementCfg);
            Assert.True(Wait(() => Manager.GetStatus() == ConnectionStatus.Connected, 10000), "management link did not connect");

            HubConfigMain cfg = HubConfigMain.GetConfig();
            Manager.NewPort(new NewPortCmdParams { m_sName = "SPRINT", m_sFormat = "A5", m_sType = "Client" }, null);
            Assert.True(Wait(() => cfg.FindPortFromName("SPRINT") != null, 10000), "SPRINT port not created");
            SprintUid = cfg.FindPortFromName("SPRINT").Uid;
            Manager.ConfigPort(new SocketCfg(SprintUid, unitPort), null);
            Manager.ConnectPort(SprintUid, null);
        }

        private void WriteHubXml()
        {
            string dir = Path.Combine(m_home, "Ixmebex", "Hub");
            Directory.CreateDirectory(dir);
            string[] names = { "_Manager", "_HubMonitor", "_SprintCommands", "_SprintAlarms" };
            string ports = string.Concat(names.Select((n, i) =>
                $"<NetServer UID=\"{i + 1}\" Name=\"{n}\" Enabled=\"true\" IpAddress=\"127.0.0.1\" SocketId=\"{BasePort + i + 1}\" MaxConnections=\"1\">" +
                "<Format Format=\"LengthEncodedTelegram\" /></NetServer>"));
            File.WriteAllText(Path.Combine(dir, "Hub.xml"), $"<InsHub><Ports>{ports}</Ports><Routing /></InsHub>");
        }

        /// <summary>
        /// Waits for the condition while the UI thread goes on handling its messages (the view
        /// marshals the hub's callbacks onto it).
        /// </summary>
        public static bool Wait(Func<bool> condition, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>
        /// A loopback port with the five after it free too.
        /// </summary>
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

        private static string ReadShared(string file)
        {
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var r = new StreamReader(fs))
                return r.ReadToEnd();
        }

        private Process Start(string dir, string exe, string args)
        {
            var psi = new ProcessStartInfo("mono", $"\"{Path.Combine(dir, exe)}\" {args}")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = m_home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(m_home, ".config");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process p = Process.Start(psi);
            // Both pipes are drained so a chatty process never blocks on a full pipe.
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_errors) m_errors.Add(e.Data); };
            p.BeginOutputReadLine();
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
            try { if (m_home != null) Directory.Delete(m_home, true); } catch (IOException) { }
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
        public void LogMsg(string sMsg) { }
        public void Report(byte[] bMsg) { }
        public void SendAlarm(Telegram tg) { }
    }
}
