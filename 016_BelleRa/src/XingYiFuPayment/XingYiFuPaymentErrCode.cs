namespace BelleRa.XingYiFuPayment
{
    /// <summary>
    /// 星驿付接口返回码
    /// </summary>
    static class XingYiFuPaymentErrCode
    {
        public const string XingYiFu_Success = "000000";
        public const string XingYiFu_Error_Querying = "QUERYING";
        public const string XingYiFu_NotDone = "NOTDONE";
        public const string XingYiFu_NoneTransActions = "NONE";
        public const string XingYiFu_Payment = "PAYMENT";
        public const string XingYiFu_Refund = "REFUND";
    }

    partial class XingYiFuPaymentAPI
    {
        //支付方式
        public const string payType_AliPay = "ALIPAY";
        public const string payType_AliPayCode_Cache = "ALIPAY_CODE";
        public const string payType_WinXin = "WXPAY";
        public const string payType_WinXinCode_Cache = "WXPAY_CODE";
        public const string payType_UnionPay = "UNIONPAY";
        public const string payType_UnionPayCode_Cache = "UNIONPAY_CODE";
    }
}
