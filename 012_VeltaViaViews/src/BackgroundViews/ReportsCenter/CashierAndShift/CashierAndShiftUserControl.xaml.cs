using System.Windows;
using System.Windows.Controls;
using CommonFucationLib;

using ZENRARENVipLocalDB.CommonModels;
using ZENRARENVipLocalDB;
using TZXDALLib.CashierManage;

using VeltaVia.Modules.CheckoutManager;
using ZenrarenCashierReportLib;
using ZenrarenCashierReportLib.CashierReport;
using ZenrarenCashierReportLib.ShopShiftReport;
using ZenrarenCashierReportLib.SaleDeskShiftReport;
using ZenrarenShiftManagerLib;
using TZXDBModel;
using VeltaVia.Modules.Member;
using VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager;
using VeltaVia.Views.BackgroundViews.ReportsCenter.StoreSaleAnalysis;
using VeltaVia.Modules.ZenrarenPayManager;
using System.Windows.Threading;
using ZenrarenCashierReportLib.ShopShiftReport.clsModels;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// 小票的类型
    /// </summary>
    public enum EPrintType
    {
        /// <summary>
        /// CheckoutManager and StatusManager, both imported here, each declare an EPrintType. The
        /// declaration in this namespace is the one an unqualified name resolves to.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
