/*
 * Describes one operator record: identity, contact and personal strings, several int flags and a
 * version counter, each a get/set property over a backing field. Nothing is computed or checked on
 * assignment. The attributes only act when a DataAnnotations validator runs, which substitutes the
 * property name for {0} in each message. Every int? field starts at 0 and both DateTime? fields
 * start at null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{ 
    public class sys_oper_info
    {		private int _pk;
        /// <summary>
        /// As in the other entities, a non-nullable int never fails Required, so an unset pk passes
        /// validation as 0.
        /// </summary>
        [Required(ErrorMessage ="您需要填写{0}！")]
		public int pk
		{
			get{ return _pk;}
			set{ _pk = value;}
		}		private string _v_no;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_no
		{
			get{ return _v_no;}
			set{ _v_no = value;}
		}		private string _v_name;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_name
		{
			get{ return _v_name;}
			set{ _v_name = value;}
		}		private int? _i_xzbm_pk = 0;
		public int? i_xzbm_pk
		{
			get{ return _i_xzbm_pk;}
			set{ _i_xzbm_pk = value;}
		}		private string _v_duty;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_duty
		{
			get{ return _v_duty;}
			set{ _v_duty = value;}
		}		private string _v_phone;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_phone
		{
			get{ return _v_phone;}
			set{ _v_phone = value;}
		}		private int? _i_sex = 0;
		public int? i_sex
		{
			get{ return _i_sex;}
			set{ _i_sex = value;}
		}		private DateTime? _t_birthday;
		public DateTime? t_birthday
		{
			get{ return _t_birthday;}
			set{ _t_birthday = value;}
		}		private string _v_id_card;
        /// <summary>
        /// The limit counts characters only; no format of v_id_card is checked here.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_id_card
		{
			get{ return _v_id_card;}
			set{ _v_id_card = value;}
		}		private string _v_address;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_address
		{
			get{ return _v_address;}
			set{ _v_address = value;}
		}		private string _v_email;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_email
		{
			get{ return _v_email;}
			set{ _v_email = value;}
		}		private int? _i_state = 0;
		public int? i_state
		{
			get{ return _i_state;}
			set{ _i_state = value;}
		}		private int? _i_cklsjl_flag = 0;
		/// <summary>
		/// The flag fields are plain int? values; nothing here restricts them to 0 or 1, so any
		/// integer or null is accepted.
		/// </summary>
		public int? i_cklsjl_flag
		{
			get{ return _i_cklsjl_flag;}
			set{ _i_cklsjl_flag = value;}
		}		private int? _i_tssq_flag = 0;
		public int? i_tssq_flag
		{
			get{ return _i_tssq_flag;}
			set{ _i_tssq_flag = value;}
		}		private int? _i_zksq_flag = 0;
		public int? i_zksq_flag
		{
			get{ return _i_zksq_flag;}
			set{ _i_zksq_flag = value;}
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
		}		private string _v_remark;
        /// <summary>
        /// v_remark allows 255 characters, one fewer than the 256 used by every other string in
        /// this class.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_remark
		{
			get{ return _v_remark;}
			set{ _v_remark = value;}
		}		private int? _i_cktrdd_flag = 0;
		public int? i_cktrdd_flag
		{
			get{ return _i_cktrdd_flag;}
			set{ _i_cktrdd_flag = value;}
		}		private int? _i_version = 0;
		/// <summary>
		/// i_version starts at 0 like the other counters; nothing in this class changes it.
		/// </summary>
		public int? i_version
		{
			get{ return _i_version;}
			set{ _i_version = value;}
		}		   
	}
}
