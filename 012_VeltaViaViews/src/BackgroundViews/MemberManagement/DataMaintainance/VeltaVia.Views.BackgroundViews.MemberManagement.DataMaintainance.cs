namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// 键值对模型
    /// </summary>
    public class KeyValueModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public int Value { get; set; }
    }

    /// <summary>
    /// 赠送物品规则操作时用到的模型
    /// </summary>
    public class giveItemsRuleModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int pk { set; get; }

        /// <summary>
        /// 开始金额
        /// </summary>
        public decimal startMoney { set; get; }

        /// <summary>
        /// 结束金额
        /// </summary>
        public decimal endMoney { set; get; }

        /// <summary>
        /// 赠送物品
        /// </summary>
        public string giveItems { set; get; }

    }
}
