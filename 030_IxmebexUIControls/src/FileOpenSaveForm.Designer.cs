namespace Ixmebex.UIControls
{
    partial class FileOpenSaveForm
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

        private void InitializeComponent()
        {
            this.m_FileNameColumn = new XPTable.Models.ImageColumn();
            this.m_DateTimeColumn = new XPTable.Models.TextColumn();
            this.m_SummaryColumn = new XPTable.Models.TextColumn();
            this.m_FileTableModel = new XPTable.Models.TableModel();
            this.m_FileTable = new XPTable.Models.Table();
            this.m_FileColumnModel = new XPTable.Models.ColumnModel();
            this.m_FileTextBox = new System.Windows.Forms.TextBox();
            this.m_FileLabel = new System.Windows.Forms.Label();
            this.m_OpenButton = new StandardButton();
            this.m_SaveButton = new StandardButton();
            this.m_FileSummaryTextBox = new System.Windows.Forms.TextBox();
            this.m_FileSumaryLabel = new System.Windows.Forms.Label();
            this.m_CancelButton = new StandardButton();
            this.m_HiddenAcceptButton = new System.Windows.Forms.Button();
            this.m_HiddenCancelButton = new System.Windows.Forms.Button();
            this.m_StatusLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).BeginInit();
            this.SuspendLayout();
            // 
            // m_FileNameColumn
            // 
            this.m_FileNameColumn.Text = "Name";
            this.m_FileNameColumn.Width = 200;
            // 
            // m_DateTimeColumn
            // 
            this.m_DateTimeColumn.Text = "Last Modified";
            this.m_DateTimeColumn.Width = 150;
            // 
            // m_SummaryColumn
            // 
            this.m_SummaryColumn.Text = "Summary";
            this.m_SummaryColumn.Width = 250;
            // 
            // m_FileTableModel
            // 
            this.m_FileTableModel.RowHeight = 20;
            this.m_FileTableModel.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.m_FileTableModel_SelectionChanged);
            // 
            // m_FileTable
            // 
            this.m_FileTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FileTable.BackColor = System.Drawing.Color.Black;
            this.m_FileTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FileTable.ColumnModel = this.m_FileColumnModel;
            this.m_FileTable.EnableToolTips = true;
            this.m_FileTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTable.ForeColor = System.Drawing.Color.Gray;
            this.m_FileTable.FullRowSelect = true;
            this.m_FileTable.GridColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_FileTable.GridLines = XPTable.Models.GridLines.Both;
            this.m_FileTable.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
            this.m_FileTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTable.HideSelection = true;
            this.m_FileTable.Location = new System.Drawing.Point(0, 0);
            this.m_FileTable.Margin = new System.Windows.Forms.Padding(0);
            this.m_FileTable.Name = "m_FileTable";
            this.m_FileTable.NoItemsText = "";
            this.m_FileTable.Size = new System.Drawing.Size(653, 402);
            this.m_FileTable.SortedColumnBackColor = System.Drawing.Color.White;
            this.m_FileTable.TabIndex = 0;
            this.m_FileTable.TableModel = this.m_FileTableModel;
            this.m_FileTable.Text = "FileTable";
            this.m_FileTable.CellDoubleClick += new XPTable.Events.CellMouseEventHandler(this.m_FileTable_CellDoubleClick);
            // 
            // m_FileColumnModel
            // 
            this.m_FileColumnModel.Columns.AddRange(new XPTable.Models.Column[] {
            this.m_FileNameColumn,
            this.m_DateTimeColumn,
            this.m_SummaryColumn});
            // 
            // m_FileTextBox
            // 
            this.m_FileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FileTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_FileTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_FileTextBox.BackColor = System.Drawing.Color.Black;
            this.m_FileTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTextBox.ForeColor = System.Drawing.Color.Blue;
            this.m_FileTextBox.Location = new System.Drawing.Point(94, 422);
            this.m_FileTextBox.Name = "m_FileTextBox";
            this.m_FileTextBox.Size = new System.Drawing.Size(371, 26);
            this.m_FileTextBox.TabIndex = 1;
            this.m_FileTextBox.TextChanged += new System.EventHandler(this.m_FileTextBox_TextChanged);
            this.m_FileTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_FileTextBox_KeyDown);
            // 
            // m_FileLabel
            // 
            this.m_FileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_FileLabel.AutoSize = true;
            this.m_FileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_FileLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_FileLabel.Location = new System.Drawing.Point(12, 423);
            this.m_FileLabel.Name = "m_FileLabel";
            this.m_FileLabel.Size = new System.Drawing.Size(41, 15);
            this.m_FileLabel.TabIndex = 4;
            this.m_FileLabel.Text = "Name";
            // 
            // m_OpenButton
            // 
            this.m_OpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OpenButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OpenButton.BorderWidth = 2;
            this.m_OpenButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OpenButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_OpenButton.Checked = false;
            this.m_OpenButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OpenButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OpenButton.HideImageWhenDisabled = true;
            this.m_OpenButton.HorizontalImageOverlapWithText = 1;
            this.m_OpenButton.Image = null;
            this.m_OpenButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OpenButton.InsideBorderMargin = 2;
            this.m_OpenButton.Label = "Open";
            this.m_OpenButton.Location = new System.Drawing.Point(480, 419);
            this.m_OpenButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OpenButton.Name = "m_OpenButton";
            this.m_OpenButton.PressShift = 2;
            this.m_OpenButton.Size = new System.Drawing.Size(80, 60);
            this.m_OpenButton.TabIndex = 3;
            this.m_OpenButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OpenButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OpenButton.Toggle = false;
            this.m_OpenButton.UseButtonPressedBorderColour = true;
            this.m_OpenButton.VerticalTextShift = 0;
            this.m_OpenButton.Click += new StandardButton.StandardButtonDelegate(this.m_OpenButton_Click);
            // 
            // m_SaveButton
            // 
            this.m_SaveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SaveButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SaveButton.BorderWidth = 2;
            this.m_SaveButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SaveButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_SaveButton.Checked = false;
            this.m_SaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SaveButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SaveButton.HideImageWhenDisabled = true;
            this.m_SaveButton.HorizontalImageOverlapWithText = 1;
            this.m_SaveButton.Image = null;
            this.m_SaveButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SaveButton.InsideBorderMargin = 2;
            this.m_SaveButton.Label = "Save";
            this.m_SaveButton.Location = new System.Drawing.Point(480, 419);
            this.m_SaveButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_SaveButton.Name = "m_SaveButton";
            this.m_SaveButton.PressShift = 2;
            this.m_SaveButton.Size = new System.Drawing.Size(80, 60);
            this.m_SaveButton.TabIndex = 3;
            this.m_SaveButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SaveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SaveButton.Toggle = false;
            this.m_SaveButton.UseButtonPressedBorderColour = true;
            this.m_SaveButton.VerticalTextShift = 0;
            this.m_SaveButton.Click += new StandardButton.StandardButtonDelegate(this.m_SaveButton_Click);
            // 
            // m_FileSummaryTextBox
            // 
            this.m_FileSummaryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FileSummaryTextBox.BackColor = System.Drawing.Color.Black;
            this.m_FileSummaryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileSummaryTextBox.ForeColor = System.Drawing.Color.Blue;
            this.m_FileSummaryTextBox.Location = new System.Drawing.Point(94, 451);
            this.m_FileSummaryTextBox.Name = "m_FileSummaryTextBox";
            this.m_FileSummaryTextBox.Size = new System.Drawing.Size(371, 26);
            this.m_FileSummaryTextBox.TabIndex = 2;
            // 
            // m_FileSumaryLabel
            // 
            this.m_FileSumaryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_FileSumaryLabel.AutoSize = true;
            this.m_FileSumaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_FileSumaryLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_FileSumaryLabel.Location = new System.Drawing.Point(12, 454);
            this.m_FileSumaryLabel.Name = "m_FileSumaryLabel";
            this.m_FileSumaryLabel.Size = new System.Drawing.Size(60, 15);
            this.m_FileSumaryLabel.TabIndex = 4;
            this.m_FileSumaryLabel.Text = "Summary";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = true;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(562, 419);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 4;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_HiddenAcceptButton
            // 
            this.m_HiddenAcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenAcceptButton.Location = new System.Drawing.Point(492, 431);
            this.m_HiddenAcceptButton.Name = "m_HiddenAcceptButton";
            this.m_HiddenAcceptButton.Size = new System.Drawing.Size(54, 23);
            this.m_HiddenAcceptButton.TabIndex = 6;
            this.m_HiddenAcceptButton.TabStop = false;
            this.m_HiddenAcceptButton.Text = "Accept";
            this.m_HiddenAcceptButton.UseVisualStyleBackColor = true;
            this.m_HiddenAcceptButton.Click += new System.EventHandler(this.m_HiddenAcceptButton_Click);
            // 
            // m_HiddenCancelButton
            // 
            this.m_HiddenCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_HiddenCancelButton.Location = new System.Drawing.Point(580, 431);
            this.m_HiddenCancelButton.Name = "m_HiddenCancelButton";
            this.m_HiddenCancelButton.Size = new System.Drawing.Size(48, 23);
            this.m_HiddenCancelButton.TabIndex = 7;
            this.m_HiddenCancelButton.TabStop = false;
            this.m_HiddenCancelButton.Text = "Cancel";
            this.m_HiddenCancelButton.UseVisualStyleBackColor = true;
            this.m_HiddenCancelButton.Click += new System.EventHandler(this.m_HiddenCancelButton_Click);
            // 
            // m_StatusLabel
            // 
            this.m_StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_StatusLabel.AutoSize = true;
            this.m_StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StatusLabel.ForeColor = System.Drawing.Color.Red;
            this.m_StatusLabel.Location = new System.Drawing.Point(91, 402);
            this.m_StatusLabel.Name = "m_StatusLabel";
            this.m_StatusLabel.Size = new System.Drawing.Size(0, 15);
            this.m_StatusLabel.TabIndex = 53;
            // 
            // FileOpenSaveForm
            // 
            this.AcceptButton = this.m_HiddenAcceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.m_HiddenCancelButton;
            this.ClientSize = new System.Drawing.Size(652, 489);
            this.Controls.Add(this.m_StatusLabel);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_SaveButton);
            this.Controls.Add(this.m_OpenButton);
            this.Controls.Add(this.m_FileSumaryLabel);
            this.Controls.Add(this.m_FileLabel);
            this.Controls.Add(this.m_FileSummaryTextBox);
            this.Controls.Add(this.m_FileTextBox);
            this.Controls.Add(this.m_FileTable);
            this.Controls.Add(this.m_HiddenCancelButton);
            this.Controls.Add(this.m_HiddenAcceptButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "FileOpenSaveForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Open";
            this.Load += new System.EventHandler(this.FileOpenSaveForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FileOpenSaveForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private XPTable.Models.TableModel m_FileTableModel;
        private XPTable.Models.Table m_FileTable;
        private XPTable.Models.ImageColumn m_FileNameColumn;
        private XPTable.Models.TextColumn m_DateTimeColumn;
        private XPTable.Models.TextColumn m_SummaryColumn;
        private System.Windows.Forms.TextBox m_FileTextBox;
        private System.Windows.Forms.Label m_FileLabel;
        private StandardButton m_OpenButton;
        private StandardButton m_SaveButton;
        private System.Windows.Forms.TextBox m_FileSummaryTextBox;
        private System.Windows.Forms.Label m_FileSumaryLabel;
        private XPTable.Models.ColumnModel m_FileColumnModel;
        private StandardButton m_CancelButton;
        private System.Windows.Forms.Button m_HiddenAcceptButton;
        private System.Windows.Forms.Button m_HiddenCancelButton;
        private System.Windows.Forms.Label m_StatusLabel;
    }
}
