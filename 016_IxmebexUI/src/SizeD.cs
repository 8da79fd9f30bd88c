namespace Ixmebex.UI
{
	/// <summary>
	/// A width and height in double precision (metres for scalable shapes).
	/// </summary>
	public class SizeD
	{
		public SizeD(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; set; }
		public double Height { get; set; }
	}
}
