/*
 * Returns true for a null bound value and false for anything else, including empty strings and
 * zero. ConvertBack yields UnsetValue, so nothing is written back to the source.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace NullCheckConverters
{
    class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
