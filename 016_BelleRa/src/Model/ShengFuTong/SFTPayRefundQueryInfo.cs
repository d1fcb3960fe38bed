namespace BelleRa.Model.ShengFuTong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class SFTPayRefundQueryInfo
    {
        public string errorCodeDes = "";
        public string outRefundNo = "";
        public string refundFee = "";
        public string refundId = "";
        public string refundStatus = "";
        public string refundTime = "";
        public string resultCode = "";
        public string returnCode = "";
        public string returnMsg = "";
    }
}
