/*
 * Holds one record's values as settable properties. DataAnnotations attributes let a validator
 * demand pk and reject strings over 256 characters. The constructor starts most nullable numeric
 * properties at zero, so they read as 0 rather than null until assigned. Dates, strings and the
 * properties after v_guid keep their type defaults.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_order_emp_time_rules
    {
           public bill_order_emp_time_rules(){


            // These start at zero instead of null, so HasValue is true on a new instance even
            // before any value is assigned. The other nullable members, such as t_create_time and
            // t_kaitai_time, stay null.
            this.i_operator_pk=0;
            this.i_jfgz_pk=0;
            this.f_room_money=0;
            this.f_checkout_money=0;
            this.i_jfsc=0;
            this.i_ztjf=0;
            this.f_fwf_money=0;
            this.i_ztsc=0;
            this.i_fwf_ztsc=0;
            this.i_room_pk=0;
            this.i_emp_pk=0;
            this.i_state=0;
            this.f_tipping_money=0;

           }
            /// <summary>
            /// When validation fails, the validator puts the member's display name in place of {0}.
            /// The same happens in each StringLength message below.
            /// </summary>
            [Required(ErrorMessage = "您需要填写{0}！")]
           public int pk {get;set;}
           /// <summary>
           /// 订单号
           /// </summary>
                      [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
           public string v_dd_no {get;set;}
           /// <summary>
           /// 操作员编号
           /// </summary>
           public int? i_operator_pk {get;set;}
           /// <summary>
           /// 创建时间
           /// </summary>
           public DateTime? t_create_time {get;set;}
           /// <summary>
           /// 操作员
           /// </summary>
                      [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
           public string v_operator {get;set;}
           /// <summary>
           /// 计费规则编码
           /// </summary>
           public int? i_jfgz_pk {get;set;}
           /// <summary>
           /// 计费规则名称
           /// </summary>
                      [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
           public string v_jfgz_name {get;set;}
           public decimal? f_room_money {get;set;}
           public decimal? f_checkout_money {get;set;}
           public int? i_jfsc {get;set;}
           public int? i_ztjf {get;set;}
           public decimal? f_fwf_money {get;set;}
           public int? i_ztsc {get;set;}
           /// <summary>
           /// The constructor does not set this, so it stays null until assigned.
           /// </summary>
           public DateTime? t_zanting_time {get;set;}
           public int? i_fwf_ztsc {get;set;}
           /// <summary>
           /// 开台时间
           /// </summary>
           public DateTime? t_kaitai_time {get;set;}
           /// <summary>
           /// 房间编号
           /// </summary>
           public int? i_room_pk {get;set;}
           /// <summary>
           /// 员工编号
           /// </summary>
           public int? i_emp_pk {get;set;}
           public int? i_state {get;set;}
           public decimal? f_tipping_money {get;set;}
           /// <summary>
           /// guid
           /// </summary>
                      [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
           public string v_guid {get;set;}
           
        /// <summary>
        /// The constructor does not set these. The non-nullable numbers start at 0 and v_time_dot
        /// starts as null. i_type and i_time_second also start as null, unlike the nullable numbers
        /// set above.
        /// </summary>
        public int i_emp_id { get; set; }
        public int i_ord_time { get; set; }
        public decimal f_money { get; set; }
        public int? i_type { get; set; }
        public decimal f_deduct_time_money { get; set; }
        public decimal f_xf { get; set; }
        public string v_time_dot { get; set; }
        public int? i_time_second { get; set; }
    }
}
