/*
 * Builds a Direct2D ellipse geometry from circle data by converting the centre and radius from
 * model units and applying the offset and per-axis scale, so unequal scales give an ellipse.
 */
using System;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDXHelper;

namespace Ixmebex.UI
{
    public class DxfCircle
    {
        public static Geometry CreateGeometry(Factory d2DFactory, DL_CircleData data, double xOffset, double yOffset, double xScale, double yScale, Unit modelUnits)
        {
            EllipseGeometry ellipseGeometry = null;
            try
            {
                var cx = (float)(xOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreX) * xScale);
                var cy = (float)(yOffset + ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.CentreY) * yScale);
                // Absolute scales keep the radii non-negative while the centre still follows a
                // mirrored axis.
                var rx = (float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.Radius) * System.Math.Abs(xScale));
                var ry = (float)(ChartUnits.ConvertDisplayToInternalValue(modelUnits, data.Radius) * System.Math.Abs(yScale));

				Ellipse ellipse = new Ellipse(new Vector2(cx, cy), rx, ry);
				ellipseGeometry = new EllipseGeometry(d2DFactory, ellipse);

            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so null is returned.
                WindowsEvent.Log(ex);
            }
            return ellipseGeometry;
        }
    }
}
