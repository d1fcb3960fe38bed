using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 带图片和文字的按钮。
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageResProperty = DependencyProperty.Register("ImageRes", typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty FunctionCodeProperty = DependencyProperty.Register("FunctionCode", typeof(string), typeof(ImageButton), new PropertyMetadata(null));

        public ImageSource ImageRes
        {
            get { return (ImageSource)GetValue(ImageResProperty); }
            set { SetValue(ImageResProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>权限和快捷键用的功能编码</summary>
        public string FunctionCode
        {
            get { return (string)GetValue(FunctionCodeProperty); }
            set { SetValue(FunctionCodeProperty, value); }
        }
    }
}
