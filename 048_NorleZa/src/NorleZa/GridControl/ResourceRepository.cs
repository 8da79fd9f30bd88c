/*
 * Holds static pools of reusable WPF row and column definitions and grid controls, one list for
 * each kind, all created in the static constructor. Each Get method hands out the first pooled
 * object and removes it from the list, or creates a new one when the list is empty. Nothing here
 * adds objects back, so callers return items through the public list properties. The pools are
 * static and shared by every user of the class.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace NorleZa.GridControl
{
	internal static class ResourceRepository
	{
		/// <summary>
		/// Store and recycling ColumnControl objects.
		/// </summary>
		static List<ColumnDefinition> m_unusedColumnDefinitions = null;
		static List<RowDefinition> m_unusedRowDefinitions = null;

		static List<ColumnControl> m_unusedColumnControls = null;
		/// <summary>
		/// This Cell list and m_unusedCells are separate pools; an item added to one is never
		/// handed out by the other's Get method.
		/// </summary>
		static List<Cell> m_unusedCellControls = null;
		static List<HeaderCell> m_unusedHeaderCells = null;
		static List<HeaderColumn> m_unusedHeaderColumn = null;
		static List<Cell> m_unusedCells = null;

		/// <summary>
		/// A setter replaces the whole pool, and setting it to null makes the matching Get method
		/// throw NullReferenceException.
		/// </summary>
		public static List<ColumnDefinition> UnusedColumnDefinitions
		{
			get { return m_unusedColumnDefinitions; }
			set { m_unusedColumnDefinitions = value;}
		}
		public static List<RowDefinition> UnusedRowDefinitions
		{
			get { return m_unusedRowDefinitions; }
			set { m_unusedRowDefinitions = value;}
		}
		public static List<ColumnControl> UnusedColumnControls
		{
			get { return m_unusedColumnControls; }
			set { m_unusedColumnControls = value;}
		}
		public static List<Cell> UnusedCellControls
		{
			get { return m_unusedCellControls; }
			set { m_unusedCellControls = value;}
		}
		public static List<HeaderCell> UnusedHeaderCells
		{
			get { return m_unusedHeaderCells; }
			set { m_unusedHeaderCells = value;}
		}
		public static List<HeaderColumn> UnusedHeaderColumn
		{
			get { return m_unusedHeaderColumn; }
			set { m_unusedHeaderColumn = value;}
		}
		public static List<Cell> UnusedCells
		{
			get { return m_unusedCells; }
			set { m_unusedCells = value;}
		}

		/// <summary>
		/// This runs before the first access, so the Get methods find empty lists rather than null.
		/// </summary>
		static ResourceRepository()
		{
			m_unusedColumnDefinitions = new List<ColumnDefinition>();
			m_unusedRowDefinitions = new List<RowDefinition>();

			m_unusedColumnControls = new List<ColumnControl>();
			m_unusedCellControls = new List<Cell>();
			m_unusedHeaderCells = new List<HeaderCell>();
			m_unusedHeaderColumn = new List<HeaderColumn>();
			m_unusedCells = new List<Cell>();

		}

		/// <summary>
		/// Section for getting resource!
		/// </summary>

		internal static ColumnDefinition GetColumnDefinition()
		{
			ColumnDefinition temp = null;
			if (m_unusedColumnDefinitions.Count > 0)
			{
				// Reading index 0 and then calling RemoveAt(0) hands objects out in the order they
				// were added, but each removal shifts the remaining elements.
				temp = m_unusedColumnDefinitions[0];
				m_unusedColumnDefinitions.RemoveAt(0);
			}
			else
			{
				temp = new ColumnDefinition();
			}

			return temp;
		}

		internal static RowDefinition GetRowDefinition()
		{
			RowDefinition temp = null;
			if (m_unusedRowDefinitions.Count > 0)
			{
				temp = m_unusedRowDefinitions[0];
				m_unusedRowDefinitions.RemoveAt(0);
			}
			else
			{
				temp = new RowDefinition();
			}

			return temp;
		}
		/// <summary>
		/// This follows the same take-first-or-create pattern as the definition getters.
		/// </summary>
		internal static ColumnControl GetColumnControl()
		{
			ColumnControl temp = null;
			if (m_unusedColumnControls.Count > 0)
			{
				temp = m_unusedColumnControls[0];
				m_unusedColumnControls.RemoveAt(0);
			}
			else
			{
				temp = new ColumnControl();
			}

			return temp;
		}

		/// <summary>
		/// Draws only from UnusedCellControls.
		/// </summary>
		internal static Cell GetCellControl()
		{
			Cell temp = null;
			if (m_unusedCellControls.Count > 0)
			{
				temp = m_unusedCellControls[0];
				m_unusedCellControls.RemoveAt(0);
			}
			else
			{
				temp = new Cell();
			}

			return temp;
		}

		internal static HeaderCell GetHeaderCell()
		{
			HeaderCell temp = null;
			if (m_unusedHeaderCells.Count > 0)
			{
				temp = m_unusedHeaderCells[0];
				m_unusedHeaderCells.RemoveAt(0);
			}
			else
			{
				temp = new HeaderCell();
			}

			return temp;
		}

		internal static HeaderColumn GetHeaderColumn()
		{
			HeaderColumn temp = null;
			if (m_unusedHeaderColumn.Count > 0)
			{
				temp = m_unusedHeaderColumn[0];
				m_unusedHeaderColumn.RemoveAt(0);
			}
			else
			{
				temp = new HeaderColumn();
			}

			return temp;
		}

		/// <summary>
		/// Draws only from UnusedCells, not UnusedCellControls, even though both return Cell.
		/// </summary>
		internal static Cell GetCell()
		{
			Cell temp = null;
			if (m_unusedCells.Count > 0)
			{
				temp = m_unusedCells[0];
				m_unusedCells.RemoveAt(0);
			}
			else
			{
				temp = new Cell();
			}

			return temp;
		}
	}
}
