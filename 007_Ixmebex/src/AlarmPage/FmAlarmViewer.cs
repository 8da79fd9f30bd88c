/*
 * Lists the records in AlarmStore.m_alarmList in a window that refreshes each time it is shown and
 * only hides when the user closes it. Acknowledge builds a checksummed text sentence for the
 * selected alarm and sends it as a Telegram through AlarmPort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;

namespace Ixmebex.AlarmPage
{
    public class FmAlarmViewer : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private ListView lvActive;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader10;
        private Button btnAck;
        private Button btnOk;

        public FmAlarmViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the list from scratch. Acknowledged alarms are green and others red, and each
        /// row's Tag keeps its record for btnAck_Click.
        /// </summary>
        private void RefreshAlarms()
        {
            lvActive.Items.Clear();
            foreach (var a in AlarmStore.m_alarmList)
            {
                var li = new ListViewItem(a.m_timeStamp);
                li.BackColor = a.m_bAcknowledged ? Color.GreenYellow : Color.IndianRed;
                li.SubItems.Add(new ListViewItem.ListViewSubItem(li, a.m_src));
                li.SubItems.Add(new ListViewItem.ListViewSubItem(li, a.m_type));
                li.SubItems.Add(new ListViewItem.ListViewSubItem(li, a.m_text));
                li.Tag = a;
                lvActive.Items.Add(li);
            }
        }

        private void fmAlarmViewer_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // When it is shown refresh contents
                RefreshAlarms();
            }
        }

        private void fmAlarmViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If it is a user closing it instead hide it
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Other close reasons, such as application shutdown, still close the form.
                e.Cancel = true;
                Hide();
            }
        }

        private void btnAck_Click(object sender, EventArgs e)
        {
            AlarmStore asel = null;
            // If nothing selected then select the first - for universality to lazy operators:)
            if (lvActive.SelectedItems.Count > 0)
            {
                // Falls back to the first row when nothing is selected; an empty list sends
                // nothing.
                asel = lvActive.SelectedItems[0].Tag as AlarmStore;
            }
            else if (lvActive.Items.Count > 0)
            {
                asel = lvActive.Items[0].Tag as AlarmStore;
            }
            if (asel == null) return;
            string sAck = asel.m_src + "ACK," + asel.m_type;
            // Calculate the checksum.
            List<byte> lsCheckBytes = new List<byte>(Encoding.ASCII.GetBytes(sAck));
            var cp = AlarmPort.GetPort();
            // The checksum covers only the sentence body, without the leading $ and the trailing
            // *.
            byte byCheck = cp.CalculateChecksum(lsCheckBytes);
            // Produces "$", the body, "*", the checksum as two uppercase hex digits, then CR LF; a
            // checksum of 10 is written as "0A".
            sAck = string.Format("${0}*{1:X2}\r\n", sAck, byCheck);
            Telegram msg = new Telegram()
            {
                MsgTag = new TelegramUid(0, 91),
                m_packet = Encoding.ASCII.GetBytes(sAck)
            };
            GenericPage.s_Report.LogMsg("Sending: '" + sAck + "'");
            cp.SendTelegram(msg);
        }

        private void lvActive_SelectedIndexChanged(object sender, EventArgs e)
        {
            // After any selection change, the button is enabled only while a row is selected.
            btnAck.Enabled = lvActive.SelectedItems.Count > 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Hiding keeps the same instance, so the next Show refreshes it through
            // VisibleChanged.
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FmAlarmViewer));
            groupBox1 = new GroupBox();
            lvActive = new ListView();
            columnHeader5 = new ColumnHeader();
            columnHeader6 = new ColumnHeader();
            columnHeader7 = new ColumnHeader();
            columnHeader10 = new ColumnHeader();
            btnAck = new Button();
            btnOk = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            //
            // groupBox1
            //
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(lvActive);
            groupBox1.Location = new Point(8, 8);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(679, 131);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Alarm Alerts!";
            //
            // lvActive
            //
            lvActive.Columns.AddRange(new ColumnHeader[] { columnHeader5, columnHeader6, columnHeader7, columnHeader10 });
            lvActive.Dock = DockStyle.Fill;
            lvActive.FullRowSelect = true;
            lvActive.GridLines = true;
            lvActive.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvActive.Location = new Point(3, 16);
            lvActive.MultiSelect = false;
            lvActive.Name = "lvActive";
            lvActive.Size = new Size(673, 112);
            lvActive.TabIndex = 0;
            lvActive.UseCompatibleStateImageBehavior = false;
            lvActive.View = View.Details;
            lvActive.SelectedIndexChanged += lvActive_SelectedIndexChanged;
            //
            // columnHeader5
            //
            columnHeader5.Text = "Timestamp";
            columnHeader5.Width = 94;
            //
            // columnHeader6
            //
            columnHeader6.Text = "Source";
            columnHeader6.Width = 57;
            //
            // columnHeader7
            //
            columnHeader7.Text = "Type";
            columnHeader7.Width = 46;
            //
            // columnHeader10
            //
            columnHeader10.Text = "Text";
            columnHeader10.Width = 442;
            //
            // btnAck
            //
            btnAck.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAck.Location = new Point(11, 155);
            btnAck.Name = "btnAck";
            btnAck.Size = new Size(103, 40);
            btnAck.TabIndex = 3;
            btnAck.Text = "Acknowledge Alarm";
            btnAck.UseVisualStyleBackColor = true;
            btnAck.Click += btnAck_Click;
            //
            // btnOk
            //
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(599, 163);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(84, 31);
            btnOk.TabIndex = 4;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            //
            // FmAlarmViewer
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(699, 207);
            Controls.Add(btnOk);
            Controls.Add(btnAck);
            Controls.Add(groupBox1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "FmAlarmViewer";
            Text = "Alarm Viewer";
            TopMost = true;
            VisibleChanged += fmAlarmViewer_VisibleChanged;
            FormClosing += fmAlarmViewer_FormClosing;
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
