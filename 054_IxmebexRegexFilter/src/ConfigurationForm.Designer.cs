using System.Windows.Forms;

namespace Ixmebex.RegexFilter {
    partial class ConfigurationForm {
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
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.m_btnRemove = new System.Windows.Forms.Button();
            this.m_btnEdit = new System.Windows.Forms.Button();
            this.m_lvMapping = new System.Windows.Forms.ListView();
            this.m_colId = new System.Windows.Forms.ColumnHeader();
            this.m_colRegex = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(200, 145);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(72, 25);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOK
            // 
            this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(125, 145);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(69, 25);
            this.m_btnOK.TabIndex = 2;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            // 
            // m_btnAdd
            // 
            this.m_btnAdd.Location = new System.Drawing.Point(4, 107);
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.Size = new System.Drawing.Size(69, 29);
            this.m_btnAdd.TabIndex = 3;
            this.m_btnAdd.Text = "Add..";
            this.m_btnAdd.UseVisualStyleBackColor = true;
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // m_btnRemove
            // 
            this.m_btnRemove.Location = new System.Drawing.Point(154, 107);
            this.m_btnRemove.Name = "m_btnRemove";
            this.m_btnRemove.Size = new System.Drawing.Size(63, 29);
            this.m_btnRemove.TabIndex = 4;
            this.m_btnRemove.Text = "Remove";
            this.m_btnRemove.UseVisualStyleBackColor = true;
            this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
            // 
            // m_btnEdit
            // 
            this.m_btnEdit.Location = new System.Drawing.Point(79, 107);
            this.m_btnEdit.Name = "m_btnEdit";
            this.m_btnEdit.Size = new System.Drawing.Size(69, 29);
            this.m_btnEdit.TabIndex = 5;
            this.m_btnEdit.Text = "Edit..";
            this.m_btnEdit.UseVisualStyleBackColor = true;
            this.m_btnEdit.Click += new System.EventHandler(this.m_btnEdit_Click);
            // 
            // m_lvMapping
            // 
            this.m_lvMapping.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_colId,
            this.m_colRegex});
            this.m_lvMapping.FullRowSelect = true;
            this.m_lvMapping.Location = new System.Drawing.Point(4, 2);
            this.m_lvMapping.Name = "m_lvMapping";
            this.m_lvMapping.Size = new System.Drawing.Size(268, 99);
            this.m_lvMapping.TabIndex = 6;
            this.m_lvMapping.UseCompatibleStateImageBehavior = false;
            this.m_lvMapping.View = System.Windows.Forms.View.Details;
            this.m_lvMapping.SelectedIndexChanged += new System.EventHandler(this.m_lvMapping_SelectedIndexChanged);
            // 
            // m_colId
            // 
            this.m_colId.Text = "Message ID";
            this.m_colId.Width = 71;
            // 
            // m_colRegex
            // 
            this.m_colRegex.Text = "Expression";
            this.m_colRegex.Width = 183;
            // 
            // ConfigurationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 182);
            this.Controls.Add(this.m_lvMapping);
            this.Controls.Add(this.m_btnEdit);
            this.Controls.Add(this.m_btnRemove);
            this.Controls.Add(this.m_btnAdd);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.ShowIcon = false;
            this.Text = "Regex Filter";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOK;
        private Button m_btnAdd;
        private Button m_btnRemove;
        private Button m_btnEdit;
        private ListView m_lvMapping;
        private ColumnHeader m_colId;
        private ColumnHeader m_colRegex;
    }
}
