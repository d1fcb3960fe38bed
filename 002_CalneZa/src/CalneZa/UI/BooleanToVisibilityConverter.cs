/*
 * Shows an element for true and uses Hidden rather than Collapsed for false, so the element keeps
 * its layout space. ConvertBack returns false for any input, and a non-bool value makes the cast
 * throw.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CalneZa.UI
{
    class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object ret;
            bool _ = (bool)value;

            if (_)
                ret = Visibility.Visible;
            else
                ret = Visibility.Hidden;

            return ret;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
