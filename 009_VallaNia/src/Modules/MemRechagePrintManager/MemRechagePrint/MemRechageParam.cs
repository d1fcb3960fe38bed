using GarviTro;

namespace VallaNia.Modules.MemRechagePrintManager.MemRechagePrint
{
    /// <summary>
    /// 会员充值实体类
    /// </summary>
    public class MemRechageParam
    {
        /// <summary>
        /// 充值记录
        /// </summary>
        public mem_recharge_record czjlModel { get; set; }

        /// <summary>
        /// 充值的会员信息
        /// </summary>
        public mem_data currentMemberModel { get; set; }

        /// <summary>
        /// 会员欠款金额
        /// </summary>
        public decimal cMemQiankuanMoney { get; set; }

        /// <summary>
        /// 是否是补款
        /// </summary>
        public bool isPatchwork { get; set; }
    }
}
