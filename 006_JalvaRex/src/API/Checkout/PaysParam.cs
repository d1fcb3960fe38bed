using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvaRex.API.Checkout
{
    public class PaysParam
    {
        public string ddNo;//交易单号
        public string name;//支付方式名称
        public string no;//支付方式代码
        public string hyNo;//作废
        public string hyName;//会员名称
        public string zfType;//支付方式编号
        public string mzsMoney;//免找收 第一种情况 借一个大面额的钱 结账 退回小面额 
        /// <summary>
        /// Worked case: a 20 mall payment settles a 10.25 bill, the 0.25 is rounded off, and the
        /// remaining 9.75 is recorded here and kept rather than refunded.
        /// </summary>
        public string mscMoney;//免收找 第二种情况 可以不借钱 比如(如果商城)20 与结账金额10.25或误差部分使用 则 商城支付金额中剩余的9.75为免收找，收银留存20不退给下一个顾客。  附加说明：商城金额支付20，这个交易的应收20，但是零头0.25用免收找抹零了所以 实收为19.75 剩余的9.75是免收找。
        public string ysMoney;//支付金额  应收金额  
        /// <summary>
        /// Differs from ysMoney only for cash, or cash added to an on-account payment; for other
        /// methods both hold the same amount.
        /// </summary>
        public string ssMoney;//实收金额  只有在现金支付方式以及附加用现金支付的参与挂账，其他部分都等同于实收金额
        public string zlMoney;//抹零
        public string djqSSMoney;//当前券实收
        public string djqDKMoney;//当前券的抵扣金额
        public string jifen;

        //电子券
        public string djqAmount;//电子券数量
        public string djqNo;//电子券代码
        public string djqName;//电子券名称

        //第三方挂帐
        public string gzLx;//挂账类型
        public string gzName;//账户名称

        public string jzTime;//支付时间
        
        //销售
        public string operatorName;//操作人
        public string operatorNo;//操作人工号


        //构造函数
        public PaysParam()
        {
            ddNo = "";//交易单号
            name = "";//支付方式名称
            no = "";//支付方式代码
            // The field is marked void, yet it is still reset to empty so serialised output never
            // carries null.
            hyNo = "";//会员账号
            hyName = "";//会员姓名
            zfType = "";//支付方式类型
            mzsMoney = "";//免找收
            mscMoney = "";//免收找
            ysMoney = "";//支付金额
            ssMoney = "";//实收金额
            zlMoney = "";//抹零
            djqSSMoney = "";//当前券实收
            djqDKMoney = "";//当前券的抵扣金额
            jifen = "";//积分

            //电子券
            djqAmount = "";//电子券数量
            djqNo = "";//电子券代码
            djqName = "";//电子券名称

            //第三方挂帐
            gzLx = "";//挂账类型
            gzName = "";//账户名称

            jzTime = "";//结账时间

            operatorName = "";//操作人
            operatorNo = "";//操作人工号
        }
    }
}
