/*
 * Builds Direct2D path geometries for chart symbols and computes the 3x2 matrices that turn the
 * chart by its heading and keep a pinned object on screen. There are three fixed outlines from
 * hard-coded vertex lists, triangles, an open four-point polyline, a cubic Bezier and the
 * north-arrow pieces. Every geometry builder follows the same order: create a PathGeometry on
 * m_D2DFactory, open its sink, begin a filled figure, add segments, end the figure, then close the
 * sink. A failure is logged and whatever has been assigned so far is returned, so callers can get
 * null. The matrix methods read ChartOrientation, GetChartHeading, GetPinnedChartObject,
 * m_bAllowPanning, m_PanPositionPixels and m_CentrePositionPixels, and compose in SharpDX
 * row-vector order, where the leftmost matrix is applied first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharpDXHelper;
using SDXC = SharpDX.Direct2D1;
using SDXM = SharpDX.Mathematics.Interop;
using SDX = global::SharpDX;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore
    {
        /// <summary>
        /// Produces one closed, filled figure in local units centred on the origin, with every
        /// coordinate within 8.2 of it. From (5.8,5.8) it runs down an outer arc near radius 8.2
        /// and turns in along the diagonal to within 0.1 of the origin. It then follows an inner
        /// arc near radius 7.2, passes the centre again on the other diagonal, and finishes the
        /// outer arc back towards the start.
        /// </summary>
        private SDXC.Geometry CreateCalibrating_135_BeaconGeometry()
        {
            // Stays null unless construction gets as far as the PathGeometry, which is what the
            // caller receives after a logged failure.
            SDXC.PathGeometry Pathgeometry = null;
            try
            {
                // The start point is not repeated at the end of the vertex list; the closed figure
                // end supplies the final segment back to it from (5, 6.5).
                SDXM.RawVector2 point = new SDX.Vector2(5.8f, 5.8f);
                List<SDXM.RawVector2> vertices = new List<SDXM.RawVector2>()
                {
                    new SDXM.RawVector2(6.4f, 5.2f),
                    new SDXM.RawVector2(6.9f, 4.6f),
                    new SDXM.RawVector2(7.3f, 3.9f),
                    new SDXM.RawVector2(7.6f, 3.3f),
                    new SDXM.RawVector2(7.9f, 2.5f),
                    new SDXM.RawVector2(8.1f, 1.7f),
                    new SDXM.RawVector2(8.2f, 0.8f),
                    new SDXM.RawVector2(8.2f, -0.1f),
                    new SDXM.RawVector2(8.2f, -0.9f),
                    new SDXM.RawVector2(8f, -1.9f),
                    new SDXM.RawVector2(7.7f, -3f),
                    new SDXM.RawVector2(7.3f, -3.9f),
                    new SDXM.RawVector2(6.7f, -4.8f),
                    new SDXM.RawVector2(6.1f, -5.6f),
                    new SDXM.RawVector2(5.8f, -5.8f),
                    new SDXM.RawVector2(5.1f, -5.1f),
                    new SDXM.RawVector2(0.1f, -0.1f),
                    new SDXM.RawVector2(0.1f, 0.1f),
                    new SDXM.RawVector2(5.1f, 5.1f),
                    new SDXM.RawVector2(4.6f, 5.6f),
                    new SDXM.RawVector2(4f, 6f),
                    new SDXM.RawVector2(3.2f, 6.5f),
                    new SDXM.RawVector2(2.3f, 6.8f),
                    new SDXM.RawVector2(1.3f, 7.1f),
                    new SDXM.RawVector2(0.1f, 7.2f),
                    new SDXM.RawVector2(-0.8f, 7.2f),
                    new SDXM.RawVector2(-1.9f, 6.9f),
                    new SDXM.RawVector2(-3f, 6.6f),
                    new SDXM.RawVector2(-3.8f, 6.1f),
                    new SDXM.RawVector2(-4.5f, 5.6f),
                    new SDXM.RawVector2(-5.1f, 5.1f),
                    new SDXM.RawVector2(-0.1f, 0.1f),
                    new SDXM.RawVector2(-0.1f, -0.1f),
                    new SDXM.RawVector2(-5.1f, -5.1f),
                    new SDXM.RawVector2(-4.5f, -5.7f),
                    new SDXM.RawVector2(-3.6f, -6.3f),
                    new SDXM.RawVector2(-2.7f, -6.7f),
                    new SDXM.RawVector2(-1.5f, -7f),
                    new SDXM.RawVector2(-0.4f, -7.2f),
                    new SDXM.RawVector2(0.4f, -7.2f),
                    new SDXM.RawVector2(1.4f, -7.1f),
                    new SDXM.RawVector2(2.3f, -6.8f),
                    new SDXM.RawVector2(3.2f, -6.5f),
                    new SDXM.RawVector2(3.9f, -6f),
                    new SDXM.RawVector2(4.5f, -5.6f),
                    new SDXM.RawVector2(5.1f, -5.1f),
                    new SDXM.RawVector2(5.8f, -5.8f),
                    new SDXM.RawVector2(4.8f, -6.7f),
                    new SDXM.RawVector2(4f, -7.2f),
                    new SDXM.RawVector2(3.1f, -7.7f),
                    new SDXM.RawVector2(2.1f, -8f),
                    new SDXM.RawVector2(1f, -8.2f),
                    new SDXM.RawVector2(0f, -8.2f),
                    new SDXM.RawVector2(-1.2f, -8.2f),
                    new SDXM.RawVector2(-2.1f, -8f),
                    new SDXM.RawVector2(-3.3f, -7.6f),
                    new SDXM.RawVector2(-4.3f, -7.1f),
                    new SDXM.RawVector2(-5.1f, -6.5f),
                    new SDXM.RawVector2(-5.7f, -6f),
                    new SDXM.RawVector2(-6.4f, -5.2f),
                    new SDXM.RawVector2(-7.2f, -4.1f),
                    new SDXM.RawVector2(-7.6f, -3.1f),
                    new SDXM.RawVector2(-8f, -2.1f),
                    new SDXM.RawVector2(-8.2f, -1.2f),
                    new SDXM.RawVector2(-8.2f, -0.4f),
                    new SDXM.RawVector2(-8.2f, 0.5f),
                    new SDXM.RawVector2(-8.1f, 1.5f),
                    new SDXM.RawVector2(-7.9f, 2.3f),
                    new SDXM.RawVector2(-7.7f, 3.1f),
                    new SDXM.RawVector2(-7.3f, 3.8f),
                    new SDXM.RawVector2(-6.9f, 4.5f),
                    new SDXM.RawVector2(-6.4f, 5.2f),
                    new SDXM.RawVector2(-5.8f, 5.8f),
                    new SDXM.RawVector2(-5.1f, 6.5f),
                    new SDXM.RawVector2(-4.3f, 7.1f),
                    new SDXM.RawVector2(-3.5f, 7.5f),
                    new SDXM.RawVector2(-2.6f, 7.8f),
                    new SDXM.RawVector2(-1.7f, 8.1f),
                    new SDXM.RawVector2(-0.9f, 8.2f),
                    new SDXM.RawVector2(-0.1f, 8.2f),
                    new SDXM.RawVector2(0.7f, 8.2f),
                    new SDXM.RawVector2(1.4f, 8.1f),
                    new SDXM.RawVector2(2.4f, 7.9f),
                    new SDXM.RawVector2(3.1f, 7.6f),
                    new SDXM.RawVector2(3.9f, 7.3f),
                    new SDXM.RawVector2(4.4f, 7f),
                    new SDXM.RawVector2(5f, 6.5f)
                };

                // The geometry belongs to m_D2DFactory's device-independent resources; nothing
                // here keeps a reference, so the caller holds it and is responsible for disposing
                // it.
                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                // The sink must be closed before the geometry can be used; the using block
                // disposes the sink object after Close has run.
                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    // AddLines takes an array, so the list is copied; each vertex becomes a
                    // straight segment from the previous point.
                    sink.AddLines(vertices.ToArray());
                    // Closed appends the segment from the last vertex back to the start point, so
                    // the outline has no gap.
                    sink.EndFigure(SDXC.FigureEnd.Closed);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                // Any Direct2D or SharpDX exception ends up here; the method still returns, with
                // null if the PathGeometry was never created.
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }
        /// <summary>
        /// Builds another closed, filled figure within 8.3 of the origin. It starts at (-8.3,0),
        /// goes round the upper-left outer arc to (0,8.3) and runs down the y-axis and back along
        /// the x-axis to within 0.2 of the origin. It then alternates inner arcs near radius 7.2
        /// with axis runs before completing the outer arc, so the outline is cut into
        /// quarter-circle pieces by both axes.
        /// </summary>
        private SDXC.Geometry CreateReferenceBeaconGeometry()
        {
            SDXC.PathGeometry Pathgeometry = null;
            try
            {
                // The first listed vertex equals this start point, so the first AddLines segment
                // has zero length.
                SDXM.RawVector2 point = new SDX.Vector2(-8.3f, 0f);
                List<SDXM.RawVector2> vertices = new List<SDXM.RawVector2>()
                {
                    new SDXM.RawVector2(-8.3f, 0f),
                    new SDXM.RawVector2(-8.2f, 0.8f),
                    new SDXM.RawVector2(-8.1f, 1.6f),
                    new SDXM.RawVector2(-7.9f, 2.4f),
                    new SDXM.RawVector2(-7.7f, 3f),
                    new SDXM.RawVector2(-7.3f, 3.8f),
                    new SDXM.RawVector2(-6.9f, 4.5f),
                    new SDXM.RawVector2(-6.4f, 5.2f),
                    new SDXM.RawVector2(-5.7f, 5.9f),
                    new SDXM.RawVector2(-5.2f, 6.4f),
                    new SDXM.RawVector2(-4.3f, 7f),
                    new SDXM.RawVector2(-3.4f, 7.5f),
                    new SDXM.RawVector2(-2.4f, 7.9f),
                    new SDXM.RawVector2(-1.4f, 8.1f),
                    new SDXM.RawVector2(-0.3f, 8.3f),
                    new SDXM.RawVector2(0f, 8.3f),
                    new SDXM.RawVector2(0f, 7.2f),
                    new SDXM.RawVector2(0f, 0.2f),
                    new SDXM.RawVector2(-0.1f, 0f),
                    new SDXM.RawVector2(-7.2f, 0f),
                    new SDXM.RawVector2(-7.2f, -0.7f),
                    new SDXM.RawVector2(-7.1f, -1.5f),
                    new SDXM.RawVector2(-6.8f, -2.3f),
                    new SDXM.RawVector2(-6.4f, -3.2f),
                    new SDXM.RawVector2(-5.9f, -4.1f),
                    new SDXM.RawVector2(-5.2f, -5f),
                    new SDXM.RawVector2(-4.5f, -5.6f),
                    new SDXM.RawVector2(-3.5f, -6.3f),
                    new SDXM.RawVector2(-2.6f, -6.7f),
                    new SDXM.RawVector2(-1.7f, -7f),
                    new SDXM.RawVector2(-0.7f, -7.2f),
                    new SDXM.RawVector2(0f, -7.2f),
                    new SDXM.RawVector2(0f, -0.2f),
                    new SDXM.RawVector2(0.1f, 0f),
                    new SDXM.RawVector2(7.2f, 0f),
                    new SDXM.RawVector2(7.2f, 0.9f),
                    new SDXM.RawVector2(6.9f, 1.9f),
                    new SDXM.RawVector2(6.6f, 2.8f),
                    new SDXM.RawVector2(6f, 3.9f),
                    new SDXM.RawVector2(5.4f, 4.8f),
                    new SDXM.RawVector2(4.8f, 5.4f),
                    new SDXM.RawVector2(4f, 6f),
                    new SDXM.RawVector2(3.2f, 6.5f),
                    new SDXM.RawVector2(2.3f, 6.8f),
                    new SDXM.RawVector2(1.5f, 7.1f),
                    new SDXM.RawVector2(0.7f, 7.2f),
                    new SDXM.RawVector2(0f, 7.2f),
                    new SDXM.RawVector2(0f, 8.3f),
                    new SDXM.RawVector2(1.3f, 8.1f),
                    new SDXM.RawVector2(2.3f, 7.9f),
                    new SDXM.RawVector2(3.2f, 7.6f),
                    new SDXM.RawVector2(4.2f, 7.1f),
                    new SDXM.RawVector2(5f, 6.5f),
                    new SDXM.RawVector2(5.8f, 5.9f),
                    new SDXM.RawVector2(6.6f, 5f),
                    new SDXM.RawVector2(7.1f, 4.1f),
                    new SDXM.RawVector2(7.7f, 3.1f),
                    new SDXM.RawVector2(8f, 2f),
                    new SDXM.RawVector2(8.2f, 1f),
                    new SDXM.RawVector2(8.3f, 0.2f),
                    new SDXM.RawVector2(8.2f, -0.9f),
                    new SDXM.RawVector2(7.9f, -2.2f),
                    new SDXM.RawVector2(7.6f, -3.2f),
                    new SDXM.RawVector2(7.1f, -4.1f),
                    new SDXM.RawVector2(6.6f, -4.9f),
                    new SDXM.RawVector2(6.1f, -5.5f),
                    new SDXM.RawVector2(5.4f, -6.2f),
                    new SDXM.RawVector2(4.7f, -6.8f),
                    new SDXM.RawVector2(3.9f, -7.2f),
                    new SDXM.RawVector2(3.2f, -7.6f),
                    new SDXM.RawVector2(2.4f, -7.9f),
                    new SDXM.RawVector2(1.7f, -8.1f),
                    new SDXM.RawVector2(0.9f, -8.2f),
                    new SDXM.RawVector2(0f, -8.3f),
                    new SDXM.RawVector2(-1f, -8.2f),
                    new SDXM.RawVector2(-2f, -8f),
                    new SDXM.RawVector2(-2.8f, -7.8f),
                    new SDXM.RawVector2(-3.7f, -7.4f),
                    new SDXM.RawVector2(-4.5f, -6.9f),
                    new SDXM.RawVector2(-5.1f, -6.5f),
                    new SDXM.RawVector2(-5.7f, -5.9f),
                    new SDXM.RawVector2(-6.3f, -5.3f),
                    new SDXM.RawVector2(-6.8f, -4.7f),
                    new SDXM.RawVector2(-7.3f, -3.9f),
                    new SDXM.RawVector2(-7.6f, -3.2f),
                    new SDXM.RawVector2(-7.9f, -2.4f),
                    new SDXM.RawVector2(-8.1f, -1.8f),
                    new SDXM.RawVector2(-8.2f, -1.1f),

                };

                // Same factory and ownership rules as the other builders: the caller receives and
                // disposes the geometry.
                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    // Filled figure begin means the enclosed regions are painted when the geometry
                    // is filled; the closing segment runs from (-8.2,-1.1) back to (-8.3,0).
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    sink.AddLines(vertices.ToArray());
                    sink.EndFigure(SDXC.FigureEnd.Closed);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                // Logs and falls through, returning null if the failure happened before the
                // PathGeometry existed.
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }
        /// <summary>
        /// Traces a plus sign with an arrowhead on each arm, symmetric in all four directions. Each
        /// arm is 3 units wide (±1.5) and reaches 8 units out, where a triangular head 9 units wide
        /// (±4.5) comes to a tip 14 units from the origin. The start (1.5,1.5) plus 23 listed
        /// vertices give the 24 corners, and the closed end adds the segment from (1.5,8) back to
        /// the start.
        /// </summary>
        private SDXC.Geometry CreateMobileBeaconGeometry()
        {
            SDXC.PathGeometry Pathgeometry = null;
            try
            {
                SDXM.RawVector2 point = new SDX.Vector2(1.5f, 1.5f);
                List<SDXM.RawVector2> vertices = new List<SDXM.RawVector2>()
                {
                    new SDXM.RawVector2(8f, 1.5f),
                    new SDXM.RawVector2(8f, 4.5f),
                    new SDXM.RawVector2(14f, 0f),
                    new SDXM.RawVector2(8f, -4.5f),
                    new SDXM.RawVector2(8f, -1.5f),
                    new SDXM.RawVector2(1.5f, -1.5f),
                    new SDXM.RawVector2(1.5f, -8f),
                    new SDXM.RawVector2(4.5f, -8f),
                    new SDXM.RawVector2(0f, -14f),
                    new SDXM.RawVector2(-4.5f, -8f),
                    new SDXM.RawVector2(-1.5f, -8f),
                    new SDXM.RawVector2(-1.5f, -1.5f),
                    new SDXM.RawVector2(-8f, -1.5f),
                    new SDXM.RawVector2(-8f, -4.5f),
                    new SDXM.RawVector2(-14f, 0f),
                    new SDXM.RawVector2(-8f, 4.5f),
                    new SDXM.RawVector2(-8f, 1.5f),
                    new SDXM.RawVector2(-1.5f, 1.5f),
                    new SDXM.RawVector2(-1.5f, 8f),
                    new SDXM.RawVector2(-4.5f, 8f),
                    new SDXM.RawVector2(0f, 14f),
                    new SDXM.RawVector2(4.5f, 8f),
                    new SDXM.RawVector2(1.5f, 8f)
                    
                };

                // Created only after the vertex list is built, so a failure while building the
                // list leaves the result null.
                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    sink.AddLines(vertices.ToArray());
                    sink.EndFigure(SDXC.FigureEnd.Closed);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown; callers must allow for a null geometry.
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }
        /// <summary>
        /// Makes a closed, filled triangle with corners p1, p2 and p3 in that order; only two
        /// segments are added explicitly and the third, p3 back to p1, comes from the closed figure
        /// end.
        /// </summary>
        private SDXC.Geometry CreateTriangleGeometry(SDX.Vector2 p1, SDX.Vector2 p2, SDX.Vector2 p3)
        {
            SDXC.PathGeometry Pathgeometry = null;

            try
            {
                // SharpDX Vector2 converts implicitly to RawVector2, which is the type the sink
                // methods take.
                SDXM.RawVector2 point = p1;
                SDXM.RawVector2[] vertices = new SDXM.RawVector2[] { p2, p3 };

                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    sink.AddLines(vertices);
                    // Without Closed the triangle would be stroked as two sides only.
                    sink.EndFigure(SDXC.FigureEnd.Closed);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                // On failure the triangle may be null; CreateNorthSymbolGeometryOutline passes
                // what it gets straight into a geometry group.
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }
        /// <summary>
        /// Makes a three-segment path pt1→pt2→pt3→pt4. The figure is ended Open, so a stroke shows
        /// no fourth side from pt4 back to pt1.
        /// </summary>
        private SDXC.Geometry Create4PointPolyline(SDX.Vector2 pt1, SDX.Vector2 pt2, SDX.Vector2 pt3, SDX.Vector2 pt4)
        {
            SDXC.PathGeometry Pathgeometry = null;
            try
            {
                SDXM.RawVector2 point = pt1;
                SDXM.RawVector2[] vertices = new SDXM.RawVector2[] { pt2, pt3, pt4 };

                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    sink.AddLines(vertices);
                    // Open is what separates this from the closed triangle and beacon outlines.
                    sink.EndFigure(SDXC.FigureEnd.Open);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }
        /// <summary>
        /// Makes a single cubic Bezier curve starting at pt1; the segment itself is built by
        /// SharpDXHelpers.NewBezierSegment from pt2, pt3 and pt4 in that order.
        /// </summary>
        private SDXC.Geometry CreateBezierSegment(SDX.Vector2 pt1, SDX.Vector2 pt2, SDX.Vector2 pt3, SDX.Vector2 pt4)
        {
            SDXC.PathGeometry Pathgeometry = null;
            try
            {
                SDXM.RawVector2 point = pt1;

                Pathgeometry = new SDXC.PathGeometry(m_D2DFactory);

                using (SDXC.GeometrySink sink = Pathgeometry.Open())
                {
                    sink.BeginFigure(point, SDXC.FigureBegin.Filled);
                    SDXC.BezierSegment bezierSegment = SharpDXHelpers.NewBezierSegment(pt2, pt3, pt4);
                    sink.AddBezier(bezierSegment);
                    // Left open so a stroke draws only the curve, with no chord joining its ends.
                    sink.EndFigure(SDXC.FigureEnd.Open);
                    sink.Close();
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return Pathgeometry;
        }

        /// <summary>
        /// Builds the north arrow outline from two triangles that share the tip (0,250) and the
        /// notch point (0,90). Their outer corners sit at (-80,20) and (80,20), so together they
        /// form an arrowhead split down the y-axis.
        /// </summary>
        private SDXC.Geometry CreateNorthSymbolGeometryOutline()
        {
            SDXC.Geometry geometry = null;

            try
            {
                SDXC.Geometry Up = CreateTriangleGeometry(new SDX.Vector2(0.0f, 250f),
                        new SDX.Vector2(-80.0f, 20f),
                        new SDX.Vector2(0f, 90f));

                SDXC.Geometry Down = CreateTriangleGeometry(new SDX.Vector2(0.0f, 250f),
                        new SDX.Vector2(80.0f, 20f),
                        new SDX.Vector2(0f, 90f));

                // The group is filled with the winding rule across both triangles, and Direct2D
                // keeps its own references to the child geometries.
                geometry = new SDXC.GeometryGroup(m_D2DFactory, SDXC.FillMode.Winding, new[] { Up, Down });

                // Releasing these wrappers drops only this method's references; the group returned
                // to the caller still uses the triangles.
                Up.Dispose();
                Down.Dispose();
            }
            catch (Exception ex)
            {
                // If the group could not be built the result stays null, even if the triangles
                // were created.
                WindowsEvent.Log(ex);
            }

            return geometry;
        }

        /// <summary>
        /// Open zig-zag for the north letter: two vertical strokes 50 units apart joined by a
        /// diagonal. The vertical ends reach ±38 while the diagonal's corners sit at ±35, so the
        /// stroke ends stand slightly beyond the diagonal.
        /// </summary>
        private SDXC.Geometry CreateNorthNGeometryOutline()
        {
            return Create4PointPolyline(new SDX.Vector2(-25f, -38f),
                new SDX.Vector2(-25f, 35f),
                new SDX.Vector2(25f, -35f),
                new SDX.Vector2(25f, 38f));
        }

        /// <summary>
        /// Same vertices as the right-hand triangle of the outline, so filling this paints one half
        /// of the arrowhead and the outline's left half stays unfilled.
        /// </summary>
        private SDXC.Geometry CreateNorthSymbolGeometryFill()
        {
            return CreateTriangleGeometry(new SDX.Vector2(0.0f, 250f),
                new SDX.Vector2(80.0f, 20f),
                new SDX.Vector2(0f, 90f));
        }
        /// <summary>
        /// Returns the rotation that turns chart content for the current heading. BowUp uses 360 −
        /// heading, so heading 90 gives 270°. SternUp adds 180, so heading 90 gives 450°, which
        /// equals 90°. Any other orientation value leaves the identity.
        /// </summary>
        private SDX.Matrix3x2 CalculateChartPositiveRotationMatrix()
        {
            SDX.Matrix3x2 matrix = SDX.Matrix3x2.Identity;
            try
            {
                // The heading is cast to float before the subtraction, so precision is float from
                // here on.
                if (ChartOrientation == ChartOrientation.BowUp)
                {
                    matrix = Matrix3x2RotationDegrees(360f - (float)GetChartHeading());
                }
                else if (ChartOrientation == ChartOrientation.SternUp)
                {
                    matrix = Matrix3x2RotationDegrees(180f + (360f - (float)GetChartHeading()));
                }
            }
            catch (Exception e)
            {

                // A failure while reading the heading or orientation leaves the identity, which
                // draws the chart unrotated rather than aborting.
                WindowsEvent.Log(e);
            }
            return matrix;
        }
        /// <summary>
        /// Returns the inverse of CalculateChartPositiveRotationMatrix for each orientation. BowUp
        /// uses −(360 − heading), so heading 90 gives −270°. SternUp uses heading − 180, so heading
        /// 90 gives −90°, cancelling the positive 450° (≡ 90°). Other orientations again give the
        /// identity.
        /// </summary>
        private SDX.Matrix3x2 CalculateChartNegativeRotationMatrix()
        {
            SDX.Matrix3x2 matrix = SDX.Matrix3x2.Identity;
            try
            {
                if (ChartOrientation == ChartOrientation.BowUp)
                {
                    matrix = Matrix3x2RotationDegrees(-(360f - (float)GetChartHeading()));
                }
                else if (ChartOrientation == ChartOrientation.SternUp)
                {
                    // 180 − (360 − h) equals h − 180, which differs from −(540 − h) by exactly
                    // 360°, so the two SternUp matrices cancel.
                    matrix = Matrix3x2RotationDegrees(180f - (360f - (float)GetChartHeading()));
                }
            }
            catch (Exception e)
            {

                WindowsEvent.Log(e);
            }
            return matrix;
        }

        /// <summary>
        /// Converts degrees to radians for SharpDX, which expects radians; 90° becomes π/2 ≈
        /// 1.5708.
        /// </summary>
        private static SDX.Matrix3x2 Matrix3x2RotationDegrees(float angleDegrees)
        {
            return SDX.Matrix3x2.Rotation(angleDegrees * (float)Math.PI / 180);
        }
        /// <summary>
        /// Same conversion, but the rotation turns about the given centre point instead of the
        /// coordinate origin.
        /// </summary>
        private static SDX.Matrix3x2 Matrix3x2RotationDegrees(float angleDegrees, SDX.Vector2 center)
        {
            return SDX.Matrix3x2.Rotation(angleDegrees * (float)Math.PI / 180, center);
        }
        /// <summary>
        /// Turns the chart about the pinned object and then moves that object onto the pan point,
        /// or onto the centre when panning is off. With no pinned object the chart is left unmoved
        /// (identity).
        /// </summary>
        private SDX.Matrix3x2 CalculateChartPinnedObjectRotationAndPanMatrix()
        {
            SDX.Matrix3x2 matrix = SDX.Matrix3x2.Identity;
            try
            {
                ChartObject pinnedChartObject = GetPinnedChartObject();
                if (pinnedChartObject != null)
                {
                    SDX.Vector2 pinPositionPixels = ModelMetresToLogicalPixels_NoYFlip(pinnedChartObject.PrimaryPositionMetres);

                    // Translate to origin, rotate, and translate back together form a rotation
                    // about the pin itself, so the pin's own pixel position is unchanged by the
                    // turn.
                    SDX.Matrix3x2 translateToOrigin = SDX.Matrix3x2.Translation(-1.0f * pinPositionPixels.X, -1.0f * pinPositionPixels.Y);
                    SDX.Matrix3x2 reverseRotation = CalculateChartNegativeRotationMatrix();

                    SDX.Matrix3x2 translateBackToPosition = SDX.Matrix3x2.Translation(pinPositionPixels.X, pinPositionPixels.Y);
                    SDX.Vector2 offsetFromCentre;
                    // The target the pin is moved to depends on whether panning is allowed; the
                    // offset is the vector from the pin to that target.
                    if (m_bAllowPanning)
                    {
                        offsetFromCentre = m_PanPositionPixels - pinPositionPixels;
                    }
                    else
                    {
                        offsetFromCentre = m_CentrePositionPixels - pinPositionPixels;
                    }

                    SDX.Matrix3x2 moveToCentre = SDX.Matrix3x2.Translation(offsetFromCentre.X, offsetFromCentre.Y);

                    // Row-vector order: a point is moved to the pin-relative origin, rotated,
                    // moved back, then shifted. Example: pin (100,50) and centre (400,300) give
                    // offset (300,250), so the pin itself lands exactly on (400,300).
                    matrix = translateToOrigin * reverseRotation * translateBackToPosition * moveToCentre;

                }
                else
                {
                    matrix = SDX.Matrix3x2.Identity;
                }

            }
            catch (Exception e)
            {

                // A failure leaves the identity, drawing unrotated and unshifted content rather
                // than throwing during a paint.
                WindowsEvent.Log(e);
            }
            return matrix;
        }
        /// <summary>
        /// Converts a model position in metres to logical pixels without flipping y, then uses the
        /// pixel overload.
        /// </summary>
        private SDX.Matrix3x2 CalculateRotationCorrectionMatrix(Point2D positionMetres)
        {
            SDX.Vector2 positionPixels = ModelMetresToLogicalPixels_NoYFlip(positionMetres);
            return CalculateRotationCorrectionMatrix(positionPixels);
        }

        /// <summary>
        /// Places a symbol drawn around its own origin at positionPixels while cancelling the chart
        /// turn on the symbol itself. The result keeps the symbol's shape upright on screen; only
        /// its position follows the chart. Without a pinned object it is a plain translation.
        /// </summary>
        private SDX.Matrix3x2 CalculateRotationCorrectionMatrix(SDX.Vector2 positionPixels)
        {
            SDX.Matrix3x2 matrix = SDX.Matrix3x2.Identity;
            try
            {
                // Moves the symbol's local origin to its chart position before any chart-level
                // turn is applied.
                SDX.Matrix3x2 translation = SDX.Matrix3x2.Translation(positionPixels.X, positionPixels.Y);

                ChartObject pinnedChartObject = GetPinnedChartObject();
                if (pinnedChartObject != null)
                {
                    SDX.Vector2 pinPositionPixels = ModelMetresToLogicalPixels_NoYFlip(pinnedChartObject.PrimaryPositionMetres);

                    // The positive rotation is applied first to the symbol's own coordinates.
                    // Because the negative rotation later undoes it, the linear part of the final
                    // product is the identity and only the translation survives.
                    SDX.Matrix3x2 rotation = CalculateChartPositiveRotationMatrix();
                    SDX.Matrix3x2 translateToOrigin = SDX.Matrix3x2.Translation(-1.0f * pinPositionPixels.X, -1.0f * pinPositionPixels.Y);
                    SDX.Matrix3x2 reverseRotation = CalculateChartNegativeRotationMatrix();

                    SDX.Matrix3x2 translateBackToPosition = SDX.Matrix3x2.Translation(pinPositionPixels.X, pinPositionPixels.Y);
                    SDX.Vector2 offsetFromCentre;
                    // Uses the same pan-or-centre choice as
                    // CalculateChartPinnedObjectRotationAndPanMatrix, so symbols stay aligned with
                    // the chart that method positions.
                    if (m_bAllowPanning)
                    {
                        offsetFromCentre = m_PanPositionPixels - pinPositionPixels;
                    }
                    else
                    {
                        offsetFromCentre = m_CentrePositionPixels - pinPositionPixels;
                    }

                    SDX.Matrix3x2 moveToCentre = SDX.Matrix3x2.Translation(offsetFromCentre.X, offsetFromCentre.Y);

                    // Reading left to right, the steps are: pre-rotate the symbol, place it at its
                    // position, turn the whole chart about the pin, then move the pin to its
                    // screen target.
                    matrix = rotation * translation * translateToOrigin * reverseRotation * translateBackToPosition * moveToCentre;
                }
                else
                {
                    // Unpinned charts need no turn correction here, so the symbol is only moved to
                    // its position.
                    matrix = translation;
                }

            }
            catch (Exception e)
            {

                // Logs and returns the identity, which draws the symbol at its local origin if the
                // calculation fails.
                WindowsEvent.Log(e);
            }
            return matrix;
        }
        /// <summary>
        /// Converts metres to logical pixels without a y flip, as the rotation-correction overload
        /// does, then hands the pixel position to the pixel overload of
        /// CalculateGridRotationCorrectionMatrix.
        /// </summary>
        private SDX.Matrix3x2 CalculateGridRotationCorrectionMatrix(Point2D positionMetres)
        {
            SDX.Vector2 positionPixels = ModelMetresToLogicalPixels_NoYFlip(positionMetres);
            return CalculateGridRotationCorrectionMatrix(positionPixels);
        }

    }
}
