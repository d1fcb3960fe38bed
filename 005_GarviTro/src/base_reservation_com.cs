/*
 * Holds one record tying a staff member and an operator to a ratio, a fixed amount and type codes,
 * with lengths checked through DataAnnotations. The constructor zeroes the numeric fields and
 * leaves the strings and t_create_time null.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class base_reservation_com
    {
        [Required(ErrorMessage="您需要填写{0}！")]
		public int pk { get; set; }
		public int? i_operator_pk { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_operator_name { get; set; }
		public DateTime? t_create_time { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_guid { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_yyh_no { get; set; }
		public int? i_staff_pk { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_staff_name { get; set; }
		public int? i_type { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_position { get; set; }
		public decimal? f_ratio { get; set; }
		public decimal? f_fixed_money { get; set; }
		public int? i_commission_type { get; set; }

		public base_reservation_com()
		{
			i_operator_pk=0;
			i_staff_pk=0;
			i_type=0;
			// Casting the literal gives a decimal zero, so the ratio and fixed amount of a new
			// record read as 0 instead of null.
			f_ratio=(decimal)0.00;
			f_fixed_money=(decimal)0.00;
			i_commission_type=0;
		}
    }
}
