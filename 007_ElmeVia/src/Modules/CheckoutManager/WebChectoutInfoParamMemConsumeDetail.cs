/*
 * Describes one member consumption row inside a checkout as a flat set of string fields for member
 * identity, card, amounts, points and running totals. Only the fields with initializers start as
 * ""; the others are null until set, so a reader must handle both null and empty text before
 * parsing any amount.
 */
namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// web服务端结账传入的结构体
    /// </summary>
    public class WebChectoutInfoParamMemConsumeDetail
    {
        public string scode;
        public string ccode;
        public string hyNo;
        public string hyName = "";
        public string cardNo;
        public string mobile = "";
        public string xiaofeiMoney;
        public string mark;
        public string ddNo;
        public string jifen;
        public string hyLxNo = "";
        public string hyLxName = "";
        public string benciMoney;
        public string payTime;
        public string zsMoney;
        public string scMoney;
        public string totalMoney;
        public string lastTotalMoney;
        public string sumJifen;
        public string bcQkMoney;
        public string fkpc;
        public string hyCpPc;
        public string consumeType = "";
        public string consumeContent = "";
        public string sumTime = "";
        public string lastZsMoney = "";
        public string lastScMoney = "";
    }
}
