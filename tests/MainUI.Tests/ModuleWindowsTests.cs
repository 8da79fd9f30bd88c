using System;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.ModuleConfigForms;
using Ixmebex.SensorGraphicalDisplay;
using Ixmebex.SystemPage;
using Ixmebex.UIControls;
using Ixmebex.UISubseaINS;
using Xunit;

namespace MainUI.Tests
{
    /// <summary>
    /// The unit windows, opened from the running main window the way a user opens them: a click
    /// on a menu item, or on an entry of a status light's right-click menu ("light/entry").
    /// </summary>
    public class ModuleWindowsTests : IClassFixture<MainUiFixture>
    {
        private readonly MainUiFixture m_ui;

        public ModuleWindowsTests(MainUiFixture ui)
        {
            m_ui = ui;
        }

        /// <summary>
        /// An offered entry opens its window, which asks the unit for its values (query) and shows
        /// the reply (the label named, shown); closing it frees the main window's child window
        /// slot. The key stand-in reports no key, so the INS and aiding entries are not offered
        /// (window null).
        /// </summary>
        [Theory]
        [InlineData("ledLodestar/Configure", typeof(Lodestar), "sys autoshutdown", "lblSensorType", "Sprint700")]
        [InlineData("PCPortsToolStripMenuItem", typeof(Output), null, null, null)]
        [InlineData("LodestarPortsToolStripMenuItem", typeof(LS_Output), "trig", null, null)]
        [InlineData("TimeSynchToolStripMenuItem", typeof(TimeSynch), "tsys list", null, null)]
        [InlineData("LoggingToolStripMenuItem", typeof(Logging), null, null, null)]
        [InlineData("ConfigureRemotePointsToolStripMenuItem", typeof(RemotePoints), "sys la", null, null)]
        [InlineData("sensorOffsetsToolStripMenuItem", typeof(ViewSensorOffset), "xpos la", null, null)]
        [InlineData("ExportConfigurationAndLogFilesToolStripMenuItem", typeof(FmExport_Sprint_Cfg), null, null, null)]
        [InlineData("StatisticsToolStripMenuItem", typeof(FmINSStatistics), null, null, null)]
        [InlineData("ViewCommsToolStripMenuItem", typeof(FmViewCommsMap), null, null, null)]
        [InlineData("AboutToolStripMenuItem", typeof(Splash), null, null, null)]
        [InlineData("INSSettingsToolStripMenuItem", null, null, null, null)]
        public void MenuOrLight_OpensItsWindowOrRefusesWithoutKey(string entry, Type window, string query, string label, string shown)
        {
            // The menus follow the unit's configuration and the hub's licence report.
            var spacer = m_ui.Field<ToolStripStatusLabel>("stsSpacer");
            var insMenu = m_ui.Field<ToolStripMenuItem>("INSToolStripMenuItem");
            Assert.True(MainUiFixture.Wait(() => SystemCfg.GetCfg().Initialised && m_ui.Ui(() => insMenu.Enabled && spacer.Text.StartsWith("Dongle: Invalid")), 60000),
                "unit configuration or licence state not received");

            ToolStripItem item = Entry(entry);
            Assert.Equal(window != null, m_ui.Ui(() => Offered(item)));
            if (window == null)
                return;

            int seen = m_ui.UnitLines.Length;
            m_ui.Form.BeginInvoke(new Action(item.PerformClick));   // modal windows hold the UI thread
            Form form = null;
            Assert.True(MainUiFixture.Wait(() => (form = m_ui.Ui(() => Application.OpenForms.Cast<Form>()
                .FirstOrDefault(f => window.IsInstanceOfType(f) && f.Visible))) != null, 15000), window.Name + " not opened");
            try
            {
                if (query != null)
                    Assert.True(MainUiFixture.Wait(() => m_ui.UnitLines.Skip(seen).Contains("cmd: " + query), 30000), query + " not sent to the unit");
                if (label != null)
                    Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => form.Controls.Find(label, true).Single().Text) == shown, 15000), label + " not shown");
            }
            finally
            {
                m_ui.Ui(() => { form.Close(); return 0; });
            }
            Assert.True(MainUiFixture.Wait(() => m_ui.Ui(() => form.IsDisposed || !form.Visible) && m_ui.Field<Form>("m_activeForm") == null, 10000),
                window.Name + " not closed");
        }

        /// <summary>A menu item, or the entry of a light's menu as the right button builds it.</summary>
        private ToolStripItem Entry(string entry)
        {
            string[] parts = entry.Split('/');
            if (parts.Length == 1)
                return m_ui.Field<ToolStripItem>(entry);
            var led = m_ui.Field<Led>(parts[0]);
            m_ui.Call("Led_MouseDown", led, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            return m_ui.Ui(() => led.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => parts[1].Split('|').Contains(i.Text)));
        }

        /// <summary>What a user can click: the entry and the menus above it enabled and shown.</summary>
        private static bool Offered(ToolStripItem item)
        {
            for (ToolStripItem i = item; i != null; i = i.OwnerItem)
                if (!i.Enabled || !i.Available)
                    return false;
            return true;
        }
    }
}
