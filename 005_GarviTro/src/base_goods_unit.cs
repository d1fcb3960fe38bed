/*
 * Stores one goods-unit record as get/set properties over private fields, with no logic. The code
 * and the name carry both Required and StringLength(255), so a DataAnnotations validator rejects
 * them when they are null, empty, whitespace-only or longer than 255 characters. The remark and
 * the operator name are only length-checked, and null passes that check.
 */
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 商品单位
    /// </summary>
    public class base_goods_unit
    {
        /// <summary>
        /// The key and the nullable ints below start at 0, not null, because new int() yields 0.
        /// </summary>
        private int _pk = new int();
        private string _v_no = null ;
        private string _v_name = null ;
        private string _v_remark = null ;
        private int? _i_operater_pk = new int();
        private string _v_operater = null ;
        /// <summary>
        /// A fresh unit reports version 0 until it is set.
        /// </summary>
        private int? _i_version = new int();
        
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
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            // Required keeps its default of rejecting empty strings, so a code of "" or "  " fails
            // validation just as null does.
            get { return _v_no; }
            set { _v_no = value; }
        }
            
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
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
        /// 操作人
        /// </summary>
        public int? i_operater_pk
        {
            get { return _i_operater_pk; }
            set { _i_operater_pk = value; }
        }
            
        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get { return _v_operater; }
            set { _v_operater = value; }
        }
            
        /// <summary>
        /// 版本号
        /// </summary>
        public int? i_version
        {
            get { return _i_version; }
            set { _i_version = value; }
        }
            
    }
}
