using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.Buttons
{
    /// <summary>
    /// 通用按钮：在 Button 上加颜色、图标、正文和功能编码等属性。
    /// </summary>
    public class ZenrarenButtonEx : Button
    {
        public static readonly DependencyProperty BodyProperty = DependencyProperty.Register("Body", typeof(object), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register("ButtonType", typeof(string), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty FunctionCodeProperty = DependencyProperty.Register("FunctionCode", typeof(string), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty NormalBackgroundProperty = DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty NormalBorderBrushProperty = DependencyProperty.Register("NormalBorderBrush", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty FocusedBackgroundProperty = DependencyProperty.Register("FocusedBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty FocusedBorderBrushProperty = DependencyProperty.Register("FocusedBorderBrush", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty FocusedOutBackgroundProperty = DependencyProperty.Register("FocusedOutBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty FocusedOutBorderBrushProperty = DependencyProperty.Register("FocusedOutBorderBrush", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PressedBackgroundProperty = DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MouseOverBackgroundProperty = DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MouseOverForegroundProperty = DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MousePressedBackgroundProperty = DependencyProperty.Register("MousePressedBackground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MousePressedForegroundProperty = DependencyProperty.Register("MousePressedForeground", typeof(Brush), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PressIconProperty = DependencyProperty.Register("PressIcon", typeof(ImageSource), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MyStyleProperty = DependencyProperty.Register("MyStyle", typeof(object), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty TzxButtonStyleProperty = DependencyProperty.Register("TzxButtonStyle", typeof(object), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty TzxButtonHoverStyleProperty = DependencyProperty.Register("TzxButtonHoverStyle", typeof(object), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty TzxButtonPressedStyleProperty = DependencyProperty.Register("TzxButtonPressedStyle", typeof(object), typeof(ZenrarenButtonEx), new PropertyMetadata(null));

        public static readonly DependencyProperty HighLighterBorderThicknessProperty = DependencyProperty.Register("HighLighterBorderThickness", typeof(Thickness), typeof(ZenrarenButtonEx), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty SideLengthProperty = DependencyProperty.Register("SideLength", typeof(double), typeof(ZenrarenButtonEx), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ZenrarenButtonEx), new PropertyMetadata(default(CornerRadius)));

        /// <summary>按钮正文（模板里绑定显示）</summary>
        public object Body
        {
            get { return GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        public string ButtonType
        {
            get { return (string)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }

        /// <summary>权限和快捷键用的功能编码</summary>
        public string FunctionCode
        {
            get { return (string)GetValue(FunctionCodeProperty); }
            set { SetValue(FunctionCodeProperty, value); }
        }

        public Brush NormalBackground
        {
            get { return (Brush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        public Brush NormalBorderBrush
        {
            get { return (Brush)GetValue(NormalBorderBrushProperty); }
            set { SetValue(NormalBorderBrushProperty, value); }
        }

        public Brush FocusedBackground
        {
            get { return (Brush)GetValue(FocusedBackgroundProperty); }
            set { SetValue(FocusedBackgroundProperty, value); }
        }

        public Brush FocusedBorderBrush
        {
            get { return (Brush)GetValue(FocusedBorderBrushProperty); }
            set { SetValue(FocusedBorderBrushProperty, value); }
        }

        public Brush FocusedOutBackground
        {
            get { return (Brush)GetValue(FocusedOutBackgroundProperty); }
            set { SetValue(FocusedOutBackgroundProperty, value); }
        }

        public Brush FocusedOutBorderBrush
        {
            get { return (Brush)GetValue(FocusedOutBorderBrushProperty); }
            set { SetValue(FocusedOutBorderBrushProperty, value); }
        }

        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

        public Brush MouseOverBackground
        {
            get { return (Brush)GetValue(MouseOverBackgroundProperty); }
            set { SetValue(MouseOverBackgroundProperty, value); }
        }

        public Brush MouseOverForeground
        {
            get { return (Brush)GetValue(MouseOverForegroundProperty); }
            set { SetValue(MouseOverForegroundProperty, value); }
        }

        public Brush MousePressedBackground
        {
            get { return (Brush)GetValue(MousePressedBackgroundProperty); }
            set { SetValue(MousePressedBackgroundProperty, value); }
        }

        public Brush MousePressedForeground
        {
            get { return (Brush)GetValue(MousePressedForegroundProperty); }
            set { SetValue(MousePressedForegroundProperty, value); }
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ImageSource PressIcon
        {
            get { return (ImageSource)GetValue(PressIconProperty); }
            set { SetValue(PressIconProperty, value); }
        }

        public object MyStyle
        {
            get { return GetValue(MyStyleProperty); }
            set { SetValue(MyStyleProperty, value); }
        }

        public object TzxButtonStyle
        {
            get { return GetValue(TzxButtonStyleProperty); }
            set { SetValue(TzxButtonStyleProperty, value); }
        }

        public object TzxButtonHoverStyle
        {
            get { return GetValue(TzxButtonHoverStyleProperty); }
            set { SetValue(TzxButtonHoverStyleProperty, value); }
        }

        public object TzxButtonPressedStyle
        {
            get { return GetValue(TzxButtonPressedStyleProperty); }
            set { SetValue(TzxButtonPressedStyleProperty, value); }
        }
        public Thickness HighLighterBorderThickness
        {
            get { return (Thickness)GetValue(HighLighterBorderThicknessProperty); }
            set { SetValue(HighLighterBorderThicknessProperty, value); }
        }

        public double SideLength
        {
            get { return (double)GetValue(SideLengthProperty); }
            set { SetValue(SideLengthProperty, value); }
        }

        /// <summary>按钮圆角</summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
