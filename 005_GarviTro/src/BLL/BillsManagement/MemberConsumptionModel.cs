using System;

namespace GarviTro.BLL.BillsManagement
{
    /// <summary>
    /// One consumption line of a member's bill for reports. Amounts are mixed: SKMoney,
    /// GoodsDiscount, PeiLianMoney, TimeRoleMoney and TimeServerTime are strings, while prices,
    /// quantity and SPMoney, TimeMoney, FWMoney and PLMoney are decimals, so sums must use the
    /// decimal fields or parse the strings. Time is a plain DateTime with no zone recorded.
    /// </summary>
    public class MemberConsumptionModel
    {
        //会员编号
        public string MemNo { get; set; }
        //会员姓名
        public string MemName { get; set; }
        //会员卡号
        public string MemCardNo { get; set; }
        //会员卡种
        public string MemTypeName { get; set; }
        //消费单号
        public string BillsNo { get; set; }
        //实 收 额
        public string SKMoney { get; set; }
        //项目编号
        public string GoodsNo { get; set; }
        //项目名称
        public string GoodsName { get; set; }
        //项目种类
        public string GoodsTypeName { get; set; }
        //数     量
        public decimal GoodsAmount { get; set; }
        //规格
        public string GoodsSpecs { get; set; }
        //单     价
        public decimal GoodsPrice { get; set; }
        //会员价
        public decimal GoodsMemPrice { get; set; }
        //折扣
        public string GoodsDiscount { get; set; }
        //所 收 额
        public decimal SSMoney { get; set; }
        //经 办 人
        public string OperatorName { get; set; }
        //交易时间
        public DateTime Time { get; set; }
        //服务员工
        public string EmpCommissionInfor { get; set; }


        //开单员工
        public string SalesInfor { get; set; }
        //支付
        public string PayTypeName { get; set; }
        //计时工价
        public string TimeRoleMoney { get; set; }

        //计时次数
        public string TimeServerTime { get; set; }

        //配料
        public string PeiLianMoney { get; set; }
        //商品
        /// <summary>
        /// 商品
        /// </summary>
        public decimal SPMoney { get; set; }
        //计时
        public decimal TimeMoney { get; set; }
        //服务
        public decimal FWMoney { get; set; }
        //配料
        public decimal PLMoney { get; set; }
    }
}
