/*
 * Opens a calibration view window whose constructor loads the XAML, applies a localized title and
 * styles the title bar. Once loaded, the close button gets its image from the configured bitmaps
 * folder, and a left-button press within the title bar's height lets the user drag the window.
 */
using System.Windows;
using System.Windows.Input;
using CommonUtils;
using SyviRix;

namespace TALRARIO.View
{
	public partial class WindowViewCalibration : Window
	{
		public WindowViewCalibration()
		{
			InitializeComponent();
			SetLocalizedStrings();
			System.Windows.Media.GradientStopCollection myStopCollection = new System.Windows.Media.GradientStopCollection
			{
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Silver, 0.0),
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.LightGray, 0.01),
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.40),
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.60),
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.LightGray, 0.95),
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Silver, 1.0)
			};
			// An angle of 90 runs the stops top to bottom: silver edges, fading through light gray
			// to a solid white band from 0.40 to 0.60.
			TitleBar.Background = new System.Windows.Media.LinearGradientBrush(myStopCollection, 90);
			tbTitle.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190));

		}

		private void SetLocalizedStrings()
		{
			wnd.Title = LocalizedStrings.GetLocalizedString("IDS_View_Calibration");
		}

		#region event handling

		private void btnClose_OnClick(object sender)
		{
			Close();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			GenUtil.GetAppDirectory();
			// The image is Close.png, joined with a backslash onto the path returned by
			// GetBitmapsPath.
			btnClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
		}

		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Point mousePos = e.GetPosition(TitleBar);
			// The position is relative to TitleBar, so only presses whose Y lies within the title
			// bar's rendered height start a drag.
			if (TitleBar.ActualHeight >= mousePos.Y)
			{
				this.DragMove();
			}
		}
		#endregion

		private void controlChannelCalibration_Loaded(object sender, RoutedEventArgs e)
		{

		}
		
	}
}
