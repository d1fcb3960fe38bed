/*
 * Holds one record of operator, order, member, card, phone and money fields, checked through
 * DataAnnotations attributes whose messages put the property name in place of {0}. The string
 * fields are capped at 256 characters but may stay null, because StringLength accepts null. The
 * constructor sets every nullable int and decimal property to 0, while the double amounts, the
 * creation time and all strings start null.
 */
using System;

namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;

    public class boss_data_update_records
    {
        public System.Nullable<System.DateTime> t_create_time { get; set; }
        public System.Nullable<int> i_operator_pk { get; set; }

        /// <summary>
        /// pk is a non-nullable int, so Required can never fail for it; the default value 0 passes
        /// validation.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }
        public System.Nullable<int> i_status { get; set; }
        public System.Nullable<int> i_type { get; set; }
        /// <summary>
        /// These amounts are double, while the totals further down are decimal, so moving values
        /// between them needs an explicit conversion.
        /// </summary>
        public System.Nullable<double> f_zs_money { get; set; }
        public System.Nullable<double> f_sc_money { get; set; }
        public System.Nullable<int> i_jb_pk { get; set; }
        public System.Nullable<double> f_total_money { get; set; }
        public System.Nullable<int> i_op_type { get; set; }
        public System.Nullable<int> i_zffs_type { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_phone { get; set; }
        public System.Nullable<decimal> f_total_scmoney { get; set; }
        public System.Nullable<decimal> f_total_zsmoney { get; set; }
        public System.Nullable<int> i_total_times { get; set; }
        public System.Nullable<int> i_recharge_times { get; set; }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_msg_id { get; set; }

        /// <summary>
        /// Because of the zero-filling, a new record reports 0 rather than null for counts and
        /// totals, while the three double amounts stay null until they are set.
        /// </summary>
        public boss_data_update_records()
        {
            this.i_operator_pk = 0;
            this.i_status = 0;
            this.i_type = 0;
            this.i_jb_pk = 0;
            this.i_op_type = 0;
            this.i_zffs_type = 0;
            this.f_total_scmoney = 0;
            this.f_total_zsmoney = 0;
            this.i_total_times = 0;
            this.i_recharge_times = 0;
        }
    }
}
