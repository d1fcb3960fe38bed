namespace BelleRa.Model.SuiXingFu
{
    class SXFBarcodePayReturnData
    {
        public string bizCode;
        public string bizMsg;
        public string ordNo;
        public string uuid;
        public string payTime;
        public string payType;
        public string payWay;
        public string transactionId;
        public string totalOffstAmt;
        public SXFBarcodePayReturnData()
        {
            bizCode = "";
            bizMsg = "";
            ordNo = "";
            uuid = "";
            payTime = "";
            payType = "";
            payWay = "";
            transactionId = "";
            totalOffstAmt = "";
        }
    }
}
