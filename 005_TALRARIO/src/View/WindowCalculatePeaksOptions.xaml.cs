/*
 * A modal dialog that asks how peaks should be re-marked and returns the answer in SelectedOption.
 * Either option button stores its choice and sets DialogResult to true, which closes a dialog
 * shown with ShowDialog. The close button leaves the initial Cancel in place. The custom title bar
 * gets a silver-to-white gradient and can be dragged to move the window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SyviRix;
using TALRARIO.Controller.Results;
using CommonUtils;
using NorleZa.ButtonControls;

namespace TALRARIO.View
{

    public partial class WindowCalculatePeaksOptions : Window
    {
        public OfflineResultsHandler.PeakMarkingOption SelectedOption
        {
            get { return m_selectedOption; }
            set { m_selectedOption = value; }
        }

        /// <summary>
        /// Starts as Cancel, so any way of closing other than the two option buttons reports
        /// Cancel.
        /// </summary>
        private OfflineResultsHandler.PeakMarkingOption m_selectedOption = OfflineResultsHandler.PeakMarkingOption.Cancel;

        public WindowCalculatePeaksOptions()
        {
            InitializeComponent();

            // Silver edges, fading through light gray to a white band between 0.4 and 0.6.
            GradientStopCollection gsc = new GradientStopCollection(new[]
            {new GradientStop(Colors.Silver, 0), new GradientStop(Colors.LightGray, .01),
                new GradientStop(Colors.White, .4), new GradientStop(Colors.White, .6),
                new GradientStop(Colors.LightGray, .95), new GradientStop(Colors.Silver, 1)});

            // An angle of 90 degrees runs the gradient from top to bottom.
            TitleBar.Background = new LinearGradientBrush(gsc, 90);
            tbTitle.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
        }

        private void btnClose_OnClick(object sender)
        {
            // DialogResult is not set here, so ShowDialog returns false.
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string applicationDirectory = GenUtil.GetAppDirectory();
            btnClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(TitleBar);

            // The position is measured from the title bar's top, so only presses within its height
            // start a drag.
            if (TitleBar.ActualHeight >= position.Y)
                DragMove();
        }

        private void RemarkAllPeaks_Click(object sender, RoutedEventArgs e)
        {
            SelectedOption = OfflineResultsHandler.PeakMarkingOption.AllPeaks;
            // Setting DialogResult closes the window, and it throws InvalidOperationException if
            // the window was not opened with ShowDialog.
            DialogResult = true;
        }

        private void RemarkUnlockedPeaksOnly_Click(object sender, RoutedEventArgs e)
        {
            SelectedOption = OfflineResultsHandler.PeakMarkingOption.UnlockedPeaksOnly;
            DialogResult = true;
        }
    }
}
