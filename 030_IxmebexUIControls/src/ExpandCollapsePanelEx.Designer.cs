namespace Ixmebex.UIControls
{
    partial class ExpandCollapsePanelEx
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
            this.components = new System.ComponentModel.Container();
            this.m_AnimationTimer = new System.Windows.Forms.Timer(this.components);
            this.m_ExpandCollapseBarEx = new Ixmebex.UIControls.ExpandCollapseBarEx();
            this.SuspendLayout();
            this.m_AnimationTimer.Interval = 50;
            this.m_AnimationTimer.Tick += new System.EventHandler(this.m_AnimationTimer_Tick);
            this.m_ExpandCollapseBarEx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ExpandCollapseBarEx.BackColor = System.Drawing.Color.Black;
            this.m_ExpandCollapseBarEx.BorderWidth = 2;
            this.m_ExpandCollapseBarEx.Description = "";
            this.m_ExpandCollapseBarEx.Expanded = true;
            this.m_ExpandCollapseBarEx.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ExpandCollapseBarEx.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ExpandCollapseBarEx.Location = new System.Drawing.Point(201, 0);
            this.m_ExpandCollapseBarEx.Margin = new System.Windows.Forms.Padding(0);
            this.m_ExpandCollapseBarEx.Name = "m_ExpandCollapseBarEx";
            this.m_ExpandCollapseBarEx.Radius = 6;
            this.m_ExpandCollapseBarEx.RightAligned = true;
            this.m_ExpandCollapseBarEx.Size = new System.Drawing.Size(23, 259);
            this.m_ExpandCollapseBarEx.TabIndex = 0;
            this.m_ExpandCollapseBarEx.ExpandedChange += new Ixmebex.UIControls.ExpandCollapseBarEx.BooleanDelegateHandler(this.m_ExpandCollapseBarEx_ExpandedChange);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_ExpandCollapseBarEx);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "ExpandCollapsePanelEx";
            this.Size = new System.Drawing.Size(224, 259);
            this.Load += new System.EventHandler(this.ExpandCollapsePanelEx_Load);
            this.ResumeLayout(false);
        }

        private ExpandCollapseBarEx m_ExpandCollapseBarEx;
        private System.Windows.Forms.Timer m_AnimationTimer;
    }
}
