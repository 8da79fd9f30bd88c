/*
 * Holds an ordinate dimension's two definition points and its x-type flag on a serializable
 * DL_Entity, and the constructor copies all seven arguments into settable properties unchanged.
 */
using System;

/**
 * Ordinate dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimOrdinateData : DL_Entity 
	{
		public DL_DimOrdinateData(double ddpx1, double ddpy1, double ddpz1,
		                          double ddpx2, double ddpy2, double ddpz2, bool dxtype) 
		{
			this.DefinitionPointX1 = ddpx1;
			this.DefinitionPointY1 = ddpy1;
			this.DefinitionPointZ1 = ddpz1;
			this.DefinitionPointX2 = ddpx2;
			this.DefinitionPointY2 = ddpy2;
			this.DefinitionPointZ2 = ddpz2;
			// The bool dxtype is kept as given, and because this is the only constructor, XType is
			// always set explicitly rather than left at its default of false.
			this.XType = dxtype;
		}

		/*! Definition point 1: X value */
		public double DefinitionPointX1 { get; set; }
		public double DefinitionPointY1 { get; set; }
		public double DefinitionPointZ1 { get; set; }
		/*! Definition point 2: X value */
		public double DefinitionPointX2 { get; set; }
		public double DefinitionPointY2 { get; set; }
		public double DefinitionPointZ2 { get; set; }
		/*! x-type dimension */
		public bool XType { get; set; }
	}
}
