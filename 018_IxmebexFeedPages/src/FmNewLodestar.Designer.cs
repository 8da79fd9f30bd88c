namespace Ixmebex.FeedPages
{
    partial class FmNewLodestar
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbLodeStuffed = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(155, 75);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(78, 29);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Configure";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cmbPort
            // 
            this.cmbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPort.FormattingEnabled = true;
            this.cmbPort.Location = new System.Drawing.Point(130, 26);
            this.cmbPort.Name = "cmbPort";
            this.cmbPort.Size = new System.Drawing.Size(103, 21);
            this.cmbPort.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "Port Type:";
            // 
            // cbLodeStuffed
            // 
            this.cbLodeStuffed.AutoSize = true;
            this.cbLodeStuffed.Checked = true;
            this.cbLodeStuffed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLodeStuffed.Location = new System.Drawing.Point(15, 53);
            this.cbLodeStuffed.Name = "cbLodeStuffed";
            this.cbLodeStuffed.Size = new System.Drawing.Size(185, 17);
            this.cbLodeStuffed.TabIndex = 10;
            this.cbLodeStuffed.Text = "Lodestuffed v2 (1byte Checksum)";
            this.cbLodeStuffed.UseVisualStyleBackColor = true;
            // 
            // FmNewLodestar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 124);
            this.Controls.Add(this.cbLodeStuffed);
            this.Controls.Add(this.cmbPort);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FmNewLodestar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New SPRINT Port";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.fmNewLodestar_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ComboBox cmbPort;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cbLodeStuffed;
    }
}
