/*
 * Hosts an ExpandCollapseBarEx along one side and turns its expand and collapse toggles into a
 * short timed width animation. The bar's ExpandedChange handler computes a per-frame width step,
 * disables the bar and starts the timer. Each tick computes a target width and x offset from the
 * bar's already-updated Expanded state and raises ExpandCollapsePanelEvent with them. This class
 * never changes its own Width; a subscriber must apply the values. After the final frame the timer
 * stops and the bar is enabled again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public partial class ExpandCollapsePanelEx : BaseUserControl
    {
        /// <summary>
        /// The animation always takes this many timer ticks. The last one snaps to the exact final
        /// width.
        /// </summary>
        const int m_nNumAnimationFrames = 4;

        int m_nNumFramesAnimated;
        /// <summary>
        /// Captured once at load, so later resizes of the panel do not change the width an
        /// expansion animates back to.
        /// </summary>
        int m_ExpandedWidth;
        double m_dAnimationWidthDelta;

         public delegate void ExpandCollapsePanelDelegate( int requestedXOffset, int requestedWidth );
        public event ExpandCollapsePanelDelegate ExpandCollapsePanelEvent;

        public bool IsControlBarRightAligned
        {
            get { return GetControlBarRightAligned(); }
            set { SetControlBarRightAligned(value); }
        }

        public string Description
        {
            get { return m_ExpandCollapseBarEx.Description; }
            set { m_ExpandCollapseBarEx.Description = value; }
        }

        /// <summary>
        /// Applied to the timer at each animation start, replacing the designer's interval. Four
        /// frames at 30 ms take about 120 ms.
        /// </summary>
        private int m_TimerInterval = 30;

        public ExpandCollapsePanelEx()
        {
            InitializeComponent();

            DoubleBuffered = true;
        }

        private void ExpandCollapsePanelEx_Load(object sender, EventArgs e)
        {
            m_ExpandedWidth = Width;
        }

        private void m_ExpandCollapseBarEx_ExpandedChange(bool wantExpanded)
        {
            // The step is the width difference split across the frames. For example, 224 expanded
            // and a 23-pixel bar give 201 / 4 = 50.25 per frame.
            m_dAnimationWidthDelta = (m_ExpandedWidth - m_ExpandCollapseBarEx.Width) / (double)m_nNumAnimationFrames;

            // Disable the user control bar
            m_ExpandCollapseBarEx.Enabled = false;
            // Disabling the bar makes it ignore clicks and expand or collapse calls until the last
            // tick, so animations cannot overlap.
            m_nNumFramesAnimated = 0;
            m_AnimationTimer.Interval = m_TimerInterval;
            m_AnimationTimer.Start();
        }

        private void m_AnimationTimer_Tick(object sender, EventArgs e)
        {
            m_nNumFramesAnimated++;
            int xOffset = 0;
            int newWidth = 0;

            if (m_ExpandCollapseBarEx.Expanded)
            {
                if (m_nNumFramesAnimated == m_nNumAnimationFrames)
                {
                    newWidth = m_ExpandedWidth;
                    if (!m_ExpandCollapseBarEx.RightAligned)
                        xOffset = -(int)m_dAnimationWidthDelta;
                }
                else
                {
                    // Intermediate expanding widths come from frame × step, truncated. With 50.25
                    // this gives 50, 100 and 150, then m_ExpandedWidth on frame 4.
                    newWidth = (int)(m_nNumFramesAnimated * m_dAnimationWidthDelta);
                    if (!m_ExpandCollapseBarEx.RightAligned)
                        xOffset = -(int)m_dAnimationWidthDelta;
                }
            }
            else
            {
                if (m_nNumFramesAnimated == m_nNumAnimationFrames)
                {
                    newWidth = m_ExpandCollapseBarEx.Width;
                    if (!m_ExpandCollapseBarEx.RightAligned)
                        xOffset = (int)m_dAnimationWidthDelta;
                }
                else
                {
                    // Collapsing counts down from the expanded width: 173, 123 and 73 in the
                    // example. Frame 4 snaps to the bar's own width.
                    newWidth = (int)(m_ExpandedWidth - m_nNumFramesAnimated * m_dAnimationWidthDelta);
                    if (!m_ExpandCollapseBarEx.RightAligned)
                        xOffset = (int)m_dAnimationWidthDelta;
                }
            }

            //Get parent to resize portion of this control not containing control bar
            if (ExpandCollapsePanelEvent != null)
                ExpandCollapsePanelEvent(xOffset, newWidth);

            // The bar is re-enabled only after the final frame's values have been sent to the
            // subscriber.
            if (m_nNumFramesAnimated >= m_nNumAnimationFrames)
            {
                m_AnimationTimer.Stop();
                m_ExpandCollapseBarEx.Enabled = true;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected override void OnResize(EventArgs e)
        {
            // Re-docks the bar to the current left or right edge and stretches it to the new
            // height.
            SetControlBarRightAligned(m_ExpandCollapseBarEx.RightAligned);
            base.OnResize(e);
        }

        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            
            Invalidate();
        }

        public void SetControlBarRightAligned(bool value)
        {
            m_ExpandCollapseBarEx.RightAligned = value;
            if (m_ExpandCollapseBarEx.RightAligned)
            {
                // A right-aligned bar sits flush with the right edge, so its x position is the
                // panel width minus the bar width.
                m_ExpandCollapseBarEx.Location = new Point(Width - m_ExpandCollapseBarEx.Width, 0);
                m_ExpandCollapseBarEx.Size = new Size(m_ExpandCollapseBarEx.Width, Height);
            }
            else
            {
                m_ExpandCollapseBarEx.Location = new Point(0, 0);
                m_ExpandCollapseBarEx.Size = new Size(m_ExpandCollapseBarEx.Width, Height);
            }
        }

        public bool GetControlBarRightAligned()
        {
            return m_ExpandCollapseBarEx.RightAligned;
        }

        public void ExpandPanel()
        {
            m_ExpandCollapseBarEx.ExpandPanel();
        }

        public void CollapsePanel()
        {
            m_ExpandCollapseBarEx.CollapsePanel();
        }

        public bool IsExpanded()
        {
            return m_ExpandCollapseBarEx.Expanded;
        }
    }
}
