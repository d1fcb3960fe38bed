/*
 * Holds one ticket sale record as plain settable properties. These cover name, telephone,
 * operator, goods, shift, amount, price, money and payment type. DataAnnotations limits cap most
 * strings at 256 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
	public class ticket_infor_surface
	{
		[Required(ErrorMessage="您需要填写{0}！")]
		public int pk { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_name { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_telephone { get; set;}
		public int? i_yx_pk { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_yx_name { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_mark { get; set;}
		public int? i_operator_pk { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_operator_name { get; set;}
		public DateTime? t_create_time { get; set;}
		/// <summary>
		/// v_no is capped at 50 characters, narrower than the 256 used for every other string in
		/// this class.
		/// </summary>
		[StringLength(50, ErrorMessage="{0}长度不能超过50")]
		public string v_no { get; set;}
		public decimal? f_amount { get; set;}
		public int? i_goods_pk { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_goods_name { get; set;}
		public decimal? f_price { get; set;}
		public int? i_payment_type { get; set;}
		public decimal? f_money { get; set;}
		[StringLength(256, ErrorMessage="{0}长度不能超过256")]
		public string v_shift_name { get; set;}
		public int? i_shift_pk { get; set;}
		public ticket_infor_surface()
			: base() 
			{
				// Every nullable int and decimal is set to 0, and only t_create_time is left null.
				// Arithmetic on a new record's numbers therefore yields values, not null, until a
				// caller assigns null.
				this.i_yx_pk=0;
				this.i_operator_pk=0;
				this.f_amount=0;
				this.i_goods_pk=0;
				this.f_price=0;
				this.i_payment_type=0;
				this.f_money=0;
				this.i_shift_pk=0;
			}
		}
	}
