/*
 * A plain data holder for one room-type record. Each property only reads and writes its private
 * backing field, with no checks or side effects. Validation rules live solely in the
 * DataAnnotations attributes and apply only when a validator evaluates them. Most nullable numeric
 * fields start at zero rather than null, so a new instance reads 0 until a caller assigns
 * something else.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
namespace GarviTro
{
    /// <summary>
    /// 类名：数据表 BASE_ROOM_TYPE 的实体类。
    /// 描述：客房类型
    /// </summary>
    public class base_room_type
    {
        #region 字段与属性

        /// <summary>
        /// Because pk is a non-nullable int, it always holds a value (0 by default), so the
        /// Required check on it can never report a missing value.
        /// </summary>
        private int _pk;
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// StringLength only limits the maximum length to 256 characters; a null or empty code
        /// still passes validation.
        /// </summary>
        private string _v_no;
        /// <summary>
        /// 类型编码
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }

        private string _v_name;
        /// <summary>
        /// 类型名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }

        /// <summary>
        /// This is a non-nullable int like pk, so Required is satisfied even when the price is left
        /// at 0.
        /// </summary>
        private int _i_food_prices;
        /// <summary>
        /// 餐饮价格
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_food_prices
        {
            get { return _i_food_prices; }
            set { _i_food_prices = value; }
        }

        /// <summary>
        /// This starts at 0m instead of null, though callers may still assign null explicitly.
        /// </summary>
        private decimal? _f_highest_consume = 0m;
        /// <summary>
        /// 级别消费（天）
        /// </summary>
        public decimal? f_highest_consume
        {
            get { return _f_highest_consume; }
            set { _f_highest_consume = value; }
        }

        /// <summary>
        /// The default 0 is neither of the documented states 1 or 2, so a freshly constructed
        /// instance matches neither until the value is set.
        /// </summary>
        private int? _i_minimum_consume_type = 0;
        /// <summary>
        /// 最低消费状态 1-无 2-有
        /// </summary>
        public int? i_minimum_consume_type
        {
            get { return _i_minimum_consume_type; }
            set { _i_minimum_consume_type = value; }
        }

        private decimal? _f_minimum_consume_money = 0m;
        /// <summary>
        /// 最低消费
        /// </summary>
        public decimal? f_minimum_consume_money
        {
            get { return _f_minimum_consume_money; }
            set { _f_minimum_consume_money = value; }
        }

        /// <summary>
        /// This also starts at 0, which falls outside the documented 1 to 4 range.
        /// </summary>
        private int? _i_color_type = 0;
        /// <summary>
        /// 1-red 2-green 3-blue 4-gold
        /// </summary>
        public int? i_color_type
        {
            get { return _i_color_type; }
            set { _i_color_type = value; }
        }

        private int? _i_operator_pk = 0;
        /// <summary>
        /// 操作员PK
        /// </summary>
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }

        /// <summary>
        /// There is no initializer, so this stays null until a caller sets it; the class never
        /// stamps the time itself.
        /// </summary>
        private DateTime? _t_create_time;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }

        /// <summary>
        /// The initializer of 0 means a newly built instance counts as valid under the flag's
        /// documented meaning.
        /// </summary>
        private int? _i_delete = 0;
        /// <summary>
        /// 删除标识（0=有效，1=无效）
        /// </summary>
        public int? i_delete
        {
            get { return _i_delete; }
            set { _i_delete = value; }
        }

        private int? _i_mr_jfgz_pk = 0;
        /// <summary>
        /// 计费规则PK
        /// </summary>
        public int? i_mr_jfgz_pk
        {
            get { return _i_mr_jfgz_pk; }
            set { _i_mr_jfgz_pk = value; }
        }

        private string _v_mr_jfgz_name;
        /// <summary>
        /// 计费规则名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mr_jfgz_name
        {
            get { return _v_mr_jfgz_name; }
            set { _v_mr_jfgz_name = value; }
        }

        /// <summary>
        /// Unlike the other PK fields, this one is stored as a string, capped at 256 characters.
        /// </summary>
        private string _v_kx_jfgz_pk;
        /// <summary>
        /// 客信计费规则PK
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_kx_jfgz_pk
        {
            get { return _v_kx_jfgz_pk; }
            set { _v_kx_jfgz_pk = value; }
        }

        /// <summary>
        /// The limit here is 1024 characters, wider than the 256 used for the other text fields.
        /// </summary>
        private string _v_kx_jfgz_name;
        /// <summary>
        /// 客信计费规则名称
        /// </summary>
        [StringLength(1024, ErrorMessage = "{0}长度不能超过1024")]
        public string v_kx_jfgz_name
        {
            get { return _v_kx_jfgz_name; }
            set { _v_kx_jfgz_name = value; }
        }

        private int? _i_consum_rule_pk = 0;
        /// <summary>
        /// 消费规则PK
        /// </summary>
        public int? i_consum_rule_pk
        {
            get { return _i_consum_rule_pk; }
            set { _i_consum_rule_pk = value; }
        }

        private int? _i_guest_room_rule_pk = 0;
        /// <summary>
        /// PK_rule  to base_ts_room_type_guestroom_rule_set pk
        /// </summary>
        public int? i_guest_room_rule_pk
        {
            get { return _i_guest_room_rule_pk; }
            set { _i_guest_room_rule_pk = value; }
        }

        private int? _i_mr_jfgz_add_way = 0;
        /// <summary>
        /// 缺省加时方式(0：按设定时间，1：按实差时间)
        /// </summary>
        public int? i_mr_jfgz_add_way
        {
            get { return _i_mr_jfgz_add_way; }
            set { _i_mr_jfgz_add_way = value; }
        }

        /// <summary>
        /// This is documented as applying to the actual-difference mode of i_mr_jfgz_add_way, but
        /// the class does not tie the two values together.
        /// </summary>
        private int? _i_mr_jfgz_add_wait_time = 0;
        /// <summary>
        /// 缺省加时等待时间(按实际差时的等待时间分钟数)
        /// </summary>
        public int? i_mr_jfgz_add_wait_time
        {
            get { return _i_mr_jfgz_add_wait_time; }
            set { _i_mr_jfgz_add_wait_time = value; }
        }

        /// <summary>
        /// Like the other nullable ints, this starts at 0 and has no validation attribute.
        /// </summary>
        private int? _i_version = 0;
        public int? i_version
        {
            get { return _i_version; }
            set { _i_version = value; }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// The body is empty; the field initializers run before it, so the zero defaults above are
        /// already in place when construction finishes.
        /// </summary>
        public base_room_type()
        {
        }
        #endregion

    }
}
