/*
 * Stores the three definition points of a three-point angular dimension as settable X, Y and Z
 * doubles on a serializable DL_Entity, with no logic beyond the constructor's plain copying.
 */
using System;

/**
 * Angular3P dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimAngular3PData : DL_Entity 
	{
		/// <summary>
		/// Arguments come three per point in X, Y, Z order, so ddpx2, ddpy2 and ddpz2 fill point 2;
		/// nothing is checked, so a swapped argument is stored as given.
		/// </summary>
		public DL_DimAngular3PData(double ddpx1, double ddpy1, double ddpz1,
		                           double ddpx2, double ddpy2, double ddpz2,
		                           double ddpx3, double ddpy3, double ddpz3) 
		{
			this.DefinitionPointX1 = ddpx1;
			this.DefinitionPointY1 = ddpy1;
			this.DefinitionPointZ1 = ddpz1;
			this.DefinitionPointX2 = ddpx2;
			this.DefinitionPointY2 = ddpy2;
			this.DefinitionPointZ2 = ddpz2;
			this.DefinitionPointX3 = ddpx3;
			this.DefinitionPointY3 = ddpy3;
			this.DefinitionPointZ3 = ddpz3;
		}

		/*! Definition point 1: X value */
		public double DefinitionPointX1 { get; set; }
		public double DefinitionPointY1 { get; set; }
		public double DefinitionPointZ1 { get; set; }
		/*! Definition point 2: X value */
		public double DefinitionPointX2 { get; set; }
		public double DefinitionPointY2 { get; set; }
		public double DefinitionPointZ2 { get; set; }
		/*! Definition point 3: X value */
		public double DefinitionPointX3 { get; set; }
		public double DefinitionPointY3 { get; set; }
		public double DefinitionPointZ3 { get; set; }
	}
}
