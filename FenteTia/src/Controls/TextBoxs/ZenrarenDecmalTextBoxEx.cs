using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 数字输入框：按 InputBoxType、Max、IsOnlyNum 过滤输入，InputValue 为输入的数值。
    /// </summary>
    public class ZenrarenDecmalTextBoxEx : TextBox
    {
        /// <summary>InputModel 取此值时允许输入字母</summary>
        public const string AcceptLettersModel = "接收字母";

        public static readonly DependencyProperty InputValueProperty = DependencyProperty.Register("InputValue", typeof(decimal), typeof(ZenrarenDecmalTextBoxEx), new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnInputValueChanged));

        public static readonly DependencyProperty InputBoxTypeProperty = DependencyProperty.Register("InputBoxType", typeof(InputType), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(InputType.Decmal));

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(decimal?), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(0m));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(0m));

        public static readonly DependencyProperty FormatMaxValueProperty = DependencyProperty.Register("FormatMaxValue", typeof(decimal), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(0m));

        public static readonly DependencyProperty FormatMinValueProperty = DependencyProperty.Register("FormatMinValue", typeof(decimal), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(0m));

        public static readonly DependencyProperty IsOnlyNumProperty = DependencyProperty.Register("IsOnlyNum", typeof(bool), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(false));

        public static readonly DependencyProperty MaxBytesLengthProperty = DependencyProperty.Register("MaxBytesLength", typeof(int), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(0));

        public static readonly DependencyProperty InputModelProperty = DependencyProperty.Register("InputModel", typeof(string), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty PlaceHolderProperty = DependencyProperty.Register("PlaceHolder", typeof(string), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(false));

        public static readonly DependencyProperty PushBackKeyToCurrentProperty = DependencyProperty.Register("PushBackKeyToCurrent", typeof(string), typeof(ZenrarenDecmalTextBoxEx), new PropertyMetadata(null));

        /// <summary>输入的数值，与 Text 同步；不是数字时为 0</summary>
        public decimal InputValue
        {
            get { return (decimal)GetValue(InputValueProperty); }
            set { SetValue(InputValueProperty, value); }
        }

        public InputType InputBoxType
        {
            get { return (InputType)GetValue(InputBoxTypeProperty); }
            set { SetValue(InputBoxTypeProperty, value); }
        }

        /// <summary>允许输入的最大值，null 表示不限</summary>
        public decimal? Max
        {
            get { return (decimal?)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public decimal FormatMaxValue
        {
            get { return (decimal)GetValue(FormatMaxValueProperty); }
            set { SetValue(FormatMaxValueProperty, value); }
        }

        public decimal FormatMinValue
        {
            get { return (decimal)GetValue(FormatMinValueProperty); }
            set { SetValue(FormatMinValueProperty, value); }
        }

        /// <summary>只许输入数字</summary>
        public bool IsOnlyNum
        {
            get { return (bool)GetValue(IsOnlyNumProperty); }
            set { SetValue(IsOnlyNumProperty, value); }
        }

        /// <summary>输入内容的最大字节数，0 表示不限</summary>
        public int MaxBytesLength
        {
            get { return (int)GetValue(MaxBytesLengthProperty); }
            set { SetValue(MaxBytesLengthProperty, value); }
        }

        public string InputModel
        {
            get { return (string)GetValue(InputModelProperty); }
            set { SetValue(InputModelProperty, value); }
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

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public string PushBackKeyToCurrent
        {
            get { return (string)GetValue(PushBackKeyToCurrentProperty); }
            set { SetValue(PushBackKeyToCurrentProperty, value); }
        }

        /// <summary>没有输入内容</summary>
        public bool IsEmptyValue
        {
            get { return string.IsNullOrEmpty(Text); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text ?? string.Empty;
            string newText = text.Substring(0, SelectionStart) + e.Text + text.Substring(SelectionStart + SelectionLength);
            if (!DecmalInputRule.Accepts(InputBoxType, newText, Max, IsOnlyNum, InputModel == AcceptLettersModel)
                || (MaxBytesLength > 0 && Encoding.Default.GetByteCount(newText) > MaxBytesLength))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            decimal value = ParseValue(Text);
            if (InputValue != value)
            {
                SetCurrentValue(InputValueProperty, value);
            }
            base.OnTextChanged(e);
        }

        private static decimal ParseValue(string text)
        {
            decimal value;
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0m;
        }

        private static void OnInputValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ZenrarenDecmalTextBoxEx box = (ZenrarenDecmalTextBoxEx)d;
            decimal value = (decimal)e.NewValue;
            if (ParseValue(box.Text) != value)
            {
                box.SetCurrentValue(TextProperty, value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
