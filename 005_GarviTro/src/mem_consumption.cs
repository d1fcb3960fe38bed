/*
 * Carries one record of many values as a plain data object with no behaviour beyond storage. Most
 * properties wrap a private backing field with accessors marked NoInlining that only read or write
 * it. The last two are auto-properties with compiler-made storage and no attributes. Required and
 * the length limits are DataAnnotations attributes, which act only when a validator runs over the
 * object. The constructor assigns 0 to each backed nullable decimal and int property through its
 * setter, while the strings, t_create_time and the two auto-properties stay null.
 */
namespace GarviTro
{
		using System;		using System.Collections;		using System.Collections.Generic;
		using System.Data;		using System.Linq;		using System.Text;		using System.ComponentModel.DataAnnotations;
		using System.ComponentModel.DataAnnotations.Schema;		using System.Xml;

public
 class mem_consumption
	{
				
		/// <summary>
		/// pk is a plain int, so an unset record reads 0; every other value-typed member in the
		/// class is nullable and can hold null.
		/// </summary>
		int _pk = default(int); 

		string _v_hy_no = default(string); 

		string _v_hy_lx_no = default(string); 

		string _v_hy_name = default(string); 

		string _v_hy_lx_name = default(string); 

		/// <summary>
		/// System.Nullable&lt;decimal&gt; is the same type as decimal?, so the two spellings used
		/// in this class behave identically.
		/// </summary>
		System.Nullable<decimal> _f_xiaofei_money = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_zs_money = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_sc_money = default(System.Nullable<decimal>); 

		/// <summary>
		/// The constructor never assigns this, so a new instance has no creation time until a
		/// caller supplies one.
		/// </summary>
		System.DateTime? _t_create_time = default(System.DateTime?); 

		System.Nullable<decimal> _f_total_money = default(System.Nullable<decimal>); 

		int? _i_operator_pk = default(int?); 

		string _v_operator_name = default(string); 

		string _v_dd_no = default(string); 

		int? _i_delete = default(int?); 

		System.Nullable<decimal> _f_jifen = default(System.Nullable<decimal>); 

		string _v_card_no = default(string); 

		string _v_mobile = default(string); 

		System.Nullable<decimal> _f_last_total_money = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_sum_jifen = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_bc_qk_money = default(System.Nullable<decimal>); 

		int? _i_fkpc = default(int?); 

		int? _i_hy_cp_pc = default(int?); 

		int? _i_consume_type = default(int?); 

		string _v_consume_content = default(string); 

		System.Nullable<decimal> _f_sum_time = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_last_zs_money = default(System.Nullable<decimal>); 

		System.Nullable<decimal> _f_last_sc_money = default(System.Nullable<decimal>); 

		/// <summary>
		/// Required reports an error only when the validated value is null; the {0} in each message
		/// is replaced with the member's display name, which is the property name here because no
		/// Display attribute is given.
		/// </summary>
		[Required(ErrorMessage = "您需要填写{0}！")]
		public int pk {
		// Each accessor carries NoInlining, which stops the JIT from inlining it, so every read
		// and write of a property is an actual method call; the body is still only a field access.
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _pk;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _pk = value;
			}}

