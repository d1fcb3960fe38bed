/*
 * Holds a barcode-payment reply as public string fields: result and error codes, order numbers,
 * transAmount with its userPayAmount, platformAmount and shopCounponAmount parts, and tradeStatus.
 * Every field starts as an empty string, so an absent value reads as "" rather than null.
 */
namespace BelleRa.Model.HeZiHaoDa
{
    public class HDBarcodePayReturnInfo
    {
        public string resultCode = "";
        public string errorCode = "";
        public string errorDesc = "";
        public string orderNo = "";
        public string tradeTime = "";
        public string transAmount = "";
        public string confirmCode = "";
        public string paymentType = "";
        public string needPasswd = "";
        public string channelOrderNo = "";
        public string payChannelOrderNo = "";
        public string subAppId = "";
        public string subOpenId = "";
        public string userPayAmount = "";
        public string platformAmount = "";
        public string shopCounponAmount = "";
        public string outOrderNo = "";
        public string tradeStatus = "";
        

    }
}
