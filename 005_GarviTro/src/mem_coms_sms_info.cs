/*
 * Holds one record of eight values as a plain data object with no behaviour beyond storage. Each
 * private field backs a public property whose get and set only read or write it. The length limits
 * are DataAnnotations attributes, so they act only when a validator runs over an instance, not on
 * assignment. The constructor leaves every field at its default except i_state, which it sets to
 * 0.
 */
namespace GarviTro
{
		using System;		using System.Collections;		using System.Collections.Generic;
		using System.Data;		using System.Linq;		using System.Text;		using System.ComponentModel.DataAnnotations;
		using System.ComponentModel.DataAnnotations.Schema;		using System.Xml;

public
 class mem_coms_sms_info
	{
				
		/// <summary>
		/// pk is a plain int, so an instance that is never given one reads 0 rather than null.
		/// </summary>
		int _pk = default(int); 

		string _v_dd_no = default(string); 

		string _v_mem_phone = default(string); 

		string _v_mem_no = default(string); 

		string _v_veri_code = default(string); 

		/// <summary>
		/// The two DateTime? fields start as null and the constructor does not touch them.
		/// </summary>
		System.DateTime? _t_create = default(System.DateTime?); 

		System.DateTime? _t_expired = default(System.DateTime?); 

		int? _i_state = default(int?); 

		[Required(ErrorMessage = "您需要填写{0}！")]
		public int pk {
		// NoInlining stops the JIT from inlining this accessor, so every get and set is a real
		// method call; the body is still only a field access.
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _pk;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _pk = value;
			}}

		/// <summary>
		/// StringLength counts characters, so a 256-character value fails and a 255-character one
		/// passes. A null value passes too, because the attribute treats null as valid. The {0} in
		/// the message takes the member's display name.
		/// </summary>
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_dd_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_dd_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_dd_no = value;
			}}

		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_mem_phone {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_mem_phone;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_mem_phone = value;
			}}

		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_mem_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_mem_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_mem_no = value;
			}}

		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_veri_code {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_veri_code;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_veri_code = value;
			}}

		public System.DateTime? t_create {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _t_create;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _t_create = value;
			}}

		public System.DateTime? t_expired {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _t_expired;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _t_expired = value;
			}}

		public int? i_state {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_state;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_state = value;
			}}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public mem_coms_sms_info()
		{
			// Assigned through the setter, so a new instance has i_state 0 rather than null.
			i_state = 0;
		}
	}
}
