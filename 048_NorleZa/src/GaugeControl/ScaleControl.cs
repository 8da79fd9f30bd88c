/*
 * A custom control that draws a vertical scale in OnRender: labeled major ticks spaced evenly from
 * MinValue at the bottom to MaxValue at the top, with unlabeled minor ticks between them, against
 * the right edge or, with LeftToRight, the left edge. The properties are plain fields read during
 * rendering; their setters only store values and do not request a new render. The static
 * constructor points the default style key at this type so a theme style for ScaleControl applies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GaugeControl
{
    public class ScaleControl : Control
    {
        public enum TickOrientationE
        {
            LeftToRight = 0,
            RightToLeft = 1,
        }

        #region Properties
        /// <summary>
        /// Defaults to LeftToRight, the enum's zero value.
        /// </summary>
        private ScaleControl.TickOrientationE m_tickOrientation;
        public ScaleControl.TickOrientationE TickOrientation
        {
            get { return m_tickOrientation; }
            set { m_tickOrientation = value; }
        }

        private double m_minValue;
        public double MinValue
        {
            get { return m_minValue; }
            set { m_minValue = value; }
        }

        private double m_maxValue = 100.0;
        public double MaxValue
        {
            get { return m_maxValue; }
            set { m_maxValue = value; }
        }

        private double m_value = 50.0;
        public double Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// The major step is (MaxValue - MinValue) divided by this count; with the defaults 0, 100
        /// and 10 the step is 10 and 11 major ticks are drawn, 0 through 100.
        /// </summary>
        private int m_majorTickCount = 10;
        public int MajorTickCount
        {
            get { return m_majorTickCount; }
            set { m_majorTickCount = value; }
        }

        /// <summary>
        /// Divides each major step; with the default 5 the minor step is 2, giving minor ticks at
        /// 2, 4, 6 and 8 above each major tick.
        /// </summary>
        private int m_minorTickCount = 5;
        public int MinorTickCount
        {
            get { return m_minorTickCount; }
            set { m_minorTickCount = value; }
        }

        private Brush m_textBrush = new SolidColorBrush(Colors.Black);

        private Pen m_tickPen = new Pen(new SolidColorBrush(Colors.Black), 1.5);

        #endregion

        #region Ctor

        static ScaleControl()
        {
            // Override the metadata for the DefaultStyleKey property which specifies
            // what type of element the given style applies to.  In a class library,
            // the DefaultStyleKey must be used when this metadata is overridden.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScaleControl), new FrameworkPropertyMetadata(typeof(ScaleControl)));
        }

        #endregion

        #region Event Handling
        //what we do when we render our control
        protected override void OnRender(DrawingContext drawingContext)
        {
            double height = ActualHeight;
            double width = ActualWidth;

            double majorTickStep = (m_maxValue - m_minValue) / m_majorTickCount;
            double minorTickStep = majorTickStep / m_minorTickCount;

            // Right-side layout: major ticks span the right third and minor ticks the right fifth;
            // LeftToRight mirrors these onto the left third and fifth.
            double xTickStartPoint = 2.0 * width / 3.0;
            double xTickEndPoint = width;
            double xMinorTickStartPoint = 4.0 * width / 5.0;
            double xMinorTickEndPoint = width;

            if (m_tickOrientation == TickOrientationE.LeftToRight)
            {
                xTickStartPoint = 0.0;
                xTickEndPoint = 1.0 * width / 3.0;
                xMinorTickStartPoint = 0.0;
                xMinorTickEndPoint = 1.0 * width / 5.0;
            }

            Point startPoint = new Point();
            Point endPoint = new Point();
            Point textPoint = new Point();

            // Pixels per value unit, with y flipped so MinValue sits at the bottom. Example:
            // height 200 and range 0 to 100 give 2 px per unit, so value 25 lands at y = 200 - 25
            // * 2 = 150.
            double yTranslateConst = height / (m_maxValue - m_minValue);

            // render major ticks
            for (double majorTickValue = m_minValue; majorTickValue <= m_maxValue; majorTickValue += majorTickStep)
            {
                double yTransaltedValue = height - (majorTickValue - m_minValue) * yTranslateConst;

                startPoint.X = xTickStartPoint;
                startPoint.Y = yTransaltedValue;

                endPoint.X = xTickEndPoint;
                endPoint.Y = yTransaltedValue;

                drawingContext.DrawLine(m_tickPen, startPoint, endPoint);

                // The label anchor sits 3 px left of the tick and 5 px above it; with
                // right-to-left flow the text extends leftward from that anchor.
                textPoint.X = xTickStartPoint - 3.0;
                textPoint.Y = yTransaltedValue - 5.0;

                FlowDirection direction = FlowDirection.RightToLeft;
                if (m_tickOrientation == TickOrientationE.LeftToRight)
                {
                    // In LeftToRight the anchor moves 18 px right of the tick's end, while the
                    // flow direction stays right-to-left.
                    textPoint.X = xTickEndPoint + 3.0 + 15;
                }

                System.Windows.Media.FormattedText formattedText = new FormattedText
                    (
                    (majorTickValue).ToString(),
                    System.Globalization.CultureInfo.CurrentUICulture,
                    direction,
                    new System.Windows.Media.Typeface("Arial"),
                    FontSize,
                    m_textBrush
                );

                drawingContext.DrawText(formattedText, textPoint);

                // render minor ticks
                for (double minorTickValue = majorTickValue + minorTickStep; (minorTickValue < (majorTickValue + majorTickStep)) && (minorTickValue < m_maxValue); minorTickValue += minorTickStep)
                {
                    yTransaltedValue = height - (minorTickValue - m_minValue) * yTranslateConst;

                    startPoint.X = xMinorTickStartPoint;
                    startPoint.Y = yTransaltedValue;

                    endPoint.X = xMinorTickEndPoint;
                    endPoint.Y = yTransaltedValue;

                    drawingContext.DrawLine(m_tickPen, startPoint, endPoint);
                }
            }
        }

        #endregion
    }
}
