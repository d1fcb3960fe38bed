using System;
using System.Windows.Markup;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// 多语言文本：{local:TzxMultilingual key='...',defaulTvalue='...'}。
    /// 程序里没有这些键的语言表，取默认文本。
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TzxMultilingual : MarkupExtension
    {
        public string key { get; set; }

        public string defaulTvalue { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return defaulTvalue ?? key ?? string.Empty;
        }
    }
}
