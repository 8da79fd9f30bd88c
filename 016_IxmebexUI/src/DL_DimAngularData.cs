/*
 * Stores the four definition points of an angular dimension as settable X, Y and Z doubles on a
 * serializable DL_Entity. It has the same layout as DL_DimAngular3PData with one more point and no
 * logic beyond copying the constructor arguments.
 */
using System;

/**
 * Angular dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimAngularData : DL_Entity 
	{
		/// <summary>
		/// The twelve arguments map in order to points 1 to 4, three coordinates each, so ddpx4,
		/// ddpy4 and ddpz4 become DefinitionPointX4, Y4 and Z4; values are stored unchanged.
		/// </summary>
		public DL_DimAngularData(double ddpx1, double ddpy1, double ddpz1,
		                         double ddpx2, double ddpy2, double ddpz2,
		                         double ddpx3, double ddpy3, double ddpz3,
		                         double ddpx4, double ddpy4, double ddpz4) 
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
			this.DefinitionPointX4 = ddpx4;
			this.DefinitionPointY4 = ddpy4;
			this.DefinitionPointZ4 = ddpz4;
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
		/*! Definition point 4: X value */
		public double DefinitionPointX4 { get; set; }
		public double DefinitionPointY4 { get; set; }
		public double DefinitionPointZ4 { get; set; }
	}
}
