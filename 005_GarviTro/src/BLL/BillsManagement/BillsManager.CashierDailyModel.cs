using System;
using QuaviNex;

namespace GarviTro.BLL.BillsManagement
{
    public partial class BillsManager
    {
    }
    /// <summary>
    /// 收银员日结模型
    /// </summary>
    public class CashierDailyModel
    {
        /// <summary>
        /// 工号
        /// </summary>
        public string UserNo { get; set; }
        /// <summary>
        /// 营业厅编码*
        /// </summary>
        public string BillsNo { get; set; }
        /// <summary>
        /// 操作员名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }


        /// <summary>
        /// 总订单数=正常单数+退款单
        /// </summary>
        public decimal OrderCount { get; set; }
        /// <summary>
        /// 总折扣数=原价-优惠-退款
        ///每张折扣单的折扣计算公式=（原价 - 优惠）×折扣
        /// </summary>
        public decimal OrderAveragePrice { get; set; }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal YSMoney { get; set; }
        /// <summary>
        /// 优惠
        /// </summary>
        public decimal YHMoney { get; set; }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal ZKMoney { get; set; }
        /// <summary>
        /// 销售额-退款
        /// </summary>
        public decimal MLMoney { get; set; }
        /// <summary>
        /// 待收
        /// </summary>
        public decimal FKMoney { get; set; }
        /// <summary>
        /// 减免赠送
        /// </summary>
        public decimal JmFjMoney { get; set; }
        /// <summary>
        /// MemSCMoney
        /// </summary>
        public decimal MemSCMoney { get; set; }
        /// <summary>
        /// 实收支付信息
        /// </summary>
        public PayModel PaymentModel { get; set; }
    }

    /// <summary>
    /// 实收支付信息 每个字段是实收不是应收
    /// </summary>
    public class PayModel
    {
        /// <summary>
        /// 现金
        /// </summary>
        public decimal XJMoney { get; set; }
        /// <summary>
        /// 会员卡
        /// </summary>
        public decimal HYKMoney { get; set; }
        /// <summary>
        /// 银行卡
        /// </summary>
        public decimal YHKMoney { get; set; }
        /// <summary>
        /// 微信
        /// </summary>
        public decimal WXMoney { get; set; }
        /// <summary>
        /// 支付宝
        /// </summary>
        public decimal ZFBMoney { get; set; }

        /// <summary>
        /// 鑫智付
        /// </summary>
        public decimal XZFMoney { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal YHJMoney { get; set; }
    }


}
