/*
 * Holds one line item of a prestore bill as flat auto-properties, with no behaviour beyond storage
 * and a constructor. The attributes are read only by DataAnnotations validation, such as Validator
 * or MVC model binding, which checks the Required and 255-character rules. The constructor sets
 * every nullable int and decimal declared above it to zero, so a new item reports 0 rather than
 * null for them. Strings, dates and all members declared after the constructor start at their
 * defaults. The one exception is v_op_flag, which starts as an empty string.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    /// <summary>
    /// The letter prefixes on member names do not always match the declared type. i_item_list_type,
    /// i_czqy_pk, i_is_punch, i_accounting_unit_Key and f_account_state are all strings, so go by
    /// the declared type when mapping or converting values.
    /// </summary>
    public class bill_prestore_item
    {

        /// <summary>
        /// The {0} in each ErrorMessage is filled with the member's display name. No Display
        /// attribute is present, so the property name is used. pk is a non-nullable int that the
        /// constructor never sets, so a new item has pk 0 until it is assigned.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// StringLength counts the string's characters and treats null as valid, so an unset
        /// v_bills_no passes validation. A 256-character value fails with the message naming the
        /// field. The same rule and behaviour apply to every string member annotated up to
        /// v_trade_no.
        /// </summary>
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_bills_no { get; set; }
        /// <summary>
        /// Nullable so a stored row can carry null, but the constructor overwrites it with 0. Code
        /// reading from a new instance therefore sees 0, while values loaded from elsewhere may
        /// still be null.
        /// </summary>
        public int? i_item_classify { get; set; }
        public int? i_item_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_item_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_item_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_item_type_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_item_type_name { get; set; }
        public int? i_status { get; set; }
        public decimal? f_price { get; set; }
        public decimal? f_amount { get; set; }
        public int? i_discount { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_mark { get; set; }
        /// <summary>
        /// DateTime? members get no value in the constructor. t_create_time and the other
        /// timestamps stay null until set, so check HasValue before reading Value.
        /// </summary>
        public DateTime? t_create_time { get; set; }
        public int? i_delete { get; set; }
        public int? i_operator_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_operator_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_specs { get; set; }
        public decimal? f_total_money { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_danwei_name { get; set; }
        public decimal? f_modify_price { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string i_item_list_type { get; set; }
        public int? i_chuda { get; set; }
        public int? i_op_status { get; set; }
        public int? i_cpzs_type { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_dishes_key { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string i_czqy_pk { get; set; }
        public int? i_chuda_type { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_room_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_room_name { get; set; }
        public int? i_pay_status { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_zz_dd_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_zc_info { get; set; }
        public DateTime? t_dc_time { get; set; }
        public DateTime? t_tc_time { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_zsyy { get; set; }
        public decimal? f_member_price { get; set; }
        public int? i_tcry_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_tcry_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_tcyy { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_assistant_code { get; set; }
        public int? i_jfjz { get; set; }
        public int? i_fkpc { get; set; }
        public int? i_ldpc { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_pinyin_code { get; set; }
        public int? i_cuicai { get; set; }
        public int? i_ydc { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_salesman_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_salesman_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_specify_guest_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_specify_guest_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_specify_guest_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_no_specify_guest_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_no_specify_guest_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_no_specify_guest_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_overtime_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_overtime_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_overtime_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_waiter_status { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_hand_no { get; set; }
        public decimal? f_return_amount { get; set; }
        public int? i_service_duration { get; set; }
        public DateTime? t_place_order_time { get; set; }
        public decimal? f_item_integral { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_sp_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_sp_name { get; set; }
        public decimal? f_salesman_money { get; set; }
        public int? i_salesman_pk { get; set; }
        public int? i_kq_dstx { get; set; }
        public int? i_dstx_time { get; set; }
        public int? i_kq_yybb { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_relevance_key { get; set; }
        public int? i_add_clock_flag { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_call_clock_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_call_clock_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_call_clock_name { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_select_clock_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_select_clock_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_select_clock_name { get; set; }
        public int? i_item_emp_serve { get; set; }
        public int? i_item_emp_serve_gender { get; set; }
        public int? i_sort_num { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_order_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_addbell_clock_pk { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_addbell_clock_no { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_addbell_clock_name { get; set; }
        public int? i_voice_broadcast { get; set; }
        public int? i_passage_gate_item { get; set; }
        [StringLength(255,ErrorMessage="{0}长度不能超过255")]
        public string v_trade_no { get; set; }

        /// <summary>
        /// Only members declared above the constructor are zeroed, because every assignment here
        /// names one of them. Members added after it keep null (or false for the bool) unless a
        /// line is added here or an initializer is used, as v_op_flag does.
        /// </summary>
        public bill_prestore_item()
        {
        	this.i_item_classify = 0;
        	this.i_item_pk = 0;
        	this.i_status = 0;
        	// 0.00M keeps a scale of two, so f_price.ToString() on a new item gives "0.00" rather
        	// than "0". The value still compares equal to 0M, because decimal equality ignores
        	// scale.
        	this.f_price = 0.00M;
        	this.f_amount = 0.00M;
        	this.i_discount = 0;
        	this.i_delete = 0;
        	this.i_operator_pk = 0;
        	this.f_total_money = 0.00M;
        	this.f_modify_price = 0.00M;
        	this.i_chuda = 0;
        	this.i_op_status = 0;
        	this.i_cpzs_type = 0;
        	this.i_chuda_type = 0;
        	this.i_pay_status = 0;
        	this.f_member_price = 0.00M;
        	this.i_tcry_pk = 0;
        	this.i_jfjz = 0;
        	this.i_fkpc = 0;
        	this.i_ldpc = 0;
        	this.i_cuicai = 0;
        	this.i_ydc = 0;
        	this.f_return_amount = 0.00M;
        	this.i_service_duration = 0;
        	this.f_item_integral = 0.00M;
        	this.f_salesman_money = 0.00M;
        	this.i_salesman_pk = 0;
        	this.i_kq_dstx = 0;
        	this.i_dstx_time = 0;
        	this.i_kq_yybb = 0;
        	this.i_add_clock_flag = 0;
        	this.i_item_emp_serve = 0;
        	this.i_item_emp_serve_gender = 0;
        	this.i_sort_num = 0;
        	this.i_voice_broadcast = 0;
        	this.i_passage_gate_item = 0;
        }
        /// <summary>
        /// Members from here on carry no Required or StringLength attributes, so validation puts no
        /// length bound on their strings. The constructor also leaves their numerics null, so a new
        /// item's f_pay_money, for example, is null rather than 0.
        /// </summary>
        public string v_operation_state { get; set; }
        public decimal? f_pay_money { get; set; }
        public decimal? f_be_consumed_money { get; set; }
        public int? i_prestore_type { get; set; }
        public int? i_emp_staff_pk { get; set; }
        public int? i_jd { get; set; }
        public int? i_fopen_status { get; set; }
        public string v1 { get; set; }
        public string v_key { get; set; }
        public string v_list_pk { get; set; }
        public int? i_trans_type { get; set; }
        public string v_project_no { get; set; }
        public string v_deleteoperator { get; set; }
        public string v_no_clockin { get; set; }
        public int? i_describe { get; set; }
        public int? i_active { get; set; }
        public int? i_item_id { get; set; }
        public int? i_main_fk { get; set; }
        public string v_info_no { get; set; }
        public int? i_promotion_mark { get; set; }
        public int? i_item_type { get; set; }
        public string v_id { get; set; }
        public int? i_item_role { get; set; }
        public int? i_checkout_adddouble_primarykey { get; set; }
        public string v_package_no { get; set; }
        public int? i_item { get; set; }
        /// <summary>
        /// Both i_is_punch and f_account_state are strings despite their prefixes. Any value is
        /// accepted here, including text that is not a number.
        /// </summary>
        public string i_is_punch { get; set; }
        public string f_account_state { get; set; }
        /// <summary>
        /// A non-nullable bool, so b_top_up is false on every new item and cannot represent an
        /// unset state, unlike the int? members around it.
        /// </summary>
        public bool b_top_up { get; set; }
        public string i_accounting_unit_Key { get; set; }
        public DateTime? t_jj_time { get; set; }
        public DateTime? t_jz_time { get; set; }
        public string v_taste { get; set; }
        public int? is_taocan { get; set; }
        public string v_clock_type { get; set; }
        /// <summary>
        /// The property initializer runs before the constructor body, so every new item starts with
        /// v_op_flag as an empty string. It is the only string member whose starting value is not
        /// null.
        /// </summary>
        public string v_op_flag { get; set; } = "";
    }
}
