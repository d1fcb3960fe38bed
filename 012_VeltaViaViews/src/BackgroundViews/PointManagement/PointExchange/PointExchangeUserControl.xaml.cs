/*
 * Receipt print types for point exchange. The values equal those of the imported MemberCharge
 * enum, so a cast between the two keeps the same member.
 */
using System.Windows;
using System.Windows.Controls;

using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Modules;
using VeltaVia.Modules.ZenrarenPayManager;


namespace VeltaVia.Views.BackgroundViews.PointManagement.PointExchange
{
    /// <summary>
    /// 小票的打印类型
    /// </summary>
    public enum EPrintType
    {
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
