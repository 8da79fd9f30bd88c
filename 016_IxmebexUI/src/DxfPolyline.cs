/*
 * Builds a Direct2D path geometry for a DXF polyline. The first vertex starts the figure, the
 * remaining vertices become line segments, and bit 0x1 of Flags decides whether the figure is
 * closed.
 */
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using System;

namespace Ixmebex.UI
{
	/*!
	 * This class represents an dxf polyline.
	 */
	public class DxfPolyline
	{
		public static Geometry CreateGeometry( SharpDX.Direct2D1.Factory d2DFactory,
												DL_PolylineData data,
												double xOffset,
												double yOffset,
												double xScale,
												double yScale,
												Unit modelUnits)
		{
			PathGeometry geometry = null;
			try
			{
				DL_VertexData tempSurveyVertexData = data.Vertices[0];

				var point0 = new Vector2((float)((ChartUnits.ConvertDisplayToInternalValue(modelUnits, tempSurveyVertexData.X) * xScale) + xOffset),
										(float)((ChartUnits.ConvertDisplayToInternalValue(modelUnits, tempSurveyVertexData.Y) * yScale) + yOffset));
				// There is one entry for each vertex after the first, so 4 vertices give 3 points,
				// filled at index - 1 by the loop below.
				RawVector2[] points = new RawVector2[data.Vertices.Count - 1];

				for (int index=1; index < data.Vertices.Count; index++ )
                {
					DL_VertexData tempData = data.Vertices[index];
					var point = new Vector2((float)((ChartUnits.ConvertDisplayToInternalValue(modelUnits, tempData.X) * xScale) + xOffset),
											(float)((ChartUnits.ConvertDisplayToInternalValue(modelUnits, tempData.Y) * yScale) + yOffset));
					points[index - 1] = point;
                }

				// Only bit 0x1 of Flags is tested, so other bits never affect closing; a closed
				// figure adds a segment back to point0.
				bool figureMethod = false;

				// close polyLine
				if ((data.Flags & 0x1) != 0)
				{
					figureMethod = true;
				}

				geometry = new PathGeometry(d2DFactory);

				using ( GeometrySink ps = geometry.Open())
				{
					ps.BeginFigure(point0,FigureBegin.Filled);
					ps.AddLines( points );
					ps.EndFigure( figureMethod ? FigureEnd.Closed : FigureEnd.Open );
					ps.Close();
				}
			}
			catch (Exception e)
			{
				// Errors are logged, and the method returns null or whatever geometry was created
				// before the failure.
				WindowsEvent.Log( e );
			}
			return geometry;
		}
	}
}
