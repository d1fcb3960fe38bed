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
    }
}
