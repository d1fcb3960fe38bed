namespace BelleRa.ShengFuTongPayment
{
    /// <summary>
    /// 盛付通支付结果码与提示文字
    /// </summary>
    static class OnlinePaymentPubTermCfg
    {
        public const string ZENRARENPay_Result_Code_Success = "SUCCESS";
        public const string ZENRARENPay_Result_Code_Failed = "FAIL";
        public const string ZENRARENPay_OnlinePay_Success = "支付成功";
        public const string ZENRARENPay_OnlinePay_Failed = "支付失败";
        public const string ZENRARENPay_OnlinePay_QRCode_Failed = "获取支付二维码失败";
        public const string ZENRARENPay_Pay_Refund_Success = "退款成功";
        public const string ZENRARENPay_Pay_Refund_Failed = "退款失败";
        public const string ZENRARENPay_Separator_Colon = "：";
    }
}
