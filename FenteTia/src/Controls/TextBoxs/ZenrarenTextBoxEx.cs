using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 通用文本框：InputValue 与 Text 同步，另带标题、提示、水印等属性。
    /// </summary>
    public class ZenrarenTextBoxEx : TextBox
    {
        public static readonly DependencyProperty InputValueProperty = DependencyProperty.Register("InputValue", typeof(string), typeof(ZenrarenTextBoxEx), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInputValueChanged));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PlaceHolderProperty = DependencyProperty.Register("PlaceHolder", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MarkContentProperty = DependencyProperty.Register("MarkContent", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty InputTipProperty = DependencyProperty.Register("InputTip", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty InputTipStyleProperty = DependencyProperty.Register("InputTipStyle", typeof(FontWeight), typeof(ZenrarenTextBoxEx), new PropertyMetadata(FontWeights.Normal));

        public static readonly DependencyProperty RequestTipProperty = DependencyProperty.Register("RequestTip", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty TipColorProperty = DependencyProperty.Register("TipColor", typeof(Brush), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty InputModelProperty = DependencyProperty.Register("InputModel", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(ZenrarenTextBoxEx), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEditorModeProperty = DependencyProperty.Register("IsEditorMode", typeof(bool), typeof(ZenrarenTextBoxEx), new PropertyMetadata(false));

        public static readonly DependencyProperty PushBackKeyToCurrentProperty = DependencyProperty.Register("PushBackKeyToCurrent", typeof(string), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty NormalBackgroundProperty = DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(ZenrarenTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(ZenrarenTextBoxEx), new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty CornersRadiusProperty = DependencyProperty.Register("CornersRadius", typeof(CornerRadius), typeof(ZenrarenTextBoxEx), new PropertyMetadata(default(CornerRadius)));

        /// <summary>输入的文字，与 Text 同步</summary>
        public string InputValue
        {
            get { return (string)GetValue(InputValueProperty); }
            set { SetValue(InputValueProperty, value); }
        }

        /// <summary>没有输入内容</summary>
        public bool IsEmptyValue
        {
            get { return string.IsNullOrEmpty(Text); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public string MarkContent
        {
            get { return (string)GetValue(MarkContentProperty); }
            set { SetValue(MarkContentProperty, value); }
        }

        public string InputTip
        {
            get { return (string)GetValue(InputTipProperty); }
            set { SetValue(InputTipProperty, value); }
        }

        public FontWeight InputTipStyle
        {
            get { return (FontWeight)GetValue(InputTipStyleProperty); }
            set { SetValue(InputTipStyleProperty, value); }
        }

        public string RequestTip
        {
            get { return (string)GetValue(RequestTipProperty); }
            set { SetValue(RequestTipProperty, value); }
        }

        public Brush TipColor
        {
            get { return (Brush)GetValue(TipColorProperty); }
            set { SetValue(TipColorProperty, value); }
        }

        public string InputModel
        {
            get { return (string)GetValue(InputModelProperty); }
            set { SetValue(InputModelProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool IsEditorMode
        {
            get { return (bool)GetValue(IsEditorModeProperty); }
            set { SetValue(IsEditorModeProperty, value); }
        }

        public string PushBackKeyToCurrent
        {
            get { return (string)GetValue(PushBackKeyToCurrentProperty); }
            set { SetValue(PushBackKeyToCurrentProperty, value); }
        }

        public Brush NormalBackground
        {
            get { return (Brush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        public Thickness ContentMargin
        {
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }

        public CornerRadius CornersRadius
        {
            get { return (CornerRadius)GetValue(CornersRadiusProperty); }
            set { SetValue(CornersRadiusProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (InputValue != Text)
            {
                SetCurrentValue(InputValueProperty, Text);
            }
            base.OnTextChanged(e);
        }

        private static void OnInputValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZenrarenTextBoxEx box = (ZenrarenTextBoxEx)d;
            string value = (string)e.NewValue ?? string.Empty;
            if (box.Text != value)
            {
                box.SetCurrentValue(TextProperty, value);
            }
        }

        /// <summary>选中全部文本</summary>
        public void Select()
        {
            SelectAll();
        }
    }
}
