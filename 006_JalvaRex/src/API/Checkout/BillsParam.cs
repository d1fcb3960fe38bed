using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.Checkout
{
    public class BillsParam
    {
        public string zk;

        //中台叠加发送判断退菜要用，为啥不传必须业务层级对接
        public string ddNo;//原交易单号

        /// <summary>
        /// Receivable shown on the checkout and dish-return screen; coupon amounts are already
        /// folded into it, so a stacked order's share is measured against this total, not the
        /// discount ratio.
        /// </summary>
        public string ssMoney;//应收  首先优惠劵的金额被加入了应收金额里，这个供结账退菜前端显示用
        //实际  实收包含了商城的抹零,所以为了让其不受影响,比如应收200然后加50分的零钱,那么零钱分是在应收里的,则要求退的时候是退200,75分的零钱分会被退到实收和找零里
        public string ysMoney;//实收 
        public string yhMoney;//优惠金额
        public string serviceMoney;//服务费金额
        public string zlMoney;//抹零金额
        public string zkMoney;//折扣
        public string mdMoney;//免单金额
        public string zsMoney;//赠送金额
        public string tcMoney;//套餐金额
        public string mlMoney;//毛利
        public string dxcMoney;//低消差金额
        public string csjfMoney;//超时计费
        public string zdxfMoney;//最低消费
        public string fwfMoney;//服务费
        public string spMoney;//商品合计金额
        public string roomMoney;//房费

        
        //销售
        public string operatorName;//操作人
        public string operatorNo;//操作人工号

        //增加 2020-01-08 营销信息字段，转赠、推广、优惠如此类，用于展示适用
        public string yhInfo;

        //构造函数
        public BillsParam()
        {
            zk = "";
            ddNo = "";

            operatorName = "";
            operatorNo = "";
            // Every money field holds a decimal as text and starts empty, not "0", so readers must
            // treat an empty string as no value before parsing.
            ssMoney = "";//originMoney改名了ssMoney,折扣第一个字段就是优惠券,因为优惠券选用了,所以折扣包含了优惠券的情况,所以叠加订单的折款不能直接看折扣占比,而是要看应收占比,优惠券就是应收和实收都有的情况了
            ysMoney = "";//finalMoney改名了ysMoney
            yhMoney = "";//preferMoney 改名了yhMoney
            zkMoney = "";//折扣  
            mdMoney = "";//免单
            zsMoney = "";//招待
            tcMoney = "";//套餐
            zlMoney = "";//抹零
            mlMoney = "";//毛利
            dxcMoney = "";//低消差金额
            csjfMoney = "";//超时计费
            zdxfMoney = "";//最低消费
            fwfMoney = "";//服务费
            spMoney = "";//商品合计金额
            roomMoney = "";//房费
            serviceMoney = "";//服务费金额
            yhInfo = "";//新增，营销优惠，如折扣，优惠，赠送之类，叠加单用

            // Fields declared below the constructor are still initialised here, so no string field
            // of a new bill is null.
            jzTime = "";//结账时间

            lsh = "";

            paiNo = "";
            czzlNo = "";
            czzlName = "";

            //收银机存入，开台存入，挂账存入
            fjz = "";

            people = "";
        }

        //用于结账推送
        public string jzTime;//结账时间

        //缩印看端增加
        public string lsh;//流水号

        /////挂账看端增加
        public string paiNo;//牌号，看端显示匹配
        public string czzlNo;//操作种类代码
        public string czzlName;//操作种类名称
        /// <summary>
        /// Card station of the current on-account operation, used to roll back when a new
        /// on-account posting fails during a transfer to the main account.
        /// </summary>
        public string fjz;//当前挂账操作所位于的发卡站，当此单为挂账或又挂又付的情况，挂账操作单。转账主账目的时候。新挂账失败，则回退
        public string people;
    }
}
