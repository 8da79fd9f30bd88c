/*
 * Shows a MethodPrimary object in a WPF user control by making it the DataContext, so the XAML
 * bindings read from it.
 */
using RSTReader;
using System.Windows.Controls;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// Interaction logic for ControlMethodPrimary.xaml
    /// </summary>
    public partial class ControlMethodPrimary : UserControl
    {
        private MethodPrimary m_mthPrimary = null;

        public MethodPrimary MthPrimary
        {
            get { return m_mthPrimary; }
            set
            {
                m_mthPrimary = value;
                // Setting DataContext here is what makes the bindings switch to the new object.
                this.DataContext = value;
            }
        }

        public ControlMethodPrimary()
        {
            InitializeComponent();
        }
    }
}
