namespace BelleRa.LiMaFuPayment
{
    /// <summary>
    /// 立码富接口返回码
    /// </summary>
    static class ZENRARENPaymentManager
    {
        public const string TZXW_Common_SucceedCode = "SUCCESS";
        public const string TZXW_Common_FailedCode = "FAIL";
        public const string TZXW_Common_DealingCode = "DEALING";
        public const string TZXW_OutTrdNoQueryStatusCode = "QUERY";
    }

    /// <summary>
    /// 立码富返回的支付方式值
    /// </summary>
    static class PayType_Value
    {
        public const string PayType_WeChat_Value = "010";
        public const string PayType_Alipay_Value = "020";
        public const string PayType_QQWallet_Value = "060";
        public const string PayType_JDWallet_Value = "080";
        public const string PayType_PublicPraise_Value = "090";
        public const string PayType_UnionpayQRCode_Value = "110";
    }
}
