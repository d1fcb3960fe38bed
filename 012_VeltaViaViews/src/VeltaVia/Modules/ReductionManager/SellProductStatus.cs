namespace VeltaVia.Modules.ReductionManager
{
    /// <summary>
    /// 销售行的支付状态（SellProductInfoModel.Status）：0 为未支付
    /// </summary>
    public static class SellProductStatus
    {
        public const int NoPay = 0;
    }
}
