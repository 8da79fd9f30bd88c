/*
 * Builds three Direct2D path geometries for a calibrating beacon marker drawn on the chart. Each
 * one is a single closed, filled polyline made of hard-coded points around the origin, with an
 * outer circle of radius about 8.3 and two opposite inner quarter arcs of radius about 7.2. Each
 * method creates a PathGeometry from the shared m_D2DFactory, then writes its points through a
 * GeometrySink in the order Direct2D requires. Any exception is logged, and whatever geometry
 * exists at that point is returned. The 00, 45 and 90 variants draw the same shape turned by those
 * angles.
 */
using SharpDX.Mathematics.Interop;
using SharpDX.WIC;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using Font = System.Drawing.Font;
using GridItem = Ixmebex.UI.GridItem2;
using Point = System.Drawing.Point;
using Ixmebex.UI;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        /// <summary>
        /// The figure starts at (-8.3, 0) and follows the outer arc to (0, 8.3). It then runs in
        /// along the y axis, out along the negative x axis, and round the inner arc in the quadrant
        /// where x and y are both negative. It comes back in along the y axis and out along the
        /// positive x axis, then takes the inner arc in the quadrant where both are positive.
        /// Finally it completes the outer circle, so all four quadrant boundaries are on the
        /// outline.
        /// </summary>
        private SharpDX.Direct2D1.Geometry CreateCalibrating_00_BeaconGeometry()
        {
            // Declared outside the try so that a null, or a partly built geometry, can still be
            // returned after a failure.
            SharpDX.Direct2D1.PathGeometry _Geometry = null;
            try
            {
                // The first vertex goes to BeginFigure and not into the list, so the list holds
                // only the line ends that follow it.
                SharpDX.Vector2 StartingPoint = new SharpDX.Vector2(-8.30f, 0f);

                // Coordinates are in local units centred on the origin. As a check, (-8.2, 0.8)
                // has length of about 8.24, which is on the outer ring. (-4.5, -5.6) has length
                // sqrt(20.25 + 31.36), about 7.18, which is on the inner arc. Near the centre the
                // turns sit 0.1 to 0.2 units off the origin, for example (0, 0.2) then (-0.1, 0),
                // instead of meeting at (0, 0).
                List<RawVector2> _List = new List<RawVector2>()
                {
                    new RawVector2( -8.2f, 0.8f),      new RawVector2( -8.1f, 1.6f), new RawVector2( -7.9f, 2.4f), new RawVector2( -7.7f, 3.0f), new RawVector2( -7.3f, 3.8f),  new RawVector2( -6.9f, 4.5f),
                    new RawVector2( -6.4f, 5.2f),      new RawVector2( -5.7f, 5.9f), new RawVector2( -5.2f, 6.4f), new RawVector2( -4.3f, 7.0f), new RawVector2( -3.4f, 7.5f),  new RawVector2( -2.4f, 7.9f), new RawVector2( -1.4f, 8.1f), new RawVector2( -0.3f, 8.3f),
                    new RawVector2( 0f, 8.3f),         new RawVector2( 0f, 7.2f),    new RawVector2( 0f, 0.2f),    new RawVector2( -0.1f, 0f),   new RawVector2( -7.2f, 0.0f),  new RawVector2( -7.2f, -0.7f), new RawVector2( -7.1f, -1.5f), new RawVector2( -6.8f, -2.3f),
                    new RawVector2( -6.4f, -3.2f),     new RawVector2( -5.9f, -4.1f),new RawVector2( -5.2f, -5.0f),new RawVector2( -4.5f, -5.6f),new RawVector2( -3.5f, -6.3f), new RawVector2( -2.6f, -6.7f), new RawVector2( -1.7f, -7.0f), new RawVector2( -0.7f, -7.2f),
                    new RawVector2( 0f, -7.2f),        new RawVector2( 0f, -0.2f),   new RawVector2( 0.1f, 0f),    new RawVector2( 7.2f, 0f),    new RawVector2( 7.2f, 0.9f),   new RawVector2( 6.9f, 1.9f),   new RawVector2( 6.6f, 2.8f),
                    new RawVector2( 6.0f, 3.9f),       new RawVector2( 5.4f, 4.8f),  new RawVector2( 4.8f, 5.4f),  new RawVector2( 4.0f, 6.0f),  new RawVector2( 3.2f, 6.5f),   new RawVector2( 2.3f, 6.8f),   new RawVector2( 1.5f, 7.1f),   new RawVector2( 0.7f, 7.2f),
                    new RawVector2( 0.0f, 7.2f),       new RawVector2( 0f, 8.3f),    new RawVector2( 1.3f, 8.1f),  new RawVector2( 2.3f, 7.9f),  new RawVector2( 3.2f, 7.6f),   new RawVector2( 4.2f, 7.1f),   new RawVector2( 5.0f, 6.5f), new RawVector2( 5.8f, 5.9f),
                    new RawVector2( 6.6f, 5.0f),       new RawVector2( 7.1f, 4.1f),  new RawVector2( 7.7f, 3.1f),  new RawVector2( 8.0f, 2.0f),  new RawVector2( 8.2f, 1.0f),   new RawVector2( 8.3f, 0.2f), new RawVector2( 8.2f, -0.9f), new RawVector2( 7.9f, -2.2f), 
                    new RawVector2( 7.6f, -3.2f),      new RawVector2( 7.1f, -4.1f), new RawVector2( 6.6f, -4.9f), new RawVector2( 6.1f, -5.5f), new RawVector2( 5.4f, -6.2f),  new RawVector2( 4.7f, -6.8f), new RawVector2( 3.9f, -7.2f), new RawVector2( 3.2f, -7.6f),
                    new RawVector2( 2.4f, -7.9f),      new RawVector2( 1.7f, -8.1f), new RawVector2( 0.9f, -8.2f), new RawVector2( 0.0f, -8.3f), new RawVector2( -1.0f, -8.2f),  new RawVector2( -2.0f, -8.0f), new RawVector2( -2.8f, -7.8f),new RawVector2( -3.7f, -7.4f),
                    new RawVector2( -4.5f, -6.9f),     new RawVector2( -5.1f, -6.5f),new RawVector2( -5.7f, -5.9f),new RawVector2( -6.3f, -5.3f),new RawVector2( -6.8f, -4.7f), new RawVector2( -7.3f, -3.9f), new RawVector2( -7.6f, -3.2f), new RawVector2( -7.9f, -2.4f),
                    new RawVector2( -8.1f, -1.8f),     new RawVector2( -8.2f, -1.1f)
                };

                // Uses the control's shared m_D2DFactory, so that factory must exist before any of
                // these methods runs. The new geometry is a disposable Direct2D resource that the
                // caller owns.
                _Geometry = new SharpDX.Direct2D1.PathGeometry(m_D2DFactory);
                // Open returns the only sink for this geometry, and the using block releases it
                // after Close.
                using (SharpDX.Direct2D1.GeometrySink Sink = _Geometry.Open())
                {
                    // FigureBegin.Filled makes the enclosed area paintable by fill calls as well
                    // as by stroke calls. These methods leave the fill mode at its default, and
                    // that mode decides which of the overlapping regions are painted.
                    Sink.BeginFigure(StartingPoint, SharpDX.Direct2D1.FigureBegin.Filled);
                    // AddLines takes an array, hence the ToArray copy. Each point adds one
                    // straight segment from the previous vertex.
                    Sink.AddLines(_List.ToArray());
                    // Closed adds the last segment, from (-8.2, -1.1) back to the starting point,
                    // which completes the outer circle.
                    Sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    // Close must come before the geometry is used for drawing, and it must come
                    // after EndFigure.
                    Sink.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so callers see only the return value.
                WindowsEvent.Log(ex);
            }
            // Returns null if the constructor threw. If a sink call threw, it returns the geometry
            // object that had already been created.
            return _Geometry;
        }

        /// <summary>
        /// The shape matches the 00 outline turned 45 degrees. The spokes run along the diagonals
        /// instead of the axes, and the inner arcs sit in the quadrants on the left and right of
        /// the origin.
        /// </summary>
        private SharpDX.Direct2D1.Geometry CreateCalibrating_45_BeaconGeometry()
        {
            SharpDX.Direct2D1.PathGeometry _Geometry = null;
            try
            {
                // (-5.8, 5.8) has length 5.8 × √2, about 8.20, so the figure starts on the outer
                // ring at 135 degrees.
                SharpDX.Vector2 StartingPoint = new SharpDX.Vector2(-5.8f, 5.8f);

                // Worked check on a diagonal spoke: (5.8, 5.8) on the outer ring drops to (5.1,
                // 5.1), whose length is 5.1 × √2, about 7.21, so it is on the inner ring. The
                // spoke then runs to (0.1, 0.1) and crosses to (-0.1, 0.1). From there it goes out
                // to (-5.1, 5.1) and follows the inner arc through (-7.2, 0.1) down to (-5.1,
                // -5.1).
                List<RawVector2> _List = new List<RawVector2>()
                {
                    new RawVector2( -5.2f, 6.4f),    new RawVector2( -4.6f, 6.9f), new RawVector2( -3.9f, 7.3f), new RawVector2( -3.3f, 7.6f), new RawVector2( -2.5f, 7.9f), new RawVector2( -1.7f, 8.1f), new RawVector2( -0.8f, 8.2f), new RawVector2( 0.1f, 8.2f),
                    new RawVector2( 0.9f, 8.2f),     new RawVector2( 1.9f, 8f),    new RawVector2( 3f, 7.7f),    new RawVector2( 3.9f, 7.3f),  new RawVector2(4.8f, 6.7f),   new RawVector2(5.6f, 6.1f),  new RawVector2( 5.8f, 5.8f),  new RawVector2( 5.1f, 5.1f),
                    new RawVector2( 0.1f, 0.1f),     new RawVector2( -0.1f, 0.1f), new RawVector2( -5.1f, 5.1f), new RawVector2( -5.6f, 4.6f),new RawVector2( -6.0f, 4.0f), new RawVector2( -6.5f, 3.2f),new RawVector2( -6.8f, 2.3f), new RawVector2( -7.1f, 1.3f),
                    new RawVector2( -7.2f, 0.1f),    new RawVector2( -7.2f, -0.8f),new RawVector2( -6.9f, -1.9f),new RawVector2( -6.6f, -3.0f),new RawVector2( -6.1f, -3.8f),new RawVector2( -5.6f, -4.5f),new RawVector2( -5.1f, -5.1f),new RawVector2( -0.1f, -0.1f),
                    new RawVector2( 0.1f, -0.1f),    new RawVector2(5.1f, -5.1f),  new RawVector2( 5.7f, -4.5f), new RawVector2( 6.3f, -3.6f), new RawVector2( 6.7f, -2.7f), new RawVector2( 7.0f, -1.5f), new RawVector2( 7.2f, -0.4f), new RawVector2( 7.2f, 0.4f),
                    new RawVector2( 7.1f, 1.4f),     new RawVector2( 6.8f, 2.3f),  new RawVector2( 6.5f, 3.2f),  new RawVector2( 6.0f, 3.9f),  new RawVector2( 5.6f, 4.5f),  new RawVector2( 5.1f, 5.1f),  new RawVector2( 5.8f, 5.8f),  new RawVector2( 6.7f, 4.8f), 
                    new RawVector2( 7.2f, 4.0f),     new RawVector2( 7.7f, 3.1f),  new RawVector2( 8.0f, 2.1f),  new RawVector2( 8.2f, 1.0f),  new RawVector2( 8.2f, 0.0f),  new RawVector2( 8.2f, -1.2f), new RawVector2( 8.0f, -2.1f), new RawVector2( 7.6f, -3.3f),
                    new RawVector2( 7.1f, -4.3f),    new RawVector2( 6.5f, -5.1f), new RawVector2( 6.0f, -5.7f), new RawVector2( 5.2f, -6.4f), new RawVector2(4.1f, -7.2f),  new RawVector2( 3.1f, -7.6f), new RawVector2( 2.1f, -8f),  new RawVector2( 1.2f, -8.2f),
                    new RawVector2( 0.4f, -8.2f),    new RawVector2( -0.5f, -8.2f),new RawVector2( -1.5f, -8.1f),new RawVector2(-2.3f, -7.9f), new RawVector2(-3.1f, -7.7f), new RawVector2(-3.8f, -7.3f), new RawVector2( -4.5f, -6.9f), new RawVector2( -5.2f, -6.4f), 
                    new RawVector2( -5.8f, -5.8f),   new RawVector2( -6.5f, -5.1f),new RawVector2( -7.1f, -4.3f),new RawVector2( -7.5f, -3.5f),new RawVector2( -7.8f, -2.6f),new RawVector2( -8.1f, -1.7f),new RawVector2( -8.2f, -0.9f),new RawVector2( -8.2f, -0.1f),
                    new RawVector2( -8.2f, 0.7f),    new RawVector2( -8.1f, 1.4f), new RawVector2(-7.9f, 2.4f), new RawVector2( -7.6f, 3.1f), new RawVector2(-7.3f, 3.9f), new RawVector2( -7.0f, 4.4f), new RawVector2( -6.5f, 5.0f)
                };

                // Same factory dependency and caller ownership as in the 00 method.
                _Geometry = new SharpDX.Direct2D1.PathGeometry(m_D2DFactory);
                using (SharpDX.Direct2D1.GeometrySink Sink = _Geometry.Open())
                {
                    // The sink sequence matches the other variants. Only the start point and the
                    // point list differ.
                    Sink.BeginFigure(StartingPoint, SharpDX.Direct2D1.FigureBegin.Filled);
                    Sink.AddLines(_List.ToArray());
                    Sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    Sink.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and the caller must be able to handle a null or
                // unfinished geometry.
                WindowsEvent.Log(ex);
            }
            // Returns null if the geometry could not be created.
            return _Geometry;
        }

        /// <summary>
        /// The shape is the 00 outline turned 90 degrees. The inner arcs move to the quadrant where
        /// x is negative and y is positive, and to the quadrant where x is positive and y is
        /// negative.
        /// </summary>
        private SharpDX.Direct2D1.Geometry CreateCalibrating_90_BeaconGeometry()
        {
            SharpDX.Direct2D1.PathGeometry _Geometry = null;
            try
            {
                // The outline starts at the top of the outer ring on the y axis and runs first
                // towards positive x. The 00 variant starts on the negative x axis instead.
                SharpDX.Vector2 StartingPoint = new SharpDX.Vector2(0f, 8.3f);

                // Trace: the outer arc runs from (0, 8.3) to (8.3, 0). The path then comes in
                // along the x axis to (0.2, 0), turns at (0, 0.1), and goes out to (0, 7.2). It
                // follows the inner arc to (-7.2, 0), comes back in along the x axis, and goes
                // down to (0, -7.2). From there the inner arc leads to (7.2, 0), and the path
                // returns to (8.3, 0) to finish the outer circle.
                List<RawVector2> _List = new List<RawVector2>() 
                {
                    new RawVector2( 0.8f, 8.2f),    new RawVector2( 1.6f, 8.1f), new RawVector2( 2.4f, 7.9f), new RawVector2( 3.0f, 7.7f), new RawVector2( 3.8f, 7.3f), new RawVector2( 4.5f, 6.9f),  
                    new RawVector2( 5.2f, 6.4f),    new RawVector2( 5.9f, 5.7f), new RawVector2( 6.4f, 5.2f), new RawVector2( 7.0f, 4.3f), new RawVector2( 7.5f, 3.4f), new RawVector2( 7.9f, 2.4f), 
                    new RawVector2( 8.1f, 1.4f),    new RawVector2( 8.3f, 0.3f), new RawVector2( 8.3f, 0.0f), new RawVector2( 7.2f, 0.0f), new RawVector2( 0.2f, 0.0f), new RawVector2( 0.0f, 0.1f), 
                    new RawVector2( 0.0f, 7.2f),    new RawVector2( -0.7f, 7.2f),new RawVector2(-1.5f, 7.1f),new RawVector2( -2.3f, 6.8f),new RawVector2(-3.2f, 6.4f), new RawVector2( -4.1f, 5.9f),
                    new RawVector2( -5.0f, 5.2f),   new RawVector2( -5.6f, 4.5f),new RawVector2( -6.3f, 3.5f),new RawVector2( -6.7f, 2.6f),new RawVector2( -7.0f, 1.7f), new RawVector2( -7.2f, 0.7f),
                    new RawVector2( -7.2f, 0.0f),   new RawVector2( -0.2f, 0.0f),new RawVector2( 0.0f, -0.1f),new RawVector2( 0.0f, -7.2f),new RawVector2( 0.9f, -7.2f), new RawVector2( 1.9f, -6.9f),
                    new RawVector2( 2.8f, -6.6f),   new RawVector2( 3.9f, -6.0f),new RawVector2( 4.8f, -5.4f),new RawVector2( 5.4f, -4.8f),new RawVector2( 6.0f, -4.0f), new RawVector2( 6.5f, -3.2f),
                    new RawVector2( 6.8f, -2.3f),   new RawVector2( 7.1f, -1.5f),new RawVector2( 7.2f, -0.7f),new RawVector2( 7.2f, 0.0f), new RawVector2( 8.3f, 0.0f), new RawVector2( 8.1f, -1.3f),
                    new RawVector2( 7.9f, -2.3f),   new RawVector2( 7.6f, -3.2f),new RawVector2( 7.1f, -4.2f),new RawVector2( 6.5f, -5.0f),new RawVector2( 5.9f, -5.8f), new RawVector2( 5.0f, -6.6f),
                    new RawVector2( 4.1f, -7.1f),   new RawVector2( 3.1f, -7.7f),new RawVector2( 2.0f, -8.0f),new RawVector2( 1.0f, -8.2f),new RawVector2( 0.2f, -8.3f), new RawVector2( -0.9f, -8.2f),
                    new RawVector2( -2.2f, -7.9f),  new RawVector2( -3.2f, -7.6f),new RawVector2(-4.1f, -7.1f),new RawVector2( -4.9f, -6.6f),new RawVector2( -5.5f, -6.1f),new RawVector2( -6.2f, -5.4f),
                    new RawVector2( -6.8f, -4.7f),  new RawVector2( -7.2f, -3.9f),new RawVector2( -7.6f, -3.2f),new RawVector2( -7.9f, -2.4f),new RawVector2( -8.1f, -1.7f),new RawVector2( -8.2f, -0.9f),
                    new RawVector2( -8.3f, 0.0f),   new RawVector2( -8.2f, 1.0f),new RawVector2( -8.0f, 2.0f), new RawVector2( -7.8f, 2.8f), new RawVector2( -7.4f, 3.7f), new RawVector2( -6.9f, 4.5f),
                    new RawVector2( -6.5f, 5.1f),   new RawVector2( -5.9f, 5.7f),new RawVector2( -5.3f, 6.3f),new RawVector2( -4.7f, 6.8f),new RawVector2( -3.9f, 7.3f), new RawVector2( -3.2f, 7.6f),
                    new RawVector2( -2.4f, 7.9f),   new RawVector2( -1.8f, 8.1f),new RawVector2( -1.1f, 8.2f)                                                           
                };

                // Same factory dependency and caller ownership as in the other two methods.
                _Geometry = new SharpDX.Direct2D1.PathGeometry(m_D2DFactory);
                using (SharpDX.Direct2D1.GeometrySink Sink = _Geometry.Open())
                {
                    Sink.BeginFigure(StartingPoint, SharpDX.Direct2D1.FigureBegin.Filled);
                    Sink.AddLines(_List.ToArray());
                    Sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                    // The geometry cannot be used to draw until the sink is closed.
                    Sink.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown.
                WindowsEvent.Log(ex);
            }
            // Returns null if the geometry could not be created.
            return _Geometry;
        }
    }
}
