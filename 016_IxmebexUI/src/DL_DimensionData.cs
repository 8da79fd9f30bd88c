/*
 * Holds the general dimension settings: definition point, text middle point, type, attachment
 * point, line spacing, text, style and angle, on a serializable DL_Entity. All of them are filled
 * through the single thirteen-argument constructor, which copies values without checks.
 */
using System;

/**
 * All kinds of dimensions.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimensionData : DL_Entity 
	{
		/// <summary>
		/// Text is a public field rather than a property like the other members, so it is read and
		/// written directly, and it is null whenever dText is.
		/// </summary>
		public string Text;
		
		public DL_DimensionData(double ddpx, double ddpy, double ddpz,
		                        double dmpx, double dmpy, double dmpz,
		                        int dType,
		                        int dAttachmentPoint,
		                        int dLineSpacingStyle,
		                        double dLineSpacingFactor,
		                        string dText,
		                        string dStyle,
		                        double dAngle) 
		{
			this.DefinitionPointX = ddpx;
			this.DefinitionPointY = ddpy;
			this.DefinitionPointZ = ddpz;
			this.MiddleTextPointX = dmpx;
			this.MiddleTextPointY = dmpy;
			this.MiddleTextPointZ = dmpz;
			// dType, dAttachmentPoint and dLineSpacingStyle are stored as raw ints with no range
			// enforced, so an out-of-range code passes through unchanged.
			this.DimensionType = dType;
			this.AttachmentPoint = dAttachmentPoint;
			this.LineSpacingStyle = dLineSpacingStyle;
			this.LineSpacingFactor = dLineSpacingFactor;
			this.Text = dText;
			this.Style = dStyle;
			this.AngleDegrees = dAngle;
		}

		/*! Definition point: X value */
		public double DefinitionPointX { get; set; }
		public double DefinitionPointY { get; set; }
		public double DefinitionPointZ { get; set; }
		/*! Middle point of dimension text: X value */
		public double MiddleTextPointX { get; set; }
		public double MiddleTextPointY { get; set; }
		public double MiddleTextPointZ { get; set; }
		/*! Dimension type. */
		public int DimensionType { get; set; }
		/*! Attachment point */
		public int AttachmentPoint { get; set; }
		/*! Line spacing style: 1 - at least, 2 - exact */
		public int LineSpacingStyle { get; set; }
		/*! Line spacing factor */
		public double LineSpacingFactor { get; set; }
		/*! Text style */
		public string Style { get; set; }
		/*! Rotation angle */
		public double AngleDegrees { get; set; }
	}
}
