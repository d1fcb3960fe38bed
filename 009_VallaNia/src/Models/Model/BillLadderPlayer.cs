namespace VallaNia.Models.Model
{
    /// <summary>
    /// 天梯上榜玩家信息
    /// </summary>
    public class BillLadderPlayer
    {
        /// <summary>
        /// 上榜玩家 姓名 编号  格式：XX（1123）
        /// </summary>
        public string ladderPlayerInfo { get; set; }
        /// <summary>
        /// 上榜玩家用时，格式：3分5秒
        /// </summary>
        public string ladderPlayerTimer { get; set; }
        /// <summary>
        /// 开启时间 
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 结束时间  格式：11-17 13:12
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 上榜玩家单次收银金额
        /// </summary>
        public string ladderPlayerMoney { get; set; }
    }
}
