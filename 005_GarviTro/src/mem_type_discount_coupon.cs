/*
 * Plain data holder tying i_mem_type_pk and i_discount_coupon_pk to a start and end money value
 * and f_amount. Only pk is required, and v_operater is capped at 255 characters. Nothing here
 * keeps f_start_money at or below f_end_money. The constructor fills every nullable number with 0,
 * leaving only t_create_time and v_operater null.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class mem_type_discount_coupon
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

        public Nullable<System.DateTime> t_create_time
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get;set;
        }

        public Nullable<int> i_mem_type_pk
        {
            get;set;
        }

        public Nullable<decimal> f_start_money
        {
            get;set;
        }

        public Nullable<decimal> f_end_money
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

        public mem_type_discount_coupon()
        {
            this.i_operater_pk = 0;
            this.i_mem_type_pk = 0;
            // new decimal() is 0m, so the money bounds and amount start at zero rather than null.
            this.f_start_money = new decimal();
            this.f_end_money = new decimal();
            this.i_discount_coupon_pk = 0;
            this.f_amount = new decimal();
        }
    }
}
