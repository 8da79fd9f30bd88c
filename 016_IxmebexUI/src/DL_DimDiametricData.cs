/*
 * Holds a diametric dimension's definition point as X, Y and Z doubles plus a leader length on a
 * serializable DL_Entity, and the constructor copies its four arguments unchanged.
 */
using System;

/**
 * Diametric dimension entity.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_DimDiametricData : DL_Entity 
	{
		public DL_DimDiametricData(double ddpx, double ddpy, double ddpz,
		                           double dleader) 
		{
			this.DefinitionPointX = ddpx;
			this.DefinitionPointY = ddpy;
			this.DefinitionPointZ = ddpz;
			this.LeaderLength = dleader;
		}

		/*! Definition point: X value */
		public double DefinitionPointX { get; set; }
		public double DefinitionPointY { get; set; }
		public double DefinitionPointZ { get; set; }
		/*! Leader length */
		public double LeaderLength { get; set; }
	}
}
