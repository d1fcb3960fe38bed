using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace FenteTia.Modules.Classes.ValueConverter
{
    /// <summary>
    /// 表格选中行：绑定的列表变化时选中最后一行，列表为空时不选。
    /// </summary>
    public class TzxDataGridSelectedIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ICollection list = value as ICollection;
            if (list == null)
            {
                return -1;
            }
            return list.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
