namespace VallaNia.Models.Model
{
    /// <summary>
    /// 次卡充次/时卡充时  每个充值项模型
    /// </summary>
    public class RechargeTimeItemModel
    {
        /// <summary>
        /// 充值项名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 充值项 本次充值时长
        /// </summary>
        public int ItemTime { get; set; }

        /// <summary>
        /// 充值项 充值时长
        /// </summary>
        public int ItemTotalTime { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// All counts default to zero and ItemName to null until the caller fills them in.
        /// </summary>
        public RechargeTimeItemModel()
        {
            
        }
    }
}
