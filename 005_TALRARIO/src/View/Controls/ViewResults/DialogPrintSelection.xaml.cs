/*
 * Modal dialog for choosing which result fields to print. The constructor styles the header, then
 * copies each field's Checked flag from the stored print configuration onto
 * OfflineActiveConfig.PrintResultConfig, matching fields by ResultFieldEnum. The option control is
 * filled only when FinalUnit is assigned, through SetDataSource. Print saves the configuration and
 * returns true; the close image closes without saving.
 */
using System.Windows;
using System.Windows.Media;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for DialogPrintSelection.xaml
    /// </summary>
    public partial class DialogPrintSelection : Window
    {
        #region Member variables
        private string m_strHeaderTitle;
        /// <summary>
        /// Default unit; it reaches optionSelection only when the FinalUnit setter runs.
        /// </summary>
        private string m_strFinalUnit = "ppb";
        #endregion // Member variables

        #region Public Properties

        public string FinalUnit
        {
            get { return m_strFinalUnit; }
            set { m_strFinalUnit = value; SetDataSource(); }
        }
        #endregion // Public Properties

        #region Constructor

        public DialogPrintSelection()
        {
            InitializeComponent();
            btnPrint.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_BTN_PRINT");
            // With the 90° brush angle the stops run top to bottom: silver at the edges, fading to
            // a white band between 0.4 and 0.6.
            GradientStopCollection grheaderBackColors = new GradientStopCollection
            {
                new GradientStop(Colors.Silver, 0.0),
                new GradientStop(Colors.LightGray, 0.01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1.0)
            };
            grdHeader.Background = new LinearGradientBrush(grheaderBackColors, 90.0);
            txtHeader.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190));

            txtHeader.FontSize = 17d;

            imgClose.ImagePath = SyviRix.GenConfigFile.GetBitmapsPath() + "\\Close.png";
            imgClose.OnClick += imgClose_OnClick;

            UserPreference.Update(OfflineActiveConfig.PrintResultConfig);


            Model.PrintResultConfig currentConfig = null;
            // currentConfig is filled through the ref parameter before the loop reads it.
            OfflineActiveConfig.GetPrintConfig(ref currentConfig);
            // For each active field, the first stored field with the same ResultFieldEnum supplies
            // its Checked flag. Active fields with no match keep their existing value.
            for(int i = 0; i < OfflineActiveConfig.PrintResultConfig.ExportPrintResultFieldArray.Count; i++)
            {
                for(int j = 0; j < currentConfig.ExportPrintResultFieldArray.Count; j++)
                {
                    if (OfflineActiveConfig.PrintResultConfig.ExportPrintResultFieldArray[i].ResultFieldEnum == currentConfig.ExportPrintResultFieldArray[j].ResultFieldEnum)
                    {
                        OfflineActiveConfig.PrintResultConfig.ExportPrintResultFieldArray[i].Checked = currentConfig.ExportPrintResultFieldArray[j].Checked;
                        break;
                    }
                }
            }
        }
        #endregion // Constructor

        #region public props

        /// <summary>
        /// Gets or Sets the Header Title
        /// </summary>
        public string HeaderTitle
        {
            get
            {
                return m_strHeaderTitle;
            }

            set
            {
                m_strHeaderTitle = value;
                txtHeader.Text = value;
            }
        }

        #endregion //public props

        #region Private methods
        /// <summary>
        /// Load objects with the required information
        /// </summary>
        private void SetDataSource()
        {
            // Pushes the unit first, then the shared PrintResultConfig object, so the option
            // control edits the configuration that btnPrint_Click later saves.
            optionSelection.FinalUnit = FinalUnit;
            optionSelection.PrintExportOptions = OfflineActiveConfig.PrintResultConfig; 
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, and nothing is
        /// saved.
        /// </summary>
        private void imgClose_OnClick(object sender)
        {
            this.Close();
        }
        #endregion // Private methods

        #region Events
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The configuration is saved before DialogResult is set, because setting DialogResult
            // closes a window opened with ShowDialog.
            OfflineActiveConfig.SavePrintConfigToFile();

            this.DialogResult = true;

        }

        #endregion //events

        private void grdHeader_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held, so the state is checked first.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
