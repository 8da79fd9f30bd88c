using System.Windows.Controls;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// Defines OnSequenceChanged handler delegate.
    /// </summary>
    public delegate void _OnSequenceChanged(object sender, DataGridCellEditEndingEventArgs args, int index);
}
