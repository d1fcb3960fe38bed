/*
 * Holds one coupon-use record as a property bag checked through DataAnnotations attributes; the
 * constructor sets the numeric fields to zero so a fresh record reads 0 rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
	public class sale_coupons_use_record
	{
		[Required(ErrorMessage="您需要填写{0}！")]
		public Int32 pk { get; set; }

		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public String v_bill_no { get; set; }

		public Nullable<Int32> i_cashierway_pk { get; set; }

		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public String v_cashierway_name { get; set; }

		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public String v_coupon_no { get; set; }

		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public String v_coupon_name { get; set; }

		public Nullable<Int32> i_operator_pk { get; set; }

		/// <summary>
		/// Unlike the other text fields, this one must be supplied: Required rejects null and, by
		/// default, empty or whitespace-only strings, while StringLength caps it at 255.
		/// </summary>
		[Required(ErrorMessage="您需要填写{0}！")]
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public String v_operator_name { get; set; }

		public Nullable<Decimal> f_coupon_price { get; set; }

		public Nullable<Decimal> f_amount { get; set; }

		public Nullable<Decimal> f_coupon_total { get; set; }

		public Nullable<Decimal> f_coupon_actual { get; set; }

		public Nullable<DateTime> t_time { get; set; }

		public Nullable<Int32> i_delete { get; set; }
		public sale_coupons_use_record()
		{
			// t_time and all strings are left null; the decimals start at 0m.
			this.i_cashierway_pk = 0;
			this.i_operator_pk = 0;
			this.f_coupon_price = 0m;
			this.f_amount = 0m;
			this.f_coupon_total = 0m;
			this.f_coupon_actual = 0m;
			this.i_delete = 0;
		}
	}
}
