/*
 * Draws a narrow clickable bar with a filled, optionally rounded and bordered background, an
 * optional description rotated to run bottom to top, and a triangle glyph showing which way the
 * bar will move. A mouse press toggles Expanded and raises ExpandedChange with the new state.
 * ExpandPanel and CollapsePanel do the same only when the state would actually change. While the
 * control is disabled, clicks and both methods are ignored. Setting Expanded directly only
 * repaints and never raises the event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public partial class ExpandCollapseBarEx : BaseUserControl
    {
        public delegate void BooleanDelegateHandler(bool isExpanded);
        /// <summary>
        /// Raised after Expanded has already changed, with the new value as the argument. Handlers
        /// can therefore read Expanded and see the same state.
        /// </summary>
        public event BooleanDelegateHandler ExpandedChange;

        private int m_BorderWidth = 1;
        private int m_Radius = 6;
        private string m_Description = "";
        private bool m_bExpanded = true;
        private bool m_bRightAligned = true;
        /// <summary>
        /// Ensures the paint-error message box appears at most once per instance, even though every
        /// failing paint logs the error.
        /// </summary>
        private bool m_bPaintErrorShown = false;

        public bool Expanded
        {
            get { return m_bExpanded; }
            set
            { m_bExpanded = value; Invalidate(); }
        }

        public bool RightAligned
        {
            get { return m_bRightAligned; }
            set
            { m_bRightAligned = value; Invalidate(); }
        }

        public string Description
        {
            get { return m_Description; }
            set
            { m_Description = value; Invalidate(); }
        }

        public int BorderWidth
        {
            get { return m_BorderWidth; }
            set
            { m_BorderWidth = value; Invalidate(); }
        }

        public int Radius
        {
            get { return m_Radius; }
            set
            { m_Radius = value; Invalidate(); }
        }

        public ExpandCollapseBarEx()
        {
            InitializeComponent();

            DoubleBuffered = true;

            // Painting runs through the Paint event in a fixed order. DrawDescription resets the
            // transform it rotates, so DrawArrow after it draws unrotated.
            Paint += ExpandCollapseBarEx_Paint;
        }

        private void ExpandCollapseBarEx_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            DrawBar(g);
            DrawDescription(g);
            DrawArrow(g);
        }

        public void ExpandPanel()
        {
            // Raises the event only on a real state change. Calling this while already expanded,
            // or while disabled, does nothing.
            if (Enabled && !Expanded)
            {
                Expanded = true;
                if (ExpandedChange != null)
                    ExpandedChange(Expanded);
            }
        }

        public void CollapsePanel()
        {
            if (Enabled && Expanded)
            {
                Expanded = false;
                if (ExpandedChange != null)
                    ExpandedChange(Expanded);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        protected override void OnResize(EventArgs e)
        {
            // The background path is built from ClientRectangle on each paint, so any resize must
            // repaint the whole bar.
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled)
            {
                // Every press while enabled flips the state, regardless of button or position, and
                // notifies listeners.
                Expanded = !Expanded;
                if (ExpandedChange != null)
                    ExpandedChange(Expanded);
            }
            base.OnMouseDown(e);
        }

        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            
            Invalidate();
        }

        private void DrawBar(Graphics g)
        {
            try
            {
                Rectangle rect = ClientRectangle;
                // Shrinking by one pixel keeps the right and bottom path edges inside the client
                // area. GDI+ would otherwise draw them on the first pixel outside.
                rect.Width -= 1;
                rect.Height -= 1;
                // A pen is centred on the path, so insetting by half its width, rounded up, keeps
                // the border inside. A width of 2 insets 1 pixel and a width of 3 insets 2.
                int intBorder = (int)(Math.Ceiling(BorderWidth / 2f));
                rect.Inflate(-1 * intBorder, -1 * intBorder);

                GraphicsPath rPath = null;
                // A zero or negative radius gives a plain rectangle. Any other value uses the
                // helper's rounded path with m_Radius.
                if (m_Radius <= 0)
                {
                    rPath = new GraphicsPath();
                    rPath.AddRectangle(rect);
                }
                else
                    rPath = GraphicsSupport.CreateRoundedRectanglePath(rect, m_Radius);

                g.SmoothingMode = SmoothingMode.AntiAlias;

                using (SolidBrush clearBrush = new SolidBrush(Color.Transparent))
                    g.FillRectangle(clearBrush, ClientRectangle);

                using (SolidBrush rectBrush = new SolidBrush(BackColor))
                    g.FillPath(rectBrush, rPath);

                // A border width of 0 or less skips the border; only the fill is drawn.
                if (m_BorderWidth > 0)
                {
                    using (Pen p = new Pen(ForeColor, BorderWidth))
                        g.DrawPath(p, rPath);
                }

                rPath.Dispose();
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
                // Paint errors are logged, shown only the first time, and not rethrown, so a failed
                // bar draw does not take down the paint cycle.
                if (!m_bPaintErrorShown)
                {
                    m_bPaintErrorShown = true;
                    MessageBox.Show(e.ToString());
                }
            }
        }

        private void DrawArrow(Graphics g)
        {
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (SolidBrush fontBrush = new SolidBrush(ForeColor))
            {
                string arrowString = GetArrowString();
                SizeF strSize = g.MeasureString(arrowString, Font);
                Point centre = new Point(ClientRectangle.Width / 2, ClientRectangle.Height / 2);

                // The glyph is centred horizontally, and the bottom of its measured box sits on
                // the vertical centre, so it appears just above the middle.
                Point strLocation = new Point((int)(centre.X - strSize.Width / 2), (int)(centre.Y - strSize.Height));
                g.DrawString(arrowString, Font, fontBrush, strLocation);
            }
        }

        private void DrawDescription(Graphics g)
        {
            if (String.IsNullOrEmpty(Description))
                return;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (SolidBrush fontBrush = new SolidBrush(ForeColor))
            {
                // Uses the control's font one point smaller. The using block disposes it after
                // each paint.
                using (Font rotFont = new Font(Font.FontFamily, Font.Size - 1, FontStyle.Regular, Font.Unit))
                {
                    SizeF strSize = g.MeasureString(Description, rotFont);
                    Point centre = new Point(ClientRectangle.Width / 2, ClientRectangle.Height / 2);
                    Point strLocation = new Point(centre.X, centre.Y);
                    double angle = -90;
                    // These three transforms rotate the drawing −90° about the bar's centre, so
                    // the text reads upward. In the rotated frame, +x points up the screen.
                    g.TranslateTransform(centre.X, centre.Y);
                    g.RotateTransform((float)angle);
                    g.TranslateTransform(-centre.X, -centre.Y);
                    // Starting 20 pixels along the text direction from the centre puts the text
                    // above the arrow glyph. The −0.4 × height shift places the line roughly
                    // across the bar's middle.
                    g.DrawString(Description, rotFont, fontBrush, strLocation.X + 20, strLocation.Y- 0.4f* strSize.Height);
                    g.ResetTransform();
                }
            }
        }

        private string GetArrowString()
        {
            string arrowString = "";
            if (RightAligned)
            {
                // A right-aligned bar shows a left-pointing glyph when expanded and a
                // right-pointing one when collapsed. A left-aligned bar shows the mirror image.
                arrowString = (Expanded) ? "◄" : "►";
            }
            else
            {
                arrowString = (Expanded) ? "►" : "◄";
            }

            return arrowString;
        }
    }
}
