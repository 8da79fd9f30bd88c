/*
 * Models a user-drawn polygon as an ordered list of points, where the most recent dragged point
 * follows the pointer until the drag ends. Once three or more points exist, CreateGeometry builds
 * a closed, filled Direct2D path. CreateGeometryWithGlobalOffsetRemoved then derives a translated
 * copy for drawing relative to a global origin. Both geometries are owned by the region and
 * disposed together by RemoveGeometries, so the translated copy must be rebuilt after every
 * CreateGeometry. Hit testing uses a winding-angle sum. XML save stores the name and indexed
 * points, and load rebuilds the geometry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helpers;
using SharpDX;
using ColTable = System.Collections.Generic.SortedDictionary<long, Ixmebex.UI.ChartObject>;

namespace Ixmebex.UI
{
    /// <summary>
    /// Pairs a polygon vertex with a flag marking whether it is still being dragged.
    /// </summary>
    public class PolyPoint
    {
        public PolyPoint()
        {
            Point = new Point2D(0, 0);
            IsBeingDragged = false;
        }
        public PolyPoint(Point2D pt, bool bDragged)
        {
            Point = pt;
            IsBeingDragged = bDragged;
        }

        public Point2D Point { get; set; }
        public bool IsBeingDragged { get; set; }
    };

    public class PolyRegion
    {
        public SharpDX.Direct2D1.Geometry GeometryWithGlobalOffsetRemoved
        {
            get { return m_GeometryWithGlobalOffsetRemoved; }
        }

        public List<PolyPoint> Region
        {
            get { return m_Region;}
        }

        public bool IsHit { get; set; }

        public bool IsClosed { get; set; }

        public string Name {
            get; set;
        }

        /// <summary>
        /// Path built from the raw point coordinates. It is replaced, and the old one disposed, by
        /// each successful CreateGeometry.
        /// </summary>
        private SharpDX.Direct2D1.Geometry m_Geometry = null;
        /// <summary>
        /// Translated wrapper around m_Geometry. It is disposed along with it, so it is stale after
        /// CreateGeometry until recreated.
        /// </summary>
        private SharpDX.Direct2D1.Geometry m_GeometryWithGlobalOffsetRemoved = null;
        private readonly SharpDX.Direct2D1.Factory m_D2DFactory;
        readonly List<PolyPoint> m_Region = new List<PolyPoint>();
        public PolyRegion(SharpDX.Direct2D1.Factory d2DFactory)
        {
            m_D2DFactory = d2DFactory;
            IsHit = false;
            IsClosed = false;
        }

        public void Add(Point2D pt, bool bIsBeingDragged)
        {
            Region.Add(new PolyPoint(pt, bIsBeingDragged));
        }

        /// <summary>
        /// Scans from the end so that only the newest dragged point moves. Passing false ends its
        /// drag. If no point is being dragged, nothing changes.
        /// </summary>
        public void UpdateLastDragPoint(Point2D pt, bool bIsBeingDragged)
        {
            for (int i = m_Region.Count-1; i >= 0; i--)
            {
                PolyPoint p = m_Region[i];

                if (p.IsBeingDragged)
                {
                    p.Point = pt;
                    p.IsBeingDragged = bIsBeingDragged;
                    break;
                }
            }
        }

        public void CreateGeometry()
        {
            // With no factory or fewer than three points, the existing geometry and IsClosed are
            // left as they were.
            if (m_D2DFactory != null && Region.Count >= 3)
            {
                try
                {
                    Vector2 v = new Vector2((float)Region[0].Point.X, (float)Region[0].Point.Y);

                    // The first point opens the figure and the rest go to AddLines. The Closed end
                    // adds the edge back to the start, so four points give three explicit lines
                    // plus the closing edge.
                    var points = new SharpDX.Mathematics.Interop.RawVector2[Region.Count - 1];
                    for (int i = 1; i < Region.Count; i++)
                    {
                        points[i - 1] = new Vector2((float)Region[i].Point.X, (float)Region[i].Point.Y);
                    }
                    SharpDX.Direct2D1.PathGeometry pathGeometry = new SharpDX.Direct2D1.PathGeometry(m_D2DFactory);
                    using (SharpDX.Direct2D1.GeometrySink sink = pathGeometry.Open())
                    {
                        sink.BeginFigure(v, SharpDX.Direct2D1.FigureBegin.Filled);
                        sink.AddLines(points);
                        sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);

                        sink.Close();
                    }

                    // Old geometries are disposed only after the new path is complete, so a
                    // failure keeps the previous shape. This also drops the offset copy.
                    RemoveGeometries();

                    m_Geometry = pathGeometry;
                    IsClosed = true;
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        public void CreateGeometryWithGlobalOffsetRemoved(Point2D globalOffsetMetres)
        {
            try
            {
                if (m_D2DFactory != null)
                {
                    if (m_Geometry != null)
                    {
                        if (null != m_GeometryWithGlobalOffsetRemoved)
                        {
                            m_GeometryWithGlobalOffsetRemoved.Dispose();
                            m_GeometryWithGlobalOffsetRemoved = null;
                        }

                        // The negated offset shifts points toward the origin; for example, (1005,
                        // 2010) with an offset of (1000, 2000) is drawn at (5, 10). Nothing is
                        // built until m_Geometry exists.
                        Matrix3x2 translate = Matrix3x2.Translation((float)-globalOffsetMetres.X, (float)-globalOffsetMetres.Y);

                        SharpDX.Direct2D1.TransformedGeometry Geometry2 = new SharpDX.Direct2D1.TransformedGeometry(m_D2DFactory, m_Geometry, translate);

                        m_GeometryWithGlobalOffsetRemoved = Geometry2;
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void RemoveGeometries()
        {
            if (m_Geometry != null)
            {
                m_Geometry.Dispose();
                m_Geometry = null;
            }

            if (m_GeometryWithGlobalOffsetRemoved != null)
            {
                m_GeometryWithGlobalOffsetRemoved.Dispose();
                m_GeometryWithGlobalOffsetRemoved = null;
            }
        }

        /// <summary>
        /// Only widens the caller's bounds, so callers must seed min and max beforehand, for
        /// example with extreme values. An empty region leaves them unchanged.
        /// </summary>
        public void CalculateMinMaxExtent(ref Point2D min, ref Point2D max)
        {
            foreach (PolyPoint p in m_Region)
            {
                if (p.Point.X < min.X)
                    min.X = p.Point.X;
                if (p.Point.Y < min.Y)
                    min.Y = p.Point.Y;
                if (p.Point.X > max.X)
                    max.X = p.Point.X;
                if (p.Point.Y > max.Y)
                    max.Y = p.Point.Y;
            }
        }

        /// <summary>
        /// Sums the signed angle each edge subtends at the test point, with (i + 1) % n closing the
        /// last edge. A point inside totals about ±2π and one outside about 0, so π splits the two.
        /// For example, a square around the point gives four π/2 angles, totalling 2π, so the
        /// result is true. Fewer than three points are never inside.
        /// </summary>
        public bool InsidePolygon(Point2D testPointMetres) 
        {
            double min = 0.0;
            int n = Region.Count;

            if (n <= 2)
                return false;

            for (int i = 0; i < n; i++)
            {
                Point2D p1 = Region[i].Point;
                Point2D p2 = Region[(i + 1) % n].Point;
                double a, b, c, d;

                a = p1.X - testPointMetres.X;
                b = p1.Y - testPointMetres.Y;
                c = p2.X - testPointMetres.X;
                d = p2.Y - testPointMetres.Y;

                min += Angle2D(a, b, c, d);
            }
            if (System.Math.Abs(min) < System.Math.PI)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Wraps the angle difference into the range −π to π. For example, 170° to −170° gives
        /// −340°, which wraps to +20°.
        /// </summary>
        private double Angle2D(double x1, double y1, double x2, double y2)
        {
            double theta1 = System.Math.Atan2(y1, x1);
            double theta2 = System.Math.Atan2(y2, x2);
            double dtheta = theta2 - theta1;

            while (dtheta > System.Math.PI)
                dtheta -= 2.0 * System.Math.PI;

            while (dtheta < -System.Math.PI)
                dtheta += 2.0 * System.Math.PI;

            return dtheta;
        }
        /// <summary>
        /// Writes the name and one point per vertex, keyed "0", "1" and so on; drag flags are not
        /// stored. The child is appended only if every save succeeds.
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement e, string sName)
        {
            XmlElement child = doc.CreateElement(sName);
            try
            {
                //--------------
                XMLHelper.SaveAttribute(ref doc, ref child, "Name", Name);

                int i = 0;
                foreach (PolyPoint p in Region)
                {
                    XMLHelper.SavePoint2D(ref doc, ref child, i.ToString(), p.Point);
                    i++;
                }

                e.AppendChild(child);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Replaces all points and geometries. Each child element is read back with the index name
        /// SaveXML used, defaulting to (0, 0). IsClosed is set true even when fewer than three
        /// points leave CreateGeometry with nothing to build.
        /// </summary>
        public void LoadXML(XmlElement child, bool logEventIfNotPresent)
        {
            try
            {
                if (null != child)
                {
                    RemoveGeometries();
                    m_Region.Clear();
                    //--------------

                    Name = XMLHelper.LoadAttribute(child, "Name", "", logEventIfNotPresent);
                    int i = 0;
                    foreach (XmlElement element in child.ChildNodes)
                    {
                        PolyPoint p = new PolyPoint();
                        p.Point = XMLHelper.LoadPoint2D(element, i.ToString(), new Point2D(0, 0), logEventIfNotPresent);
                        p.IsBeingDragged = false;
                        m_Region.Add(p);
                        i++;
                    }

                    IsClosed = true;
                    CreateGeometry();
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
    };
}
