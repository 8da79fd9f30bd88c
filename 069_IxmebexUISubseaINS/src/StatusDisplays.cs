using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// Shows how long ago a source last updated ("Last update: 3 s"), in red once that is longer
    /// than WaitPeriodForAlarm seconds.
    /// </summary>
    public class LastUpdateDisplay : Label
    {
        public LastUpdateDisplay()
        {
            AutoSize = true;
            Text = "Last update: -";
        }

        public DateTime LastUpdateTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Seconds without an update after which the display turns red.
        /// </summary>
        public double WaitPeriodForAlarm { get; set; } = 5.0;

        public void RefreshDisplay()
        {
            if (LastUpdateTime == DateTime.MinValue)
            {
                Text = "Last update: -";
                ForeColor = SystemColors.ControlText;
                return;
            }
            double age = Math.Max(0.0, (DateTime.UtcNow - LastUpdateTime).TotalSeconds);
            Text = string.Format("Last update: {0:F0} s", age);
            ForeColor = age > WaitPeriodForAlarm ? Color.Red : SystemColors.ControlText;
        }
    }

    /// <summary>
    /// Counts the observations of an aid and shows how many were accepted.
    /// </summary>
    public class ObservationCounter : Label
    {
        private int m_accepted;
        private int m_total;

        public ObservationCounter()
        {
            AutoSize = true;
            ShowCount();
        }

        public void AddObservationCount(bool accepted)
        {
            m_total++;
            if (accepted) m_accepted++;
            ShowCount();
        }

        public void ResetObservationCount()
        {
            m_accepted = 0;
            m_total = 0;
            ShowCount();
        }

        private void ShowCount()
        {
            Text = string.Format("Accepted: {0}/{1}", m_accepted, m_total);
        }
    }
}
