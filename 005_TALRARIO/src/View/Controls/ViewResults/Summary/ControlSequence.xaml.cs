/*
 * Shows the sequence held by OfflineResultsHandler.Instance in a sample-table control and decides
 * which cells the user may edit. The constructor wires the grid's read-only and edit hooks and
 * subscribes to the handler's Sequence PropertyChanged. Any change to that sequence redraws the
 * table on the UI thread. The Sample property stores a SampleTable, but the display always reads
 * the handler's sequence; the stored table is used only for the per-row dilution check. Finishing
 * an edit in the M-Dil column writes the table's sequence back to the handler, and Print exports
 * the table.
 */
using System;
using SyviRix;
using TALRARIO.Controller.Results;
using CommonUtils;
using CydaLor;
using RSTReader;
using System.ComponentModel;
using System.Windows.Controls;
using TALRARIO.Controller;

namespace TALRARIO.View.Controls.ViewResults.Summary
{

    /// <summary>
    /// Interaction logic for ControlSequence.xaml
    /// </summary>
    public partial class ControlSequence : UserControl, IPrintable
    {

        /// <summary>
        /// Initialized to an empty table so the edit check can read its rows before Sample is ever
        /// assigned.
        /// </summary>
        private SampleTable m_SampleTable = new SampleTable();
        public SampleTable Sample
        {
            get { return m_SampleTable; }
            set
            {
                m_SampleTable = value;
                // Triggers a redraw, but DisplayData shows the handler's sequence, not the table
                // assigned here.
                DisplayData();
            }
        }

        private void DisplayData()
        {
            ctlSampleTable.Sequence = OfflineResultsHandler.Instance.Sequence;
        }

        void Sequence_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event may be raised off the UI thread. The handler then calls itself through
            // Dispatcher.Invoke, which waits, so DisplayData always touches the grid on the UI
            // thread.
            if (GenUtil.IsInvokeRequired())
            {
                PropertyChangedEventHandler pce = Sequence_PropertyChanged;
                this.Dispatcher.Invoke(pce, sender, e);
            }
            else
            {
                DisplayData();
            }
        }

        public ControlSequence()
        {
            InitializeComponent();
            ctlSampleTable.dgvGrid.IsCellReadonly += dgvGrid_IsCellReadonly;
            ctlSampleTable.UserPreferenceFileName = "ViewResultsSampleTable";
            PopulateSampleType();
            ctlSampleTable.dgvGrid.CellEditEnding += dgvGrid_CellEditEnding;
            ctlSampleTable.CanChangeCellValue+=ctlSampleTable_CanChangeCellValue;
            // Subscribes to the Sequence object present at construction time.
            OfflineResultsHandler.Instance.Sequence.PropertyChanged += Sequence_PropertyChanged;
            
        }
    
        private bool ctlSampleTable_CanChangeCellValue(object sender, int rowIndex, object columnHeader)
        {
            // Rows beyond the stored table's row count are always editable.
            if (m_SampleTable.ListSampleTableRow.Count > rowIndex)
            {
                SampleTable.SampleTableRow row = m_SampleTable.ListSampleTableRow[rowIndex];
                // An empty Dil stays -1, so it never blocks editing. Non-numeric text makes
                // Convert throw a FormatException. For example, Dil "150" blocks the row, and Dil
                // "0" with M-Dil "0" also blocks it, but Dil "0" with an empty M-Dil allows
                // editing.
                int dilution = -1;
                if (!string.IsNullOrEmpty(row.Dil))
                {
                    dilution = Convert.ToInt32(row.Dil);
                }

                if (dilution > 99)
                {
                    return false; 
                }

                double manualDilution = -1;
                if (!string.IsNullOrEmpty(row.ManualDilution)) 
                {
                    manualDilution = Convert.ToDouble(row.ManualDilution);
                }

                if (dilution == 0 && manualDilution == 0)
                {
                    return false;
                }
                
            }

            return true;
        }


        /// <summary>
        /// Points the control at the shared option array, then replaces each element's Text with
        /// its localized form through that reference.
        /// </summary>
        private void PopulateSampleType()
        {
            ctlSampleTable.SampleTypeOptions = ACA3700MethodData.SampleTypeOptionsRunSampleTable;
            for (int i = 0; i < (ACA3700MethodData.SampleTypeOptionsRunSampleTable.Length); i++)
            {

                string sampleTypeName = SyviRix.LocalizedStrings.GetLocalizedCoMboBox(ACA3700MethodData.SampleTypeOptionsRunSampleTable[i].Text);
                ctlSampleTable.SampleTypeOptions[i].Text = sampleTypeName;
            }
        }

        /// <summary>
        /// Returns false, meaning editable, for the nine listed columns and true for every other
        /// column. Header names are localized before comparing, so the match works in any UI
        /// language.
        /// </summary>
        private bool dgvGrid_IsCellReadonly(object sender, int rowIndex, object columnHeader)
        {
            string localizedSplID = LocalizedStrings.GetLocalizedColumnHeader("Spl ID");
            string localizedSampleName = LocalizedStrings.GetLocalizedColumnHeader("Sample Name");
            string localizedType = LocalizedStrings.GetLocalizedColumnHeader("Type");
            string localizedComment = LocalizedStrings.GetLocalizedColumnHeader("Comment");
            string localizedManualDilution = LocalizedStrings.GetLocalizedColumnHeader("M-Dil");
            string localizedLims_Id = LocalizedStrings.GetLocalizedColumnHeader("LIMS ID");
            string localizedBatchId = LocalizedStrings.GetLocalizedColumnHeader("Batch Id");
            string localizedUser1 = LocalizedStrings.GetLocalizedColumnHeader("User 1");
            string localizedUser2 = LocalizedStrings.GetLocalizedColumnHeader("User 2");

            string strColumnHeader = columnHeader.ToString();
            if ((strColumnHeader == localizedSplID) || (strColumnHeader == localizedSampleName) ||
               (strColumnHeader == localizedType) || (strColumnHeader == localizedComment) ||
               (strColumnHeader == localizedManualDilution) || (strColumnHeader == localizedLims_Id) ||
               (strColumnHeader == localizedBatchId) || (strColumnHeader == localizedUser1) ||
                (strColumnHeader == localizedUser2))
                return false;
            return true;
        }

        /// <summary>
        /// Only an edit in the M-Dil column pushes the table's current sequence back into the
        /// handler.
        /// </summary>
        private void dgvGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            string localizedManualDilution = LocalizedStrings.GetLocalizedColumnHeader("M-Dil");
            if (e.Column.Header.ToString() == localizedManualDilution)
            {
                new Model.Sequence.SequenceRow((Model.Sequence.SequenceRow)e.Row.Item);
                
                OfflineResultsHandler.Instance.Sequence = ctlSampleTable.Sequence;
            }
        }

        #region IPrintable Members

        /// <summary>
        /// Export success and the error message come straight from the sample-table control.
        /// </summary>
        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            return ctlSampleTable.ExportData(printer, ref errMsg);
        }

        #endregion


       
    }
}
