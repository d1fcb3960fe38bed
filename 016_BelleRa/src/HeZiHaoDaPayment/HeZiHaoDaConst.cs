namespace BelleRa.HeZiHaoDaPayment
{
    /// <summary>
    /// 盒子好哒提示文字
    /// </summary>
    static class ZENRARENMessageConfig
    {
        public const string Default_ErrorMessage = "支付失败";
        public const string ErrorMessage_PayRefundSystemWrong = "退款失败，系统错误";
        public const string Message_PayFail = "支付失败";
        public const string Message_RefundSuccess = "退款成功";
        public const string Message_GetQRCodeSuccess = "获取支付二维码成功";
        public const string Message_GetQRCodeFail = "获取支付二维码失败";
        public const string Message_WeChatAndAliDetailStart = "(";
        public const string Message_WeChatAndAliDetailEnd = ")";
    }

    /// <summary>
    /// 回调给收银端的支付结果码
    /// </summary>
    static class PayResultCode
    {
        public const string Pay_Success = "SUCCESS";
        public const string Pay_SystemError = "SYSTEMERROR";
    }

    /// <summary>
    /// 盒子好哒接口返回码(名称末尾即返回值)
    /// </summary>
    static class HeZiHaoDaResultCode
    {
        public const string resultCode_Success_0000 = "0000";
    }

    /// <summary>
    /// 盒子好哒交易状态(名称末尾即返回值)
    /// </summary>
    static class HeZiHaoDaTradeStatus
    {
        public const string tradeStatus_Success_SUCCESS = "SUCCESS";
        public const string tradeStatus_Failed_FAIL = "FAIL";
        public const string tradeStatus_FailedOrderNoExist_FAILED_NOORDER = "FAILED_NOORDER";
        public const string tradeStatus_WaitingForPayment_DEALING = "DEALING";
    }

    /// <summary>
    /// 盒子好哒支付方式(名称末尾即返回值)
    /// </summary>
    static class HeZiHaoDaPaymentType
    {
        public const string paymentType_Weixin_WECHAT = "WECHAT";
        public const string paymentType_WEIXIN = "WEIXIN";
        public const string paymentType_WXPAY = "WXPAY";
        public const string paymentType_Alipay_ALIPAY = "ALIPAY";
        public const string paymentType_ALIPAY = "ALIPAY";
        public const string paymentType_ZFBPAY = "ZFBPAY";
        public const string paymentType_ZFBRPAY = "ZFBRPAY";
        public const string paymentType_KuaJie_UPAY = "UPAY";
    }
}
