/*
 * Describes one goods line of a checkout, held in the parent's goods list, with quantity, price,
 * discount, package and staff fields all stored as strings. Defaults differ by field: deductTime,
 * fwyMoney and yxyMoney start as "0", several others as "", and the rest as null. Any reader that
 * parses numbers from these fields has to cope with each of the three cases.
 */
namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// web服务端结账传入的结构体
    /// </summary>
    public class WebChectoutInfoParamOrderGoodsDetail
    {
        public string id;
        public string ddNo;
        public string jbPk;
        public string jbName;
        public string status;
        public string amount;
        public string price;
        public string goodsName;
        public string goodsNo;
        public string goodsType;
        public string jzTime;
        public string zhekou;
        public string specs;
        public string daleiName;
        public string unitName;
        public string daleiNo;
        public string modifyMoney;
        public string zuofaMoney = "";
        public string remark;
        public string memberPrice = "";
        public string yxName;
        public string yxNo;
        public string serviceName;
        public string serviceNo;
        public string jzName;
        public string jzNo = "";
        public string zkMoney;
        public string deductTime = "0";//抵扣时间
        public string deductTimeType = "";//抵扣时间类型
        public string tcKey = "";
        public string itemKey = "";
        public string totalMoney = "";
        public string fwyMoney = "0";
        public string yxyMoney = "0";
        public string tcNo = "";//套餐编码


    }
}
