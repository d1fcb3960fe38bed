/*
 * Holds twelve public camelCase string fields, all set to "" in the constructor. transAmt and
 * payTime are text and must be parsed before they are used as numbers or times.
 */
namespace BelleRa.Model.QinHuangDaoBank
{
    class QHDBankBarcodePayReturnInfo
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
        /// attach starts empty like the other fields and is carried as an opaque string.
        /// </summary>
        public string attach;
        public QHDBankBarcodePayReturnInfo()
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
            attach = "";
        }
    }
}
