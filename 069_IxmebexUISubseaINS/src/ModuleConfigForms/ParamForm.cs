using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// The shared layout of the unit configuration windows: one row per setting (label, the value
    /// the unit last reported, an edit box) and Apply / Refresh / Close buttons. Apply sends
    /// "command value" for each row the user has edited to differ from the reported value, then
    /// the query commands, whose replies the GenericCfg parsers store and this window shows again.
    /// </summary>
    public class ParamForm : Form
    {
        protected class Row
        {
            public string Command;
            public Func<string> Current;
            public TextBox Edit;
            public Label Shown;
        }

        protected readonly List<Row> m_rows = new List<Row>();
        protected readonly List<string> m_queries = new List<string>();
        protected readonly TableLayoutPanel m_table;
        protected readonly FlowLayoutPanel m_buttons;
        protected readonly Button m_btnApply;
        protected readonly Button m_btnRefresh;
        private readonly Timer m_timer = new Timer { Interval = 1000 };

        protected static ILodestar Port => GenericPage.s_Port;

        protected ParamForm(string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            AutoScroll = true;
            Size = new Size(520, 420);

            m_table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true, AutoScroll = true };
            m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));

            m_buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnClose = new Button { Text = "Close", Name = "btnClose" };
            btnClose.Click += (s, e) => Close();
            m_btnApply = new Button { Text = "Apply", Name = "btnApply" };
            m_btnApply.Click += (s, e) => Apply();
            m_btnRefresh = new Button { Text = "Refresh", Name = "btnRefresh" };
            m_btnRefresh.Click += (s, e) => RequestValues();
            m_buttons.Controls.AddRange(new Control[] { btnClose, m_btnApply, m_btnRefresh });

            Controls.Add(m_table);
            Controls.Add(m_buttons);

            // Only some parsers tell when their values change, so the shown values are also read
            // again every second while the window is open.
            LeverArmCfg.SubscribeToListChanged(OnValuesChanged);
            m_timer.Tick += (s, e) => ShowValues();
            VisibleChanged += (s, e) =>
            {
                m_timer.Enabled = Visible;
                if (Visible) { ShowValues(); RequestValues(); }
            };
        }

        /// <summary>
        /// Adds a setting row. command is the CLI text that sets the value (the value follows it)
        /// and current reads the value the unit last reported.
        /// </summary>
        protected TextBox AddRow(string label, string command, Func<string> current)
        {
            var row = new Row
            {
                Command = command,
                Current = current,
                Edit = new TextBox { Name = "tb" + label.Replace(" ", ""), Dock = DockStyle.Fill },
                Shown = new Label { AutoSize = true }
            };
            m_table.RowCount++;
            m_table.Controls.Add(new Label { Text = label, AutoSize = true }, 0, m_table.RowCount - 1);
            m_table.Controls.Add(row.Shown, 1, m_table.RowCount - 1);
            m_table.Controls.Add(row.Edit, 2, m_table.RowCount - 1);
            m_rows.Add(row);
            return row.Edit;
        }

        /// <summary>A read-only row: a value the code holds for this module.</summary>
        protected void AddInfo(string label, Func<string> current)
        {
            var row = new Row { Current = current, Shown = new Label { AutoSize = true, Name = "lbl" + label.Replace(" ", "") } };
            m_table.RowCount++;
            m_table.Controls.Add(new Label { Text = label, AutoSize = true }, 0, m_table.RowCount - 1);
            m_table.Controls.Add(row.Shown, 1, m_table.RowCount - 1);
            m_rows.Add(row);
        }

        protected static string Format(double[] values)
        {
            return string.Join(" ", values.Select(v => v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)));
        }

        protected static string Format(double value)
        {
            return value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A lever arm as the unit reports it: "x y z IMU|VEH".</summary>
        protected static string LeverArmText(LeverArmCfg la)
        {
            return Format(la.LeverArm) + (la.ImuFrame ? " IMU" : " VEH");
        }

        /// <summary>A mounting angle as the unit reports it: "a b c".</summary>
        protected static string MountText(LeverArmCfg la)
        {
            return Format(la.MountingAngle);
        }

        /// <summary>The settings of one sensor kind that the unit reports (043 Parser fills them).</summary>
        protected static LeverArmCfg Lever(LeverArms arm)
        {
            return LeverArmCfg.GetSpecificLeverArm(arm, true);
        }

        /// <summary>
        /// Shows the reported values. An edit box the user has not edited (it holds the value shown
        /// before) follows the reported value, so edits not yet applied stay.
        /// </summary>
        public virtual void ShowValues()
        {
            foreach (var row in m_rows)
            {
                string value;
                try { value = row.Current() ?? ""; }
                catch (Exception) { value = ""; }   // the record is not there until the unit reports it
                if (row.Shown.Text == value && row.Shown.Tag != null)
                    continue;
                if (row.Edit != null && (row.Shown.Tag == null || row.Edit.Text == (string)row.Shown.Tag))
                    row.Edit.Text = value;
                row.Shown.Text = value;
                row.Shown.Tag = value;
            }
        }

        /// <summary>Asks the unit for the values this window shows.</summary>
        public void RequestValues()
        {
            foreach (var q in m_queries)
                Port?.SendCmd(q, false);
        }

        public virtual void Apply()
        {
            bool sent = false;
            foreach (var row in m_rows.Where(r => r.Edit != null && r.Command != null))
            {
                string text = row.Edit.Text.Trim();
                string current;
                try { current = row.Current() ?? ""; }
                catch (Exception) { current = ""; }
                if (text.Length == 0 || text == current || row.Edit.Text == (string)row.Shown.Tag)
                    continue;
                Port?.SendCmd(row.Command + " " + text, false);
                sent = true;
            }
            if (sent)
                RequestValues();
        }

        private void OnValuesChanged()
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new Action(ShowValues));
            else
                ShowValues();
        }

        /// <summary>
        /// The windows are kept for the next opening: closing by the user hides them. FormClosing
        /// still reaches the main window's handler, which frees its active-window slot.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing && !Modal)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            LeverArmCfg.UnsubscribeToListChanged(OnValuesChanged);
            m_timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
