/*
 * Puts a bound double into the left side of a Thickness with a bottom of 1, so 20 gives 20,0,0,1.
 * ConvertBack returns UnsetValue, and MarginToWidthConverter reads the left value back out.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CalneZa.UI
{
    class WidthToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double _width = (double)value;

            return new Thickness(_width, 0, 0, 1);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
