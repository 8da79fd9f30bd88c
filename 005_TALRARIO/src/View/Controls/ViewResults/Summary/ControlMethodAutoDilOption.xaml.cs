/*
 * Code-behind for a WPF user control that only builds its XAML-defined content at construction and
 * adds no logic of its own.
 */
using System.Windows.Controls;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// Interaction logic for ControlMethodAutoDilOption.xaml
    /// </summary>
    public partial class ControlMethodAutoDilOption : UserControl
    {
        public ControlMethodAutoDilOption()
        {
            InitializeComponent();
        }
    }
}
