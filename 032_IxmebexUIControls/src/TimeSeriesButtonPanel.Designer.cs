namespace Ixmebex.UIControls
{
    partial class TimeSeriesButtonPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SimpleButton m_AddToNewYAxisButton;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private DistributePanel m_DistributePanel;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeSeriesButtonPanel));
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_AddToNewYAxisButton = new SimpleButton();
            this.m_DistributePanel = new DistributePanel();
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutomaticDelay = 100;
            this.m_ToolTip.AutoPopDelay = 3000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 20;
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_AddToNewYAxisButton
            // 
            this.m_AddToNewYAxisButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddToNewYAxisButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AddToNewYAxisButton.BorderWidth = 2;
            this.m_AddToNewYAxisButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AddToNewYAxisButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_AddToNewYAxisButton.Checked = false;
            this.m_AddToNewYAxisButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AddToNewYAxisButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AddToNewYAxisButton.HideImageWhenDisabled = false;
            this.m_AddToNewYAxisButton.HorizontalImageOverlapWithText = 1;
            this.m_AddToNewYAxisButton.Image = ((System.Drawing.Image)(resources.GetObject("m_AddToNewYAxisButton.Image")));
            this.m_AddToNewYAxisButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddToNewYAxisButton.InsideBorderMargin = 2;
            this.m_AddToNewYAxisButton.Label = "Add New Y Axis";
            this.m_AddToNewYAxisButton.Location = new System.Drawing.Point(3, 309);
            this.m_AddToNewYAxisButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_AddToNewYAxisButton.Name = "m_AddToNewYAxisButton";
            this.m_AddToNewYAxisButton.PressShift = 2;
            this.m_AddToNewYAxisButton.Size = new System.Drawing.Size(124, 40);
            this.m_AddToNewYAxisButton.TabIndex = 0;
            this.m_AddToNewYAxisButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddToNewYAxisButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddToNewYAxisButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_AddToNewYAxisButton, "Add Channel to New YAxis");
            this.m_AddToNewYAxisButton.UseButtonPressedBorderColour = true;
            this.m_AddToNewYAxisButton.VerticalTextShift = 0;
            this.m_AddToNewYAxisButton.Click += new SimpleButton.SimpleButtonDelegate(this.AddToNewYAxisButton_Click);
            // 
            // m_DistributePanel
            // 
            this.m_DistributePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DistributePanel.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
            this.m_DistributePanel.Location = new System.Drawing.Point(0, 41);
            this.m_DistributePanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.m_DistributePanel.Name = "m_DistributePanel";
            this.m_DistributePanel.Size = new System.Drawing.Size(127, 264);
            this.m_DistributePanel.TabIndex = 4;
            // 
            // TimeSeriesButtonPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_DistributePanel);
            this.Controls.Add(this.m_AddToNewYAxisButton);
            this.Name = "TimeSeriesButtonPanel";
            this.Size = new System.Drawing.Size(127, 350);
            this.Load += new System.EventHandler(this.TimeSeriesButtonPanel_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
