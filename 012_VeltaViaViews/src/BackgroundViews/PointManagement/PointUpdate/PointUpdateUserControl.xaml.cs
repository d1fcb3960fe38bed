/*
 * Receipt print types for point updates, with 0 for Report_58 and 1 for Report_80, as in the
 * MemberCharge enum.
 */
using System.Windows;
using System.Windows.Controls;

using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Modules;
using System.Runtime.Serialization.Json;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointUpdate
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
