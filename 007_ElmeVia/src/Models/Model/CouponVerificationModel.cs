namespace ElmeVia.Models.Model
{
    /// <summary>
    /// Result of verifying and redeeming a voucher. It uses public fields, not properties, so WPF
    /// data binding will not see these values. Every value, including prices and counts, is a
    /// string and needs parsing before any arithmetic.
    /// </summary>
    public class CouponVerificationModel
    {
        /// <summary>
        /// 操作结果 0 成功 1 失败
        /// </summary>
        public string result;
        /// <summary>
        /// 操作消息
        /// </summary>
        public string msg;
        /// <summary>
        /// 验证的券码
        /// </summary>
        public string couponCode;
        /// <summary>
        /// 验证的订单编号
        /// </summary>
        public string orderId;
        /// <summary>
        /// 验证的券码的价值
        /// </summary>
        public string couponPrice;
        /// <summary>
        /// 验证的优惠券的类型 0 代金券 1 礼金卡 2 次卡
        /// </summary>
        public string couponType;
        /// <summary>
        /// 优惠券关联的 sku 的 ID
        /// </summary>
        public string skuId;
        /// <summary>
        /// 优惠券关联的第三方 sku ID
        /// </summary>
        public string skuThirdId;
        /// <summary>
        /// 优惠券关联的 sku 名称
        /// </summary>
        public string skuName;
        /// <summary>
        /// 优惠券关联的 sku 的市场价格
        /// </summary>
        public string skuMarketPrice;
        /// <summary>
        /// 优惠券关联的 sku 的销售价格
        /// </summary>
        public string skuPrice;
        /// <summary>
        /// 验证核销的 ID
        /// </summary>
        public string verifyId;
        
        /// <summary>
        /// 优惠券的 ID
        /// </summary>
        public string certificateId;
        /// <summary>
        /// 优惠券用户的 ID
        /// </summary>
        public string accountId;
        /// <summary>
        /// 优惠券票面的总次数
        /// </summary>
        public string timesCardCount;
        /// <summary>
        /// 优惠券推荐次数总数已使用的次数
        /// </summary>
        public string timesCardUsed;
        /// <summary>
        /// 优惠券推荐次数总数剩余可使用次数
        /// </summary>
        public string timesCardUsable;
        /// <summary>
        /// 优惠券次卡单价
        /// </summary>
        public string timesCardUnitPrice;
        /// <summary>
        /// 用户绑定手机
        /// </summary>
        public string phone;
        /// <summary>
        /// 交易号
        /// </summary>
        public string tradeNo;
        /// <summary>
        /// 时间
        /// </summary>
        public string verifyTime;
    }
}
