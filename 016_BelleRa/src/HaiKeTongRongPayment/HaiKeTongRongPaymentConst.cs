namespace BelleRa.HaiKeTongRongPayment
{
    /// <summary>
    /// 海科融通返回码、交易状态与支付方式
    /// </summary>
    static class HaiKeTongRongPaymentConst
    {
        public const string RETURN_CODE_SUCCESS = "SUCCESS";
        public const string TRADE_SUCCESS = "SUCCESS";
        public const string TRADE_ING = "PAYING";
        public const string TRADE_FAIL = "FAIL";
        public const string PAY_TYPE_WEIXIN = "WECHAT";
        public const string PAY_TYPE_ALIPAY = "ALIPAY";
        public const string PAY_TYPE_UNION = "UNIONPAY";
    }
}
