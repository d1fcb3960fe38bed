/*
 * Holds one log entry as get/set properties over private backing fields, with no logic beyond
 * storage. Its DataAnnotations attributes only matter when a validator such as
 * Validator.TryValidateObject runs. The setters accept any value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{ 
    public class sys_log
    {		private int _pk;
        /// <summary>
        /// pk is a non-nullable int, so it always has a value and this Required check never fails;
        /// an unset key reads 0.
        /// </summary>
        [Required(ErrorMessage ="您需要填写{0}！")]
		public int pk
		{
			get{ return _pk;}
			set{ _pk = value;}
		}		private int? _i_type = 0;
		public int? i_type
		{
			get{ return _i_type;}
			set{ _i_type = value;}
		}		private string _v_function_no;
        /// <summary>
        /// Strings longer than 256 characters fail validation, while null passes because
        /// StringLength does not reject null.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_function_no
		{
			get{ return _v_function_no;}
			set{ _v_function_no = value;}
		}		private string _v_function_name;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_function_name
		{
			get{ return _v_function_name;}
			set{ _v_function_name = value;}
		}		private string _v_description;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_description
		{
			get{ return _v_description;}
			set{ _v_description = value;}
		}		private DateTime? _t_opera_date;
		public DateTime? t_opera_date
		{
			get{ return _t_opera_date;}
			set{ _t_opera_date = value;}
		}		private string _v_opera_computer;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_opera_computer
		{
			get{ return _v_opera_computer;}
			set{ _v_opera_computer = value;}
		}		private int? _i_operator_pk = 0;
		public int? i_operator_pk
		{
			get{ return _i_operator_pk;}
			set{ _i_operator_pk = value;}
		}		private int? _i_power_pk = 0;
		public int? i_power_pk
		{
			get{ return _i_power_pk;}
			set{ _i_power_pk = value;}
		}		private int? _i_bills_pk = 0;
		public int? i_bills_pk
		{
			get{ return _i_bills_pk;}
			set{ _i_bills_pk = value;}
		}		private int? _i_delete = 0;
		public int? i_delete
		{
			get{ return _i_delete;}
			set{ _i_delete = value;}
		}		   
	}
}
