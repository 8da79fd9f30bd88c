using System.Linq;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.InsConsole;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 1: the hub window (InsMain) with the feeds page and pipe editor, against the hub.
    /// </summary>
    [Collection("Hub")]
    public class HubWindowTests
    {
        private readonly HubFixture m_hub;
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        public HubWindowTests(HubFixture hub)
        {
            m_hub = hub;
            m_hub.EnsureLinks();
        }

        [Fact]
        public void HubWindow_AddsEditsAndDeletesPortsAndPipes()
        {
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                UcFeeds feeds = fm.Feeds;
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(feeds, "BSPRINT") != null, 15000), "SPRINT not drawn");

                Ui.Answer<NewPortDlg>(dlg =>
                {
                    Ui.Find<TextBox>(dlg).Text = "WinPort";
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
                Assert.Equal(m_config.FindPortFromName("WinPort").Uid, m_config.FindPipeFromName("WinPipe").OutPort);

                // The pipe editor: select the pipe on the page, rename it, Apply.
                Ui.Raise(Ui.Find<Label>(feeds, "PWinPipe"), "OnClick", System.EventArgs.Empty);
                HubFixture.Pump(() => Ui.Find<TextBox>(fm.PipeEditor, "tbName").Text == "WinPipe", 5000);
                Ui.Find<TextBox>(fm.PipeEditor, "tbName").Text = "WinPipe2";
                Ui.Find<Button>(fm, "m_btnApply").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Label>(feeds, "PWinPipe2") != null, 15000), "renamed pipe not drawn");

                // The page redraws (and drops its selection) on each config from the hub: let it
                // settle before selecting.
                HubFixture.Pump(() => false, 500);
                Ui.Raise(Ui.Find<Label>(feeds, "PWinPipe2"), "OnClick", System.EventArgs.Empty);
                Ui.AnswerMessageBox();
                Ui.Tool(feeds, "tsbDeletePipe").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Label>(feeds, "PWinPipe2") == null, 15000), "deleted pipe still drawn");

                // Add Graph: a hub-internal viewer port, drawn once hub ports are shown.
                int graphs = m_config.m_portList.Count(p => p.Name.StartsWith("_Mon"));
                Ui.Tool(feeds, "toolStripButton3").PerformClick();
                Assert.True(HubFixture.Pump(() => m_config.m_portList.Count(p => p.Name.StartsWith("_Mon")) > graphs, 15000), "graph port not created");
                Ui.Menu(fm, "m_mnuShowHubPorts").PerformClick();
                Assert.NotNull(Ui.All(feeds).OfType<Button>().FirstOrDefault(b => b.Name.StartsWith("B_Mon")));
                Ui.Menu(fm, "m_mnuShowHubPorts").PerformClick();

                HubFixture.Pump(() => false, 500);
                Ui.Raise(Ui.Find<Button>(feeds, "BWinPort"), "OnClick", System.EventArgs.Empty);
                Ui.AnswerMessageBox();
                Ui.Tool(feeds, "tsDeletePort").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(feeds, "BWinPort") == null, 15000), "deleted port still drawn");
                Assert.Null(m_config.FindPortFromName("WinPort"));
            }
        }
    
        [Fact]
        public void HubWindow_SavesAndLoadsHubConfiguration()
        {
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(fm.Feeds, "BSPRINT") != null, 15000), "SPRINT not drawn");

                Ui.Answer<FmSaveCfgAs>(dlg =>
                {
                    Ui.Find<TextBox>(dlg, "tbFile").Text = "WinSaved.xml";
                    Ui.Find<Button>(dlg, "btnOk").PerformClick();
                });
                Ui.Menu(fm, "m_mnuSaveAs").PerformClick();
                Assert.True(HubFixture.Pump(() => m_config.m_saFiles.Any(f => f.Contains("WinSaved")), 15000), "saved file not listed");

                m_hub.Manager.NewPort(new Ixmebex.InsHubCmd.NewPortCmdParams { m_sName = "NotSaved", m_sFormat = "A5", m_sType = "Server" }, null);
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(fm.Feeds, "BNotSaved") != null, 15000), "extra port not drawn");

                Ui.Answer<FmLoadCfg>(dlg =>
                {
                    Ui.Find<TextBox>(dlg, "tbSelected").Text = m_config.m_saFiles.First(f => f.Contains("WinSaved"));
                    Ui.Find<Button>(dlg, "btnOk").PerformClick();
                });
                Ui.Menu(fm, "m_mnuLoad").PerformClick();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(fm.Feeds, "BNotSaved") == null, 15000), "loaded configuration still has the extra port");
                Assert.NotNull(Ui.Find<Button>(fm.Feeds, "BSPRINT"));

                // The reload restarted the hub's SPRINT port, a client that doesn't retry: connect it
                // to the unit again for the tests after this one.
                m_hub.Manager.ConnectPort(m_hub.SprintUid, null);
            }
        }
    }
}
