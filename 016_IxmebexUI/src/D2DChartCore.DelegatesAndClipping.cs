/*
 * Declares the chart control's event delegate signatures and a few geometry helpers: rotating a
 * point about the origin, finding a point list's bounding box, registering a finished polygon
 * region and adding a range-bearing line. Also provides a Liang–Barsky clipper that trims a
 * segment to an axis-aligned rectangle by narrowing its visible parameter range, starting at 0 to
 * 1, across four boundary tests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpDX;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        public delegate void ContextMenuDelegate(long uid, ObjectType type, Point2D modelMetres, System.Drawing.Point screenPoint);
        public delegate void ObjectCreatedDelegate(ObjectType type, Point2D modelMetres);
        public delegate void ObjectFinishedMoveDelegate(long uid, ObjectType type);
        public delegate void ObjectMovedDelegate(long uid, ObjectType type, Point2D modelMetres);
        public delegate void PinnedObjectChangedDelegate(long uid, ObjectType type);
        public delegate void UIInteractionCompleteDelegate(UIMode interactionCompleted);
        public delegate void ZoomChangeDelegate(System.Drawing.Point zoomPoint, float pixelsPerMetres);

        /// <summary>
        /// Applies the standard rotation matrix about the origin, counter-clockwise for positive
        /// angles in a Y-up frame; for example (1,0) at π/2 gives about (0,1).
        /// </summary>
        private Point2D RotatePoint(Point2D pt, double angleRadians)
        {
            return new Point2D(0, 0)
            {
                X = pt.X * Math.Cos(angleRadians) - pt.Y * Math.Sin(angleRadians),
                Y = pt.X * Math.Sin(angleRadians) + pt.Y * Math.Cos(angleRadians),
            };
        }

        /// <summary>
        /// Top takes the largest Y and bottom the smallest. An empty list leaves the sentinels, so
        /// left stays above right and bottom above top.
        /// </summary>
        private void CalculateExtents(List<Point2D> points, out double left, out double right, out double top, out double bottom)
        {
            left = double.MaxValue;
            right = double.MinValue;
            top = double.MinValue;
            bottom = double.MaxValue;
            foreach (Point2D pt in points)
            {
                if (pt.X < left) left = pt.X;
                if (pt.X > right) right = pt.X;
                if (pt.Y < bottom) bottom = pt.Y;
                if (pt.Y > top) top = pt.Y;
            }
        }

        public void CreatePolyRegion(long uid, List<Point2D> points)
        {
            // Each point is added with false, then both geometries are built, the second shifted
            // by the current global offset, before the region joins m_Regions and the working
            // field is cleared.
            m_CurrentRegion = new PolyRegion(m_D2DFactory);

            for (int i = 0; i < points.Count; ++i)
            {
                m_CurrentRegion.Add(points[i], false);
            }

            m_CurrentRegion.IsHit = false;

            m_CurrentRegion.CreateGeometry();
            m_CurrentRegion.CreateGeometryWithGlobalOffsetRemoved(m_GlobalOffsetMetres);

            m_Regions.Add(m_CurrentRegion);
            m_CurrentRegion = null;
        }

        public void AddRangeBearingLine(long from, ObjectType fromType, long to, ObjectType toType)
        {
            // The line starts with its target at the origin, and RefreshAll redraws the chart to
            // show it.
            Point2D tgt = new Point2D(0, 0);
            RangeBearingLine rbl = new RangeBearingLine(from, fromType, to, toType, tgt);
            m_RangeBearingLines.Add(rbl);
            RefreshAll();
        }

        private delegate void RenderHandler();
    }

    internal sealed class LiangBarskyClipping
    {
        private Vector2 m_clipTopLeft;
        private Vector2 m_clipBottomRight;
        /// <summary>
        /// Entry and exit parameters of the current segment, reset at every ClipLine call and
        /// narrowed by each PqClip test.
        /// </summary>
        private float m_Minimum;
        private float m_Maximum;

        public LiangBarskyClipping(Vector2 topLeft, Vector2 bottomRight)
        {
            m_clipTopLeft = topLeft;
            m_clipBottomRight = bottomRight;
        }

        /// <summary>
        /// Returns false if the segment lies wholly outside; otherwise end is moved before start,
        /// because both updates use the original start. Example: (0,0)–(10,0) clipped to x from 2
        /// to 5 (with y 0 in range) gives minimum 0.2 and maximum 0.5, so the result is
        /// (2,0)–(5,0).
        /// </summary>
        public bool ClipLine(ref Vector2 start, ref Vector2 end)
        {
            Vector2 delta = end - start;
            m_Minimum = 0;
            m_Maximum = 1;
            if (PqClip(-delta.X, start.X - m_clipTopLeft.X) &&
                PqClip(delta.X, m_clipBottomRight.X - start.X) &&
                PqClip(-delta.Y, start.Y - m_clipTopLeft.Y) &&
                PqClip(delta.Y, m_clipBottomRight.Y - start.Y))
            {
                if (m_Maximum < 1.0f)
                {
                    end.X = start.X + m_Maximum * delta.X;
                    end.Y = start.Y + m_Maximum * delta.Y;
                }

                if (m_Minimum > 0)
                {
                    start.X = start.X + m_Minimum * delta.X;
                    start.Y = start.Y + m_Minimum * delta.Y;
                }
                return true;
            }
            return false;
        }

        private bool PqClip(float directedProjection, float directedDistance)
        {
            // A projection under 0.001 counts as parallel to this boundary, so only the side test
            // decides.
            if (Math.Abs(directedProjection) < 0.001)
            {
                if (directedDistance < 0.0) return false;
            }
            else
            {
                float temp = directedDistance / directedProjection;
                // A negative projection means the segment enters here, which raises the minimum; a
                // positive one means it leaves, which lowers the maximum. Crossing the other bound
                // empties the range and rejects the segment.
                if (directedProjection < 0.0)
                {
                    if (temp > m_Maximum) return false;
                    if (temp > m_Minimum) m_Minimum = temp;
                }
                else
                {
                    if (temp < m_Minimum) return false;
                    if (temp < m_Maximum) m_Maximum = temp;
                }
            }
            return true;
        }
    }
}
