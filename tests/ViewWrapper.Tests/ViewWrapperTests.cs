/*
 * Runs integration tests for the view wrapper and the chart code, driving real forms and controls.
 * The static Tests class does the program's start-up work once per process and offers helpers to
 * host a control in a shown form and to search a control tree. ViewWrapTests uses the shared hub
 * fixture to run the dashboard view end to end: it creates a viewer port, opens the view, adds and
 * toggles a pipe through the UI, reads every gauge, and checks that closing the view deletes the
 * port. ChartTests run without the hub. They save and load chart settings through XML and check
 * how ChartSubscriptionProxy routes fired observations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AxATTITUDED3DLib;
using AxATTITUDELib;
using AxDISPLACEMENTLib;
using AxREALATTITUDELib;
using AxROLLPITCHLib;
using Ixmebex.FeedPages;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.ViewWrapper;
using Shared.Tests;
using UIControls.Tests;
using Xunit;

namespace ViewWrapper.Tests
{
    /// <summary>
    /// Holds the start-up state and control helpers shared by both test classes; each test class
    /// constructor calls Init.
    /// </summary>
    internal static class Tests
    {
        /// <summary>
        /// Static, so it lasts for the whole test process and Init does its work only on the first
        /// call.
        /// </summary>
        private static bool s_done;

        /// <summary>The test's output folder (the hub, the INS unit and Data/ are copied there).</summary>
        public static readonly string Dir = Path.GetDirectoryName(typeof(Tests).Assembly.Location);

        /// <summary>
        /// What the program does at start: the error report, the event log, the telegram list
        /// (the settings file is seeded from PageInterfaces' DefaultTelegrams.xml) and the lever arms.
        /// </summary>
        public static void Init()
        {
            if (s_done)
                return;
            // Set before the work starts, so a later call returns at once even if a step below
            // throws.
            s_done = true;
            // A report set earlier, for example by the hub fixture, is kept; the silent one is
            // only a fallback.
            if (GenericPage.s_Report == null)
                GenericPage.s_Report = new SilentReport();
            WindowsEvent.Initialise("ViewWrapper.Tests");
            // The test host has no entry assembly, which the event log writer reads. Running an
            // exe's Main once in this domain gives it one.
            if (System.Reflection.Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Dir, "InsUnit.exe"));
            // The default telegram list is read from the PageInterfaces assembly's embedded
            // resource, not from a settings file on disk; the Assert fails the first test to run
            // if the list element is missing.
            var doc = new XmlDocument();
            doc.Load(System.Reflection.Assembly.Load("PageInterfaces").GetManifestResourceStream("Ixmebex.PageInterfaces.DefaultTelegrams.xml"));
            Assert.True(XmlSupport.XmlLoad(doc.DocumentElement).TryGetChild(TelegramCfg.m_configListId, out IXmlLoad xl));
            TelegramCfg.LoadConfig(xl);
            LeverArmCfg.CheckInitialisation();
        }

        /// <summary>
        /// Docks the control to fill a form of the given client size at the screen's top-left,
        /// shows the form and pumps messages once so that handles and layout exist before the test
        /// touches the control. The caller owns the returned form and disposes it; the tests do
        /// this with using.
        /// </summary>
        public static Form Host(Control control, Size size)
        {
            Form form = new Form { ClientSize = size, StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Walks lazily, depth first, yielding each parent before its children: a form holding a
        /// panel that holds a button yields the panel, then the button. The root itself is not
        /// yielded.
        /// </summary>
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        public static T Find<T>(Control root, string name = null) where T : Control
        {
            // A null name matches any control of type T; First throws InvalidOperationException
            // when nothing matches, which fails the test.
            return All(root).OfType<T>().First(c => name == null || c.Name == name);
        }
    }

    /// <summary>
    /// Discards every message, report and alarm, so nothing is logged or raised during tests.
    /// </summary>
    internal class SilentReport : IErrorReport
    {
        public void LogMsg(string sMsg) { }
        public void Report(byte[] bMsg) { }
        public void SendAlarm(Telegram tg) { }
    }

    /// <summary>
    /// Tests in the "Hub" collection share one HubFixture, which xUnit passes to the constructor,
    /// and run one after another.
    /// </summary>
    [Collection("Hub")]
    public class ViewWrapTests
    {
        private readonly HubFixture m_hub;

        public ViewWrapTests(HubFixture hub)
        {
            m_hub = hub;
            Tests.Init();
        }

        [Fact]
        public void GraphPort_OpensAView_ThatAddsEnablesAndDisablesItsPipe_AndFeedsEachGaugeTheDecodedAttitude()
        {
            HubConfigMain cfg = HubConfigMain.GetConfig();
            // The Graph button asks the hub for a viewer port (here moved to a free socket).
            m_hub.Manager.NewPort(new NewPortCmdParams { m_sName = "_Mon01", m_sFormat = "A5", m_sType = "Server" }, null);
            // NewPort completes asynchronously, so the test polls the hub configuration until the
            // port appears.
            Assert.True(HubFixture.Pump(() => cfg.FindPortFromName("_Mon01") != null, 10000));
            ushort uid = cfg.FindPortFromName("_Mon01").Uid;
            int socket = HubFixture.FreePort();
            m_hub.Manager.ConfigPort(new SocketCfg(uid, socket), null);
            // The as cast yields null for any other port type, which keeps the condition false
            // until the port is a server on the new socket.
            Assert.True(HubFixture.Pump(() => (cfg.FindPortFromName("_Mon01") as Ixmebex.HubConfig.NetServer)?.GetSocketId() == socket, 10000));

            // The dashboard's handler of the hub configuration opens its view.
            VwMain.ShowViews();
            // Single also asserts that exactly one view form was opened.
            VwMain form = Application.OpenForms.OfType<VwMain>().Single();
            using (form)
            {
                UcViewWrap view = Tests.Find<UcViewWrap>(form);
                // Status item 1 holds the connection text; the view must reach "Connected" before
                // pipes can be added.
                Assert.True(HubFixture.Pump(() => ((ToolStripStatusLabel)Tests.Find<StatusStrip>(view).Items[1]).Text == "Connected", 15000), "view not connected");
                // A second ShowViews call must reuse the open form rather than open another one.
                VwMain.ShowViews();
                Assert.Single(Application.OpenForms.OfType<VwMain>());

                // Inputs: the user picks the SPRINT port's EM3000 telegram and presses Add.
                Tests.Find<TabControl>(view, "tcViewProperties").SelectedIndex = 1;
                ComboBox telegrams = Tests.Find<ComboBox>(view, "cmbTgrams");
                // The item is put into the combo directly, pairing the fixture's input port with
                // telegram (1, 9).
                telegrams.Items.Add(new HubReportTagItem(m_hub.SprintUid, new TelegramUid(1, 9)));
                telegrams.SelectedIndex = 0;
                Tests.Find<Button>(view, "btnAdd").PerformClick();

                // The pipe name comes from the viewer port's uid padded to two digits: uid 7 gives
                // "_p07_01".
                string pipeName = $"_p{uid:D2}_01";
                CheckedListBox pipes = Tests.Find<CheckedListBox>(view, "clbPipeList");
                // Waits for both sides: the hub must have the pipe enabled, and the check list
                // must show it as its single, checked item.
                Assert.True(HubFixture.Pump(() => cfg.FindPipeFromName(pipeName)?.Enabled == true
                    && pipes.Items.Count == 1 && pipes.GetItemChecked(0), 15000), "pipe not added and enabled");
                var pipe = cfg.FindPipeFromName(pipeName);
                Assert.Equal(m_hub.SprintUid, pipe.InPort);
                Assert.Equal(uid, pipe.OutPort);
                Assert.Equal(new TelegramUid(1, 9), pipe.Filter);

                // Unchecking the list item disables the pipe on the hub, and checking it again
                // enables the pipe; each step is polled on the hub configuration.
                pipes.SetItemChecked(0, false);
                Assert.True(HubFixture.Pump(() => cfg.FindPipeFromName(pipeName).Enabled == false, 10000), "pipe not disabled");
                pipes.SetItemChecked(0, true);
                Assert.True(HubFixture.Pump(() => cfg.FindPipeFromName(pipeName).Enabled, 10000), "pipe not enabled again");

                // Each gauge chosen from the display menu shows the telegram's attitude:
                // roll 1.50, pitch -2.25, heave 0.75, heading 123.45 (EM3000 carries no surge or sway).
                ToolStripDropDownButton display = (ToolStripDropDownButton)Tests.Find<StatusStrip>(view).Items[0];
                // Pairs each display menu entry with a check of the gauge that entry shows.
                var checks = new (string menu, Func<bool> shown)[]
                {
                    ("Real Attitude", () => Shows(Tests.Find<AxRealAttitude>(view), ("Roll", 1.5), ("Pitch", -2.25), ("Heading", 123.45))),
                    ("Attitude", () => Shows(Tests.Find<AxAttitude>(view), ("Roll", 1.5), ("Pitch", -2.25), ("Heading", 123.45))),
                    ("Displacement", () => Shows(Tests.Find<AxDisplacement>(view), ("Heave", 0.75), ("Surge", 0), ("Sway", 0))),
                    ("Roll and Pitch", () => Shows(Tests.Find<AxRollPitch>(view), ("Roll", 1.5), ("Pitch", -2.25))),
                };
                foreach (var check in checks)
                {
                    // Single throws if the menu text is missing or appears twice.
                    display.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == check.menu).PerformClick();
                    Assert.Equal(check.menu, view.GetTitle());
                    // On timeout, the message records the pipe's state, the check box and the text
                    // each gauge shows.
                    Assert.True(HubFixture.Pump(check.shown, 10000), check.menu + " gauge not fed" + " pipe " + cfg.FindPipeFromName(pipeName)?.Enabled + " checked " + pipes.GetItemChecked(0) + " " + string.Join(";", Tests.All(view).OfType<GaugesStandIn.GaugeStandIn>().Select(g => g.GetType().Name + ":" + g.ShownText.Replace(Environment.NewLine, ","))));
                }

                // Closed by the user, the view gives its port back to the hub.
                form.Close();
                // The port must vanish from the hub configuration after the form closes.
                Assert.True(HubFixture.Pump(() => cfg.FindPortFromName("_Mon01") == null, 10000), "view port not deleted");
            }
        }

        /// <summary>
        /// Passes only when every label's shown value is within 1e-9 of the expected one: Roll 1.5
        /// passes for 1.5 and fails for 1.5001. With no labels given, it returns true.
        /// </summary>
        private static bool Shows(GaugesStandIn.GaugeStandIn gauge, params (string label, double value)[] values)
        {
            return values.All(v => Math.Abs(gauge.GetShownValue(v.label) - v.value) < 1e-9);
        }
    }

    public class ChartTests
    {
        public ChartTests()
        {
            // Init may already have run; the report is replaced every time regardless.
            Tests.Init();
            // These run without the hub, whose fixture's report may be gone with its home folder.
            GenericPage.s_Report = new SilentReport();
        }

        [Fact]
        public void ChartCfg_SavesItsChartsInTheSettings_AndLoadsThemBack()
        {
            var tool = new GraphTool();
            using (Form form = Tests.Host(tool, new Size(1150, 800)))
            {
                // Registers chart 201 with the hosted tool, so its layout is written when the
                // settings are saved.
                ChartCfg.AddChart(201, tool);

                // As the console's Settings save and load the settings file.
                var doc = new XmlDocument();
                // Writes every registered chart as a View element with an Id attribute under
                // ViewMap, together with the tool's container settings.
                ChartCfg.SetConfigList(XmlSupport.XmlSaveRoot(doc, "InsConsole"));
                XmlElement view = (XmlElement)doc.SelectSingleNode("/InsConsole/ViewMap/View");
                Assert.Equal("201", view.GetAttribute("Id"));
                Assert.NotNull(view.SelectSingleNode("GraphContainerWithSlider"));

                // Chart 202 is added after saving, so a loaded list holding only 201 shows that
                // LoadConfig replaces the list rather than adding to it.
                ChartCfg.AddChart(202, null);
                Assert.True(XmlSupport.XmlLoad(doc.DocumentElement).TryGetChild(ChartCfg.m_configListId, out IXmlLoad xl));
                ChartCfg.LoadConfig(xl);

                ChartCfg loaded = Assert.Single(ChartCfg.GetList());
                Assert.Equal(201, loaded.m_nId);
                // The lookup by id must return the same instance that the load created.
                Assert.Same(loaded, ChartCfg.FindChartFromId(201));
                Assert.NotNull(loaded.XmlConfiguration.SelectSingleNode("GraphContainerWithSlider"));
            }
        }

        [Fact]
        public void SubscriptionProxy_ListsTheTelegramsFields_AndHandsTheirValuesToTheGraphTool()
        {
            var proxy = new ChartSubscriptionProxy();
            var tool = new GraphTool();
            using (Form form = Tests.Host(tool, new Size(1150, 800)))
            {
                tool.Subscribe(proxy);
                var em3000 = new TelegramUid(1, 9);
                proxy.AddTelegram(em3000);

                // The user creates a graph and puts the telegram's Roll field on a new Y axis.
                GraphControlPanel panel = Reflect.Field<GraphControlPanel>(tool, "m_GraphControlPanel");
                // The create button opens a details dialog while its click is still running, so
                // the answer comes from an Application.Idle handler. The handler waits until the
                // dialog is visible, removes itself so that it answers only once, names the graph
                // and presses OK.
                EventHandler fillIn = null;
                fillIn = (s, e) =>
                {
                    AskForNewGraphDetailsForm details = Application.OpenForms.OfType<AskForNewGraphDetailsForm>().FirstOrDefault();
                    if (details == null || !details.Visible) return;
                    Application.Idle -= fillIn;
                    details.GraphName = "Attitude";
                    Reflect.Field<SimpleButton>(details, "m_OKButton").PerformClick();
                };
                Application.Idle += fillIn;
                Reflect.Field<SimpleButton>(panel, "m_CreateGraphButton").PerformClick();
                Graph graph = panel.GraphContainerWithSlider.ActiveGraph;
                TimeSeriesChannelPanel channels = panel.ChannelControlPanel.TimeSeriesChannelPanel;
                // Selects the Roll field by an observation uid built from the enum value, before
                // the field is added to a new Y axis.
                Reflect.Field<JobTreeView>(channels, "m_JobTree").SetSelectedNode(new ObservationUID((long)EObservationSubType.Roll));
                TimeSeriesButtonPanel buttons = Reflect.Field<TimeSeriesButtonPanel>(channels, "m_TimeSeriesButtonPanel");
                Reflect.Field<SimpleButton>(buttons, "m_AddToNewYAxisButton").PerformClick();

                // Decoded values of that field reach the graph; other fields and other telegrams don't.
                proxy.FireObservation(em3000, EObservationSubType.Roll, 1.5);
                proxy.FireObservation(em3000, EObservationSubType.Pitch, -2.25);
                proxy.FireObservation(new TelegramUid(1, 5), EObservationSubType.Roll, 9.0);
                proxy.FireObservation(em3000, EObservationSubType.Roll, 1.75);
                Application.DoEvents();

                Iocomp.Classes.PlotChannelBase channel = graph.Plot.Channels.Single();
                Assert.Equal(2, channel.Count);
                Assert.Equal(1.5, channel.GetY(0));
                Assert.Equal(1.75, channel.GetY(1));
            }
        }

        [Fact]
        public void SubscriptionProxy_KeepsBothFirstSubscriptions_WhenTwoCallersSubscribeAtOnce()
        {
            var proxy = new ChartSubscriptionProxy();
            var em3000 = new TelegramUid(1, 9);
            var roll = new ObservationSubscriptionSource(new ReferenceFrameUID(9), EObservationType.ROTObservation, EObservationSubType.Roll, null);
            var pitch = new ObservationSubscriptionSource(new ReferenceFrameUID(9), EObservationType.ROTObservation, EObservationSubType.Pitch, null);
            var got = new List<double>();

            // The second caller finds no subscriptions yet and waits while the proxy is busy;
            // meanwhile the first caller subscribes.
            var second = new System.Threading.Thread(() => proxy.SubscribeTo_Observation((s, e) => got.Add(e.Values[0]), pitch, 0));
            // Holding the proxy's private lock makes the second thread block inside
            // SubscribeTo_Observation. Because lock is reentrant, the test thread can still
            // subscribe while it holds the lock.
            lock (Reflect.Field<object>(proxy, "m_lock"))
            {
                second.Start();
                // The poll waits until the second thread is blocked before the first subscription
                // is made.
                HubFixture.Pump(() => (second.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0, 5000);
                proxy.SubscribeTo_Observation((s, e) => got.Add(e.Values[0]), roll, 0);
            }
            second.Join();

            // Each subscriber receives only its own field, so the list follows the order of
            // firing: 1.5, then -2.25.
            proxy.FireObservation(em3000, EObservationSubType.Roll, 1.5);
            proxy.FireObservation(em3000, EObservationSubType.Pitch, -2.25);
            Assert.Equal(new[] { 1.5, -2.25 }, got);
        }
    }
}
