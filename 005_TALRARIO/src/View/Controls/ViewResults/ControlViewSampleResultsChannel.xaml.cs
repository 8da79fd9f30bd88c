/*
 * Shows one sample result as a stack of per-channel replicate views. Assigning SampleResult
 * rebuilds the container with one ControlViewSampleResultsChannelReplicates per channel result,
 * and each child fills itself from the channel result it is given.
 */
namespace TALRARIO.View.Controls.ViewResults
{
    using System.Windows;
    using System.Windows.Controls;
    using  TALRARIO.Model.Results;

    /// <summary>
    /// Interaction logic for ControlViewSampleResultsChannel.xaml
    /// </summary>
    public partial class ControlViewSampleResultsChannel : UserControl
    {
        private SampleResult m_sampleResult;

        public ControlViewSampleResultsChannel()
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
                // Any assignment, even of the same object, rebuilds all child controls from
                // scratch.
                this.m_sampleResult = value;
                this.RefreshDisplay();
            }
        }

        private void Initialize()
        {

        }

        private void RefreshDisplay()
        {
            // Clearing comes first so that a new or null result never leaves rows from the
            // previous sample behind.
            this.grdContainer.Children.Clear();

            if (this.m_sampleResult == null)
            {
                return;
            }

            // The row count matches the channel count, so each channel gets its own row; three
            // channel results give three rows, each holding one replicate view.
            this.grdContainer.Rows = this.m_sampleResult.SampleChannelResults.Count;

            for (int i = 0; i < this.m_sampleResult.SampleChannelResults.Count; i++)
            {
                ControlViewSampleResultsChannelReplicates sampleResultsChannelReplicates
                    = new ControlViewSampleResultsChannelReplicates();

                // Setting this property makes the child fill its own label and grid at once.
                sampleResultsChannelReplicates.SampleChannelResult = this.m_sampleResult.SampleChannelResults[i];

                this.grdContainer.Children.Add(sampleResultsChannelReplicates);
            }

        }


    }
}
