/*
 * Holds one print setting for a goods category in an area: the template name, whether to print,
 * the number of copies, the device type, a MAC address, the creation time and the operator. Each
 * property reads and writes its own private field with no logic. The data annotation attributes
 * only take effect when a validator checks the object. The constructor gives the nullable numeric
 * fields a starting value of 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    ///<summary>
    ///配置-商品类别-打印模板
    ///</summary>
    public class base_good_type_print
    {
        #region Model
        private int _pk;
        /// <summary>
        /// These nullable ints can hold null when assigned it, but the constructor starts each at
        /// 0, so a freshly built object reads 0 rather than null.
        /// </summary>
        private int? _i_room_area_pk;
        private int? _i_good_type_pk;
        /// <summary>
        /// The string fields start as null. StringLength accepts null and checks only the length,
        /// and only during validation.
        /// </summary>
        private string _v_print_name;
        private int? _i_is_print;
        private int? _i_print_num;
        private int? _i_print_type;
        private string _v_mac_address;
        /// <summary>
        /// The constructor does not touch this field, so it stays null until a caller sets it.
        /// </summary>
        private DateTime? _t_create_time;
        private int? _i_operater_pk;
        private string _v_operator_name;
        /// <summary>
        /// pk
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            // The setter stores any value as given, so the Required and StringLength rules are not
            // enforced on assignment.
            set { _pk = value; }
            get { return _pk; }
        }
        /// <summary>
        /// 区域pk
        /// </summary>		
        public int? i_room_area_pk
        {
            set { _i_room_area_pk = value; }
            get { return _i_room_area_pk; }
        }
        /// <summary>
        /// 商品类别pk
        /// </summary>		
        public int? i_good_type_pk
        {
            set { _i_good_type_pk = value; }
            get { return _i_good_type_pk; }
        }
        /// <summary>
        /// 打印模板名称
        /// </summary>		
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_print_name
        {
            set { _v_print_name = value; }
            get { return _v_print_name; }
        }
        /// <summary>
        /// 是否打印（1-是；2-否）
        /// </summary>		
        public int? i_is_print
        {
            set { _i_is_print = value; }
            get { return _i_is_print; }
        }
        /// <summary>
        /// 打印份数
        /// </summary>		
        public int? i_print_num
        {
            set { _i_print_num = value; }
            get { return _i_print_num; }
        }
        /// <summary>
        /// 打印设备类型（1-客户端打印机；2-吧台钱柜（默认））
        /// </summary>		
        public int? i_print_type
        {
            set { _i_print_type = value; }
            get { return _i_print_type; }
        }
        /// <summary>
        /// mac地址
        /// </summary>		
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac_address
        {
            set { _v_mac_address = value; }
            get { return _v_mac_address; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime? t_create_time
        {
            set { _t_create_time = value; }
            get { return _t_create_time; }
        }
        /// <summary>
        /// 操作人
        /// </summary>		
        public int? i_operater_pk
        {
            set { _i_operater_pk = value; }
            get { return _i_operater_pk; }
        }
        /// <summary>
        /// 操作员名
        /// </summary>		
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            set { _v_operator_name = value; }
            get { return _v_operator_name; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_good_type_print()
        {
            // Only the six nullable int fields are set here; _pk already defaults to 0 as a plain
            // int.
            _i_room_area_pk = 0;
            _i_good_type_pk = 0;
            _i_is_print = 0;
            _i_print_num = 0;
            _i_print_type = 0;
            _i_operater_pk = 0;
        }
        #endregion
    }
}
