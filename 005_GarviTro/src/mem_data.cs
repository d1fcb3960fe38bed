/*
 * Holds one record's fields as a plain class with no methods, using DataAnnotations attributes
 * that only take effect when a validator such as Validator.TryValidateObject or model binding
 * checks the instance. String fields up to v_remark carry StringLength caps, and pk carries
 * Required. Most nullable numbers before b_introducer start at zero, while dates, byte data and
 * the later fields start as null. The framework fills each "{0}" in the error messages with the
 * member's display name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class mem_data
    {
        /// <summary>
        /// StringLength only checks the maximum length, and a null string passes it, so these
        /// fields are optional as far as validation goes.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no{ get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no{ get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no{ get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name{ get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_id_card{ get; set; }
        /// <summary>
        /// A new instance reports 0 here rather than null. A serializer or mapper that assigns null
        /// explicitly still leaves it null.
        /// </summary>
        public int? i_sex { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_nl_birthday{ get; set; }
        public int? i_status { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_telephone{ get; set; }
        public int? i_card_status { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_address{ get; set; }
        public int? i_operator_pk { get; set; } = 0;
        /// <summary>
        /// This date has no initializer, so it stays null until it is set.
        /// </summary>
        public DateTime? t_create_time{ get; set; }
        /// <summary>
        /// pk is a non-nullable int, so an instance that never sets it holds 0 when validation
        /// runs.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk{ get; set; } 
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mobile{ get; set; }
        public int? i_delete { get; set; } = 0;
        public int? i_card_type { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name{ get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_password{ get; set; }
        /// <summary>
        /// v_zhiwen1, v_zhiwen2 and v_zhiwen3 allow up to 2048 characters, eight times the 256 used
        /// elsewhere.
        /// </summary>
        [StringLength(2048, ErrorMessage = "{0}长度不能超过2048")]
        public string v_zhiwen1{ get; set; }
        /// <summary>
        /// The byte array has no length attribute, so data of any size passes validation. It
        /// defaults to null.
        /// </summary>
        public byte[] v_photo_data{ get; set; }
        public int? i_birthday_type { get; set; } = 0;
        public DateTime? t_faka_time{ get; set; }
        public DateTime? t_youxiao_time{ get; set; }
        public int? i_qiankuan { get; set; } = 0;
        /// <summary>
        /// Money-like decimals start at 0.0M, so sums over a new instance see zero rather than
        /// null.
        /// </summary>
        public decimal? f_total_money { get; set; } = 0.0M;
        public decimal? f_zs_money { get; set; } = 0.0M;
        public decimal? f_sc_money { get; set; } = 0.0M;
        public decimal? f_max_qk_money { get; set; } = 0.0M;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name{ get; set; }
        public decimal? f_total_jifen { get; set; } = 0.0M;
        [StringLength(2048, ErrorMessage = "{0}长度不能超过2048")]
        public string v_zhiwen2{ get; set; }
        [StringLength(2048, ErrorMessage = "{0}长度不能超过2048")]
        public string v_zhiwen3{ get; set; }
        public int? i_qyyxq { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_yl_birthday{ get; set; }
        public int? i_pwd_type { get; set; } = 0;
        public decimal? f_current_qk_money { get; set; } = 0.0M;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_inlay_no{ get; set; }
        public int? i_hy_cp_pc { get; set; } = 0;
        public int? i_total_time { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_Introducer_no{ get; set; }
        /// <summary>
        /// This cap is 255, one below the 256 on the neighbouring string fields.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_Introducer_name{ get; set; }
        public int? i_Introducer { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_remark{ get; set; }
        public int? i_time_limit_type { get; set; } = 0;
        public decimal? f_card_pay_money { get; set; } = 0.0M;
        public int? i_send_sms { get; set; } = 0;
        public int? i_version { get; set; } = 0;
        public int? i_web_id { get; set; } = 0;
        public int? i_web_shop { get; set; } = 0;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shop_name{ get; set; }
        public int? i_total_coupon_amount { get; set; } = 0;
        public int? i_sign_in { get; set; } = 0;
        public int? i_repeat { get; set; } = 0;
        public int? i_checkout_version { get; set; } = 0;
        /// <summary>
        /// From b_introducer on, no field has an initializer, so the nullable values here stay null
        /// until they are assigned.
        /// </summary>
        public int? b_introducer { get; set; }
        public DateTime? d_card_date { get; set; }
        public DateTime? d_first_date { get; set; }
        public decimal? n_blance { get; set; }
        public decimal? n_imprest { get; set; }
        public decimal? n_imprest_jiangli { get; set; }
        public decimal? n_jifen { get; set; }
        public decimal? n_pl_salary { get; set; }
        /// <summary>
        /// These later strings carry no StringLength attribute, so validation accepts any length.
        /// </summary>
        public string v_card_no_txt { get; set; }
        public string v_ic { get; set; }
        public string v_mem_card_no { get; set; }
        public string v_phone { get; set; }
        public string v_search_code { get; set; }
        /// <summary>
        /// This is the last field, and it stays null until it is set.
        /// </summary>
        public DateTime? d_card_return_time { get; set; }
    }
}
