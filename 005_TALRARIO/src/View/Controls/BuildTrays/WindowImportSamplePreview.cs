using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using SyviRix;
using TALRARIO.Common;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Preview of the samples DialogImportSample would import from the file: the rows as
    /// SampleImportHelper converts them (defaults filled in yellow, accepted values green, error
    /// rows marked), read-only.
    /// </summary>
    public class WindowImportSamplePreview : Window
    {
        public WindowImportSamplePreview(System.Windows.Forms.DataGridView inputGrid, string fileName)
        {
            Title = fileName;
            Width = 900;
            Height = 500;

            SampleImportHelper sampleImportHelper = new SampleImportHelper(inputGrid);

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = sampleImportHelper.GetPopulatedPreviewControl();
            Grid.SetRow(host, 0);
            grid.Children.Add(host);

            Button btnClose = new Button
            {
                Content = LocalizedStrings.GetLocalizedString("IDS_Self_Close"),
                MinWidth = 90,
                Margin = new Thickness(8),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            btnClose.Click += (sender, e) => Close();
            Grid.SetRow(btnClose, 1);
            grid.Children.Add(btnClose);

            Content = grid;
        }
    }
}
