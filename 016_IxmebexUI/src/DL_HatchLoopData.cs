/*
 * Holds the edge count of one hatch loop on a serializable DL_Entity, and the parameterless
 * constructor leaves that count at zero.
 */
using System;

/**
 * Hatch loop data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_HatchLoopData : DL_Entity 
	{
		public DL_HatchLoopData()
		{}

		public DL_HatchLoopData(int hNumEdges) 
		{
			this.NumEdges = hNumEdges;
		}

		public int NumEdges { get; set; }
	}
}
