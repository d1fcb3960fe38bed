/*
 * Stores one entry linking a staff member (i_staff_pk, v_staff_no, v_staff_name) to a member card
 * (v_mem_no, v_mem_name and its type fields), with entry time and operator details, as plain
 * properties over private fields. The only rules are the DataAnnotations attributes, and they
 * apply only when a validator runs. Validator.TryValidateObject checks Required in every case, but
 * it checks StringLength only when it is asked to validate all properties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 导购录入会员记录表
    /// </summary>
    public class mem_market_staff_record
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int, so an entry built without a pk validates
        /// with 0.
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

        private int? _i_staff_pk;
        /// <summary>
        /// 导购ID
        /// </summary>
        public int? i_staff_pk
        {
            get { return _i_staff_pk; }
            set { _i_staff_pk = value; }
        }

        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, so this property
        /// and the other Required strings need visible text. StringLength alone would accept a null
        /// value.
        /// </summary>
        private string _v_staff_no;
        /// <summary>
        /// 导购编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_staff_no
        {
            get { return _v_staff_no; }
            set { _v_staff_no = value; }
        }

        private string _v_staff_name;
        /// <summary>
        /// 导购姓名
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_staff_name
        {
            get { return _v_staff_name; }
            set { _v_staff_name = value; }
        }

        private string _v_mem_no;
        /// <summary>
        /// 会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_mem_no
        {
            get { return _v_mem_no; }
            set { _v_mem_no = value; }
        }

        private string _v_mem_name;
        /// <summary>
        /// 会员姓名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_mem_name
        {
            get { return _v_mem_name; }
            set { _v_mem_name = value; }
        }

        private int? _i_mem_type_pk;
        /// <summary>
        /// 会员类型
        /// </summary>
        public int? i_mem_type_pk
        {
            get { return _i_mem_type_pk; }
            set { _i_mem_type_pk = value; }
        }

        /// <summary>
        /// The name is Required but i_mem_type_pk is not, and the key defaults to 0. An entry can
        /// therefore pass validation with a type name and no real type key.
        /// </summary>
        private string _v_mem_type_name;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_mem_type_name
        {
            get { return _v_mem_type_name; }
            set { _v_mem_type_name = value; }
        }

        /// <summary>
        /// The constructor's 0 picks the first listed code, so an entry whose card type is never
        /// set counts as that kind.
        /// </summary>
        private int? _i_card_type;
        /// <summary>
        /// 卡类型:{0:老卡录入,1:新卡购买}
        /// </summary>
        public int? i_card_type
        {
            get { return _i_card_type; }
            set { _i_card_type = value; }
        }

        private DateTime? _t_create_time;
        /// <summary>
        /// 录入时间
        /// </summary>
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }

        private int? _i_operator_pk;
        /// <summary>
        /// 操作员 关联Xt_Operator.pk
        /// </summary>
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }

        /// <summary>
        /// The limit here is 255, one below the 256 allowed for the other string properties in this
        /// class, and this field is not Required.
        /// </summary>
        private string _v_operator_name;
        /// <summary>
        /// 操作员名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }

        /// <summary>
        /// Zeroes the nullable key and code fields so they read 0 instead of null. All the strings,
        /// including the Required ones, stay null and fail validation until they are set.
        /// </summary>
        public mem_market_staff_record()
        {
            _i_staff_pk = 0;
            _i_mem_type_pk = 0;
            _i_card_type = 0;
            _i_operator_pk = 0;
        }
    }
}
