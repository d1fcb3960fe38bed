/*
 * Plain data holders for three record kinds (a coupon, a department and a device), each built from
 * private backing fields behind get/set properties that only store and return the value.
 * Validation lives in DataAnnotations attributes: [Required] on each primary key and
 * [StringLength(255)] on most string properties. These attributes take effect only when a caller
 * runs a validator such as Validator.TryValidateObject. Each class has a parameterless constructor
 * that sets some nullable numeric properties to zero, so those read 0 rather than null until a
 * caller assigns otherwise. The classes share no state and call nothing.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 卡劵基础信息表
    /// </summary>
    public class base_coupons_info
    {
        /// <summary>
        /// Because pk is a non-nullable int, [Required] always finds a value, even on a fresh
        /// object where pk is 0.
        /// </summary>
        private int _pk;
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get
            {
                return _pk;
            }
            set
            {
                _pk = value;
            }
        }

        private System.Nullable<int> _i_operator_pk;
        /// <summary>
        /// 劵经营者的PK
        /// </summary>
        public System.Nullable<int> i_operator_pk
        {
            get
            {
                return _i_operator_pk;
            }
            set
            {
                _i_operator_pk = value;
            }
        }

        /// <summary>
        /// StringLength passes null and any string of up to 255 characters. The {0} in the message
        /// is filled with the display name, which is the property name v_operator_name because no
        /// Display attribute is set.
        /// </summary>
        private string _v_operator_name;
        /// <summary>
        /// 劵经营者的名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            get
            {
                return _v_operator_name;
            }
            set
            {
                _v_operator_name = value;
            }
        }

        private string _v_coupon_name;
        /// <summary>
        /// 劵的名称，在网页端展示的名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_coupon_name
        {
            get
            {
                return _v_coupon_name;
            }
            set
            {
                _v_coupon_name = value;
            }
        }

        private System.Nullable<decimal> _f_real_money;
        /// <summary>
        /// 劵的实际销售价格
        /// </summary>
        public System.Nullable<decimal> f_real_money
        {
            get
            {
                return _f_real_money;
            }
            set
            {
                _f_real_money = value;
            }
        }

        /// <summary>
        /// Nothing in this class ties the offset to f_real_money. For example, an object can hold
        /// 9.90 as its price and 20.00 as its offset with no check here.
        /// </summary>
        private System.Nullable<decimal> _f_offset_money;
        /// <summary>
        /// 劵可抵扣的金额
        /// </summary>
        public System.Nullable<decimal> f_offset_money
        {
            get
            {
                return _f_offset_money;
            }
            set
            {
                _f_offset_money = value;
            }
        }

        /// <summary>
        /// The setter accepts any int, including values outside 0 to 3, and it also accepts null.
        /// The constructor starts it at 0.
        /// </summary>
        private System.Nullable<int> _i_relation_type;
        /// <summary>
        /// 劵关联的条件类型，仅支持简单条件
        /// 0无
        /// 1指定商品或套餐
        /// 2指定分类
        /// 3类型之外的商品（消费满XX元可用）
        /// </summary>
        public System.Nullable<int> i_relation_type
        {
            get
            {
                return _i_relation_type;
            }
            set
            {
                _i_relation_type = value;
            }
        }

        private string _v_item_code;
        /// <summary>
        /// 劵关联的商品或套餐ID
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_code
        {
            get
            {
                return _v_item_code;
            }
            set
            {
                _v_item_code = value;
            }
        }

        private string _v_sku_meituan_id;
        /// <summary>
        /// 美团的商品或套餐ID
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_sku_meituan_id
        {
            get
            {
                return _v_sku_meituan_id;
            }
            set
            {
                _v_sku_meituan_id = value;
            }
        }

        private string _v_sku_douyin_id;
        /// <summary>
        /// 抖音的商品或套餐ID
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_sku_douyin_id
        {
            get
            {
                return _v_sku_douyin_id;
            }
            set
            {
                _v_sku_douyin_id = value;
            }
        }

        /// <summary>
        /// Both the field initializer and the constructor put 0 here. Initializers run before the
        /// constructor body, so the final value is 0 either way.
        /// </summary>
        private System.Nullable<int> _i_dy_zxhx = 0;
        /// <summary>
        /// 抖音一次使用多少张
        /// </summary>
        public System.Nullable<int> i_dy_zxhx
        {
            get
            {
                return _i_dy_zxhx;
            }
            set
            {
                _i_dy_zxhx = value;
            }
        }

        private System.Nullable<int> _i_mt_zxhx = 0;
        /// <summary>
        /// 美团一次使用多少张
        /// </summary>
        public System.Nullable<int> i_mt_zxhx
        {
            get
            {
                return _i_mt_zxhx;
            }
            set
            {
                _i_mt_zxhx = value;
            }
        }

        private System.Nullable<int> _i_web_id = 0;
        /// <summary>
        /// 网页卡券ID
        /// </summary>
        public System.Nullable<int> i_web_id
        {
            get
            {
                return _i_web_id;
            }
            set
            {
                _i_web_id = value;
            }
        }

        /// <summary>
        /// This class never changes the version on its own. The setter stores whatever is given,
        /// and a new object starts at 0.
        /// </summary>
        private System.Nullable<int> _i_version = 0;
        /// <summary>
        /// 当前版本，采用乐观锁，数据库触发器控制+1
        /// </summary>
        public System.Nullable<int> i_version
        {
            get
            {
                return _i_version;
            }
            set
            {
                _i_version = value;
            }
        }

        private string _v_item_name;
        /// <summary>
        /// 劵的名称，程序导入的方便，与v_sku_id对应
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_name
        {
            get
            {
                return _v_item_name;
            }
            set
            {
                _v_item_name = value;
            }
        }

        /// <summary>
        /// There is no initializer and the constructor does not set it, so a new object reads null
        /// here until a caller assigns a time.
        /// </summary>
        private System.Nullable<System.DateTime> _t_create_time;
        /// <summary>
        /// 创建时间，默认为当前时间
        /// </summary>
        public System.Nullable<System.DateTime> t_create_time
        {
            get
            {
                return _t_create_time;
            }
            set
            {
                _t_create_time = value;
            }
        }
        
        /// <summary>
        /// Assigns through the property setters rather than the fields. Since the setters only
        /// store, the effect is the same. Members left out here, such as pk, the strings and
        /// t_create_time, keep 0 or null.
        /// </summary>
        public base_coupons_info()
        {
            #region 初始化默认值
            i_operator_pk = 0;
			// 0.00m keeps a scale of two decimal places, so ToString() gives "0.00" rather than
			// "0", though it still compares equal to 0m.
			f_real_money = 0.00m;
			f_offset_money = 0.00m;
			i_relation_type = 0;
			i_dy_zxhx = 0;
			i_mt_zxhx = 0;
			i_web_id = 0;
			i_version = 0;
			#endregion
        }
    }
    /// <summary>
    /// 通用，部门表。在CRM的组织架构的部门表之上，进行了扩展。
    /// </summary>
    public class base_department_info
    {
        private int _pk;
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get
            {
                return _pk;
            }
            set
            {
                _pk = value;
            }
        }

        private string _v_no;
        /// <summary>
        /// v_no carries no summary of its own. Per the note on v_parent_no, a child department
        /// stores its parent's v_no, so the hierarchy is linked through this string rather than
        /// through pk.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            get
            {
                return _v_no;
            }
            set
            {
                _v_no = value;
            }
        }

        private string _v_name;
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name
        {
            get
            {
                return _v_name;
            }
            set
            {
                _v_name = value;
            }
        }

        private System.Nullable<int> _i_sort_num = 0;
        /// <summary>
        /// 排序号
        /// </summary>
        public System.Nullable<int> i_sort_num
        {
            get
            {
                return _i_sort_num;
            }
            set
            {
                _i_sort_num = value;
            }
        }

        private System.Nullable<System.DateTime> _t_create_time;
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.Nullable<System.DateTime> t_create_time
        {
            get
            {
                return _t_create_time;
            }
            set
            {
                _t_create_time = value;
            }
        }

        private System.Nullable<int> _i_operater_pk = 0;
        /// <summary>
        /// 操作员PK
        /// </summary>
        public System.Nullable<int> i_operater_pk
        {
            get
            {
                return _i_operater_pk;
            }
            set
            {
                _i_operater_pk = value;
            }
        }

        private string _v_operater;
        /// <summary>
        /// 操作员
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get
            {
                return _v_operater;
            }
            set
            {
                _v_operater = value;
            }
        }

        /// <summary>
        /// StringLength passes null, so this class does not require a parent number to be given.
        /// </summary>
        private string _v_parent_no;
        /// <summary>
        /// 所属父部门的编号v_no
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_parent_no
        {
            get
            {
                return _v_parent_no;
            }
            set
            {
                _v_parent_no = value;
            }
        }

        private string _v_remark;
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get
            {
                return _v_remark;
            }
            set
            {
                _v_remark = value;
            }
        }

        /// <summary>
        /// The setter accepts any int; nothing here limits it to the 0 and 1 named in its note.
        /// </summary>
        private System.Nullable<int> _i_czy_flag = 0;
        /// <summary>
        /// 是否总账户的部门，0否 .1
        /// </summary>
        public System.Nullable<int> i_czy_flag
        {
            get
            {
                return _i_czy_flag;
            }
            set
            {
                _i_czy_flag = value;
            }
        }

        /// <summary>
        /// As with the coupon version, this class never increments the value. A new object starts
        /// at 0 from both the initializer and the constructor.
        /// </summary>
        private System.Nullable<int> _i_version = 0;
        /// <summary>
        /// 当前版本，从0开始，触发器控制+1
        /// </summary>
        public System.Nullable<int> i_version
        {
            get
            {
                return _i_version;
            }
            set
            {
                _i_version = value;
            }
        }
        
        /// <summary>
        /// These auto-properties have no backing field, attribute or default. After construction,
        /// both v_department_type and is_valid read null, and is_valid is not 0.
        /// </summary>
        public string v_department_type { get; set; }
        public int? is_valid { get; set; }

        /// <summary>
        /// Repeats the zeros the field initializers already hold, so the four properties read 0
        /// after construction. v_no, v_name, t_create_time, v_department_type and is_valid stay
        /// null.
        /// </summary>
        public base_department_info()
        {
            #region 初始化默认值
            i_sort_num = 0;
			i_operater_pk = 0;
			i_czy_flag = 0;
			i_version = 0;
			#endregion
        }
    }
    /// <summary>
    /// 设备表
    /// </summary>
    public class base_device_info
    {
        private int _pk;
        /// <summary>
        /// 自增-主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get
            {
                return _pk;
            }
            set
            {
                _pk = value;
            }
        }

        private string _v_no;
        /// <summary>
        /// 设备编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            get
            {
                return _v_no;
            }
            set
            {
                _v_no = value;
            }
        }

        private string _v_ip_address;
        /// <summary>
        /// IP地址
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_ip_address
        {
            get
            {
                return _v_ip_address;
            }
            set
            {
                _v_ip_address = value;
            }
        }

        private string _v_remark;
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get
            {
                return _v_remark;
            }
            set
            {
                _v_remark = value;
            }
        }

        /// <summary>
        /// Starts at 0, which lies outside the 1 to 3 listed in the note, so a device whose type
        /// was never chosen reads 0.
        /// </summary>
        private System.Nullable<int> _i_type = 0;
        /// <summary>
        /// 类型 1服务器 2固定电脑（结算台电脑）3平板电脑（手持点单器）
        /// </summary>
        public System.Nullable<int> i_type
        {
            get
            {
                return _i_type;
            }
            set
            {
                _i_type = value;
            }
        }

        private System.Nullable<System.DateTime> _t_create;
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.Nullable<System.DateTime> t_create
        {
            get
            {
                return _t_create;
            }
            set
            {
                _t_create = value;
            }
        }

        /// <summary>
        /// Unlike i_type, this field has no initializer and the constructor leaves it alone, so a
        /// new device reads null for its state.
        /// </summary>
        private System.Nullable<int> _i_state;
        /// <summary>
        /// 状态 1启用 2冻结 3停用(及吊销)
        /// </summary>
        public System.Nullable<int> i_state
        {
            get
            {
                return _i_state;
            }
            set
            {
                _i_state = value;
            }
        }

        /// <summary>
        /// [NotMapped] makes Entity Framework leave this property out of the table mapping, so it
        /// is neither loaded from nor saved to a column and exists only on the object in memory. No
        /// attribute here enforces the non-empty rule in its note.
        /// </summary>
        private string _v_state_remark;
        /// <summary>
        /// 状态备注【状态为启用时不可为空】
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_state_remark
        {
            get
            {
                return _v_state_remark;
            }
            set
            {
                _v_state_remark = value;
            }
        }
        
        /// <summary>
        /// Sets only i_type, repeating its initializer. pk, the strings, t_create and i_state keep
        /// their defaults of 0 or null.
        /// </summary>
        public base_device_info()
        {
            #region 初始化默认值
            i_type = 0;
			#endregion
        }
    }
}
