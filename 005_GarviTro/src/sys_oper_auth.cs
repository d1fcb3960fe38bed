/*
 * Pairs an operator key with a v_qx_no string as a plain property bag; the int? fields start at 0
 * and the timestamp starts at null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{ 
    public class sys_oper_auth
    {		private int _pk;
        [Required(ErrorMessage ="您需要填写{0}！")]
		public int pk
		{
			get{ return _pk;}
			set{ _pk = value;}
		}		private int? _i_operator_pk = 0;
		public int? i_operator_pk
		{
			get{ return _i_operator_pk;}
			set{ _i_operator_pk = value;}
		}		private string _v_qx_no;
        /// <summary>
        /// The 65535 limit is far above the 256 used for strings elsewhere, so very long v_qx_no
        /// values still pass validation.
        /// </summary>
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
		public string v_qx_no
		{
			get{ return _v_qx_no;}
			set{ _v_qx_no = value;}
		}		private int? _i_delete = 0;
		public int? i_delete
		{
			get{ return _i_delete;}
			set{ _i_delete = value;}
		}		private DateTime? _t_create_time;
		public DateTime? t_create_time
		{
			get{ return _t_create_time;}
			set{ _t_create_time = value;}
		}		   
	}
}
