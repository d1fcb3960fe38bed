/*
 * Holds one ticket record as plain settable properties. These cover ticket and bill numbers,
 * price, amount, money, status, creation and use times, operator, and the integer
 * i_ticket_info_surface_pk. Both numbers are limited to 50 characters, and the names to 256.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
	public class ticket_record_surface
	{
		[Required(ErrorMessage="您需要填写{0}！")]
		public int pk { get; set;}
		[StringLength(50, ErrorMessage="{0}长度不能超过50")]
		public string v_ticket_no { get; set;}
		public decimal? f_price { get; set;}
		public decimal? f_amount { get; set;}
		public decimal? f_money { get; set;}
		public int? i_status { get; set;}
		[StringLength(50, ErrorMessage="{0}长度不能超过50")]
		public string v_bill_no { get; set;}
		public DateTime? t_create_time { get; set;}
		public DateTime? t_use_time { get; set;}
		public int? i_operator_pk { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_operator_name { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_hand_no { get; set;}
		public int? i_hand_pk { get; set;}
		public int? i_ticket_info_surface_pk { get; set;}
		public ticket_record_surface()
			: base() 
			{
				// Each nullable number starts at 0, including i_status and the three _pk fields.
				// The two dates stay null until set.
				this.f_price=0;
				this.f_amount=0;
				this.f_money=0;
				this.i_status=0;
				this.i_operator_pk=0;
				this.i_hand_pk=0;
				this.i_ticket_info_surface_pk=0;
			}
		}
	}
