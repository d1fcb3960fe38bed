using GarviTro;

namespace ElmeVia.Modules.RulesManager
{
    /// <summary>
    /// 支付规则管理,用来提供对支付过程的相关动作的支持
    /// </summary>
    public partial class PaymentRuleManager
    {
    }

    /// <summary>
    /// 包厢的赠送，消费详情信息
    /// </summary>
    public class RoomMoneyModel
    {
        /// <summary>
        /// 赠送
        /// </summary>
        public decimal fwfMoney { get; set; }

        /// <summary>
        /// 消费
        /// </summary>
        public decimal roomMonney { get; set; }
    }
}
