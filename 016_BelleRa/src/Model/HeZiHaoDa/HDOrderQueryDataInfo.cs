/*
 * Holds an order-query reply with the same fields as HDBarcodePayReturnInfo except needPasswd.
 * Every field is a string starting empty, so an absent value reads as "" rather than null.
 */
namespace BelleRa.Model.HeZiHaoDa
{
    public class HDOrderQueryDataInfo
    {
        public string resultCode = "";
        public string errorCode = "";
        public string errorDesc = "";
        public string orderNo = "";
        public string transAmount = "";
        public string tradeTime = "";
        public string subAppId = "";
        public string subOpenId = "";
        public string channelOrderNo = "";
        public string confirmCode = "";
        public string payChannelOrderNo = "";
        public string paymentType = "";
        public string userPayAmount = "";
        public string platformAmount = "";
        public string shopCounponAmount = "";
        public string outOrderNo = "";
        public string tradeStatus = "";

    }
}
