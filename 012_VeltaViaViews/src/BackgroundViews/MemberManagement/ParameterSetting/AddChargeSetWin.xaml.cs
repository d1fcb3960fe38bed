/*
 * Kinds of offline receipt that can be printed: member charge, unit prepayment, unit settlement
 * and member consumption, valued 0 to 3.
 */
using System.Windows;
using System.Windows.Controls;

using VeltaVia.Modules;



namespace VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting
{
    /// <summary>
    /// 离线小票打印类型
    /// </summary>
    public enum TicketType
    {
        MemberCharge = 0,   //会员充值
        UnitPrePay = 1,     //单位预付
        UnitSettle = 2,     //单位结账
        MemberSettle = 3    //会员消费
    }
}
