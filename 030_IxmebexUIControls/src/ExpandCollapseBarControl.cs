using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// This control provides a vertical bar which can be clicked to expand or
    /// collapse.
    /// </summary>
    public class ExpandCollapseBarControl : BaseUserControl
    {
        /// <summary>
        /// Handlers receive the state after the change, not before it.
        /// </summary>
        public delegate void BooleanDelegateHandler(bool isExpanded);

        private System.ComponentModel.IContainer components;
        private RoundPanelControl pnlExpandCollapse;
        private Label lblArrow;

        /// <summary>
        /// Event for notifying expand/collapse notifications
        /// </summary>
        public event BooleanDelegateHandler ExpandedChange;
        /// <summary>
        /// Returns/sets whether the bar is expanded or not
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return m_bIsExpanded;
            }
            set
            {
                // Setting this directly never raises ExpandedChange. Only a click, ExpandPanel or
                // CollapsePanel do.
                m_bIsExpanded = value;
                UpdateArrowLabel();
            }
        }
        private bool m_bIsRightAligned;
        public bool RightAligned
        {
            get
            {
                return m_bIsRightAligned;
            }
            set
            {
                m_bIsRightAligned = value;
                UpdateArrowLabel();
            }
        }

        /// <summary>
        ///  Overridden to stop this object timing out (and reverting to its default colors
        ///  after ten minutes).
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so a remoted instance is not collected and recreated
            // with default colours.
            return null;
        }

        /// <summary>
        /// Tell the text boxes to set their colors to day & night (when base class tells us to)
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            // Only direct child labels are affected. They go transparent so the panel's rounded
            // colour shows behind the arrow.
            foreach (Control ctrl in Controls)
            {
                if (ctrl is Label)
                {
                    (ctrl as Label).BackColor = Color.Transparent;
                }
            }
            // The panel is a separate BaseUserControl, so the change is passed on to it
            // explicitly.
            pnlExpandCollapse.ForceSettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Method used to trigger a SettingDayTimeColorsChanged event
        /// </summary>
        public void ForceSettingDayTimeColorsChanged()
        {
            SettingDayTimeColorsChanged();

        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ExpandCollapseBarControl()
        {
            InitializeComponent();
            // Applies the current scheme straight away instead of waiting for the first scheme
            // change.
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// The arrow is clicked - expand or collapse depending on the current state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblArrow_Click(object sender, EventArgs e)
        {
            // A disabled bar ignores clicks and raises nothing.
            if (Enabled)
            {
                // Set through the property so the arrow is updated before handlers run.
                IsExpanded = !m_bIsExpanded;
                
                if (ExpandedChange != null)
                {
                    ExpandedChange(m_bIsExpanded);
                }
            }
        }
        /// <summary>
        /// /// Method used to expand the panel
        /// </summary>
        public void ExpandPanel()
        {
            // No event is raised when the bar is already in the requested state.
            if (Enabled && IsExpanded == false)
            {
                IsExpanded = true;

                if (ExpandedChange != null)
                {
                    ExpandedChange(m_bIsExpanded);
                }
            }
        }

        /// <summary>
        /// Method used to collapse the panel
        /// </summary>
        public void CollapsePanel()
        {
            if (Enabled && IsExpanded == true)
            { 
                IsExpanded = false;
            
                if (ExpandedChange != null)
                {
                    ExpandedChange(m_bIsExpanded);
                }
            }
        }

        /// <summary>
        /// Defaults to expanded, which matches the designer arrow "►" for left alignment.
        /// </summary>
        private bool m_bIsExpanded = true;

        private void UpdateArrowLabel()
        {
            // Right alignment mirrors the arrows, so the same state points the other way.
            if (m_bIsRightAligned)
            {
                lblArrow.Text = m_bIsExpanded ? "◄" : "►";
            }
            else
            {
                lblArrow.Text = m_bIsExpanded ? "►" : "◄";
            }
        }

        private void ExpandCollapseBarControl_Resize(object sender, EventArgs e)
        {
            // Repaints the whole control, because the rounded panel must be redrawn at the new
            // size.
            Invalidate();
        }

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

        private void InitializeComponent()
        {
            this.lblArrow = new System.Windows.Forms.Label();
            this.pnlExpandCollapse = new RoundPanelControl();
            this.SuspendLayout();
            // 
            // lblArrow
            // 
            this.lblArrow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblArrow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(137)))), ((int)(((byte)(168)))), ((int)(((byte)(229)))));
            this.lblArrow.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblArrow.ForeColor = System.Drawing.Color.White;
            this.lblArrow.Location = new System.Drawing.Point(6, 9);
            this.lblArrow.Name = "lblArrow";
            this.lblArrow.Size = new System.Drawing.Size(23, 459);
            this.lblArrow.TabIndex = 1;
            this.lblArrow.Text = "►";
            this.lblArrow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblArrow.Click += new System.EventHandler(this.lblArrow_Click);
            // 
            // pnlExpandCollapse
            // 
            this.pnlExpandCollapse.BorderColour = System.Drawing.Color.White;
            this.pnlExpandCollapse.BorderWidth = 1;
            this.pnlExpandCollapse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExpandCollapse.Location = new System.Drawing.Point(0, 0);
            this.pnlExpandCollapse.Name = "pnlExpandCollapse";
            this.pnlExpandCollapse.PanelColour = System.Drawing.Color.FromArgb(((int)(((byte)(137)))), ((int)(((byte)(168)))), ((int)(((byte)(229)))));
            this.pnlExpandCollapse.Radius = 8;
            this.pnlExpandCollapse.Size = new System.Drawing.Size(32, 477);
            this.pnlExpandCollapse.TabIndex = 0;
            // 
            // ExpandCollapseBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblArrow);
            this.Controls.Add(this.pnlExpandCollapse);
            this.Name = "ExpandCollapseBarControl";
            this.Size = new System.Drawing.Size(32, 477);
            this.Resize += new System.EventHandler(this.ExpandCollapseBarControl_Resize);
            this.ResumeLayout(false);
        }
    }
}
