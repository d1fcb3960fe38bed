/*
 * Receipt formats for member charging. Several namespaces declare an EPrintType with the same name
 * and values, so a file's imports decide which one it sees.
 */
using System.Windows;
using System.Windows.Controls;


using VeltaVia.Modules;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ZenrarenPayManager;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 小票的类型
    /// </summary>
    public enum EPrintType
    {
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
