using System;

/**
 * MText data.
 */
namespace Ixmebex.UI
{
	/// <summary>
	/// Multi-line text read from a drawing file, with its reference rectangle, attachment point,
	/// flow direction and line spacing.
	/// </summary>
	[Serializable]
	public class DL_MTextData : DL_Entity 
	{
		/// <summary>
		/// Every argument is stored as given. No range is checked, so codes outside the lists below
		/// are kept as they are.
		/// </summary>
		public DL_MTextData(double tipx, double tipy, double tipz,
		                    double tHeight, double tWidth,
		                    int tAttachmentPoint,
		                    int tDrawingDirection,
		                    int tLineSpacingStyle,
		                    double tLineSpacingFactor,
		                    string tText,
		                    string tStyle,
		                    double tAngle) 
		{
			this.InsertLocationX = tipx;
			this.InsertLocationY = tipy;
			this.InsertLocationZ = tipz;
			this.Height = tHeight;
			this.Width = tWidth;
			this.AttachmentPoint = tAttachmentPoint;
			this.DrawingDirection = tDrawingDirection;
			this.LineSpacingStyle = tLineSpacingStyle;
			this.LineSpacingFactor = tLineSpacingFactor;
			this.Text = tText;
			this.Style = tStyle;
			// Held in radians, unlike the rotation of inserts and dimensions, which is held in
			// degrees.
			this.AngleRadians = tAngle;
		}

		/*! Insertion point: X value */
		public double InsertLocationX { get; set; }
		/*! Insertion point: Y value */
		public double InsertLocationY { get; set; }
		/*! Insertion point: Z value */
		public double InsertLocationZ { get; set; }
		/*! Initial text height */
		public double Height { get; set; }
		/*! Reference rectangle width */
		public double Width { get; set; }
		/*! Attachment point: 1 = TopLeft, 2 = TopCenter, 3 = TopRight,
		  4 = MiddleLeft, 5 = MiddleCenter, 6 = MiddleRight,
		  7 = BottomLeft, 8 = BottomCenter, 9 = BottomRight */
		public int AttachmentPoint { get; set; }
		/*! Text flow Direction: 1 = left to right, 3 = top to bottom, 5 = by style */
		public int DrawingDirection { get; set; }
		/*! Line spacing style: 1 - at least, 2 - exact */
		public int LineSpacingStyle { get; set; }
		/*! Line spacing factor */
		public double LineSpacingFactor { get; set; }
		/*! Text string */
		public string Text { get; set; }
		/*! Text style */
		public string Style { get; set; }
		/*! Rotation angle in radians */
		public double AngleRadians { get; set; }
	}
}
