/*
 * A popup colour picker: the swatch button toggles the popup, which lists every public static
 * property of Colors and, each time it opens, the colours held in DefaultColors.CustomColors as
 * brushes. A pick from either list or from the palette dialog goes through SelectColor, which
 * stores the colour, repaints the swatch, closes the popup and raises OnColorChange. A colour
 * accepted in the palette dialog is also added to DefaultColors before it is selected.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrasaTro.ColorPickerControl
{
    /// <summary>
    /// Colour edit control of a grid cell: a swatch button whose popup offers the named colours,
    /// the recent custom colours (DefaultColors) and the palette window; a pick sets SelectedColor,
    /// closes the popup and raises OnColorChange.
    /// </summary>
    public partial class ControlColorPicker : UserControl
    {
        public delegate void _OnColorChange(object sender);
        public event _OnColorChange OnColorChange;

        private Color m_selectedColor;
        public Color SelectedColor
        {
            get { return m_selectedColor; }
            set
            {
                m_selectedColor = value;
                rectSelectedColor.Fill = new SolidColorBrush(m_selectedColor);
            }
        }

        public ControlColorPicker()
        {
            InitializeComponent();
            // The items are PropertyInfo objects, not colours; lstColors_SelectionChanged reads
            // the static value of the selected one to get its Color.
            lstColors.ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static);
            // Reloading on every open lets colours added to DefaultColors since the last open show
            // up in the list.
            myPopUp.Opened += (sender, e) => LoadCustomColors();
        }

        private void LoadCustomColors()
        {
            List<SolidColorBrush> brushes = new List<SolidColorBrush>();
            foreach (Color color in DefaultColors.CustomColors)
            {
                brushes.Add(new SolidColorBrush(color));
            }
            lstCustomColors.ItemsSource = brushes;
        }

        private void SelectColor(Color color)
        {
            SelectedColor = color;
            myPopUp.IsOpen = false;
            if (OnColorChange != null)
            {
                OnColorChange(this);
            }
        }

        private void btnColor_Click(object sender, RoutedEventArgs e)
        {
            myPopUp.IsOpen = !myPopUp.IsOpen;
        }

        private void lstColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PropertyInfo colorProperty = lstColors.SelectedItem as PropertyInfo;
            if (colorProperty != null)
            {
                // Both arguments are null because the Colors properties are static and take no
                // index.
                SelectColor((Color)colorProperty.GetValue(null, null));
            }
        }

        private void lstCustomColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SolidColorBrush brush = lstCustomColors.SelectedItem as SolidColorBrush;
            if (brush != null)
            {
                SelectColor(brush.Color);
            }
        }

        private void btnMoreColors_Click(object sender, RoutedEventArgs e)
        {
            myPopUp.IsOpen = false;
            ColorPaletteWindow paletteWindow = new ColorPaletteWindow();
            paletteWindow.Owner = Window.GetWindow(this);
            paletteWindow.CurrentColor = SelectedColor;
            // ShowDialog returns a nullable bool, so only an accepted dialog applies the colour; a
            // cancelled or closed one leaves SelectedColor and DefaultColors unchanged.
            if (paletteWindow.ShowDialog() == true)
            {
                DefaultColors.AddCustomColor(paletteWindow.NewColor);
                SelectColor(paletteWindow.NewColor);
            }
        }
    }
}
