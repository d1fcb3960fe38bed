using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.Checkout
{
    public class GoodsParam
    {
        public string ddNo;//交易单号
        public string name;//品名
        public string no;//商品编码
        public string amount;//数量
        public string totalMoney;//金额
        public string price;//单价
        /// <summary>
        /// Dish state codes: 1 send to kitchen now, 2 hold, 3 sent, 4 served, 5 returned.
        /// </summary>
        public string status;////单菜状态信息 1：立即送厨，2：暂不送厨，3：已送厨，4：已起菜，5：已退菜
        public string zk;//折扣
        /// <summary>
        /// Amount after discount, not a discount sum like zkMoney on the bill.
        /// </summary>
        public string zkMoney;//折后金额
        public string memberPrice;//会员价格
        public string modifyPrice;//调价价格
        public string dlNo;//大类代码
        public string dlName;//大类名称
        public string xlNo;//小类代码
        public string xlName;//小类名称
        public string dwName;//单位
        /// <summary>
        /// Dish type codes: 0 single, 1 set meal, 2 add-on, 3 weighed, 4 kitchen extra.
        /// </summary>
        public string goodsType;//菜品类型//0313 增加0单品1套餐2附加3称重//20250108加上4后厨加料
        public string taocaiNo;//套菜单号
        public string specs;//过账看端后面要用，虚拟商品菜单

        public string jzTime;//结账时间
        public string dcTime;//点菜时间
        public string tejia;//菜品特价状态
        
        //构造函数
        public GoodsParam()
        {
            ddNo = "";
            name = "";
            no = "";
            amount = "";//数量
            totalMoney = "";//金额
            price = "";//单价
            status = "";//当前状态
            zk = "";//折扣
            zkMoney = "";//折后金额
            memberPrice = "";//会员价格
            modifyPrice = "";//调价价格
            dlNo = "";//大类代码
            dlName = "";//大类名称
            xlNo = "";//小类代码
            xlName = "";//小类名称
            dwName = "";//单位
            goodsType = "";
            taocaiNo = "";
            specs = "";
            jzTime = "";
            dcTime = "";
            tejia = "";
        }
    }
}
