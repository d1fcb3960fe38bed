using System.Windows;
using System.Windows.Controls;

using CommonFucationLib;
using ZENRARENVipLocalDB.CommonModels;
using ZENRARENVipLocalDB;
using VeltaVia.Modules.Member;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Modules;
using ZENRARENVipLocalDB.MemberManagement;
using TZXDALLib.MemberManager;
using ControlComponentLib;
using ZenrarenPrintLibrary;
using VeltaVia.Modules.ZenrarenPayManager;

using ZenrarenPayLibrary;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointExchange
{
    /// <summary>
    /// 小票的打印类型
    /// </summary>
    public enum EPrintType
    {
        /// <summary>
        /// The MemberCharge namespace is imported too, but inside this namespace this local
        /// EPrintType is the one an unqualified name refers to.
        /// </summary>
        Report_58 = 0,    ///类型58
        Report_80 = 1     ///类型80
    }
}
