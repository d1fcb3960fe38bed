/*
 * Holds one payment record of a bill as a plain property bag: amounts, cashier way, ticket,
 * operator, member and online verification details, with DataAnnotations rules on some fields. It
 * has no logic beyond its constructor, which zeroes the nullable counters and amounts so a new
 * record starts with zeros instead of nulls. Validation happens only when outside code runs a
 * DataAnnotations validator against an instance.
 */
namespace GarviTro
{
    using System;
	using System.ComponentModel.DataAnnotations;
	
	/// <summary>
	/// In each ErrorMessage, {0} is filled with the property's display name, which here is the raw
	/// property name because no Display attribute is applied. The StringLength limit is 256 on most
	/// text fields and 255 on the later staff and trade number fields.
	/// </summary>
	public class bill_payment 
	{
	    /// <summary>
	    /// 自动主键
	    /// </summary>
	    [Required(ErrorMessage = "您需要填写{0}！")]
	    public int pk
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 账单编号
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_bill_no
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 支付类型
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_zhifu_type
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 收银方式ID
	    /// </summary>
	    public int? i_cashierway_pk
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 收银方式
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_cashierway_name
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 票号
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_ticket_no
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 票名
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_ticket_name
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 操作员
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_operator_name
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 操作员ID
	    /// </summary>
	    public int? i_operator_pk
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 应收金额
	    /// </summary>
	    public Nullable<decimal> f_should_income_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 实收金额
	    /// </summary>
	    public Nullable<decimal> f_realized_income_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 结账金额
	    /// </summary>
	    public Nullable<decimal> f_amount
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 日期
	    /// </summary>
	    [Required(ErrorMessage = "您需要填写{0}！")]
	    public System.DateTime t_time
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 找零金额
	    /// </summary>
	    public Nullable<decimal> f_change_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 会员编号
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_member_no
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 会员姓名
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_member_name
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 会员卡号
	    /// </summary>
	    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
	    public string v_member_card_no
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 退押金
	    /// </summary>
	    public Nullable<int> i_return_checkout
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 到店券实收
	    /// </summary>
	    public Nullable<decimal> f_djq_ss_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 到店券抵扣金额
	    /// </summary>
	    public Nullable<decimal> f_djq_dikou_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 会员赠送金额
	    /// </summary>
	    public Nullable<decimal> f_mem_zs_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 会员扫除金额
	    /// </summary>
	    public Nullable<decimal> f_mem_sc_money
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 账单类型(0非押金，1加押金，2减押金)
	    /// </summary>
	    public Nullable<int> i_type
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 来源(0结账，1断网结账，2不分押金断网结账)
	    /// </summary>
	    public Nullable<int> i_deposit_type
		{
			get;
			set;
		}
		
		/// <summary>
	    /// (付款批次号)
	    /// </summary>
	    public Nullable<int> i_fkpc
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 操作员工ID
	    /// </summary>
	    public Nullable<int> i_operator_staff_pk
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 操作员工姓名
	    /// </summary>
	    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
	    public string v_operator_staff_name
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 在线核销标志（0 否，1是）
	    /// </summary>
	    public Nullable<int> i_online_verification
		{
			get;
			set;
		}
		
		/// <summary>
	    /// 在线核销交易单号
	    /// </summary>
	    [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
	    public string v_trade_no
		{
			get;
			set;
		}
		
		/// <summary>
		/// Sets every nullable numeric property declared above to zero. The string properties, pk
		/// and t_time are left at the language defaults: null, 0 and DateTime.MinValue.
		/// </summary>
		public bill_payment()
		{
			this.i_cashierway_pk = 0;
			this.i_operator_pk = 0;
			// With the should-receive, received, amount and change values all zero, arithmetic on
			// a fresh record yields 0 rather than null. For example, f_should_income_money minus
			// f_realized_income_money gives 0 instead of null.
			this.f_should_income_money = 0;
			this.f_realized_income_money = 0;
			this.f_amount = 0;
			this.f_change_money = 0;
			this.i_return_checkout = 0;
			this.f_djq_ss_money = 0;
			this.f_djq_dikou_money = 0;
			this.f_mem_zs_money = 0;
			this.f_mem_sc_money = 0;
			// Under the codes documented on i_type and i_deposit_type, these zeros make a new
			// record read as a non-deposit bill from an ordinary checkout until the caller sets
			// otherwise.
			this.i_type = 0;
			this.i_deposit_type = 0;
			this.i_fkpc = 0;
			this.i_operator_staff_pk = 0;
			this.i_online_verification = 0;
		}
	    /// <summary>
	    /// This second group has no validation attributes and is not touched by the constructor, so
	    /// the nullable ones start as null.
	    /// </summary>
	    public decimal? f_cashier_money { get; set; }
	    public decimal? f_change { get; set; }
	    /// <summary>
	    /// f_money and f_money_real are non-nullable and start at 0m, unlike the nullable amounts
	    /// above.
	    /// </summary>
	    public decimal f_money { get; set; }
	    public decimal f_money_real { get; set; }
	    public decimal? f_pay_money { get; set; }
	    public decimal? f_real_money { get; set; }
	    public int? i_hb_fz_flag { get; set; }
	    /// <summary>
	    /// These are separate properties from v_cashierway_name and i_cashierway_pk. Nothing in
	    /// this class copies values between them, so each must be set on its own.
	    /// </summary>
	    public string v_cashier_way_name { get; set; }
	    public int? v_cashierway_pk { get; set; }
	    public string v_operator_id { get; set; }
	    public string v_order_id { get; set; }
	    public string v_person_name { get; set; }
		public string v_remark { get; set; }
	}
}
