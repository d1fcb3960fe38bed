/*
 * Holds one shop registration record as plain settable properties. DataAnnotations attributes let
 * a validator reject over-long strings with the given messages, where {0} is filled with the
 * property's display name. The constructor fills in the two nullable mode and state integers.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
	public class sys_shop_reg_info
	{
		[Required(ErrorMessage="您需要填写{0}！")]
		public int pk { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_no { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_name { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_telphone { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_area { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_address { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_feast_code { get; set;}
		public int? i_shop_mode { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_enterprise_id { get; set;}
		[StringLength(255, ErrorMessage="{0}长度不能超过255")]
		public string v_shop_account { get; set;}
		public int? i_shop_reg_state { get; set;}
		public DateTime? t_create { get; set;}
		/// <summary>
		/// v_reg_code may hold up to 15000 characters, far beyond the 255 allowed for each other
		/// string here. A null string passes a StringLength check.
		/// </summary>
		[StringLength(15000, ErrorMessage="{0}长度不能超过15000")]
		public string v_reg_code { get; set;}
		public DateTime? t_last_date { get; set;}
		public sys_shop_reg_info()
			: base() 
			{
				// Mode and state start at 0 rather than null, so a new record has defined numbers
				// while both dates stay null.
				this.i_shop_mode=0;
				this.i_shop_reg_state=0;
			}
		}
	}
