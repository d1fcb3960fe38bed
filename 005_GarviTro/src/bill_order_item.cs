using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace GarviTro
{
/// <summary>
/// One bill line item. The pk property is a non-nullable int, so it always holds a value, 0 by
/// default. Its Required check therefore never fails, and a caller must assign pk itself. The
/// string limits are 256 or 255 characters depending on the field, so check the attribute before
/// reusing a limit elsewhere.
/// </summary>
public class bill_order_item
{
	/// <summary>
	/// The constructor sets every nullable numeric field to zero, so a new item reads 0 rather than
	/// null for counts, flags, amounts and keys. Strings and the two DateTime? fields are not set
	/// here and stay null until assigned. A null string passes StringLength, so those fields only
	/// fail validation when they are too long.
	/// </summary>
	public bill_order_item()
	{
		this.i_goods_pk = 0;
		this.i_status = 0;
		// The amounts, prices and money fields are decimal?, so zero is stored exactly. Any
		// arithmetic on them must still allow for null, because a caller can set them back to null
		// after construction.
		this.f_amount = 0m;
		this.f_price = 0m;
		// i_discount is an int, not a decimal. Fractional discount values cannot be held here.
		this.i_discount = 0;
		this.i_operator_pk = 0;
		// The deletion marker starts at 0 for every new item.
		this.i_delete = 0;
		this.f_total_money = 0m;
		this.i_type_pk = 0;
		this.f_modify_price = 0m;
		this.i_goods_type = 0;
		this.f_member_price = 0m;
		// Return operator fields start at zero/null. The return operator name and return time are
		// not set here.
		this.i_return_operator_pk = 0;
		this.i_order_operator_pk = 0;
		this.f_integral = 0m;
		this.f_purchase_price = 0m;
		this.f_gross_profit = 0m;
		// The two return fields are separate flags. Both start at 0, and this class does not tie
		// one to the other.
		this.i_return_status = 0;
		this.i_return_item_status = 0;
		// The discount, commission and gift base amounts all start at zero. Nothing in this class
		// links them to f_amount or f_total_money.
		this.f_dc_amount = 0m;
		this.f_tc_amount = 0m;
		this.f_zs_amount = 0m;
		this.f_order_operator_money = 0m;
		this.i_order_item_type = 0;
		// i_ydc starts at 0.
		this.i_ydc = 0;
		this.i_item_list_type = 0;
		this.i_add_clock_flag = 0;
		this.i_fkpc = 0;
		this.i_ldpc = 0;
		// i_passage_gate_item starts at 0, and v_trade_no stays null until it is assigned.
		this.i_passage_gate_item = 0;
		// i_yx_pk starts at 0 while v_yx_name stays null, so the id and name can disagree on a
		// fresh item.
		this.i_yx_pk = 0;
	}
	
	/// <summary>
	/// 账单编号
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_bill_no { get; set; }
	
	/// <summary>
	/// 商品
	/// </summary>
	public int? i_goods_pk { get; set; }
	
	/// <summary>
	/// 状态
	/// </summary>
	public int? i_status { get; set; }
	
	/// <summary>
	/// 金额
	/// </summary>
	public decimal? f_amount { get; set; }
	
	/// <summary>
	/// 价格
	/// </summary>
	public decimal? f_price { get; set; }
	
	/// <summary>
	/// 折扣
	/// </summary>
	public int? i_discount { get; set; }
	
	/// <summary>
	/// 创建时间
	/// </summary>
	public DateTime? t_create_time { get; set; }
	
	/// <summary>
	/// 备注
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_mark { get; set; }
	
	/// <summary>
	/// 操作员
	/// </summary>
	public int? i_operator_pk { get; set; }
	
	/// <summary>
	/// 业务主键
	/// </summary>
	[Required(ErrorMessage="您需要填写{0}！")]
	public int pk { get; set; }
	
	/// <summary>
	/// 删除
	/// </summary>
	public int? i_delete { get; set; }
	
	/// <summary>
	/// 规格
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_specs { get; set; }
	
	/// <summary>
	/// 商品名称
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_goods_name { get; set; }
	
	/// <summary>
	/// 总金额
	/// </summary>
	public decimal? f_total_money { get; set; }
	
	/// <summary>
	/// 单位名称
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_unit_name { get; set; }
	
	/// <summary>
	/// 商品类型
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_type_name { get; set; }
	
	/// <summary>
	/// 商品类型
	/// </summary>
	public int? i_type_pk { get; set; }
	
	/// <summary>
	/// 操作员姓名
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_operator_name { get; set; }
	
	/// <summary>
	/// 改价金额
	/// </summary>
	public decimal? f_modify_price { get; set; }
	
	/// <summary>
	/// 商品类别
	/// </summary>
	public int? i_goods_type { get; set; }
	
	/// <summary>
	/// 编号
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_goods_no { get; set; }
	
	/// <summary>
	/// 会员价
	/// </summary>
	public decimal? f_member_price { get; set; }
	
	/// <summary>
	/// 商品助记码
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_assistant_code { get; set; }
	
	/// <summary>
	/// 归还操作员
	/// </summary>
	public int? i_return_operator_pk { get; set; }
	
	/// <summary>
	/// 归还操作员姓名
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_return_operator_name { get; set; }
	
	/// <summary>
	/// 房间编号
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_room_no { get; set; }
	
	/// <summary>
	/// 房间名称
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_room_name { get; set; }
	
	/// <summary>
	/// 拼音码
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_pinyin_code { get; set; }
	
	/// <summary>
	/// 商品下单者
	/// </summary>
	public int? i_order_operator_pk { get; set; }
	
	/// <summary>
	/// 商品下单者
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string i_order_operator_name { get; set; }
	
	/// <summary>
	/// 商品下单时间
	/// </summary>
	public DateTime? t_order_operator_time { get; set; }
	
	/// <summary>
	/// 商品归还时间
	/// </summary>
	public DateTime? t_return_operator_time { get; set; }
	
	/// <summary>
	/// 折合积分
	/// </summary>
	public decimal? f_integral { get; set; }
	
	/// <summary>
	/// 唯一标识
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_guid { get; set; }
	
	/// <summary>
	/// 业绩员工编码
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_commission_staff_pk { get; set; }
	
	/// <summary>
	/// 业绩员工名称
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_commission_staff_name { get; set; }
	
	/// <summary>
	/// 进货价格
	/// </summary>
	public decimal? f_purchase_price { get; set; }
	
	/// <summary>
	/// 毛利
	/// </summary>
	public decimal? f_gross_profit { get; set; }
	
	/// <summary>
	/// 是否被退
	/// </summary>
	public int? i_return_status { get; set; }
	
	/// <summary>
	/// 是否退过货
	/// </summary>
	public int? i_return_item_status { get; set; }
	
	/// <summary>
	/// 参与打折金额
	/// </summary>
	public decimal? f_dc_amount { get; set; }
	
	/// <summary>
	/// 参与提成金额
	/// </summary>
	public decimal? f_tc_amount { get; set; }
	
	/// <summary>
	/// 参与赠送金额
	/// </summary>
	public decimal? f_zs_amount { get; set; }
	
	/// <summary>
	/// 商品供应商编号
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_sp_no { get; set; }
	
	/// <summary>
	/// 商品供应商名称
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_sp_name { get; set; }
	
	/// <summary>
	/// 出单金额
	/// </summary>
	public decimal? f_order_operator_money { get; set; }
	
	/// <summary>
	/// 业务类型
	/// </summary>
	public int? i_order_item_type { get; set; }
	
	/// <summary>
	/// 已打印次数
	/// </summary>
	public int? i_ydc { get; set; }
	
	/// <summary>
	/// 关键字
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_relevance_key { get; set; }
	
	/// <summary>
	/// pda后厨使用
	/// 报表备用
	/// </summary>
	public int? i_item_list_type { get; set; }
	
	/// <summary>
	/// 是否使用快钟
	/// </summary>
	public int? i_add_clock_flag { get; set; }
	
	/// <summary>
	/// 反馈配菜
	/// </summary>
	public int? i_fkpc { get; set; }
	
	/// <summary>
	/// 商品 部位
	/// </summary>
	public int? i_ldpc { get; set; }
	
	/// <summary>
	/// 订单编号
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_order_no { get; set; }
	
	/// <summary>
	/// 表单编号
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_hand_no { get; set; }
	
	/// <summary>
	/// 支付渠道 微信，支付宝
	/// </summary>
	public int? i_passage_gate_item { get; set; }
	
	/// <summary>
	/// 支付订单编码
	/// </summary>
	[StringLength(255,ErrorMessage="{0}长度不能超过255")]
	public string v_trade_no { get; set; }
	
	/// <summary>
	/// 员工编码
	/// </summary>
	[StringLength(256,ErrorMessage="{0}长度不能超过256")]
	public string v_yx_name { get; set; }
	
	/// <summary>
	/// 员工id
	/// </summary>
	public int? i_yx_pk { get; set; }
    public decimal? f_discount_price { get; set; }
    public decimal? f_fact_total { get; set; }
    public decimal? f_return_num { get; set; }
    public decimal? f_return_total_money { get; set; }
    public int i_amount { get; set; }
    public int? i_card_record_type { get; set; }
    public int? i_goods_id { get; set; }
    public int? i_goods_type_id { get; set; }
    public int? i_item { get; set; }
    public int? i_return_flag { get; set; }
    public int? i_shift_pattern_detail { get; set; }
    public int? i_type { get; set; }
    public string uid_relevance_key { get; set; }
    public string v_fg_emp_no { get; set; }
    public string v_fg_no { get; set; }
    public string v_key { get; set; }
    public string v_return_person_pk { get; set; }
    public string v_top_relevance_key { get; set; }
    public decimal f_return_money { get; set; }
    public string v_goods_type_name { get; set; }
    public string v_return_good_name { get; set; }
    public int? i_is_fk { get; set; }
    public decimal? f_chufa_pk { get; set; }
    public string v_object_guid { get; set; }
    public string i_consumer_code { get; set; }
    public string barcode { get; set; }
    public int? i_is_qt { get; set; }
    public int? i_use_time { get; set; }
    public int? v_consume_user { get; set; }
    public decimal? m_price { get; set; }
    public string v_cashier_no { get; set; }
    public string v_buyitemno { get; set; }
}
}
