/*
 * Holds an i_yg_pk key with three amounts and a creation time as plain properties. The only
 * validation attribute is Required on the key, which an int always satisfies.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{ 
    public class sys_oper_dis_control
    {		private int _pk;
        [Required(ErrorMessage ="您需要填写{0}！")]
		public int pk
		{
			get{ return _pk;}
			set{ _pk = value;}
		}		private int? _i_yg_pk = 0;
		public int? i_yg_pk
		{
			get{ return _i_yg_pk;}
			set{ _i_yg_pk = value;}
		}		private int? _i_zk_money = 0;
		/// <summary>
		/// i_zk_money is an int while both f_ amounts are decimal, so it stores whole numbers only
		/// and a fractional amount must be converted before assignment.
		/// </summary>
		public int? i_zk_money
		{
			get{ return _i_zk_money;}
			set{ _i_zk_money = value;}
		}		private decimal? _f_free_money = 0;
		public decimal? f_free_money
		{
			get{ return _f_free_money;}
			set{ _f_free_money = value;}
		}		private decimal? _f_zs_money = 0;
		public decimal? f_zs_money
		{
			get{ return _f_zs_money;}
			set{ _f_zs_money = value;}
		}		private DateTime? _t_create_time;
		public DateTime? t_create_time
		{
			get{ return _t_create_time;}
			set{ _t_create_time = value;}
		}		   
	}
}
