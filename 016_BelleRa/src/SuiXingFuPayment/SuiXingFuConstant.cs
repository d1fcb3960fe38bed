namespace BelleRa.SuiXingFuPayment
{
    /// <summary>
    /// 随行付接口返回码、交易状态与支付方式
    /// </summary>
    static class SuiXingFuConstant
    {
        public const string API_SUCCESS = "0000";           //接口调用成功
        public const string PAYING = "2002";                //用户正在支付
        public const string UNKNOWN_STATUS = "2001";        //未知状态
        public const string PAY_FAILED = "2003";            //支付失败

        public const string BUSS_SUCCESS = "SUCCESS";       //交易成功
        public const string TRADE_CLOSED = "CLOSED";        //交易关闭
        public const string TO_BE_PAID = "NOTPAY";          //等待用户支付
        public const string PROCESSING = "PAYING";          //交易正在处理中
        public const string WAITING_BUYER_ACCEPT = "WAITING_BUYER_ACCEPT";
        public const string TRADE_CANCELED = "CANCELED";
        public const string TRADE_REVOKED = "REVOKED";

        public const string SXFPAY_WECHAT = "WECHAT";
        public const string SXFPAY_ALI = "ALIPAY";
        public const string SXFPAY_UNION = "UNIONPAY";
    }
}
