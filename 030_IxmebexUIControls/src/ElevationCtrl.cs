/*
 * Draws a quarter-circle elevation gauge inside the largest square that fits centred in the
 * control, with an arrow pointing at the current Elevation (0 to 90 degrees). OnPaint gets the
 * square from GetDrawingRectangle. DrawGauge paints the face, the gradient band, the ticks and the
 * labels around a pivot at the top-left corner of an inset square, then returns that square so
 * DrawArrow uses the same pivot and radius. Every appearance setter invalidates.
 * SettingDayTimeColorsChanged runs from the constructor and again on load, and overwrites the
 * back, fore, arrow, border and band colours from the application colour scheme.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    public class ElevationCtrl : BaseUserControl
    {
        /// <summary>
        /// Each member's value is the pen width in pixels: DrawArrow casts it straight to float for
        /// the arrow pen, so Seven gives a 7-pixel line.
        /// </summary>
        public enum eArrowWidth
        {
            [System.ComponentModel.Description("1 pixel")]
            One = 1,
            Three = 3,
            Five = 5,
            Seven = 7,
            Nine = 9
        }

        private Color m_GaugeBarBorder = Color.DarkGray;
        private bool m_ColourFillGaugeBar = true;        
        private Color m_GaugeBarFill1 = Color.DarkRed;
        private Color m_GaugeBarFill2 = Color.Yellow;
        private Color m_GaugeArrowColour = Color.Black;
        private bool m_FillControlFace = true;
        private Color m_FaceColourFill1 = Color.Gray;
        private Color m_FaceColourFill2 = Color.White;

        /// <summary>
        /// Degrees above horizontal: DrawArrow maps 0 to straight down from the pivot and 90 to
        /// straight right.
        /// </summary>
        private double m_Elevation = 0;
        private eArrowWidth m_ArrowWidth = eArrowWidth.One;

        /// <summary>
        /// Radial thickness of the coloured band, which is the gap between the inner and innerExtra
        /// arcs. It is also the radius offset at which minor ticks start.
        /// </summary>
        private const int GAUGE_WIDTH = 16;
        private const int MAJOR_TICK_LENGTH = 20;
        /// <summary>
        /// Besides setting the minor tick length, DrawGauge uses this as the modulus that makes
        /// every 10th degree a labelled major tick.
        /// </summary>
        private const int MINOR_TICK_LENGTH = 10;
        /// <summary>
        /// The arrow stops this many pixels short of the band's outer radius, so with a 102-pixel
        /// radius the shaft is 82 pixels long.
        /// </summary>
        private const int ARROW_LINE_OFFSET = 20;

        private System.ComponentModel.IContainer components = null;

        public double Elevation
        {
            get
            {
                return m_Elevation;
            }
            set
            {
                // Values outside 0..90, and NaN, are dropped silently. The old elevation stays and
                // no repaint is requested.
                if((value >= 0)&&(value <= 90))
                {
                    m_Elevation = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        public Color GaugeBorderColour
        {
            get
            {
                return m_GaugeBarBorder;
            }
            set
            {
                m_GaugeBarBorder = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public Color GaugeFillColourOne
        {
            get
            {
                return m_GaugeBarFill1;
            }
            set
            {
                m_GaugeBarFill1 = value;
                Invalidate();
            }
        }
        
        [System.ComponentModel.Browsable(true)]
        public Color GaugeFillColourTwo
        {
            get
            {
                return m_GaugeBarFill2;
            }
            set
            {
                m_GaugeBarFill2 = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public Color GaugeArrowColour
        {
            get
            {
                return m_GaugeArrowColour;
            }
            set
            {
                m_GaugeArrowColour = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public bool ColourFillGuageBar
        {
            get
            {
                return m_ColourFillGaugeBar;
            }
            set
            {
                m_ColourFillGaugeBar = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public bool ColourFillFace
        {
            get
            {
                return m_FillControlFace;
            }
            set
            {
                m_FillControlFace = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public Color FaceColourFillTop
        {
            get
            {
                return m_FaceColourFill1;
            }
            set
            {
                m_FaceColourFill1 = value;
                Invalidate();
            }
        }
        [System.ComponentModel.Browsable(true)]
        public Color FaceColourFillBottom
        {
            get
            {
                return m_FaceColourFill2;
            }
            set
            {
                m_FaceColourFill2 = value;
                Invalidate();
            }
        }
        public eArrowWidth ArrowWidth
        {
            get
            {
                return m_ArrowWidth;
            }
            set
            {
                m_ArrowWidth = value;
                Invalidate();
            }
        }

        public ElevationCtrl()
        {
            InitializeComponent();

            DoubleBuffered = true;

            // Applies the scheme at once so the first paint already uses scheme colours rather
            // than the field defaults.
            SettingDayTimeColorsChanged();
        }
    
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            BackColor = Colours.ApplicationColours.Scheme.MainBackColor;
            ForeColor = Colours.ApplicationColours.Scheme.ForeColor;

            // The public setters are used here, so each assignment also invalidates. The trailing
            // Invalidate repaints again for the BackColor and ForeColor change.
            GaugeArrowColour = Colours.ApplicationColours.Scheme.ForeColor;
            GaugeBorderColour = Colours.ApplicationColours.Scheme.ForeColor;
            // Both gradient ends get the same colour, so the band looks flat until a caller sets
            // different fill colours.
            GaugeFillColourOne = Colours.ApplicationColours.Scheme.MainBackColor;
            GaugeFillColourTwo = Colours.ApplicationColours.Scheme.MainBackColor;

            Invalidate();
        }

        /// <summary>
        /// A null lease gives this object an unlimited .NET remoting lifetime instead of a timed
        /// one.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Reapplies the scheme on load, replacing any gauge colours assigned after construction,
        /// for example by designer-generated code.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SettingDayTimeColorsChanged();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle drawingRectangle = GetDrawingRectangle();

            // GetDrawingRectangle returns Empty when the control is under 40 pixels in either
            // dimension. In that case only the base paint runs.
            if (drawingRectangle != Rectangle.Empty)
            {
                Graphics g = e.Graphics;

                Rectangle arrowRect = DrawGauge(g, drawingRectangle);
                DrawArrow(g, arrowRect);
            }
            // Runs after the gauge is drawn, so Paint event subscribers draw over the gauge.
            base.OnPaint(e);
        }

        private Rectangle GetDrawingRectangle()
        {
            if (Width >= 40 && Height >= 40)
            {
                // Worked example: a 200x120 control gives centre (100,60) and side 120, so the
                // square is (40,0,120,120).
                Point centrePoint = new Point(Width / 2, Height / 2);

                int radius = 0;
                if (Width < Height)
                {
                    radius = Width;
                }
                else
                {
                    radius = Height;
                }

                return new Rectangle(centrePoint.X - (radius / 2), centrePoint.Y - (radius / 2), radius, radius);
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        private Rectangle DrawGauge(Graphics g, Rectangle rect)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (Pen p = new Pen(m_GaugeBarBorder, 1))
            {
                using (SolidBrush fB = new SolidBrush(ForeColor))
                {
                    //shrink to border
                    Rectangle outer = rect;
                    // Insets by 9 because DrawArrow fills an 18-pixel disc centred on this
                    // square's top-left corner. The disc's 9-pixel overhang then stays inside the
                    // drawing square. For (40,0,120,120) this gives outer (49,9,102,102).
                    outer.Inflate(-9, -9);

                    // Builds a square centred on outer's top-left corner with radius outer.Width,
                    // for example (-53,-93,204,204) around pivot (49,9). Arcs on it from 0 to 90
                    // degrees then fall inside outer.
                    Rectangle inner = new Rectangle(outer.X - outer.Width, outer.Y - outer.Height, outer.Width * 2, outer.Height * 2);
                    Rectangle innerExtra = inner;
                    // innerExtra is the band's inner circle, 16 pixels smaller in radius (86 in
                    // the example).
                    innerExtra.Inflate(-GAUGE_WIDTH, -GAUGE_WIDTH);

                    //See whether to fill the face of control
                    if (m_FillControlFace)
                    {
                        // GDI+ measures angles clockwise from the positive x axis, so the 0..90
                        // pie is the quadrant right of and below the pivot. Only the inner disc is
                        // filled; the band is filled separately.
                        LinearGradientBrush faceBrush = new LinearGradientBrush(inner, m_FaceColourFill1, m_FaceColourFill2, 135);
                        g.FillPie(faceBrush, innerExtra, 0, 90);
                    }

                    GraphicsPath controlPath = new GraphicsPath();
                    // The band outline starts with a radial line from the inner circle's rightmost
                    // point to the outer circle's, then follows the outer arc down to the bottom
                    // point.
                    controlPath.AddLine(innerExtra.X + innerExtra.Width, innerExtra.Y + (innerExtra.Height / 2f), inner.X + inner.Width, inner.Y + inner.Height / 2f);
                    controlPath.AddArc(inner, 0, 90);
                    Point lastPoint = new Point((int)(controlPath.GetLastPoint().X), (int)(controlPath.GetLastPoint().Y));
                    // From the outer arc's bottom end, the outline goes 15 pixels straight up
                    // toward the inner circle.
                    controlPath.AddLine(lastPoint, new Point(lastPoint.X, lastPoint.Y - 15));

                    GraphicsPath innerPath = new GraphicsPath();
                    innerPath.AddArc(innerExtra, 0, 90);
                    // connect is false, so the inner arc becomes its own figure in the path rather
                    // than being joined to the outer outline by a line.
                    controlPath.AddPath(innerPath, false);

                    if (m_ColourFillGaugeBar)
                    {
                        LinearGradientBrush s = new LinearGradientBrush(inner, m_GaugeBarFill1, m_GaugeBarFill2, 135);
                        g.FillPath(s, controlPath);
                        s.Dispose();
                    }

                    g.DrawPath(p, controlPath);
                    // Tick and label positions use pivot + r·(sin θ, −cos θ), so θ = 90° lands at
                    // the right end of the arc and θ = 180° at the bottom.
                    PointF arcCentre = new PointF(outer.X, outer.Y);

                    int curTick = 90;
                    double tickDegrees = 0;
                    // Steps every 2 degrees from 90 to 180, which is 46 ticks. The 10 multiples of
                    // 10 are major and the other 36 are minor. The else-if below therefore always
                    // matches when the first test fails.
                    for (int i = 90; i <= 180; i += 2)
                    {
                        tickDegrees = i * (System.Math.PI / 180);
                        if ((i % MINOR_TICK_LENGTH) == 0)
                        {
                            //we want a line with a width of 20, so we offset from the radius by 20
                            int majorArcLength = outer.Width - MAJOR_TICK_LENGTH;
                            // A major tick runs from radius outer.Width−20 out to outer.Width, for
                            // example 82 to 102. It ends at the band's outer edge.
                            PointF majorArcPoint = new PointF((float)(arcCentre.X + (majorArcLength * System.Math.Sin(tickDegrees))), (float)(arcCentre.Y - (majorArcLength * System.Math.Cos(tickDegrees))));
                            PointF majorTick = new PointF((float)(majorArcPoint.X + (MAJOR_TICK_LENGTH * System.Math.Sin(tickDegrees))), (float)(majorArcPoint.Y - (MAJOR_TICK_LENGTH * System.Math.Cos(tickDegrees))));
                            g.DrawLine(p, majorArcPoint, majorTick);

                            //Get the point to draw the degree markings
                            int minorArcLength = outer.Width - MAJOR_TICK_LENGTH - MINOR_TICK_LENGTH;
                            // Labels sit 30 pixels inside the outer radius (72 in the example),
                            // just inside the major tick.
                            PointF minorArcPoint = new PointF((float)(arcCentre.X + (minorArcLength * System.Math.Sin(tickDegrees))), (float)(arcCentre.Y - (minorArcLength * System.Math.Cos(tickDegrees))));
                            SizeF s = g.MeasureString(curTick.ToString(),Font);
                            // The measured text box is centred on the label point, so labels of
                            // different widths stay centred on their tick.
                            RectangleF stringRect = new RectangleF(minorArcPoint.X-(s.Width/2), minorArcPoint.Y-(s.Height/2), s.Width, s.Height);
                            StringFormat strFormat = new StringFormat();
                            strFormat.Alignment = StringAlignment.Center;
                            g.DrawString(curTick.ToString(), Font, fB, stringRect, strFormat);
                            // Labels count down while the angle counts up: "90" at the right end
                            // (i = 90) down to "0" at the bottom (i = 180). This matches
                            // DrawArrow's 180 − Elevation mapping.
                            curTick -= 10;
                        }
                        else if ((i % 2) == 0)
                        {
                            //we want a line with a width of 10, so we offset from the radius by 16
                            int minorArcLength = outer.Width - GAUGE_WIDTH;
                            // A minor tick starts at the band's inner radius (outer.Width−16) and
                            // reaches 10 pixels outward, so it lies within the 16-pixel band.
                            PointF minorArcPoint = new PointF((float)(arcCentre.X + (minorArcLength * System.Math.Sin(tickDegrees))), (float)(arcCentre.Y - (minorArcLength * System.Math.Cos(tickDegrees))));
                            PointF minorTick = new PointF((float)(minorArcPoint.X + (MINOR_TICK_LENGTH * System.Math.Sin(tickDegrees))), (float)(minorArcPoint.Y - (MINOR_TICK_LENGTH * System.Math.Cos(tickDegrees))));
                            g.DrawLine(p, minorArcPoint, minorTick);
                        }
                    }

                    // Returning outer hands DrawArrow the pivot (its X,Y) and the radius (its
                    // Width) the gauge was drawn with.
                    return outer;
                }
            }
        }

        private void DrawArrow(Graphics g,Rectangle rect)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using(Pen p = new Pen(m_GaugeArrowColour,(float)m_ArrowWidth))
            {
                using(SolidBrush b = new SolidBrush(m_GaugeArrowColour))
                {
                    // An 18-pixel disc is centred on the pivot, which is outer's top-left corner.
                    g.FillEllipse(b, rect.X - 9, rect.Top - 9, 18, 18);

                    //Form direction arrow
                    double degrees = 180 - m_Elevation;
                    // Elevation is turned into the same angle scheme as the tick loop, in radians.
                    // For example, 30 becomes 150°, so with length 82 the tip lands at pivot +
                    // (41, 71).
                    degrees = degrees * (System.Math.PI / 180);
                    // The pen's anchor cap marks the shaft end. The filled triangle built below
                    // forms the main head.
                    p.EndCap = LineCap.ArrowAnchor;
                    int arrowLength = rect.Width-ARROW_LINE_OFFSET;

                    PointF centre = new PointF(rect.X, rect.Y);
                    PointF arrowEnd = new PointF((float)(centre.X + (arrowLength * System.Math.Sin(degrees))), (float)(centre.Y - (arrowLength * System.Math.Cos(degrees))));
                    g.DrawLine(p, centre, arrowEnd);

                    //NOW SET UP ARROW HEAD
                    double cosarrow = 0;
                    double sinarrow = 0;
                    double myCos = 10;
                    // The angle from the tip back toward the pivot. The head's base points are
                    // measured from the tip in this direction.
                    double arcTan = System.Math.Atan2(centre.Y - arrowEnd.Y, centre.X - arrowEnd.X);
                    cosarrow = Math.Cos(arcTan);
                    sinarrow = Math.Sin(arcTan);
                    GraphicsPath pathArrow = new GraphicsPath();
                    // The head is a triangle with its apex at the tip and its base 10 pixels back
                    // along the shaft, offset 5 pixels to each side along the perpendicular (−sin,
                    // cos). It is 10 pixels long and 10 wide.
                    pathArrow.AddLine(arrowEnd, new PointF((float)(arrowEnd.X + (myCos * cosarrow - (myCos / 2) * sinarrow)), (float)(arrowEnd.Y + (myCos * sinarrow + (myCos / 2) * cosarrow))));
                    pathArrow.AddLine(new PointF((float)(arrowEnd.X + (myCos * cosarrow - (myCos / 2) * sinarrow)), (float)(arrowEnd.Y + (myCos * sinarrow + (myCos / 2) * cosarrow))),
                        new PointF((float)(arrowEnd.X + (myCos * cosarrow + (myCos / 2) * sinarrow)), (float)(arrowEnd.Y - ((myCos / 2) * cosarrow - myCos * sinarrow))));
                    pathArrow.AddLine(new PointF((float)(arrowEnd.X + (myCos * cosarrow + (myCos / 2) * sinarrow)), (float)(arrowEnd.Y - ((myCos / 2) * cosarrow - myCos * sinarrow))), arrowEnd);

                    g.FillPath(b, pathArrow);
                }
            }
        }

        /// <summary>
        /// Disposes the component container created in InitializeComponent along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The font set here is the one DrawGauge measures and draws the tick labels with.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        }
    }
}
