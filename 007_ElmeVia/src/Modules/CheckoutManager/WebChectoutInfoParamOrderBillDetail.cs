/*
 * Carries the bill-level summary of a checkout as string fields, mostly money amounts plus
 * discount and room fee values. The parent holds one instance of it, not a list. Fields
 * initialized to "" read as empty when unsent while the rest read as null, so readers need both
 * checks before parsing.
 */
namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// web服务端结账传入的结构体
    /// </summary>
    public class WebChectoutInfoParamOrderBillDetail
    {
        public string zhekou;
        public string ddNo;
        public string shishouMoney;
        public string yingshouMoney;
        public string youhuiMoney = ""; 
        public string serviceMoney = "";
        public string zhaolingMoney;
        public string zhekouMoney;
        public string miandanMoney;
        public string zengsongMoney;
        public string youhuiInfo;
        public string molingMoney;
        public string dxcMoney = "";
        public string csjfMoney = "";
        public string zdxfMoney;
        public string fwfMoney;
        public string spMoney;
        public string roomMoney;


        public string other_no;



        public string roomMoneyDiscount = "";
        public string ktRoomMoney = "";//新订房台位费字段
        public string ktRoomMoneyDiscount = "";//新订房台位费折扣字段
        public string fwfMoneyDiscount = "";
    }
}