		/// <summary>
		/// StringLength measures string.Length: a 257-character value fails and a 256-character one
		/// passes. A null string passes too, because the attribute treats null as valid, so these
		/// limits do not make a value mandatory.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_hy_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_hy_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_hy_no = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_hy_lx_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_hy_lx_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_hy_lx_no = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_hy_name {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_hy_name;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_hy_name = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_hy_lx_name {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_hy_lx_name;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_hy_lx_name = value;
			}}

		/// <summary>
		/// The nullable decimal properties carry no validation attribute, so negative values, zero
		/// and null all pass validation alike.
		/// </summary>
		public System.Nullable<decimal> f_xiaofei_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_xiaofei_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_xiaofei_money = value;
			}}

		public System.Nullable<decimal> f_zs_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_zs_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_zs_money = value;
			}}

		public System.Nullable<decimal> f_sc_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_sc_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_sc_money = value;
			}}

		public System.DateTime? t_create_time {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _t_create_time;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _t_create_time = value;
			}}

		/// <summary>
		/// Nothing here derives f_total_money from the other amounts; each property is stored
		/// independently, so changing f_xiaofei_money leaves f_total_money as it was.
		/// </summary>
		public System.Nullable<decimal> f_total_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_total_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_total_money = value;
			}}

		/// <summary>
		/// i_operator_pk and v_operator_name are separate members, and nothing in this class keeps
		/// them consistent with each other.
		/// </summary>
		public int? i_operator_pk {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_operator_pk;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_operator_pk = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_operator_name {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_operator_name;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_operator_name = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_dd_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_dd_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_dd_no = value;
			}}

		/// <summary>
		/// i_delete has no attribute or logic in this class; the constructor's 0 is the only value
		/// it gets here.
		/// </summary>
		public int? i_delete {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_delete;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_delete = value;
			}}

		public System.Nullable<decimal> f_jifen {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_jifen;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_jifen = value;
			}}

		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_card_no {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_card_no;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_card_no = value;
			}}

		/// <summary>
		/// StringLength is the only check on v_mobile and v_card_no, so any characters up to 256 of
		/// them pass validation.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_mobile {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_mobile;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_mobile = value;
			}}

		/// <summary>
		/// The f_last_ properties are separate stored values too; no code copies current amounts
		/// into them when those change.
		/// </summary>
		public System.Nullable<decimal> f_last_total_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_last_total_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_last_total_money = value;
			}}

		public System.Nullable<decimal> f_sum_jifen {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_sum_jifen;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_sum_jifen = value;
			}}

		public System.Nullable<decimal> f_bc_qk_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_bc_qk_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_bc_qk_money = value;
			}}

		public int? i_fkpc {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_fkpc;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_fkpc = value;
			}}

		public int? i_hy_cp_pc {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_hy_cp_pc;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_hy_cp_pc = value;
			}}

		public int? i_consume_type {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _i_consume_type;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _i_consume_type = value;
			}}

		/// <summary>
		/// Same 256-character limit as the other strings; a longer v_consume_content fails
		/// validation rather than being cut down.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_consume_content {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _v_consume_content;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _v_consume_content = value;
			}}

		/// <summary>
		/// Like every nullable decimal here, the setter accepts null, so a caller can clear a value
		/// even after the constructor has set it to 0.
		/// </summary>
		public System.Nullable<decimal> f_sum_time {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_sum_time;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_sum_time = value;
			}}

		public System.Nullable<decimal> f_last_zs_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_last_zs_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_last_zs_money = value;
			}}

		public System.Nullable<decimal> f_last_sc_money {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			get
			{
	return _f_last_sc_money;			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 			set
			{
				 _f_last_sc_money = value;
			}}

		/// <summary>
		/// Each assignment goes through the public setter, which here only stores the value in the
		/// backing field.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public mem_consumption()
		{
			// default(decimal) is 0 with scale 0, so a fresh f_xiaofei_money prints as "0", not
			// "0.00". Setting these to 0 rather than leaving null matters for sums: on a new
			// instance f_zs_money + f_sc_money gives 0, while if either were null the lifted +
			// would yield null.
			f_xiaofei_money = default(decimal);
			f_zs_money = default(decimal);
			f_sc_money = default(decimal);
			f_total_money = default(decimal);
			// The nullable ints start at 0 as well, so HasValue is true for each of them on a new
			// instance.
			i_operator_pk = 0;
			i_delete = 0;
			f_jifen = default(decimal);
			f_last_total_money = default(decimal);
			f_sum_jifen = default(decimal);
			f_bc_qk_money = default(decimal);
			i_fkpc = 0;
			i_hy_cp_pc = 0;
			i_consume_type = 0;
			f_sum_time = default(decimal);
			f_last_zs_money = default(decimal);
			// After this last assignment the only members still null are the strings,
			// t_create_time and the two auto-properties declared below.
			f_last_sc_money = default(decimal);
		}
	    /// <summary>
	    /// Auto-properties with compiler-generated backing fields: they lack the NoInlining
	    /// accessors and validation attributes the other members have, and the constructor leaves
	    /// both null.
	    /// </summary>
	    public string v_guest_type { get; set; }
		/// <summary>
		/// Typed decimal?, unlike the int? members with the same i_ prefix, so it can hold
		/// fractional values such as 2.5 and starts as null.
		/// </summary>
		public decimal? i_total_count_chusu { get; set; }
	}
}
