/*
 * Converts a brush to the PropertyInfo of the Brushes entry with the same color, and converts a
 * PropertyInfo back to a brush by its name.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Reflection;
using System.Windows.Media;

namespace BrasaTro.ColorPickerControl
{
    class PropertyInfoToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is Brush)
                {
                    // Each property name is parsed back into a SolidColorBrush and compared by
                    // color only. When several names share a color, the first one that
                    // GetProperties lists wins.
                    var found = typeof(Brushes).GetProperties();
                    // A brush that is not a SolidColorBrush leaves this null, so the comparison
                    // throws and the catch returns null.
                    var toConvert = value as SolidColorBrush;
                    BrushConverter converter = new BrushConverter();
                    foreach (var item in found)
                    {
                        if (((SolidColorBrush)converter.ConvertFromString(item.Name)).Color == toConvert.Color)
                            return item;
                    }
                    // if not found return null
                    return null;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is PropertyInfo)
                {
                    BrushConverter converter = new BrushConverter();
                    return (Brush)converter.ConvertFromString(((PropertyInfo)value).Name.ToString());
                }
                // Any other input, or a name the converter cannot parse, falls back to black.
                return Brushes.Black;
            }
            catch
            {
                return Brushes.Black;
            }
        }

        #endregion
    }
}
