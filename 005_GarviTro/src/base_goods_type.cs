/*
 * Holds one goods-type record as plain get/set properties with no behaviour of their own. All but
 * the last three properties wrap a private field. Checking is declarative only: the Required and
 * StringLength attributes take effect when a DataAnnotations validator inspects the object, and
 * that validator puts the member name in place of {0} in each message. Nothing is enforced on
 * plain assignment, so the setters accept any value, including strings that are too long.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 货品类型
    /// </summary>
    public class base_goods_type
    {
        /// <summary>
        /// pk is a plain int, so it reads 0 until assigned; new int() is just the default value 0.
        /// </summary>
        private int _pk = new int();
        /// <summary>
        /// The string fields start null, and StringLength treats null as valid, so an unset code,
        /// name, parent code or remark passes the length checks.
        /// </summary>
        private string _v_no = null ;
        private string _v_name = null;
        private string _v_parent_no = null ;
        private string _v_remark = null ;
        private DateTime? _t_create_time = null;
        /// <summary>
        /// Each nullable int field from here down is seeded with new int(), that is 0, so a fresh
        /// object reports 0 rather than null for operator, sort number, type, card flag, small-item
        /// flag and version. They become null only if assigned null explicitly.
        /// </summary>
        private int? _v_operater_pk = new int();
        private string _v_operater = null ;
        private int? _i_sort_num = new int();
        private int? _i_type = new int();
        private int? _i_support_mem_card = new int();
        private int? _i_small_items= new int();
        private int? _i_version= new int();
        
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
        /// 编号
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string v_no
        {
            // The code is capped at 50 characters, unlike the other text fields, which allow 255.
            get { return _v_no; }
            set { _v_no = value; }
        }
            
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }
            
        /// <summary>
        /// 父编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_parent_no
        {
            get { return _v_parent_no; }
            set { _v_parent_no = value; }
        }
            
        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }
            
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
            
        /// <summary>
        /// 操作人
        /// </summary>
        public int? v_operater_pk
        {
            get { return _v_operater_pk; }
            set { _v_operater_pk = value; }
        }
            
        /// <summary>
        /// 操作人名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get { return _v_operater; }
            set { _v_operater = value; }
        }
            
        /// <summary>
        /// 排序号
        /// </summary>
        public int? i_sort_num
        {
            get { return _i_sort_num; }
            set { _i_sort_num = value; }
        }
            
        /// <summary>
        /// 类型：商品或汽油
        /// </summary>
        public int? i_type
        {
            get { return _i_type; }
            set { _i_type = value; }
        }
            
        /// <summary>
        /// 是否支持会员卡：0不支持，1支持
        /// </summary>
        public int? i_support_mem_card
        {
            get { return _i_support_mem_card; }
            set { _i_support_mem_card = value; }
        }
            
        /// <summary>
        /// 是否是小件商品：0不是，1是
        /// </summary>
        public int? i_small_items
        {
            get { return _i_small_items; }
            set { _i_small_items = value; }
        }
            
        /// <summary>
        /// 版本号
        /// </summary>
        public int? i_version
        {
            get { return _i_version; }
            set { _i_version = value; }
        }
            
        /// <summary>
        /// These three auto-properties have no initializer, so unlike the field-backed ints above
        /// they start as null.
        /// </summary>
        public int? is_valid { get; set; }
        public int? i_flag { get; set; }
        public int? i_level { get; set; }
    }
}
