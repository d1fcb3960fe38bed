/*
 * Holds one item-detail record as a flat set of auto-properties, with DataAnnotations attributes
 * that a validator such as Validator.TryValidateObject can check. Most properties are nullable,
 * yet the constructor sets every nullable numeric one to zero, so a freshly built instance holds 0
 * rather than null for those fields. Strings, the creation time, the two required ints and the two
 * flags keep their language defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MySql.Data;

/// <summary>
/// 项目明细
/// </summary>
namespace GarviTro
{
    public class base_server_item_info
    {
        /// <summary>
        /// Assigns zero to each Nullable&lt;int&gt; and Nullable&lt;decimal&gt; property so callers
        /// reading a new instance get 0 instead of null. Property initializers run only here, so an
        /// instance created by other means, such as a serializer that skips the constructor, could
        /// still hold nulls.
        /// </summary>
        public base_server_item_info()
        {
            this.i_operater_pk = 0;
            this.i_unit_pk = 0;
            this.i_purchase_type = 0;
            // Decimal properties take the 0m literal, so they hold an exact decimal zero with no
            // conversion from double.
            this.f_purchase_price = 0m;
            this.f_retail_price = 0m;
            this.f_mem_price1 = 0m;
            this.f_mem_price2 = 0m;
            this.f_mem_price3 = 0m;
            this.i_duration = 0;
            this.i_cost_premise = 0;
            this.i_fzdktc_type = 0;
            this.f_fzdktc_params = 0m;
            this.i_zdktc_type = 0;
            this.f_zdktc_params = 0m;
            this.i_overtime_tc_type = 0;
            this.f_overtime_params = 0m;
            this.f_txy_tc_money = 0m;
            this.i_txy_tc_modify = 0;
            this.i_rebate_sale = 0;
            this.i_edit_price_sale = 0;
            this.i_work_role = 0;
            this.i_kq_dstx = 0;
            this.i_dstx_time = 0;
            this.i_kq_yybb = 0;
            this.i_derate_tickets_flag = 0;
            this.i_call_type = 0;
            this.f_call_params = 0m;
            this.i_select_type = 0;
            this.f_select_params = 0m;
            this.i_pxxh = 0;
            this.i_select_emp = 0;
            this.i_employee_amount = 0;
            this.i_synchronous_bzq = 0;
            this.i_item_in_bells = 0;
            this.i_add_bell_duration = 0;
            this.i_zdxf = 0;
            this.i_mem_zsmoney = 0;
            this.i_addbell_type = 0;
            this.f_addbell_params = 0m;
            this.f_addbell_price = 0m;
            // This is the last assignment; a nullable numeric property added to the class stays
            // null on new instances unless it also gets a line here.
            this.i_version = 0;
        }

        /// <summary>
        /// When validation runs, {0} in the message is replaced with the member's display name,
        /// which is the property name here because no Display attribute is given.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// StringLength fails only when the string has more than 255 characters; a null string
        /// passes, and so does an empty one.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_short_code { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_barcode { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_type_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_type_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_type_name { get; set; }
        /// <summary>
        /// No attribute is placed on nullable numeric properties, so validation accepts null or any
        /// value for them.
        /// </summary>
        public Nullable<int> i_operater_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_specis { get; set; }
        public Nullable<int> i_unit_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_unit_name { get; set; }
        public Nullable<int> i_purchase_type { get; set; }
        public Nullable<decimal> f_purchase_price { get; set; }
        public Nullable<decimal> f_retail_price { get; set; }
        public Nullable<decimal> f_mem_price1 { get; set; }
        public Nullable<decimal> f_mem_price2 { get; set; }
        public Nullable<decimal> f_mem_price3 { get; set; }
        /// <summary>
        /// The constructor does not touch this value, so it remains null until a caller assigns a
        /// creation time.
        /// </summary>
        public Nullable<System.DateTime> t_createtime { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        public Nullable<int> i_duration { get; set; }
        public Nullable<int> i_cost_premise { get; set; }
        public Nullable<int> i_fzdktc_type { get; set; }
        public Nullable<decimal> f_fzdktc_params { get; set; }
        public Nullable<int> i_zdktc_type { get; set; }
        public Nullable<decimal> f_zdktc_params { get; set; }
        public Nullable<int> i_overtime_tc_type { get; set; }
        public Nullable<decimal> f_overtime_params { get; set; }
        public Nullable<decimal> f_txy_tc_money { get; set; }
        public Nullable<int> i_txy_tc_modify { get; set; }
        public Nullable<int> i_rebate_sale { get; set; }
        public Nullable<int> i_edit_price_sale { get; set; }
        public Nullable<int> i_work_role { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_work_role_name { get; set; }
        public Nullable<int> i_kq_dstx { get; set; }
        public Nullable<int> i_dstx_time { get; set; }
        public Nullable<int> i_kq_yybb { get; set; }
        public Nullable<int> i_derate_tickets_flag { get; set; }
        public Nullable<int> i_call_type { get; set; }
        public Nullable<decimal> f_call_params { get; set; }
        public Nullable<int> i_select_type { get; set; }
        public Nullable<decimal> f_select_params { get; set; }
        public Nullable<int> i_pxxh { get; set; }
        public Nullable<int> i_select_emp { get; set; }
        public Nullable<int> i_employee_amount { get; set; }
        public Nullable<int> i_synchronous_bzq { get; set; }
        public Nullable<int> i_item_in_bells { get; set; }
        public Nullable<int> i_add_bell_duration { get; set; }
        public Nullable<int> i_zdxf { get; set; }
        public Nullable<int> i_mem_zsmoney { get; set; }
        public Nullable<int> i_addbell_type { get; set; }
        public Nullable<decimal> f_addbell_params { get; set; }
        public Nullable<decimal> f_addbell_price { get; set; }
        public Nullable<int> i_version { get; set; }
        /// <summary>
        /// These two flags are plain bool, not nullable, and start as false because the constructor
        /// leaves them at their defaults.
        /// </summary>
        public bool del { get; set; }
        public bool pause { get; set; }
    }
}
