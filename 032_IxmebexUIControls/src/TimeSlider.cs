/*
 * Draws a horizontal track with a rounded "Zoom" button that can be dragged, and reports the
 * button's position to SliderMoved subscribers as a fraction from 0 to 1. Painting and mouse
 * handling both take their geometry from GetSliderTrackRectangle, so the button's centre sits on
 * the track at SliderPosition times the track width. A left-button press or drag maps the mouse X
 * onto the track, sets the clamped SliderPosition and raises SliderMoved with it. Releasing the
 * button raises SliderMoved again with -1. Wheel turns raise SliderMoved with a wheel delta
 * instead and leave the button where it is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    public partial class TimeSlider : UserControl
    {
        #region Private fields
        #region Public events
        /// <summary>
        /// Subscribers get one of three kinds of argument: a position while dragging, -1 on
        /// release, or a wheel delta with WheelDeltaValid set.
        /// </summary>
        public delegate void TimeSliderMove(object sender, TimeSliderEventArgs e);
        public event TimeSliderMove SliderMoved;
        #endregion
        /// <summary>
        /// Fraction of the track width, kept within 0..1 by the SliderPosition setter; it is the
        /// only stored record of where the button is.
        /// </summary>
        private double m_dSliderPosition;

        /// <summary>
        /// Gates only mouse dragging in TimeSlider_MouseMove; painting, release and wheel events
        /// ignore it.
        /// </summary>
        private bool m_bEnabled = true;

        /// <summary>
        /// Used both to draw the button and to inset the track by half the button width at each
        /// end, so changing it moves the track as well.
        /// </summary>
        private Size m_ButtonSize = new Size(60, 22);
        private int m_nSliderTrackThickness = 3;

        private Color m_ButtonColourInActive = Color.SteelBlue;
        private Color m_ButtonColourActive = Color.DodgerBlue;
        private float m_SliderButtonBorderWidth = 2;
        private float m_SliderBorderWidth = 1;

        /// <summary>
        /// Triangles stored as offsets from an anchor point, 4 pixels wide and 8 tall; the left one
        /// has its tip at (0,0) and the right one at (4,0). Paint copies and shifts them on every
        /// paint.
        /// </summary>
        private Point[] m_LeftArrowPolygon = { new Point(4, 4),new Point(4, -4),new Point(0, 0)};
        private Point[] m_RightArrowPolygon = { new Point(0, 4),new Point(0, -4),new Point(4, 0)};
        #endregion

        #region Constructor destructor
        public TimeSlider()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // Goes through the property so the value is clamped and a repaint is requested.
            SliderPosition = 0.41899;
        }

        /// <summary>
        /// A null lease keeps the control alive indefinitely if it is marshalled by reference
        /// through .NET Remoting.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion

        #region Public properties
        public double SliderPosition
        {
            get { return m_dSliderPosition; }
            // Out-of-range values are clamped, so 1.7 becomes 1, and an unchanged value skips the
            // repaint. Refresh paints at once, so during a drag the button is redrawn before
            // SliderMoved is raised.
            set{ if(value < 0)value = 0; if(value > 1) value = 1; if(value != m_dSliderPosition){ m_dSliderPosition = value; Invalidate(); Refresh(); } }
        }
        public int TrackThickness
        {
            get { return m_nSliderTrackThickness; }
            // Changes only the track's drawn height and vertical offset; the mouse mapping uses
            // only the track's X and width, so dragging is unaffected.
            set { m_nSliderTrackThickness = value; Invalidate(); }
        }
        public Color ButtonColourInActive
        {
            get { return m_ButtonColourInActive; }
            set { m_ButtonColourInActive = value; Invalidate(); }
        }
        public Color ButtonColourActive
        {
            get { return m_ButtonColourActive; }
            set { m_ButtonColourActive = value; Invalidate(); }
        }
        public bool SliderEnabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; Invalidate(); }
        }
        public float SliderBorderWidth
        {
            get { return m_SliderBorderWidth; }
            set { m_SliderBorderWidth = value; Invalidate(); }
        }
        public float SliderButtonBorderWidth
        {
            get { return m_SliderButtonBorderWidth; }
            set { m_SliderButtonBorderWidth = value; Invalidate(); }
        }
        #endregion

//'Private/protected memebers
        #region Events handlers
        private void TimeSlider_Paint(object sender, PaintEventArgs e)
        {
            Graphics gxOffscreen = e.Graphics;

            GraphicsPath gp = null;

            gxOffscreen.SmoothingMode = SmoothingMode.HighSpeed;
            using (SolidBrush sb = new SolidBrush(BackColor))
            {
                // The same background brush later fills the button, so the button interior always
                // matches BackColor.
                gxOffscreen.FillRectangle(sb, ClientRectangle);

                using (Pen p = new Pen(m_ButtonColourInActive, 1))
                {
                    using (Pen penSlider = new Pen(m_ButtonColourInActive, m_SliderButtonBorderWidth))
                    {
                        using (SolidBrush sbLineObject = new SolidBrush(m_ButtonColourInActive))
                        {
                            //Draw slider track
                            Rectangle rSliderTrack = GetSliderTrackRectangle();
                            gxOffscreen.DrawRectangle(p, rSliderTrack);

                            //Draw slider button
                            gxOffscreen.SmoothingMode = SmoothingMode.AntiAlias;
                            gxOffscreen.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                            //Slider is positioned at the centre of the track vertically
                            Rectangle rSlider = new Rectangle();
                            // This is the same vertical centre GetSliderTrackRectangle uses, so
                            // the button and the track line up; a height of 32 gives 16.
                            int nCenter = ClientRectangle.Y + ClientRectangle.Height / 2;

                            //Define the rectangle for slider button. The position is defined by the 
                            //rounded SliderPosition and relocated to the center of the button 
                            rSlider.X = rSliderTrack.X + (int)Math.Round((double)rSliderTrack.Width * SliderPosition) - (m_ButtonSize.Width / 2);
                            // Example for a 492x32 control at position 0.5: track X 30 and width
                            // 432 give X = 30 + 216 - 30 = 216, so the button's centre sits on the
                            // track at 246. Width and height are one pixel under m_ButtonSize
                            // because GDI+ outlines also cover the pixel on the right and bottom
                            // edge.
                            rSlider.Width = m_ButtonSize.Width - 1;
                            // With a height of 32 and a button height of 22 this gives Y = 16 - 11
                            // = 5.
                            rSlider.Y = nCenter - (m_ButtonSize.Height / 2);
                            rSlider.Height = m_ButtonSize.Height - 1;

                            //Draw the rounded slider button
                            gp = CreateRoundedRectanglePath(rSlider, 3);
                            gxOffscreen.FillPath(sb, gp);
                            gxOffscreen.DrawPath(penSlider, gp);

                            // A new path is built on every paint, so it is disposed as soon as it
                            // has been filled and outlined.
                            if (gp != null)
                            {
                                gp.Dispose();
                            }

                            //Write the text "Zoom" 
                            StringFormat sfString = new StringFormat();
                            sfString.Alignment = StringAlignment.Center;
                            sfString.LineAlignment = StringAlignment.Center;
                            gxOffscreen.DrawString("Zoom", Font, sbLineObject, rSlider, sfString);

                            //Draw a left and right arrow at the edge of the slider button
                            Point[] pts;

                            //The right arrow is moved up to slider button's vertical position
                            pts = (Point[])m_RightArrowPolygon.Clone();
                            for (int nIdx = 0; nIdx < pts.Length; nIdx++)
                            { 
                                // Right edge minus 8 puts the 4-pixel arrow 4 pixels inside the
                                // button: with X 216 and width 59 the points land at x 267..271,
                                // with the tip at 271.
                                pts[nIdx].X += rSlider.X + rSlider.Width - 4 - 4; 
                                // Half the button height below its top: with Y 5 and height 21 the
                                // tip is at y 15 and the base runs from 11 to 19.
                                pts[nIdx].Y += rSlider.Y + (rSlider.Height / 2);
                            }

                            gxOffscreen.FillPolygon(sbLineObject, pts);

                            //The left arrow is moved to the left edge of the slider button
                            pts = (Point[])m_LeftArrowPolygon.Clone();
                            for (int nIdx = 0; nIdx < pts.Length; nIdx++)
                            { 
                                // Shifted 4 pixels in from the left edge: with X 216 the tip is at
                                // 220 and the base at 224.
                                pts[nIdx].X += rSlider.X + 4; 
                                pts[nIdx].Y += rSlider.Y + (rSlider.Height / 2); 
                            }
                            gxOffscreen.FillPolygon(sbLineObject, pts);
                        }
                    }
                }
            }
        }

        private void TimeSlider_DoubleClick(object sender, EventArgs e)
        {
            MouseButtons button = Control.MouseButtons;

            Point pMove = this.PointToScreen(MousePosition);

        }

        private void TimeSlider_MouseDown(object sender, MouseEventArgs e)
        {
            // A press is handled as a drag step, so a click anywhere jumps the button's centre to
            // the mouse X and raises an active SliderMoved.
            TimeSlider_MouseMove(sender, e);

        }

        private void TimeSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Runs whatever the button or SliderEnabled state, so every release sends -1 to tell
            // subscribers the drag has ended.
            Capture = false;
            Invalidate();
            Refresh();
            FireSliderMoved(false);
        }

        private void TimeSlider_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_bEnabled)
            {
                MouseButtons button = Control.MouseButtons;
                // Reads the live button state instead of e.Button, so a move counts as a drag only
                // while the left button alone is held.
                if (button == MouseButtons.Left)
                {
                    //When moving the slider button we need extact to convert the x amount to the track and not the control
                    Rectangle r = GetSliderTrackRectangle();

                    //Update the slider position. Divide by the track width, not control width
                    SliderPosition = (double)(e.X - r.X) / (double)r.Width;
                    // With a 492-wide control the track starts at X 30 and is 432 wide: a mouse X
                    // of 246 gives (246 - 30) / 432 = 0.5, and a mouse X of 10 gives a negative
                    // value that the setter has already turned into 0.
                    if (SliderPosition < 0)
                    {
                        //Limit to lowest value
                        SliderPosition = 0;
                    }
                    if (SliderPosition > 1)
                    {
                        //Limit to highest value
                        SliderPosition = 1;
                    }

                    Invalidate();

                    // Raised on each move step with the new position, so subscribers receive a
                    // series of values during a drag, followed by -1 on release.
                    FireSliderMoved(true);
                }
            }
        }

        private void TimeSlider_MouseEnter(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void TimeSlider_MouseLeave(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void TimeSlider_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void TimeSlider_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel does not move the button; setting WheelDelta marks the data valid while
            // SliderPosition keeps its default of -1, so subscribers must check WheelDeltaValid.
            TimeSliderEventArgs tsea = new TimeSliderEventArgs();
            tsea.WheelDelta = e.Delta;
            if (SliderMoved != null)
            {
                SliderMoved(this, tsea);
            }
        }

        private void TimeSlider_Load(object sender, EventArgs e)
        {
            // An active event followed by an inactive one gives listeners the starting position as
            // if a drag had just ended.
            FireSliderMoved(true);
            FireSliderMoved(false);
        }

        private void TimeSlider_Resize(object sender, EventArgs e)
        {
            // Track and button geometry come from ClientRectangle, so any size change needs a
            // repaint.
            Invalidate();
        }

        private void FireSliderMoved(bool bActive)
        {
            if (this.SliderMoved != null)
            {
                TimeSliderEventArgs ea = new TimeSliderEventArgs();
                // -1 marks a release; TimeSliderEventArgs also uses -1 as its unknown default.
                ea.SliderPosition = (bActive) ? this.SliderPosition : -1;
                SliderMoved(this, ea);
            }
        }
        #endregion



        #region Utility methods
        //Uses GraphicsPath to create a rounded rectangle
        private GraphicsPath CreateRoundedRectanglePath(RectangleF rect, float cornerRadius)
        {
            // Traces the outline clockwise from the top-left corner: each corner is a 90-degree
            // arc in a box twice the radius wide, the arcs are joined by straight edges, and
            // CloseFigure links the last edge back to the start. The caller owns the returned path
            // and must dispose it.
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            roundedRect.CloseFigure();

            return roundedRect;
        }

        private GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius)
        {
            // Integer overload with the same outline; Paint calls this one with a radius of 3.
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            roundedRect.CloseFigure();

            return roundedRect;
        }

        private Rectangle GetSliderTrackRectangle()
        {
            //Slider track is position at the vertical centre
            Rectangle r = ClientRectangle;
            Rectangle sliderArea = r;
            // For a 492x32 control with thickness 3 the centre is 16, so the track covers rows 15
            // to 17.
            int nCenter = r.Y + r.Height / 2;

            //The track is in the vertcial center, the size is read from the class property
            sliderArea.Y = nCenter - (TrackThickness / 2);
            sliderArea.Height = TrackThickness;

            //Reduce the size to allow the slider to fit by the button size.
            //The size is reduced by the horizontal width of the button
            sliderArea.X += m_ButtonSize.Width / 2;
            // Half the button width comes off each end: with a 60-wide button the track starts at
            // X 30 and is 432 wide, so a button centred at position 0 or 1 still fits inside the
            // control.
            sliderArea.Width -= m_ButtonSize.Width;
            return sliderArea;
        }

        private double GetUpperLimit(double dCurrentValue)
        {
            // Steps of the 1-2-5 series, each scaled by powers of ten starting at 0.001.
            int[] digits = { 1, 2, 5};

            double fMax = 1e99;
            int nMax = 0;

            double power;
            double m = 0.001;
            // For each digit, finds the first digit times a power of ten above dCurrentValue and
            // keeps the smallest of these; for 37 the candidates are 100, 200 and 50, so 5 x 10
            // wins.
            for (int n = 0; n < digits.Length; n++)
            {
                power = 0.001;
                double fValue = 0;
                for (int i = 0; i < 15; i++)
                {
                    fValue = digits[n] * power;
                    if (fValue > dCurrentValue)
                    {
                        break;
                    }
                    power *= 10;
                }
                if (fValue < fMax)
                {
                    fMax = fValue;
                    nMax = n;
                    m = power;
                }
            }
            // Stepping back one place in the series gives the value just below the winner: 37
            // yields 2 x 10 = 20, and for 7 the winner 1 x 10 wraps to 5 x 1 = 5.
            nMax -= 1;
            if (nMax < 0)
            {
                nMax = 2;
                m /= 10;
            }

            return digits[nMax] * m;
        }
        #endregion

    }
    /// <summary>
    /// Carries either a slider position or a wheel delta; whichever setter ran last decides
    /// WheelDeltaValid.
    /// </summary>
    public class TimeSliderEventArgs
    {
        #region Construction/destruction
        public TimeSliderEventArgs()
        {
        }

        #endregion
        #region Public fields
        public double SliderPosition
        {
            get { return m_dSliderPos; }
            set
            {
                // Setting a position marks any earlier wheel delta as stale.
                m_bWheelDataValid = false;
                m_dSliderPos = value;

            }
        }
        public int WheelDelta
        {
            get { return m_nWheelDelta; }
            set
            {
                m_nWheelDelta = value;
                m_bWheelDataValid = true;
            }
        }
        public bool WheelDeltaValid
        {
            get { return m_bWheelDataValid; }
            set { m_bWheelDataValid = value; }
        }
        #endregion
        #region Private fields
        //Track bar position -1 = unknown
        private double m_dSliderPos = -1;

        //Wheel delta for track bar
        private int m_nWheelDelta = 0;
        private bool m_bWheelDataValid = false;
        #endregion
    }
}
