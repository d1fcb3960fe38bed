/*
 * Turns a bound double into a Thickness with that value as the top side and a fixed bottom of 1,
 * so 12.0 gives 0,12,0,1. Converting back yields UnsetValue.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CalneZa.UI
{
    class HeightToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double _width = (double)value;

            return new Thickness(0, _width, 0, 1);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
