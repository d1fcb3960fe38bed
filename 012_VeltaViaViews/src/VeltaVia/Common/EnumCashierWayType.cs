namespace VeltaVia
{
    /// <summary>
    /// 收银方式的支付类型（base_cashier_way.i_payment_type）
    /// </summary>
    public enum EnumCashierWayType
    {
        CashPayment = 0,
        MemberPayment = 1,
        WeXinPay = 13,
        AliPay = 14,
        ZenrarenPay = 15
    }
}
