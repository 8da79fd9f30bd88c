using System;

/**
 * Insert data.
 */
namespace Ixmebex.UI
{
	/// <summary>
	/// Block reference read from a drawing file, with scale, rotation and an optional grid of
	/// columns and rows.
	/// </summary>
	[Serializable]
	public class DL_InsertData : DL_Entity 
	{
		/// <summary>
		/// DxfModel.AddInsert looks this name up in the block container, so it has to match the
		/// name the block was added under.
		/// </summary>
		public string ReferredBlockName;
		public double InsertLocationX;
		public double InsertLocationY;
		public double InsertLocationZ;
		public double ScaleX;
		public double ScaleY;
		public double ScaleZ;
		/// <summary>
		/// Held in degrees, while the text entities hold their rotation in radians.
		/// </summary>
		public double AngleDegrees;
		/// <summary>
		/// Column and row counts and spacings describe a grid of copies of the block, which the
		/// spacings place apart from one another.
		/// </summary>
		public int NumberOfColumns;
		public int NumberOfRows;
		public double ColumnSpacing;
		public double RowSpacing;

		/*!
		 * Constructor.
		 *
		 * @param iName Name of the block to insert.
		 * @param iipx X Insertion point.
		 * @param iipy Y Insertion point.
		 * @param iipz Z Insertion point.
		 * @param isx x scale factor.
		 * @param isy y scale factor.
		 * @param isz z scale factor.
		 * @param iAngle rotation angle of the block reference.
		 * @param iCols Column count.
		 * @param iRows Row count.
		 * @param iColSp Column spacing.
		 * @param iRowSp Row spacing.
		 */
		public DL_InsertData(string iName,
		                     double iipx,
		                     double iipy,
		                     double iipz,
		                     double isx,
		                     double isy,
		                     double isz,
		                     double iAngle,
		                     int iCols,
		                     int iRows,
		                     double iColSp,
		                     double iRowSp) 
		{
			this.ReferredBlockName = iName;
			this.InsertLocationX = iipx;
			this.InsertLocationY = iipy;
			this.InsertLocationZ = iipz;
			this.ScaleX = isx;
			this.ScaleY = isy;
			this.ScaleZ = isz;
			this.AngleDegrees = iAngle;
			this.NumberOfColumns = iCols;
			this.NumberOfRows = iRows;
			this.ColumnSpacing = iColSp;
			this.RowSpacing = iRowSp;
		}
	}
}
