/*
 * Holds one row of coupon quantity-control settings as a plain property bag. A validator reads the
 * DataAnnotations attributes to check required fields and string lengths, and the constructor
 * zeroes the nullable counters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
	public class sale_coupons_quantity_control
	{
		/// <summary>
		/// {0} in each message is filled with the property's display name, which is the member name
		/// when no Display attribute is set.
		/// </summary>
		[Required(ErrorMessage="您需要填写{0}！")]
		public Int32 pk { get; set; }

		[Required(ErrorMessage="您需要填写{0}！")]
		public DateTime t_start_date { get; set; }

		[Required(ErrorMessage="您需要填写{0}！")]
		public DateTime t_end_date { get; set; }

		[Required(ErrorMessage="您需要填写{0}！")]
		public DateTime t_grant_date { get; set; }

		/// <summary>
		/// StringLength counts characters and lets a null string pass, so these text fields are
		/// optional and only capped at 256.
		/// </summary>
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_no_prefix { get; set; }

		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_no_start { get; set; }

		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_no_end { get; set; }

		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_no_jump_list { get; set; }

		public Nullable<Int32> i_total_quantity { get; set; }

		public Nullable<DateTime> t_create_time { get; set; }

		public Nullable<Int32> i_delete { get; set; }

		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_operator_name { get; set; }

		public Nullable<Int32> i_operator_pk { get; set; }

		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_no_suffix { get; set; }

		public Nullable<Int32> i_control_type { get; set; }
		public Nullable<Int32> i_last_quantity { get; set; }
		public Nullable<Int32> i_coupons_pk { get; set; }
		
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public String v_coupons_pk { get; set; }

		public sale_coupons_quantity_control()
		{
			// Only the integer counters get 0 here, so a new instance reads 0 instead of null;
			// t_create_time and every string stay null until set.
			this.i_total_quantity = 0;			
			this.i_delete = 0;
			this.i_operator_pk = 0;
			this.i_control_type = 0;
			this.i_last_quantity = 0;
			this.i_coupons_pk = 0;
		}
	}
}
