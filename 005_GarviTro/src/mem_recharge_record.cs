/*
 * Holds one recharge record as a plain data object: string fields carry DataAnnotations length
 * limits and the key carries a Required rule. The constructor sets most nullable numeric fields to
 * 0, while the pay time, the last three nullable amounts and every string start as null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class mem_recharge_record
    {
        /// <summary>
        /// Setting these Nullable fields here means a new record reads 0, not null, for its
        /// amounts, kinds and flags until they are assigned, so HasValue is true for each of them
        /// from the start.
        /// </summary>
        public mem_recharge_record()
        {
            this.f_pay_money = 0;
            this.i_pay_kind = 0;
            this.f_donate_money = 0;
            this.f_benci_money = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.f_total_money = 0;
            this.f_zs_total_money = 0;
            this.f_sc_total_money = 0;
            this.i_jb_pk = 0;
            this.i_type = 0;
            this.i_hy_cp_pc = 0;
            this.i_operation_type = 0;
            this.i_revocation_type = 0;
            this.i_zenraren_status = 0;
        }
    
        /// <summary>
        /// StringLength accepts null, so it only rejects values longer than 256 characters; the {0}
        /// in the message is replaced with the property's display name, or with its name when none
        /// is given.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }
        public Nullable<decimal> f_pay_money { get; set; }
        public Nullable<int> i_pay_kind { get; set; }
        public Nullable<decimal> f_donate_money { get; set; }
        public Nullable<decimal> f_benci_money { get; set; }
        /// <summary>
        /// Not set in the constructor, so a new record has no pay time until one is assigned.
        /// </summary>
        public Nullable<System.DateTime> t_pay_time { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        public Nullable<decimal> f_total_money { get; set; }
        public Nullable<decimal> f_zs_total_money { get; set; }
        public Nullable<decimal> f_sc_total_money { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_pay_kind_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no { get; set; }
        public Nullable<int> i_jb_pk { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jb_name { get; set; }
        public Nullable<int> i_type { get; set; }
        public Nullable<int> i_hy_cp_pc { get; set; }
        public Nullable<int> i_operation_type { get; set; }
        public Nullable<int> i_revocation_type { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }
        public Nullable<int> i_zenraren_status { get; set; }
        /// <summary>
        /// These four decimals are not nullable, so they start at 0 by the language default without
        /// any line in the constructor.
        /// </summary>
        public decimal f_give_total { get; set; }
        public decimal f_recharge_sum { get; set; }
        public decimal f_recharge_total { get; set; }
        public decimal f_should_pay { get; set; }
        public string v_recharged_name { get; set; }
        /// <summary>
        /// These nullable amounts are left out of the constructor, so unlike the fields set there
        /// they stay null until assigned.
        /// </summary>
        public decimal? m_cashier_money { get; set; }
        public decimal? m_account_money { get; set; }
        public decimal? i_other_account { get; set; }
        /// <summary>
        /// These strings have no length attribute, so validation places no limit on them.
        /// </summary>
        public string type_of { get; set; }
        public string fk_employee { get; set; }
    }
}
