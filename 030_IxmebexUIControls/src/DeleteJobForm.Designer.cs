namespace Ixmebex.UIControls
{
    partial class DeleteJobForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_DeleteButton = new Ixmebex.UIControls.StandardButton();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.standardButtonClearAll = new Ixmebex.UIControls.StandardButton();
            this.standardButtonSelectAll = new Ixmebex.UIControls.StandardButton();
            this.m_JobSelectionTable = new Ixmebex.UIControls.TableLayoutPanelWithBorder();
            this.standardLabelSelect = new Ixmebex.UIControls.StandardLabel();
            this.standardLabelName = new Ixmebex.UIControls.StandardLabel();
            this.standardLabelLastModified = new Ixmebex.UIControls.StandardLabel();
            this.standardLabelSummary = new Ixmebex.UIControls.StandardLabel();
            this.m_JobSelectionTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_DeleteButton
            // 
            this.m_DeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DeleteButton.BackColor = System.Drawing.Color.Transparent;
            this.m_DeleteButton.BorderWidth = 2;
            this.m_DeleteButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_DeleteButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_DeleteButton.Checked = false;
            this.m_DeleteButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_DeleteButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_DeleteButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DeleteButton.HideImageWhenDisabled = true;
            this.m_DeleteButton.HorizontalImageOverlapWithText = 1;
            this.m_DeleteButton.Image = null;
            this.m_DeleteButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_DeleteButton.InsideBorderMargin = 2;
            this.m_DeleteButton.Label = "Delete";
            this.m_DeleteButton.Location = new System.Drawing.Point(565, 699);
            this.m_DeleteButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.PressShift = 2;
            this.m_DeleteButton.Size = new System.Drawing.Size(80, 60);
            this.m_DeleteButton.TabIndex = 29;
            this.m_DeleteButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_DeleteButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DeleteButton.Toggle = false;
            this.m_DeleteButton.UseButtonPressedBorderColour = true;
            this.m_DeleteButton.VerticalTextShift = 0;
            this.m_DeleteButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_DeleteButton_Click);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = true;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = null;
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(858, 699);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 30;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // standardButtonClearAll
            // 
            this.standardButtonClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.standardButtonClearAll.BackColor = System.Drawing.Color.Transparent;
            this.standardButtonClearAll.BorderWidth = 2;
            this.standardButtonClearAll.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.standardButtonClearAll.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.standardButtonClearAll.Checked = false;
            this.standardButtonClearAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.standardButtonClearAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardButtonClearAll.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardButtonClearAll.HideImageWhenDisabled = true;
            this.standardButtonClearAll.HorizontalImageOverlapWithText = 1;
            this.standardButtonClearAll.Image = null;
            this.standardButtonClearAll.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.standardButtonClearAll.InsideBorderMargin = 2;
            this.standardButtonClearAll.Label = "Clear All";
            this.standardButtonClearAll.Location = new System.Drawing.Point(755, 699);
            this.standardButtonClearAll.Margin = new System.Windows.Forms.Padding(1);
            this.standardButtonClearAll.Name = "standardButtonClearAll";
            this.standardButtonClearAll.PressShift = 2;
            this.standardButtonClearAll.Size = new System.Drawing.Size(80, 60);
            this.standardButtonClearAll.TabIndex = 31;
            this.standardButtonClearAll.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.standardButtonClearAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.standardButtonClearAll.Toggle = false;
            this.standardButtonClearAll.UseButtonPressedBorderColour = true;
            this.standardButtonClearAll.VerticalTextShift = 0;
            this.standardButtonClearAll.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.standardButtonClearAll_Click);
            // 
            // standardButtonSelectAll
            // 
            this.standardButtonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.standardButtonSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.standardButtonSelectAll.BorderWidth = 2;
            this.standardButtonSelectAll.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.standardButtonSelectAll.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.standardButtonSelectAll.Checked = false;
            this.standardButtonSelectAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.standardButtonSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardButtonSelectAll.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardButtonSelectAll.HideImageWhenDisabled = true;
            this.standardButtonSelectAll.HorizontalImageOverlapWithText = 1;
            this.standardButtonSelectAll.Image = null;
            this.standardButtonSelectAll.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.standardButtonSelectAll.InsideBorderMargin = 2;
            this.standardButtonSelectAll.Label = "Select All";
            this.standardButtonSelectAll.Location = new System.Drawing.Point(673, 699);
            this.standardButtonSelectAll.Margin = new System.Windows.Forms.Padding(1);
            this.standardButtonSelectAll.Name = "standardButtonSelectAll";
            this.standardButtonSelectAll.PressShift = 2;
            this.standardButtonSelectAll.Size = new System.Drawing.Size(80, 60);
            this.standardButtonSelectAll.TabIndex = 32;
            this.standardButtonSelectAll.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.standardButtonSelectAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.standardButtonSelectAll.Toggle = false;
            this.standardButtonSelectAll.UseButtonPressedBorderColour = true;
            this.standardButtonSelectAll.VerticalTextShift = 0;
            this.standardButtonSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.standardButtonSelectAll_MouseClick);
            // 
            // m_JobSelectionTable
            // 
            this.m_JobSelectionTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_JobSelectionTable.AutoScroll = true;
            this.m_JobSelectionTable.ColumnCount = 4;
            this.m_JobSelectionTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.m_JobSelectionTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.m_JobSelectionTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.m_JobSelectionTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_JobSelectionTable.Controls.Add(this.standardLabelSelect, 0, 0);
            this.m_JobSelectionTable.Controls.Add(this.standardLabelName, 1, 0);
            this.m_JobSelectionTable.Controls.Add(this.standardLabelLastModified, 2, 0);
            this.m_JobSelectionTable.Controls.Add(this.standardLabelSummary, 3, 0);
            this.m_JobSelectionTable.Location = new System.Drawing.Point(-3, 0);
            this.m_JobSelectionTable.Name = "m_JobSelectionTable";
            this.m_JobSelectionTable.RowCount = 2;
            this.m_JobSelectionTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.m_JobSelectionTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.m_JobSelectionTable.Size = new System.Drawing.Size(953, 682);
            this.m_JobSelectionTable.TabIndex = 24;
            // 
            // standardLabelSelect
            // 
            this.standardLabelSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabelSelect.BackColor = System.Drawing.Color.Black;
            this.standardLabelSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabelSelect.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabelSelect.Location = new System.Drawing.Point(3, 3);
            this.standardLabelSelect.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabelSelect.Name = "standardLabelSelect";
            this.standardLabelSelect.Size = new System.Drawing.Size(94, 26);
            this.standardLabelSelect.TabIndex = 3;
            this.standardLabelSelect.Text = "Select";
            this.standardLabelSelect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // standardLabelName
            // 
            this.standardLabelName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabelName.BackColor = System.Drawing.Color.Black;
            this.standardLabelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabelName.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabelName.Location = new System.Drawing.Point(103, 3);
            this.standardLabelName.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabelName.Name = "standardLabelName";
            this.standardLabelName.Size = new System.Drawing.Size(194, 26);
            this.standardLabelName.TabIndex = 1;
            this.standardLabelName.Text = "Name";
            this.standardLabelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // standardLabelLastModified
            // 
            this.standardLabelLastModified.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabelLastModified.BackColor = System.Drawing.Color.Black;
            this.standardLabelLastModified.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabelLastModified.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabelLastModified.Location = new System.Drawing.Point(303, 3);
            this.standardLabelLastModified.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabelLastModified.Name = "standardLabelLastModified";
            this.standardLabelLastModified.Size = new System.Drawing.Size(194, 26);
            this.standardLabelLastModified.TabIndex = 2;
            this.standardLabelLastModified.Text = "Last Modified";
            this.standardLabelLastModified.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // standardLabelSummary
            // 
            this.standardLabelSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabelSummary.BackColor = System.Drawing.Color.Black;
            this.standardLabelSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabelSummary.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabelSummary.Location = new System.Drawing.Point(503, 3);
            this.standardLabelSummary.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabelSummary.Name = "standardLabelSummary";
            this.standardLabelSummary.Size = new System.Drawing.Size(447, 26);
            this.standardLabelSummary.TabIndex = 4;
            this.standardLabelSummary.Text = "Summary";
            this.standardLabelSummary.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DeleteJobForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(952, 769);
            this.Controls.Add(this.standardButtonSelectAll);
            this.Controls.Add(this.standardButtonClearAll);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_DeleteButton);
            this.Controls.Add(this.m_JobSelectionTable);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "DeleteJobForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Delete Jobs";
            this.m_JobSelectionTable.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanelWithBorder m_JobSelectionTable;
        private StandardLabel standardLabelName;
        private StandardLabel standardLabelLastModified;
        private StandardButton m_DeleteButton;
        private StandardButton m_CloseButton;
        private StandardLabel standardLabelSelect;
        private StandardButton standardButtonClearAll;
        private StandardLabel standardLabelSummary;
        private StandardButton standardButtonSelectAll;
        private System.Collections.Generic.List<string> m_JobDeletList;
        private bool m_bSelectAll;
    }
}
