namespace BelleRa.CaiKeDuoPayment
{
    /// <summary>
    /// 回调给收银端的支付结果码
    /// </summary>
    static class OnlinePaymentConstValue
    {
        public const string OnlinePayment_Success = "SUCCESS";
        public const string OnlinePayment_Fail = "FAIL";
    }
}
