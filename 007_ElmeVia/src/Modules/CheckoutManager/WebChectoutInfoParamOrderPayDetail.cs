/*
 * Describes one payment row of a checkout, held in the parent's payment list, with amount, staff,
 * member and platform fields stored as strings. The later money and point fields such as
 * djqSsMoney and jifen default to "0", the member and platform fields to "", and the earliest
 * fields to null, so parsing code must allow for each.
 */
namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// web服务端结账传入的结构体
    /// </summary>
    public class WebChectoutInfoParamOrderPayDetail
    {
        public string id;
        public string ddNo;
        public string jbPk;
        public string jbName;
        public string shouyinNo;
        public string yingshouMoney;
        public string shishouMoney;
        public string zhaolingMoney;
        public string payTime;
        public string payType;
        public string shouyinName;
        public string remark;
        public string memName = "";
        public string memNo = "";
        public string memCardNo = "";
        public string gzlx = "";
        public string juanNo = "";
        public string juanAmount = "";
        public string djqSsMoney = "0";
        public string djqDikouMoney = "0";
        public string mzsMoney = "0";
        public string mscMoney = "0";
        public string jifen = "0";
        public string payStatus = "";
        public string platformNo = "";
        public string platformType = "";
        public string merchantNo = "";
        public string payMoney = "";
        public string bizOrderNo = "";
        public string tradeNo = "";
        public string pType = "";
        /// <summary>
        /// Typed object and null by default, so a reader must check for null and cast it to
        /// whatever shape it expects.
        /// </summary>
        public object payParams = null;

    }
}
