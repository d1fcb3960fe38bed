using System.Windows;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 带屏幕键盘设置的搜索框。
    /// </summary>
    public class TzxSearchTextBoxKeyBoard : ZenrarenSearchTextBoxEx
    {
        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.Register("ButtonHeight", typeof(double), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth", typeof(double), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty TextHeightProperty = DependencyProperty.Register("TextHeight", typeof(double), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty TextFontSizeProperty = DependencyProperty.Register("TextFontSize", typeof(double), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(12.0));

        public static readonly DependencyProperty DataTypeProperty = DependencyProperty.Register("DataType", typeof(string), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(null));

        public static readonly DependencyProperty IsKeyboardCapacityEnabledProperty = DependencyProperty.Register("IsKeyboardCapacityEnabled", typeof(bool), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(false));

        public static readonly DependencyProperty ImageResourceProperty = DependencyProperty.Register("ImageResource", typeof(object), typeof(TzxSearchTextBoxKeyBoard), new PropertyMetadata(null));

        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        public double TextHeight
        {
            get { return (double)GetValue(TextHeightProperty); }
            set { SetValue(TextHeightProperty, value); }
        }

        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }

        /// <summary>键盘类型，如 T9</summary>
        public string DataType
        {
            get { return (string)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        public bool IsKeyboardCapacityEnabled
        {
            get { return (bool)GetValue(IsKeyboardCapacityEnabledProperty); }
            set { SetValue(IsKeyboardCapacityEnabledProperty, value); }
        }

        public object ImageResource
        {
            get { return GetValue(ImageResourceProperty); }
            set { SetValue(ImageResourceProperty, value); }
        }
    }
}
