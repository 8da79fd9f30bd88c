using System;
using System.Windows.Forms;

namespace SecurityTool
{
    public class UpdateCodeForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button ClosePB;
        private System.Windows.Forms.Label Msg1LBL;
        private System.Windows.Forms.Label Msg2LBL;
        private System.Windows.Forms.TextBox UpdateCodeTB;
        #region Designer

        public UpdateCodeForm(string sUpdateCode)
        {
            InitializeComponent();
            UpdateCodeTB.Text = sUpdateCode;
        }
        private void ClosePB_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ClosePB = new System.Windows.Forms.Button();
            this.Msg1LBL = new System.Windows.Forms.Label();
            this.Msg2LBL = new System.Windows.Forms.Label();
            this.UpdateCodeTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ClosePB
            // 
            this.ClosePB.Location = new System.Drawing.Point(289, 87);
            this.ClosePB.Name = "ClosePB";
            this.ClosePB.Size = new System.Drawing.Size(75, 23);
            this.ClosePB.TabIndex = 0;
            this.ClosePB.Text = "Close";
            this.ClosePB.UseVisualStyleBackColor = true;
            this.ClosePB.Click += new System.EventHandler(this.ClosePB_Click);
            // 
            // Msg1LBL
            // 
            this.Msg1LBL.AutoSize = true;
            this.Msg1LBL.Location = new System.Drawing.Point(12, 9);
            this.Msg1LBL.Name = "Msg1LBL";
            this.Msg1LBL.Size = new System.Drawing.Size(356, 13);
            this.Msg1LBL.TabIndex = 1;
            this.Msg1LBL.Text = "Please send an email to support@vendor.example, requesting the required";
            // 
            // Msg2LBL
            // 
            this.Msg2LBL.AutoSize = true;
            this.Msg2LBL.Location = new System.Drawing.Point(12, 28);
            this.Msg2LBL.Name = "Msg2LBL";
            this.Msg2LBL.Size = new System.Drawing.Size(239, 13);
            this.Msg2LBL.TabIndex = 2;
            this.Msg2LBL.Text = " update and quoting the following reference code";
            // 
            // UpdateCodeTB
            // 
            this.UpdateCodeTB.Location = new System.Drawing.Point(39, 54);
            this.UpdateCodeTB.Name = "UpdateCodeTB";
            this.UpdateCodeTB.ReadOnly = true;
            this.UpdateCodeTB.Size = new System.Drawing.Size(298, 20);
            this.UpdateCodeTB.TabIndex = 3;
            // 
            // UpdateCodeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(376, 122);
            this.Controls.Add(this.UpdateCodeTB);
            this.Controls.Add(this.Msg2LBL);
            this.Controls.Add(this.Msg1LBL);
            this.Controls.Add(this.ClosePB);
            this.Name = "UpdateCodeForm";
            this.Text = "Request Update";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion


    }
}
