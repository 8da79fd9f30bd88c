/*
 * Stores an aligned dimension's two extension points as settable X, Y and Z doubles on a
 * serializable DL_Entity. The constructor copies depx1..depz1 into point 1 and depx2..depz2 into
 * point 2, with no checks.
 */
using System;

/**
 * Aligned dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimAlignedData : DL_Entity 
	{
		public DL_DimAlignedData(double depx1, double depy1, double depz1,
		                         double depx2, double depy2, double depz2) 
		{
			this.ExtensionPointX1 = depx1;
			this.ExtensionPointY1 = depy1;
			this.ExtensionPointZ1 = depz1;
			this.ExtensionPointX2 = depx2;
			this.ExtensionPointY2 = depy2;
			this.ExtensionPointZ2 = depz2;
		}

		/*! Extension point 1: X value */
		public double ExtensionPointX1 { get; set; }
		public double ExtensionPointY1 { get; set; }
		public double ExtensionPointZ1 { get; set; }
		/*! Extension point 2: X value */
		public double ExtensionPointX2 { get; set; }
		public double ExtensionPointY2 { get; set; }
		public double ExtensionPointZ2 { get; set; }
	}
}
