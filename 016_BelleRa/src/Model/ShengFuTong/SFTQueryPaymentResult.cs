namespace BelleRa.Model.ShengFuTong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class SFTQueryPaymentResult
    {
        public string errorCodeDes = "";
        public string outTradeNo = "";
        public string resultCode = "";
        public string returnCode = "";
        public string returnMsg = "";
        public string status = "";
        public string timeEnd = "";
        public string totalFee = "";
        public string tradeType = "";
        public string transactionId = "";
    }
}
