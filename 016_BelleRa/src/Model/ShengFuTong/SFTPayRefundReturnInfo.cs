namespace BelleRa.Model.ShengFuTong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class SFTPayRefundReturnInfo
    {
        public string errorCodeDes = "";
        public string outRefundNo = "";
        public string refundFee = "";
        public string refundId = "";
        public string refundStatus = "";
        public string resultCode = "";
        public string returnCode = "";
        public string returnMsg = "";
    }
}
