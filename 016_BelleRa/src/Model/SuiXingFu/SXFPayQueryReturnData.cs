namespace BelleRa.Model.SuiXingFu
{
    class SXFPayQueryReturnData
    {
        public string bizCode;
        public string bizMsg;
        public string ordNo;
        public string uuid;
        public string payTime;
        public string tranTime;
        public string oriTranAmt;
        public string ledgerAccountFlag;
        public string payType;
        public string payWay;
        public string subject;
        public string tranSts;
        public string transactionId;

        public SXFPayQueryReturnData()
        {
            bizCode = "";
            bizMsg = "";
            ordNo = "";
            uuid = "";
            payTime = "";
            tranTime = "";
            oriTranAmt = "";
            ledgerAccountFlag = "";
            payType = "";
            payWay = "";
            subject = "";
            tranSts = "";
            transactionId = "";
        } 
    } 
}
