using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.InsConsole;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;
using Xunit;
using Xunit.Abstractions;

namespace MainUI.Tests
{
    /// <summary>
    /// The dashboard (InsAppBar) opened as a user does, from the main window's Tools menu (its
    /// port buttons are checked in Windows.Tests).
    /// </summary>
    public class DashboardMenuTests : IClassFixture<MainUiFixture>
    {
        private readonly MainUiFixture m_ui;

        public DashboardMenuTests(MainUiFixture ui)
        {
            m_ui = ui;
        }

        [Fact]
        public void ToolsDashboard_OpensOneDashboard()
        {
            var item = m_ui.Field<ToolStripMenuItem>("DashboardToolStripMenuItem");
            m_ui.Ui(() => { item.PerformClick(); return 0; });
            InsAppBar bar = m_ui.Ui(() => Application.OpenForms.OfType<InsAppBar>().Single());
            try
            {
                Assert.True(m_ui.Ui(() => bar.Visible && bar.IsHandleCreated), "dashboard not on screen");

                // Closing hides it; the menu shows the same dashboard again.
                m_ui.Ui(() => { bar.Close(); return 0; });
                Assert.False(m_ui.Ui(() => bar.Visible || bar.IsDisposed));
                m_ui.Ui(() => { item.PerformClick(); return 0; });
                Assert.True(m_ui.Ui(() => bar.Visible && Application.OpenForms.OfType<InsAppBar>().Count() == 1));
            }
            finally
            {
                // The dashboard and its hub window hold the hub configuration's events for the
                // program's life; the next main window in this test host must not reach them.
                m_ui.Ui(() =>
                {
                    HubConfigMain.GetConfig().UnsubscribeConfigDelegate(Hook<HubConfigMain.ConfigDelegate>(bar, "ConfigUpdated"));
                    HubConfigMain.GetConfig().UnsubscribePortStatus(Hook<HubConfigMain.UpdatePortStatus>(bar, "PortStatusUpdated"));
                    foreach (InsMain hub in Application.OpenForms.OfType<InsMain>().Where(h => h.Tag == bar).ToArray())
                        hub.Dispose();
                    return 0;
                });
            }
        }

        private static T Hook<T>(InsAppBar bar, string method) where T : class
        {
            return (T)(object)System.Delegate.CreateDelegate(typeof(T), bar, typeof(InsAppBar).GetMethod(method,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic));
        }
    }
}
