using System;

/**
 * Text data.
 */
namespace Ixmebex.UI
{
	/// <summary>
	/// Single-line text read from a drawing file. It has an insertion point and a separate
	/// alignment point, which justification can put to use.
	/// </summary>
	[Serializable]
	public class DL_TextData : DL_Entity 
	{
		/// <summary>
		/// Every argument is stored as given, with no check on the justification codes or on the
		/// flags.
		/// </summary>
		public DL_TextData(double tipx, double tipy, double tipz,
		                   double tapx, double tapy, double tapz,
		                   double tHeight, double tXScaleFactor,
		                   int tTextGenerationFlags,
		                   int tHJustification, int tVJustification,
		                   string tText, string tStyle,
		                   double tAngle) 
		{
			this.InsertLocationX = tipx;
			this.InsertLocationY = tipy;
			this.InsertLocationZ = tipz;
			this.AlignmentPointX = tapx;
			this.AlignmentPointY = tapy;
			this.AlignmentPointZ = tapz;
			this.Height = tHeight;
			this.XScaleFactor = tXScaleFactor;
			this.TextGenerationFlags = tTextGenerationFlags;
			this.HJustification = tHJustification;
			this.VJustification = tVJustification;
			this.Text = tText;
			this.Style = tStyle;
			// Held in radians, while inserts and dimensions hold their rotation in degrees.
			this.AngleRadians = tAngle;
		}

		/*! Insertion point: X value */
		public double InsertLocationX { get; set; }
		/*! Insertion point: Y value */
		public double InsertLocationY { get; set; }
		/*! Insertion point: Z value */
		public double InsertLocationZ { get; set; }
		/*! Alignment point: X value */
		public double AlignmentPointX { get; set; }
		/*! Alignment point: Y value */
		public double AlignmentPointY { get; set; }
		/*! Alignment point: Z value */
		public double AlignmentPointZ { get; set; }
		/*! Text height */
		public double Height { get; set; }
		/*! Relative X scale factor */
		public double XScaleFactor { get; set; }
		/*! Text generation flags */
		public int TextGenerationFlags { get; set; }
		/*! Horizontal justification: 0: Left, 1: Centre, 2: Right */
		public int HJustification { get; set; }
		/*! Vertical justification: 0 Baseline, 1 Bottom, 2 Middle, 3: Top */
		public int VJustification { get; set; }
		/*! Text string */
		public string Text { get; set; }
		/*! Text style */
		public string Style { get; set; }
		/*! Rotation angle in radians */
		public double AngleRadians { get; set; }
	}
}
