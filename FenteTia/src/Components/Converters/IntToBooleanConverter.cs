using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenteTia.Components.Converters
{
    /// <summary>
    /// 整数与布尔互转：非 0 为 true；true 转回 1，false 转回 0。可直接写成标记扩展使用。
    /// </summary>
    public class IntToBooleanConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            return System.Convert.ToInt32(value) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? 1 : 0;
        }
    }
}
