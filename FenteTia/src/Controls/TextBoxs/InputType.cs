namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 数字输入框允许输入的内容类型。
    /// </summary>
    public enum InputType
    {
        /// <summary>不限制</summary>
        NoneInputType,
        /// <summary>金额：非负，最多两位小数</summary>
        Money,
        /// <summary>比例：非负小数</summary>
        Rate,
        /// <summary>小数：可带负号</summary>
        Decimal,
        /// <summary>非负小数（默认）</summary>
        Decmal,
        /// <summary>小数：可带负号</summary>
        DecimalInput,
        /// <summary>非负小数</summary>
        NonNegativeDecimal,
        /// <summary>整数（只许数字）</summary>
        Number,
        /// <summary>整数（只许数字）</summary>
        Intenger,
        /// <summary>整数（只许数字）</summary>
        Integer,
        /// <summary>非负小数</summary>
        CommonNumber,
        /// <summary>非负小数，上限由 Max 给出</summary>
        RangeNumber
    }
}
