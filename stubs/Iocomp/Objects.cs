// Stand-in for the Iocomp plotting library: the plot objects (axes, channels, data views,
// annotations, labels, legends, data cursors) and their collections. Channels keep their data
// points, axes their ranges, annotations their coordinates; Plot draws them plainly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Iocomp.Delegates;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public class BoundsEventArgs : EventArgs { }

    /// <summary>What every plot object has: a name, a title, visibility and the user-interaction switches.</summary>
    public abstract class PlotObject
    {
        private bool m_Visible = true;

        public string Name { get; set; } = string.Empty;
        public string TitleText { get; set; } = string.Empty;
        public bool Visible { get { return m_Visible; } set { m_Visible = value; Changed(); } }
        public bool Enabled { get; set; } = true;
        public bool UserCanEdit { get; set; } = true;
        public bool CanFocus { get; set; } = true;
        public bool ContextMenuEnabled { get; set; } = true;
        public bool ControlKeyToggleEnabled { get; set; } = true;
        public int DockOrder { get; set; }
        public int DockMargin { get; set; }
        public double DockPercentStart { get; set; }
        public double DockPercentStop { get; set; } = 1;
        public string DockDataViewName { get; set; } = string.Empty;
        public AlignmentQuadSide DockSide { get; set; }
        public Font Font { get; set; }
        public bool VisibleInLegend { get; set; } = true;

        /// <summary>The plot that holds this object (set when added to one of its collections).</summary>
        public Plot Plot { get; internal set; }

        protected void Changed()
        {
            Plot?.Invalidate();
        }
    }

    /// <summary>A list of plot objects that tells its plot about additions and removals.</summary>
    public class PlotObjectCollection<T> : IEnumerable<T> where T : PlotObject
    {
        private readonly List<T> m_Items = new List<T>();
        private readonly Plot m_Plot;

        internal PlotObjectCollection(Plot plot)
        {
            m_Plot = plot;
        }

        public int Count => m_Items.Count;

        public T this[int index] => m_Items[index];

        /// <summary>The object with this name, or null.</summary>
        public T this[string name] => m_Items.FirstOrDefault(i => i.Name == name);

        public int Add(T item)
        {
            item.Plot = m_Plot;
            m_Items.Add(item);
            m_Plot?.Invalidate();
            return m_Items.Count - 1;
        }

        public void Insert(int index, T item)
        {
            item.Plot = m_Plot;
            m_Items.Insert(index, item);
            m_Plot?.Invalidate();
        }

        public void Remove(T item)
        {
            if (m_Items.Remove(item))
            {
                item.Plot = null;
                m_Plot?.Invalidate();
            }
        }

        public void RemoveAt(int index)
        {
            Remove(m_Items[index]);
        }

        public void Clear()
        {
            foreach (T item in m_Items)
            {
                item.Plot = null;
            }
            m_Items.Clear();
            m_Plot?.Invalidate();
        }

        /// <summary>Removes the object at an index.</summary>
        public void Remove(int index)
        {
            RemoveAt(index);
        }

        public IEnumerator<T> GetEnumerator() => m_Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_Items.GetEnumerator();
    }

    public class PlotXAxisCollection : PlotObjectCollection<PlotXAxis> { internal PlotXAxisCollection(Plot plot) : base(plot) { } }
    public class PlotYAxisCollection : PlotObjectCollection<PlotYAxis> { internal PlotYAxisCollection(Plot plot) : base(plot) { } }
    public class PlotDataViewCollection : PlotObjectCollection<PlotDataView> { internal PlotDataViewCollection(Plot plot) : base(plot) { } }
    public class PlotAnnotationCollection : PlotObjectCollection<PlotAnnotationBase> { internal PlotAnnotationCollection(Plot plot) : base(plot) { } }
    public class PlotLabelCollection : PlotObjectCollection<PlotLabelBase> { internal PlotLabelCollection(Plot plot) : base(plot) { } }
    public class PlotLegendCollection : PlotObjectCollection<PlotLegendBasic> { internal PlotLegendCollection(Plot plot) : base(plot) { } }
    public class PlotDataCursorCollection : PlotObjectCollection<PlotDataCursorBase> { internal PlotDataCursorCollection(Plot plot) : base(plot) { } }

    /// <summary>The channels, with typed views of the trace and XY-trace channels.</summary>
    public class PlotChannelBaseCollection : PlotObjectCollection<PlotChannelBase>
    {
        internal PlotChannelBaseCollection(Plot plot) : base(plot)
        {
            Trace = new TypedView<PlotChannelTrace>(this);
            TraceXY = new TypedView<PlotChannelTraceXY>(this);
        }

        public TypedView<PlotChannelTrace> Trace { get; }
        public TypedView<PlotChannelTraceXY> TraceXY { get; }

        /// <summary>The channels of one type, indexed among themselves.</summary>
        public class TypedView<TChannel> where TChannel : PlotChannelBase
        {
            private readonly PlotChannelBaseCollection m_Owner;

            internal TypedView(PlotChannelBaseCollection owner)
            {
                m_Owner = owner;
            }

            public TChannel this[int index] => m_Owner.OfType<TChannel>().ElementAt(index);
        }
    }

    /// <summary>The scale range of an axis: Min and Span (Max = Min + Span).</summary>
    public class PlotScaleRange
    {
        private readonly PlotAxis m_Axis;

        internal PlotScaleRange(PlotAxis axis)
        {
            m_Axis = axis;
        }

        public double Min { get { return m_Axis.Min; } set { m_Axis.Min = value; } }
        public double Span { get { return m_Axis.Span; } set { m_Axis.Span = value; } }
    }

    /// <summary>
    /// Axis tracking: while Enabled, new data keeps the axis in view (ShowRight scrolls the axis so
    /// the newest value is at its right end, ShowMinimum widens the range to include all data).
    /// ShowRight with AlignFirstStyle RightFixed puts the newest value at the right end on every
    /// update, wherever the axis was; without it the axis scrolls once a value passes its end.
    /// </summary>
    public class PlotTracking
    {
        private readonly PlotAxis m_Axis;

        internal PlotTracking(PlotAxis axis)
        {
            m_Axis = axis;
        }

        public bool Enabled { get; set; } = true;
        public PlotTrackingStyle Style { get; set; }
        public PlotTrackingAlignFirstStyle AlignFirstStyle { get; set; }
        public bool RestoreValuesOnResume { get; set; } = true;

        /// <summary>Sets the range to span the data of the channels on this axis.</summary>
        public void ZoomToFitInView()
        {
            double min, max;
            if (m_Axis.GetDataRange(out min, out max))
            {
                if (max <= min)
                {
                    max = min + 1;
                }
                m_Axis.Min = min;
                m_Axis.Span = max - min;
            }
        }

        internal void Track()
        {
            double min, max;
            if (!Enabled || !m_Axis.GetDataRange(out min, out max))
            {
                return;
            }
            if (Style == PlotTrackingStyle.ShowRight)
            {
                if (max > m_Axis.Max || AlignFirstStyle == PlotTrackingAlignFirstStyle.RightFixed)
                {
                    m_Axis.Min = max - m_Axis.Span;
                }
            }
            else if (min < m_Axis.Min || max > m_Axis.Max)
            {
                double newMin = Math.Min(min, m_Axis.Min);
                double newMax = Math.Max(max, m_Axis.Max);
                m_Axis.Min = newMin;
                m_Axis.Span = newMax - newMin;
            }
        }
    }

    /// <summary>An axis: a range (Min, Span), its look, and the conversion between values and pixels.</summary>
    public abstract class PlotAxis : PlotObject
    {
        private double m_Min;
        private double m_Span = 10;
        private Rectangle m_Bounds;

        protected PlotAxis()
        {
            ScaleRange = new PlotScaleRange(this);
            Tracking = new PlotTracking(this);
        }

        public double Min { get { return m_Min; } set { m_Min = value; Changed(); } }
        public double Span { get { return m_Span; } set { m_Span = value > 0 ? value : m_Span; Changed(); } }
        public double Max { get { return m_Min + m_Span; } set { Span = value - m_Min; } }
        public Color Color { get; set; } = Color.Black;
        public PlotTitle Title { get; } = new PlotTitle();
        public PlotScaleDisplay ScaleDisplay { get; } = new PlotScaleDisplay();
        public PlotGridLines GridLines { get; } = new PlotGridLines();
        public PlotTracking Tracking { get; }
        public PlotScaleRange ScaleRange { get; }

        /// <summary>Where the axis was last drawn, in plot pixels.</summary>
        public Rectangle Bounds => m_Bounds;

        public event BoundsChangeEventHandler BoundsChanged;

        internal void SetBounds(Rectangle bounds)
        {
            if (bounds != m_Bounds)
            {
                m_Bounds = bounds;
                BoundsChanged?.Invoke(this, new BoundsEventArgs());
            }
        }

        /// <summary>The axis value under a plot pixel.</summary>
        public abstract double GetMouseValue(int x, int y);

        /// <summary>The plot pixel (x for an X axis, y for a Y axis) of a value.</summary>
        public abstract float PixelOf(double value);

        internal abstract bool GetDataRange(out double min, out double max);
    }

    public class PlotXAxis : PlotAxis
    {
        public override double GetMouseValue(int x, int y)
        {
            Rectangle area = Plot?.DataArea ?? Rectangle.Empty;
            return area.Width <= 0 ? Min : Min + (x - area.Left) * Span / area.Width;
        }

        public override float PixelOf(double value)
        {
            Rectangle area = Plot?.DataArea ?? Rectangle.Empty;
            return (float)(area.Left + (value - Min) / Span * area.Width);
        }

        internal override bool GetDataRange(out double min, out double max)
        {
            IEnumerable<PlotChannelBase> channels = Plot == null ? Enumerable.Empty<PlotChannelBase>() : Plot.Channels.Where(c => Plot.XAxisOf(c) == this && c.Count > 0);
            min = channels.Any() ? channels.Min(c => c.XMin) : 0;
            max = channels.Any() ? channels.Max(c => c.XMax) : 0;
            return channels.Any();
        }
    }

    public class PlotYAxis : PlotAxis
    {
        /// <summary>The pixel rows this axis spans: its docking fractions (0 bottom, 1 top) of the data area.</summary>
        internal Rectangle Area
        {
            get
            {
                Rectangle area = Plot?.DataArea ?? Rectangle.Empty;
                double start = Math.Max(0, Math.Min(1, DockPercentStart)), stop = Math.Max(start, Math.Min(1, DockPercentStop));
                if (stop <= start)
                {
                    start = 0;
                    stop = 1;
                }
                int top = area.Bottom - (int)(area.Height * stop);
                int bottom = area.Bottom - (int)(area.Height * start);
                return new Rectangle(area.Left, top, area.Width, bottom - top);
            }
        }

        public override double GetMouseValue(int x, int y)
        {
            Rectangle area = Area;
            return area.Height <= 0 ? Min : Min + (area.Bottom - y) * Span / area.Height;
        }

        public override float PixelOf(double value)
        {
            Rectangle area = Area;
            return (float)(area.Bottom - (value - Min) / Span * area.Height);
        }

        internal override bool GetDataRange(out double min, out double max)
        {
            IEnumerable<PlotChannelBase> channels = Plot == null ? Enumerable.Empty<PlotChannelBase>() : Plot.Channels.Where(c => Plot.YAxisOf(c) == this && c.Count > 0);
            min = channels.Any() ? channels.Min(c => c.YMin) : 0;
            max = channels.Any() ? channels.Max(c => c.YMax) : 0;
            return channels.Any();
        }
    }

    /// <summary>
    /// A data channel: a list of (x, y) points, drawn against the axes it names (the first axes
    /// when it names none). RingBufferCount above zero keeps only that many newest points.
    /// </summary>
    public abstract class PlotChannelBase : PlotObject
    {
        private readonly List<double> m_X = new List<double>();
        private readonly List<double> m_Y = new List<double>();
        private Color m_Color = Color.Red;

        public Color Color { get { return m_Color; } set { m_Color = value; Changed(); } }
        public string XAxisName { get; set; } = string.Empty;
        public string YAxisName { get; set; } = string.Empty;
        public int RingBufferCount { get; set; }
        public PlotMarkers Markers { get; } = new PlotMarkers();
        public PlotPen Trace { get; } = new PlotPen();
        public bool SendXAxisTrackingData { get; set; } = true;
        public bool SendYAxisTrackingData { get; set; } = true;
        public bool UserCanMoveDataPoints { get; set; }

        public int Count => m_X.Count;
        public double XMin => m_X.Count == 0 ? 0 : m_X.Min();
        public double XMax => m_X.Count == 0 ? 0 : m_X.Max();
        public double YMin => m_Y.Count == 0 ? 0 : m_Y.Min();
        public double YMax => m_Y.Count == 0 ? 0 : m_Y.Max();

        public double GetX(int index) => m_X[index];
        public double GetY(int index) => m_Y[index];

        /// <summary>Adds one point and returns its index.</summary>
        public int AddXY(double x, double y)
        {
            AddPoint(x, y);
            DataChanged();
            return m_X.Count - 1;
        }

        /// <summary>Adds one point at a time (stored as an OLE automation date).</summary>
        public int AddXY(DateTime x, double y)
        {
            return AddXY(x.ToOADate(), y);
        }

        /// <summary>Adds y values at x = 0, 1, 2, ... after the last point.</summary>
        public void AddDataArray(Array yArray)
        {
            AddDataArray(1.0, yArray);
        }

        public void AddDataArray(Array xArray, Array yArray)
        {
            for (int i = 0; i < Math.Min(xArray.Length, yArray.Length); i++)
            {
                AddPoint(Convert.ToDouble(xArray.GetValue(i)), Convert.ToDouble(yArray.GetValue(i)));
            }
            DataChanged();
        }

        /// <summary>Adds y values spaced interval apart in x, continuing after the last point.</summary>
        public void AddDataArray(double interval, Array yArray)
        {
            double x = m_X.Count == 0 ? 0 : m_X[m_X.Count - 1] + interval;
            AddDataArray(x, interval, yArray);
        }

        public void AddDataArray(double startX, double interval, Array yArray)
        {
            for (int i = 0; i < yArray.Length; i++)
            {
                AddPoint(startX + i * interval, Convert.ToDouble(yArray.GetValue(i)));
            }
            DataChanged();
        }

        /// <summary>Adds y values from a start time, interval (in days) apart.</summary>
        public void AddDataArray(DateTime startX, double interval, Array yArray)
        {
            AddDataArray(startX.ToOADate(), interval, yArray);
        }

        public void AddDataArray(DateTime startX, TimeSpan interval, Array yArray)
        {
            AddDataArray(startX.ToOADate(), interval.TotalDays, yArray);
        }

        public void RemoveRange(int index, int count)
        {
            m_X.RemoveRange(index, count);
            m_Y.RemoveRange(index, count);
            DataChanged();
        }

        public void Clear()
        {
            m_X.Clear();
            m_Y.Clear();
            DataChanged();
        }

        private void AddPoint(double x, double y)
        {
            m_X.Add(x);
            m_Y.Add(y);
            if (RingBufferCount > 0 && m_X.Count > RingBufferCount)
            {
                m_X.RemoveRange(0, m_X.Count - RingBufferCount);
                m_Y.RemoveRange(0, m_Y.Count - RingBufferCount);
            }
        }

        private void DataChanged()
        {
            Plot?.OnChannelDataChanged(this);
        }
    }

    /// <summary>A time or value trace (points joined in x order).</summary>
    public class PlotChannelTrace : PlotChannelBase { }

    /// <summary>An XY trace (points joined in the order added).</summary>
    public class PlotChannelTraceXY : PlotChannelBase { }

    public class PlotDataView : PlotObject
    {
        public PlotFill FillInside { get; } = new PlotFill { Visible = false };
        public PlotDataViewAxesControlStyle AxesControlKeyboardStyle { get; set; }
        public PlotDataViewAxesControlStyle AxesControlMouseStyle { get; set; }
        public PlotDataViewAxesControlStyle AxesControlWheelStyle { get; set; }
    }

    public abstract class PlotLabelBase : PlotObject
    {
        public PlotDockStyleAll DockStyle { get; set; }
        public int MarginOuter { get; set; }
        public string Text { get; set; } = string.Empty;
        public Color ForeColor { get; set; } = Color.Black;
    }

    public class PlotLabelBasic : PlotLabelBase { }

    public class PlotLegendBasic : PlotObject { }

    public abstract class PlotDataCursorBase : PlotObject
    {
        public PlotHint Hint { get; } = new PlotHint();
        public PlotPen Line { get; } = new PlotPen();
        public PlotDataCursorMultipleStyle Style { get; set; }
        public double Pointer1Position { get; set; } = 0.5;
        public double Pointer2Position { get; set; } = 0.5;
    }

    public class PlotDataCursorXY : PlotDataCursorBase { }
    public class PlotDataCursorChannel : PlotDataCursorBase { }

    /// <summary>
    /// An annotation drawn in axis units against the axes it names (the first axes when it names
    /// none). A user can drag one with UserCanMove; that raises BoundsChanged.
    /// </summary>
    public abstract class PlotAnnotationBase : PlotObject
    {
        public string XAxisName { get; set; } = string.Empty;
        public string YAxisName { get; set; } = string.Empty;
        public bool UserCanMove { get; set; }
        public PlotPen Pen { get; } = new PlotPen();
        public PlotFill Fill { get; } = new PlotFill();

        public event BoundsChangeEventHandler BoundsChanged;
        public event System.Windows.Forms.MouseEventHandler Click;
        public event System.Windows.Forms.MouseEventHandler MouseMove;

        /// <summary>The annotation's pixel rectangle, for hit tests and dragging.</summary>
        internal abstract RectangleF PixelBounds(Plot plot);

        /// <summary>Moves the annotation by a distance in axis units.</summary>
        internal abstract void MoveBy(double dx, double dy);

        internal abstract void Draw(Graphics g, Plot plot);

        internal void RaiseBoundsChanged() => BoundsChanged?.Invoke(this, new BoundsEventArgs());
        internal void RaiseClick(System.Windows.Forms.MouseEventArgs e) => Click?.Invoke(this, e);
        internal void RaiseMouseMove(System.Windows.Forms.MouseEventArgs e) => MouseMove?.Invoke(this, e);
    }

    public class PlotAnnotationLine : PlotAnnotationBase
    {
        public double Point1X { get; set; }
        public double Point1Y { get; set; }
        public double Point2X { get; set; }
        public double Point2Y { get; set; }
        public int Width { get; set; } = 1;

        internal override RectangleF PixelBounds(Plot plot)
        {
            PointF a = plot.ToPixel(this, Point1X, Point1Y), b = plot.ToPixel(this, Point2X, Point2Y);
            return RectangleF.FromLTRB(Math.Min(a.X, b.X) - 2, Math.Min(a.Y, b.Y) - 2, Math.Max(a.X, b.X) + 2, Math.Max(a.Y, b.Y) + 2);
        }

        internal override void MoveBy(double dx, double dy)
        {
            Point1X += dx; Point2X += dx; Point1Y += dy; Point2Y += dy;
        }

        internal override void Draw(Graphics g, Plot plot)
        {
            using (Pen pen = Pen.CreatePen(Color.Black))
            {
                pen.Width = Math.Max(1, Width);
                g.DrawLine(pen, plot.ToPixel(this, Point1X, Point1Y), plot.ToPixel(this, Point2X, Point2Y));
            }
        }
    }

    public class PlotAnnotationText : PlotAnnotationBase
    {
        public double X { get; set; }
        public double Y { get; set; }
        public string Text { get; set; } = string.Empty;
        public Color ForeColor { get; set; } = Color.Black;
        public bool FixedSize { get; set; }
        /// <summary>Text angle in degrees.</summary>
        public int Rotation { get; set; }
        public PlotTextLayout TextLayout { get; } = new PlotTextLayout();

        internal override RectangleF PixelBounds(Plot plot)
        {
            PointF p = plot.ToPixel(this, X, Y);
            SizeF size = System.Windows.Forms.TextRenderer.MeasureText(Text ?? string.Empty, Font ?? plot.Font);
            return new RectangleF(p.X - size.Width / 2, p.Y - size.Height, size.Width, size.Height);
        }

        internal override void MoveBy(double dx, double dy)
        {
            X += dx; Y += dy;
        }

        internal override void Draw(Graphics g, Plot plot)
        {
            RectangleF r = PixelBounds(plot);
            using (Brush brush = new SolidBrush(ForeColor))
            {
                g.DrawString(Text ?? string.Empty, Font ?? plot.Font, brush, r.Location);
            }
        }
    }

    public class PlotAnnotationRectangle : PlotAnnotationBase
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>Pixel: Width and Height are in pixels, centred on (X, Y).</summary>
        public PlotUnitType UnitTypeWidth { get; set; } = PlotUnitType.Value;

        internal override RectangleF PixelBounds(Plot plot)
        {
            PointF centre = plot.ToPixel(this, X, Y);
            if (UnitTypeWidth == PlotUnitType.Pixel)
            {
                return new RectangleF(centre.X - (float)Width / 2, centre.Y - (float)Height / 2, (float)Width, (float)Height);
            }
            PointF corner = plot.ToPixel(this, X + Width, Y + Height);
            return RectangleF.FromLTRB(Math.Min(centre.X, corner.X), Math.Min(centre.Y, corner.Y), Math.Max(centre.X, corner.X), Math.Max(centre.Y, corner.Y));
        }

        internal override void MoveBy(double dx, double dy)
        {
            X += dx; Y += dy;
        }

        internal override void Draw(Graphics g, Plot plot)
        {
            RectangleF r = PixelBounds(plot);
            if (Fill.Visible && Fill.Brush.Visible)
            {
                using (Brush brush = new SolidBrush(Fill.Brush.SolidColor)) g.FillRectangle(brush, r);
            }
            using (Pen pen = Fill.Pen.CreatePen(Color.Black)) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
        }
    }

    public class PlotAnnotationPolygon : PlotAnnotationBase
    {
        public List<PointDouble> Points { get; } = new List<PointDouble>();

        internal override RectangleF PixelBounds(Plot plot)
        {
            if (Points.Count == 0) return RectangleF.Empty;
            PointF[] p = Points.Select(pt => plot.ToPixel(this, pt.X, pt.Y)).ToArray();
            return RectangleF.FromLTRB(p.Min(q => q.X), p.Min(q => q.Y), p.Max(q => q.X), p.Max(q => q.Y));
        }

        internal override void MoveBy(double dx, double dy)
        {
            for (int i = 0; i < Points.Count; i++) Points[i] = new PointDouble(Points[i].X + dx, Points[i].Y + dy);
        }

        internal override void Draw(Graphics g, Plot plot)
        {
            if (Points.Count < 3) return;
            PointF[] p = Points.Select(pt => plot.ToPixel(this, pt.X, pt.Y)).ToArray();
            if (Fill.Visible && Fill.Brush.Visible)
            {
                using (Brush brush = new SolidBrush(Fill.Brush.SolidColor)) g.FillPolygon(brush, p);
            }
            using (Pen pen = Fill.Pen.CreatePen(Color.Black)) g.DrawPolygon(pen, p);
        }
    }

    /// <summary>A toolbar button that carries a plot command.</summary>
    public class PlotToolBarButton : System.Windows.Forms.ToolBarButton
    {
        public PlotToolBarCommandStyle Command { get; set; }
        public void LoadingBegin() { }
        public void LoadingEnd() { }
    }
}
