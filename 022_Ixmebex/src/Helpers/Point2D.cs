// Point2D: a 2-D point/vector in metres (double precision), used by the chart (016) and by
// XMLHelper (built here, so the type sits in this project). Written from its callers.
namespace Ixmebex.UI
{
    /// <summary>
    /// A class, not a struct: the chart returns null for "no position yet" and compares with null.
    /// </summary>
    public class Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Distance from the origin.
        /// </summary>
        public double Length
        {
            get { return System.Math.Sqrt((X * X) + (Y * Y)); }
        }

        public static Point2D operator +(Point2D a, Point2D b) { return new Point2D(a.X + b.X, a.Y + b.Y); }
        public static Point2D operator -(Point2D a, Point2D b) { return new Point2D(a.X - b.X, a.Y - b.Y); }
        public static Point2D operator *(Point2D a, double d) { return new Point2D(a.X * d, a.Y * d); }
        public static Point2D operator *(double d, Point2D a) { return new Point2D(a.X * d, a.Y * d); }
        /// <summary>
        /// The dot product of two vectors.
        /// </summary>
        public static double operator *(Point2D a, Point2D b) { return (a.X * b.X) + (a.Y * b.Y); }
        public static Point2D operator /(Point2D a, double d) { return new Point2D(a.X / d, a.Y / d); }

        public static implicit operator Point2D(SharpDX.Vector2 v) { return new Point2D(v.X, v.Y); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", X, Y);
        }
    }
}
