/*
 * Holds fourteen public string fields, all initialised to "" by the constructor. It has the same
 * fields as QHDBankOrderQueryDataInfo except outRefundNo.
 */
namespace BelleRa.Model.QinHuangDaoBank
{
    class QHDBankPayRefundReturnInfo
    {
        public string respCode;
        public string respDesc;
        public string mchntId;
        public string storeId;
        public string outOrderNo;
        public string transAmt;
        public string orderNo;
        public string payTime;
        public string paySource;
        public string payType;
        public string tradeStatus;
        public string refundNo;
        public string refundTime;
        /// <summary>
        /// refundAmt and transAmt are both text, so compare them only after parsing.
        /// </summary>
        public string refundAmt;
        public QHDBankPayRefundReturnInfo()
        {
            respCode = "";
            respDesc = "";
            mchntId = "";
            storeId = "";
            outOrderNo = "";
            transAmt = "";
            orderNo = "";
            payTime = "";
            paySource = "";
            payType = "";
            tradeStatus = "";
            refundNo = "";
            refundTime = "";
            refundAmt = "";
        }
    }
}
