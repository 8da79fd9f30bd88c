/*
 * Builds a Direct2D path geometry for a single DXF line by scaling and offsetting both end points
 * into drawing space, and logs any failure instead of throwing it.
 */
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using System;
using System.Drawing.Drawing2D;

namespace Ixmebex.UI
{
	/*!
	 * This class represents an dxf line.
	 */
	public class DxfLine
	{
		public static Geometry CreateGeometry( SharpDX.Direct2D1.Factory d2DFactory,
												DL_LineData data,
												double xOffset,
												double yOffset,
												double xScale,
												double yScale,
												Unit modelUnits)
		{
			PathGeometry geometry = null;
			try
			{
				// Each coordinate is converted from model units, then scaled and offset before the
				// cast to float; for example, a converted X of 2 with xScale 10 and xOffset 5
				// gives 25.
				var point0 = new Vector2( (float)(ChartUnits.ConvertDisplayToInternalValue( modelUnits, data.X1 ) * xScale + xOffset),
											(float)(ChartUnits.ConvertDisplayToInternalValue( modelUnits, data.Y1 ) * yScale + yOffset));
				RawVector2[] points = new RawVector2[1];
				var point1 = new Vector2( (float)(ChartUnits.ConvertDisplayToInternalValue( modelUnits, data.X2) * xScale + xOffset),
											(float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.Y2) * yScale + yOffset) );
				points[0] = point1;
				geometry = new PathGeometry(d2DFactory);

				using (GeometrySink ps = geometry.Open())
				{
					ps.BeginFigure(point0,FigureBegin.Filled);
					ps.AddLines( points );
					ps.EndFigure(FigureEnd.Open);
					ps.Close();
				}
			}
			catch (Exception e)
			{
				// On failure the caller gets null, or a geometry that was created before the
				// exception.
				WindowsEvent.Log( e );
			}
			return geometry;
		}
	}
}
