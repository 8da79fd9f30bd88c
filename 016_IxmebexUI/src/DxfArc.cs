/*
 * Turns arc data in model units into a Direct2D path geometry placed on screen: the centre is
 * converted, scaled and offset, the radius is scaled per axis, and a single open arc figure runs
 * from the start angle to the end angle.
 */
using System;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDXHelper;

namespace Ixmebex.UI
{
    public class DxfArc
    {
        public static Geometry CreateGeometry(Factory d2DFactory, DL_ArcData data, double xOffset, double yOffset, double xScale, double yScale, Unit modelUnits)
        {
            PathGeometry pathGeometry = null;
            try
            {
                var cx = (float)(xOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreX) * xScale);
                var cy = (float)(yOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreY) * yScale);
                // Radii keep the sign of each scale, so a mirrored axis also mirrors the end
                // points; only the size handed to Direct2D uses absolute values.
                var rx = (float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.Radius) * xScale);
                var ry = (float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.Radius) * yScale);

				pathGeometry = new PathGeometry(d2DFactory);
				using (var sink = pathGeometry.Open())
				{
					var sa = (float)data.StartAngleDegrees;
					var ea = (float)data.EndAngleDegrees;
					// Keeps the sweep positive: start 350 and end 10 become end 370, a 20 degree
					// arc.
					if (ea < sa)
					{
						ea += 360.0f;
					}

					var startPoint = new Vector2((float)(cx + rx * System.Math.Cos(sa * System.Math.PI / 180.0)),
													(float)(cy + ry * System.Math.Sin(sa * System.Math.PI / 180.0)));
					var endPoint = new Vector2((float)(cx + rx * System.Math.Cos(ea * System.Math.PI / 180.0)),
													(float)(cy + ry * System.Math.Sin(ea * System.Math.PI / 180.0)));
					sink.BeginFigure(startPoint, FigureBegin.Filled);

					// Two arcs join the same end points with the same radii, so a sweep over 180
					// degrees needs ArcSize.Large.
					bool isLargeArc = (ea - sa) > 180;
					// According to https://docs.microsoft.com/en-us/windows/win32/direct2d/how-to-use-path-geometries#arc-clockwise
					// We need the SweepDirectionClockwise parameter to be Clockwise even if the arc is counterclockwise, unless the scale mirrors the drawing.
					var arcSegment = SharpDXHelpers.NewArcSegment(endPoint, new SharpDX.Size2F(System.Math.Abs(rx), System.Math.Abs(ry)), 0.0f,
						(xScale * yScale) < 0 ? SweepDirection.CounterClockwise : SweepDirection.Clockwise,
						isLargeArc ? ArcSize.Large : ArcSize.Small);
					sink.AddArc(arcSegment);

					// An open figure leaves the arc unclosed, with no chord back to the start
					// point.
					sink.EndFigure(FigureEnd.Open);
					sink.Close();
				}
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the result may be null.
                WindowsEvent.Log(ex);
            }
            return pathGeometry;
        }
    }
}
