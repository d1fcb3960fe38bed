using System.Globalization;
using System.Text.RegularExpressions;

namespace FenteTia.Controls.TextBoxs
{
    /// <summary>
    /// 数字输入框的输入规则：判断输入后的整段文字是否允许。
    /// </summary>
    public static class DecmalInputRule
    {
        /// <summary>
        /// 输入后的文字 text 是否符合类型 type、上限 max、只许数字 onlyNum、接收字母 acceptLetters。
        /// 输入途中的半截数字（如 "-"、"12."）也算符合。
        /// </summary>
        public static bool Accepts(InputType type, string text, decimal? max, bool onlyNum, bool acceptLetters)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            if (acceptLetters)
            {
                return Regex.IsMatch(text, "^[0-9A-Za-z]*$");
            }
            string pattern;
            if (onlyNum)
            {
                pattern = @"^\d*$";
            }
            else
            {
                switch (type)
                {
                    case InputType.NoneInputType:
                        return true;
                    case InputType.Number:
                    case InputType.Intenger:
                    case InputType.Integer:
                        pattern = @"^\d*$";
                        break;
                    case InputType.Money:
                        pattern = @"^\d*\.?\d{0,2}$";
                        break;
                    case InputType.Decimal:
                    case InputType.DecimalInput:
                        pattern = @"^-?\d*\.?\d*$";
                        break;
                    default:
                        pattern = @"^\d*\.?\d*$";
                        break;
                }
            }
            if (!Regex.IsMatch(text, pattern))
            {
                return false;
            }
            decimal value;
            if (max.HasValue && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) && value > max.Value)
            {
                return false;
            }
            return true;
        }
    }
}
