using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Ixmebex.UIControls {
	public partial class MenuCombo : BaseUserControl {
	
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuCombo));
			this.m_Description = new System.Windows.Forms.Label();
			this.m_MenuArtifactHiderPanel = new System.Windows.Forms.Panel();
			this.m_FrameOfReferenceMenuStrip = new Ixmebex.UIControls.MenuStripClickThrough();
			this.m_TopLevelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_DropDownArrowLabel = new System.Windows.Forms.Label();
			this.m_MenuArtifactHiderPanel.SuspendLayout();
			this.m_FrameOfReferenceMenuStrip.SuspendLayout();
			this.SuspendLayout();
			this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.m_Description.BackColor = System.Drawing.Color.Black;
			this.m_Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_Description.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_Description.Location = new System.Drawing.Point(8, 8);
			this.m_Description.Margin = new System.Windows.Forms.Padding(0);
			this.m_Description.Name = "m_Description";
			this.m_Description.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.m_Description.Size = new System.Drawing.Size(58, 42);
			this.m_Description.TabIndex = 3;
			this.m_Description.Text = "Frame";
			this.m_Description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_MenuArtifactHiderPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_MenuArtifactHiderPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_MenuArtifactHiderPanel.Controls.Add(this.m_FrameOfReferenceMenuStrip);
			this.m_MenuArtifactHiderPanel.Location = new System.Drawing.Point(66, 8);
			this.m_MenuArtifactHiderPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_MenuArtifactHiderPanel.Name = "m_MenuArtifactHiderPanel";
			this.m_MenuArtifactHiderPanel.Size = new System.Drawing.Size(238, 42);
			this.m_MenuArtifactHiderPanel.TabIndex = 4;
			this.m_FrameOfReferenceMenuStrip.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_FrameOfReferenceMenuStrip.AutoSize = false;
			this.m_FrameOfReferenceMenuStrip.BackColor = System.Drawing.Color.Black;
			this.m_FrameOfReferenceMenuStrip.ClickThrough = true;
			this.m_FrameOfReferenceMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.m_FrameOfReferenceMenuStrip.Font = new System.Drawing.Font("Tahoma", 16F);
			this.m_FrameOfReferenceMenuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.m_FrameOfReferenceMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_TopLevelMenuItem});
			this.m_FrameOfReferenceMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.m_FrameOfReferenceMenuStrip.Location = new System.Drawing.Point(2, 0);
			this.m_FrameOfReferenceMenuStrip.Name = "m_FrameOfReferenceMenuStrip";
			this.m_FrameOfReferenceMenuStrip.Padding = new System.Windows.Forms.Padding(0);
			this.m_FrameOfReferenceMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_FrameOfReferenceMenuStrip.Size = new System.Drawing.Size(236, 44);
			this.m_FrameOfReferenceMenuStrip.SuppressHighlighting = false;
			this.m_FrameOfReferenceMenuStrip.TabIndex = 3;
			this.m_FrameOfReferenceMenuStrip.Text = "Boat";
			this.m_TopLevelMenuItem.AutoSize = false;
			this.m_TopLevelMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_TopLevelMenuItem.BackgroundImage")));
			this.m_TopLevelMenuItem.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_TopLevelMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_TopLevelMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.m_TopLevelMenuItem.Name = "m_TopLevelMenuItem";
			this.m_TopLevelMenuItem.Size = new System.Drawing.Size(300, 44);
			this.m_TopLevelMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_DropDownArrowLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_DropDownArrowLabel.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DropDownArrowLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_DropDownArrowLabel.Location = new System.Drawing.Point(298, 8);
			this.m_DropDownArrowLabel.Name = "m_DropDownArrowLabel";
			this.m_DropDownArrowLabel.Size = new System.Drawing.Size(35, 42);
			this.m_DropDownArrowLabel.TabIndex = 5;
			this.m_DropDownArrowLabel.Text = "▼";
			this.m_DropDownArrowLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_DropDownArrowLabel.Click += new System.EventHandler(this.m_DropDownArrowLabel_Click);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.m_DropDownArrowLabel);
			this.Controls.Add(this.m_MenuArtifactHiderPanel);
			this.Controls.Add(this.m_Description);
			this.Name = "MenuCombo";
			this.Size = new System.Drawing.Size(336, 58);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MenuCombo_Paint);
			this.m_MenuArtifactHiderPanel.ResumeLayout(false);
			this.m_FrameOfReferenceMenuStrip.ResumeLayout(false);
			this.m_FrameOfReferenceMenuStrip.PerformLayout();
			this.ResumeLayout(false);
		}

		private MenuStripClickThrough m_FrameOfReferenceMenuStrip;
		private System.Windows.Forms.Label m_Description;
		private System.Windows.Forms.Panel m_MenuArtifactHiderPanel;
		protected System.Windows.Forms.ToolStripMenuItem m_TopLevelMenuItem;
		private System.Windows.Forms.Label m_DropDownArrowLabel;
		#endregion
	}
}
