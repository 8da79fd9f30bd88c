namespace Ixmebex
{
	/// <summary>
	/// A position in model metres with a height (Z), as kept in a chart object's position history.
	/// </summary>
	public class Point3D
	{
		public Point3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
	}
}
