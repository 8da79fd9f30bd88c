namespace Ixmebex.UIControls
{
    partial class TimeSeriesButtonGroup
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeSeriesButtonGroup));
            this.m_RemoveChannelButton = new SimpleButton();
            this.m_AddChannelButton = new SimpleButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_RemoveChannelButton
            // 
            this.m_RemoveChannelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_RemoveChannelButton.BorderWidth = 2;
            this.m_RemoveChannelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_RemoveChannelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_RemoveChannelButton.Checked = false;
            this.m_RemoveChannelButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RemoveChannelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RemoveChannelButton.HideImageWhenDisabled = false;
            this.m_RemoveChannelButton.HorizontalImageOverlapWithText = 0;
            this.m_RemoveChannelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_RemoveChannelButton.Image")));
            this.m_RemoveChannelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RemoveChannelButton.InsideBorderMargin = 2;
            this.m_RemoveChannelButton.Label = "";
            this.m_RemoveChannelButton.Location = new System.Drawing.Point(55, 0);
            this.m_RemoveChannelButton.Margin = new System.Windows.Forms.Padding(0);
            this.m_RemoveChannelButton.Name = "m_RemoveChannelButton";
            this.m_RemoveChannelButton.PressShift = 2;
            this.m_RemoveChannelButton.Size = new System.Drawing.Size(55, 40);
            this.m_RemoveChannelButton.TabIndex = 3;
            this.m_RemoveChannelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RemoveChannelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RemoveChannelButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_RemoveChannelButton, "Remove Channel");
            this.m_RemoveChannelButton.UseButtonPressedBorderColour = true;
            this.m_RemoveChannelButton.VerticalTextShift = 0;
            // 
            // m_AddChannelButton
            // 
            this.m_AddChannelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AddChannelButton.BorderWidth = 2;
            this.m_AddChannelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AddChannelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_AddChannelButton.Checked = false;
            this.m_AddChannelButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AddChannelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AddChannelButton.HideImageWhenDisabled = false;
            this.m_AddChannelButton.HorizontalImageOverlapWithText = 0;
            this.m_AddChannelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_AddChannelButton.Image")));
            this.m_AddChannelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddChannelButton.InsideBorderMargin = 2;
            this.m_AddChannelButton.Label = "";
            this.m_AddChannelButton.Location = new System.Drawing.Point(0, 0);
            this.m_AddChannelButton.Margin = new System.Windows.Forms.Padding(0);
            this.m_AddChannelButton.Name = "m_AddChannelButton";
            this.m_AddChannelButton.PressShift = 2;
            this.m_AddChannelButton.Size = new System.Drawing.Size(55, 40);
            this.m_AddChannelButton.TabIndex = 3;
            this.m_AddChannelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddChannelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddChannelButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_AddChannelButton, "Add Channel");
            this.m_AddChannelButton.UseButtonPressedBorderColour = true;
            this.m_AddChannelButton.VerticalTextShift = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_AddChannelButton);
            this.flowLayoutPanel1.Controls.Add(this.m_RemoveChannelButton);
            this.flowLayoutPanel1.Controls.Add(this.pictureBox1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(124, 41);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(110, 1);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(10, 38);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.ShowAlways = true;
            // 
            // TimeSeriesButtonGroup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.flowLayoutPanel1);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "TimeSeriesButtonGroup";
            this.Size = new System.Drawing.Size(124, 41);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private SimpleButton m_AddChannelButton;
        private SimpleButton m_RemoveChannelButton;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
