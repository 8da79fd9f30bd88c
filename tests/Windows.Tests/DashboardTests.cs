using System.Linq;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.HubConfig;
using Ixmebex.InsConsole;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 3: the dashboard (InsAppBar) lights a port's status button from the hub's report and
    /// opens the hub window.
    /// </summary>
    [Collection("Hub")]
    public class DashboardTests
    {
        private readonly HubFixture m_hub;
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        public DashboardTests(HubFixture hub)
        {
            m_hub = hub;
            m_hub.EnsureLinks();
        }

        private static ToolStripItem[] PortButtons(Form bar)
        {
            return Ui.All(bar).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>())
                .Where(i => i.Tag is PortConfig).ToArray();
        }

        [Fact]
        public void Dashboard_LightsThePortButton_AndShowsTheHubWindow()
        {
            var bar = new InsAppBar();
            try
            {
                bar.Show();
                // Load sets ShowInTaskbar, which recreates the window; Mono leaves the new handle
                // to the next use (.NET makes it at once), so it is made here.
                System.IntPtr handle = bar.Handle;
                InsMain hub = Application.OpenForms.OfType<InsMain>().Single();
                Assert.True(hub.Visible);

                // The SPRINT port gets its status button; the hub's own '_' ports get none.
                Assert.True(HubFixture.Pump(() => PortButtons(bar).Any(b => b.Text == "SPRINT"), 15000), "no SPRINT button");
                Assert.DoesNotContain(PortButtons(bar), b => b.Text.StartsWith("_"));

                // A port status report from the hub lights the SPRINT button (red until then).
                ToolStripItem sprint = PortButtons(bar).Single(b => b.Text == "SPRINT");
                ImageList lights = (ImageList)typeof(InsAppBar).GetField("m_imgIndicators", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bar);
                System.Drawing.Color red = ((System.Drawing.Bitmap)lights.Images[0]).GetPixel(8, 8);
                Assert.Equal(red, ((System.Drawing.Bitmap)sprint.Image).GetPixel(8, 8));
                m_hub.Manager.GetStatus(m_hub.SprintUid, null);
                Assert.True(HubFixture.Pump(() => ((System.Drawing.Bitmap)sprint.Image).GetPixel(8, 8) != red, 15000), "status light not updated");

                hub.Close();
                Assert.False(hub.Visible);
                Ui.Tool(bar, "m_tsBtnHubCfg").PerformClick();
                Assert.True(hub.Visible);
                hub.Dispose();
            }
            finally
            {
                // The dashboard lives as long as the program: it never lets go of the hub
                // configuration's events, and closing it saves the program's settings. Here it is
                // unhooked and hidden before the next test.
                const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                m_config.UnsubscribePortStatus((HubConfigMain.UpdatePortStatus)System.Delegate.CreateDelegate(typeof(HubConfigMain.UpdatePortStatus), bar, typeof(InsAppBar).GetMethod("PortStatusUpdated", flags)));
                m_config.UnsubscribeConfigDelegate((HubConfigMain.ConfigDelegate)System.Delegate.CreateDelegate(typeof(HubConfigMain.ConfigDelegate), bar, typeof(InsAppBar).GetMethod("ConfigUpdated", flags)));
                HubFixture.Pump(() => false, 300);
                foreach (InsMain hub in Application.OpenForms.OfType<InsMain>().ToArray())
                    hub.Dispose();
                bar.Hide();
            }
        }
    }
}
