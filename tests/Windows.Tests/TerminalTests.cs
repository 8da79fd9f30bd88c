/*
 * Drives the terminal window (UcTerminal in Terminal) against the unit behind the hub, where
 * m_hub.UnitLines records each line the unit received. One test logs to a fresh temp folder, sends
 * a typed command and checks the timed, coloured reply. It then sends a script file and switches
 * command mode, and finally reads the log file written meanwhile. File dialogs are preset through
 * their private fields and answered with a queued click on "Open".
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ixmebex.ToolsForms;
using Ixmebex.UISubseaINS;
using XPTable.Models;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 4: the terminal window (Terminal hosting UcTerminal) talks to the unit through the hub.
    /// </summary>
    [Collection("Hub")]
    public class TerminalTests
    {
        private readonly HubFixture m_hub;

        public TerminalTests(HubFixture hub)
        {
            m_hub = hub;
            m_hub.EnsureLinks();
        }

        private static void Type(UcTerminal uc, string cmd)
        {
            // Puts the command in tbCmd and raises OnKeyPress with '\r', the Enter key that sends
            // it.
            TextBox tb = Ui.Find<TextBox>(uc, "tbCmd");
            tb.Text = cmd;
            Ui.Raise(tb, "OnKeyPress", new KeyPressEventArgs('\r'));
        }

        /// <summary>
        /// Picks a file in the control's file dialog as the user would.
        /// </summary>
        private static void Pick(UcTerminal uc, string dialog, string file)
        {
            // Reads the control's private dialog field by name and presets its FileName. The
            // caller must then click the button that opens that dialog.
            var ofd = (FileDialog)typeof(UcTerminal).GetField(dialog, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(uc);
            ofd.FileName = file;
            Ui.Answer<Form>(f => Ui.All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick());
        }

        [Fact]
        public void Terminal_SendsCommandsAndFiles_ShowsTimedReplies_HighlightsAndLogs()
        {
            // A folder unique to this run, so an earlier run's log files cannot match the search
            // below.
            string dir = Path.Combine(Path.GetTempPath(), "WinTerm_" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var fm = new Terminal())
            {
                fm.Show();
                UcTerminal uc = Ui.Find<UcTerminal>(fm);
                Table table = Ui.Find<Table>(uc);

                // Log to file: pick the folder, then start logging.
                Pick(uc, "ofdUserFolder", Path.Combine(dir, "x.txt"));
                Ui.Find<Button>(uc, "m_tbnBrowse").PerformClick();
                Ui.Find<Button>(uc, "m_btnWriteToFile").PerformClick();

                // The filter "version" is expected to turn the reply "SPRINT VERSION 9.9.9" red,
                // so the match ignores case.
                Ui.Find<TextBox>(uc, "m_tbFilter").Text = "version";
                Type(uc, "ver");
                Assert.True(HubFixture.Pump(() => table.TableModel.Rows.Any(r => r.Cells[1].Text == "SPRINT VERSION 9.9.9"), 15000), "reply not shown");
                Row reply = table.TableModel.Rows.First(r => r.Cells[1].Text == "SPRINT VERSION 9.9.9");
                // Time column in the form hours:minutes:seconds with two decimal places, e.g.
                // "12:34:56.78".
                Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d\.\d\d$"), reply.Cells[0].Text);
                Assert.Equal(System.Drawing.Color.Red, reply.ForeColor);
                Assert.Contains(table.TableModel.Rows, r => r.Cells[1].Text == "ver" && r.ForeColor == System.Drawing.Color.DarkCyan);

                string script = Path.Combine(dir, "script.txt");
                // Two lines; waiting for the last and then checking the first shows both were sent
                // one by one.
                File.WriteAllText(script, "tsys time\nsys mac\n");
                Pick(uc, "ofdLoadFile", script);
                Ui.Find<Button>(uc, "btnLoad").PerformClick();
                Assert.True(HubFixture.Pump(() => m_hub.UnitLines.Contains("cmd: sys mac"), 15000), "file not sent line by line: " + string.Join("|", m_hub.UnitLines));
                Assert.Contains("cmd: tsys time", m_hub.UnitLines);

                Ui.Find<CheckBox>(uc, "cbCommandMode").Checked = true;
                // Setting command mode sends "cmd" to the unit.
                Assert.True(HubFixture.Pump(() => m_hub.UnitLines.Count(l => l == "cmd: cmd") > 0, 15000), "command mode not set");

                // A second click on the same button ends logging before the file is read.
                Ui.Find<Button>(uc, "m_btnWriteToFile").PerformClick();
                // The log is written under _CommsLogFiles in the picked folder, and exactly one
                // Sprint_Terminal file is expected.
                string log = Directory.GetFiles(Path.Combine(dir, "_CommsLogFiles"), "Sprint_Terminal_*.txt").Single();
                Assert.Contains("SPRINT VERSION 9.9.9", File.ReadAllText(log));

                fm.Exit();
            }
        }
    }
}
