using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace FenteTia.Components.Converters
{
    /// <summary>
    /// 表格行号：行转成从 1 开始的序号。
    /// </summary>
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataGridRow row = value as DataGridRow;
            if (row != null)
            {
                return (row.GetIndex() + 1).ToString();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
