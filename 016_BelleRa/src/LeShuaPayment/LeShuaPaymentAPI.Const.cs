namespace BelleRa.LeShuaPayment
{
    internal partial class LeShuaPaymentAPI
    {
        //接口请求成功(交易中)
        public const string m_succeed_string = "0";
        //回调给收银端的失败结果码
        public const string m_failure_string = "FAIL";
        //交易状态
        public const string tradesucceed = "2";
        public const string tradeclosed = "6";
        public const string tradefailed = "8";
        //退款状态
        public const string refundprogress = "10";
        public const string refundsucceed = "11";
        public const string refundfail = "12";
    }
}
