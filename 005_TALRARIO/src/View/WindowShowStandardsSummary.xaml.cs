/*
 * A window that shows a standards summary of the active online configuration under a localized
 * title. It has a gradient title bar that can be dragged. The close button only hides the window,
 * so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SyviRix;
using CommonUtils;
using NorleZa.ButtonControls;

namespace TALRARIO.View
{

    public partial class WindowShowStandardsSummary : Window
    {

        public WindowShowStandardsSummary()
        {        
            InitializeComponent();
            self.Title = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_STD_SUMMERY");
            GradientStopCollection gsc = new GradientStopCollection(new[]
            {new GradientStop(Colors.Silver, 0), new GradientStop(Colors.LightGray, .01),
                new GradientStop(Colors.White, .4), new GradientStop(Colors.White, .6),
                new GradientStop(Colors.LightGray, .95), new GradientStop(Colors.Silver, 1)});

            TitleBar.Background = new LinearGradientBrush(gsc, 90);
            tbTitle.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
        }

        private void btnClose_OnClick(object sender)
        {
            // Hide keeps the window and its loaded data alive for the next Show; Close would end
            // the instance.
            this.Hide();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string applicationDirectory = GenUtil.GetAppDirectory();
            btnClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
            // The summary control gets the active configuration's data when the window loads.
            ctlStandardsSummary.DataSource = OnlineActiveConfig.ConfigData;
        }
        
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(TitleBar);

            // Only presses inside the title bar's height start a drag.
            if (TitleBar.ActualHeight >= position.Y)
                DragMove();
        } 
    }
}
