/*
 * Opens the hub console on the shared hub and selects its SPRINT port. It then starts the comms
 * monitor from the menu and checks, through the monitor's table, each monitor feature. The port's
 * telegrams appear as text, and a folder picked through the browse dialog receives a log file. Hex
 * display shows bytes, pausing stops new rows, and closing the monitor removes the snoop port and
 * its pipes from the hub configuration.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.CommsMonitor;
using Ixmebex.FeedPages;
using Ixmebex.InsConsole;
using XPTable.Models;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 2: the comms monitor opened on a port of the hub window snoops it through the hub.
    /// </summary>
    [Collection("Hub")]
    public class CommsMonitorTests
    {
        private readonly HubFixture m_hub;
        /// <summary>
        /// This is the hub's configuration object, used to watch the snoop port appear and
        /// disappear.
        /// </summary>
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        public CommsMonitorTests(HubFixture hub)
        {
            m_hub = hub;
            m_hub.EnsureLinks();
        }

        /// <summary>
        /// Joins the cells of the newest row with spaces. An empty table gives "".
        /// </summary>
        private static string LastText(Table table)
        {
            Row row = table.TableModel.Rows.LastOrDefault();
            return row == null ? "" : string.Join(" ", row.Cells.Select(c => c.Text));
        }

        [Fact]
        public void Monitor_SnoopsPortInAsciiAndHex_PausesAndRemovesSnoopPortOnClose()
        {
            using (var fm = new InsMain(m_hub.Manager))
            {
                fm.Show();
                Assert.True(HubFixture.Pump(() => Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BSPRINT") != null, 15000), "SPRINT not drawn");
                // OnClick is raised directly on the port's button to select SPRINT before the
                // monitor menu item opens for it.
                Ui.Raise(Ui.Find<Button>(Ui.Find<UcFeeds>(fm), "BSPRINT"), "OnClick", System.EventArgs.Empty);
                Ui.Menu(fm, "m_mnuMonitor").PerformClick();

                FmMonitor monitor = Application.OpenForms.OfType<FmMonitor>().Single();
                Table table = Ui.Find<Table>(monitor);
                Assert.True(HubFixture.Pump(() => table.TableModel.Rows.Count > 0, 20000), "no telegrams snooped");
                // While the monitor is open, the hub has an extra port named SPRINT_Monitor.
                Assert.NotNull(m_config.FindPortFromName("SPRINT_Monitor"));
                Assert.True(HubFixture.Pump(() => LastText(table).Contains("ALR,120530.00"), 10000), "ASCII line not shown: " + LastText(table));

                // To File: pick a folder, log for a while, stop.
                string dir = Path.Combine(Path.GetTempPath(), "WinMon_" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                UcMonitor uc = Ui.Find<UcMonitor>(monitor);
                var ofd = (FileDialog)typeof(UcMonitor).GetField("ofdUserFolder", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(uc);
                ofd.FileName = Path.Combine(dir, "x.txt");
                // The handler that presses Open is registered before Browse is clicked, so the
                // dialog Browse shows is answered.
                Ui.Answer<Form>(f => Ui.All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick());
                Ui.Find<Button>(uc, "m_tbnBrowse").PerformClick();
                Ui.Find<Button>(uc, "m_btnWriteToFile").PerformClick();
                int logged = table.TableModel.Rows.Count;
                // Waiting for at least two more rows means some lines were logged before writing
                // stops.
                Assert.True(HubFixture.Pump(() => table.TableModel.Rows.Count > logged + 1, 10000));
                Ui.Find<Button>(uc, "m_btnWriteToFile").PerformClick();
                // The log goes under a _CommsLogFiles subfolder of the chosen folder, named after
                // the port.
                string log = Directory.GetFiles(Path.Combine(dir, "_CommsLogFiles"), "SPRINT_*.txt").Single();
                Assert.Contains("Heading sensor timeout", File.ReadAllText(log));

                Ui.Find<Button>(monitor, "m_btnShowHEX").PerformClick();
                // After the switch, the newest row shows the line's bytes as dash-separated hex.
                Assert.True(HubFixture.Pump(() => LastText(table).Contains("24-49-49-41-4C-52"), 10000), "hex not shown: " + LastText(table));

                Ui.Find<Button>(monitor, "m_btnPlay").PerformClick();
                // A 500 ms wait lets rows already on their way arrive. After that, 1500 ms must
                // add none while paused.
                HubFixture.Pump(() => false, 500);
                int paused = table.TableModel.Rows.Count;
                HubFixture.Pump(() => false, 1500);
                Assert.Equal(paused, table.TableModel.Rows.Count);

                monitor.Close();
                // Closing the monitor removes the snoop port, and every pipe whose name starts
                // with it.
                Assert.True(HubFixture.Pump(() => m_config.FindPortFromName("SPRINT_Monitor") == null, 15000), "snoop port left in the hub");
                Assert.Empty(m_config.m_pipeList.Where(p => p.Name.StartsWith("SPRINT_Monitor")));
            }
        }
    }
}
