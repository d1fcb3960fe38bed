/*
 * Chooses display text from two bound strings: the first wins unless it is null, so an empty first
 * string is still returned. ConvertBack sends UnsetValue to both sources.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CalneZa.UI
{
    class HeaderConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string _1 = (string)value[0];
            string _2 = (string)value[1];

            object ret = _1 == null ? _2 : _1;

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }
    }
}
