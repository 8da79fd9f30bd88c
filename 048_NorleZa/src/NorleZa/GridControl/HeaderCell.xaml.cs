/*
 * Describes a grid column header and how its column is edited. CellInfo holds the bound property
 * name, header text, a CellType kind, a read-only flag, a numeric range and three optional
 * callbacks. Assigning a CellInfo to Info puts its DisplayText into the header's Content; the
 * other fields are only stored for callers to read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for HeaderCell.xaml
    /// </summary>
    public partial class HeaderCell : DataGridColumnHeader
    {
        public HeaderCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Kind stored in CellInfo.CellType; None is what the parameterless CellInfo constructor
        /// sets.
        /// </summary>
        public enum CellType
        {
            None,
            Header,
            IntegerEdit,
            DoubleEdit,
            TextEdit,
            MinuteEdit,
            DropList,
            CheckBox,
            Color,
            CustomControl
        }
        
        /// <summary>
        /// Settings holder with no validation: any range, even Minvalue above MaxValue, and null
        /// callbacks are stored as given.
        /// </summary>
        public class CellInfo
        {
            private bool m_readOnly;
            private string m_propertyName;
            private string m_displayText;
            private CellType m_cellType;
            private double m_dMinvalue;// Integer/Double EditBox min, max value
            private double m_dMaxValue;
            private _ToText m_ToText;
            private _GetOptions m_GetOptions;
            private _ToData m_ToData;

            public bool ReadOnly { get { return m_readOnly; } set { m_readOnly = value; } }
            public string PropertyName { get { return m_propertyName; } set { m_propertyName = value; } }
            public string DisplayText { get { return m_displayText; } set { m_displayText = value; } }
            public CellType CellType { get { return m_cellType; } set { m_cellType = value; } }
            public double Minvalue { get { return m_dMinvalue; } set { m_dMinvalue = value; } }
            public double MaxValue { get { return m_dMaxValue; } set { m_dMaxValue = value; } }
            public _ToText ToText { get { return m_ToText; } set { m_ToText = value; } }
            public _ToData ToData { get { return m_ToData; } set { m_ToData = value; } }
            public _GetOptions GetOptions { get { return m_GetOptions; } set { m_GetOptions = value; } }

            /// <summary>
            /// Uses empty strings rather than null for the names and spans every finite double for
            /// the range; ReadOnly stays false and all three callbacks stay null.
            /// </summary>
            public CellInfo()
            {
                PropertyName = "";
                DisplayText = "";
                CellType = CellType.None;
                Minvalue = double.MinValue;
                MaxValue = double.MaxValue;
            }

            /// <summary>
            /// The range overloads go through the numeric SetInfo and leave the callbacks null;
            /// omitted bounds become double.MinValue and double.MaxValue.
            /// </summary>
            public CellInfo(string propertyName, string displayText, CellType cellType)
            {
                SetInfo(propertyName, displayText, cellType, false, double.MinValue, double.MaxValue);
            }

            public CellInfo(string propertyName, string displayText, CellType cellType, bool readOnly)
            {
                SetInfo(propertyName, displayText, cellType, readOnly, double.MinValue, double.MaxValue);
            }

            public CellInfo(string propertyName, string displayText, CellType cellType, double dMinValue, double dMaxValue)
            {
                SetInfo(propertyName, displayText, cellType, false, dMinValue, dMaxValue);
            }

            public CellInfo(string propertyName, string displayText, CellType cellType, bool readOnly, double dMinValue, double dMaxValue)
            {
                SetInfo(propertyName, displayText, cellType, readOnly, dMinValue, dMaxValue);
            }

            /// <summary>
            /// The callback overloads go through the other SetInfo, which never touches the range,
            /// so Minvalue and MaxValue keep the field default of 0 instead of the full double
            /// range the other constructors use.
            /// </summary>
            public CellInfo(string propertyName, string displayText, CellType cellType, _ToText delegate_ToText, _ToData delegate_ToData, _GetOptions delegate_GetOptions)
            {
                SetInfo(propertyName, displayText, cellType, delegate_ToText, delegate_ToData, delegate_GetOptions, false);
            }

            public CellInfo(string propertyName, string displayText, CellType cellType, _ToText delegate_ToText, _ToData delegate_ToData, _GetOptions delegate_GetOptions, bool readOnly)
            {
                SetInfo(propertyName, displayText, cellType, delegate_ToText, delegate_ToData, delegate_GetOptions, readOnly);
            }

            /// <summary>
            /// Leaves the range as it was, so calling it on an existing CellInfo keeps the earlier
            /// bounds.
            /// </summary>
            public void SetInfo(string propertyName, string displayText, CellType cellType, _ToText delegate_ToText, _ToData delegate_ToData, _GetOptions delegate_GetOptions, bool readOnly)
            {
                PropertyName = propertyName;
                DisplayText = displayText;
                CellType = cellType;
                ReadOnly = readOnly;
                m_ToText = delegate_ToText;
                m_ToData = delegate_ToData;
                m_GetOptions = delegate_GetOptions;
            }

            /// <summary>
            /// Counterpart that sets the range but not the callbacks; on an already configured
            /// instance the existing callbacks are kept.
            /// </summary>
            public void SetInfo(string propertyName, string displayText, CellType cellType, bool readOnly, double dMinValue, double dMaxValue)
            {
                PropertyName = propertyName;
                DisplayText = displayText;
                CellType = cellType;
                ReadOnly = readOnly;
                Minvalue = dMinValue;
                MaxValue = dMaxValue;
            }
        }

        /// <summary>
        /// Each callback receives the CellInfo it serves, so one method can handle several columns
        /// by reading PropertyName or the range.
        /// </summary>
        public delegate string _ToText(CellInfo cellInfo, object data);
        public delegate object _ToData(CellInfo cellInfo, string text);
        public delegate string[] _GetOptions(CellInfo cellInfo);

        private CellInfo m_info;

        /// <summary>
        /// Assigning refreshes the header text at once; a null value throws, since UpdateCellInfo
        /// reads DisplayText unchecked. Later edits to DisplayText on the same CellInfo show only
        /// after Info is assigned again.
        /// </summary>
        public CellInfo Info
        {
            get { return m_info; }
            set 
            { 
                m_info = value;
                UpdateCellInfo();
            }
        }

        private void UpdateCellInfo()
        {
            this.Content = m_info.DisplayText;
        }
    }
}
