/*
 * Provides a group box for choosing what a print or export includes: sections, sample types,
 * optional method, operator and segmented-graph items, and a grid of result fields. Assigning
 * PrintExportOptions first rewrites the two concentration field titles to carry FinalUnit. It then
 * binds the grid to the field array and makes the object the control's DataContext. FinalUnit must
 * therefore be set before PrintExportOptions for the unit to appear. IsGraphApplicable shows or
 * hides the two graph checkboxes, and ShiftCheckBoxesUp moves the two data checkboxes into grid
 * rows 1 and 2.
 */
using System.Windows;
using System.Windows.Controls;

using TALRARIO.Model;
using SyviRix;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for OptionSelectionForExportPrint.xaml
    /// </summary>
    public partial class OptionSelectionForExportPrint : GroupBox
    {
        /// <summary>
        /// Must not be null when assigned, because OnSetDataSource indexes its field array straight
        /// away.
        /// </summary>
        private PrintExportBase m_printExportOptions;
        private string m_strHeaderTitle;
        /// <summary>
        /// Defaults to false, but the graph checkboxes keep their XAML visibility until the setter
        /// first runs.
        /// </summary>
        private bool m_isGraphApplicable;
        

        /// <summary>
        /// Constructor
        /// </summary>
        public OptionSelectionForExportPrint()
        {
            InitializeComponent();
            SetLocalizedStrings();
            Initialize();
        }

        /// <summary>
        /// Sets the localized strings. 
        /// </summary>
        private void SetLocalizedStrings()
        {
            groupBoxExportOption.Header = LocalizedStrings.GetLocalizedString("IDS_GBOX_EXPORTOPTION");
            groupBoxExportOptionIncludeSection.Header = LocalizedStrings.GetLocalizedString("IDS_INCLUDE_SECTION");
            checkBoxHeaderInformation.Content = LocalizedStrings.GetLocalizedString("IDS_HEAD_INFO");
            checkBoxPeakGraph.Content = LocalizedStrings.GetLocalizedString("IDS_PEAK_GRAPH");
            checkBoxPeakData.Content = LocalizedStrings.GetLocalizedString("IDS_PEAKDATA");
            checkBoxCalibGraph.Content = LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_GRAPH");
            checkBoxCalibrationData.Content = LocalizedStrings.GetLocalizedString("IDS_CALIBRATION_DATA");
            groupBoxExportOptionSampleFilter.Header = LocalizedStrings.GetLocalizedString("IDS_SAMPLE_FILTER");
            checkBoxUnknowns.Content = LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            checkBoxCalibrants.Content = LocalizedStrings.GetLocalizedString("IDS_CALIBRANTS");
            checkBoxBlankBaseline.Content = LocalizedStrings.GetLocalizedString("IDS_BLANK_BASELINE");
            checkBoxQualityControl.Content = LocalizedStrings.GetLocalizedString("IDS_QUALITY_CONTROL");
            groupBoxPeakDataParameters.Header = LocalizedStrings.GetLocalizedString("IDS_PEAK DATA PARAMETERS");
            // Requires the XAML to define at least two grid columns.
            dgvFields.Columns[1].Header = LocalizedStrings.GetLocalizedString("IDS_PRINT_HEADER");
            checkBoxCLPMethod.Content = LocalizedStrings.GetLocalizedString("IDS_PRINT_INCLUDE_METHOD");
            checkBoxCLPOperator.Content = LocalizedStrings.GetLocalizedString("IDS_PRINT_INCLUDE_OPERATOR");
            checkBoxCLPSegmentedGraph.Content = LocalizedStrings.GetLocalizedString("IDS_PRINT_INCLUDE_SEGMENTED_GRAPH");
        }

        /// <summary>
        /// Gets or sets the PrintExportOptions
        /// </summary>
        public PrintExportBase PrintExportOptions
        {
            get
            {
                return m_printExportOptions;
            }
            set
            {
                m_printExportOptions = value;
                // Every assignment rewrites the concentration titles and rebinds, so titles follow
                // the FinalUnit current at that moment.
                OnSetDataSource();
            }
        }

        /// <summary>
        /// Gets or sets whether graphs is applicable or not
        /// </summary>
        public bool IsGraphApplicable
        {
            get
            {
                return m_isGraphApplicable;
            }
            set
            {
                m_isGraphApplicable = value;
                // Visibility changes only here, never at construction.
                OnIsGraphApplicableChange();
            }
        }

        /// <summary>
        /// Gets or sets whether CLP specific print option is required
        /// </summary>
        public bool IsCLPSectionRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Final Unit
        /// </summary>
        public string FinalUnit
        {
            get
            {
                return m_finalUnit;
            }
            set
            {
                m_finalUnit = value;
            }
        }
        /// <summary>
        /// Read only when titles are built. Changing the unit later has no effect until
        /// PrintExportOptions is assigned again.
        /// </summary>
        private string m_finalUnit = "ppb";
   
        /// <summary>
        /// Initialize all variables
        /// </summary>
        private void Initialize()
        {

        }

        /// <summary>
        /// Called when data source is set
        /// </summary>
        private void OnSetDataSource()
        {
            ChangeColumnHeader();

            // Binds the same array whose titles were just rewritten, so the grid shows the
            // unit-suffixed headers.
            dgvFields.ItemsSource = m_printExportOptions.ExportPrintResultFieldArray;
            this.DataContext = m_printExportOptions;
        }

        private void OnIsGraphApplicableChange()
        {
            // Hidden keeps the checkboxes' layout slots, so the remaining boxes do not move on
            // their own.
            checkBoxPeakGraph.Visibility = m_isGraphApplicable ? Visibility.Visible : Visibility.Hidden;
            checkBoxCalibGraph.Visibility = m_isGraphApplicable ? Visibility.Visible : Visibility.Hidden;
        }
        
        public void ShiftCheckBoxesUp()
        {
            // Moves both checkboxes within their parent Grid. Nothing here moves them back.
            checkBoxPeakData.SetValue(Grid.RowProperty, 1);
            checkBoxCalibrationData.SetValue(Grid.RowProperty, 2);
        }
 
        private void ChangeColumnHeader()
        {           
            // Only receives the index through ref; the return value of GetFieldIndex is what is
            // used.
            int labIndex = -1;

            // Both CalcConc and AvgCalcConc must exist in the field array. Otherwise -1 reaches
            // SetColumnTitle as an index.
            SetColumnTitle(GetFieldIndex(UserPreference.ResultFieldEnum.CalcConc, ref labIndex), LocalizedStrings.GetLocalizedString("IDS_CAL"));
            SetColumnTitle(GetFieldIndex(UserPreference.ResultFieldEnum.AvgCalcConc, ref labIndex), LocalizedStrings.GetLocalizedString("IDS_AVG_CAL"));
        }

        private void SetColumnTitle(int index, string header)
        {
            // With FinalUnit "ppb", the title becomes the localized text followed by " (ppb)". It
            // overwrites whatever title the field held.
            m_printExportOptions.ExportPrintResultFieldArray[index].FieldTitle = header + " (" + FinalUnit + ")";
        }

        /// <summary>
        /// returns the field index
        /// </summary>
        /// <param name="fieldEnum"></param>
        /// <returns></returns>
        public int GetFieldIndex(UserPreference.ResultFieldEnum fieldEnum, ref int index)
        {
            // A linear search that stops at the first matching field. Both the return value and
            // the ref argument get that index, or -1 when there is no match or the array is empty.
            index = -1;
            for (int f = 0; f < m_printExportOptions.ExportPrintResultFieldArray.Count; f++)
            {
                if (m_printExportOptions.ExportPrintResultFieldArray[f].ResultFieldEnum == fieldEnum)
                {
                    index = f;
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets or sets the Option Title
        /// </summary>
        public string OptionTitle
        {
            get
            {
                return m_strHeaderTitle;
            }
            set
            {
                m_strHeaderTitle = value;
                // Replaces the localized header set in the constructor. That header stays until
                // this setter runs.
                groupBoxExportOption.Header = value;
            }
        }
    }
}
