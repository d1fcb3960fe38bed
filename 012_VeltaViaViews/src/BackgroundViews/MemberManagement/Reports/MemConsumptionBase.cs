using GarviTro;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.Reports
{
    /// <summary>
    /// 会员卡消费 记录
    /// </summary>
    public class MemConsumptionBase
    {
        /// <summary>
        /// This is the underlying consumption record shown for this row.
        /// </summary>
        public mem_consumption MemConsumptionModel { get; set; }

        /// <summary>
        /// This is the display name of the payment type, kept beside the record.
        /// </summary>
        public string PayTypeName { get; set; }

        /// <summary>
        /// 记录类别：消费记录或充值记录，由生成该行的窗口设置（默认为消费）
        /// </summary>
        public MemConsumpType ConsumType { get; set; }
    }

    /// <summary>
    /// 会员卡记录类别：Consump 消费记录，Recharge 充值记录
    /// </summary>
    public enum MemConsumpType
    {
        Consump,
        Recharge,
    }
}
