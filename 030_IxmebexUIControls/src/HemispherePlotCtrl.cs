/*
 * Draws a circular polar plot inside a Windows Forms control and places up to eight sample points
 * and one mean point on it. Callers pass each point as an L, M pair through PutSample or
 * PutMeanSample. LMSample turns the pair into horizontal and vertical offsets and stores them, and
 * the call invalidates the control. OnPaint then builds a centred square and draws the rim, face,
 * six rings, axis and labels. It asks each LMSample for pixel coordinates through GetXY and
 * finishes with a legend. Colour properties repaint when set, and the application colour scheme
 * resets several of them at construction and again at load.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
	public class HemispherePlotCtrl : BaseUserControl
	{
		#region private variables
     
        /// <summary>
        /// AxisColour is the pen for the two cross lines and AxisLabelColour the brush for the 90
        /// and 45 labels; the rings are drawn with ForeColor instead.
        /// </summary>
        private Color m_AxisClr       = Color.Blue;
        private Color m_AxisLabelClr  = Color.Blue;

        /// <summary>
        /// The rim colours blend at 125 degrees across the whole square; the face runs from
        /// FaceGradient1 at the disc edge to FaceGradient2 at its centre.
        /// </summary>
        private Color m_RimGradient1           = Color.DarkGray;
        private Color m_RimGradient2           = Color.LightGray;
        private Color m_FaceGradient1          = Color.SteelBlue;
        private Color m_FaceGradient2          = Color.LightBlue;

        /// <summary>
        /// Accepted samples are dots in the first colour and an accepted mean cross uses the
        /// second; a point that is not accepted, dot or mean, uses the third.
        /// </summary>
        private Color m_AcceptedSampleColor    = Color.Goldenrod;
        private Color m_AcceptedMeanColor      = Color.LimeGreen;
        private Color m_NonAcceptedSampleColor = Color.Red;

        /// <summary>
        /// cMARGIN serves twice: as the inset from the square to the plotted disc and as the
        /// diameter of each sample dot.
        /// </summary>
        private const   int       cMARGIN         = 10;
        /// <summary>
        /// Fixed number of sample slots, so PutSample indexes run 0 to 7.
        /// </summary>
        private const   int       cMAX_CROSSES    = 8;

        private bool      m_DrawOuterRim         = true;
        private bool      m_FillGradientFace     = true; 

        /// <summary>
        /// Every slot is created once in the constructor and reused, so PutSample and EraseSamples
        /// never meet a null slot; a new slot is invalid and is not drawn until SetLM runs on it.
        /// </summary>
        LMSample[] m_Samples = new LMSample[cMAX_CROSSES];
        LMSample m_MeanSample = new LMSample();

		#endregion

		#region	public Properties
        /// <summary>
        /// Each setter stores the value and calls Invalidate without checking for a change, so even
        /// assigning the same value triggers a repaint.
        /// </summary>
        [Browsable(true)]
        public Color AxisColour
        {
            get { return m_AxisClr; }
            set
            {
                m_AxisClr = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        public Color AxisLabelColour
        {
            get { return m_AxisLabelClr; }
            set
            {
                m_AxisLabelClr = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When false, OnPaint skips the rim fill and the 10 px band around the disc shows the
        /// control's BackColor.
        /// </summary>
        public bool DrawOuterRim
        {
            get { return m_DrawOuterRim; }
            set 
            {
                m_DrawOuterRim = value;
                Invalidate();
            }
        }

        public Color RimColourTop
        {
            get { return m_RimGradient1; }
            set 
            { 
                m_RimGradient1 = value;
                Invalidate(); 
            }
        }

        public Color RimColourBottom
        {
            get { return m_RimGradient2; }
            set
            {
                m_RimGradient2 = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When false the disc is left unfilled, so rings, axis and samples sit directly on
        /// BackColor.
        /// </summary>
        public bool FillFace
        {
            get { return m_FillGradientFace; }
            set 
            {
                m_FillGradientFace = value;
                Invalidate();
            }
        }

        public Color FaceColourTop
        {
            get { return m_FaceGradient1; }
            set
            {
                m_FaceGradient1 = value;
                Invalidate();
            }
        }

        public Color FaceColourBottom
        {
            get { return m_FaceGradient2; }
            set
            {
                m_FaceGradient2 = value;
                Invalidate();
            }
        }
        

        /// <summary>
        /// Colour to use for accepted samples
        /// </summary>
        [Browsable(true)]
        public Color SampleAcceptedColour
        {
            get { return m_AcceptedSampleColor; }
            set 
            { 
                m_AcceptedSampleColor = value;
                Invalidate();
            }
        }

        public Color AcceptedMeanColor
        {
            get { return m_AcceptedMeanColor; }
            set
            {
                m_AcceptedMeanColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Colour to use for unaccepted samples
        /// </summary>
        [Browsable(true)]
        public Color SampleNotAcceptedColour
        {
            get { return m_NonAcceptedSampleColor; }
            set
            {
                m_NonAcceptedSampleColor = value;
                Invalidate();
            }
        }
     #endregion

        #region	Constructor
		public HemispherePlotCtrl()
		{
			InitializeComponent();

            // Every paint redraws the whole plot from scratch, which is why the drawing is
            // buffered.
            DoubleBuffered = true;
            for (int a = 0; a < cMAX_CROSSES; a++)
            {
                m_Samples[a] = new LMSample();
            }

            // Gives the control scheme colours before it is first shown; OnLoad repeats this call.
            SettingDayTimeColorsChanged();
		}
        #endregion

        #region	Public Methods
		/// <summary>
		/// Both face colours receive the same scheme colour, so after each scheme change the face
		/// gradient renders as one flat colour until FaceColourTop or FaceColourBottom is set
		/// again. Rim and sample colours are left alone, keeping their defaults or whatever a
		/// caller set. Each property assignment also invalidates the control.
		/// </summary>
		protected override void SettingDayTimeColorsChanged()
		{
			base.SettingDayTimeColorsChanged();

			BackColor           = ApplicationColours.Scheme.MainBackColor;

            AxisColour          = ApplicationColours.Scheme.BorderColor;
            AxisLabelColour     = ApplicationColours.Scheme.ForeColor;

			FaceColourTop       = ApplicationColours.Scheme.MainBackColor;
			FaceColourBottom    = ApplicationColours.Scheme.MainBackColor;

			ForeColor           = ApplicationColours.Scheme.ForeColor;

			Invalidate();
		}

		/// <summary>
		/// Override InitializeLifetime service to return null (infinite lease time)
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// When the window load event is triggered we intialize the ctrl with the 
		/// day/night colour scheme. We can't do this in the constructor as the 
		/// ApplicationColours.Schema has not been set yet.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);

			SettingDayTimeColorsChanged();
		}
        #endregion

        #region	Protected Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            //set smoothing mode to drawn image so we get nice lines
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;


           // For a 175 x 173 control the square is (1, 0, 173, 173), and after the inset below the
           // disc square is (11, 10, 153, 153).
           RectangleF rect = GetDrawingRectangle(); //square that we share our image in
            // Below 30 px on either side the rectangle is Empty and only base.OnPaint runs.
            if (rect != RectangleF.Empty)
            {
                RectangleF sampleRect = rect; sampleRect.Inflate(-cMARGIN, -cMARGIN);

                // The rim fills the full square while the face only fills the inset square, so a
                // ring of rim colour cMARGIN wide stays visible.
                if (m_DrawOuterRim)
                {
                    //draw outer rim
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect, m_RimGradient1, m_RimGradient2, 125))
                    {
                        g.FillEllipse(brush, rect);
                    }
                }

                if(m_FillGradientFace)
                {
                    //draw inner
                    using (GraphicsPath pathFace = new GraphicsPath())
                    {
                        pathFace.AddEllipse(sampleRect);
                        PathGradientBrush pbr = new PathGradientBrush(pathFace);
                        pbr.SurroundColors = new Color[] { m_FaceGradient1 };
                        pbr.CenterColor    = m_FaceGradient2;

                        g.FillPath(pbr, pathFace);

                        pbr.Dispose();
                    }
                }

                //draw elevation circles
                float fMidCircleOffset = DrawElevationCircles(g, sampleRect);

                //draw axis
                DrawAxis(g, sampleRect, fMidCircleOffset);

                // Order matters: DrawAxis switches antialiasing off and DrawSamples switches it
                // back on. Samples come after the axis, so dots and the mean cross sit on top of
                // the cross lines.
                DrawSamples(g, sampleRect);

                // The word widths place each legend marker so that the 10 px marker, a 3 px gap
                // and the word end at the right edge of the disc square.
                SizeF meanWidth = g.MeasureString("Mean", this.Font);
                SizeF sampleWidth = g.MeasureString("Sample", this.Font);

                RectangleF rectMean = sampleRect;
                rectMean.Width = 10; rectMean.Height  = 10;
                rectMean.X = sampleRect.Right - rectMean.Width - meanWidth.Width - 3;
                rectMean.Y = sampleRect.Top;

                RectangleF rectSample = sampleRect;
                rectSample.Width = 10; rectSample.Height = 10;
                rectSample.X = sampleRect.Right - rectSample.Width - sampleWidth.Width - 3;
                rectSample.Y = sampleRect.Bottom - rectSample.Height;

                using (Pen drawPen = new Pen(m_AcceptedMeanColor, 2))
                {
                    // Two 2 px lines through the box centre draw the same cross shape used for the
                    // mean, in miniature.
                    g.DrawLine(drawPen, rectMean.X + (rectMean.Width / 2), rectMean.Top, rectMean.X + (rectMean.Width / 2), rectMean.Bottom);
                    g.DrawLine(drawPen, rectMean.Left, rectMean.Top + (rectMean.Height / 2), rectMean.Right, rectMean.Top + (rectMean.Height / 2));
                }
                using (SolidBrush drawBrush = new SolidBrush(m_AcceptedMeanColor))
                {
                    // The text starts 3 px right of the marker and 2 px higher, so it lines up
                    // roughly with the 10 px box.
                    g.DrawString("Mean", Font, drawBrush, rectMean.Right + 3, rectMean.Top - 2);
                }
                // The sample legend uses the accepted colour for both the dot and the word; there
                // is no legend entry for points that are not accepted.
                using (SolidBrush drawBrush = new SolidBrush(m_AcceptedSampleColor))
                {
                    g.FillEllipse(drawBrush, rectSample);
                    g.DrawString("Sample", Font, drawBrush, rectSample.Right + 3, rectSample.Top - 2);
                }
            }
            // The base call runs after the plot is drawn, so anything it paints lands on top.
            base.OnPaint(e);
        }

        /// <summary>
        /// Put a sample onto the plot...
        /// If the index is out of range 0 - to Max Number of samples it'll silently ignore it...
        /// </summary>
        /// <param name="sSampleNumber"></param>
        /// <param name="dfL"></param>
        /// <param name="dfM"></param>
        /// <param name="bAccepted"></param>
        public void PutSample(Int16 sSampleNumber, double dfL, double dfM, bool bAccepted)
        {
            if (sSampleNumber >= 0 && sSampleNumber < cMAX_CROSSES)
            {
                // SetLM overwrites the slot in place, so putting a sample at an index already in
                // use replaces the old point.
                m_Samples[sSampleNumber].SetLM(dfL, dfM, bAccepted);
                Invalidate();
            }
        }

        /// <summary>
        /// Set the mean sample on the plot
        /// </summary>
        /// <param name="dfL"></param>
        /// <param name="dfM"></param>
        /// <param name="bAccepted"></param>
        public void PutMeanSample(double dfL, double dfM, bool bAccepted)
        {
            // Only one mean is kept; each call replaces the previous one.
            m_MeanSample.SetLM(dfL, dfM, bAccepted);
            Invalidate();
        }

        /// <summary>
        /// Erase all the samples on the plot 
        /// </summary>
        public void EraseSamples()
        {
            for (int a = 0; a < cMAX_CROSSES; a++)
            {
                // Invalid slots make GetXY return false, so the next paint draws no dots and no
                // mean cross.
                m_Samples[a].SetInvalid();
            }
            m_MeanSample.SetInvalid();
            Invalidate();
        }
        #endregion

        #region	Private Methods
        /// <summary>
        /// Get the square that we draw our plot into
        /// </summary>
        /// <returns></returns>
        private RectangleF GetDrawingRectangle()
        {
            // The test uses "and", so both sides must be at least 30 px before a square is made.
            // Integer halving can shift the square half a pixel.
            if (Width >= 30 && Height >= 30)
            {
                Point center = new Point(Width / 2, Height / 2);

                int rad = 0;
                // The side is the shorter of Width and Height so the square fits; with 175 x 173
                // the side is 173.
                if (Width < Height)
                {
                    rad = Width ;
                }
                else
                {
                    rad = Height;
                }

                return new RectangleF(center.X - (rad / 2), center.Y - (rad / 2), rad, rad);
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Draw the six radial elevation circles on our plot...
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        private float DrawElevationCircles(Graphics g, RectangleF rect)
        {
            float centerCircleOffset = 0;
            // The offset is one twelfth of the width, so the six rings have radii of one to six
            // offsets and the last touches rect. For a 153 px square the offset is 12.75 and the
            // radii run from 12.75 to 76.5.
            float circleOffset = (float)(rect.Width / 6.0 / 2.0);

            using (Pen drawPen = new Pen(ForeColor,1))
            {
                PointF center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

                //start off at the center
                RectangleF circleRect = new RectangleF(center.X - circleOffset, center.Y - circleOffset, circleOffset * 2, circleOffset * 2);
                for (int a = 0; a < 6; a++)
                {
                    // The third ring, at half the disc radius, and the outer ring are drawn 2 px
                    // wide.
                    if (a == 2 || a == 5)
                    {
                        drawPen.Width = 2;
                    }
                    else
                    {
                        drawPen.Width = 1;
                    }
                    if (a == 2)
                    {
                        // Records the third ring's radius, width / 4 (38.25 px for a 153 px
                        // square). DrawAxis uses it to place the 45 labels, and it matches a
                        // stored offset of pi / 4 in GetXY.
                        centerCircleOffset = (circleRect.Width / 2);
                    }
                    g.DrawEllipse(drawPen, circleRect);
                    // Inflate grows every side by the offset, which adds one offset to the radius.
                    circleRect.Inflate(circleOffset, circleOffset);
                }
            }
            return centerCircleOffset;
        }

        /// <summary>
        /// Draw the satellite elevation cross axis and labels
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        /// <param name="midCircleOffset"></param>
        private void DrawAxis(Graphics g, RectangleF rect, float midCircleOffset)
        {
            using (Pen drawPen = new Pen(m_AxisClr, 2))
            {
                using (Brush drawBrush = new SolidBrush(m_AxisLabelClr))
                {
                    PointF center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

                    // Smoothing is switched off for the axis lines. The setting stays on the
                    // Graphics object, so DrawSamples must set it back.
                    g.SmoothingMode = SmoothingMode.Default;
                    //draw azimuth cross
                    g.DrawLine(drawPen, center.X, rect.Top, center.X, rect.Bottom + 2);
                    // Both axis lines run 2 px past the bottom and right edges of the disc square.
                    g.DrawLine(drawPen, rect.X, center.Y, rect.X + rect.Width + 2, center.Y);

                    //draw labels
                    //0 degrees
                    SizeF size = g.MeasureString("90", Font);
                    // On the horizontal axis the rim label is centred on the disc edge and the 45
                    // label on the mid ring, both hanging just below the line.
                    g.DrawString("90", Font, drawBrush, rect.Right - (size.Width / 2), center.Y);

                    //45 degrees
                    size = g.MeasureString("45", Font);
                    g.DrawString("45", Font, drawBrush, center.X + (midCircleOffset - (size.Width / 2)), center.Y);

                    //90 degrees
                    size = g.MeasureString("90", Font);
                    // The two labels on the vertical axis are placed just left of it and centred
                    // vertically on the disc top and on the mid ring.
                    g.DrawString("90", Font, drawBrush, center.X - size.Width, rect.Top - size.Height / 2);

                    //45 degrees
                    size = g.MeasureString("45", Font);
                    g.DrawString("45", Font, drawBrush, center.X - size.Width, center.Y - (midCircleOffset + (size.Height / 2)));
                }
            }
        }

        /// <summary>
        /// Draw all the samples on the plot
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void DrawSamples(Graphics g, RectangleF rect)
        {
            float x, y;
            bool bAccept;

            SolidBrush accepted = new SolidBrush(m_AcceptedSampleColor);
            SolidBrush nonAccepted = new SolidBrush(m_NonAcceptedSampleColor);

            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The mean is drawn first as a cross 30 px long each way, 15 px either side of its
            // point, in the mean colour when accepted and the non-accepted colour otherwise.
            if (m_MeanSample.GetXY(out x, out y, rect, out bAccept))
            {
                Pen testPen = new Pen(bAccept ? m_AcceptedMeanColor : m_NonAcceptedSampleColor, 2);
                const   int       meanLength = 15;

                g.DrawLine(testPen, x, y - meanLength, x, y + meanLength);
                g.DrawLine(testPen, x - meanLength, y, x + meanLength, y);

                testPen.Dispose();
            }

            //Draw all the sample crosses here...
            for (int a = 0; a < cMAX_CROSSES; a++)
            {
                if (m_Samples[a].GetXY(out x, out y, rect, out bAccept))
                {
                    // Dots are 10 px wide and shifted by 5 px (integer half) so the point is at
                    // their centre; the black outline keeps them visible against the face.
                    int iDotSize = cMARGIN;
                    g.FillEllipse(bAccept ? accepted : nonAccepted, x - (iDotSize / 2), y - (iDotSize / 2), iDotSize, iDotSize);
                    g.DrawEllipse(Pens.Black, x - (iDotSize/2), y - (iDotSize/2), iDotSize, iDotSize);
                }
            }

            accepted.Dispose();
            nonAccepted.Dispose();
        }
        #endregion

		#region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.SuspendLayout();
            // 
            // HemispherePlotCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "HemispherePlotCtrl";
            this.Size = new System.Drawing.Size(175, 173);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Store a sample relative to the plot
    /// </summary>
    public class LMSample
    {
        #region Private Variables
        /// <summary>
        /// The two stored offsets are the plot position before scaling: the distance from the
        /// centre is 0 for L = M = 0 and pi / 2 at the rim, split into a horizontal X and a
        /// vertical Y part.
        /// </summary>
        double m_dfElevationX;
        double m_dfElevationY;
        /// <summary>
        /// m_bValid starts false, so a new sample is not drawn until SetLM has run.
        /// </summary>
        bool m_bValid;
        bool m_bAccepted;
        #endregion
        #region Constructor
        public LMSample()
        {
        }
        #endregion
        public void SetLM(double dfL, double dfM, bool bAccepted)
        {
            // Clamping each value to -1..1 means the range check below only fails for NaN
            // arguments, and those leave the sample's previous state unchanged.
            if (dfL < -1) dfL = -1;
            if (dfL > 1) dfL = 1;
            if (dfM < -1) dfM = -1;
            if (dfM > 1) dfM = 1;

            if (dfL >= -1 && dfL <= 1 && dfM >= -1 && dfM <= 1)
            {
                m_bValid = true;
                m_bAccepted = bAccepted;

                // z completes (L, M, z) to a unit vector. When L * L + M * M exceeds 1, for
                // example L = M = 0.8, the root is NaN. The stored X and Y then become NaN, and
                // GetXY marks the sample invalid.
                double z = System.Math.Sqrt(1 - ((dfL * dfL) + (dfM * dfM)));
                // This is the angle between that vector and the z axis. It is 0 for L = M = 0,
                // because z / 0 is +Infinity and Atan gives pi / 2, and it is pi / 2 when L * L +
                // M * M = 1. For L = 0.5, M = 0 the ratio is 1.732, Atan gives pi / 3 and the
                // result is pi / 6, about 0.5236.
                double dfElevation = (System.Math.PI / 2) - System.Math.Atan(z / System.Math.Sqrt((dfL * dfL) + (dfM * dfM)));
                if (dfElevation > 90)
                {
                    dfElevation = 90;
                }
                else if (dfElevation < 0)
                {
                    dfElevation = 0;
                }
                
                // Atan2(L, M) measures the angle from the +M direction toward +L. Negative results
                // get 2 pi added, so the value lies in 0..2 pi and exactly one branch below takes
                // it.
                double dfAzimuthAngle = System.Math.Atan2(dfL, dfM);

                if (dfAzimuthAngle < 0) dfAzimuthAngle += (2 * System.Math.PI);

                // Each branch works out to X = dfElevation * sin(angle) and Y = dfElevation *
                // cos(angle), which is the distance times L / r and M / r, with r the length of
                // (L, M). For L = 0.5, M = 0 the angle is pi / 2, this branch runs, X is 0.5236
                // and Y is 0.
                if (dfAzimuthAngle >= 0 && dfAzimuthAngle <= (System.Math.PI/2))
                {
                    m_dfElevationX = System.Math.Cos(System.Math.PI / 2 - dfAzimuthAngle) * dfElevation;
                    m_dfElevationY = System.Math.Sin(System.Math.PI / 2 - dfAzimuthAngle) * dfElevation;
                }
                else if (dfAzimuthAngle > (System.Math.PI/2) && dfAzimuthAngle <= System.Math.PI)
                {
                    m_dfElevationX = System.Math.Sin(System.Math.PI - dfAzimuthAngle) * dfElevation;
                    m_dfElevationY = -(System.Math.Cos(System.Math.PI - dfAzimuthAngle) * dfElevation);
                }
                else if (dfAzimuthAngle > System.Math.PI && dfAzimuthAngle <= (3 * System.Math.PI / 2))
                {
                    m_dfElevationX = -(System.Math.Cos(3 * System.Math.PI / 2 - dfAzimuthAngle) * dfElevation);
                    m_dfElevationY = -(System.Math.Sin(3 * System.Math.PI / 2 - dfAzimuthAngle) * dfElevation);
                }
                else if (dfAzimuthAngle > (3 * System.Math.PI / 2) && dfAzimuthAngle <= 2 * System.Math.PI)
                {
                    m_dfElevationX = -System.Math.Sin(2 * System.Math.PI - dfAzimuthAngle) * dfElevation;
                    m_dfElevationY = (System.Math.Cos(2 * System.Math.PI - dfAzimuthAngle) * dfElevation);
                }
            }
        }

        /// <summary>
        /// Set the sample invalid
        /// </summary>
        public void SetInvalid()
        {
            // Zeroing the offsets and flags makes the slot look like a freshly created one.
            m_dfElevationX = 0;
            m_dfElevationY = 0;
            m_bAccepted = false;
            m_bValid = false;
        }

        public bool GetXY(out float fX, out float fY, RectangleF rect, out bool bAccepted)
        {
           PointF center = new PointF(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));

            fX = 0;
            fY = 0;

            // An offset of pi / 2 reaches the edge of the square, so the scale is half the side
            // divided by pi / 2. For a 153 px square that is about 48.7 px per unit; X = 0.5236
            // gives 25.5, which the int cast cuts to 25 px right of centre.
            double singleDegreeSizeX = (rect.Width / 2)  / (Math.PI / 2);
            double singleDegreeSizeY = (rect.Height / 2) / (Math.PI / 2);

            // An offset beyond pi or a NaN clears m_bValid, so the sample stays hidden on later
            // paints until SetLM runs again; fX and fY stay 0 and bAccepted is false.
            if (Math.Abs(m_dfElevationX) > Math.PI || double.IsNaN(m_dfElevationX))
            {
                bAccepted = false;
                m_bValid = false; //set it invalid as it's fucked
            }
            else if (Math.Abs(m_dfElevationY) > Math.PI || double.IsNaN(m_dfElevationX))
            {
                bAccepted = false;
                m_bValid = false; //set it invalid as it's fucked
            }
            else
            {
                fX = center.X + (int)(m_dfElevationX * singleDegreeSizeX);
                // Screen Y grows downward, so the vertical offset is subtracted to put positive M
                // above the centre.
                fY = center.Y - (int)(m_dfElevationY * singleDegreeSizeY);
                bAccepted = m_bAccepted;
            }

            // A slot cleared by SetInvalid still gets the centre coordinates in the else branch,
            // so callers must check this return value before drawing.
            return m_bValid;
        }
    }
}
