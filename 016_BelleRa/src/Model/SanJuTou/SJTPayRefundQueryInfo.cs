/*
 * Pairs an outer holder of code, msg and sign, whose data field its constructor leaves null, with
 * an inner holder of fifteen string fields all set to "". Callers must null-check data before
 * reading any of its fields.
 */
namespace BelleRa.Model.SanJuTou
{
    class SJTPayRefundQueryInfo
    {
        public string code;
        public string msg;
        public string sign;
        /// <summary>
        /// Stays null unless it is assigned after construction.
        /// </summary>
        public SJTPayRefundQueryInfoData data;
        public SJTPayRefundQueryInfo()
        {
            code = "";
            msg = "";
            sign = "";
        }
    }

    class SJTPayRefundQueryInfoData
    {
        public string refundOrderId;
        public string payOrderId;
        public string mchNo;
        public string appId;
        public string mchOrderNo;
        /// <summary>
        /// payAmount and refundAmount are text, so comparing or summing them needs parsing first.
        /// </summary>
        public string payAmount;
        public string refundAmount;
        public string currency;
        public string state;
        public string channelOrderNo;
        public string errCode;
        public string errMsg;
        public string extParam;
        public string createdAt;
        public string successTime;
        public SJTPayRefundQueryInfoData()
        {
            refundOrderId = "";
            payOrderId = "";
            mchNo = "";
            appId = "";
            mchOrderNo = "";
            payAmount = "";
            refundAmount = "";
            currency = "";
            state = "";
            channelOrderNo = "";
            errCode = "";
            errMsg = "";
            extParam = "";
            createdAt = "";
            successTime = "";
        }
    }
}
