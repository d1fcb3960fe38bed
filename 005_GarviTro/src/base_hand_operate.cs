/*
 * Holds one transfer record between an input household and a beneficiary household, with the
 * transferred item's details and the operator, for use with DataAnnotations validation. Behaviour
 * is limited to the constructor defaults and the validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_hand_operate
    {
        /// <summary>
        /// All nullable numeric fields start at 0, so a new record reports zero rather than null.
        /// Strings and t_create_time stay null.
        /// </summary>
        public base_hand_operate()
        {

            this.i_input_hand_type = 0;
            this.i_out_hand_type = 0;
            this.i_item_pk = 0;
            this.i_item_type = 0;
            this.f_item_price = 0;
            this.f_item_amount = 0;
            this.f_item_money = 0;

            this.i_operator_pk = 0;
            this.i_bill_transger_pk = 0;
        }

        /// <summary>
        /// The validator fills the {0} placeholder in these messages with the property's display
        /// name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }//pk

        /// <summary>
        /// StringLength checks only the maximum length, so a null value passes.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_input_hand_name { get; set; }//转入户名称

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_input_hand_no { get; set; }//转入户户号

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_out_hand_name { get; set; }//收益户名称

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_out_hand_no { get; set; }//收益户户号

        public Nullable<int> i_input_hand_type { get; set; }//转入户类型

        public Nullable<int> i_out_hand_type { get; set; }//收益户类型

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_input_bill_no { get; set; }//转入缴费单号

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_out_bill_no { get; set; }//收益缴费单号

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_no { get; set; }//转账项目编号

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_name { get; set; }//转账项目名称

        public Nullable<int> i_item_pk { get; set; }//转账项目主键

        public Nullable<int> i_item_type { get; set; }//转账项目类型

        /// <summary>
        /// Price, amount and money are set independently; price 2.5 and amount 4 do not set money
        /// to 10 here.
        /// </summary>
        public Nullable<decimal> f_item_price { get; set; }//转账项目单价

        public Nullable<decimal> f_item_amount { get; set; }//转账项目数量

        public Nullable<decimal> f_item_money { get; set; }//转账项目金额

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_remark { get; set; }//转账项目备注

        public Nullable<System.DateTime> t_create_time { get; set; }//创建时间

        public Nullable<int> i_operator_pk { get; set; }//转账操作员pk

        /// <summary>
        /// This limit is 256, one more than the other text fields.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }//转账操作员

        /// <summary>
        /// Primary key of the main record that this record belongs to.
        /// </summary>
        public Nullable<int> i_bill_transger_pk { get; set; }//主记录pk
    }
}
