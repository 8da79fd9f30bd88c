/*
 * Describes one hatch boundary edge, either a line or an arc. The constructor that runs sets
 * EdgeType and decides which coordinate properties are filled, and the rest stay at zero.
 */
using System;

/**
 * Hatch edge data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_HatchEdgeData : DL_Entity 
	{
		public DL_HatchEdgeData() 
		{
			// An empty edge is marked as not fully defined and keeps EdgeType 0.
			this.FullyDefinedEdge = false;
		}

		public DL_HatchEdgeData(double lx1, double ly1, double lx2, double ly2) 
		{
			this.X1 = lx1;
			this.Y1 = ly1;
			this.X2 = lx2;
			this.Y2 = ly2;
			this.EdgeType = 1;
			this.FullyDefinedEdge = true;
		}

		public DL_HatchEdgeData(
			double acx, double acy, double aRadius,
			double aAngle1, double aAngle2, bool aCcw) 
		{
			this.CentreX = acx;
			this.CentreY = acy;
			this.Radius = aRadius;
			this.Angle1Degrees = aAngle1;
			this.Angle2Degrees = aAngle2;
			this.CCW = aCcw;
			// Arc edges get EdgeType 2 and line edges get 1; X1 through Y2 stay zero here.
			this.EdgeType = 2;
			this.FullyDefinedEdge = true;
		}

		public int EdgeType
        {
			get;
			set;
		}

		public bool FullyDefinedEdge { get; set; }
		public double X1 { get; set; }
		public double Y1 { get; set; }
		public double X2 { get; set; }
		public double Y2 { get; set; }
		public double CentreX { get; set; }
		public double CentreY { get; set; }
		public double Radius { get; set; }
		public double Angle1Degrees { get; set; }
		public double Angle2Degrees { get; set; }
		public bool CCW { get; set; }
	}
}
