/*
 * Models a refund reply: result, an error object, and data with order, refund request and bank
 * request numbers and refundAmount; both object fields start null.
 */
namespace BelleRa.Model.JingDong
{
    class JDPayRefundReturnInfo
    {
        public string result = "";
        public JDReturnInfoError error;
        public JDPayRefundReturnInfoData data;
    }

    class JDPayRefundReturnInfoData
    {
        public string orderNum = "";
        public string refundRequestNum = "";
        public string bankRequestNum = "";
        public string refundAmount = "";
    }
}
