/*
 * Holds fifteen public string fields, each set to "" in the constructor, and combines order and
 * refund details in one record.
 */
namespace BelleRa.Model.QinHuangDaoBank
{
    class QHDBankOrderQueryDataInfo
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
        /// <summary>
        /// The refund fields start empty, so an empty refundNo means no refund value has been
        /// assigned to this instance.
        /// </summary>
        public string refundNo;
        public string refundTime;
        public string refundAmt;
        public string outRefundNo;

        public QHDBankOrderQueryDataInfo()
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
            outRefundNo = "";
        }

    }
}
