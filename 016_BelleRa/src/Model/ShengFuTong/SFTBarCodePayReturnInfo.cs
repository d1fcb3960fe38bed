namespace BelleRa.Model.ShengFuTong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class SFTBarCodePayReturnInfo
    {
        public string attach = "";
        public string errorCodeDes = "";
        public string outTradeNo = "";
        public string payTime = "";
        public string resultCode = "";
        public string returnCode = "";
        public string returnMsg = "";
        public string status = "";
        public string totalFee = "";
        public string tradeType = "";
        public string transactionId = "";
    }
}
