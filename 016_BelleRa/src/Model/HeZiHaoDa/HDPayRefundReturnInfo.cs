/*
 * Holds a refund reply: result and error codes, refundAmount, the refund, out and original order
 * numbers, tradeTime and tradeStatus, all strings starting empty.
 */
namespace BelleRa.Model.HeZiHaoDa
{
    public class HDPayRefundReturnInfo
    {
        public string resultCode = "";
        public string errorCode = "";
        public string errorDesc = "";
        public string refundAmount = "";
        public string tradeTime = "";
        public string refundOrderNo = "";
        public string outOrderNo = "";
        public string orderNo = "";
        public string tradeStatus = "";
    }
}
