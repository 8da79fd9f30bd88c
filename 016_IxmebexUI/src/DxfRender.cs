/*
 * Turns the entities of a DXF-style model into one Direct2D geometry and strokes it onto a render
 * target. The public CreateGeometry checks the model and starts the private, recursive
 * CreateGeometry at scale 1 with the model's units. That method sends each entity to its per-type
 * builder, repeats block inserts in rows and columns with accumulated offsets and scales, and
 * merges the results into a GeometryGroup. CalculateGeometryGlobalOffset separately averages raw
 * entity reference points into a single point. The static Brushes and Colors arrays are shared by
 * every instance, and each method logs exceptions instead of rethrowing them.
 */
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SharpDXHelper;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UI
{
	public class DxfRender
	{
		/// <summary>
		/// Shared across all instances and starts as null; nothing in this class fills it.
		/// </summary>
		public static SharpDX.Direct2D1.Brush[] Brushes = null;

		/// <summary>
		/// Fixed palette of red, green and blue components in the 0 to 1 range, where the position
		/// in the array selects the colour, so entries must not be reordered or removed.
		/// </summary>
		public static SharpDX.Color[] Colors =
		{
			new SharpDX.Color(1f, 1f, 1f),
			new SharpDX.Color(1f, 0f, 0f),
			new SharpDX.Color(1f, 1f, 0f),
			new SharpDX.Color(0f, 1f, 0f),
			new SharpDX.Color(0f, 1f, 1f),
			new SharpDX.Color(0f, 0f, 1f),
			new SharpDX.Color(1f, 0f, 1f),
			new SharpDX.Color(1f, 1f, 1f),
			new SharpDX.Color(0.5f, 0.5f, 0.5f),
			new SharpDX.Color(0.75f, 0.75f, 0.75f),
			new SharpDX.Color(1f, 0f, 0f),
			new SharpDX.Color(1f, 0.5f, 0.5f),
			new SharpDX.Color(0.65f, 0f, 0f),
			new SharpDX.Color(0.65f, 0.325f, 0.325f),
			new SharpDX.Color(0.5f, 0f, 0f),
			new SharpDX.Color(0.5f, 0.25f, 0.25f),
			new SharpDX.Color(0.3f, 0f, 0f),
			new SharpDX.Color(0.3f, 0.15f, 0.15f),
			new SharpDX.Color(0.15f, 0f, 0f),
			new SharpDX.Color(0.15f, 0.075f, 0.075f),
			new SharpDX.Color(1f, 0.25f, 0f),
			new SharpDX.Color(1f, 0.625f, 0.5f),
			new SharpDX.Color(0.65f, 0.1625f, 0f),
			new SharpDX.Color(0.65f, 0.4063f, 0.325f),
			new SharpDX.Color(0.5f, 0.125f, 0f),
			new SharpDX.Color(0.5f, 0.3125f, 0.25f),
			new SharpDX.Color(0.3f, 0.075f, 0f),
			new SharpDX.Color(0.3f, 0.1875f, 0.15f),
			new SharpDX.Color(0.15f, 0.0375f, 0f),
			new SharpDX.Color(0.15f, 0.0938f, 0.075f),
			new SharpDX.Color(1f, 0.5f, 0f),
			new SharpDX.Color(1f, 0.75f, 0.5f),
			new SharpDX.Color(0.65f, 0.325f, 0f),
			new SharpDX.Color(0.65f, 0.4875f, 0.325f),
			new SharpDX.Color(0.5f, 0.25f, 0f),
			new SharpDX.Color(0.5f, 0.375f, 0.25f),
			new SharpDX.Color(0.3f, 0.15f, 0f),
			new SharpDX.Color(0.3f, 0.225f, 0.15f),
			new SharpDX.Color(0.15f, 0.075f, 0f),
			new SharpDX.Color(0.15f, 0.1125f, 0.075f),
			new SharpDX.Color(1f, 0.75f, 0f),
			new SharpDX.Color(1f, 0.875f, 0.5f),
			new SharpDX.Color(0.65f, 0.4875f, 0f),
			new SharpDX.Color(0.65f, 0.5688f, 0.325f),
			new SharpDX.Color(0.5f, 0.375f, 0f),
			new SharpDX.Color(0.5f, 0.4375f, 0.25f),
			new SharpDX.Color(0.3f, 0.225f, 0f),
			new SharpDX.Color(0.3f, 0.2625f, 0.15f),
			new SharpDX.Color(0.15f, 0.1125f, 0f),
			new SharpDX.Color(0.15f, 0.1313f, 0.075f),
			new SharpDX.Color(1f, 1f, 0f),
			new SharpDX.Color(1f, 1f, 0.5f),
			new SharpDX.Color(0.65f, 0.65f, 0f),
			new SharpDX.Color(0.65f, 0.65f, 0.325f),
			new SharpDX.Color(0.5f, 0.5f, 0f),
			new SharpDX.Color(0.5f, 0.5f, 0.25f),
			new SharpDX.Color(0.3f, 0.3f, 0f),
			new SharpDX.Color(0.3f, 0.3f, 0.15f),
			new SharpDX.Color(0.15f, 0.15f, 0f),
			new SharpDX.Color(0.15f, 0.15f, 0.075f),
			new SharpDX.Color(0.75f, 1f, 0f),
			new SharpDX.Color(0.875f, 1f, 0.5f),
			new SharpDX.Color(0.4875f, 0.65f, 0f),
			new SharpDX.Color(0.5688f, 0.65f, 0.325f),
			new SharpDX.Color(0.375f, 0.5f, 0f),
			new SharpDX.Color(0.4375f, 0.5f, 0.25f),
			new SharpDX.Color(0.225f, 0.3f, 0f),
			new SharpDX.Color(0.2625f, 0.3f, 0.15f),
			new SharpDX.Color(0.1125f, 0.15f, 0f),
			new SharpDX.Color(0.1313f, 0.15f, 0.075f),
			new SharpDX.Color(0.5f, 1f, 0f),
			new SharpDX.Color(0.75f, 1f, 0.5f),
			new SharpDX.Color(0.325f, 0.65f, 0f),
			new SharpDX.Color(0.4875f, 0.65f, 0.325f),
			new SharpDX.Color(0.25f, 0.5f, 0f),
			new SharpDX.Color(0.375f, 0.5f, 0.25f),
			new SharpDX.Color(0.15f, 0.3f, 0f),
			new SharpDX.Color(0.225f, 0.3f, 0.15f),
			new SharpDX.Color(0.075f, 0.15f, 0f),
			new SharpDX.Color(0.1125f, 0.15f, 0.075f),
			new SharpDX.Color(0.25f, 1f, 0f),
			new SharpDX.Color(0.625f, 1f, 0.5f),
			new SharpDX.Color(0.1625f, 0.65f, 0f),
			new SharpDX.Color(0.4063f, 0.65f, 0.325f),
			new SharpDX.Color(0.125f, 0.5f, 0f),
			new SharpDX.Color(0.3125f, 0.5f, 0.25f),
			new SharpDX.Color(0.075f, 0.3f, 0f),
			new SharpDX.Color(0.1875f, 0.3f, 0.15f),
			new SharpDX.Color(0.0375f, 0.15f, 0f),
			new SharpDX.Color(0.0938f, 0.15f, 0.075f),
			new SharpDX.Color(0f, 1f, 0f),
			new SharpDX.Color(0.5f, 1f, 0.5f),
			new SharpDX.Color(0f, 0.65f, 0f),
			new SharpDX.Color(0.325f, 0.65f, 0.325f),
			new SharpDX.Color(0f, 0.5f, 0f),
			new SharpDX.Color(0.25f, 0.5f, 0.25f),
			new SharpDX.Color(0f, 0.3f, 0f),
			new SharpDX.Color(0.15f, 0.3f, 0.15f),
			new SharpDX.Color(0f, 0.15f, 0f),
			new SharpDX.Color(0.075f, 0.15f, 0.075f),
			new SharpDX.Color(0f, 1f, 0.25f),
			new SharpDX.Color(0.5f, 1f, 0.625f),
			new SharpDX.Color(0f, 0.65f, 0.1625f),
			new SharpDX.Color(0.325f, 0.65f, 0.4063f),
			new SharpDX.Color(0f, 0.5f, 0.125f),
			new SharpDX.Color(0.25f, 0.5f, 0.3125f),
			new SharpDX.Color(0f, 0.3f, 0.075f),
			new SharpDX.Color(0.15f, 0.3f, 0.1875f),
			new SharpDX.Color(0f, 0.15f, 0.0375f),
			new SharpDX.Color(0.075f, 0.15f, 0.0938f),
			new SharpDX.Color(0f, 1f, 0.5f),
			new SharpDX.Color(0.5f, 1f, 0.75f),
			new SharpDX.Color(0f, 0.65f, 0.325f),
			new SharpDX.Color(0.325f, 0.65f, 0.4875f),
			new SharpDX.Color(0f, 0.5f, 0.25f),
			new SharpDX.Color(0.25f, 0.5f, 0.375f),
			new SharpDX.Color(0f, 0.3f, 0.15f),
			new SharpDX.Color(0.15f, 0.3f, 0.225f),
			new SharpDX.Color(0f, 0.15f, 0.075f),
			new SharpDX.Color(0.075f, 0.15f, 0.1125f),
			new SharpDX.Color(0f, 1f, 0.75f),
			new SharpDX.Color(0.5f, 1f, 0.875f),
			new SharpDX.Color(0f, 0.65f, 0.4875f),
			new SharpDX.Color(0.325f, 0.65f, 0.5688f),
			new SharpDX.Color(0f, 0.5f, 0.375f),
			new SharpDX.Color(0.25f, 0.5f, 0.4375f),
			new SharpDX.Color(0f, 0.3f, 0.225f),
			new SharpDX.Color(0.15f, 0.3f, 0.2625f),
			new SharpDX.Color(0f, 0.15f, 0.1125f),
			new SharpDX.Color(0.075f, 0.15f, 0.1313f),
			new SharpDX.Color(0f, 1f, 1f),
			new SharpDX.Color(0.5f, 1f, 1f),
			new SharpDX.Color(0f, 0.65f, 0.65f),
			new SharpDX.Color(0.325f, 0.65f, 0.65f),
			new SharpDX.Color(0f, 0.5f, 0.5f),
			new SharpDX.Color(0.25f, 0.5f, 0.5f),
			new SharpDX.Color(0f, 0.3f, 0.3f),
			new SharpDX.Color(0.15f, 0.3f, 0.3f),
			new SharpDX.Color(0f, 0.15f, 0.15f),
			new SharpDX.Color(0.075f, 0.15f, 0.15f),
			new SharpDX.Color(0f, 0.75f, 1f),
			new SharpDX.Color(0.5f, 0.875f, 1f),
			new SharpDX.Color(0f, 0.4875f, 0.65f),
			new SharpDX.Color(0.325f, 0.5688f, 0.65f),
			new SharpDX.Color(0f, 0.375f, 0.5f),
			new SharpDX.Color(0.25f, 0.4375f, 0.5f),
			new SharpDX.Color(0f, 0.225f, 0.3f),
			new SharpDX.Color(0.15f, 0.2625f, 0.3f),
			new SharpDX.Color(0f, 0.1125f, 0.15f),
			new SharpDX.Color(0.075f, 0.1313f, 0.15f),
			new SharpDX.Color(0f, 0.5f, 1f),
			new SharpDX.Color(0.5f, 0.75f, 1f),
			new SharpDX.Color(0f, 0.325f, 0.65f),
			new SharpDX.Color(0.325f, 0.4875f, 0.65f),
			new SharpDX.Color(0f, 0.25f, 0.5f),
			new SharpDX.Color(0.25f, 0.375f, 0.5f),
			new SharpDX.Color(0f, 0.15f, 0.3f),
			new SharpDX.Color(0.15f, 0.225f, 0.3f),
			new SharpDX.Color(0f, 0.075f, 0.15f),
			new SharpDX.Color(0.075f, 0.1125f, 0.15f),
			new SharpDX.Color(0f, 0.25f, 1f),
			new SharpDX.Color(0.5f, 0.625f, 1f),
			new SharpDX.Color(0f, 0.1625f, 0.65f),
			new SharpDX.Color(0.325f, 0.4063f, 0.65f),
			new SharpDX.Color(0f, 0.125f, 0.5f),
			new SharpDX.Color(0.25f, 0.3125f, 0.5f),
			new SharpDX.Color(0f, 0.075f, 0.3f),
			new SharpDX.Color(0.15f, 0.1875f, 0.3f),
			new SharpDX.Color(0f, 0.0375f, 0.15f),
			new SharpDX.Color(0.075f, 0.0938f, 0.15f),
			new SharpDX.Color(0f, 0f, 1f),
			new SharpDX.Color(0.5f, 0.5f, 1f),
			new SharpDX.Color(0f, 0f, 0.65f),
			new SharpDX.Color(0.325f, 0.325f, 0.65f),
			new SharpDX.Color(0f, 0f, 0.5f),
			new SharpDX.Color(0.25f, 0.25f, 0.5f),
			new SharpDX.Color(0f, 0f, 0.3f),
			new SharpDX.Color(0.15f, 0.15f, 0.3f),
			new SharpDX.Color(0f, 0f, 0.15f),
			new SharpDX.Color(0.075f, 0.075f, 0.15f),
			new SharpDX.Color(0.25f, 0f, 1f),
			new SharpDX.Color(0.625f, 0.5f, 1f),
			new SharpDX.Color(0.1625f, 0f, 0.65f),
			new SharpDX.Color(0.4063f, 0.325f, 0.65f),
			new SharpDX.Color(0.125f, 0f, 0.5f),
			new SharpDX.Color(0.3125f, 0.25f, 0.5f),
			new SharpDX.Color(0.075f, 0f, 0.3f),
			new SharpDX.Color(0.1875f, 0.15f, 0.3f),
			new SharpDX.Color(0.0375f, 0f, 0.15f),
			new SharpDX.Color(0.0938f, 0.075f, 0.15f),
			new SharpDX.Color(0.5f, 0f, 1f),
			new SharpDX.Color(0.75f, 0.5f, 1f),
			new SharpDX.Color(0.325f, 0f, 0.65f),
			new SharpDX.Color(0.4875f, 0.325f, 0.65f),
			new SharpDX.Color(0.25f, 0f, 0.5f),
			new SharpDX.Color(0.375f, 0.25f, 0.5f),
			new SharpDX.Color(0.15f, 0f, 0.3f),
			new SharpDX.Color(0.225f, 0.15f, 0.3f),
			new SharpDX.Color(0.075f, 0f, 0.15f),
			new SharpDX.Color(0.1125f, 0.075f, 0.15f),
			new SharpDX.Color(0.75f, 0f, 1f),
			new SharpDX.Color(0.875f, 0.5f, 1f),
			new SharpDX.Color(0.4875f, 0f, 0.65f),
			new SharpDX.Color(0.5688f, 0.325f, 0.65f),
			new SharpDX.Color(0.375f, 0f, 0.5f),
			new SharpDX.Color(0.4375f, 0.25f, 0.5f),
			new SharpDX.Color(0.225f, 0f, 0.3f),
			new SharpDX.Color(0.2625f, 0.15f, 0.3f),
			new SharpDX.Color(0.1125f, 0f, 0.15f),
			new SharpDX.Color(0.1313f, 0.075f, 0.15f),
			new SharpDX.Color(1f, 0f, 1f),
			new SharpDX.Color(1f, 0.5f, 1f),
			new SharpDX.Color(0.65f, 0f, 0.65f),
			new SharpDX.Color(0.65f, 0.325f, 0.65f),
			new SharpDX.Color(0.5f, 0f, 0.5f),
			new SharpDX.Color(0.5f, 0.25f, 0.5f),
			new SharpDX.Color(0.3f, 0f, 0.3f),
			new SharpDX.Color(0.3f, 0.15f, 0.3f),
			new SharpDX.Color(0.15f, 0f, 0.15f),
			new SharpDX.Color(0.15f, 0.075f, 0.15f),
			new SharpDX.Color(1f, 0f, 0.75f),
			new SharpDX.Color(1f, 0.5f, 0.875f),
			new SharpDX.Color(0.65f, 0f, 0.4875f),
			new SharpDX.Color(0.65f, 0.325f, 0.5688f),
			new SharpDX.Color(0.5f, 0f, 0.375f),
			new SharpDX.Color(0.5f, 0.25f, 0.4375f),
			new SharpDX.Color(0.3f, 0f, 0.225f),
			new SharpDX.Color(0.3f, 0.15f, 0.2625f),
			new SharpDX.Color(0.15f, 0f, 0.1125f),
			new SharpDX.Color(0.15f, 0.075f, 0.1313f),
			new SharpDX.Color(1f, 0f, 0.5f),
			new SharpDX.Color(1f, 0.5f, 0.75f),
			new SharpDX.Color(0.65f, 0f, 0.325f),
			new SharpDX.Color(0.65f, 0.325f, 0.4875f),
			new SharpDX.Color(0.5f, 0f, 0.25f),
			new SharpDX.Color(0.5f, 0.25f, 0.375f),
			new SharpDX.Color(0.3f, 0f, 0.15f),
			new SharpDX.Color(0.3f, 0.15f, 0.225f),
			new SharpDX.Color(0.15f, 0f, 0.075f),
			new SharpDX.Color(0.15f, 0.075f, 0.1125f),
			new SharpDX.Color(1f, 0f, 0.25f),
			new SharpDX.Color(1f, 0.5f, 0.625f),
			new SharpDX.Color(0.65f, 0f, 0.1625f),
			new SharpDX.Color(0.65f, 0.325f, 0.4063f),
			new SharpDX.Color(0.5f, 0f, 0.125f),
			new SharpDX.Color(0.5f, 0.25f, 0.3125f),
			new SharpDX.Color(0.3f, 0f, 0.075f),
			new SharpDX.Color(0.3f, 0.15f, 0.1875f),
			new SharpDX.Color(0.15f, 0f, 0.0375f),
			new SharpDX.Color(0.15f, 0.075f, 0.0938f),
			new SharpDX.Color(0.33f, 0.33f, 0.33f),
			new SharpDX.Color(0.464f, 0.464f, 0.464f),
			new SharpDX.Color(0.598f, 0.598f, 0.598f),
			new SharpDX.Color(0.732f, 0.732f, 0.732f),
			new SharpDX.Color(0.866f, 0.866f, 0.866f),
			new SharpDX.Color(1f, 1f, 1f)
		};

		/// <summary>
		/// Strokes the outline of an already built geometry; it returns without drawing when the
		/// factory, target or geometry is null, but the brush is not checked.
		/// </summary>
		public void Render(Factory d2DFactory, RenderTarget renderTarget, Geometry geometry, SharpDX.Direct2D1.Brush brush, float lineWidth, AntialiasMode mode)
		{
			if (d2DFactory == null || renderTarget == null || geometry == null)
			{
				return;
			}

			try
			{
				// In Direct2D a DPI of zero on both axes makes the render target use the factory's
				// system DPI.
				renderTarget.DotsPerInch = new Size2F(0f, 0f);
				// The antialias mode stays set on the target after this call and affects later
				// drawing on it.
				renderTarget.AntialiasMode = mode;
				// DrawGeometry draws only the stroke, so the winding fill mode of the group built
				// below does not change what appears here.
				renderTarget.DrawGeometry(geometry, brush, lineWidth);
			}
			catch (Exception ex)
			{
				// A failed draw is logged and swallowed, so the caller sees no error.
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Entry point for a whole model: it starts the recursion with scale 1.0 on both axes and
		/// the model's own units, so only nested block inserts change the scale. It returns null
		/// for a null factory or model, a missing entity container, an error, or a container that
		/// yields no geometry.
		/// </summary>
		public Geometry CreateGeometry(Factory d2DFactory, DxfModel model, double globalOffsetX, double globalOffsetY)
		{
			if (d2DFactory == null || model == null)
			{
				return null;
			}

			if (model.EntityContainer == null)
			{
				return null;
			}

			Geometry ret = null;

			try
			{
				ret = CreateGeometry(d2DFactory, model.EntityContainer, globalOffsetX, globalOffsetY, 1.0, 1.0, model.Units);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return ret;
		}

		/// <summary>
		/// Returns the mean of each entity's reference points: the centres of arcs, ellipses and
		/// circles, every polyline vertex and both line endpoints. Values are taken raw, without
		/// the unit conversion or scaling that CreateGeometry applies. Example: a line from (0,0)
		/// to (4,0) and a circle centred at (2,6) give sums x 6, y 6 over 3 points, so (2,2). Text
		/// and block inserts add nothing, and inserted blocks are not searched.
		/// </summary>
		public Point2D CalculateGeometryGlobalOffset(Factory d2DFactory, DL_EntityContainer container)
		{
			Point2D ret = null;

			try
			{
				int count = 0;
				double offsetX = 0;
				double offsetY = 0;

				// A null container makes foreach throw, which the catch turns into a null result.
				foreach (DL_Entity entity in container)
				{
					DL_ArcData arcData = entity as DL_ArcData;
					DL_EllipseData ellipseData = entity as DL_EllipseData;
					DL_CircleData circleData = entity as DL_CircleData;
					DL_PolylineData polylineData = entity as DL_PolylineData;
					DL_LineData lineData = entity as DL_LineData;

					// The else-if order decides which branch wins if an entity matches more than
					// one of the casts above.
					if (arcData != null)
					{
						offsetX += arcData.CentreX;
						offsetY += arcData.CentreY;
						count += 1;
					}
					else if (ellipseData != null)
					{
						offsetX += ellipseData.CentreX;
						offsetY += ellipseData.CentreY;
						count += 1;
					}
					else if (circleData != null)
					{
						offsetX += circleData.CentreX;
						offsetY += circleData.CentreY;
						count += 1;
					}
					else if (polylineData != null)
					{
						// A polyline is weighted by its vertex count, so a long polyline pulls the
						// mean more than a single circle does.
						foreach (DL_VertexData vertex in polylineData.Vertices)
						{
							offsetX += vertex.X;
							offsetY += vertex.Y;
							count += 1;
						}
					}
					else if (lineData != null)
					{
						offsetX += lineData.X1;
						offsetY += lineData.Y1;
						count += 1;
						offsetX += lineData.X2;
						offsetY += lineData.Y2;
						count += 1;
					}
				}

				// With no counted points, count is zero and dividing doubles gives NaN rather than
				// an exception, so the returned point has NaN coordinates.
				offsetX /= count;
				offsetY /= count;

				ret = new Point2D(offsetX, offsetY);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return ret;
		}

		/// <summary>
		/// Recursive builder: xOffset and yOffset are added after scaling, and xScale and yScale
		/// multiply converted coordinates, so each nested level receives the product of all the
		/// scales above it. Builders that return null are skipped, and text entities never produce
		/// geometry.
		/// </summary>
		Geometry CreateGeometry(Factory d2DFactory, DL_EntityContainer container, double xOffset, double yOffset, double xScale, double yScale, Unit modelUnits)
		{
			Geometry ret = null;

			try
			{
				List<Geometry> childGeometries = new List<Geometry>();

				// Each entity gets at most one geometry, except an insert, which gets one per row
				// and column copy.
				foreach (DL_Entity entity in container)
				{
					Geometry childGeo = null;

					DL_ArcData arcData = entity as DL_ArcData;
					DL_EllipseData ellipseData = entity as DL_EllipseData;
					DL_CircleData circleData = entity as DL_CircleData;
					DL_PolylineData polylineData = entity as DL_PolylineData;
					DL_LineData lineData = entity as DL_LineData;
					DL_MTextData mTextEntity = entity as DL_MTextData;
					DL_TextData textEntity = entity as DL_TextData;
					DL_InsertData insertData = entity as DL_InsertData;

					if (arcData != null)
					{
						childGeo = DxfArc.CreateGeometry(d2DFactory, arcData, xOffset, yOffset, xScale, yScale, modelUnits);
						if (childGeo != null)
						{
							childGeometries.Add(childGeo);
						}
					}
					else
					if (ellipseData != null)
					{
						childGeo = DxfEllipse.CreateGeometry(d2DFactory, ellipseData, xOffset, yOffset, xScale, yScale, modelUnits);
						if (childGeo != null)
						{
							childGeometries.Add(childGeo);
						}
					}
					else
					if (circleData != null)
					{
						childGeo = DxfCircle.CreateGeometry(d2DFactory, circleData, xOffset, yOffset, xScale, yScale, modelUnits);
						if (childGeo != null)
						{
							childGeometries.Add(childGeo);
						}
					}
					else
					if (polylineData != null)
					{
						childGeo = DxfPolyline.CreateGeometry(d2DFactory, polylineData, xOffset, yOffset, xScale, yScale, modelUnits);
						if (childGeo != null)
						{
							childGeometries.Add(childGeo);
						}
					}
					else
					if (lineData != null)
					{
						childGeo = DxfLine.CreateGeometry(d2DFactory, lineData, xOffset, yOffset, xScale, yScale, modelUnits);
						if (childGeo != null)
						{
							childGeometries.Add(childGeo);
						}
					}
					else
					if (mTextEntity == null && textEntity == null && insertData != null && insertData.Block != null)
					{
						// A row or column count of zero or below skips the loops, so the insert
						// adds nothing.
						int numColumns = insertData.NumberOfColumns;
						int numRows = insertData.NumberOfRows;
						// Spacing is converted to internal units once here and multiplied by the
						// copy index and the scale inside the loop.
						double rowSpacing = ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.RowSpacing);
						double colSpacing = ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.ColumnSpacing);

						for (int row = 0; row < numRows; row++)
						{
							for (int col = 0; col < numColumns; col++)
							{
								// The insert location and the column and row spacing go through
								// unit conversion and this level's scale, like any other point.
								// Example: location X 5, col 2, spacing 10, scale 1 → offset +
								// converted (5 + 20).
								PointF blockOffsetPt = new PointF((float)(xOffset + (ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.InsertLocationX) + col * colSpacing) * xScale), (float)(yOffset + (ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.InsertLocationY) + row * rowSpacing) * yScale));
								// Each copy is rotated about its own insertion point, with degrees
								// turned into radians, for example 90 degrees gives pi/2. The base
								// point offset passed below puts the block's base point on the
								// insertion point: with base point X 2, insert scale 3 and level
								// scale 1, the block origin sits 6 left of the insertion point,
								// and the base point lands at (blockX − 6) + 2 × 3 = blockX.
								Matrix3x2 tfmd = Matrix3x2.Rotation((float)(insertData.AngleDegrees * Math.PI / 180.0), new Vector2(blockOffsetPt.X, blockOffsetPt.Y));
								// The nested call gets the insert's own scale multiplied by this
								// level's scale, and an offset that puts the block's base point on
								// the insertion point.
								Geometry geo = CreateGeometry(d2DFactory, insertData.Block.EntityContainer, blockOffsetPt.X - ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.Block.Bpx) * xScale * insertData.ScaleX, blockOffsetPt.Y - ChartUnits.ConvertDisplayToInternalValue(modelUnits, insertData.Block.Bpy) * yScale * insertData.ScaleY, xScale * insertData.ScaleX, yScale * insertData.ScaleY, modelUnits);
								// A block that yields no geometry, for example one holding only
								// text, adds no copy.
								if (geo != null)
								{
									// The transformed geometry keeps its own COM reference to the
									// nested result, so releasing the local wrapper right after
									// does not invalidate the copy.
									TransformedGeometry newChildGeo = new TransformedGeometry(d2DFactory, geo, tfmd);
									childGeometries.Add(newChildGeo as Geometry);
									geo.Dispose();
								}
							}
						}
					}
				}

				// An empty container, or one with nothing drawable, returns null rather than an
				// empty group.
				if (childGeometries.Count > 0)
				{
					// The group holds its own references to the children, so releasing them
					// afterwards leaves the returned group as the only holder; the caller owns it
					// and must dispose it.
					ret = new GeometryGroup(d2DFactory, FillMode.Winding, childGeometries.ToArray());
					foreach (Geometry childGeo in childGeometries)
					{
						childGeo.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception makes this level return null even if some children were already
				// built, and a parent insert then skips this block.
				WindowsEvent.Log(ex);
			}

			return ret;
		}
	}
}
