using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// 押金
    /// </summary>
    public class Depositdata
    {
        /// <summary>
        /// 押金表模型
        /// </summary>
        public bill_deposit_data depositModel { get; set; }
        /// <summary>
        /// 类型标记
        /// </summary>
        public string type { get; set; }
    }

    /// <summary>
    /// 押金数据模型
    /// </summary>
    public class DepositDataModel
    {
        /// <summary>
        /// 方式
        /// </summary>
        public string wayNo { get; set; }
        /// <summary>
        /// 押金金额
        /// </summary>
        public decimal depositMoney { get; set; }
    }
}
