/*
 * Plain data holder shaped like mem_type_discount_coupon, but it carries i_discount_coupon_rule_pk
 * instead of a mem type key and money range. Only pk is required, and v_operater is capped at 255
 * characters.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class mem_type_discount_coupon_detail
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get;set;
        }

        public Nullable<int> i_operater_pk
        {
            get;set;
        }

        public Nullable<int> i_discount_coupon_rule_pk
        {
            get;set;
        }

        public Nullable<System.DateTime> t_create_time
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get;set;
        }

        public Nullable<int> i_discount_coupon_pk
        {
            get;set;
        }

        public Nullable<decimal> f_amount
        {
            get;set;
        }

        /// <summary>
        /// Starts every nullable key and f_amount at 0, so only t_create_time and v_operater begin
        /// null.
        /// </summary>
        public mem_type_discount_coupon_detail()
        {
            this.i_operater_pk = 0;
            this.i_discount_coupon_rule_pk = 0;
            this.i_discount_coupon_pk = 0;
            this.f_amount = new decimal();
        }
    }
}
