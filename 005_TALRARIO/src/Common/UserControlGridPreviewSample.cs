using System.Windows.Forms;

namespace TALRARIO.Common
{
    /// <summary>
    /// Preview grid of the samples read from an import file; SampleImportHelper fills
    /// dataGridViewSamples and DialogImportSample hosts the control.
    /// </summary>
    public class UserControlGridPreviewSample : UserControl
    {
        public DataGridView dataGridViewSamples;

        public UserControlGridPreviewSample()
        {
            dataGridViewSamples = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(dataGridViewSamples)).BeginInit();
            SuspendLayout();
            dataGridViewSamples.Name = "dataGridViewSamples";
            dataGridViewSamples.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewSamples.Dock = DockStyle.Fill;
            Controls.Add(dataGridViewSamples);
            Name = "UserControlGridPreviewSample";
            ((System.ComponentModel.ISupportInitialize)(dataGridViewSamples)).EndInit();
            ResumeLayout(false);
        }
    }
}
