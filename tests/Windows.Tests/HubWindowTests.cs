/*
 * Runs the hub window (InsMain) against the running hub that HubFixture provides, with the "Hub"
 * collection sharing one hub across these tests. Each test builds the window on the fixture's
 * Manager, shows it, and waits with HubFixture.Pump until the hub's configuration has been drawn.
 * It then clicks through the Ui helpers and waits until the hub's answer shows up on the page or
 * in m_config. Modal dialogs are answered by queuing Ui.Answer before the click that opens them.
 * Tests that make their own ports with NewServer remove them with DeletePort at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsConsole;
using Ixmebex.InsHubCmd;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;
using HubReport = Ixmebex.FeedPages.HubReport;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 1: the hub window (InsMain) with the feeds page, port and pipe editors, against the hub.
    /// </summary>
    [Collection("Hub")]
    public class HubWindowTests
    {
        /// <summary>
        /// Shared hub fixture that supplies the manager, the SPRINT port's uid and the base port
        /// used by these tests.
        /// </summary>
        private readonly HubFixture m_hub;
        /// <summary>
        /// Configuration object from GetConfig; assertions read the ports, pipes and saved files
        /// the hub reported through it.
        /// </summary>
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        public HubWindowTests(HubFixture hub)
        {
            m_hub = hub;
            // xUnit makes a new instance for each test, so the links are checked before every
            // test.
            m_hub.EnsureLinks();
        }

        [Fact]
        public void HubWindow_AddsEditsAndDeletesPortsAndPipes()
        {
            // The using block disposes the window when the test ends, even after a failed
            // assertion.
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                UcFeeds feeds = Ui.Find<UcFeeds>(fm);
                // Pump waits up to 15000 ms and returns whether the condition came true. Ports are
                // drawn as buttons named "B" plus the port name, and pipes as labels named "P"
                // plus the pipe name.
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(feeds, "BSPRINT") != null, 15000), "SPRINT not drawn");

                // Queued before the click because the dialog is modal: PerformClick does not
                // return until the dialog closes, so the timer in Ui.Answer has to fill it in
                // meanwhile.
                Ui.Answer<NewPortDlg>(dlg =>
                {
                    Ui.Find<TextBox>(dlg).Text = "WinPort";
                    // The combos are taken in order: the first gets the format "A5" and the second
                    // the type "Server", the same pair NewPort gets in the save test.
                    var combos = Ui.All(dlg).OfType<ComboBox>().ToArray();
                    combos[0].SelectedItem = "A5";
                    combos[1].SelectedItem = "Server";
                    Ui.All(dlg).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                });
                Ui.Tool(feeds, "tsNewPort").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(feeds, "BWinPort") != null, 15000), "new port not drawn");

                Ui.Answer<NewPipeDlg>(dlg =>
                {
                    Ui.Find<TextBox>(dlg, "tbName").Text = "WinPipe";
                    Ui.Find<ComboBox>(dlg, "cmbInPort").SelectedItem = "SPRINT";
                    Ui.Find<ComboBox>(dlg, "cmbDestPort").SelectedItem = "WinPort";
                    Ui.Find<Button>(dlg, "btnOk").PerformClick();
                });
                Ui.Tool(feeds, "tsbAddPipe").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Label>(feeds, "PWinPipe") != null, 15000), "new pipe not drawn");
                // The pipe's OutPort must be the new port's Uid, which shows the destination combo
                // was sent as the pipe's output.
                Assert.Equal(m_config.FindPortFromName("WinPort").Uid, m_config.FindPipeFromName("WinPipe").OutPort);

                // The pipe editor: select the pipe on the page, rename it, Apply.
                Ui.Raise(Ui.Find<Label>(feeds, "PWinPipe"), "OnClick", System.EventArgs.Empty);
                // Not asserted: it only waits for the pipe editor to show the selected pipe's name
                // before that name is overwritten.
                HubFixture.Pump(() => Ui.Find<TextBox>(Ui.Find<UcPipeConfig>(fm), "tbName").Text == "WinPipe", 5000);
                Ui.Find<TextBox>(Ui.Find<UcPipeConfig>(fm), "tbName").Text = "WinPipe2";
                // Apply is on the main window, not on the pipe page, and sends the edited pipe to
                // the hub.
                Ui.Find<Button>(fm, "m_btnApply").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Label>(feeds, "PWinPipe2") != null, 15000), "renamed pipe not drawn");

                // The page redraws (and drops its selection) on each config from the hub: let it
                // settle before selecting.
                HubFixture.Pump(() => false, 500);
                Ui.Raise(Ui.Find<Label>(feeds, "PWinPipe2"), "OnClick", System.EventArgs.Empty);
                // Queued before the delete, which asks for confirmation in a modal box; setting
                // DialogResult to OK closes it and lets the delete go on.
                Ui.AnswerMessageBox();
                Ui.Tool(feeds, "tsbDeletePipe").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Label>(feeds, "PWinPipe2") == null, 15000), "deleted pipe still drawn");

                // Add Graph: a hub-internal viewer port, drawn once hub ports are shown.
                int graphs = m_config.m_portList.Count(p => p.Name.StartsWith("_Mon"));
                Ui.Tool(feeds, "toolStripButton3").PerformClick();
                Assert.True(HubFixture.Pump(() => m_config.m_portList.Count(p => p.Name.StartsWith("_Mon")) > graphs, 15000), "graph port not created");
                // The first click shows the hub's own ports so the B_Mon button can be found; the
                // second click hides them again.
                Ui.Menu(fm, "m_mnuShowHubPorts").PerformClick();
                Assert.NotNull(Ui.All(feeds).OfType<Button>().FirstOrDefault(b => b.Name.StartsWith("B_Mon")));
                Ui.Menu(fm, "m_mnuShowHubPorts").PerformClick();

                HubFixture.Pump(() => false, 500);
                Ui.Raise(Ui.Find<Button>(feeds, "BWinPort"), "OnClick", System.EventArgs.Empty);
                Ui.AnswerMessageBox();
                Ui.Tool(feeds, "tsDeletePort").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(feeds, "BWinPort") == null, 15000), "deleted port still drawn");
                // The port is gone from the configuration as well as from the page.
                Assert.Null(m_config.FindPortFromName("WinPort"));
            }
        }
    
        [Fact]
        public void HubWindow_SavesAndLoadsHubConfiguration()
        {
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BSPRINT") != null, 15000), "SPRINT not drawn");

                Ui.Answer<FmSaveCfgAs>(dlg =>
                {
                    Ui.Find<TextBox>(dlg, "tbFile").Text = "WinSaved.xml";
                    Ui.Find<Button>(dlg, "btnOk").PerformClick();
                });
                Ui.Menu(fm, "m_mnuSaveAs").PerformClick();
                // m_saFiles is the list of saved configurations the hub reports; the entry may
                // hold more than the typed name, so it is matched with Contains.
                Assert.True(HubFixture.Pump(() => m_config.m_saFiles.Any(f => f.Contains("WinSaved")), 15000), "saved file not listed");

                // A port added after saving, straight through the manager, that the saved file
                // cannot contain.
                m_hub.Manager.NewPort(new Ixmebex.InsHubCmd.NewPortCmdParams { m_sName = "NotSaved", m_sFormat = "A5", m_sType = "Server" }, null);
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BNotSaved") != null, 15000), "extra port not drawn");

                Ui.Answer<FmLoadCfg>(dlg =>
                {
                    // The full list entry is used as the selection, not the typed name.
                    Ui.Find<TextBox>(dlg, "tbSelected").Text = m_config.m_saFiles.First(f => f.Contains("WinSaved"));
                    Ui.Find<Button>(dlg, "btnOk").PerformClick();
                });
                Ui.Menu(fm, "m_mnuLoad").PerformClick();
                // Losing NotSaved shows that the loaded configuration replaced the current one;
                // SPRINT, which was saved, must still be there.
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BNotSaved") == null, 15000), "loaded configuration still has the extra port");
                Assert.NotNull(Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BSPRINT"));

                // The reload restarted the hub's SPRINT port, a client that doesn't retry: connect it
                // to the unit again for the tests after this one.
                m_hub.Manager.ConnectPort(m_hub.SprintUid, null);
            }
        }

        /// <summary>
        /// A hub port on loopback at a free socket, connected. A window made while the hub still
        /// answers would get a configuration before its handle.
        /// </summary>
        private ushort NewServer(string sName, out int nSocket)
        {
            // An Ascii server port with no socket of its own yet; its uid is only known once the
            // hub reports it.
            m_hub.Manager.NewPort(new NewPortCmdParams { m_sName = sName, m_sFormat = "Ascii", m_sType = "Server" }, null);
            Assert.True(HubFixture.Pump(() => m_config.FindPortFromName(sName) != null, 15000), sName + " not created");
            ushort uid = m_config.FindPortFromName(sName).Uid;
            // FreePort gives a loopback socket the hub is then told to listen on.
            nSocket = HubFixture.FreePort();
            m_hub.Manager.ConfigPort(new SocketCfg(uid, nSocket), null);
            // Connecting the server port starts it listening on the configured socket.
            m_hub.Manager.ConnectPort(uid, null);
            // Copied to a local because C# does not let a lambda capture an out parameter.
            int n = nSocket;
            Assert.True(HubFixture.Pump(() => HubFixture.CanConnect(n), 15000), sName + " not served");
            return uid;
        }

        private void DeletePort(ushort uid)
        {
            m_hub.Manager.DeletePort(uid, null);
            // Waits until the hub's report no longer lists the uid.
            Assert.True(HubFixture.Pump(() => m_config.FindPortFromId(uid) == null, 15000), "port not deleted");
        }

        /// <summary>
        /// Selects the port on the feeds page once the page has settled (each configuration from
        /// the hub redraws it and drops the selection) and returns the port page then shown.
        /// </summary>
        private static UcPortConfig SelectPort(InsMain fm, string sName)
        {
            Assert.True(HubFixture.Pump(() => Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "B" + sName) != null, 15000), sName + " not drawn");
            // Not asserted: a fixed 500 ms pause so that a redraw from a late configuration cannot
            // drop the selection made next.
            HubFixture.Pump(() => false, 500);
            // Calls the button's own OnClick, as a user's click does, which selects the port and
            // shows its page.
            Ui.Raise(Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "B" + sName), "OnClick", EventArgs.Empty);
            UcPortConfig page = Ui.Find<UcPortConfig>(fm);
            Assert.True(page.Visible, "port page not shown");
            return page;
        }

        [Fact]
        public void HubWindow_ShowsTheConnectedSprintPortConnected()
        {
            // The hub's port report, taken from its monitor port as the main window takes it.
            var parser = new ParseByteStream();
            // Counts reports handled from the monitor port.
            int reports = 0;
            // Each complete telegram the parser finds is handed to HubReport.ProcessReport, which
            // updates what m_config shows.
            parser.SubscribeToTelegramReceived(tw => { HubReport.ProcessReport(tw.m_data); reports++; });
            // Feeds every byte of each received chunk to the parser, since a chunk can hold part
            // of a telegram or several telegrams.
            DataReceivedEvent onData = (ref byte[] data) => { foreach (byte b in data) parser.ProcessByte(b); return true; };
            // The hub's monitor port is on loopback at the fixture's base port plus 2.
            var monitor = new MonitorPort(new MonitorPortCfg("127.0.0.1", (uint)m_hub.BasePort + 2), true);
            monitor.SubscribeToData(onData);
            monitor.Connect();
            try
            {
                // Waits for at least two reports before SPRINT's state is checked.
                Assert.True(HubFixture.Pump(() => reports > 1, 15000), "no port report from the hub");
                Assert.True(m_config.IsConnected("SPRINT"), "connected SPRINT port not shown connected");
            }
            finally
            {
                // Unsubscribed before disconnecting, so no more bytes reach the parser.
                monitor.UnsubscribeToData(onData);
                monitor.Disconnect();
            }
        }

        [Fact]
        public void HubWindow_AppliesTheSelectedPortsSettings()
        {
            // The port's first socket is not needed; only its uid is kept.
            ushort uid = NewServer("WinCfg", out _);
            // A second free socket, which the page is to apply in place of the first.
            int nSocket = HubFixture.FreePort();
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                UcPortConfig page = SelectPort(fm, "WinCfg");
                Ui.Find<TextBox>(page, "tbSocket").Text = nSocket.ToString();
                Ui.Find<Button>(fm, "m_btnApply").PerformClick();
                // The hub listening on the new socket shows the page's value reached the hub.
                Assert.True(HubFixture.Pump(() => HubFixture.CanConnect(nSocket), 15000), "hub does not serve the applied socket");

                // Another type: the hub replaces the port.
                page = SelectPort(fm, "WinCfg");
                Ui.Find<ComboBox>(page, "cmbType").SelectedItem = "NetClient";
                Ui.Find<Button>(fm, "m_btnApply").PerformClick();
                // The uid stays the same but the object behind it becomes a NetClient.
                Assert.True(HubFixture.Pump(() => m_config.FindPortFromId(uid) is NetClient, 15000), "port not replaced by a client");
            }
            // Runs after the window is disposed.
            DeletePort(uid);
        }

        [Fact]
        public void HubWindow_ConfiguresARegexFilter_ThatTheHubRoutesBy()
        {
            // A pipe between two ASCII ports for the id that the filter is to give GGA lines.
            ushort inUid = NewServer("FiltIn", out int inSocket);
            ushort outUid = NewServer("FiltOut", out int outSocket);
            // The pipe is tagged with TelegramUid(1, 5), the lever arm 1 and message id 5 the
            // mapping below gives GGA lines, so only lines the filter tags that way should pass.
            m_hub.Manager.NewPipe(new NewPipeCmdParams { m_sName = "FiltPipe", m_nInPort = inUid, m_nOutPort = outUid, m_tag = new TelegramUid(1, 5).ToString() }, null);
            Assert.True(HubFixture.Pump(() => m_config.FindPipeFromName("FiltPipe") != null, 15000), "pipe not created");
            // A new pipe must be enabled before the hub routes through it.
            m_hub.Manager.EnablePipe(m_config.FindPipeFromName("FiltPipe").Uid, null);
            Assert.True(HubFixture.Pump(() => m_config.FindPipeFromName("FiltPipe").Enabled, 15000), "pipe not enabled");
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                UcPortConfig page = SelectPort(fm, "FiltIn");
                // The filter library is loaded from the test's output folder.
                Ui.Find<TextBox>(page, "tbFilter").Text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ixmebex.RegexFilter.dll");
                // Nested answers: btnFilter opens ConfigurationForm modally, and inside it
                // m_btnAdd opens MappingForm. So the MappingForm answer is queued before m_btnAdd
                // is clicked, and OK is pressed only after the mapping is done.
                Ui.Answer<Form>(cfg =>
                {
                    Ui.Answer<Form>(map =>
                    {
                        Ui.Find<NumericUpDown>(map, "m_nudLeverArm").Value = 1;
                        Ui.Find<NumericUpDown>(map, "m_nudMessageId").Value = 5;
                        // The expression matches only lines that start with "$GPGGA,".
                        Ui.Find<TextBox>(map, "m_tbExpression").Text = "^\\$GPGGA,";
                        Ui.Find<Button>(map, "m_btnOK").PerformClick();
                    }, "MappingForm");
                    Ui.Find<Button>(cfg, "m_btnAdd").PerformClick();
                    Ui.Find<Button>(cfg, "m_btnOK").PerformClick();
                }, "ConfigurationForm");
                Ui.Find<Button>(page, "btnFilter").PerformClick();
                // Confirms the hub's own port configuration now carries a filter.
                Assert.True(HubFixture.Pump(() => ((PortConfig)m_config.FindPortFromId(inUid)).m_baseFormat.HasFilter(), 15000), "hub port has no filter");
            }

            // Only the GGA line, tagged by the filter, passes the pipe.
            using (var output = new TcpClient())
            using (var input = new TcpClient())
            {
                output.Connect(IPAddress.Loopback, outSocket);
                input.Connect(IPAddress.Loopback, inSocket);
                // Two lines: the HDT line does not match the expression, and the GGA line does.
                byte[] lines = Encoding.ASCII.GetBytes("$HEHDT,274.07,T*03\r\n$GPGGA,123519,4807.038,N*47\r\n");
                var received = new StringBuilder();
                var buffer = new byte[1024];
                // Each pass sends both lines again, waits 200 ms and drains what arrived, until
                // the GGA line is seen or 15000 ms pass.
                Assert.True(HubFixture.Wait(() =>
                {
                    input.GetStream().Write(lines, 0, lines.Length);
                    System.Threading.Thread.Sleep(200);
                    // Reading only while DataAvailable keeps Read from blocking when nothing has
                    // arrived.
                    while (output.GetStream().DataAvailable)
                        received.Append(Encoding.ASCII.GetString(buffer, 0, output.GetStream().Read(buffer, 0, buffer.Length)));
                    return received.ToString().Contains("$GPGGA,123519");
                }, 15000), "GGA not routed");
                // Across every pass, no HDT line may have come through the pipe.
                Assert.DoesNotContain("HEHDT", received.ToString());
            }
            DeletePort(inUid);
            DeletePort(outUid);
        }
    }
}
