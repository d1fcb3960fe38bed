/*
 * Holds one staff record as a mutable data object whose values are read and written only through
 * public properties; no member here computes, converts or cross-checks anything. The constructor
 * gives every backed int? field 0, both money fields 0m and five schedule timestamps the current
 * local time. Birth date, entry date, t_alone_time, every string and every auto-property at the
 * end stay null. The validation attributes on pk and the string properties do nothing by
 * themselves; they take effect only when a DataAnnotations validator, or a framework that honours
 * them, inspects the object. Two nested enums name one i_type value and two report column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Runtime.CompilerServices;

namespace GarviTro {
    /// <summary>
    /// Every backed property wraps a private field with a getter and a setter marked NoInlining, so
    /// each read or write stays a real method call and the JIT does not fold it into the caller.
    /// Apart from that, each one behaves exactly like the field it wraps, with no checks on set.
    /// </summary>
    public class emp_staff_info {
        /// <summary>
        /// 员工 i_type 的取值：0空闲，1服务中，2迟到/休息
        /// </summary>
        public enum GWLX
        {
            /// <summary>
            /// Late is the only named member, so the 0 and 1 states in the summary have no names.
            /// Casting them, as in (GWLX)0, is legal but prints as the bare number. i_type is int?,
            /// so a comparison needs a cast, for example i_type == (int)GWLX.Late, which is true
            /// only when i_type holds 2.
            /// </summary>
            Late = 2
        }

        /// <summary>
        /// 报表数据表的列名
        /// </summary>
        public enum EnumFields
        {
            /// <summary>
            /// The members take 0 and 1 in declaration order. ToString() yields exactly "v_no" and
            /// "v_name", the same spelling as the properties of those names below.
            /// </summary>
            v_no,
            v_name
        }

        /// <summary>
        /// Not touched by the constructor, so a new object has pk 0, the int default, until a
        /// caller assigns it.
        /// </summary>
        private int _pk;

        private string _v_no;

        private string _v_name;

        private string _v_job_card;

        private string _v_mobile_telephone;

        private int? _i_gender;

        /// <summary>
        /// Left null by the constructor, as are _t_datetime_entry and _t_alone_time, unlike the
        /// five schedule timestamps further down that start at the current time.
        /// </summary>
        private System.DateTime? _t_datetime_birth;

        private string _v_id_number;

        private int? _i_state_type;

        private string _v_dwell_address;

        private int? _i_department_pk;

        private string _v_department_name;

        private int? _i_duty_pk;

        private string _v_duty_name;

        private System.DateTime? _t_datetime_entry;

        /// <summary>
        /// Starts at 0m through default(decimal); it becomes null only if a caller assigns null.
        /// </summary>
        private decimal? _f_base_pay;

        private System.DateTime? _t_alone_time;

        private int? _i_service_time;

        /// <summary>
        /// Holds the state that GWLX and its summary describe; it starts at 0, the first value that
        /// summary lists.
        /// </summary>
        private int? _i_type;

        private string _v_prestore_item_key;

        private int? _i_serve_state;

        private int? _i_txy_flag;

        private int? _i_js_flag;

        private int? _i_status;

        private System.DateTime? _t_sb_time;

        private System.DateTime? _t_xb_time;

        private System.DateTime? _t_qj_ks_time;

        private System.DateTime? _t_qj_js_time;

        private System.DateTime? _t_xx_time;

        private int? _i_bz_flag;

        private int? _i_overtime_flag;

        private int? _i_sort_number;

        private string _v_no_dd_no;

        private int? _i_error_state;

        private int? _i_mr_jfgz_pk;

        private string _v_mr_jfgz_name;

        /// <summary>
        /// Kept as a string, unlike the int key in _i_mr_jfgz_pk, so nothing in this class parses
        /// or range-checks it as a number.
        /// </summary>
        private string _v_kx_jfgz_pk;

        private string _v_kx_jfgz_name;

        private string _v_sparring_dd_no;

        private int? _i_tc_type;

        private decimal? _f_tc_money;

        private int? _i_tc_bl;

        private int? _i_version;

        private int? _i_app_enable;

        private int? _i_front_view_commission;

        private int? _i_xz_xx_flag;

        private int? _i_xz_xx_time;

        private int? _i_enabled_show_private_service;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public emp_staff_info() {
            // Each nullable field is given an explicit value so that a fresh object reads 0
            // instead of null; any field not listed here keeps null.
            _i_gender = 0;
            _i_state_type = 0;
            _i_department_pk = 0;
            _i_duty_pk = 0;
            // The same local is reused for both money fields. default(decimal) is 0m, so
            // _f_base_pay and _f_tc_money both start at zero.
            decimal defaultValue;
            defaultValue = default(decimal);
            _f_base_pay = defaultValue;
            _i_service_time = 0;
            _i_type = 0;
            _i_serve_state = 0;
            _i_txy_flag = 0;
            _i_js_flag = 0;
            _i_status = 0;
            // These five timestamps each come from their own DateTime.Now call, so on one new
            // object they can differ by a few ticks. They carry local time, not UTC.
            _t_sb_time = System.DateTime.Now;
            _t_xb_time = System.DateTime.Now;
            _t_qj_ks_time = System.DateTime.Now;
            _t_qj_js_time = System.DateTime.Now;
            _t_xx_time = System.DateTime.Now;
            _i_bz_flag = 0;
            _i_overtime_flag = 0;
            _i_sort_number = 0;
            _i_error_state = 0;
            _i_mr_jfgz_pk = 0;
            _i_tc_type = 0;
            defaultValue = default(decimal);
            _f_tc_money = defaultValue;
            _i_tc_bl = 0;
            _i_version = 0;
            _i_app_enable = 0;
            _i_front_view_commission = 0;
            _i_xz_xx_flag = 0;
            _i_xz_xx_time = 0;
            _i_enabled_show_private_service = 0;
            // These two run after the field assignments and go through the property setters, so
            // they are the final values. i_serve_state stays 0, and i_js_flag ends at 1 even
            // though _i_js_flag was set to 0 above.
            i_serve_state = 0;
            i_js_flag = 1;
        }

        /// <summary>
        /// Required fails only on null, and a boxed int is never null, so every pk value passes
        /// this check, 0 included. At validation time {0} in the message is filled with the
        /// member's display name.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _pk = value;
            }
        }

        /// <summary>
        /// StringLength counts characters and lets null pass. A 255-character v_no is valid, while
        /// 256 characters fails with this message, {0} replaced by the display name.
        /// </summary>
        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_no {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_no = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_name = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_job_card {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_job_card;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_job_card = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_mobile_telephone {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_mobile_telephone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_mobile_telephone = value;
            }
        }

        /// <summary>
        /// The setter accepts null, so the 0 set by the constructor can be replaced with null by
        /// any caller; readers must handle both 0 and null.
        /// </summary>
        public int? i_gender {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_gender;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_gender = value;
            }
        }

        public System.DateTime? t_datetime_birth {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_datetime_birth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_datetime_birth = value;
            }
        }

        /// <summary>
        /// Same 255-character rule as the other strings; only its length is checked, not its
        /// content or format.
        /// </summary>
        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_id_number {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_id_number;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_id_number = value;
            }
        }

        public int? i_state_type {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_state_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_state_type = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_dwell_address {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_dwell_address;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_dwell_address = value;
            }
        }

        public int? i_department_pk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_department_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_department_pk = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_department_name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_department_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_department_name = value;
            }
        }

        public int? i_duty_pk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_duty_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_duty_pk = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_duty_name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_duty_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_duty_name = value;
            }
        }

        public System.DateTime? t_datetime_entry {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_datetime_entry;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_datetime_entry = value;
            }
        }

        /// <summary>
        /// decimal? keeps exact base-ten amounts. Arithmetic with null follows C# lifted operators,
        /// so 100m + f_base_pay yields null when this is null, not 100m.
        /// </summary>
        public decimal? f_base_pay {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _f_base_pay;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _f_base_pay = value;
            }
        }

        public System.DateTime? t_alone_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_alone_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_alone_time = value;
            }
        }

        public int? i_service_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_service_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_service_time = value;
            }
        }

        /// <summary>
        /// Raw int? access to the GWLX state. The setter does no check, so values outside 0 to 2,
        /// or null, are stored as given.
        /// </summary>
        public int? i_type {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_type = value;
            }
        }

        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_prestore_item_key {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_prestore_item_key;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_prestore_item_key = value;
            }
        }

        /// <summary>
        /// Its field is written twice during construction, both times with 0, so a new object reads
        /// 0.
        /// </summary>
        public int? i_serve_state {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_serve_state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_serve_state = value;
            }
        }

        public int? i_txy_flag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_txy_flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_txy_flag = value;
            }
        }

        /// <summary>
        /// A new object reads 1 here. It is the only backed int? property that does not start at 0,
        /// because the constructor's final setter call overrides the earlier 0.
        /// </summary>
        public int? i_js_flag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_js_flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_js_flag = value;
            }
        }

        public int? i_status {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_status = value;
            }
        }

        /// <summary>
        /// Returns the time captured at construction until a caller sets it. Being DateTime?, it
        /// can be cleared with null, which the constructor never produces.
        /// </summary>
        public System.DateTime? t_sb_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_sb_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_sb_time = value;
            }
        }

        public System.DateTime? t_xb_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_xb_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_xb_time = value;
            }
        }

        public System.DateTime? t_qj_ks_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_qj_ks_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_qj_ks_time = value;
            }
        }

        public System.DateTime? t_qj_js_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_qj_js_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_qj_js_time = value;
            }
        }

        public System.DateTime? t_xx_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _t_xx_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _t_xx_time = value;
            }
        }

        public int? i_bz_flag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_bz_flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_bz_flag = value;
            }
        }

        public int? i_overtime_flag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_overtime_flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_overtime_flag = value;
            }
        }

        public int? i_sort_number {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_sort_number;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_sort_number = value;
            }
        }

        /// <summary>
        /// This 255-character limit applies only when a validator runs; direct assignment stores
        /// longer text unchanged.
        /// </summary>
        [StringLength(255, ErrorMessage="{0}长度不能超过255")]
        public string v_no_dd_no {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_no_dd_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_no_dd_no = value;
            }
        }

        public int? i_error_state {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_error_state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_error_state = value;
            }
        }

        public int? i_mr_jfgz_pk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_mr_jfgz_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_mr_jfgz_pk = value;
            }
        }

        /// <summary>
        /// The limit rises to 256 here and for v_kx_jfgz_pk, and to 1024 for v_kx_jfgz_name and
        /// v_sparring_dd_no. Those members accept longer text than the 255-character strings above.
        /// </summary>
        [StringLength(256, ErrorMessage="{0}长度不能超过256")]
        public string v_mr_jfgz_name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_mr_jfgz_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_mr_jfgz_name = value;
            }
        }

        /// <summary>
        /// A string key, unlike the int i_mr_jfgz_pk; on set it is stored as given, with no parsing
        /// or format check.
        /// </summary>
        [StringLength(256, ErrorMessage="{0}长度不能超过256")]
        public string v_kx_jfgz_pk {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_kx_jfgz_pk;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_kx_jfgz_pk = value;
            }
        }

        [StringLength(1024, ErrorMessage="{0}长度不能超过1024")]
        public string v_kx_jfgz_name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_kx_jfgz_name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_kx_jfgz_name = value;
            }
        }

        [StringLength(1024, ErrorMessage="{0}长度不能超过1024")]
        public string v_sparring_dd_no {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _v_sparring_dd_no;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _v_sparring_dd_no = value;
            }
        }

        /// <summary>
        /// Starts at 0. No member of this class relates it to f_tc_money or i_tc_bl, so changing
        /// one leaves the others as they were.
        /// </summary>
        public int? i_tc_type {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_tc_type;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_tc_type = value;
            }
        }

        /// <summary>
        /// Starts at 0m and stores whatever decimal a caller assigns, negative or null included,
        /// since the setter does no check.
        /// </summary>
        public decimal? f_tc_money {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _f_tc_money;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _f_tc_money = value;
            }
        }

        public int? i_tc_bl {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_tc_bl;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_tc_bl = value;
            }
        }

        /// <summary>
        /// Starts at 0 and nothing in this class increments it, so any change comes from a caller
        /// assigning a new value.
        /// </summary>
        public int? i_version {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_version;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_version = value;
            }
        }

        public int? i_app_enable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_app_enable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_app_enable = value;
            }
        }

        public int? i_front_view_commission {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_front_view_commission;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_front_view_commission = value;
            }
        }

        public int? i_xz_xx_flag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_xz_xx_flag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_xz_xx_flag = value;
            }
        }

        /// <summary>
        /// Stored as int?, while the t_ members keep times as DateTime?; the constructor starts it
        /// at 0 rather than at the current time.
        /// </summary>
        public int? i_xz_xx_time {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_xz_xx_time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_xz_xx_time = value;
            }
        }

        public int? i_enabled_show_private_service {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return _i_enabled_show_private_service;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _i_enabled_show_private_service = value;
            }
        }
        /// <summary>
        /// None of the auto-properties from here down gets a constructor default or a validation
        /// attribute. On a new object every int? and string among them reads null, and a
        /// DataAnnotations validator has nothing to check on them.
        /// </summary>
        public int? i_id { get; set; }
        public string v_card_account { get; set; }
        public string v_item_guid { get; set; }
        public string v_staff_work { get; set; }
        public int? i_op_status { get; set; }
        /// <summary>
        /// A string, while this record's own key pk is an int; nothing here ties the two together
        /// or keeps them in step.
        /// </summary>
        public string emp_id { get; set; }
        public int? i_turntable_status { get; set; }
        public int? i_first_wait_mark { get; set; }
        public int? i_item_pk { get; set; }
        public int? i_fj_service_time { get; set; }
        /// <summary>
        /// Separate storage from i_type and GWLX; setting either one leaves the other unchanged.
        /// Like the other auto-properties, it starts null.
        /// </summary>
        public int? JiShiState { get; set; }
    }
}
