/*
 * Drives the alarm path end to end against the shared hub fixture. HubAlarms is created from the
 * fixture's alarm configuration, and its private button and viewer are pulled out by reflection.
 * The test waits for the unit's alarm line to raise the flashing button, clicks it to open the
 * viewer, and acknowledges the listed alarm. It then waits for the acknowledgement to reach the
 * unit. A second test checks that the button's sound player follows the AlarmAudioEnabled setting
 * while the form is open.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.AlarmPage;
using Ixmebex.UISubseaINS;
using Shared.Tests;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// Job 5: alarm telegrams from the unit raise the alarm button; the viewer lists them and
    /// acknowledges the selected one back through the hub.
    /// </summary>
    [Collection("Hub")]
    public class AlarmTests
    {
        private readonly HubFixture m_hub;

        public AlarmTests(HubFixture hub)
        {
            m_hub = hub;
            // EnsureLinks is called by each test, so the hub links are up whatever order tests run
            // in.
            m_hub.EnsureLinks();
        }

        [Fact]
        public void AlarmLine_RaisesFlashingButton_ViewerListsAndAcknowledges()
        {
            using (var alarms = new HubAlarms(m_hub.AlarmCfg()))
            {
                var button = (AlarmButtonForm)typeof(HubAlarms).GetField("m_button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alarms);
                var viewer = (FmAlarmViewer)typeof(HubAlarms).GetField("m_viewer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alarms);
                // Pump waits up to 15000 ms for the unit's alarm to raise the button.
                Assert.True(HubFixture.Pump(() => button.Visible, 15000), "alarm button not raised");
                Assert.True(button.On && button.Flashing);
                // Single requires exactly one stored alarm. AlarmStore.m_alarmList is static and
                // shared by all tests in the process.
                AlarmStore alarm = AlarmStore.m_alarmList.Single();
                Assert.Equal("II", alarm.m_src);
                Assert.Equal("012", alarm.m_type);
                Assert.Equal("Heading sensor timeout", alarm.m_text);
                Assert.False(alarm.m_bAcknowledged);

                // The user presses the button: the viewer opens with the alarm listed.
                Point(button);
                Assert.True(viewer.Visible);
                // Opening the viewer stops the flashing, though the alarm is not yet acknowledged.
                Assert.False(button.Flashing);
                ListView list = Ui.Find<ListView>(viewer, "lvActive");
                Assert.Equal("Heading sensor timeout", list.Items.Cast<ListViewItem>().Single().SubItems[3].Text);

                // The acknowledge button acts on the selected item, so the item is selected first.
                list.Items[0].Selected = true;
                Ui.Find<Button>(viewer, "btnAck").PerformClick();
                // "$IIACK,012*" + XOR of "IIACK,012" = 0x56
                Assert.True(HubFixture.Pump(() => m_hub.UnitLines.Contains("cmd: $IIACK,012*56"), 15000),
                    "acknowledgement not at the unit: " + string.Join("|", m_hub.UnitLines));
            }
        }

        [Fact]
        public void AlarmAudioSetting_StartsAndStopsTheAlarmSound()
        {
            // Settings.Default is shared. Changing it while the form is open creates or drops the
            // sound player, and the test ends with the setting on.
            var setting = Ixmebex.UISettings.Properties.Settings.Default;
            FieldInfo player = typeof(AlarmButtonForm).GetField("m_soundPlayer", BindingFlags.Instance | BindingFlags.NonPublic);
            setting.AlarmAudioEnabled = true;
            using (var button = new AlarmButtonForm())
            {
                Assert.NotNull(player.GetValue(button));
                setting.AlarmAudioEnabled = false;
                Assert.Null(player.GetValue(button));
                setting.AlarmAudioEnabled = true;
                Assert.NotNull(player.GetValue(button));
            }
        }

        /// <summary>
        /// A left click on the borderless button (mouse down and up inside it).
        /// </summary>
        private static void Point(Form button)
        {
            // The point is the centre of the form, with one click and no wheel delta.
            var at = new MouseEventArgs(MouseButtons.Left, 1, button.Width / 2, button.Height / 2, 0);
            Ui.Raise(button, "OnMouseDown", at);
            Ui.Raise(button, "OnMouseUp", at);
            // DoEvents lets the messages queued by the click handlers run before the caller checks
            // the viewer.
            Application.DoEvents();
        }
    }
}
