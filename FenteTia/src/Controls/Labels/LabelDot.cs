using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.Labels
{
    /// <summary>
    /// 表单标签（可带必填圆点）。
    /// </summary>
    public class LabelDot : System.Windows.Controls.Label
    {
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(object), typeof(LabelDot), new PropertyMetadata(null));

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(LabelDot), new PropertyMetadata(TextAlignment.Left));

        public static readonly DependencyProperty DotVisiProperty = DependencyProperty.Register("DotVisi", typeof(Visibility), typeof(LabelDot), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty LabelDotTypeProperty = DependencyProperty.Register("LabelDotType", typeof(LabelDotType), typeof(LabelDot), new PropertyMetadata(LabelDotType.Content));

        public static readonly DependencyProperty ContentFontSizeProperty = DependencyProperty.Register("ContentFontSize", typeof(double), typeof(LabelDot), new PropertyMetadata(12.0));

        public static readonly DependencyProperty ContentColorProperty = DependencyProperty.Register("ContentColor", typeof(Brush), typeof(LabelDot), new PropertyMetadata(null));

        public object LabelContent
        {
            get { return GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        /// <summary>必填圆点是否显示</summary>
        public Visibility DotVisi
        {
            get { return (Visibility)GetValue(DotVisiProperty); }
            set { SetValue(DotVisiProperty, value); }
        }
        /// <summary>标签显示正文还是问号标记</summary>
        public LabelDotType LabelDotType
        {
            get { return (LabelDotType)GetValue(LabelDotTypeProperty); }
            set { SetValue(LabelDotTypeProperty, value); }
        }

        public double ContentFontSize
        {
            get { return (double)GetValue(ContentFontSizeProperty); }
            set { SetValue(ContentFontSizeProperty, value); }
        }

        public Brush ContentColor
        {
            get { return (Brush)GetValue(ContentColorProperty); }
            set { SetValue(ContentColorProperty, value); }
        }
    }
}
