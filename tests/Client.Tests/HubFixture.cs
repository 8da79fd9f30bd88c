using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Starts the hub (_SN_SprintHub.exe under mono, own HOME so it starts from an empty
    /// configuration) and the INS unit stand-in on loopback, connects a ManagementPort to the hub,
    /// and makes the hub's SPRINT port (a client, A5) connect to the unit.
    /// </summary>
    public sealed class HubFixture : IDisposable
    {
        private readonly Process m_hub;
        private readonly Process m_unit;
        private readonly List<string> m_unitLines = new List<string>();
        private readonly string m_home;

        public ManagementPort Manager { get; }
        public int UnitPort { get; }
        public ushort SprintUid { get; }

        public HubFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            m_home = Path.Combine(Path.GetTempPath(), "ClientTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_home);
            GenericPage.s_Report = new TestReport();

            UnitPort = FreePort();
            m_unit = Start(dir, "InsUnit.exe", $"--port {UnitPort} --replies Data/unit_replies.txt --telegrams Data/unit_telegrams.txt --period 200");
            m_unit.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_unitLines) m_unitLines.Add(e.Data); };
            m_unit.BeginOutputReadLine();
            m_hub = Start(dir, "_SN_SprintHub.exe", "");
            Assert.True(Wait(() => CanConnect(4001), 30000), "hub did not open 127.0.0.1:4001");

            Manager = new ManagementPort(new ManagementPortCfg());
            Assert.True(Wait(() => Manager.GetStatus() == ConnectionStatus.Connected, 10000), "management link did not connect");

            HubConfigMain cfg = HubConfigMain.GetConfig();
            Manager.NewPort(new NewPortCmdParams { m_sName = "SPRINT", m_sFormat = "A5", m_sType = "Client" }, null);
            Assert.True(Wait(() => cfg.FindPortFromName("SPRINT") != null, 10000), "SPRINT port not created");
            SprintUid = cfg.FindPortFromName("SPRINT").Uid;
            Manager.ConfigPort(new SocketCfg(SprintUid, UnitPort), null);
            Manager.ConnectPort(SprintUid, null);
            Assert.True(Wait(() => UnitLines.Any(l => l.StartsWith("client")), 15000), "SPRINT port did not reach the unit");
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

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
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
            return Process.Start(psi);
        }

        public void Dispose()
        {
            foreach (Process p in new[] { m_hub, m_unit })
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
            try { Directory.Delete(m_home, true); } catch (IOException) { }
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

    [CollectionDefinition("Hub")]
    public class HubCollection : ICollectionFixture<HubFixture>
    {
    }
}
