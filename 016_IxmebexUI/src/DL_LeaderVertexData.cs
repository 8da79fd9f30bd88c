/*
 * Holds one leader vertex as X, Y and Z doubles on a serializable DL_Entity.
 */
using System;

/**
 * Leader vertex data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_LeaderVertexData : DL_Entity 
	{
		/// <summary>
		/// Any omitted coordinate defaults to 0.0.
		/// </summary>
		public DL_LeaderVertexData(double px = 0.0, double py = 0.0, double pz = 0.0) 
		{
			this.X = px;
			this.Y = py;
			this.Z = pz;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
	}
}
