using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.UISubseaINS;
using Shared.Tests;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("MainUI.Tests.MainFormTestsLast", "MainUI.Tests")]

namespace MainUI.Tests
{
    /// <summary>
    /// Unlike the shared HubFixture (free ports, its own links), the main window fixes the hub's
    /// internal servers at 127.0.0.1:4001-4004 (the splash probes 4001; the settings' management,
    /// monitor, command and alarm ports default to them) and makes its own links, so this fixture
    /// starts the hub on those ports and lets the window connect.
    /// The INS unit stand-in, the hub (_SN_SprintHub.exe under mono, own HOME, its internal
    /// servers on 127.0.0.1:4001-4004 as the main UI expects, its SPRINT port a client of the unit)
    /// and the main window, created with -useExistingHub on its own UI thread.
    /// </summary>
    public sealed class MainUiFixture : IDisposable
    {
        private string m_home;
        private Process m_unit;
        private Thread m_uiThread;
        private readonly System.Collections.Generic.List<string> m_unitLines = new System.Collections.Generic.List<string>();

        public Process Hub { get; private set; }
        public MainForm Form { get; private set; }

        /// <summary>
        /// The program keeps its links and event handlers in statics, so the test classes of this
        /// test host share one main window: a second one here would share them with the first.
        /// </summary>
        private static MainUiFixture s_open;

        public MainUiFixture()
        {
            if (s_open?.Form?.IsDisposed == false)
            {
                (m_home, m_unit, m_uiThread, m_unitLines, Hub, Form) = (s_open.m_home, s_open.m_unit, s_open.m_uiThread, s_open.m_unitLines, s_open.Hub, s_open.Form);
                return;
            }
            try
            {
                Setup();
            }
            catch
            {
                Close();
                throw;
            }
            s_open = this;
            // What the test classes leave open goes with the test host.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Close();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Close();
        }

        private void Setup()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            m_home = Path.Combine(Path.GetTempPath(), "MainUITests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_home);
            Environment.SetEnvironmentVariable("HOME", m_home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_home, ".config"));
            // The program runs as an exe; the test host has no entry assembly, which the program's
            // log writers read. Running an exe's Main once in this domain gives it one.
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, "InsUnit.exe"));

            int unitPort = HubFixture.FreePort();
            HubFixture.WriteHubXml(m_home, 4000,
                $"<NetClient UID=\"5\" Name=\"SPRINT\" Enabled=\"true\" IpAddress=\"127.0.0.1\" SocketId=\"{unitPort}\" Retry=\"true\">" +
                "<Format Format=\"LengthEncodedTelegram\" /></NetClient>");
            m_unit = HubFixture.StartMono(dir, "InsUnit.exe", $"--port {unitPort} --replies Data/unit_replies.txt --telegrams Data/unit_telegrams.txt --period 500", m_home);
            m_unit.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_unitLines) m_unitLines.Add(e.Data); };
            m_unit.BeginOutputReadLine();
            // The hub runs one copy per machine (its "HUB" mutex): a second copy exits at once, so
            // wait for another test's hub (on 4001-4004 too) to finish.
            var sw = Stopwatch.StartNew();
            while (true)
            {
                Hub = HubFixture.StartMono(dir, "_SN_SprintHub.exe", "", m_home);
                if (!Hub.WaitForExit(3000) || sw.ElapsedMilliseconds > 300000)
                    break;
                Thread.Sleep(2000);
            }
            Assert.False(Hub.HasExited, "another hub holds the HUB mutex");
            HubFixture.WaitForHubPorts(m_home, 4000);

            // The startup Run key that every Windows user has (the chart settings window opens it).
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Dispose();

            // The hub path setting: the test host is not the program's exe, beside which the hub is
            // looked for otherwise.
            Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(Ixmebex.RegistryEntries.SprintRegistryKey.HubPath, dir);

            var ready = new ManualResetEvent(false);
            Exception failure = null;
            m_uiThread = new Thread(() =>
            {
                try
                {
                    Form = new MainForm(true);
                    Form.Shown += (s, e) => ready.Set();
                    Application.Run(Form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    ready.Set();
                }
            });
            m_uiThread.SetApartmentState(ApartmentState.STA);
            m_uiThread.IsBackground = true;
            m_uiThread.Start();
            Assert.True(ready.WaitOne(90000), "main window did not open" + (Form == null ? " (still in its constructor)" : ""));
            Assert.Null(failure);
        }

        public string[] UnitLines
        {
            get { lock (m_unitLines) return m_unitLines.ToArray(); }
        }

        /// <summary>Runs on the main window's UI thread.</summary>
        public T Ui<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public T Field<T>(string name)
        {
            return Ui(() => (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form));
        }

        public void SetField(string name, object value)
        {
            Ui(() => { typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, value); return 0; });
        }

        public object Call(string method, params object[] args)
        {
            return Ui(() => typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args));
        }

        public string Home => m_home;

        /// <summary>The program's data folder (settings, resources, backups).</summary>
        public static string DataFolder => Ixmebex.HubComms.FileWriter.GetDataDirectory(true, false, "SPRINT");

        /// <summary>An open main window is left to the next test class; the main window tests, last, close it.</summary>
        public void Dispose()
        {
            if (Form == null || Form.IsDisposed)
                Close();
        }

        private void Close()
        {
            try
            {
                if (Form != null && !Form.IsDisposed)
                {
                    SetField("m_bForm1Close", true);
                    Form.BeginInvoke(new Action(Form.Close));
                }
                m_uiThread?.Join(10000);
            }
            catch (Exception)
            {
                // the window may already be gone
            }
            // The hub path setting pointed at the test folder; it is cleared again.
            Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(Ixmebex.RegistryEntries.SprintRegistryKey.HubPath, "");
            foreach (var p in new[] { Hub, m_unit })
            {
                try
                {
                    if (p != null && !p.HasExited)
                        p.Kill();
                }
                catch (Exception)
                {
                    // already exited
                }
            }
        }

        public static bool Wait(Func<bool> condition, int timeoutMs)
        {
            return HubFixture.Wait(condition, timeoutMs);
        }

    }

    /// <summary>
    /// The test classes share one main window (MainUiFixture); the main window tests end by
    /// closing it, so they run last.
    /// </summary>
    public class MainFormTestsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.EndsWith(".MainFormTests") ? 1 : 0);
        }
    }
}
