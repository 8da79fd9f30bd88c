/*
 * Exercises the program's configuration, file, statistics and alert windows, each with a known
 * expected result. The `Hub` tests share one HubFixture, which runs a hub process and an InsUnit
 * process and connects the program's management and command links. Each such test opens a form on
 * the test thread and calls HubFixture.Pump, which handles window messages until the unit's
 * replies show in the controls. It then edits rows found by the `tb`/`lbl` + label-without-spaces
 * naming, clicks buttons, and matches the `cmd: ` lines the unit process printed. The file tests
 * use temporary files and registry values, and the statistics tests feed parsers directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.LicenseInfo;
using Ixmebex.LsCommsPage;
using Ixmebex.MessageParser;
using Ixmebex.ModuleConfigForms;
using Ixmebex.PageInterfaces;
using Ixmebex.TimePage;
using Shared.Tests;
using Xunit;

namespace ModuleForms.Tests
{
    /// <summary>
    /// The unit configuration windows against the hub and the INS unit stand-in: each window asks
    /// the unit for its values through the SPRINT command link, shows the replies as the parsers
    /// store them, and sends the changed settings as CLI commands.
    /// </summary>
    [Collection("Hub")]
    public class ConfigurationWindowTests
    {
        /// <summary>
        /// One HubFixture instance serves every test class in the "Hub" collection, so the unit's
        /// printed lines and the hub's ports carry over from test to test; tests count or match
        /// lines rather than assume an empty log.
        /// </summary>
        private readonly HubFixture m_hub;

        /// <summary>
        /// xUnit builds a new test-class instance for every test, so this static flag is what
        /// limits LoadProgramSettings to one run per process.
        /// </summary>
        private static bool s_settingsLoaded;

        public ConfigurationWindowTests(HubFixture hub)
        {
            m_hub = hub;
            // The flag is set before the call, so a LoadProgramSettings that throws is not retried
            // by later tests in the same run.
            if (!s_settingsLoaded)
            {
                s_settingsLoaded = true;
                LoadProgramSettings();
            }
        }

        /// <summary>
        /// The program loads its settings (069 Settings.GetSettings: ports, lever arms, comms)
        /// before it opens the CLI link. The settings file is made afresh, as on a first start
        /// (a file of an earlier run holds that run's hub ports), and its links, which default to
        /// the main UI's fixed hub ports, are pointed at this hub (the command link keeps its
        /// connection), the telegram link at a free port.
        /// </summary>
        private void LoadProgramSettings()
        {
            // These variables are set in the test process itself, so the program's settings and
            // config files are written under the fixture's temporary home, which Dispose deletes.
            Environment.SetEnvironmentVariable("HOME", m_hub.Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_hub.Home, ".config"));
            Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(Ixmebex.RegistryEntries.SprintRegistryKey.LastConfigFilePathUi, "");
            // The settings type is reached by reflection on the assembly that holds
            // SprintTelegrams; the null-conditional calls make this a silent no-op if the type or
            // its non-public static GetSettings is not found.
            typeof(SprintTelegrams).Assembly.GetType("Ixmebex.UISubseaINS.Settings")
                ?.GetMethod("GetSettings", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                ?.Invoke(null, null);
            var settings = Ixmebex.InsConsole.Settings.GetSettings();
            // The order here must match WriteHubXml's server order (_Manager, _HubMonitor,
            // _SprintCommands, _SprintAlarms). For example, with BasePort 40000 the management
            // link gets 40001, monitor 40002, LS 40003 and AL 40004. The fixture's command link
            // also uses BasePort+3.
            var links = new[] { settings.m_managementPort, settings.m_monitorPort, settings.m_lsPort, settings.m_alPort };
            for (int i = 0; i < links.Length; i++)
                ((Ixmebex.HubComms.INetClient)links[i]).SetSocketId((uint)(m_hub.BasePort + i + 1));
            ((Ixmebex.HubComms.INetClient)((Ixmebex.UISubseaINS.IConfiguration)settings).Telegram).SetSocketId((uint)HubFixture.FreePort());
            // These run only after the links have been re-pointed, so any set-up they do sees this
            // run's settings.
            LeverArmCfg.CheckInitialisation();
            CommCfg.CheckInitialisation();
            // Waits up to 15 s for both the management and command links to be connected again,
            // reconnecting each one that is neither connected nor open, then stores the command
            // link back in GenericPage.s_Port.
            m_hub.EnsureLinks();
        }

        /// <summary>
        /// This is the command link the fixture placed in GenericPage.s_Port. The windows use it,
        /// and the tests use it to send raw commands such as `in` or `op`.
        /// </summary>
        private ILodestar Port => GenericPage.s_Port;

        /// <summary>
        /// The unit process prints each command it receives as `cmd: ` plus the command, and the
        /// fixture collects those lines. The match is on the whole line and is case-sensitive, so
        /// the command text must be exact. Pumping lets the forms keep sending while the test
        /// waits.
        /// </summary>
        private bool UnitGot(string command, int timeoutMs = 10000)
        {
            return HubFixture.Pump(() => m_hub.UnitLines.Contains("cmd: " + command), timeoutMs);
        }

        /// <summary>
        /// Searches the whole control tree. Single throws if no control or more than one control
        /// has the name, so a renamed or duplicated control fails the test at once.
        /// </summary>
        internal static Control Find(Control form, string name) => form.Controls.Find(name, true).Single();

        /// <summary>
        /// The cast throws if the named control is not a Button.
        /// </summary>
        internal static void Click(Control form, string button) => ((Button)Find(form, button)).PerformClick();

        /// <summary>What a row shows as the unit's value: an info row's label, or the cell beside a row's edit box.</summary>
        private static string Shown(Control form, string label)
        {
            // For example, "Lever Arm" becomes "LeverArm", so the info label `lblLeverArm` is
            // tried first and then the edit box `tbLeverArm`.
            string key = label.Replace(" ", "");
            // SingleOrDefault gives null when the row has no info label. It still throws if two
            // labels share the name.
            Control info = form.Controls.Find("lbl" + key, true).SingleOrDefault();
            if (info != null)
                return info.Text;
            Control edit = Find(form, "tb" + key);
            // The edit box must sit directly in a TableLayoutPanel, or this cast throws. Column 1
            // of the box's row holds the value the unit reported.
            var table = (TableLayoutPanel)edit.Parent;
            return table.GetControlFromPosition(1, table.GetRow(edit)).Text;
        }

        /// <summary>
        /// Setting Text raises the box's TextChanged as typing would, but no key events.
        /// </summary>
        private static void Edit(Control form, string label, string value) => Find(form, "tb" + label.Replace(" ", "")).Text = value;

        [Fact]
        public void AidingWindow_ShowsUnitSettingsAndSendsChanges()
        {
            // GetStaticForm returns a shared instance, so the test ends by closing it and checking
            // that it is hidden rather than disposing it.
            FmUSBL form = FmUSBL.GetStaticForm();
            form.Show();
            // The first wait is the longest because it also covers the queries the form sends when
            // shown. The failure message repeats the shown text to make a mismatch readable.
            Assert.True(HubFixture.Pump(() => Shown(form, "Lever Arm") == "1.5 -2 3 IMU", 15000), "lever arm not shown: " + Shown(form, "Lever Arm"));
            Assert.True(HubFixture.Pump(() => Shown(form, "Transponder Filter") == "1 7", 5000));
            Assert.True(HubFixture.Pump(() => Shown(form, "Acoustic Scale") == "1.2", 5000), "acoustic scale not shown: " + Shown(form, "Acoustic Scale"));

            // Only the lever-arm row changes. The expected command is `susbl la` followed by the
            // box text verbatim.
            Edit(form, "Lever Arm", "0.5 0 1 IMU");
            Click(form, "btnApply");
            Assert.True(UnitGot("susbl la 0.5 0 1 IMU"), "change not sent");
            // Unchanged rows send nothing.
            Assert.DoesNotContain(m_hub.UnitLines, l => l.StartsWith("cmd: susbl tpdr "));
            form.Close();
            Assert.False(form.Visible);
        }

        [Fact]
        public void InsWindow_EnablesAndDropsAidingSources()
        {
            // The tracker works over the shared command link, and the INS form is given it to
            // record which aiding sources the unit still reports as missing.
            var aiding = new KeepTrackOfAiding(Port);
            using (var form = new INS(true, aiding))
            {
                form.Show();
                // A local helper that maps an aiding key to its `cb` + key checkbox.
                CheckBox Aid(string key) => (CheckBox)Find(form, "cb" + key);
                // Both GPS and Depth must become checked once the unit's INS USE reply is parsed;
                // USBL must still be unchecked.
                Assert.True(HubFixture.Pump(() => Aid("GPS").Checked && Aid("Depth").Checked, 15000), "INS USE not shown");
                Assert.False(Aid("USBL").Checked);

                // One box is ticked and one cleared, so Apply must send one `+` and one `-` INS
                // USE command. The USBL box is sent under the name SUSBL.
                Aid("USBL").Checked = true;
                Aid("GPS").Checked = false;
                Click(form, "btnApply");
                Assert.True(UnitGot("INS USE + SUSBL"), "USBL not enabled");
                Assert.True(UnitGot("INS USE - GPS"), "GPS not dropped");
                // The unit still reports USBL missing, so it stays tracked and is asked for again.
                var pending = (System.Collections.Generic.List<string>)typeof(KeepTrackOfAiding)
                    .GetField("m_pending", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(aiding);
                Assert.Contains("SUSBL", pending);
                // ZUPT needs the user's confirmation first, so the tracker leaves it to the caller.
                Assert.False(aiding.SetAiding("ZeroVelocityUpdate"));
                form.Close();
            }
        }

        [Fact]
        public void UnitWindow_ShowsUnitDetailsAndSavesToFlash()
        {
            // The Lodestar form takes the port by ref, so a local copy is passed rather than the
            // property.
            ILodestar port = Port;
            // The unit reported another lever arm before; the reply to the window's query comes after it opened.
            Ixmebex.LeverArmsPage.Parser.GetCfg().ParseMsg("IMU LA 0 0 0");
            using (var form = new Lodestar(ref port))
            {
                form.Show();
                // Focusing the first box checks that a focused but unedited box still takes the
                // unit's value.
                var first = form.Controls.Find("tbIMULeverArm", true).Single();
                first.Focus();
                // A box the user has not edited follows the unit's value, focused or not.
                Assert.True(HubFixture.Pump(() => first.Text == "0.25 -0.5 1.75", 15000), "first box shows " + first.Text);
                Assert.True(HubFixture.Pump(() => Shown(form, "Firmware") == "1.2.3.4", 15000), "firmware not shown");
                // Only Auto Shutdown is edited. The lever-arm and `imu ma` rows, filled from the
                // unit, must send nothing on Apply.
                Edit(form, "Auto Shutdown", "1 60");
                Click(form, "btnApply");
                Assert.True(UnitGot("sys autoshutdown 1 60"));
                Assert.DoesNotContain(m_hub.UnitLines, l => l.StartsWith("cmd: imu la ") || l.StartsWith("cmd: imu ma "));
                // Saving to flash is its own button and command, separate from Apply.
                Click(form, "btnSaveFlash");
                Assert.True(UnitGot("sys save flash"));
                form.Close();
            }
        }

        [Fact]
        public void PortsWindow_ShowsSerialSettingsAndDvlIsKeptToOneSerialPort()
        {
            // A shared static form; row "Port 1 T1" maps to the `op 1 ser` command with the box
            // text appended.
            var form = LS_Output.GetStaticForm();
            form.Show();
            Assert.True(HubFixture.Pump(() => Shown(form, "Port 1 T1") == "9600 8 N 1", 15000), "port settings not shown");
            Edit(form, "Port 1 T1", "19200 8 N 1");
            Click(form, "btnApply");
            Assert.True(UnitGot("op 1 ser 19200 8 N 1"));
            form.Close();

            // Counting `cmd: in` lines first lets the wait detect a new query, not one an earlier
            // test sent.
            int asked = m_hub.UnitLines.Count(l => l == "cmd: in");
            Port.SendCmd("in", false);
            Assert.True(HubFixture.Pump(() => m_hub.UnitLines.Count(l => l == "cmd: in") > asked, 10000));
            // The unit's input reply must list two DVL message routes before the limit is applied.
            Assert.True(HubFixture.Pump(() => CommCfg.GetMultipleAiding(DVL.DvlMessages, 0).Count == 2, 10000), "inputs not read");
            // A condition that is never true turns Pump into a plain 500 ms wait while handling
            // messages, letting the rest of the reply be processed.
            HubFixture.Pump(() => false, 500);
            // LimitDvlOnSerial must drop the second route with `in 2 msg - PD0`, leaving one route
            // in the comms table.
            DVL.LimitDvlOnSerial();
            Assert.True(UnitGot("in 2 msg - PD0"), "second DVL route not dropped");
            Assert.Equal(1, CommCfg.GetMultipleAiding(DVL.DvlMessages, 0).Count);
        }

        [Fact]
        public void RemotePointsAndCommsMap_ShowTheUnitsPointsAndInputs()
        {
            // The three edited values end the expected `sys la` command.
            using (var form = new RemotePoints())
            {
                form.Show();
                Assert.True(HubFixture.Pump(() => Shown(form, "Remote Point A") == "1 2 3", 15000), "remote point not shown: " + Shown(form, "Remote Point A"));
                Edit(form, "Remote Point B", "4 5 7");
                Click(form, "btnApply");
                Assert.True(UnitGot("sys la 4 4 5 7"));
                form.Close();
            }

            // The map form is created before the replies arrive but shown only after comm entry 0
            // reads 115200 baud, so its list is filled from parsed `op`/`in` replies.
            var map = FmViewCommsMap.GetForm();
            Port.SendCmd("op", false);
            Port.SendCmd("in", false);
            Assert.True(HubFixture.Pump(() => CommCfg.m_commList[0].m_serialSettings.BaudRate == 115200, 10000));
            map.Show();
            var comms = (ListView)Find(map, "lvComms");
            // Column 1 of the first list row shows the serial settings as baud, data bits, parity
            // and stop bits.
            Assert.True(HubFixture.Pump(() => comms.Items.Count >= 2 && comms.Items[0].SubItems[1].Text == "115200 8 N 1", 5000));
            map.Close();
        }

        [Fact]
        public void HubPortWindows_ListThePortsAndSaveTheLogging()
        {
            // The SPRINT port the fixture created on the hub must appear in the Output window's
            // port list.
            var config = Ixmebex.FeedPages.HubConfigMain.GetConfig();
            var output = Output.GetStaticForm();
            output.Show();
            Assert.True(HubFixture.Pump(() => ((ListView)Find(output, "lvPorts")).Items.Cast<ListViewItem>().Any(i => i.Text == "SPRINT"), 10000));
            output.Close();

            // The save callback only sets a flag; the test checks that Apply raised it before the
            // form was disposed.
            bool saved = false;
            Action onSave = () => saved = true;
            config.SubscribeToSaveConfig(onSave);
            using (var logging = new Logging())
            {
                logging.Show();
                // Single requires exactly one grid row named SPRINT. Column 1 is the logging flag
                // and column 2 the period, given as the string "15".
                var row = ((DataGridView)Find(logging, "dgvLogging")).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "SPRINT");
                row.Cells[1].Value = true;
                row.Cells[2].Value = "15";
                Click(logging, "btnApply");
            }
            Assert.True(saved);
            // The hub takes the logging and reports it back with its configuration.
            Assert.True(HubFixture.Wait(() =>
            {
                // Wait does not pump messages. Each failed poll asks the hub for its configuration
                // again, so the cached port picks up the logging it took.
                var sprint = (Ixmebex.HubComms.ILogging)config.FindPortFromName("SPRINT");
                if (sprint.Logging && sprint.LogPeriod == 15)
                    return true;
                m_hub.Manager.GetConfig(null);
                return false;
            }, 15000), "logging not set on the hub");
        }

        [Fact]
        public void SprintTelegrams_SetsUpTheTelegramPortOnTheHub()
        {
            var config = Ixmebex.FeedPages.HubConfigMain.GetConfig();
            // The telegram port's name is fixed. ConfigurePort asks the hub to create it, and the
            // loop keeps requesting the hub configuration until the port is listed.
            var telegrams = new SprintTelegrams();
            Assert.Equal("_SprintTelegrams", telegrams.Name);
            telegrams.ConfigurePort();
            Assert.True(HubFixture.Wait(() =>
            {
                m_hub.Manager.GetConfig(null);
                return config.FindPortFromName("_SprintTelegrams") != null;
            }, 15000), "telegram port not on the hub");
            var port = config.FindPortFromName("_SprintTelegrams");
            // At least one pipe must route into the new port, looked up by its Uid.
            Assert.True(HubFixture.Wait(() => config.GetPipesFromPort(port.Uid, true).Length > 0, 10000), "no pipes into the telegram port");
        }

        [Fact]
        public void ConnectDialog_ReconnectsTheCommandLink()
        {
            // IsFormClosed and IsClosedByUser are static flags, checked while the form is open and
            // after it has been disposed.
            using (var form = new FmConnectToLodestar(true))
            {
                form.Show();
                Assert.False(FmConnectToLodestar.IsFormClosed);
                Click(form, "btnConnect");
                // DialogResult OK is the sign that the reconnect succeeded. The test then proves
                // the link works by sending `ver` through it.
                Assert.True(HubFixture.Pump(() => form.DialogResult == System.Windows.Forms.DialogResult.OK, 15000), "not reconnected");
                form.Close();
            }
            Assert.True(FmConnectToLodestar.IsFormClosed);
            Assert.False(FmConnectToLodestar.IsClosedByUser);
            Port.SendCmd("ver", false);
            Assert.True(UnitGot("ver"), "command link not usable after reconnecting");
        }

        [Fact]
        public void Export_WritesTheConfigurationFile()
        {
            // The folder is under the fixture home, so it is new for this run and deleted with the
            // home.
            string folder = Path.Combine(m_hub.Home, "Export");
            var form = FmExport_Sprint_Cfg.GetExportSprintCfg();
            form.Show();
            Find(form, "tbFolder").Text = folder;
            Click(form, "btnExport");
            Assert.StartsWith("Exported", Find(form, "lblResult").Text);
            form.Close();
            // Single requires exactly one file that matches the export name pattern in the folder.
            string file = Directory.GetFiles(folder, "SPRINT_Export_*.xml").Single();
            var doc = new XmlDocument();
            doc.Load(file);
            // The export's root element is InsConsole, and its content includes the hub's SPRINT
            // port.
            Assert.Equal("InsConsole", doc.DocumentElement.Name);
            // The hub's ports are in the exported configuration.
            Assert.Contains("SPRINT", doc.DocumentElement.InnerXml);
        }

        [Fact]
        public void SensorOffsets_AsksTheUnitForTheLeverArms()
        {
            // Opening the offsets window must send the `xpos la` lever-arm query to the unit.
            var form = Ixmebex.SensorGraphicalDisplay.ViewSensorOffset.GetViewSensorOffsetForm();
            form.Show();
            Assert.True(UnitGot("xpos la"), "lever arms not asked for");
            form.Close();
        }

        [Fact]
        public void SensorOffsets_ListsTheSensorsAtZero_AndDrawsOneInTheViewWhereItsOffsetBecomesNonZero()
        {
            // as the program does at start, the lever-arm replies' parser is registered
            Ixmebex.LeverArmsPage.Parser.GetCfg();
            // the unit's lever arm is starboard only when the window opens: zero in the side view
            LeverArmCfg ls = LeverArmCfg.GetSpecificLeverArm(LeverArms.LodestarPort, true);
            // The lever-arm array is changed in place before the form opens, so the form starts
            // from these values.
            ls.LeverArm[0] = 0; ls.LeverArm[1] = -0.5; ls.LeverArm[2] = 0;
            var form = Ixmebex.SensorGraphicalDisplay.ViewSensorOffset.GetViewSensorOffsetForm();
            form.Show();
            // Sensors with a zero offset in the side view are listed in this text; the LS sensor
            // must be listed until the unit's reply arrives.
            Control sideZero = Find(form, "m_svZeroSensorText");
            Assert.Contains("LS", sideZero.Text);
            // the unit's reply (IMU LA 0.25 -0.5 1.75) gives it a forward offset and a depth
            Assert.True(HubFixture.Pump(() => ls.LeverArm[2] == 1.75 && sideZero.Text == "", 10000), "side view still lists " + sideZero.Text);
            form.Close();
        }

        [Fact]
        public void TimeWindow_HostsTimePageThatReadsTheUnitsTimeSettings()
        {
            // Counting `tsys list` queries first lets the wait detect the one the page sends on
            // opening.
            int asked = m_hub.UnitLines.Count(l => l == "cmd: tsys list");
            var form = TimeSynch.GetStaticForm();
            form.Show();
            // The time window hosts a UcTime page, found by its control name.
            var page = (UcTime)Find(form, "UcTime");
            // Opening the page asks the unit for its time settings.
            Assert.True(HubFixture.Pump(() => m_hub.UnitLines.Count(l => l == "cmd: tsys list") > asked, 10000), "time settings not asked for");
            // The unit's time-settings reply must set the source to ZDA.
            Assert.True(HubFixture.Pump(() => TimeCfg.GetCfg().m_sSource == "ZDA", 10000));

            // The ZDA port is T1; T2 has other settings. Changing only the mode sends no serial settings.
            Port.SendCmd("op", false);
            // Comm entry 2 must reach 19200 baud and the ZDA port must read "1" before the test
            // goes on. The pumped 1.5 s wait lets any remaining replies settle.
            Assert.True(HubFixture.Pump(() => CommCfg.m_commList[2].m_serialSettings.BaudRate == 19200 && TimeCfg.GetCfg().m_sZdaPort == "1", 10000));
            HubFixture.Pump(() => false, 1500);
            ((ComboBox)Find(page, "cmbMode")).SelectedIndex = 1;
            Control apply = Find(form, "btnApply");
            // The button row is below the page, where a mouse user finds it.
            Assert.True(apply.Parent.Top >= page.Bottom, "button row at " + apply.Parent.Bounds + ", page at " + page.Bounds);
            ((Button)apply).PerformClick();
            // Mode index 1 must send `tsys source GPZDA`. The uppercase `cmd: OP ` check shows
            // that no serial settings went with it.
            Assert.True(UnitGot("tsys source GPZDA"), "mode not sent");
            Assert.DoesNotContain(m_hub.UnitLines, l => l.StartsWith("cmd: OP "));

            // The unit has no PPS port (0): Apply with nothing changed is fine, and GPZDA_1PPS on
            // trigger port T1 sends the PPS port.
            Click(form, "btnCancel");
            Click(form, "btnApply");
            ((ComboBox)Find(page, "cmbMode")).SelectedIndex = 2;
            ((ComboBox)Find(page, "cmbPpsPort")).SelectedIndex = 2;
            // With mode index 2 and PPS-port index 2, Apply must send `tsys pps 3`.
            Click(form, "btnApply");
            Assert.True(UnitGot("tsys pps 3"), "PPS port not sent");

            // A ZDA port on a net input (its socket number) moved to T1: the input log leaves the socket.
            LodestarCfg.ParseLine("IN 6001 NET TCP");
            LodestarCfg.ParseLine("TSYS ZDA 6001");
            ((ComboBox)Find(page, "cmbPort")).SelectedIndex = 1;
            Click(form, "btnApply");
            // Moving the ZDA port needs two commands: one removing zda from net input 6001 and one
            // adding it to input 1.
            Assert.True(UnitGot("in 6001 net tcp msg - zda rp 0") && UnitGot("in 1 msg + zda rp 0"), "ZDA port not moved");
            form.Close();
        }

        [Fact]
        public void StoreCurrentConfiguration_CollectsTheUnitsSettingLines()
        {
            // SendCommands queries the unit, and the subscribed callback receives the collection
            // once it is complete; the wait allows up to 30 s.
            var saver = new StoreCurrentConfiguration(Port);
            IStoreCurrentConfiguration collected = null;
            saver.SubscribeToConfigurationCollected(s => collected = s);
            saver.SendCommands();
            Assert.True(HubFixture.Pump(() => collected != null, 30000), "configuration not collected");
            // Collected lines are kept in the unit's uppercase form; the `//` check shows computed
            // values were left out.
            var lines = collected.Configuration.ToList();
            Assert.Contains("SUSBL LA 1.5 -2 3 IMU", lines);
            Assert.Contains("OP 1 SER 9600 8 N 1", lines);
            // Computed values are not settings.
            Assert.DoesNotContain(lines, l => l.Contains("//"));
        }
    }

    /// <summary>The configuration files: user folder, default configuration and saving.</summary>
    public class ConfigurationFileTests
    {
        /// <summary>
        /// Records only the arguments of ExportToFile and ImportSettings. ExportToFile writes a
        /// one-element InsConsole file; the other members return null or false, or do nothing.
        /// </summary>
        private class RecordingSettings : Ixmebex.UISubseaINS.IConfiguration
        {
            public string Exported, Imported;
            public bool SendHub;
            public Ixmebex.FeedPages.ManagementPortCfg Management => null;
            public Ixmebex.HubComms.IPortConfig Telegram => null;
            public bool NeedToSendConfiguration => false;
            public void SendConfiguration(Action<string, bool> send) { }
            public void StoreLodestarConfiguration(System.Collections.Generic.IEnumerable<string> configuration) { }
            public void Backup(Ixmebex.UISubseaINS.ICustomConfigurations customConfigurations) { }
            public void ExportToFile(string file) { Exported = file; File.WriteAllText(file, "<InsConsole />"); }
            public void ImportSettings(string file, bool sendHubConfiguration = false) { Imported = file; SendHub = sendHubConfiguration; }
            public void SaveXml(string file) { }
        }

        /// <summary>
        /// Makes the protected LoadConfig callable. SuppressFinalize stops the finalizer from
        /// running for this instance.
        /// </summary>
        private class SettingsOnFile : Ixmebex.InsConsole.Settings
        {
            public SettingsOnFile(string file) : base(file) { GC.SuppressFinalize(this); }
            public void Load() => LoadConfig();
        }

        [Fact]
        public void Settings_FileThatFailsToLoadIsLeftAsItIs()
        {
            // This class is outside the "Hub" collection and may run without the fixture, so an
            // error report is set up only if none exists.
            if (GenericPage.s_Report == null)
                GenericPage.s_Report = new Shared.Tests.TestReport(Path.Combine(Path.GetTempPath(), "ModuleFormsCfg.log"));
            // The Guid in "N" format gives a unique name, so parallel runs do not share the file.
            string file = Path.Combine(Path.GetTempPath(), "ModuleFormsCfg_" + Guid.NewGuid().ToString("N") + ".xml");
            // Truncated XML that cannot load. The file must still hold exactly this text
            // afterwards.
            const string saved = "<InsConsole><ManagementPort";
            File.WriteAllText(file, saved);
            try
            {
                new SettingsOnFile(file).Load();
                Assert.Equal(saved, File.ReadAllText(file));
            }
            finally
            {
                // The file is deleted whether the assertion passes or not.
                File.Delete(file);
            }
        }

        [Fact]
        public void CustomConfigurations_SavesToTheUserFolderAndLoadsTheDefault()
        {
            string root = Path.Combine(Path.GetTempPath(), "ModuleFormsCfg_" + Guid.NewGuid().ToString("N"));
            string library = Path.Combine(root, "Resources"), user = Path.Combine(root, "User");
            Directory.CreateDirectory(library);
            var keys = new[] { Ixmebex.RegistryEntries.SprintRegistryKey.ResourcesFileRoot, Ixmebex.RegistryEntries.SprintRegistryKey.BackupFolder };
            // The two registry values are saved first and pointed at the temporary folders. The
            // finally block writes them back and removes the folders even when an assertion fails.
            var saved = keys.Select(k => (string)Ixmebex.RegistryEntries.SprintRegistry.GetRegistryValue(k)).ToArray();
            Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(keys[0], library);
            Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(keys[1], user);
            try
            {

            var configurations = new CustomConfigurations();
            // CheckDefaultFiles must leave the configurations ready and create the user folder.
            configurations.CheckDefaultFiles();
            Assert.True(configurations.IsReady);
            Assert.True(Directory.Exists(user));

            var settings = new RecordingSettings();
            // Saving must export to SPRINT.xml in the user folder.
            configurations.SaveConfiguration(settings);
            Assert.Equal(Path.Combine(user, "SPRINT.xml"), settings.Exported);

            File.WriteAllText(Path.Combine(library, CustomConfigurations.DefaultFileName), "<InsConsole />");
            // Loading the default must import the library's default file and pass the send-to-hub
            // flag through as true.
            configurations.LoadDefaultConfiguration(settings, true);
            Assert.Equal(Path.Combine(library, CustomConfigurations.DefaultFileName), settings.Imported);
            Assert.True(settings.SendHub);
            }
            finally
            {
                for (int i = 0; i < keys.Length; i++)
                    Ixmebex.RegistryEntries.SprintRegistry.SetRegistryValue(keys[i], saved[i] ?? "");
                Directory.Delete(root, true);
            }
        }
    }

    /// <summary>The statistics, metrology and licence windows, fed as the main window feeds them.</summary>
    public class StatisticsAndAlertTests
    {
        [Fact]
        public void LblStatistic_CountsAcceptedAndRejectedObservations()
        {
            var form = FmLBLStatistic.GetLBLStatistic();
            form.Show();
            Control summary = ConfigurationWindowTests.Find(form, "lblSummary");
            // Captures the observation and rejection counts. If the text does not match, the
            // groups are empty and int.Parse throws.
            Match counts = Regex.Match(summary.Text, @"^Observations (\d+) .* Rejected (\d+)");
            int before = int.Parse(counts.Groups[1].Value), rejectedBefore = int.Parse(counts.Groups[2].Value);
            var parser = new ParseBytes();
            foreach (ushort reject in new ushort[] { 0x0000, 0x1000 })
            {
                // Two 32-byte telegrams differ only in the ushort at offset 6. Both carry ushort 5
                // at offset 22 and floats 1500 and 0.25 at offsets 24 and 28, in BitConverter's
                // machine byte order.
                var data = new byte[32];
                BitConverter.GetBytes(reject).CopyTo(data, 6);
                BitConverter.GetBytes((ushort)5).CopyTo(data, 22);
                BitConverter.GetBytes(1500f).CopyTo(data, 24);
                BitConverter.GetBytes(0.25f).CopyTo(data, 28);
                var tw = new TelegramWrapper { m_data = data, m_tuid = new TelegramUid(0, (ushort)TelegramCfg.TelegramMsgs.ObservationStatusBinary_LBL_BCN) };
                parser.ProcessData(ref tw);
            }
            // Both telegrams must be counted as observations and exactly one as rejected.
            Assert.True(HubFixture.Pump(() => summary.Text.StartsWith("Observations " + (before + 2) + " "), 5000), summary.Text);
            Assert.Contains("Rejected " + (rejectedBefore + 1), summary.Text);
            form.Close();
        }

        [Fact]
        public void LicenceAlert_ShowsWhenTheHubReportsNoValidKey()
        {
            using (var form = new FmLicenseExpireAlert())
            {
                form.Show();
                // The alert is hidden first, so becoming visible proves the parsed dongle info
                // showed it.
                form.Visible = false;
                var doc = new XmlDocument();
                doc.LoadXml("<GTDD Valid=\"False\" ReplyMsg=\"No key attached\" Expires=\"\" ExpiresInfo=\"\" ExpiresType=\"\" AidingEnabled=\"255\" DongleTampered=\"False\" SensorType=\"0\" />");
                SprintLicense.ParseDongleInfo(doc.DocumentElement);
                Assert.True(HubFixture.Pump(() => form.Visible, 5000), "alert not shown");
                Assert.Contains("No key attached", ConfigurationWindowTests.Find(form, "lblMessage").Text);
                // Without a valid key no aid counts as licensed.
                Assert.False(SprintLicense.GetLicenseDetails(null).GPS);
                // The form is closed with Exit before the using block disposes it.
                form.Exit();
            }
        }

        [Fact]
        public void Metrology_LogsTheInsSolutionWhileTicked()
        {
            var form = FmMetrology.GetMetrologyForm();
            // The event handler records each state the form reports, so the test can check that
            // ticking and unticking raise it at once.
            bool? state = null;
            form.OnMetrologyStatechangedEvent += (s, on) => state = on;
            // A known depth is set directly, so the sample can be found in both the label and the
            // CSV as 12.500.
            Ixmebex.INSUtilityLib.INSStatisticsData.m_insDepth = 12.5;
            string dir = Ixmebex.HubComms.FileWriter.GetDataDirectory(false, false, "SPRINT");
            // Metrology files already present are listed first, so Except leaves only the file
            // this run wrote.
            string[] old = Directory.Exists(dir) ? Directory.GetFiles(dir, "Metrology_*.csv") : new string[0];
            var logging = (CheckBox)ConfigurationWindowTests.Find(form, "cbLogging");
            logging.Checked = true;
            Assert.True(state);
            // Each second's values are shown and written.
            Assert.True(HubFixture.Pump(() => ConfigurationWindowTests.Find(form, "lblValues").Text.Contains(", 12.500, "), 5000), "no sample taken");
            logging.Checked = false;
            Assert.False(state);
            // Single requires that exactly one new Metrology file was written. It is deleted
            // before its header and first data row are checked.
            string log = Directory.GetFiles(dir, "Metrology_*.csv").Except(old).Single();
            var lines = File.ReadAllLines(log);
            File.Delete(log);
            Assert.StartsWith("Time (UTC),Latitude", lines[0]);
            Assert.Contains(",12.500,", lines[1]);
        }
    }
}
