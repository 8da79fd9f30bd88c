/*
 * Holds an ellipse's centre, major axis vector, minor-to-major ratio and start and end angles on a
 * serializable DL_Entity, and the constructor copies the nine arguments unchanged.
 */
using System;

/**
 * Ellipse data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_EllipseData : DL_Entity 
	{
		public DL_EllipseData(double ecx, double ecy, double ecz,
		                      double emx, double emy, double emz,
		                      double eRatio, double eAngle1, double eAngle2)
		{
			this.CentreX = ecx;
			this.CentreY = ecy;
			this.CentreZ = ecz;
			this.MajorAxisVectorX = emx;
			this.MajorAxisVectorY = emy;
			this.MajorAxisVectorZ = emz;
			this.MinorToMajorRatio = eRatio;
			// eAngle1 and eAngle2 are stored as radians without conversion, unlike the
			// degree-named angles of the dimension and hatch types.
			this.StartRadians = eAngle1;
			this.EndRadians = eAngle2;
		}

		public double CentreX { get; set; }
		public double CentreY { get; set; }
		public double CentreZ { get; set; }
		public double MajorAxisVectorX { get; set; }
		public double MajorAxisVectorY { get; set; }
		public double MajorAxisVectorZ { get; set; }
		public double MinorToMajorRatio { get; set; }
		public double StartRadians { get; set; }
		public double EndRadians { get; set; }
	}
}
