/*
 * Holds one payment record: payWay, payType, the bank request, out-trade and trade numbers, amount
 * and payStatus, each a string starting empty.
 */
using Newtonsoft.Json;

namespace BelleRa.Model.JingDong
{
    class JDOrderQueryDataInfoPayRecordList
    {
        public string payWay = "";
        public string payType = "";
        public string bankRequestNum = "";
        public string bankOutTradeNum = "";
        public string amount = "";
        public string bankTradeNum = "";
        public string payStatus = "";
    }
}
