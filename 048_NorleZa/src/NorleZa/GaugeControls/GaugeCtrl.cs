/*
 * Draws a half-elliptical dial gauge entirely in code from OnRender: a rounded face inset by the
 * frame thickness, a radial-gradient half-ellipse, major ticks with value labels, minor ticks and
 * a two-tone pointer. Every public setter stores its field and calls InvalidateVisual, so WPF runs
 * OnRender again. OnRender passes the inset rectangle to DrawDial, which places the pivot at the
 * bottom middle and hands it to DrawArm. Angles run from 0 degrees at the left end, over the top,
 * to 180 degrees at the right end. GetAngle maps the value onto that range linearly between MinVal
 * and MaxVal.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace NorleZa.GaugeControls
{
    /// <summary>
    /// Half-circle dial gauge with major and minor ticks, value labels and a pointer arm.
    /// </summary>
    public class GaugeCtrl : Control
    {
        private Pen m_penMajorTick = new Pen(new SolidColorBrush(Colors.White), 2.0);
        private Pen m_penMinorTick = new Pen(new SolidColorBrush(Colors.White), 1.0);
        /// <summary>
        /// Zero-thickness pen used for both the face rectangle and the half-ellipse.
        /// </summary>
        private Pen m_dialPen = new Pen(new SolidColorBrush(Colors.White), 0);

        /// <summary>
        /// The pointer is filled as two halves, so its left and right sides show different shades
        /// of red.
        /// </summary>
        private Brush m_armBrushLeft = new SolidColorBrush(Colors.DarkRed);
        private Brush m_armBrushRight = new SolidColorBrush(Colors.Red);
        private Pen m_armPen = new Pen(new SolidColorBrush(Colors.DarkRed), 1);
        
        private Brush m_frameBrush = new SolidColorBrush(Colors.Black);
        private Pen m_framePen = new Pen(new SolidColorBrush(Colors.Black), 0.1);

        private Brush m_tickTextBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// CreateBrush sets this to white; if DialFaceBrush is set to null, the face is drawn with
        /// no fill.
        /// </summary>
        private Brush m_dialFaceBrush;

        /// <summary>
        /// The defaults give 10 major intervals of 18 degrees, each split into 5 minor steps of 3.6
        /// degrees, over the values 10 to 110, so each major interval is worth 10.
        /// </summary>
        private int m_majorTickCount = 10;
        private int m_minorTickCount = 5;
        double m_minVal = 10;
        double m_maxVal = 110;
        /// <summary>
        /// Not clamped here; DrawArm clamps a copy to the range MinVal to MaxVal when drawing.
        /// </summary>
        double m_currentValue = 0;
        double m_frameThickness = 10;

        /// <summary>
        /// Count of major tics
        /// </summary>
        public int MajorTickCount
        {
            get { return m_majorTickCount; }
            // This counts intervals, not ticks: DrawDial steps 180/count degrees from 0 through
            // 180, so 10 gives 11 major ticks.
            set { m_majorTickCount = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Count of minor tics
        /// </summary>
        public int MinorTickCount
        {
            get { return m_minorTickCount; }
            set { m_minorTickCount = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Gets or sets minimum value for gauge
        /// </summary>
        public double MinVal
        {
            get { return m_minVal; }
            // If MaxVal is not above MinVal, GetAngle returns 0 and the pointer rests at the left
            // end.
            set { m_minVal = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Gets or sets maximum value for gauge
        /// </summary>
        public double MaxVal
        {
            get { return m_maxVal; }
            set { m_maxVal = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Gets or sets current value
        /// </summary>
        public double CurrentValue
        {
            get { return m_currentValue; }
            set { m_currentValue = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Gets or sets thickness of frame around dial
        /// </summary>
        public double FrameThickness
        {
            get { return m_frameThickness; }
            set { m_frameThickness = value; InvalidateVisual(); }
        }

        /// <summary>
        /// Gets or sets the Gauge dial face background brush
        /// </summary>
        public Brush DialFaceBrush
        {
            get { return m_dialFaceBrush; }
            set { m_dialFaceBrush = value; InvalidateVisual(); }
        }

        private RadialGradientBrush m_dialBrush;
        private GradientStop[] m_dialGS;

        static GaugeCtrl()
        {
            // Makes the control look up its default style under the GaugeCtrl type key instead of
            // inheriting the style for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GaugeCtrl), new FrameworkPropertyMetadata(typeof(GaugeCtrl)));
        }

        public GaugeCtrl()
        {
            CreateBrush();
        }

        void CreateBrush()
        {
            // Offsets run outward from the pivot: a red hub out to 0.1, a clear ring from 0.12 to
            // 0.5, and a black band from 0.55 to 0.9 that fades out by 0.95. The band holds the
            // ticks, which lie between 0.8 and 0.9 of the radius, and the labels at 0.7.
            m_dialGS = new GradientStop[]{
                  new GradientStop(Colors.Red, 0.0),
                  new GradientStop(Colors.DarkRed, 0.1),
                  new GradientStop(Colors.Transparent, 0.12),
                  new GradientStop(Colors.Transparent, 0.5),
                  new GradientStop(Colors.Black, 0.55),
                  new GradientStop(Colors.Black, 0.9),
                  new GradientStop(Colors.Transparent, 0.95)
                };

            m_dialBrush = new RadialGradientBrush(new GradientStopCollection(m_dialGS));
            // Center and origin sit at the bottom middle of the bounding box, with RadiusX half
            // its width and RadiusY its full height. Gradient offsets therefore equal fractions of
            // the radii that DrawDial uses.
            m_dialBrush.GradientOrigin = new Point(0.5, 1.0);
            m_dialBrush.Center = new Point(0.5, 1.0);
            m_dialBrush.RadiusX = 0.5;
            m_dialBrush.RadiusY = 1.0;

            m_dialFaceBrush = new SolidColorBrush(Colors.White);
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect rect = new Rect(0, 0, ActualWidth, ActualHeight);
            double x1 = FrameThickness;
            double y1 = FrameThickness;
            double x2 = Math.Max(x1, ActualWidth - FrameThickness);
            double y2 = Math.Max(y1, ActualHeight - FrameThickness);

            // The face is inset by FrameThickness on every side. A control less than twice
            // FrameThickness wide or high gets an empty face, since Rect rejects a negative size.
            rect = new Rect(x1, y1, x2 - x1, y2 - y1);
            drawingContext.DrawRoundedRectangle(m_dialFaceBrush, m_dialPen, rect, 3, 3);
            // The face is drawn first, then the dial, and DrawDial draws the pointer last, so
            // later shapes paint over earlier ones.
            DrawDial(drawingContext, x1, y1, x2, y2);
        }
        

        void DrawDial(DrawingContext drawingContext, double x1, double y1, double x2, double y2)
        {
            double width = x2 - x1;
            double height = y2 - y1;

            // The radii are half the width and the full height, so the half-ellipse fills the
            // whole inset rectangle.
            Size ar = new Size(width / 2, height);
            Point pt0 = new Point(x1, y2);
            Point pt1 = new Point(x2, y2);

            LineSegment seg1 = new LineSegment(pt0, false);
            // With y growing downward, the clockwise arc rises from the bottom-left over the top
            // to the bottom-right. The figure starts at pt1, runs the unstroked base line to pt0,
            // arcs back and closes.
            ArcSegment seg2 = new ArcSegment(pt1, ar, 180.0, false, SweepDirection.Clockwise, false);

            PathFigure myPathFigure = new PathFigure(pt1, new PathSegment[] { seg1, seg2 }, true);
            Geometry myPathGeometry = new PathGeometry(new PathFigure[] { myPathFigure });

            drawingContext.DrawGeometry(m_dialBrush, m_dialPen, myPathGeometry);
            
            // With the defaults, majorStepAngle is 18, minorStepAngle is 3.6 and deltaVal is (110
            // - 10) / 10 = 10.
            double majorStepAngle = 180.0 / m_majorTickCount;
            double minorStepAngle = majorStepAngle / m_minorTickCount;
            double deltaVal = (m_maxVal - m_minVal) / m_majorTickCount;

            double radiusX = width / 2;
            double radiusY = height;
            double centerX2 = x1 + radiusX;
            double centerY2 = y1 + radiusY;
            double currVal = m_minVal;

            // i is in degrees; each trigonometric call converts it with 22/7 standing for pi.
            for (double i = 0; i <= 180.0; i += majorStepAngle)
            {
                double x, y;

                // The outer end of the tick lies at 0.9 of each radius. Subtracting cos puts angle
                // 0 at the left end, and subtracting sin draws the ticks upward on screen.
                x = centerX2 - 0.9 * radiusX * Math.Cos(i * 22.0 / (7 * 180));
                y = centerY2 - 0.9 * radiusY * Math.Sin(i * 22.0 / (7 * 180));
                Point pt10 = new Point(x, y);

                x = centerX2 - 0.8 * radiusX * Math.Cos(i * 22.0 / (7 * 180));
                y = centerY2 - 0.8* radiusY * Math.Sin(i * 22.0 / (7 * 180));
                Point pt11 = new Point(x, y);
                drawingContext.DrawLine(m_penMajorTick, pt10, pt11);

                // The two end ticks get no label. currVal is advanced at the end of each pass, so
                // with the defaults the tick at 18 degrees reads 20 and the one at 162 reads 100.
                if (i > 0.0 && i < 180.0)
                {
                    x = centerX2 - 0.7 * radiusX * Math.Cos(i * 22.0 / (7 * 180));
                    y = centerY2 - 0.7 * radiusY * Math.Sin(i * 22.0 / (7 * 180));
                    // ToString without a format prints the full double, so fractional steps such
                    // as a third show a long run of digits.
                    FormattedText ft = new FormattedText(currVal.ToString(), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Arial"), FontSize, m_tickTextBrush);
                    // Shifting by half the text size centres the label on the point at 0.7 of the
                    // radius.
                    Point ptText = new Point(x - ft.Width/2, y - ft.Height / 2);
                    drawingContext.DrawText(ft, ptText);
                }

                // Draws minor ticks at j = 0, minorStepAngle and so on, up to but not including
                // the next major tick.
                for (double j = 0; j< majorStepAngle; j += minorStepAngle )
                {
                    double ai = i + j;
                    // After the last major tick at 180 degrees, only the j = 0 tick is in range.
                    if (ai > 180.0)
                    {
                        break;
                    }
                    // Here cos is added, so ai is measured from the right end. The tick runs
                    // inward from 0.9 to 0.85 of the radius, half the length of a major tick.
                    x = centerX2 + 0.9 * radiusX * Math.Cos(ai * 22.0 / (7 * 180));
                    y = centerY2 - 0.9 * radiusY * Math.Sin(ai * 22.0 / (7 * 180));
                    Point pt20 = new Point(x, y);

                    x = centerX2 + 0.85 * radiusX * Math.Cos(ai * 22.0 / (7 * 180));
                    y = centerY2 - 0.85 * radiusY * Math.Sin(ai * 22.0 / (7 * 180));
                    Point pt21 = new Point(x, y);
                    drawingContext.DrawLine(m_penMinorTick, pt20, pt21);
                }
                currVal = currVal + deltaVal;
            }
            DrawArm(drawingContext, centerX2, centerY2, radiusX, radiusY);
        }

        void DrawArm(DrawingContext drawingContext, double x0, double y0, double radiusX, double radiusY)
        {
            double angle;
            // The two base corners of the pointer sit 10 degrees on either side of the pointer
            // angle.
            double smallAngle = 10.0;   // angle 10 degree

            double cv = m_currentValue;

            // Clamping pins an out-of-range value to an end of the dial instead of letting the
            // pointer swing below the base line.
            if (cv < m_minVal)
                cv = m_minVal;
            if (cv > m_maxVal)
                cv = m_maxVal;

            // With the defaults, 60 gives (60 - 10) * 180 / 100 = 90, pointing straight up; the
            // initial value 0 clamps to 10, which gives 0 degrees, the left end.
            angle = GetAngle(cv);
            // calculate inner point
            double x, y, xa, ya;

            x = x0 - 0.1 * radiusX * Math.Cos(angle * 22 / (7 * 180));
            y = y0 - 0.1 * radiusY * Math.Sin(angle * 22 / (7 * 180));
            Point pt0 = new Point(x, y);

            // calculate tip
            x = x0 - 0.65 * radiusX * Math.Cos(angle * 22 / (7 * 180));
            y = y0 - 0.65 * radiusY * Math.Sin(angle * 22 / (7 * 180));
            Point pt1 = new Point(x, y);

            // calculate left lower point
            xa = x0 - 0.1 * radiusX * Math.Cos((angle - smallAngle) * 22 / (7 * 180));
            ya = y0 - 0.1 * radiusY * Math.Sin((angle - smallAngle) * 22 / (7 * 180));
            Point pt2 = new Point(xa, ya);

            // calculate right lower point
            xa = x0 - 0.1 * radiusX * Math.Cos((angle + smallAngle) * 22 / (7 * 180));
            ya = y0 - 0.1 * radiusY * Math.Sin((angle + smallAngle) * 22 / (7 * 180));
            Point pt3 = new Point(xa, ya);

            LineSegment seg1 = new LineSegment(pt1, false);
            LineSegment seg2 = new LineSegment(pt0, false);
            LineSegment seg3 = new LineSegment(pt1, false);

            Size s = new Size(0.1 * radiusX, 0.1 * radiusY);
            ArcSegment arc1 = new ArcSegment(pt2, s, smallAngle, false, SweepDirection.Counterclockwise, false);
            ArcSegment arc2 = new ArcSegment(pt3, s, smallAngle, false, SweepDirection.Clockwise, false);

            // fig1 is the left half: it runs from base corner pt2 to tip pt1, back to inner point
            // pt0, then along an arc of radius 0.1 back to pt2. fig2 is the mirrored half through
            // pt3 and shares seg2.
            PathFigure fig1 = new PathFigure(pt2, new PathSegment[] { seg1, seg2, arc1 }, true);
            PathFigure fig2 = new PathFigure(pt1, new PathSegment[] { seg2, arc2, seg3 }, true);
            Geometry geo1 = new PathGeometry(new PathFigure[] { fig1 });
            Geometry geo2 = new PathGeometry(new PathFigure[] { fig2 });

            drawingContext.DrawGeometry(m_armBrushLeft, m_armPen, geo1);
            drawingContext.DrawGeometry(m_armBrushRight, m_armPen, geo2);
        }

        double GetAngle(double val)
        {
            // A zero or negative range returns 0, which avoids dividing by zero.
            if ((m_maxVal - m_minVal) > 0.0)
            {
                return (val - m_minVal) * 180 / (m_maxVal - m_minVal);
            }
            return 0.0;
        }

        /// <summary>
        /// Writes through x and y the point at 0.9 of each radius for the given angle, the same
        /// place as the outer end of a major tick.
        /// </summary>
        void GetPoint(double angle, double radiusX, double radiusY, double x0, double y0, ref double x, ref double y)
        {
            x = x0 - 0.9 * radiusX * Math.Cos(angle * 22.0 / (7 * 180));
            y = y0 - 0.9 * radiusY * Math.Sin(angle * 22.0 / (7 * 180));
        }
    }
}
