// Stand-in for the NavChartAX ActiveX navigation chart, which cannot be shown under Mono.
// It is a plain WinForms control with the members that 067 UcNavChartAx calls: it keeps the objects,
// range lines and info texts it is given and draws them plainly (positions in metres, east/north,
// around the centre object, scaled to RadarRange). The interop parts 021 and 027 still compile.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxNAVCHARTAXLib
{
    public delegate void _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler(object sender, _DNavChartAXEvents_RightClickOnNonCentreObjectEvent e);

    public class _DNavChartAXEvents_RightClickOnNonCentreObjectEvent
    {
        public int nX;
        public int nY;
        public int nUID;

        public _DNavChartAXEvents_RightClickOnNonCentreObjectEvent(int nX, int nY, int nUID)
        {
            this.nX = nX;
            this.nY = nY;
            this.nUID = nUID;
        }
    }

    /// <summary>
    /// Derives from Control rather than AxHost, the base of the wrappers that aximp generates, so
    /// no ActiveX control is created or hosted, and BeginInit and EndInit do nothing here, whereas
    /// on an AxHost they bracket the control's initialization.
    /// </summary>
    public class AxNavChartAX : Control, ISupportInitialize
    {
        private class ChartObject
        {
            public int Uid;
            public int ParentUid;
            public int Type;
            public string Name;
            public double X;
            public double Y;
            public double Heading;
            public bool HeadingVisible;
            public bool ShapeVisible = true;
            public string Shape;
            public int HistoryLength;
            public readonly List<PointF> History = new List<PointF>();
            public bool WatchCircleVisible;
            public double WatchRadius;
            public int WatchColour;
            public bool EllipseVisible;
            public double EllipseTheta;
            public double EllipseMinor;
            public double EllipseMajor;
            public double CrpX;
            public double CrpY;
        }

        private class RangeLine
        {
            public int Source;
            public int Destination;
            public int Colour;
        }

        private readonly Dictionary<int, ChartObject> m_objects = new Dictionary<int, ChartObject>();
        private readonly Dictionary<int, RangeLine> m_rangeLines = new Dictionary<int, RangeLine>();

        public AxNavChartAX()
        {
            DoubleBuffered = true;
            RadarRange = 100;
            CentreObject = -1;
            ErrorEllipseScaleFactor = 1;
            // The program sets none of the text colours: white, so what is drawn shows on the black background.
            RadarTextColour = InfoTextTopLeftColour = InfoTextTopRightColour = InfoTextBottomLeftColour = InfoTextBottomRightColour = 0xFFFFFF;
        }

        public event _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler RightClickOnNonCentreObject;

        /// <summary>
        /// OcxState is only stored here and never read, whereas on an AxHost it carries the ActiveX
        /// control's persisted state and is applied to the control.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public int CentreObject { get; set; }
        public double RadarRange { get; set; }
        public double ErrorEllipseScaleFactor { get; set; }
        public bool ErrorEllipsesVisible { get; set; }
        public bool OffsetsVisible { get; set; }
        public bool UseSingleShapeColour { get; set; }
        public int RadarCompassBkgndColour { get; set; }
        public int RadarTextColour { get; set; }

        public int InfoTextTopLeftColour { get; set; }
        public string InfoTextTopLeftLabel { get; set; }
        public string InfoTextTopLeftValue { get; set; }
        public bool InfoTextTopLeftVisible { get; set; }
        public int InfoTextTopRightColour { get; set; }
        public string InfoTextTopRightLabel { get; set; }
        public string InfoTextTopRightValue { get; set; }
        public bool InfoTextTopRightVisible { get; set; }
        public int InfoTextBottomLeftColour { get; set; }
        public string InfoTextBottomLeftLabel { get; set; }
        public string InfoTextBottomLeftValue { get; set; }
        public bool InfoTextBottomLeftVisible { get; set; }
        public int InfoTextBottomRightColour { get; set; }
        public string InfoTextBottomRightLabel { get; set; }
        public string InfoTextBottomRightValue { get; set; }
        public bool InfoTextBottomRightVisible { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public bool AddObject(int nUID, int nParentUID, int nType, string sName, double dPositionX, double dPositionY)
        {
            if (m_objects.ContainsKey(nUID))
                return false;
            m_objects[nUID] = new ChartObject { Uid = nUID, ParentUid = nParentUID, Type = nType, Name = sName, X = dPositionX, Y = dPositionY };
            return true;
        }

        public bool RemoveObject(int nUID) { return m_objects.Remove(nUID); }

        public bool RemoveAllObjects()
        {
            m_objects.Clear();
            m_rangeLines.Clear();
            return true;
        }

        public bool AddRangeLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour)
        {
            m_rangeLines[nUID] = new RangeLine { Source = nObjectSourceUID, Destination = nObjectDestUID, Colour = nColour };
            return true;
        }

        public bool RemoveRangeLine(int nUID) { return m_rangeLines.Remove(nUID); }

        public bool SetObjectPosition(int nUID, double dPositionX, double dPositionY)
        {
            return With(nUID, o =>
            {
                o.X = dPositionX;
                o.Y = dPositionY;
                if (o.HistoryLength > 0)
                {
                    o.History.Add(new PointF((float)dPositionX, (float)dPositionY));
                    if (o.History.Count > o.HistoryLength)
                        o.History.RemoveRange(0, o.History.Count - o.HistoryLength);
                }
            });
        }

        public bool SetObjectName(int nUID, string sName) { return With(nUID, o => o.Name = sName); }
        public bool SetObjectHeading(int nUID, double dHeading) { return With(nUID, o => o.Heading = dHeading); }
        public bool SetObjectHeadingVisible(int nUID, bool bVisible) { return With(nUID, o => o.HeadingVisible = bVisible); }
        public bool SetObjectShape(int nUID, string szShapePathName) { return With(nUID, o => o.Shape = szShapePathName); }
        public bool SetObjectShapeVisible(int nUID, bool bVisible) { return With(nUID, o => o.ShapeVisible = bVisible); }
        public bool SetObjectCourseMadeGoodVisible(int nUID, bool bVisible) { return m_objects.ContainsKey(nUID); }
        public bool SetObjectSnailTrailFading(int nUID, bool bFade) { return m_objects.ContainsKey(nUID); }
        public bool SetObjectCRPtoCentre(int nUID, double dOffsetX, double dOffsetY) { return With(nUID, o => { o.CrpX = dOffsetX; o.CrpY = dOffsetY; }); }
        public bool SetObjectWatchCircleVisible(int nUID, bool bVisible) { return With(nUID, o => o.WatchCircleVisible = bVisible); }
        public bool SetObjectErrorEllipseVisible(int nUID, bool bVisible) { return With(nUID, o => o.EllipseVisible = bVisible); }

        public bool SetObjectPositionHistoryLength(int nUID, int nLength)
        {
            return With(nUID, o =>
            {
                o.HistoryLength = Math.Max(0, nLength);
                if (o.History.Count > o.HistoryLength)
                    o.History.RemoveRange(0, o.History.Count - o.HistoryLength);
            });
        }

        public bool SetObjectWatchCircleAttributes(int nUID, double dRadius, int nColour, int nLineStyle)
        {
            return With(nUID, o => { o.WatchRadius = dRadius; o.WatchColour = nColour; });
        }

        public bool SetObjectErrorEllipseAttributes(int nUID, double dTheta, double dMinor, double dMajor)
        {
            return With(nUID, o => { o.EllipseTheta = dTheta; o.EllipseMinor = dMinor; o.EllipseMajor = dMajor; });
        }

        public bool ResetSnailTrails()
        {
            foreach (ChartObject o in m_objects.Values)
                o.History.Clear();
            return true;
        }

        /// <summary>
        /// Sets the range so that every object fits around the centre object.
        /// </summary>
        public bool AutoScaleNow()
        {
            PointF centre = Centre();
            double range = 0;
            foreach (ChartObject o in m_objects.Values)
                range = Math.Max(range, Math.Max(Math.Abs(o.X - centre.X), Math.Abs(o.Y - centre.Y)));
            if (range > 0)
                RadarRange = range * 1.2;
            return true;
        }

        public void UpdateSecondarySurface()
        {
            Invalidate();
        }

        private bool With(int nUID, Action<ChartObject> change)
        {
            ChartObject o;
            if (!m_objects.TryGetValue(nUID, out o))
                return false;
            change(o);
            return true;
        }

        private PointF Centre()
        {
            ChartObject c;
            return m_objects.TryGetValue(CentreObject, out c) ? new PointF((float)c.X, (float)c.Y) : PointF.Empty;
        }

        private PointF ToScreen(double x, double y)
        {
            PointF centre = Centre();
            float scale = (float)(Math.Min(ClientSize.Width, ClientSize.Height) / 2.0 / (RadarRange > 0 ? RadarRange : 1));
            return new PointF(ClientSize.Width / 2f + (float)(x - centre.X) * scale, ClientSize.Height / 2f - (float)(y - centre.Y) * scale);
        }

        private static Color FromOle(int colour)
        {
            return Color.FromArgb(colour & 0xFF, (colour >> 8) & 0xFF, (colour >> 16) & 0xFF);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            foreach (ChartObject o in m_objects.Values)
            {
                PointF p = ToScreen(o.X, o.Y);
                if (o.Uid != CentreObject && Math.Abs(p.X - e.X) <= 6 && Math.Abs(p.Y - e.Y) <= 6)
                {
                    RightClickOnNonCentreObject?.Invoke(this, new _DNavChartAXEvents_RightClickOnNonCentreObjectEvent(e.X, e.Y, o.Uid));
                    return;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(FromOle(RadarCompassBkgndColour));
            Color text = FromOle(RadarTextColour);
            using (Pen ring = new Pen(Color.Gray))
            using (Brush textBrush = new SolidBrush(text))
            {
                float radius = Math.Min(ClientSize.Width, ClientSize.Height) / 2f;
                for (int i = 1; i <= 4; i++)
                {
                    float r = radius * i / 4;
                    g.DrawEllipse(ring, ClientSize.Width / 2f - r, ClientSize.Height / 2f - r, 2 * r, 2 * r);
                }
                g.DrawString(RadarRange.ToString("0.#") + " m", Font, textBrush, ClientSize.Width / 2f + 2, 2);

                foreach (RangeLine line in m_rangeLines.Values)
                {
                    ChartObject from, to;
                    if (m_objects.TryGetValue(line.Source, out from) && m_objects.TryGetValue(line.Destination, out to))
                        using (Pen pen = new Pen(FromOle(line.Colour)))
                            g.DrawLine(pen, ToScreen(from.X, from.Y), ToScreen(to.X, to.Y));
                }

                foreach (ChartObject o in m_objects.Values)
                {
                    for (int i = 1; i < o.History.Count; i++)
                        g.DrawLine(Pens.DarkGray, ToScreen(o.History[i - 1].X, o.History[i - 1].Y), ToScreen(o.History[i].X, o.History[i].Y));
                    PointF p = ToScreen(o.X, o.Y);
                    float scale = radius / (float)(RadarRange > 0 ? RadarRange : 1);
                    if (o.WatchCircleVisible && o.WatchRadius > 0)
                    {
                        float r = (float)o.WatchRadius * scale;
                        using (Pen pen = new Pen(FromOle(o.WatchColour)))
                            g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
                    }
                    if (ErrorEllipsesVisible && o.EllipseVisible && o.EllipseMajor > 0)
                    {
                        var state = g.Save();
                        g.TranslateTransform(p.X, p.Y);
                        g.RotateTransform((float)o.EllipseTheta);
                        float a = (float)(o.EllipseMajor * ErrorEllipseScaleFactor) * scale;
                        float b = (float)(o.EllipseMinor * ErrorEllipseScaleFactor) * scale;
                        g.DrawEllipse(Pens.Orange, -b, -a, 2 * b, 2 * a);
                        g.Restore(state);
                    }
                    if (o.ShapeVisible)
                        g.FillEllipse(textBrush, p.X - 3, p.Y - 3, 6, 6);
                    if (o.HeadingVisible)
                    {
                        double rad = o.Heading * Math.PI / 180;
                        g.DrawLine(Pens.Red, p, new PointF(p.X + (float)(15 * Math.Sin(rad)), p.Y - (float)(15 * Math.Cos(rad))));
                    }
                    g.DrawString(o.Name ?? "", Font, textBrush, p.X + 5, p.Y + 5);
                }

                DrawInfo(g, InfoTextTopLeftVisible, InfoTextTopLeftLabel, InfoTextTopLeftValue, InfoTextTopLeftColour, false, false);
                DrawInfo(g, InfoTextTopRightVisible, InfoTextTopRightLabel, InfoTextTopRightValue, InfoTextTopRightColour, true, false);
                DrawInfo(g, InfoTextBottomLeftVisible, InfoTextBottomLeftLabel, InfoTextBottomLeftValue, InfoTextBottomLeftColour, false, true);
                DrawInfo(g, InfoTextBottomRightVisible, InfoTextBottomRightLabel, InfoTextBottomRightValue, InfoTextBottomRightColour, true, true);
            }
        }

        private void DrawInfo(Graphics g, bool visible, string label, string value, int colour, bool right, bool bottom)
        {
            if (!visible)
                return;
            string s = (label ?? "") + Environment.NewLine + (value ?? "");
            SizeF size = g.MeasureString(s, Font);
            float x = right ? ClientSize.Width - size.Width - 2 : 2;
            float y = bottom ? ClientSize.Height - size.Height - 2 : 2;
            using (Brush brush = new SolidBrush(FromOle(colour)))
                g.DrawString(s, Font, brush, x, y);
        }
    }
}
