/*
 * Holds one deposit record as a mutable object whose data-annotation attributes let a validator
 * cap string lengths. The constructor sets several nullable numeric fields to 0, while every
 * string field stays null until it is assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_deposit_data
    {
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public DateTime? t_create_time { get; set; }
        public int? i_operater_pk { get; set; }
        /// <summary>
        /// In each message, {0} is filled with the property's display name. With no Display
        /// attribute, that is the property name itself.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }
        public int? i_deposit_payment_type { get; set; }
        public decimal? f_deposit_money { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shift_name { get; set; }
        public int? i_shift_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_dd_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_info { get; set; }
        public int? i_type { get; set; }

        public int? i_start { get; set; }


        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_cashier_way_no { get;set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_cashier_way_name { get;set; }

        /// <summary>
        /// A new object reads 0 rather than null for these fields. t_create_time,
        /// i_cashier_way_type and i_tzhz_type are not set here and stay null.
        /// </summary>
        public bill_deposit_data()
        {

            decimal f_moneyEmpty;

            i_operater_pk  = 0;
            i_deposit_payment_type  = 0;
            // The local variable only carries 0 into the nullable property, so the result equals
            // assigning 0 directly.
            f_moneyEmpty = 0; f_deposit_money = f_moneyEmpty;
            i_shift_pk  = 0;
            i_type  = 0;
            i_start = 0;

        }
        /// <summary>
        /// f_money is non-nullable, so it starts at 0 without the constructor. It is kept apart
        /// from f_deposit_money.
        /// </summary>
        public decimal f_money { get; set; }
        public int? i_cashier_way_type { get; set; }
        public int? i_tzhz_type { get; set; }
        public string v_room_pk { get; set; }
    }
}
