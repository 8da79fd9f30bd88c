namespace Ixmebex.RegexFilter {
    partial class MappingForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_nudMessageId = new System.Windows.Forms.NumericUpDown();
            this.m_lblMessageId = new System.Windows.Forms.Label();
            this.m_nudLeverArm = new System.Windows.Forms.NumericUpDown();
            this.m_lblLeverArm = new System.Windows.Forms.Label();
            this.m_tbExpression = new System.Windows.Forms.TextBox();
            this.m_lblExpression = new System.Windows.Forms.Label();
            this.m_btnRemoveTest = new System.Windows.Forms.Button();
            this.m_tbTest = new System.Windows.Forms.TextBox();
            this.m_btnAddTest = new System.Windows.Forms.Button();
            this.m_lbTests = new System.Windows.Forms.ListBox();
            this.m_lblTests = new System.Windows.Forms.Label();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnValidate = new System.Windows.Forms.Button();
            this.m_lblValidateResult = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudMessageId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudLeverArm)).BeginInit();
            this.SuspendLayout();
            // 
            // m_nudMessageId
            // 
            this.m_nudMessageId.Location = new System.Drawing.Point(186, 19);
            this.m_nudMessageId.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_nudMessageId.Name = "m_nudMessageId";
            this.m_nudMessageId.Size = new System.Drawing.Size(39, 20);
            this.m_nudMessageId.TabIndex = 12;
            // 
            // m_lblMessageId
            // 
            this.m_lblMessageId.AutoSize = true;
            this.m_lblMessageId.Location = new System.Drawing.Point(118, 21);
            this.m_lblMessageId.Name = "m_lblMessageId";
            this.m_lblMessageId.Size = new System.Drawing.Size(62, 13);
            this.m_lblMessageId.TabIndex = 11;
            this.m_lblMessageId.Text = "Message Id";
            // 
            // m_nudLeverArm
            // 
            this.m_nudLeverArm.Location = new System.Drawing.Point(73, 19);
            this.m_nudLeverArm.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_nudLeverArm.Name = "m_nudLeverArm";
            this.m_nudLeverArm.Size = new System.Drawing.Size(39, 20);
            this.m_nudLeverArm.TabIndex = 10;
            // 
            // m_lblLeverArm
            // 
            this.m_lblLeverArm.AutoSize = true;
            this.m_lblLeverArm.Location = new System.Drawing.Point(12, 21);
            this.m_lblLeverArm.Name = "m_lblLeverArm";
            this.m_lblLeverArm.Size = new System.Drawing.Size(55, 13);
            this.m_lblLeverArm.TabIndex = 9;
            this.m_lblLeverArm.Text = "Lever Arm";
            // 
            // m_tbExpression
            // 
            this.m_tbExpression.Location = new System.Drawing.Point(106, 51);
            this.m_tbExpression.Name = "m_tbExpression";
            this.m_tbExpression.Size = new System.Drawing.Size(171, 20);
            this.m_tbExpression.TabIndex = 14;
            // 
            // m_lblExpression
            // 
            this.m_lblExpression.AutoSize = true;
            this.m_lblExpression.Location = new System.Drawing.Point(2, 54);
            this.m_lblExpression.Name = "m_lblExpression";
            this.m_lblExpression.Size = new System.Drawing.Size(98, 13);
            this.m_lblExpression.TabIndex = 13;
            this.m_lblExpression.Text = "Regular Expression";
            // 
            // m_btnRemoveTest
            // 
            this.m_btnRemoveTest.Location = new System.Drawing.Point(212, 83);
            this.m_btnRemoveTest.Name = "m_btnRemoveTest";
            this.m_btnRemoveTest.Size = new System.Drawing.Size(59, 25);
            this.m_btnRemoveTest.TabIndex = 20;
            this.m_btnRemoveTest.Text = "Remove";
            this.m_btnRemoveTest.UseVisualStyleBackColor = true;
            this.m_btnRemoveTest.Click += new System.EventHandler(this.m_btnRemoveTest_Click);
            // 
            // m_tbTest
            // 
            this.m_tbTest.Location = new System.Drawing.Point(51, 158);
            this.m_tbTest.Name = "m_tbTest";
            this.m_tbTest.Size = new System.Drawing.Size(155, 20);
            this.m_tbTest.TabIndex = 19;
            // 
            // m_btnAddTest
            // 
            this.m_btnAddTest.Location = new System.Drawing.Point(212, 153);
            this.m_btnAddTest.Name = "m_btnAddTest";
            this.m_btnAddTest.Size = new System.Drawing.Size(46, 28);
            this.m_btnAddTest.TabIndex = 18;
            this.m_btnAddTest.Text = "Add";
            this.m_btnAddTest.UseVisualStyleBackColor = true;
            this.m_btnAddTest.Click += new System.EventHandler(this.m_btnAddTest_Click);
            // 
            // m_lbTests
            // 
            this.m_lbTests.FormattingEnabled = true;
            this.m_lbTests.Location = new System.Drawing.Point(51, 83);
            this.m_lbTests.Name = "m_lbTests";
            this.m_lbTests.Size = new System.Drawing.Size(155, 69);
            this.m_lbTests.TabIndex = 17;
            this.m_lbTests.SelectedIndexChanged += new System.EventHandler(this.m_lbTests_SelectedIndexChanged);
            // 
            // m_lblTests
            // 
            this.m_lblTests.AutoSize = true;
            this.m_lblTests.Location = new System.Drawing.Point(13, 83);
            this.m_lblTests.Name = "m_lblTests";
            this.m_lblTests.Size = new System.Drawing.Size(33, 13);
            this.m_lblTests.TabIndex = 16;
            this.m_lblTests.Text = "Tests";
            // 
            // m_btnOK
            // 
            this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(125, 225);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(69, 25);
            this.m_btnOK.TabIndex = 22;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(200, 225);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(72, 25);
            this.m_btnCancel.TabIndex = 21;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnValidate
            // 
            this.m_btnValidate.Location = new System.Drawing.Point(12, 194);
            this.m_btnValidate.Name = "m_btnValidate";
            this.m_btnValidate.Size = new System.Drawing.Size(75, 23);
            this.m_btnValidate.TabIndex = 23;
            this.m_btnValidate.Text = "Validate";
            this.m_btnValidate.UseVisualStyleBackColor = true;
            this.m_btnValidate.Click += new System.EventHandler(this.m_btnValidate_Click);
            // 
            // m_lblValidateResult
            // 
            this.m_lblValidateResult.AutoSize = true;
            this.m_lblValidateResult.Location = new System.Drawing.Point(93, 199);
            this.m_lblValidateResult.Name = "m_lblValidateResult";
            this.m_lblValidateResult.Size = new System.Drawing.Size(0, 13);
            this.m_lblValidateResult.TabIndex = 24;
            this.m_lblValidateResult.Visible = false;
            // 
            // MappingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.m_lblValidateResult);
            this.Controls.Add(this.m_btnValidate);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnRemoveTest);
            this.Controls.Add(this.m_tbTest);
            this.Controls.Add(this.m_btnAddTest);
            this.Controls.Add(this.m_lbTests);
            this.Controls.Add(this.m_lblTests);
            this.Controls.Add(this.m_tbExpression);
            this.Controls.Add(this.m_lblExpression);
            this.Controls.Add(this.m_nudMessageId);
            this.Controls.Add(this.m_lblMessageId);
            this.Controls.Add(this.m_nudLeverArm);
            this.Controls.Add(this.m_lblLeverArm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MappingForm";
            this.ShowIcon = false;
            this.Text = "MappingForm";
            this.Load += new System.EventHandler(this.MappingForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_nudMessageId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudLeverArm)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.NumericUpDown m_nudMessageId;
        private System.Windows.Forms.Label m_lblMessageId;
        private System.Windows.Forms.NumericUpDown m_nudLeverArm;
        private System.Windows.Forms.Label m_lblLeverArm;
        private System.Windows.Forms.TextBox m_tbExpression;
        private System.Windows.Forms.Label m_lblExpression;
        private System.Windows.Forms.Button m_btnRemoveTest;
        private System.Windows.Forms.TextBox m_tbTest;
        private System.Windows.Forms.Button m_btnAddTest;
        private System.Windows.Forms.ListBox m_lbTests;
        private System.Windows.Forms.Label m_lblTests;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnValidate;
        private System.Windows.Forms.Label m_lblValidateResult;
    }
}
