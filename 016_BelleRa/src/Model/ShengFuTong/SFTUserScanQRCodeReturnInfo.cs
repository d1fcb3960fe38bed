namespace BelleRa.Model.ShengFuTong
{
    /// <summary>
    /// Reply of the provider as the code reads it; every field is text and starts as "".
    /// </summary>
    class SFTUserScanQRCodeReturnInfo
    {
        public string errorCodeDes = "";
        public string payInfo = "";
        public string resultCode = "";
        public string returnCode = "";
        public string returnMsg = "";
    }
}
