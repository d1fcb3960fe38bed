/*
 * Returns only the left side of a bound Thickness as a double, so 8,2,0,1 becomes 8. This undoes
 * WidthToMarginConverter's mapping; ConvertBack itself returns UnsetValue.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CalneZa.UI
{
    class MarginToWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness _width = (Thickness)value;

            return _width.Left;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
