/*
 * Shows the target concentration that each method channel of an RST method defines for each
 * quality control sample type, in a grid with one column per channel. Assigning DataSource
 * triggers Initialize, which labels and binds the channel columns and then calls RefreshData to
 * rebuild the rows from the method's channels. Rows and cells are plain TableData, RowData and
 * CellData objects, and each cell carries its text and a background brush in Data.
 */
using SyviRix;
using NorleZa;
using RSTReader;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Interaction logic for ControlStandardsSummary.xaml
    /// </summary>
    public partial class ControlStandardsSummary : Grid
    {
        /// <summary>
        /// Method data
        /// </summary>
        public RSTMethod DataSource 
        {
            get { return m_dataSource; }
            // Every assignment rebuilds the headers and rows. A null value leaves the grid as it
            // was.
            set { m_dataSource = value; Initialize(); }
        }
        private RSTMethod m_dataSource;

        private TableData m_tableData = new TableData();

        private static SolidColorBrush m_normalBrush = new SolidColorBrush( Colors.Transparent );
        private static SolidColorBrush m_disabledBrush = new SolidColorBrush( Colors.LightGray );
        private static SolidColorBrush m_excludedBrush = new SolidColorBrush( Colors.LightGray );

        public ControlStandardsSummary()
        {
            InitializeComponent();

            lblHeader.Content = LocalizedStrings.GetLocalizedString("IDS_TRG_CONC_BY_METHOD");

            // DataSource is still null during construction, so this call returns at once and the
            // grid fills only when DataSource is set.
            Initialize();
        }

        private void Initialize()
        {
            if( m_dataSource == null ) return;

            List<RSTMethodChannel> methodChannels = m_dataSource.MethodChannels;

            Style standardAlign = new Style( typeof(TextBlock) );
            standardAlign.Setters.Add( new Setter( TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center ) );
            standardAlign.Setters.Add( new Setter( TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center ) );

            // dgvGrid must define one more column than there are channels, because channel i uses
            // column i+1. Column 0 holds the row names and gets its header only on the first pass,
            // so with no channels it keeps its XAML header.
            for( int i = 0; i < methodChannels.Count; i++ )
            {
                DataGridTextColumn column;
                if( i==0 )
                {
                    column = dgvGrid.Columns[i] as DataGridTextColumn;
                    column.Header = LocalizedStrings.GetLocalizedString("IDS_STD");
                }

                column = dgvGrid.Columns[i+1] as DataGridTextColumn;
                column.Header = LocalizedStrings.GetLocalizedString("IDS_Channel") + " " + ( i+1 ).ToString() + "\r\n" + methodChannels[i].MethodName;
                // Column i+1 binds to cell i+1 because cell 0 of each row is the type name. For
                // example, with two channels a row holds three cells, and the second channel
                // column reads CellInfos[2].
                column.Binding = new Binding("CellInfos[" + (i+1).ToString() + "]");

                // Disable Columns for non enabled methods
                if( !methodChannels[i].Enabled )
                {
                    // Change Column in Read Only
                    column.IsReadOnly = true;
                }
            }

            // Update the data in cells
            RefreshData();
        }

        /// <summary>
        /// Display the RST Method table in a turn array.
        /// Columns (left to right) are the standards and Methods.
        /// Rows are the table Standard Types.
        /// Each Cell Contains the Target Concentration
        /// </summary>
        private void RefreshData()
        {
            // The same list instance is reused, so it is cleared before the rows are added again
            // rather than replaced.
            m_tableData.DataSet.Clear();

            List<RSTMethodChannel> methodChannels = m_dataSource.MethodChannels;

            // List of Standard Types which are Quality Control Rows
            for( int i=0; i<Enums.SampleTypeForCalibrationTable.Length; i++ )
            {
                // Only the types not named in the cases below get a row. The none value, the three
                // standard sample kinds and the calibration verification standard are skipped.
                SampleType standardType = (SampleType) Enums.SampleTypeForCalibrationTable[i].Data;
                switch( standardType )
                {
                    case SampleType.None:
                    case SampleType.StandardSampleNwa:
                    case SampleType.StandardSamplePpm:
                    case SampleType.StandardSamplePpb:
                    case SampleType.CalibrationVerificationStandardSample:
                        break;

                    default:
                        RowData rd = new RowData();

                        // First column to display the name of row
                        rd.CellInfos.Add( new CellData( null, Enums.ToString( standardType ) ) );

                        // Adding Target Concentration for each method channel
                        for( int j=0; j<methodChannels.Count; j++ )
                        {
                            RSTMethodChannel methodChannel = methodChannels[j];
                            // This can be null when the channel has no row for this type. That
                            // cell is still added, shown gray and empty.
                            QualityControlRow standardInfo = methodChannel.GetQualityControlRow( standardType );

                            // Only use method which are enabled
                            Brush background = m_normalBrush;
                            // A missing row or a disabled channel takes the disabled brush first.
                            // Only an enabled channel whose row is not included falls to the
                            // excluded brush.
                            if( standardInfo == null || !methodChannel.Enabled )
                                background = m_disabledBrush;
                            else if( !standardInfo.Included )
                                background = m_excludedBrush;

                            string value = "";
                            // The concentration appears only when the row exists, is included and
                            // its channel is enabled, so every gray cell has empty text.
                            if( standardInfo != null && (standardInfo.Included & methodChannel.Enabled ) )
                                value = standardInfo.TargetConcentration.ToString();
                            rd.CellInfos.Add( new CellData( background, value ) );
                        }

                        m_tableData.DataSet.Add( rd );
                        break;
                }
            }

            // Assigning the same list again does not signal a change, so Items.Refresh makes the
            // grid re-read the rebuilt rows.
            dgvGrid.ItemsSource = m_tableData.DataSet;
            dgvGrid.Items.Refresh();
            dgvGrid.DataContext = m_tableData;
        }

        /// <summary>
        /// Show the row index in the row header
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 0, and the spaces pad the
            // header.
            int idx = e.Row.GetIndex();
            e.Row.Header = "  " + idx.ToString() + "  ";
        }

    }

    public class TableData
    {
        public List<RowData> DataSet
        {
            get { return m_dataSet; }
            set { m_dataSet = value; }
        }
        private List<RowData> m_dataSet = new List<RowData>();
    }

    public class RowData
    {
        public List<CellData> CellInfos
        {
            get { return m_cellInfos; }
            set { m_cellInfos = value; }
        }
        private List<CellData> m_cellInfos = new List<CellData>();
    }

    public class CellData
    {
        public string Text 
        {
            get { return m_text; }
            set { m_text = value; }
        }
        private string m_text;

        public object Data 
        {
            get { return m_data; }
            set { m_data = value; }
        }
        private object m_data;

        public CellData( object data, string text )
        {
            Data = data;
            Text = text;
        }

        public override string ToString()
        {
            // Returning Text lets a column bound to the CellData object itself, as the channel
            // columns are, show the text instead of the type name.
            return Text;
        }
    }
}
