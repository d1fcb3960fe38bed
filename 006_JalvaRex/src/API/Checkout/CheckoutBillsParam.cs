/*
 * Wraps a BillslInfoParam with message, session and split-bill ids.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.Checkout
{
    public class CheckoutBillsParam
    {

        public string msgId;
        public string sessionId;
        public string sortNum;//分单号

        //结账、退菜
        public BillslInfoParam billsInfo;

        //构造函数
        public CheckoutBillsParam()
        {
            // Only sortNum gets a default; billsInfo and both ids stay null until assigned.
            sortNum = "0";
        }
    }
}
