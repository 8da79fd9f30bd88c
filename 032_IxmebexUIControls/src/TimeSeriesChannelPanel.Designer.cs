using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    partial class TimeSeriesChannelPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private TimeSeriesButtonPanel m_TimeSeriesButtonPanel;
        private JobTreeView m_JobTree;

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
            this.m_TimeSeriesButtonPanel = new Ixmebex.UIControls.TimeSeriesButtonPanel();
            this.m_JobTree = new JobTreeView();
            this.SuspendLayout();
            // 
            // m_TimeSeriesButtonPanel
            // 
            this.m_TimeSeriesButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TimeSeriesButtonPanel.BackColor = System.Drawing.Color.Black;
            this.m_TimeSeriesButtonPanel.GraphContainerWithSlider = null;
            this.m_TimeSeriesButtonPanel.JobTree = null;
            this.m_TimeSeriesButtonPanel.Location = new System.Drawing.Point(210, 0);
            this.m_TimeSeriesButtonPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_TimeSeriesButtonPanel.Name = "m_TimeSeriesButtonPanel";
            this.m_TimeSeriesButtonPanel.Size = new System.Drawing.Size(126, 333);
            this.m_TimeSeriesButtonPanel.TabIndex = 12;
            // 
            // m_JobTree
            // 
            this.m_JobTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_JobTree.BackColor = System.Drawing.Color.Black;
            this.m_JobTree.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_JobTree.HideSelection = false;
            this.m_JobTree.ImageSize = Ixmebex.UIControls.ImageProvider.ImageSize.Small;
            this.m_JobTree.Location = new System.Drawing.Point(0, 0);
            this.m_JobTree.Margin = new System.Windows.Forms.Padding(0);
            this.m_JobTree.Name = "m_JobTree";
            this.m_JobTree.ShowJobEditingContextMenu = false;
            this.m_JobTree.ShowObservationNodes = true;
            this.m_JobTree.Size = new System.Drawing.Size(210, 333);
            this.m_JobTree.TabIndex = 13;
            // 
            // TimeSeriesChannelPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_JobTree);
            this.Controls.Add(this.m_TimeSeriesButtonPanel);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "TimeSeriesChannelPanel";
            this.Size = new System.Drawing.Size(336, 333);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
