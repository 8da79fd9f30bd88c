/*
 * Holds an image entity on a serializable DL_Entity: a file reference string, an insertion point,
 * U and V vectors, an integer width and height, and brightness, contrast and fade values.
 */
using System;

/**
 * Image entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_ImageData : DL_Entity 
	{
		/// <summary>
		/// The fifteen arguments map in order: the reference first, then the point, U vector and V
		/// vector as X, Y, Z triples, then width, height, brightness, contrast and fade; nothing is
		/// validated.
		/// </summary>
		public DL_ImageData(string iref,
		                    double iipx, double iipy, double iipz,
		                    double iux, double iuy, double iuz,
		                    double ivx, double ivy, double ivz,
		                    int iwidth, int iheight,
		                    int ibrightness, int icontrast, int ifade) 
		{
			this.ImageFileReference = iref;
			this.InsertPointX = iipx;
			this.InsertPointY = iipy;
			this.InsertPointZ = iipz;
			this.UVectorX = iux;
			this.UVectorY = iuy;
			this.UVectorZ = iuz;
			this.VVectorX = ivx;
			this.VVectorY = ivy;
			this.VVectorZ = ivz;
			this.Width = iwidth;
			this.Height = iheight;
			this.Brightness = ibrightness;
			this.Contrast = icontrast;
			this.Fade = ifade;
		}

		public string ImageFileReference { get; set; }
		public double InsertPointX { get; set; }
		public double InsertPointY { get; set; }
		public double InsertPointZ { get; set; }
		public double UVectorX { get; set; }
		public double UVectorY { get; set; }
		public double UVectorZ { get; set; }
		public double VVectorX { get; set; }
		public double VVectorY { get; set; }
		public double VVectorZ { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Brightness { get; set; }
		public int Contrast { get; set; }
		public int Fade { get; set; }
	}
}
