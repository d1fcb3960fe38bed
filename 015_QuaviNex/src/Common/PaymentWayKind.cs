namespace QuaviNex.Common
{
    /// <summary>
    /// 支付方式种类 (base_cashier_way.i_payment_type). 本版本的支付方式不使用这些种类，
    /// 取值与已使用的种类互不相同。
    /// </summary>
    public enum PaymentWayKind
    {
        VirtualAccount = 101,   //虚拟账户
        PointsRedemption = 102  //积分兑换
    }
}
