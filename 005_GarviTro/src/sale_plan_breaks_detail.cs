/*
 * Holds one goods line of a sales plan as a plain data object. It carries the good's number, name,
 * price, type and creator, along with integer keys for the plan rule and the good. Properties pass
 * straight through to private fields with no checks. The StringLength and Required attributes
 * apply only when a DataAnnotations validator examines the object.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;
using System.Xml.Serialization;
namespace GarviTro
{
    public class sale_plan_breaks_detail
    {
        /// <summary>
        /// Sets the price and every integer key or code to zero, so a new line reads 0 rather than
        /// null until it is filled. The strings and _t_create_time stay null, and _pk stays 0.
        /// </summary>
        public sale_plan_breaks_detail()
        {
            this._f_price = 0m;
            this._i_type_pk = 0;
            this._i_operator_pk = 0;
            // Both link keys start at 0. A line that is built but never filled in therefore
            // carries 0 for its rule and its good rather than null, and a null test will not
            // reveal that they were never assigned.
            this._i_plan_break_pk = 0;
            this._i_good_pk = 0;
            this._i_goods_type = 0;
        }
        private int _pk;
        private string _v_no;
        private string _v_name;
        private decimal? _f_price;
        private string _v_type_name;
        private Int32? _i_type_pk;
        private DateTime? _t_create_time;
        private Int32? _i_operator_pk;
        private string _v_operator_name;
        private Int32? _i_plan_break_pk;
        private Int32? _i_good_pk;
        private Int32? _i_goods_type;
        /// <summary>
        /// Required cannot reject a non-nullable int, so a pk of 0 passes validation. Only the
        /// StringLength limits on the strings can fail, each reporting its own maximum of 255 or
        /// 256.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public Int32 pk { get { return this._pk; } set { this._pk = value; } }
        /// <summary>
        /// 商品编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get { return this._v_no; } set { this._v_no = value; } }
        /// <summary>
        /// 商品名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get { return this._v_name; } set { this._v_name = value; } }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal? f_price { get { return this._f_price; } set { this._f_price = value; } }
        /// <summary>
        /// 商品类型名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_name { get { return this._v_type_name; } set { this._v_type_name = value; } }
        /// <summary>
        /// 商品类型主键
        /// </summary>
        public Int32? i_type_pk { get { return this._i_type_pk; } set { this._i_type_pk = value; } }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time { get { return this._t_create_time; } set { this._t_create_time = value; } }
        /// <summary>
        /// 创建人主键
        /// </summary>
        public Int32? i_operator_pk { get { return this._i_operator_pk; } set { this._i_operator_pk = value; } }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get { return this._v_operator_name; } set { this._v_operator_name = value; } }
        /// <summary>
        /// 销售方案规则表PK
        /// </summary>
        public Int32? i_plan_break_pk { get { return this._i_plan_break_pk; } set { this._i_plan_break_pk = value; } }
        /// <summary>
        /// 商品PK
        /// </summary>
        public Int32? i_good_pk { get { return this._i_good_pk; } set { this._i_good_pk = value; } }
        /// <summary>
        /// 商品类别  0平台  1.自营 2.系统采购平台 3.供应商
        /// </summary>
        public Int32? i_goods_type { get { return this._i_goods_type; } set { this._i_goods_type = value; } }
    }
}
