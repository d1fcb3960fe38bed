namespace VallaNia.Modules.MemBatchRechageManager.MemBatchRechagePrint
{
    /// <summary>
    /// Carries one top-up's receipt fields. Every amount is held as a string, so values are printed
    /// as given and no arithmetic or number check happens here; any field may be null.
    /// </summary>
    public class MemBatchRechageParam
    {
        /// <summary>
        /// 会员编码
        /// </summary>
        public string MemberCode { get; set; }
        /// <summary>
        /// 充值账户类型
        /// </summary>
        public string Typeno { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string PaymentWay { get; set; }
        /// <summary>
        /// 会员实收
        /// </summary>
        public string MemberShiShou { get; set; }
        /// <summary>
        /// 会员赠送
        /// </summary>
        public string MemberZengSong { get; set; }
        /// <summary>
        /// 会员充值
        /// </summary>
        public string MemberChongZhi { get; set; }
        /// <summary>
        /// 会员充值本次
        /// </summary>
        public string MemberChongZhibenci { get; set; }
        /// <summary>
        /// 门店操作员
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string MemberNote { get; set; }
    }
}
