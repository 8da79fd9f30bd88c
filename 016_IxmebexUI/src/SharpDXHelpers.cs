using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;

namespace SharpDXHelper
{
	/// <summary>
	/// Builds the SharpDX Direct2D description structs from their fields in one call.
	/// </summary>
	public static class SharpDXHelpers
	{
		public static ArcSegment NewArcSegment(RawVector2 point, SharpDX.Size2F size, float rotationAngle, SweepDirection sweepDirection, ArcSize arcSize)
		{
			return new ArcSegment { Point = point, Size = size, RotationAngle = rotationAngle, SweepDirection = sweepDirection, ArcSize = arcSize };
		}

		public static BezierSegment NewBezierSegment(RawVector2 point1, RawVector2 point2, RawVector2 point3)
		{
			return new BezierSegment { Point1 = point1, Point2 = point2, Point3 = point3 };
		}

		public static HwndRenderTargetProperties NewHwndRenderTargetProperties(System.IntPtr hwnd, SharpDX.Size2 pixelSize, PresentOptions presentOptions)
		{
			return new HwndRenderTargetProperties { Hwnd = hwnd, PixelSize = pixelSize, PresentOptions = presentOptions };
		}

		public static StrokeStyleProperties NewStrokeStyleProperties(CapStyle startCap, CapStyle endCap, CapStyle dashCap, LineJoin lineJoin, float miterLimit, DashStyle dashStyle, float dashOffset)
		{
			return new StrokeStyleProperties { StartCap = startCap, EndCap = endCap, DashCap = dashCap, LineJoin = lineJoin, MiterLimit = miterLimit, DashStyle = dashStyle, DashOffset = dashOffset };
		}
	}
}
