/*
 * Pairs an outer holder of three strings, whose data field the constructor leaves null, with an
 * inner holder of six strings that are all set to "".
 */
namespace BelleRa.Model.SanJuTou
{
    class SJTPayRefundReturnInfo
    {
        public string code;
        public string msg;
        public string sign;
        /// <summary>
        /// Is null until assigned, so read data only after a null check.
        /// </summary>
        public SJTPayRefundReturnInfoData data;
        public SJTPayRefundReturnInfo()
        {
            code = "";
            msg = "";
            sign = "";
        }
    }

    class SJTPayRefundReturnInfoData
    {
        public string refundOrderId;
        public string mchRefundNo;
        public string state;
        public string channelOrderNo;
        public string errCode;
        public string errMsg;
        public SJTPayRefundReturnInfoData()
        {
            refundOrderId = "";
            mchRefundNo = "";
            state = "";
            channelOrderNo = "";
            errCode = "";
            errMsg = "";
        }
    }
}
