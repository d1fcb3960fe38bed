/*
 * Holds one payment-method record as a plain mutable object: each property wraps a private backing
 * field, three auto-properties follow the Model region, and five string constants give codes for
 * built-in methods. Nothing here reads or writes storage. The validation attributes only take
 * effect when a caller runs DataAnnotations validation, so the setters themselves accept any
 * value, including over-long or null text.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    /// <summary>
    /// 实体类base_cashier_way 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class base_cashier_way
    {
        // 收银方式编码（开台押金的默认收银方式）：现金、支付宝、微信与前台发牌押金所用编码相同；
        // CXZF 与系统类储值卡没有内置编码，取其名称作编码
        public const string C_XJ = "NO01";
        /// <summary>
        /// These are compile-time constants, so their values are copied into every assembly that
        /// uses them; changing one means rebuilding those callers too, or they keep comparing
        /// against the old code.
        /// </summary>
        public const string C_ZHIFUBAO = "NO03";
        public const string C_WEIXIN = "NO05";
        public const string C_CXZF = "CXZF";
        public const string C_SLCZK = "SLCZK";

        /// <summary>
        /// Sets nothing itself, so every field keeps its initializer: 0 in pk and in each
        /// initialized nullable int or decimal, and null in the strings, the creation time and the
        /// three auto-properties.
        /// </summary>
        public base_cashier_way()
        { }
        #region Model
        /// <summary>
        /// pk is a non-nullable int, so an instance never holds null here and reads 0 until
        /// assigned.
        /// </summary>
        private int _pk;
        private string _v_no;
        private string _v_payment_way;
        /// <summary>
        /// Initializing the nullable flags to 0 means a new object reads 0, not null; a value
        /// assigned later may still be null, and a test such as i_disable_flag == 1 is then false
        /// rather than throwing.
        /// </summary>
        private int? _i_exist_change_flag = 0;
        private decimal? _f_max_change = 0M;
        private int? _i_exist_foreign_currency_flag = 0;
        private decimal? _f_foreign_exchange = 0M;
        private string _v_shortcut_key;
        private int? _i_payment_type = 0;
        private int? _i_get_integral_flag = 0;
        private int? _i_disable_flag = 0;
        private decimal? _f_shishou_momey = 0M;
        private decimal? _f_consume_momey = 0M;
        private int? _i_operator_pk = 0;
        /// <summary>
        /// _t_create_time has no initializer and stays null until set; nothing in this class fills
        /// in the current time.
        /// </summary>
        private DateTime? _t_create_time;
        private int? _i_delete = 0;
        /// <summary>
        /// Amounts are decimal and start at 0M; decimal keeps base-10 digits exactly, so money
        /// values kept here avoid binary floating-point rounding.
        /// </summary>
        private decimal? _f_djq_money = 0M;
        private int? _i_djq_type = 0;
        private int? _i_qydjq_dk = 0;
        private int? _i_djq_use_ss_money = 0;
        private int? _i_fksx = 0;
        private int? _i_default_pay = 0;
        private int? _i_sort_number = 0;
        private int? _i_gs_pk = 0;
        private int? _i_gzlx = 0;
        private string _v_hy_no;
        private string _v_gs_lxr;
        private string _v_gz_mark;
        private int? _i_mem_recharge = 0;
        private int? _i_version = 0;
        private int? _i_mem_integral_exchange = 0;
        private decimal? _f_integral_exchange = 0M;
        private int? _i_yhq_version = 0;
        private int? _i_dy_coupon = 0;
        private int? _i_mt_coupon = 0;
        private int? _i_deposit_pay = 0;
        private int? _i_charge_on_account = 0;
        private int? _i_fictitious_collection_flag = 0;
        /// <summary>
        /// DataAnnotations fills {0} in each ErrorMessage with the member's display name, which is
        /// the property name here because no display attribute is given.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            set { _pk = value; }
            get { return _pk; }
        }
        /// <summary>
        /// For v_no both checks apply when validated: null, empty or whitespace-only text fails
        /// Required, and 257 or more characters fails StringLength, so a 256-character code passes.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_no
        {
            set { _v_no = value; }
            get { return _v_no; }
        }
        /// <summary>
        /// v_payment_way carries only a length limit, so null or empty text passes validation.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_payment_way
        {
            set { _v_payment_way = value; }
            get { return _v_payment_way; }
        }
        public int? i_exist_change_flag
        {
            set { _i_exist_change_flag = value; }
            get { return _i_exist_change_flag; }
        }
        public decimal? f_max_change
        {
            set { _f_max_change = value; }
            get { return _f_max_change; }
        }
        public int? i_exist_foreign_currency_flag
        {
            set { _i_exist_foreign_currency_flag = value; }
            get { return _i_exist_foreign_currency_flag; }
        }
        public decimal? f_foreign_exchange
        {
            set { _f_foreign_exchange = value; }
            get { return _f_foreign_exchange; }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shortcut_key
        {
            set { _v_shortcut_key = value; }
            get { return _v_shortcut_key; }
        }
        public int? i_payment_type
        {
            set { _i_payment_type = value; }
            get { return _i_payment_type; }
        }
        public int? i_get_integral_flag
        {
            set { _i_get_integral_flag = value; }
            get { return _i_get_integral_flag; }
        }
        public int? i_disable_flag
        {
            set { _i_disable_flag = value; }
            get { return _i_disable_flag; }
        }
        public decimal? f_shishou_momey
        {
            set { _f_shishou_momey = value; }
            get { return _f_shishou_momey; }
        }
        public decimal? f_consume_momey
        {
            set { _f_consume_momey = value; }
            get { return _f_consume_momey; }
        }
        public int? i_operator_pk
        {
            set { _i_operator_pk = value; }
            get { return _i_operator_pk; }
        }
        public DateTime? t_create_time
        {
            set { _t_create_time = value; }
            get { return _t_create_time; }
        }
        public int? i_delete
        {
            set { _i_delete = value; }
            get { return _i_delete; }
        }
        public decimal? f_djq_money
        {
            set { _f_djq_money = value; }
            get { return _f_djq_money; }
        }
        public int? i_djq_type
        {
            set { _i_djq_type = value; }
            get { return _i_djq_type; }
        }
        public int? i_qydjq_dk
        {
            set { _i_qydjq_dk = value; }
            get { return _i_qydjq_dk; }
        }
        public int? i_djq_use_ss_money
        {
            set { _i_djq_use_ss_money = value; }
            get { return _i_djq_use_ss_money; }
        }
        public int? i_fksx
        {
            set { _i_fksx = value; }
            get { return _i_fksx; }
        }
        public int? i_default_pay
        {
            set { _i_default_pay = value; }
            get { return _i_default_pay; }
        }
        public int? i_sort_number
        {
            set { _i_sort_number = value; }
            get { return _i_sort_number; }
        }
        public int? i_gs_pk
        {
            set { _i_gs_pk = value; }
            get { return _i_gs_pk; }
        }
        public int? i_gzlx
        {
            set { _i_gzlx = value; }
            get { return _i_gzlx; }
        }
        /// <summary>
        /// From here the string limits drop to 255, one less than the 256 used above; a
        /// 256-character value passes on v_no or v_shortcut_key but fails on v_hy_no, v_gs_lxr or
        /// v_gz_mark.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_no
        {
            set { _v_hy_no = value; }
            get { return _v_hy_no; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_gs_lxr
        {
            set { _v_gs_lxr = value; }
            get { return _v_gs_lxr; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_gz_mark
        {
            set { _v_gz_mark = value; }
            get { return _v_gz_mark; }
        }
        public int? i_mem_recharge
        {
            set { _i_mem_recharge = value; }
            get { return _i_mem_recharge; }
        }
        public int? i_version
        {
            set { _i_version = value; }
            get { return _i_version; }
        }
        public int? i_mem_integral_exchange
        {
            set { _i_mem_integral_exchange = value; }
            get { return _i_mem_integral_exchange; }
        }
        public decimal? f_integral_exchange
        {
            set { _f_integral_exchange = value; }
            get { return _f_integral_exchange; }
        }
        public int? i_yhq_version
        {
            set { _i_yhq_version = value; }
            get { return _i_yhq_version; }
        }
        public int? i_dy_coupon
        {
            set { _i_dy_coupon = value; }
            get { return _i_dy_coupon; }
        }
        public int? i_mt_coupon
        {
            set { _i_mt_coupon = value; }
            get { return _i_mt_coupon; }
        }
        public int? i_deposit_pay
        {
            set { _i_deposit_pay = value; }
            get { return _i_deposit_pay; }
        }
        public int? i_charge_on_account
        {
            set { _i_charge_on_account = value; }
            get { return _i_charge_on_account; }
        }
        public int? i_fictitious_collection_flag
        {
            set { _i_fictitious_collection_flag = value; }
            get { return _i_fictitious_collection_flag; }
        }
        #endregion Model

        /// <summary>
        /// These auto-properties have no initializer, so unlike the flags above they start as null,
        /// and they carry no validation attributes.
        /// </summary>
        public int? i_type { get; set; }
        public string v_sw_no { get; set; }
        public int? i_cashier_flag { get; set; }
    }
}
