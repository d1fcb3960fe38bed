namespace BelleRa.Model.SuiXingFu
{
    class SXFUserScanQRCodeReturnInfo
    {
        public string bizCode;
        public string bizMsg;
        public string ordNo;
        public string uuid;
        public string payUrl;

        public SXFUserScanQRCodeReturnInfo()
        {
            bizCode = "";
            bizMsg = "";
            ordNo = "";
            uuid = "";
            payUrl = "";
        }
    }
}
