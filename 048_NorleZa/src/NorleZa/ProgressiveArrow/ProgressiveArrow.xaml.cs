/*
 * Draws a clickable progress indicator shaped as a horizontal arrow. OnRender paints a rounded
 * background, then a full-length arrow in the arrow gradient, then a second arrow cut off at
 * ProgressPCT percent in the progress gradient, and finally optional text. Each property setter
 * stores its value and calls InvalidateVisual, so the next render picks it up. The colour setters
 * recolour the GradientStop objects that Initialize created and used to build the two brushes, so
 * Initialize must run before them. Hovering dims the background while the control is enabled, and
 * a left click raises OnClick with Data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Threading;

using CommonUtils;


namespace NorleZa.ProgressiveArrow {
    /// <summary>
    /// Interaction logic for ProgressiveArrow.xaml
    /// </summary>
    public partial class ProgressiveArrow : UserControl {
        #region Members
        Brush m_bkBrush = new SolidColorBrush(Colors.LightGray);
        Pen m_bkBorderPen = new Pen(new SolidColorBrush(Colors.Gray), 0.5);
        Pen m_arrowBorderPen = new Pen(new SolidColorBrush(Colors.Black), 0.2);
        Brush m_fillBrush;
        /// <summary>
        /// There are five stops at offsets 0, 0.35, 0.5, 0.65 and 1; indexes 0, 1, 3 and 4 take the
        /// main colour and index 2 the mid colour, which gives a stripe along the arrow's middle.
        /// </summary>
        GradientStop[] m_arrowGradientStops;

        GradientStop[] m_progressGradientStops;
        Brush m_progressFillBrush;
        /// <summary>
        /// This is the fraction of the inner width taken by the arrow head; at 0.2 the head starts
        /// at 80%, so progress above 80 percent is drawn into the head.
        /// </summary>
        double m_arrowLength = 0.2;
        /// <summary>
        /// At 0 or below no progress arrow is drawn, and from 100 upward the progress arrow matches
        /// the full arrow.
        /// </summary>
        double mprogressPCT;
        double m_gapMargin = 5;

        Brush m_textBrush;
        Color textColor;
        string mtext;
        FormattedText m_fomatedText;

        Color m_bkColor;
        Color m_arrowColor;
        Color m_arrowMidColor;
        Color m_progressColor;
        Color m_progressMidColor;

        bool m_enabled = true;
        public delegate void _OnClick(object sender, object data);
        public event _OnClick OnClick;
        #endregion

        #region Properities
        public bool Enabled {
            get {
                return m_enabled;
            }
            set {
                m_enabled = value;
                InvalidateVisual();
            }
        }

        object m_data;
        public object Data {
            get {
                return m_data;
            }
            set {
                m_data = value;
            }
        }

        public double GapMargin {
            get {
                return m_gapMargin;
            }
            set {
                m_gapMargin = value;
                InvalidateVisual();
            }
        }

        public Color BkColor {
            get {
                return m_bkColor;
            }
            set {
                m_bkColor = value;
                m_bkBrush = new SolidColorBrush(m_bkColor);
                InvalidateVisual();
            }
        }

        public Color ArrowColor {
            get {
                return m_arrowColor;
            }
            set {
                m_arrowColor = value;
                m_arrowGradientStops[0].Color = m_arrowColor;
                m_arrowGradientStops[1].Color = m_arrowColor;
                m_arrowGradientStops[3].Color = m_arrowColor;
                m_arrowGradientStops[4].Color = m_arrowColor;
                InvalidateVisual();
            }
        }

        public Color ArrowMidColor {
            get {
                return m_arrowMidColor;
            }
            set {
                m_arrowMidColor = value;
                m_arrowGradientStops[2].Color = m_arrowMidColor;
                InvalidateVisual();
            }
        }

        public Color ProgressColor {
            get {
                return m_progressColor;
            }
            set {
                m_progressColor = value;
                m_progressGradientStops[0].Color = m_progressColor;
                m_progressGradientStops[1].Color = m_progressColor;
                m_progressGradientStops[3].Color = m_progressColor;
                m_progressGradientStops[4].Color = m_progressColor;
                InvalidateVisual();
            }
        }

        public Color ProgressMidColor {
            get {
                return m_progressMidColor;
            }
            set {
                m_progressMidColor = value;
                m_progressGradientStops[2].Color = m_progressMidColor;
                InvalidateVisual();
            }
        }

        public string Text {
            get {
                return mtext;
            }
            set {
                mtext = value;
                UpdateFormattedText();
            }
        }

        public Color TextColor {
            get {
                return textColor;
            }
            set {
                textColor = value;
                m_textBrush = new SolidColorBrush(textColor);
                UpdateFormattedText();
            }
        }

        public double ProgressPCT {
            get {
                return mprogressPCT;
            }
            set {//value from 0 to 100%
                mprogressPCT = value;
                InvalidateVisual();
            }

        }
        #endregion

        #region Methods
        public ProgressiveArrow() {
            InitializeComponent();
            Initialize();

        }

        /// <summary>
        /// Rebuilds the cached text in Arial at size 10 with the current brush; a null Text clears
        /// the cache, so OnRender draws no text.
        /// </summary>
        void UpdateFormattedText() {
            if (mtext == null) {
                m_fomatedText = null;
            } else {
                m_fomatedText = new FormattedText(mtext, CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight, new Typeface("Arial"), 10, m_textBrush);
            }
            InvalidateVisual();
        }
        void Initialize() {
            m_arrowGradientStops = new GradientStop[] {
			new GradientStop(Colors.Orange, 0.0),
			new GradientStop( Colors.Orange, 0.35),
			new GradientStop( Colors.White,  0.5),
			new GradientStop( Colors.Orange, 0.65),
			new GradientStop( Colors.Orange, 1.0) };
            GradientStopCollection gsc = new GradientStopCollection(m_arrowGradientStops);
            // An angle of 90 runs the gradient from top to bottom, so the stops form horizontal
            // bands across the arrow's height.
            m_fillBrush = new LinearGradientBrush(gsc, 90);

            m_progressGradientStops = new GradientStop[] {
			new GradientStop(Colors.Orange, 0.0),
			new GradientStop( Colors.Orange, 0.35),
			new GradientStop( Colors.Green,  0.5),
			new GradientStop( Colors.Orange, 0.65),
			new GradientStop( Colors.Orange, 1.0) };
            gsc = new GradientStopCollection(m_progressGradientStops);
            m_progressFillBrush = new LinearGradientBrush(gsc, 90);

            // This goes through the setter so that m_textBrush exists before any Text is set;
            // while Text is still null, it only clears the formatted text.
            TextColor = Colors.Black;

            MouseEnter += new MouseEventHandler(ProgressiveArrow_MouseEnter);
            MouseLeave += new MouseEventHandler(ProgressiveArrow_MouseLeave);
            MouseLeftButtonDown += new MouseButtonEventHandler(ProgressiveArrow_MouseLeftButtonDown);
        }

        void ProgressiveArrow_MouseLeave(object sender, MouseEventArgs e) {
            // Opacity is restored whether or not the control is enabled, so leaving always undoes
            // a dim from hovering, even if Enabled changed while the pointer was over the control.
            m_bkBrush.Opacity = 1;
            InvalidateVisual();
        }

        void ProgressiveArrow_MouseEnter(object sender, MouseEventArgs e) {
            if (Enabled) {
                m_bkBrush.Opacity = 0.5;
                InvalidateVisual();
            }
        }


        void ProgressiveArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (Enabled && OnClick != null)
                OnClick(this, Data);
        }

        /// <summary>
        /// Layers are painted as background, full arrow, progress arrow and then text, so each one
        /// covers the one before it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);

            double width = ActualWidth;
            double height = ActualHeight;

            drawingContext.DrawRoundedRectangle(m_bkBrush, m_bkBorderPen, new Rect(0, 0, width, height), 5, 5);

            DrawArrow(drawingContext, 100.0, m_fillBrush, m_arrowBorderPen);

            if (ProgressPCT > 0) {
                // While the progress reaches into the head, the band around the mid colour is
                // narrowed. For any nonzero dy the expression reduces to about 0.075, so stops 1
                // and 3 move to about 0.425 and 0.575 instead of 0.35 and 0.65. The else branch
                // puts them back, because the stop objects persist between renders.
                if (ProgressPCT > (1 - m_arrowLength) * 100) {
                    double x_start = GapMargin;
                    double x_end = width - GapMargin;
                    double y_start = GapMargin;
                    double y_end = height - GapMargin;
                    double dy = y_end - y_start;

                    double Yval = (dy / 2) * 0.30000000000000004 / dy / 2;
                    m_progressGradientStops[1].Offset = 0.5 - Yval;
                    m_progressGradientStops[3].Offset = 0.5 + Yval;
                } else {
                    m_progressGradientStops[1].Offset = 0.35;
                    m_progressGradientStops[3].Offset = 0.65;
                }
                DrawArrow(drawingContext, ProgressPCT, m_progressFillBrush, m_arrowBorderPen);
            }
            if (m_fomatedText != null && Text != null && Text != "") {
                // The text sits one third in from the left and the top of the whole control,
                // regardless of GapMargin and of the text's size.
                Point p = new Point(ActualWidth / 3, ActualHeight / 3);
                drawingContext.DrawText(m_fomatedText, p);
            }
        }

        /// <summary>
        /// Builds a closed polygon relative to the inset area, then shifts it by GapMargin. The
        /// shaft spans the middle half of the height, from dy/4 to 3dy/4, and the wings reach 0 and
        /// dy. For example, width 200, height 50 and GapMargin 5 give dx 190 and dy 40; at 50
        /// percent the shape is the rectangle (0,10)-(95,30), drawn at (5,15)-(100,35).
        /// </summary>
        void DrawArrow(DrawingContext drawingContext, double percentage, Brush fillBrush, Pen pen) {
            double width = ActualWidth;
            double height = ActualHeight;

            double x_start = GapMargin;
            double x_end = width - GapMargin;
            double y_start = GapMargin;
            double y_end = height - GapMargin;

            double dx = x_end - x_start;
            double dy = y_end - y_start;

            List<Point> points = new List<Point>();
            points.Add(new Point(0, dy / 4));
            //Wings of Out-arrow
            if (percentage > (1 - m_arrowLength) * 100) {
                points.Add(new Point(dx * (1.0 - m_arrowLength), dy / 4));
                points.Add(new Point(dx * (1.0 - m_arrowLength), 0));

                if (percentage >= 100) {
                    points.Add(new Point(dx, dy / 2));
                } else {
                    // ratio is how far through the head the progress lies. At 90 percent, ratio =
                    // (0.9 - 1 + 0.2) / 0.2 = 0.5, so the cut sits at x = 0.8dx + 0.2dx*0.5 =
                    // 0.9dx, with its ends on the wing edges at y = dy/4 and 3dy/4.
                    double ratio = percentage / 100.0 - 1.0 + m_arrowLength;
                    ratio /= m_arrowLength;
                    double x = dx * (1.0 - m_arrowLength) + (dx - dx * (1.0 - m_arrowLength)) * ratio; ;
                    double y = 0.0 + (dy / 2 - 0.0) * ratio;
                    points.Add(new Point(x, y));
                    y = dy - (dy / 2 - 0.0) * ratio;
                    points.Add(new Point(x, y));
                }
                points.Add(new Point(dx * (1.0 - m_arrowLength), dy));
                points.Add(new Point(dx * (1.0 - m_arrowLength), 3 * dy / 4));
            } else {
                // Below the head, the progress is a plain rectangle cut at that percentage of dx.
                double x = dx * percentage / 100.0;
                double y = dy / 4;
                points.Add(new Point(x, y));
                y = 3 * dy / 4;
                points.Add(new Point(x, y));
            }

            points.Add(new Point(0, 3 * dy / 4));
            //Translate Offset
            for (int i = 0; i < points.Count; i++) {
                // Point is a struct, so a copy is offset and written back into the list; calling
                // Offset on points[i] directly would change only a temporary copy.
                Point point = points[i];
                point.Offset(GapMargin, GapMargin);
                points.RemoveAt(i);
                points.Insert(i, point);
            }


            // Draw the arrow outline.
            PolyLineSegment[] polyline_segments = {
			new PolyLineSegment(points, false)};
            // The figure starts at points[0] and is closed, so the last point joins back to the
            // first.
            PathGeometry path_geometry = new PathGeometry(new PathFigure[] {
			new PathFigure(points[0], polyline_segments, true)});

            drawingContext.DrawGeometry(fillBrush, pen, path_geometry);
        }
        #endregion

    }
}
