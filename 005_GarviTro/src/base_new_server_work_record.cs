/*
 * Carries one record of per-employee work counts with the operator and creation time, as a plain
 * property bag that DataAnnotations validation can check. The constructor sets every nullable
 * integer to zero, so counts read as 0 rather than null, while the strings and t_create_time start
 * null.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class base_new_server_work_record
    {
        [Required(ErrorMessage="您需要填写{0}！")]
		public int pk { get; set; }
		public int? i_emp_pk { get; set; }
		/// <summary>
		/// StringLength checks only the character count of a non-null string, so a null name
		/// passes. The {0} in the message is filled with the property's display name.
		/// </summary>
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_emp_name { get; set; }
		public DateTime? t_create_time { get; set; }
		public int? i_operater_pk { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_operater { get; set; }
		public int? i_original_number { get; set; }
		public int? i_now_number { get; set; }
		public int? i_turn_number { get; set; }
		public int? i_send_colck_number { get; set; }
		public int? i_bye_clock_number { get; set; }
		public int? i_clock_number { get; set; }
		public int? i_oclock_number { get; set; }
		public int? i_overtime_number { get; set; }
		public int? i_bc_pk { get; set; }
		[StringLength(255,ErrorMessage="{0}长度不能超过255")]
		public string v_bc_name { get; set; }
		public int? i_gender { get; set; }
		public int? i_select_clock_number { get; set; }
		public int? i_call_clock_number { get; set; }
		public int? i_jia_clock_number { get; set; }

		public base_new_server_work_record()
		{
			i_emp_pk=0;
			i_operater_pk=0;
			i_original_number=0;
			i_now_number=0;
			i_turn_number=0;
			i_send_colck_number=0;
			i_bye_clock_number=0;
			i_clock_number=0;
			i_oclock_number=0;
			i_overtime_number=0;
			i_bc_pk=0;
			i_gender=0;
			i_select_clock_number=0;
			i_call_clock_number=0;
			i_jia_clock_number=0;
		}
    }
}
