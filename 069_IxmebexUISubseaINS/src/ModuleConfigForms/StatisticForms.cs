/*
 * Keeps and shows statistics for aiding sources and for the INS solution. FmObservationStatistic
 * holds a history of observations limited by age and draws it as a list under a summary line. Each
 * subclass subscribes, in its private constructor, to one parser's decoded-observation event and
 * passes AddObservation a rejected flag and values in the same order as the column names it gave
 * the base. History is locked because observations are added outside the UI and read by
 * RefreshDisplay, which BeginInvoke runs on the form's thread. FmINSStatistics instead reads the
 * INSStatisticsData fields once a second while it is visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.A5Wrapper;
using Ixmebex.INSUtilityLib;
using Ixmebex.MessageParser;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// The statistics of one aiding source: each observation status the unit sends (accepted or
    /// rejected, Mahalanobis distance, residuals) is kept for MaxHistoryLengthInSecs; the window
    /// lists them, newest first, under a summary of the counts, the accepted share and the mean
    /// of each value.
    /// </summary>
    public class FmObservationStatistic : Form
    {
        /// <summary>How long observations are kept, in seconds (the chart history length).</summary>
        public static long MaxHistoryLengthInSecs { get; set; } = 600;

        /// <summary>
        /// One received observation; Values[i] belongs to m_valueNames[i], so it fills list column
        /// i + 2 and feeds the i-th mean in Summary.
        /// </summary>
        protected class Observation
        {
            public DateTime Time;
            public bool Rejected;
            public double[] Values;
        }

        /// <summary>
        /// Column headings after Time and Status. Summary indexes each observation's Values by
        /// these positions, so every AddObservation call must pass at least as many values as there
        /// are names.
        /// </summary>
        private readonly string[] m_valueNames;
        /// <summary>
        /// Shared between AddObservation and the display code; every access takes a lock on this
        /// list.
        /// </summary>
        private readonly List<Observation> m_history = new List<Observation>();
        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, Name = "lvObservations" };
        private readonly Label m_summary = new Label { Dock = DockStyle.Top, AutoSize = true, Name = "lblSummary" };

        /// <summary>
        /// The summary is set at once, so a new window reads "Observations 0  Accepted 0 (0%)
        /// Rejected 0" before any data arrives.
        /// </summary>
        protected FmObservationStatistic(string title, params string[] valueNames)
        {
            Text = title;
            Size = new System.Drawing.Size(640, 400);
            m_valueNames = valueNames;
            m_list.Columns.Add("Time (UTC)", 140);
            m_list.Columns.Add("Status", 80);
            foreach (var name in valueNames)
                m_list.Columns.Add(name, 90);
            Controls.Add(m_list);
            Controls.Add(m_summary);
            m_summary.Text = Summary;
        }

        /// <summary>"Observations n  Accepted a (p%)  Rejected r" and the mean of each value.</summary>
        private string Summary
        {
            get
            {
                lock (m_history)
                {
                    // Example: 10 observations with 3 rejected give "Observations 10  Accepted 7
                    // (70%)  Rejected 3"; the n == 0 branch avoids dividing by zero.
                    int n = m_history.Count, rejected = m_history.Count(o => o.Rejected);
                    string s = string.Format(CultureInfo.InvariantCulture, "Observations {0}  Accepted {1} ({2:F0}%)  Rejected {3}",
                        n, n - rejected, n == 0 ? 0.0 : 100.0 * (n - rejected) / n, rejected);
                    // The n > 0 test matters because Average throws on an empty sequence.
                    for (int i = 0; i < m_valueNames.Length && n > 0; i++)
                        s += string.Format(CultureInfo.InvariantCulture, "  Mean {0} {1:F3}", m_valueNames[i], m_history.Average(o => o.Values[i]));
                    return s;
                }
            }
        }

        /// <summary>
        /// Stamps the observation with the current UTC time rather than any time in the telegram,
        /// then trims the history and asks the window to redraw.
        /// </summary>
        protected void AddObservation(bool rejected, params double[] values)
        {
            var now = DateTime.UtcNow;
            lock (m_history)
            {
                m_history.Add(new Observation { Time = now, Rejected = rejected, Values = values });
                // Age is measured from the newest arrival. With the default of 600, an entry 600.5
                // s old is removed and one exactly 600 s old stays. Trimming only happens when a
                // new observation arrives, so if the source stops, the last entries stay listed.
                m_history.RemoveAll(o => (now - o.Time).TotalSeconds > MaxHistoryLengthInSecs);
            }
            // BeginInvoke needs a window handle, so before the form is first shown nothing is
            // posted. The history still fills, and OnVisibleChanged draws it when the window
            // appears.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(RefreshDisplay));
        }

        /// <summary>
        /// Reads a decoded floating-point parameter by name, for use as a statistic value.
        /// </summary>
        protected static double Value(TelegramParser tp, string name)
        {
            return tp.DGetParam(name);
        }

        /// <summary>
        /// The summary is updated even while hidden, but the list is rebuilt from scratch only when
        /// visible, one row per kept observation.
        /// </summary>
        public void RefreshDisplay()
        {
            m_summary.Text = Summary;
            if (!Visible)
                return;
            m_list.BeginUpdate();
            m_list.Items.Clear();
            lock (m_history)
            {
                // Enumerable.Reverse yields a reversed copy for newest-first rows; List.Reverse
                // would reorder the history itself.
                foreach (var o in Enumerable.Reverse(m_history))
                {
                    // Time is shown to a tenth of a second; each value is shown with three
                    // decimals.
                    var cells = new List<string> { o.Time.ToString("HH:mm:ss.f", CultureInfo.InvariantCulture), o.Rejected ? "Rejected" : "Accepted" };
                    cells.AddRange(o.Values.Select(v => v.ToString("F3", CultureInfo.InvariantCulture)));
                    m_list.Items.Add(new ListViewItem(cells.ToArray()));
                }
            }
            m_list.EndUpdate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
                RefreshDisplay();
        }

        /// <summary>
        /// A user close only hides the form, so the singleton, its history and its parser
        /// subscription live on. Other close reasons go ahead.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }

    public class FmUSBLStatistic : FmObservationStatistic
    {
        /// <summary>
        /// The one window of this kind.
        /// </summary>
        private static FmUSBLStatistic s_form;
        /// <summary>
        /// Creates the window on first use and again after it has been disposed, so callers always
        /// get a usable form.
        /// </summary>
        public static FmUSBLStatistic GetUSBLStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmUSBLStatistic()) : s_form;

        private FmUSBLStatistic() : base("USBL Aiding", "Mahalanobis", "Residual Lat", "Residual Long", "Residual Depth")
        {
            // Subscribing here ties one subscription to each created window.
            ObservationStatusMessageBin_USBLParser.SubscribeToDecodeData(OnObservation);
        }

        private void OnObservation(TelegramParser tp, TelegramWrapper tw)
        {
            // A nonzero "reject" parameter counts as rejected. The four values follow the column
            // order given to the base constructor.
            AddObservation(tp.I64GetParam("reject") != 0, Value(tp, "mahad"), Value(tp, "ResidualLat"), Value(tp, "ResidualLong"), Value(tp, "ResidualDepth"));
        }
    }

    public class FmGPSStatistic : FmObservationStatistic
    {
        private static FmGPSStatistic s_form;
        public static FmGPSStatistic GetGPSStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmGPSStatistic()) : s_form;

        private FmGPSStatistic() : base("GPS Aiding", "Mahalanobis", "Residual Lat", "Residual Long", "Residual Depth")
        {
            ObservationStatusMessageBin_GPSParser.SubscribeToDecodeData(OnObservation);
        }

        private void OnObservation(TelegramParser tp, TelegramWrapper tw)
        {
            AddObservation(tp.I64GetParam("reject") != 0, Value(tp, "mahad"), Value(tp, "ResidualLat"), Value(tp, "ResidualLong"), Value(tp, "ResidualDepth"));
        }
    }

    public class FmExternalPositionStatistic : FmObservationStatistic
    {
        private static FmExternalPositionStatistic s_form;
        public static FmExternalPositionStatistic GetXPOSStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmExternalPositionStatistic()) : s_form;

        private FmExternalPositionStatistic() : base("External Position Aiding", "Mahalanobis", "Residual Lat", "Residual Long", "Residual Depth")
        {
            ObservationStatusMessageBin_XPOSParser.SubscribeToDecodeData(OnObservation);
        }

        private void OnObservation(TelegramParser tp, TelegramWrapper tw)
        {
            AddObservation(tp.I64GetParam("reject") != 0, Value(tp, "mahad"), Value(tp, "ResidualLat"), Value(tp, "ResidualLong"), Value(tp, "ResidualDepth"));
        }
    }

    public class FmPressureDepthStatistic : FmObservationStatistic
    {
        private static FmPressureDepthStatistic s_form;
        public static FmPressureDepthStatistic GetDepthStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmPressureDepthStatistic()) : s_form;

        private FmPressureDepthStatistic() : base("Pressure Depth Aiding", "Mahalanobis", "Residual Depth")
        {
            ObservationStatusMessageBin_DepthParser.SubscribeToDecodeData(OnObservation);
        }

        private void OnObservation(TelegramParser tp, TelegramWrapper tw)
        {
            // Only two values are passed, matching the two column names of the depth window.
            AddObservation(tp.I64GetParam("reject") != 0, Value(tp, "mahad"), Value(tp, "ResidualDepth"));
        }
    }

    public class FmLBLStatistic : FmObservationStatistic
    {
        private static FmLBLStatistic s_form;
        public static FmLBLStatistic GetLBLStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmLBLStatistic()) : s_form;

        private FmLBLStatistic() : base("LBL Aiding", "Beacon", "Residual", "Sound Velocity")
        {
            ObservationStatusMessageBin_LBLParser.SubscribeToDecodeData(OnObservation);
        }

        /// <summary>
        /// The beacon address is stored as a number like the other values, so it is shown with
        /// three decimals and averaged in the summary.
        /// </summary>
        private void OnObservation(ILblObservation obs)
        {
            AddObservation(obs.IsRejected, obs.Address, obs.Residual, obs.SoundVelocity);
        }
    }

    public class FmDVLStatistic : FmObservationStatistic
    {
        private static FmDVLStatistic s_form;
        public static FmDVLStatistic GetDVLStatistic() => s_form == null || s_form.IsDisposed ? (s_form = new FmDVLStatistic()) : s_form;

        private FmDVLStatistic() : base("DVL Aiding", "Sound Velocity", "Beam 1", "Beam 2", "Beam 3", "Beam 4")
        {
            ObservationStatusMessageBin_DVLParser.SubscribeToDvlObservation(OnObservation);
        }

        private void OnObservation(IDvlObservation obs)
        {
            // A missing residual array is treated as empty.
            var r = obs.Residuals ?? new float[0];
            AddObservation(obs.Rejected, obs.SoundVelocity, Beam(r, 0), Beam(r, 1), Beam(r, 2), Beam(r, 3));
        }

        /// <summary>
        /// A beam with no residual is shown as 0.000 and counts as zero in that beam's mean.
        /// </summary>
        private static double Beam(float[] residuals, int i) => i < residuals.Length ? residuals[i] : 0.0;
    }

    /// <summary>
    /// The INS solution as the statistics store (INSStatisticsData) holds it: position,
    /// velocity, attitude, quality, sensor biases and DVL errors with their standard
    /// deviations, refreshed every second.
    /// </summary>
    public class FmINSStatistics : Form
    {
        /// <summary>
        /// The one INS statistics window, recreated after disposal like the aiding windows.
        /// </summary>
        private static FmINSStatistics s_form;
        public static FmINSStatistics GetFormINSStatistics() => s_form == null || s_form.IsDisposed ? (s_form = new FmINSStatistics()) : s_form;

        private readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, Name = "lvIns" };
        /// <summary>
        /// A Windows Forms timer fires its Tick on the UI thread, so RefreshDisplay can touch the
        /// list directly.
        /// </summary>
        private readonly Timer m_timer = new Timer { Interval = 1000 };

        /// <summary>
        /// The row index in the list equals the index here; RefreshDisplay relies on that order.
        /// Each entry is read again on every tick, so it shows the current value of the static
        /// field.
        /// </summary>
        private static readonly (string Name, Func<string> Value)[] s_values =
        {
            ("Navigation valid", () => INSStatisticsData.m_bNavValid.ToString()),
            ("Time of validity", () => INSStatisticsData.m_insNavUTCTOV.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)),
            ("Latitude (deg)", () => F(INSStatisticsData.m_insLat) + " " + INSStatisticsData.m_insNs),
            ("Longitude (deg)", () => F(INSStatisticsData.m_insLong) + " " + INSStatisticsData.m_insEw),
            ("North (m)", () => F(INSStatisticsData.m_insNorth)),
            ("East (m)", () => F(INSStatisticsData.m_insEast)),
            ("Depth (m)", () => F(INSStatisticsData.m_insDepth)),
            ("Altitude (m)", () => F(INSStatisticsData.m_insAltitude)),
            ("Velocity N/E/D (m/s)", () => F(INSStatisticsData.m_insVelNorth) + " " + F(INSStatisticsData.m_insVelEast) + " " + F(INSStatisticsData.m_insVelDown)),
            ("Velocity Fwd/Stbd/Down (m/s)", () => F(INSStatisticsData.m_insVelbFwd) + " " + F(INSStatisticsData.m_insVelbStbd) + " " + F(INSStatisticsData.m_insVelbDown)),
            ("Heading/Pitch/Roll (deg)", () => F(INSStatisticsData.m_insHeading) + " " + F(INSStatisticsData.m_insPitch) + " " + F(INSStatisticsData.m_insRoll)),
            ("Quality valid", () => INSStatisticsData.m_bNavQualValid.ToString()),
            ("1DRMS (m)", () => F(INSStatisticsData.m_1Drms)),
            ("Semi major/minor (m)", () => F(INSStatisticsData.m_semiMajor) + " " + F(INSStatisticsData.m_semiMinor)),
            ("Direction of major (deg)", () => F(INSStatisticsData.m_qualDirPMaj)),
            ("Depth quality (m)", () => F(INSStatisticsData.m_qualDepth)),
            ("Velocity quality (m/s)", () => F(INSStatisticsData.m_velMajorMinor) + " " + F(INSStatisticsData.m_qualVelDown)),
            ("Heading quality (deg)", () => F(INSStatisticsData.m_qualHeading)),
            ("Levelling quality (deg)", () => F(INSStatisticsData.m_qualLevNe)),
            ("Gyro bias X/Y/Z", () => F(INSStatisticsData.m_biasGyroX) + " " + F(INSStatisticsData.m_biasGyroY) + " " + F(INSStatisticsData.m_biasGyroZ)),
            ("Gyro bias SD X/Y/Z", () => F(INSStatisticsData.m_stdBiasGyroX) + " " + F(INSStatisticsData.m_stdBiasGyroY) + " " + F(INSStatisticsData.m_stdBiasGyroZ)),
            ("Accel bias X/Y/Z", () => F(INSStatisticsData.m_biasAccX) + " " + F(INSStatisticsData.m_biasAccY) + " " + F(INSStatisticsData.m_biasAccZ)),
            ("Accel bias SD X/Y/Z", () => F(INSStatisticsData.m_stdBiasAccX) + " " + F(INSStatisticsData.m_stdBiasAccY) + " " + F(INSStatisticsData.m_stdBiasAccZ)),
            ("DVL scale factor error (SD)", () => F(INSStatisticsData.m_dvlScaleFactorErr) + " (" + F(INSStatisticsData.m_dvlStdScaleFactorErr) + ")"),
            ("DVL mounting error a/b/g", () => F(INSStatisticsData.m_dvlMAAplhaErr) + " " + F(INSStatisticsData.m_dvlMABetaErr) + " " + F(INSStatisticsData.m_dvlMAGammaErr)),
            ("DVL mounting error SD a/b/g", () => F(INSStatisticsData.m_dvlStdMAAplhaErr) + " " + F(INSStatisticsData.m_dvlStdMABetaErr) + " " + F(INSStatisticsData.m_dvlStdMAGammaErr)),
        };

        /// <summary>
        /// Four decimals and an invariant culture, so decimal separators do not depend on the
        /// machine's settings.
        /// </summary>
        private static string F(double v) => v.ToString("F4", CultureInfo.InvariantCulture);

        private FmINSStatistics()
        {
            Text = "INS Statistics";
            Size = new System.Drawing.Size(520, 560);
            m_list.Columns.Add("Value", 220);
            m_list.Columns.Add("", 260);
            // Rows are created once with an empty value; RefreshDisplay only rewrites the second
            // cell.
            foreach (var v in s_values)
                m_list.Items.Add(new ListViewItem(new[] { v.Name, "" }));
            Controls.Add(m_list);
            m_timer.Tick += (s, e) => RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            for (int i = 0; i < s_values.Length; i++)
                m_list.Items[i].SubItems[1].Text = s_values[i].Value();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Polling runs only while the window is shown and stops when it is hidden.
            m_timer.Enabled = Visible;
            if (Visible)
                RefreshDisplay();
        }

        /// <summary>
        /// As with the aiding windows, a user close hides the form so the singleton survives.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
