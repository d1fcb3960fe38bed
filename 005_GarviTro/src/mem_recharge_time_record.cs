/*
 * Plain data holder for one payment record row, shaped like the detail record: validation
 * attributes cap string lengths and mark pk as required, and the constructor sets the listed
 * nullable numeric properties to zero, so a fresh instance reads 0 for them. The properties
 * declared after the constructor are not set by it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_recharge_time_record
    {
        /// <summary>
        /// These 256-character caps are checked only when the object is validated; assigning a
        /// longer value to the property itself does not throw.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }
        public decimal? f_pay_money { get; set; }
        public int? i_pay_kind { get; set; }
        public DateTime? t_pay_time { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public int? i_operator_pk { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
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
        public int? i_type { get; set; }
        public int? i_jb_pk { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jb_name { get; set; }
        public int? i_revocation_type { get; set; }
        public decimal? f_money { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no { get; set; }
        /// <summary>
        /// Names such as i_zenraren_status and i_rechage_record_pk are spelled this way in code and
        /// must match the mapped column names, so renaming them changes the mapping.
        /// </summary>
        public int? i_zenraren_status { get; set; }
        public int? i_rechage_record_pk { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public mem_recharge_time_record()
        {
            SetDefaultValueByConstructor();
        }

        /// <summary>
        /// Runs once per construction; t_pay_time and all string properties are left null, so code
        /// that reads them must handle null even on a new instance.
        /// </summary>
        private void SetDefaultValueByConstructor()
        {
            f_pay_money = 0;
            i_pay_kind = 0;
            i_operator_pk = 0;
            i_delete = 0;
            i_type = 0;
            i_jb_pk = 0;
            i_revocation_type = 0;
            f_money = 0;
            i_zenraren_status = 0;
            i_rechage_record_pk = 0;
        }
        /// <summary>
        /// f_realitys and f_should_pay are non-nullable decimals and start at 0, while realmoney,
        /// m_other_account, m_cashier_money and give_money are nullable and start as null, so sums
        /// over them need null handling such as ?? 0.
        /// </summary>
        public decimal f_realitys { get; set; }
        public decimal f_should_pay { get; set; }
        public string v_recharged_name { get; set; }
        public decimal? realmoney { get; set; }
        public decimal? m_other_account { get; set; }
        public decimal? m_cashier_money { get; set; }
        public string fk_emp_id { get; set; }
        public decimal? give_money { get; set; }
    }
}
