using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.AlarmPage;
using Ixmebex.FeedPages;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// The hub alarm link of the main UI: the alarm port (hub _SprintAlarms), the flashing alarm
    /// button that alarm telegrams raise, and the alarm viewer that the button opens. An alarm
    /// still to be acknowledged keeps the button up; it goes once every listed alarm is
    /// acknowledged. Create it on the UI thread.
    /// </summary>
    public class HubAlarms : IDisposable
    {
        private readonly AlarmPort m_port;
        private ParseAlarms m_parser = new ParseAlarms();
        private readonly AlarmButtonForm m_button = new AlarmButtonForm();
        private readonly FmAlarmViewer m_viewer = new FmAlarmViewer();

        public HubAlarms(AlarmPortCfg cfg)
        {
            m_port = new AlarmPort(cfg ?? new AlarmPortCfg());
            m_port.SetPort();

            // The button lives in the screen's bottom right corner and is created now, so
            // telegrams from the port's thread can be marshalled to it.
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            m_button.StartPosition = FormStartPosition.Manual;
            m_button.Location = new Point(area.Right - m_button.Width - 10, area.Bottom - m_button.Height - 10);
            m_button.CreateControl();
            IntPtr handle = m_button.Handle;
            m_button.Click += AlarmButton_Click;

            m_port.SubscribeToTelegrams(AlarmTelegram);
            m_port.Connect();
        }

        private void AlarmTelegram(TelegramWrapper tw)
        {
            if (m_button.IsDisposed)
                return;
            if (m_button.InvokeRequired)
            {
                m_button.BeginInvoke(new ParseByteStream.TelegramReceivedEvent(AlarmTelegram), tw);
                return;
            }

            if (!m_parser.ProcessData(ref tw))
                return;
            // The unit repeats an alarm while it stands: only a new alarm or a change of its state
            // starts the button flashing again.
            string src = m_parser.GetParam("Header");
            string type = m_parser.GetParam("AlarmNo");
            AlarmStore old = AlarmStore.m_alarmList.FirstOrDefault(a => a.m_src == src && a.m_type == type);
            AlarmStore alarm = AlarmStore.AddAlarm(ref m_parser);
            bool bNews = old == null || old.m_bAcknowledged != alarm.m_bAcknowledged || old.m_bCondition != alarm.m_bCondition;
            RefreshButton(bNews);
        }

        private void RefreshButton(bool bNews)
        {
            bool bOpen = AlarmStore.m_alarmList.Any(a => !a.m_bAcknowledged);
            if (bOpen)
            {
                m_button.On = true;
                if (bNews || !m_button.Visible)
                    m_button.Flashing = true;
                if (!m_button.Visible)
                    m_button.Show();
            }
            else if (m_button.Visible)
            {
                m_button.Flashing = false;
                m_button.On = false;
                m_button.Hide();
            }
        }

        private void AlarmButton_Click(object sender, AlarmButtonPressedEventArgs e)
        {
            // Seen: the light stays lit but stops flashing while alarms wait for acknowledgement.
            m_button.Flashing = false;
            if (m_viewer.Visible)
                m_viewer.BringToFront();
            else
                m_viewer.Show();
        }

        public void Dispose()
        {
            m_port.Disconnect();
            m_viewer.Dispose();
            m_button.Dispose();
        }
    }
}
