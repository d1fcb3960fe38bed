namespace VeltaVia.Modules.ReductionManager
{
    /// <summary>
    /// 销售行的支付状态（SellProductInfoModel.Status）：0 为未支付
    /// </summary>
    public static class SellProductStatus
    {
        public const int NoPay = 0;
        /// <summary>退货的行（与 bill_order_item 的 1 已退同值）</summary>
        public const int 退货 = 1;
        /// <summary>返回（赠送退回）的行</summary>
        public const int 返回 = 2;
    }
}
