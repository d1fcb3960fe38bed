/*
 * Receipt print types for the cashier and shift report. StatusManager and CheckoutManager, both
 * imported here, also declare an EPrintType, but namespace lookup picks this one.
 */
using System.Windows;
using System.Windows.Controls;


using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Modules.ZenrarenPayManager;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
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
