/*
 * Shows the replicate results of one channel: a label with the channel index and a data grid with
 * one row per replicate. The constructor runs Initialize after InitializeComponent, so the grid
 * defined in XAML already exists when the columns are added to it. Assigning SampleChannelResult
 * runs RefreshDisplay, which fills the label and points the grid at the replicate collection. Each
 * column binds by property name to the replicate items, and WPF resolves these string paths at run
 * time. If a model property is renamed, its cells stay empty and nothing fails at compile time.
 */
namespace TALRARIO.View.Controls.ViewResults
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using  TALRARIO.Model.Results;

    /// <summary>
    /// Interaction logic for ControlViewSampleResultsChannelReplicates.xaml
    /// </summary>
    public partial class ControlViewSampleResultsChannelReplicates : UserControl
    {
        private SampleChannelResult m_sampleChannelResult;

        public ControlViewSampleResultsChannelReplicates()
        {
            this.InitializeComponent();

            this.Initialize();
        }

        public SampleChannelResult SampleChannelResult
        {
            get
            {
                return this.m_sampleChannelResult;
            }
            set
            {
                this.m_sampleChannelResult = value;
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Eight text columns are built in code, all with the same 1.5 star weight, so they split
        /// the grid width evenly; in an 800 pixel grid each column gets 100 pixels. The headers are
        /// fixed strings.
        /// </summary>
        private void Initialize()
        {
            #region Set Up Data Grid
            {
                DataGridTextColumn col;

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Rep#";
                col.Binding = new Binding("RepNo");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Start Time";
                col.Binding = new Binding("AnalysisStartTime");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "End Time";
                col.Binding = new Binding("AnalysisEndTime");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Peak Id";
                col.Binding = new Binding("PeakId");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Height";
                col.Binding = new Binding("Height");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Area";
                col.Binding = new Binding("Area");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Mass";
                col.Binding = new Binding("Mass");
                this.dataGridChannelReplicates.Columns.Add(col);

                col = new DataGridTextColumn();
                col.Width = new DataGridLength(1.5f, DataGridLengthUnitType.Star);
                col.Header = "Conc";
                col.Binding = new Binding("Conc");
                this.dataGridChannelReplicates.Columns.Add(col);
            }
            #endregion
        }

        private void RefreshDisplay()
        {
            // When the result is null, only the label is cleared. The grid keeps its earlier
            // ItemsSource, so the previous replicate rows stay visible.
            if (this.m_sampleChannelResult == null)
            {
                this.lblChannelIndex.Content = "";

                return;
            }

            // The channel index is shown as its raw value, with no offset added.
            this.lblChannelIndex.Content = this.m_sampleChannelResult.ChannelIndex.ToString();

            // ItemsSource is set to null first so the grid rebinds even when the same collection
            // instance is assigned again. Setting a dependency property to the value it already
            // holds raises no change.
            this.dataGridChannelReplicates.ItemsSource = null;
            this.dataGridChannelReplicates.ItemsSource = this.m_sampleChannelResult.ReplicateResults;
        }
    }
}
