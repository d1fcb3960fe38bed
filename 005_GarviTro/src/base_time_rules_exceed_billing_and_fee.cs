/*
 * Two plain data classes hold a record id, a creation time, operator fields and a set of nullable
 * integer and decimal settings, with DataAnnotations attributes for validation. Neither class has
 * behavior beyond its constructor, which fills every nullable number with zero so a new instance
 * does not start with nulls.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.Entity;
using System.Xml.Serialization;
using MySql.Data.MySqlClient;
using QuaviNex;

namespace GarviTro
{
	public class base_time_rules_exceed_billing
	{
		
		
		
		/// <summary>
		/// When validation fails, the {0} in this message is replaced by the member's display name.
		/// </summary>
		[Required(ErrorMessage="您需要填写{0}！")]
		public int pk
{	get;	set;}
		#region 成员变量
        
		 	public DateTime? t_create_time
{	get;	set;}
		 	public int? i_operator_pk
{	get;	set;}
		 	/// <summary>
		 	/// Names longer than 256 characters fail validation, while a null name passes this
		 	/// check.
		 	/// </summary>
		 	[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		 	public string v_operator_name
{	get;	set;}
		 	public int? i_jfgz_type
{	get;	set;}
		 	public int? i_cc_lx
{	get;	set;}
		 	public decimal? f_cc_fzn_mfz_money
{	get;	set;}
		 	public int? i_ccfz_start
{	get;	set;}
		 	public int? i_ccfz_end
{	get;	set;}
		 	public int? i_fsdjf_type
{	get;	set;}
		 	public int? i_jfgz_pk
{	get;	set;}
		 	public int? i_cc_fzn
{	get;	set;}
		 	public decimal? f_cc_mxs_money
{	get;	set;}
		 	public decimal? f_bc_mxs_fzd_money
{	get;	set;}
		 	public int? i_bc_fzn_free
{	get;	set;}
		 	public int? i_bc_cc_lx
{	get;	set;}
		 	public int? i_fzjf
{	get;	set;}
		 	public int? i_cc_mfz
{	get;	set;}
		 	public decimal? f_cc_mfz_money
{	get;	set;}
		#endregion
			#region 构造函数
		/// <summary>
		/// Every nullable numeric property starts at zero, but t_create_time and v_operator_name
		/// stay null and pk keeps its default of zero.
		/// </summary>
		public base_time_rules_exceed_billing()
		{
			this.i_operator_pk = 0;
			this.i_jfgz_type = 0;
			this.i_cc_lx = 0;
			// The integer literal 0 converts implicitly to decimal?, so the decimal properties
			// hold 0m.
			this.f_cc_fzn_mfz_money = 0;
			this.i_ccfz_start = 0;
			this.i_ccfz_end = 0;
			this.i_fsdjf_type = 0;
			this.i_jfgz_pk = 0;
			this.i_cc_fzn = 0;
			this.f_cc_mxs_money = 0;
			this.f_bc_mxs_fzd_money = 0;
			this.i_bc_fzn_free = 0;
			this.i_bc_cc_lx = 0;
			this.i_fzjf = 0;
			this.i_cc_mfz = 0;
			this.f_cc_mfz_money = 0;
		}
		#endregion
	}
	/// <summary>
	/// This class has the same shape as the one above, with a different set of numeric settings.
	/// </summary>
	public class base_time_rules_fee
	{
		
		
		
		[Required(ErrorMessage="您需要填写{0}！")]
		public int pk
{	get;	set;}
		#region 成员变量
        
		 	public DateTime? t_create_time
{	get;	set;}
		 	public int? i_operator_pk
{	get;	set;}
		 	[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		 	public string v_operator_name
{	get;	set;}
		 	public int? i_fwf_start
{	get;	set;}
		 	public int? i_fwf_end
{	get;	set;}
		 	public int? i_fwf_lx
{	get;	set;}
		 	public int? i_fwf_mmfz
{	get;	set;}
		 	public decimal? f_fwf_mmfz_money
{	get;	set;}
		 	public decimal? f_fwf_mxs_money
{	get;	set;}
		 	public int? i_fwf_fz_start
{	get;	set;}
		 	public int? i_fwf_fz_end
{	get;	set;}
		 	public int? i_jfgz_pk
{	get;	set;}
		 	public int? i_jfgz_type
{	get;	set;}
		 	public int? i_fsdjf_type
{	get;	set;}
		 	public int? i_fzjf
{	get;	set;}
		#endregion
			#region 构造函数
		/// <summary>
		/// All thirteen nullable numeric properties are set to zero, just as in the other class.
		/// </summary>
		public base_time_rules_fee()
		{
			this.i_operator_pk = 0;
			this.i_fwf_start = 0;
			this.i_fwf_end = 0;
			this.i_fwf_lx = 0;
			this.i_fwf_mmfz = 0;
			this.f_fwf_mmfz_money = 0;
			this.f_fwf_mxs_money = 0;
			this.i_fwf_fz_start = 0;
			this.i_fwf_fz_end = 0;
			this.i_jfgz_pk = 0;
			this.i_jfgz_type = 0;
			this.i_fsdjf_type = 0;
			this.i_fzjf = 0;
		}
		#endregion
	}
}
