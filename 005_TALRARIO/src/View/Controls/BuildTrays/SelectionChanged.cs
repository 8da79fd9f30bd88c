using System.Windows.Controls;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Defines selection changed delegate for active datagrid.
    /// </summary>
    public delegate void _OnActiveDatagridSelectionChanged(object sender, SelectionChangedEventArgs e);
}
