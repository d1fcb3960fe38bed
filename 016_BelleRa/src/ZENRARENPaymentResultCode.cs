namespace BelleRa
{
    /// <summary>
    /// 回调给收银端的支付结果码
    /// </summary>
    static class ZENRARENPaymentResultCode
    {
        public const string ZENRARENPayResult_Success = "SUCCESS";
        public const string ZENRARENPayResult_Failure = "FAIL";
        public const string SXFPAY_SUCCESS = "SUCCESS";
        public const string SXFPAY_FAIL = "FAIL";
        public const string SXFPAY_UNSUPPORT_AUTH_CODE = "2004";  //不支持此收款码
    }
}
