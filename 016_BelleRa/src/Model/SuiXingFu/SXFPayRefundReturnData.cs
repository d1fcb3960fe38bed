namespace BelleRa.Model.SuiXingFu
{
    class SXFPayRefundReturnData
    {
        public string bizCode;
        public string bizMsg;
        public string origOrderNo;
        public string origUuid;
        public string uuid;
        public string amt;
        public string payType;
        public string payWay;
        public string transactionId;
        public string finishTime;

        public SXFPayRefundReturnData()
        {
            bizCode = "";
            bizMsg = "";
            origOrderNo = "";
            origUuid = "";
            uuid = "";
            amt = "";
            payType = "";
            payWay = "";
            transactionId = "";
            finishTime = "";
        }
    }
}
