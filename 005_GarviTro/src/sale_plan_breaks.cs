/*
 * Holds one sales plan record as a plain data object. Each public property reads and writes its
 * own private backing field and does nothing else, so the class keeps no rules beyond its
 * constructor defaults and its DataAnnotations attributes. Those attributes take effect only when
 * a DataAnnotations validator checks an instance. Assigning a property never triggers them.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;
using System.Xml.Serialization;
namespace GarviTro
{
    public class sale_plan_breaks
    {
        /// <summary>
        /// Gives every nullable numeric field a starting value of zero rather than null, so a new
        /// plan reads 0 for its codes, keys and amounts. _pk keeps its default of 0, and the
        /// strings and _t_create_time stay null.
        /// </summary>
        public sale_plan_breaks()
        {
            // A new instance starts with effect mode, plan type and discount mode at 0. None of
            // the codes listed on those properties uses 0, so callers must set all three before
            // the plan carries a meaningful setting.
            this._i_take_effect = 0;
            this._i_break_type = 0;
            // Zero matches the "not specified" meaning given for the counter key, so an untouched
            // plan already carries the no-counter value.
            this._i_select_server_pk = 0;
            this._i_break_mode = 0;
            // Both amounts start at 0m instead of null, so arithmetic on an unfilled plan yields
            // zero rather than a null result.
            this._f_amount = 0m;
            this._i_operator_pk = 0;
            this._i_goods_type = 0;
            this._i_mem_type_pk = 0;
            this._f_max_jm_amount = 0m;
        }
        private int _pk;
        private string _v_no;
        private string _v_name;
        private Int32? _i_take_effect;
        private Int32? _i_break_type;
        private Int32? _i_select_server_pk;
        private Int32? _i_break_mode;
        private decimal? _f_amount;
        private DateTime? _t_create_time;
        private Int32? _i_operator_pk;
        private string _v_operator_name;
        private Int32? _i_goods_type;
        private Int32? _i_mem_type_pk;
        private decimal? _f_max_jm_amount;
        /// <summary>
        /// Because pk is a non-nullable int, Required never finds it missing, and a value of 0
        /// still passes. When another rule fails, {0} in these messages is filled with the member's
        /// display name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public Int32 pk { get { return this._pk; } set { this._pk = value; } }
        /// <summary>
        /// 销售方案方案号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get { return this._v_no; } set { this._v_no = value; } }
        /// <summary>
        /// 销售方案方案名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get { return this._v_name; } set { this._v_name = value; } }
        /// <summary>
        /// 生效方式:1=生效日；2=启用日
        /// </summary>
        public Int32? i_take_effect { get { return this._i_take_effect; } set { this._i_take_effect = value; } }
        /// <summary>
        /// 方案类型:1=打折，2=满减
        /// </summary>
        public Int32? i_break_type { get { return this._i_break_type; } set { this._i_break_type = value; } }
        /// <summary>
        /// 选择柜台主键（为0表示不指定）
        /// </summary>
        public Int32? i_select_server_pk { get { return this._i_select_server_pk; } set { this._i_select_server_pk = value; } }
        /// <summary>
        /// 折扣方式:1=折；2=额
        /// </summary>
        public Int32? i_break_mode { get { return this._i_break_mode; } set { this._i_break_mode = value; } }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal? f_amount { get { return this._f_amount; } set { this._f_amount = value; } }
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
        /// 商品类别   0平台  1.自营 2.系统采购平台 3.供应商
        /// </summary>
        public Int32? i_goods_type { get { return this._i_goods_type; } set { this._i_goods_type = value; } }
        /// <summary>
        /// 会员类型
        /// </summary>
        public Int32? i_mem_type_pk { get { return this._i_mem_type_pk; } set { this._i_mem_type_pk = value; } }
        /// <summary>
        /// 最大满减额
        /// </summary>
        public decimal? f_max_jm_amount { get { return this._f_max_jm_amount; } set { this._f_max_jm_amount = value; } }
    }
}
