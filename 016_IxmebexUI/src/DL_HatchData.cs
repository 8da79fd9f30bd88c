/*
 * Holds a hatch's loop count, solid flag, pattern scale, angle and pattern name on a serializable
 * DL_Entity.
 */
using System;

/**
 * Hatch data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_HatchData : DL_Entity 
	{
		/// <summary>
		/// Leaves every property at its default: zero count, scale and angle, false Solid and a
		/// null Pattern.
		/// </summary>
		public DL_HatchData() 
		{}

		public DL_HatchData(int hNumLoops, bool hSolid,
		                    double hScale,
		                    double hAngle,
		                    string hPattern) 
		{
			this.NumLoops = hNumLoops;
			this.Solid = hSolid;
			this.Scale = hScale;
			this.AngleDegrees = hAngle;
			this.Pattern = hPattern;
		}

		public int NumLoops { get; set; }
		public bool Solid { get; set; }
		public double Scale { get; set; }
		public double AngleDegrees { get; set; }
		public string Pattern { get; set; }
	}
}
