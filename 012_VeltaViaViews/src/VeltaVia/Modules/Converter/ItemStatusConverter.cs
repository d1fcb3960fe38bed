/*
 * Converts a numeric item status into display text for a one-way WPF binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace VeltaVia.Modules.Converter
{
    public class ItemStatusConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return "";
            }

            // The value is parsed from its string form. Non-numeric input makes int.Parse throw,
            // and a number outside 0–2 (for example 5) falls through to an empty string.
            int istate = int.Parse(value.ToString());
            if (istate == 0)//未服务
            {
                return "未服务";
            }

            if (istate == 1)//已服务
            {
                return "已服务";
            }
            else if (istate == 2)//退款
            {
                return "退款";
            }


            return "";
        }

        /// <summary>
        /// Converting back is not supported, so bind this converter only one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
