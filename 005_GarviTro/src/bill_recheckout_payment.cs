using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    /// <summary>
    /// Payment row recorded when a bill is settled again; one bill can carry several rows, one per
    /// payment method, matched by v_dd_no.
    /// </summary>
    public class bill_recheckout_payment
    {
        /// <summary>
        /// On a non-nullable int, Required always passes, since 0 is a value; it does not force a
        /// key to be set.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 对应的订单no
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_zhifu_type { get; set; }

        /// <summary>
        /// 收银人 pk
        /// </summary>
        public int? i_shouyin_pk { get; set; }

        /// <summary>
        /// 收银人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_shouyin_name { get; set; }

        /// <summary>
        /// 开台卷号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_juan_no { get; set; }

        /// <summary>
        /// 开台卷名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_juan_name { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 操作人 pk
        /// </summary>
        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal? f_yingshou_money { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal? f_shishou_money { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal? f_amount { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime? t_time { get; set; }

        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal? f_zhaoling_money { get; set; }

        /// <summary>
        /// 是否结账过
        /// </summary>
        public int? i_fjz { get; set; }

        /// <summary>
        /// Nullable amounts and operator keys start at 0, not null, so a new row sums and compares
        /// as zero until the caller fills it in.
        /// </summary>
        public bill_recheckout_payment()
        {
            i_shouyin_pk = 0;
            i_operator_pk = 0;
            f_yingshou_money = 0;
            f_shishou_money = 0;
            f_amount = 0;
            f_zhaoling_money = 0;
            // Defaults to 0; the existing comment reads this flag as whether the bill had been
            // settled before.
            i_fjz = 0;
        }

    }
}
