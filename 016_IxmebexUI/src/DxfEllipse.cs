using SharpDX;
using SharpDX.Direct2D1;
using SharpDXHelper;
using System;
using System.Drawing;

namespace Ixmebex.UI
{
	public class DxfEllipse
	{
		/// <summary>
		/// Builds an elliptical arc from start to end parameter angles. The arc is first drawn
		/// axis-aligned around the centre, then turned to the major axis direction.
		/// </summary>
		public static Geometry CreateGeometry(Factory d2DFactory, DL_EllipseData data, double xOffset, double yOffset, double xScale, double yScale, Unit modelUnits)
		{
			TransformedGeometry ret = null;

			try
			{
				PointF centralAxisPoint = new PointF((float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits,data.MajorAxisVectorX) * xScale), (float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.MajorAxisVectorY) * yScale));
				// This is the major axis direction in radians, which is the rotation applied about
				// the centre at the end.
				float rotationRads = (float)Math.Atan2(centralAxisPoint.Y, centralAxisPoint.X);
				// The major radius is the length of the major axis vector, for example a vector of
				// (3,4) gives 5. With a ratio of 0.5 the minor radius is 2.5.
				double radiusMajor = Math.Sqrt((centralAxisPoint.X * centralAxisPoint.X) + (centralAxisPoint.Y * centralAxisPoint.Y));
				double radiusMinor = data.MinorToMajorRatio * radiusMajor;

				float ptX = (float)(xOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreX) * xScale);
				float ptY = (float)(yOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreY) * yScale);

				float semiWidth = (float)radiusMajor;
				float semiHeight = (float)radiusMinor;

				// The ellipse equation follows a counterclockwise rotation about the x-axis
				//x(t) = ptX + semiWidth * cos - t 
				//y(t) = ptY + semiHeight * -sin - t

				//no geometric shapes supported in SharpDX.  To cater for this we need to determine the x(t), y(t) values based on the start, end angles.
				//......this is complicated because application of start/end from the greatest of the known x-axis values means that the original length of the 
				// arc is mysteriously altered between the left/right semi-ellipse with a fixed ellipse center point (a likely error in the SharpDX framework)				
				// finally we are left with having to manage the ellipse across the two semi-ellipse segments, which explains the series of apparently unnecessary adjustments

				bool largeArc = (data.EndRadians - data.StartRadians < 0 ? data.EndRadians - data.StartRadians + 2 * Math.PI : data.EndRadians - data.StartRadians) > Math.PI;
				const double offsetQuarter = Math.PI;
				const double deltaAngle = Math.PI / 180.0;
				double start = data.StartRadians;
				double end = data.EndRadians;

				double delta = Math.Abs(end - start);


				// A full turn reduces to about 0 or 2π. Both are treated as a closed ellipse when
				// within one degree.
				delta = (delta % (2 * Math.PI));
				bool closed = false;
				if ((Math.Abs(delta) < deltaAngle) || (Math.Abs(delta - (2 * Math.PI)) < deltaAngle))
				{
					// A single arc segment whose end equals its start draws nothing, so one end is
					// pulled back one degree. The figure is then closed to fill that gap.
					if (start < (end - Math.PI))
					{
						//drawing right to left on the quarter circle - adjusting the "end" point
						end -= deltaAngle;
					}
					else
					{
						//drawing left to right on the quarter circle - adjusting the "start" point
						start -= deltaAngle;
					}
					closed = true;
				}

				// Adding π and then negating both cos and sin below cancel out, giving centre +
				// (a·cos t, b·sin t) for the unadjusted angle t.
				start += offsetQuarter;
				end += offsetQuarter;

				// A negative x or y scale mirrors the drawing, which turns the minor axis, and so the
				// sweep, the other way round.
				double minorSign = (xScale * yScale) < 0 ? -1.0 : 1.0;
				Vector2 startCenterOffset = new Vector2((float)(-radiusMajor * Math.Cos(start)), (float)(-minorSign * radiusMinor * Math.Sin(start)));
				Vector2 endCenterOffset = new Vector2((float)(-radiusMajor * Math.Cos(end)), (float)(-minorSign * radiusMinor * Math.Sin(end)));
				Vector2 startPt = new Vector2(ptX + startCenterOffset.X, ptY + startCenterOffset.Y);
				Vector2 endPt = new Vector2(ptX + endCenterOffset.X, ptY + endCenterOffset.Y);

				PathGeometry tmpPathGeo = new PathGeometry(d2DFactory);
				using (GeometrySink gs = tmpPathGeo.Open())
				{
					gs.BeginFigure(startPt, FigureBegin.Filled);

					ArcSegment arc = SharpDXHelpers.NewArcSegment(endPt, new Size2F(semiWidth, semiHeight), 0, minorSign < 0 ? SweepDirection.CounterClockwise : SweepDirection.Clockwise, largeArc ? ArcSize.Large : ArcSize.Small);
					gs.AddArc(arc);

					gs.EndFigure(closed ? FigureEnd.Closed : FigureEnd.Open);
					gs.Close();
				}

				Matrix3x2 m = Matrix3x2.Rotation(rotationRads, new Vector2(ptX, ptY));
				ret = new TransformedGeometry(d2DFactory, tmpPathGeo, m);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return ret;
		}
	}
}
