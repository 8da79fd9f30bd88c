/*
 * Shows the summary of one sample result: labels for the sample type, sequence row id, analysis
 * start date and time, and replicate count, plus a grid with one row per channel holding the
 * channel's average values. Initialize adds the grid columns once, right after
 * InitializeComponent. Each assignment to SampleResult runs RefreshDisplay, which refills the
 * labels and rebinds the grid.
 */
namespace TALRARIO.View.Controls.ViewResults
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using  TALRARIO.Model.Results;

    /// <summary>
    /// Interaction logic for ControlViewSampleResultsSample.xaml
    /// </summary>
    public partial class ControlViewSampleResultsSample : UserControl
    {
        private SampleResult m_sampleResult;

        public ControlViewSampleResultsSample()
        {
            this.InitializeComponent();

            this.Initialize();
        }

        public SampleResult SampleResult
        {
            get
            {
                return this.m_sampleResult;
            }
            set
            {
                this.m_sampleResult = value;
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Five columns of equal 1.5 star weight share the grid width evenly. Each binds by name to
        /// a property of the channel result items, and these names are checked only at run time.
        /// </summary>
        private void Initialize()
        {
            #region Set Up Data Grid
            {
                DataGridTextColumn col;

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Channel Index";
                col.Binding = new Binding("ChannelIndex");
                this.dataGridChannelSummary.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Average Area";
                col.Binding = new Binding("AvgArea");
                this.dataGridChannelSummary.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Average Height";
                col.Binding = new Binding("AvgHeight");
                this.dataGridChannelSummary.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Average Mass";
                col.Binding = new Binding("AvgMass");
                this.dataGridChannelSummary.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Average Conc";
                col.Binding = new Binding("AvgConc");
                this.dataGridChannelSummary.Columns.Add(col);
            }
            #endregion
        }

        private void RefreshDisplay()
        {
            // A null result blanks all five labels. The grid's ItemsSource is left untouched, so
            // the previous channel rows remain.
            if (this.m_sampleResult == null)
            {
                this.lblSplId.Content = "";
                this.lblRowId.Content = "";
                this.lblStartTime.Content = "";
                this.lblNumReps.Content = "";
                this.lblStartDate.Content = "";

                return;
            }

            // lblSplId shows SampleType, not an id value.
            this.lblSplId.Content = this.m_sampleResult.SampleType.ToString();
            this.lblRowId.Content = this.m_sampleResult.SeqRowId.ToString();
            // Date and time both come from the same AnalysisStartTime and are formatted with the
            // current culture's short date and short time patterns.
            this.lblStartDate.Content = this.m_sampleResult.AnalysisStartTime.ToShortDateString();
            this.lblNumReps.Content = this.m_sampleResult.NumReps.ToString();
            this.lblStartTime.Content = this.m_sampleResult.AnalysisStartTime.ToShortTimeString();

            // Clearing ItemsSource first forces a rebind when the same channel collection is
            // assigned again.
            this.dataGridChannelSummary.ItemsSource = null;
            this.dataGridChannelSummary.ItemsSource = this.m_sampleResult.SampleChannelResults;
        }
    }
}
