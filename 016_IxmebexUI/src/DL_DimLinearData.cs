/*
 * Holds a linear dimension's two extension points, its rotation angle and its oblique angle on a
 * serializable DL_Entity. The constructor copies each argument into the matching property without
 * conversion or checks.
 */
using System;

/**
 * Linear dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimLinearData : DL_Entity 
	{
		public DL_DimLinearData(double ddpx1, double ddpy1, double ddpz1,
		                        double ddpx2, double ddpy2, double ddpz2,
		                        double dAngle,
		                        double dOblique) 
		{
			this.ExtensionPointX1 = ddpx1;
			this.ExtensionPointY1 = ddpy1;
			this.ExtensionPointZ1 = ddpz1;
			this.ExtensionPointX2 = ddpx2;
			this.ExtensionPointY2 = ddpy2;
			this.ExtensionPointZ2 = ddpz2;
			// dAngle and dOblique are stored as passed and nothing here converts units, so callers
			// supply degrees to match the property names.
			this.AngleDegrees = dAngle;
			this.ObliqueAngleDegrees = dOblique;
		}

		/*! Extension point 1: X value */
		public double ExtensionPointX1 { get; set; }
		public double ExtensionPointY1 { get; set; }
		public double ExtensionPointZ1 { get; set; }
		/*! Extension point 2: X value */
		public double ExtensionPointX2 { get; set; }
		public double ExtensionPointY2 { get; set; }
		public double ExtensionPointZ2 { get; set; }
		/*! Rotation angle in degrees */
		public double AngleDegrees { get; set; }
		public double ObliqueAngleDegrees { get; set; }
	}
}
