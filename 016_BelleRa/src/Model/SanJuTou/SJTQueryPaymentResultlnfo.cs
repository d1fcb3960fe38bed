/*
 * Pairs an outer holder of code, msg and sign, whose data field its constructor leaves null, with
 * an inner holder of eighteen string fields that are all set to "". Callers must null-check data
 * before reading any inner field.
 */
namespace BelleRa.Model.SanJuTou
{
    class SJTQueryPaymentResult
    {
        public string code;
        public string msg;
        public string sign;
        /// <summary>
        /// Is null after construction, so check it before reading any field.
        /// </summary>
        public SJTQueryPaymentResultData data;
        public SJTQueryPaymentResult()
        {
            code = "";
            msg = "";
            sign = "";
        }
    }

    class SJTQueryPaymentResultData
    {
        public string payOrderId;
        public string mchNo;
        public string appId;
        public string mchOrderNo;
        public string ifCode;
        public string wayCode;
        /// <summary>
        /// amount is text, unlike the int orderState in SJTBarCodePayReturnInfoData, so parse it
        /// before any arithmetic.
        /// </summary>
        public string amount;
        public string currency;
        public string state;
        public string clientIp;
        public string subject;
        public string body;
        public string channelOrderNo;
        public string errCode;
        public string errMsg;
        public string extParam;
        public string createdAt;
        public string successTime;       
        public SJTQueryPaymentResultData()
        {
            payOrderId = "";
            mchNo = "";
            appId = "";
            mchOrderNo = "";
            ifCode = "";
            wayCode = "";
            amount = "";
            currency = "";
            state = "";
            clientIp = "";
            subject = "";
            body = "";
            channelOrderNo = "";
            errCode = "";
            errMsg = "";
            extParam = "";
            createdAt = "";
            successTime = "";            
        }
    }
}
