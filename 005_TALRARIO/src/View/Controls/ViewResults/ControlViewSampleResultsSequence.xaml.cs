/*
 * Shows one sequence result as header labels (name, start and end date and time, channel count)
 * above a grid of its sample results. The grid's four columns are built in code once, at
 * construction, and each column reads a named property of every item in SampleResults. Assigning
 * SequenceResult stores the object and redraws straight away. Assigning null blanks the labels but
 * leaves the grid's last rows in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using TALRARIO.Model;
using TALRARIO.Model.Results;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for ControlViewSampleResultsSequence.xaml
    /// </summary>
    public partial class ControlViewSampleResultsSequence : UserControl
    {
        /// <summary>
        /// Backing field, written only by the SequenceResult setter, so the display always reflects
        /// the most recent assignment.
        /// </summary>
        SequenceResult m_sequenceResult;
        /// <summary>
        /// Constructor
        /// </summary>
        public ControlViewSampleResultsSequence()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because Initialize adds columns to
            // dataGridSampleSummary, which the XAML creates.
            Initialize();
        }

        /// <summary>
        /// Initialize all variables
        /// </summary>
        private void Initialize()
        {
            DataGridTextColumn col1 = new DataGridTextColumn();
            // All four columns use the same star weight of 1.5, so each takes an equal quarter of
            // the grid width.
            col1.Width = new DataGridLength(1.5, DataGridLengthUnitType.Star);
            col1.Header = "Row Id";
            // The path is resolved on each row item when the grid is bound. A name that does not
            // match a property leaves the cell blank instead of throwing.
            col1.Binding = new Binding("SeqRowId");
            dataGridSampleSummary.Columns.Add(col1);

            col1 = new DataGridTextColumn();
            col1.Width = new DataGridLength(1.5, DataGridLengthUnitType.Star);
            col1.Header = "Start Time";
            col1.Binding = new Binding("AnalysisStartTime");
            dataGridSampleSummary.Columns.Add(col1);

            col1 = new DataGridTextColumn();
            col1.Width = new DataGridLength(1.5, DataGridLengthUnitType.Star);
            col1.Header = "End Time";
            col1.Binding = new Binding("AnalysisEndTime");
            dataGridSampleSummary.Columns.Add(col1);

            col1 = new DataGridTextColumn();
            col1.Width = new DataGridLength(1.5, DataGridLengthUnitType.Star);
            col1.Header = "Num Reps";
            col1.Binding = new Binding("NumReps");
            dataGridSampleSummary.Columns.Add(col1);
        }

        /// <summary>
        /// Gets or sets the SequenceResult
        /// </summary>
        public SequenceResult SequenceResult
        {
            get
            {
                return m_sequenceResult;
            }
            set
            {
                m_sequenceResult = value;
                // Redraws on every assignment, even of the same object, so reassigning refreshes
                // the view after its contents change.
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Refresh the display
        /// </summary>
        private void RefreshDisplay()
        {
            // Returns before touching the grid, so rows from a previous result stay visible after
            // null is assigned.
            if (m_sequenceResult == null)
            {
                lblSeqName.Content = "";
                lblAnaStartDate.Content = "";
                lblAnaEndDate.Content = "";
                lblNumChannels.Content = "";
                lblAnaStartTime.Content = "";
                lblAnaEndTime.Content = "";
                return;
            }

            lblSeqName.Content = m_sequenceResult.SequenceName;
            // Date and time go to separate labels, each in the current culture's short format.
            lblAnaStartDate.Content = m_sequenceResult.AnalysisStartTime.ToShortDateString();
            lblAnaEndDate.Content = m_sequenceResult.AnalysisEndTime.ToShortDateString();
            lblNumChannels.Content = m_sequenceResult.NumChannels.ToString();
            lblAnaStartTime.Content = m_sequenceResult.AnalysisStartTime.ToShortTimeString();
            lblAnaEndTime.Content = m_sequenceResult.AnalysisEndTime.ToShortTimeString();

            // Clearing first makes the grid re-read the items even when the same collection
            // instance is assigned again.
            dataGridSampleSummary.ItemsSource = null;
            dataGridSampleSummary.ItemsSource = m_sequenceResult.SampleResults;
        }
    }
}
