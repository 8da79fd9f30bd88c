namespace Ixmebex.FeedPages
{
    partial class UcPipeConfig
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splitC1 = new System.Windows.Forms.SplitContainer();
            this.lblPipeName = new System.Windows.Forms.Label();
            this.tgSelect = new Ixmebex.PageInterfaces.TelegramSelect();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.cmbDestPort = new System.Windows.Forms.ComboBox();
            this.cmbInPort = new System.Windows.Forms.ComboBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.splitC1.Panel1.SuspendLayout();
            this.splitC1.Panel2.SuspendLayout();
            this.splitC1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitC1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(309, 225);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(309, 250);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // splitC1
            // 
            this.splitC1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitC1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitC1.IsSplitterFixed = true;
            this.splitC1.Location = new System.Drawing.Point(0, 0);
            this.splitC1.Name = "splitC1";
            this.splitC1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitC1.Panel1
            // 
            this.splitC1.Panel1.Controls.Add(this.lblPipeName);
            this.splitC1.Panel1MinSize = 29;
            // 
            // splitC1.Panel2
            // 
            this.splitC1.Panel2.Controls.Add(this.tgSelect);
            this.splitC1.Panel2.Controls.Add(this.cbEnabled);
            this.splitC1.Panel2.Controls.Add(this.cmbDestPort);
            this.splitC1.Panel2.Controls.Add(this.cmbInPort);
            this.splitC1.Panel2.Controls.Add(this.tbName);
            this.splitC1.Panel2.Controls.Add(this.label4);
            this.splitC1.Panel2.Controls.Add(this.label2);
            this.splitC1.Panel2.Controls.Add(this.label1);
            this.splitC1.Size = new System.Drawing.Size(309, 225);
            this.splitC1.SplitterDistance = 29;
            this.splitC1.TabIndex = 0;
            // 
            // lblPipeName
            // 
            this.lblPipeName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPipeName.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPipeName.Location = new System.Drawing.Point(0, 0);
            this.lblPipeName.Name = "lblPipeName";
            this.lblPipeName.Size = new System.Drawing.Size(309, 29);
            this.lblPipeName.TabIndex = 1;
            this.lblPipeName.Text = "SPRINT";
            this.lblPipeName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tgSelect
            // 
            this.tgSelect.Location = new System.Drawing.Point(4, 89);
            this.tgSelect.Name = "tgSelect";
            this.tgSelect.Size = new System.Drawing.Size(283, 72);
            this.tgSelect.TabIndex = 29;
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(15, 167);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(89, 17);
            this.cbEnabled.TabIndex = 28;
            this.cbEnabled.Text = "Pipe Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // cmbDestPort
            // 
            this.cmbDestPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDestPort.FormattingEnabled = true;
            this.cmbDestPort.Location = new System.Drawing.Point(121, 62);
            this.cmbDestPort.Name = "cmbDestPort";
            this.cmbDestPort.Size = new System.Drawing.Size(144, 21);
            this.cmbDestPort.TabIndex = 26;
            this.cmbDestPort.SelectedIndexChanged += new System.EventHandler(this.Property_Changed);
            // 
            // cmbInPort
            // 
            this.cmbInPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInPort.FormattingEnabled = true;
            this.cmbInPort.Location = new System.Drawing.Point(121, 35);
            this.cmbInPort.Name = "cmbInPort";
            this.cmbInPort.Size = new System.Drawing.Size(144, 21);
            this.cmbInPort.TabIndex = 25;
            this.cmbInPort.SelectedIndexChanged += new System.EventHandler(this.Property_Changed);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(121, 9);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(144, 20);
            this.tbName.TabIndex = 24;
            this.tbName.TextChanged += new System.EventHandler(this.Property_Changed);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 13);
            this.label4.TabIndex = 23;
            this.label4.Text = "Source Port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Destination Port:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Name:";
            // 
            // UcPipeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.MinimumSize = new System.Drawing.Size(309, 246);
            this.Name = "UcPipeConfig";
            this.Size = new System.Drawing.Size(309, 250);
            this.Load += new System.EventHandler(this.ucPipeConfig_Load);
            this.Leave += new System.EventHandler(this.ucPipeConfig_Leave);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.splitC1.Panel1.ResumeLayout(false);
            this.splitC1.Panel2.ResumeLayout(false);
            this.splitC1.Panel2.PerformLayout();
            this.splitC1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.SplitContainer splitC1;
        private System.Windows.Forms.Label lblPipeName;
        private System.Windows.Forms.ComboBox cmbDestPort;
        private System.Windows.Forms.ComboBox cmbInPort;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbEnabled;
        private PageInterfaces.TelegramSelect tgSelect;
    }
}
