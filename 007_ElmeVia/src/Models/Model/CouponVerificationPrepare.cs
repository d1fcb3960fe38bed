namespace ElmeVia.Models.Model
{
    /// <summary>
    /// Voucher state read before redemption. Every field starts as an empty string, not null, so an
    /// absent value reads as empty. Amounts are strings and must be parsed before comparing payable
    /// with price.
    /// </summary>
    public class CouponVerificationPrepare
    {
        /// <summary>
        /// 优惠券的类型 0 代金券 1 礼金卡 2 次卡
        /// </summary>
        public string  couponType = "";
        /// <summary>
        /// 优惠券状态 0 未激活 1 生效 2 已使用 3 已过期 4 退货 6 转移（转给用户）
        /// </summary>
        public string status = "";
        /// <summary>
        /// 关联的 sku 的 ID
        /// </summary>
        public string skuId = "";
        /// <summary>
        /// 关联的 sku 名称
        /// </summary>
        public string skuName = "";
        /// <summary>
        /// 优惠券关联的第三方 sku ID
        /// </summary>
        public string skuThirdId = "";
        /// <summary>
        /// 当前优惠券可使用面值
        /// </summary>
        public string couponPayable = "";
        /// <summary>
        /// 当前优惠券已消费面值
        /// </summary>
        public string couponPaid = "";
        /// <summary>
        /// 优惠券面值
        /// </summary>
        public string couponPrice = "";
        /// <summary>
        /// 交易号
        /// </summary>
        public string tradeNo = "";

    }
}
