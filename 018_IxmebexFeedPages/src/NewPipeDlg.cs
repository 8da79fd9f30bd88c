/*
 * A Windows Forms dialog that collects a name, a source port, a destination port and a telegram
 * selection for a new pipe. On load it fills in a default name and both port lists from the shared
 * hub config. OK validates the input against that same config, then fills m_params and sets
 * DialogResult. Changing either port re-filters the telegram selector.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.HubConfig;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    public class NewPipeDlg : Form
    {
        private IContainer components;
        private ComboBox cmbDestPort;
        private ComboBox cmbInPort;
        private TextBox tbName;
        private Button btnCancel;
        private Button btnOk;
        private Label label4;
        private Label label2;
        private Label label1;
        private TelegramSelect tgSelect;

        /// <summary>
        /// Filled only when OK passes validation, so callers should read it only after a
        /// DialogResult of OK.
        /// </summary>
        public NewPipeCmdParams m_params = new NewPipeCmdParams();

        public NewPipeDlg()
        {
            InitializeComponent();
        }

        private void NewPipeDlg_Load(object sender, EventArgs e)
        {
            var config = HubConfigMain.GetConfig();

            // A counter of 3 gives "New Pipe 3"; the counter is not advanced here.
            tbName.Text = string.Format("New Pipe {0}", config.m_nNewPipe);

            config.m_portList.ForEach(pc =>
            {
                // Ports named with a leading underscore are hidden unless m_bShowHubPorts is set.
                // Both lists get identical names, so OK can map the selected text back through
                // FindPortFromName.
                if (!config.m_bShowHubPorts && pc.Name[0] == '_')
                    return;

                cmbDestPort.Items.Add(pc.Name);
                cmbInPort.Items.Add(pc.Name);
            });
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            var ok = !String.IsNullOrEmpty(tbName.Text);

            var config = HubConfigMain.GetConfig();

            if (ok)
            {
                PipeDrawer pipe = config.FindPipeFromName(tbName.Text);
                if (pipe != null)
                {
                    ok = false;
                    MessageBox.Show("This pipe already exists, please choose another name");
                }
            }
            else
            {
                MessageBox.Show("Please enter a name for the new pipe");
            }
            // The port check runs only after the name passes, so each click shows at most one
            // message.
            if (ok && (cmbInPort.SelectedItem == null || cmbDestPort.SelectedItem == null))
            {
                ok = false;
                MessageBox.Show("Please select a source and destination port");
            }
            if (ok)
            {
                m_params.m_sName = tbName.Text;
                m_params.m_nInPort = config.FindPortFromName(cmbInPort.SelectedItem.ToString()).Uid;
                m_params.m_nOutPort = config.FindPortFromName(cmbDestPort.SelectedItem.ToString()).Uid;
                m_params.m_tag = tgSelect.Uid.ToString();

                // If validation fails, DialogResult is not set and the form stays open for
                // correction.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Both port combos use this handler. The destination test runs last, so if both ports are
        /// SPRINT the Sprint filter wins. If neither is SPRINT, the filter is cleared.
        /// </summary>
        private void cmbDestPort_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var found = false;
            if (cmbInPort.SelectedItem != null
                && cmbInPort.SelectedItem.ToString() == "SPRINT")
            {
                tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.ASample);
                found = true;
            }

            if (cmbDestPort.SelectedItem != null
                && cmbDestPort.SelectedItem.ToString() == "SPRINT")
            {
                tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.Sprint);
                found = true;
            }
            if(!found)
                tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.Clear);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cmbDestPort = new ComboBox();
            this.cmbInPort = new ComboBox();
            this.tbName = new TextBox();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.label4 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.tgSelect = new TelegramSelect();
            this.SuspendLayout();

            this.cmbDestPort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDestPort.FormattingEnabled = true;
            this.cmbDestPort.Location = new Point(130, 80);
            this.cmbDestPort.Name = "cmbDestPort";
            this.cmbDestPort.Size = new Size(134, 21);
            this.cmbDestPort.TabIndex = 18;
            this.cmbDestPort.SelectedIndexChanged += new EventHandler(this.cmbDestPort_SelectedIndexChanged);

            this.cmbInPort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbInPort.FormattingEnabled = true;
            this.cmbInPort.Location = new Point(130, 43);
            this.cmbInPort.Name = "cmbInPort";
            this.cmbInPort.Size = new Size(134, 21);
            this.cmbInPort.TabIndex = 17;
            this.cmbInPort.SelectedIndexChanged += new EventHandler(this.cmbDestPort_SelectedIndexChanged);

            this.tbName.Location = new Point(130, 6);
            this.tbName.Name = "tbName";
            this.tbName.Size = new Size(134, 20);
            this.tbName.TabIndex = 16;

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(214, 187);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(70, 25);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;

            this.btnOk.Location = new Point(138, 187);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(70, 25);
            this.btnOk.TabIndex = 14;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);

            this.label4.AutoSize = true;
            this.label4.Location = new Point(12, 46);
            this.label4.Name = "label4";
            this.label4.Size = new Size(66, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Source Port:";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 83);
            this.label2.Name = "label2";
            this.label2.Size = new Size(85, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Destination Port:";

            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(38, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Name:";

            this.tgSelect.Location = new Point(7, 109);
            this.tgSelect.Name = "tgSelect";
            this.tgSelect.Size = new Size(277, 72);
            this.tgSelect.TabIndex = 19;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(296, 223);
            this.Controls.Add(this.tgSelect);
            this.Controls.Add(this.cmbDestPort);
            this.Controls.Add(this.cmbInPort);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "NewPipeDlg";
            this.Text = "Add a new Pipe";
            this.Load += new EventHandler(this.NewPipeDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
