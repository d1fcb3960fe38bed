/*
 * Holds one payment order record as plain properties for DataAnnotations validation, with string
 * identifiers capped at 255 characters. The constructor sets the integer codes and the total
 * amount to zero, while both timestamps and all strings stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;

namespace GarviTro
{
    public class zenraren_pay_orders
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk{ get; set; }
        public Nullable<int> i_status{ get; set; }
        public Nullable<int> i_operator_pk{ get; set; }
        /// <summary>
        /// When validation fails, each message's {0} is filled with the member's display name. A
        /// null string passes StringLength, so these checks only limit length and never demand a
        /// value.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_return_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_zf_no{ get; set; }
        public Nullable<int> i_pay_type{ get; set; }
        public Nullable<System.DateTime> t_create_time{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_merchant_name{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_merchant_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_terminal_id{ get; set; }
        public Nullable<decimal> f_total_money{ get; set; }
        public Nullable<System.DateTime> t_end_time{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_out_trade_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_channel_trade_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_channel_order_no{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_user_id{ get; set; }
        public Nullable<int> i_type{ get; set; }
        public Nullable<int> i_platform_type{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_access_token{ get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_trade_no{ get; set; }

        public zenraren_pay_orders()
        {
            this.i_status = 0;
            this.i_operator_pk = 0;
            this.i_pay_type = 0;
            // The M suffix makes 0 a decimal literal to match Nullable<decimal>, so a fresh order
            // totals 0 rather than null.
            this.f_total_money = 0M;
            this.i_type = 0;
            this.i_platform_type = 0;
        }
        /// <summary>
        /// The two properties below carry no attributes, so validation puts no length limit on
        /// v_typeno.
        /// </summary>
        public string v_typeno { get; set; }
        /// <summary>
        /// The constructor does not set this amount, so unlike f_total_money it stays null on a new
        /// object until assigned.
        /// </summary>
        public decimal? f_money_remainder { get; set; }
    }
}
