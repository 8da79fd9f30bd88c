/*
 * Holds a leader's flags, path type, text annotation size and vertex count on a serializable
 * DL_Entity, and the constructor copies its eight arguments unchanged.
 */
using System;

/**
 * Leader data.
 */
namespace Ixmebex.UI
{
	[Serializable]
	public class DL_LeaderData : DL_Entity 
	{
		public DL_LeaderData(int lArrowHeadFlag, int lLeaderPathType,
		                     int lLeaderCreationFlag, int lHooklineDirectionFlag,
		                     int lHooklineFlag, double lTextAnnotationHeight,
		                     double lTextAnnotationWidth, int lNumber) 
		{
			this.ArrowHeadFlag = lArrowHeadFlag;
			this.LeaderPathType = lLeaderPathType;
			this.LeaderCreationFlag = lLeaderCreationFlag;
			this.HooklineDirectionFlag = lHooklineDirectionFlag;
			this.HooklineFlag = lHooklineFlag;
			this.TextAnnotationHeight = lTextAnnotationHeight;
			this.TextAnnotationWidth = lTextAnnotationWidth;
			// The last argument, lNumber, becomes NumberVertices, which is only a count, since
			// this class stores no vertex coordinates.
			this.NumberVertices = lNumber;
		}

		/// <summary>
		/// The flag and path-type properties are plain ints with no range checks.
		/// </summary>
		public int ArrowHeadFlag { get; set; }
		public int LeaderPathType { get; set; }
		public int LeaderCreationFlag { get; set; }
		public int HooklineDirectionFlag { get; set; }
		public int HooklineFlag { get; set; }
		public double TextAnnotationHeight { get; set; }
		public double TextAnnotationWidth { get; set; }
		public int NumberVertices { get; set; }
	}
}
