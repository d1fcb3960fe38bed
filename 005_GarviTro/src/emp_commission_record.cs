/*
 * Holds one employee commission entry as a plain property bag: staff, order, goods, member and
 * commission amounts, with no logic beyond default values. The constructor zeroes most nullable
 * numeric properties, so a new record carries 0 there instead of null, while strings, dates and
 * the later auto-properties keep their language defaults. Data-annotation attributes carry the
 * rules: Required and StringLength drive validation messages, and NotMapped marks display-only
 * properties that an attribute-aware mapper leaves out of stored columns. The nested enum supplies
 * report column names as strings through its member names.
 */
using System;

namespace GarviTro
{
    public class emp_commission_record
    {
        /// <summary>
        /// 报表数据表的列名
        /// </summary>
        public enum EnumFields
        {
            /// <summary>
            /// Members take implicit values from 0 (f_commission_room) to 10 (i_service_num), so
            /// inserting a member shifts every later value. f_commission_money, f_goods_money,
            /// f_all_consump_price, f_total_commission_money and i_commission_service_num share
            /// their spelling with properties of this class; the other six have no property here.
            /// </summary>
            f_commission_room,
            f_commission_goods,
            f_commission_recharge,
            f_commission_add_clock,
            f_commission_money,
            f_goods_money,
            f_all_consump_price,
            f_total_commission_money,
            i_commission_service_num,
            i_goods_num,
            i_service_num
        }

        /// <summary>
        /// Nullable numbers are set to 0 here because their default would be null. t_create_time,
        /// every string and the auto-properties from v_id_type onward are not touched, so the
        /// nullable ones stay null, while non-nullable ones such as n_single_commission, count and
        /// i_quantity start at 0 and b_is_affect at false.
        /// </summary>
        public emp_commission_record()
        {
            this.i_staff_pk = 0;
            // 0 matches none of the codes listed for i_operation_type (1 to 5); the same holds for
            // i_commission_type, i_commission_kind and i_item_type below.
            this.i_operation_type = 0;
            // 0 is the by-ratio way in i_commission_way's own code list, so a new record starts by
            // ratio.
            this.i_commission_way = 0;
            this.i_commission_type = 0;
            this.i_good_type = 0;
            this.i_deduct_cost = 0;
            this.i_commission_rate = 0;
            this.f_commission_rate_money = 0m;
            this.f_commission_money = 0m;
            this.f_money = 0m;
            this.f_discount_amount = 0m;
            // 0 is the "new" state: not yet in a generated report and not deleted.
            this.i_delete = 0;
            this.f_goods_money = 0m;
            this.f_goods_amount = 0m;
            this.i_goods_pk = 0;
            this.i_jb_pk = 0;
            this.i_mem_pk = 0;
            this.i_duty_pk = 0;
            this.i_commission_kind = 0;
            this.i_operator_pk = 0;
            this.f_goods_total_money = 0m;
            this.i_item_type = 0;
            this.i_correlate_type = 0;
            this.i_correlate_pk = 0;
            this.i_add_clock_flag = 0;
        }

        /// <summary>
        /// Required only rejects null, and an int is never null, so a pk of 0 still passes
        /// validation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 员工pk
        /// </summary>
        public Nullable<int> i_staff_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 员工工号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_staff_no
        {
            // StringLength checks only non-null values: a null v_staff_no passes, and 257
            // characters fails with the message in which {0} is replaced by the property's display
            // name.
            get;
            set;
        }
    
        /// <summary>
        /// 员工姓名
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_staff_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 1-新增业绩 2-退货 3-共同完成 4-成交提成 5指派提成
        /// </summary>
        public Nullable<int> i_operation_type
        {
            get;
            set;
        }
    
        /// <summary>
        /// 参考（ZenrarenProperty.money_withdrawal_type）0-按比例提  1-按金额提
        /// </summary>
        public Nullable<int> i_commission_way
        {
            // The codes are 0 for a share by ratio and 1 for a fixed amount; the constructor picks
            // 0.
            get;
            set;
        }
    
        /// <summary>
        /// 返点方式 1-总金额 2-商品总金额 3-支付金额 
        /// </summary>
        public Nullable<int> i_commission_type
        {
            get;
            set;
        }
    
        /// <summary>
        /// 商品类型 参考（ZenrarenProperty.goods_type）
        /// </summary>
        public Nullable<int> i_good_type
        {
            get;
            set;
        }
    
        /// <summary>
        /// 是否是扣除商品成本价 0-不扣除 1-扣除
        /// </summary>
        public Nullable<int> i_deduct_cost
        {
            get;
            set;
        }
    
        /// <summary>
        /// 提点比例
        /// </summary>
        public Nullable<int> i_commission_rate
        {
            // Whole numbers only; a rate such as 2.5 cannot be held in this int, unlike the
            // decimal f_commission_rate_money beside it.
            get;
            set;
        }
    
        /// <summary>
        /// 提点比例额
        /// </summary>
        public Nullable<decimal> f_commission_rate_money
        {
            get;
            set;
        }
    
        /// <summary>
        /// 应提金额
        /// </summary>
        public Nullable<decimal> f_commission_money
        {
            get;
            set;
        }
    
        /// <summary>
        /// 金额
        /// </summary>
        public Nullable<decimal> f_money
        {
            get;
            set;
        }
    
        /// <summary>
        /// 优惠金额
        /// </summary>
        public Nullable<decimal> f_discount_amount
        {
            get;
            set;
        }
    
        /// <summary>
        /// 创建时间
        /// </summary>
        public Nullable<System.DateTime> t_create_time
        {
            get;
            set;
        }
    
        /// <summary>
        /// 0-新增 1-已生成报表 2-已删除
        /// </summary>
        public Nullable<int> i_delete
        {
            // Despite its name this is a three-state status rather than a flag: 0 new, 1 already
            // put into a report, 2 deleted.
            get;
            set;
        }
    
        /// <summary>
        /// 订单号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dd_no
        {
            get;
            set;
        }
    
        /// <summary>
        /// 商品总金额
        /// </summary>
        public Nullable<decimal> f_goods_money
        {
            // Its description matches f_goods_total_money's, but the two are separate properties,
            // and the constructor zeroes each one on its own.
            get;
            set;
        }
    
        /// <summary>
        /// 商品成交额
        /// </summary>
        public Nullable<decimal> f_goods_amount
        {
            get;
            set;
        }
    
        /// <summary>
        /// 商品名称
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 商品pk
        /// </summary>
        public Nullable<int> i_goods_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 劲部pk
        /// </summary>
        public Nullable<int> i_jb_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 劲部名称
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jb_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 会员类型订单
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_type_no
        {
            get;
            set;
        }
    
        /// <summary>
        /// 会员类型名称
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_type_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 会员名称
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 会员编号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mem_no
        {
            get;
            set;
        }
    
        /// <summary>
        /// 会员pk
        /// </summary>
        public Nullable<int> i_mem_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 职务名称
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_duty_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 职务pk
        /// </summary>
        public Nullable<int> i_duty_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 提成种类 1-质检  2-风控  3-门店  4-退货  5-指派
        /// </summary>
        public Nullable<int> i_commission_kind
        {
            // These codes (1 to 5) are a different list from i_operation_type's, although 4 and 5
            // cover returns and assignment in both.
            get;
            set;
        }
    
        /// <summary>
        /// 操作人姓名
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get;
            set;
        }
    
        /// <summary>
        /// 操作人pk
        /// </summary>
        public Nullable<int> i_operator_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 订单所在机器的guid
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid
        {
            // The limit here is 255, one below the 256 used by the other string properties.
            get;
            set;
        }
    
        /// <summary>
        /// 商品总金额
        /// </summary>
        public Nullable<decimal> f_goods_total_money
        {
            get;
            set;
        }
    
        /// <summary>
        /// 客户类型 1-个人 2-商用
        /// </summary>
        public Nullable<int> i_item_type
        {
            get;
            set;
        }
    
        /// <summary>
        /// 关联业务类型
        /// </summary>
        public Nullable<int> i_correlate_type
        {
            get;
            set;
        }
    
        /// <summary>
        /// 关联业务类型pk
        /// </summary>
        public Nullable<int> i_correlate_pk
        {
            get;
            set;
        }
    
        /// <summary>
        /// 冲减标识 0-否  1-是
        /// </summary>
        public Nullable<int> i_add_clock_flag
        {
            // The constructor sets 0, the "no" value of this 0/1 marker.
            get;
            set;
        }
    
        /// <summary>
        /// 手工单号
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hand_no
        {
            get;
            set;
        }

        /// <summary>
        /// 员工在服务中的角色（'1'..'6'）
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public char employee_management_role_type
        {
            // The value is a character, not a number: role '3' compares equal to the char code 51,
            // not to the int 3. The constructor does not set it, so a new record holds '\0',
            // outside '1'..'6'.
            get;
            set;
        }

        /// <summary>
        /// 结算时间
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public Nullable<System.DateTime> t_commission_operate
        {
            // This property and the six below are NotMapped, so a mapper that honors the attribute
            // neither stores nor loads them; they exist only on the object in memory.
            get;
            set;
        }

        /// <summary>
        /// 业务单号
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_order_no
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_remark
        {
            get;
            set;
        }

        /// <summary>
        /// 应提
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_commission
        {
            // This is text, separate from the decimal f_commission_money, and is not derived from
            // it anywhere in this class.
            get;
            set;
        }

        /// <summary>
        /// 结算
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string t_checkout
        {
            // Although prefixed like the DateTime t_ properties, this holds a string.
            get;
            set;
        }

        /// <summary>
        /// 串号
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_sp_no
        {
            get;
            set;
        }

        /// <summary>
        /// 房间信息
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string v_room_info
        {
            get;
            set;
        }
        [System.ComponentModel.DataAnnotations.StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark
        {
            // It carries the same 256-character check as the documented string properties, with no
            // description of its own.
            get;
            set;
        }
        /// <summary>
        /// None of the auto-properties from here down has an attribute, so they get no length
        /// checks and are mapped by default.
        /// </summary>
        public string v_id_type { get; set; }
        public decimal? v_sell_num { get; set; }
        public string c_type { get; set; }
        public string v_server_no { get; set; }
        public decimal? n_clock_count { get; set; }
        /// <summary>
        /// These two are non-nullable, so unlike their neighbours they can never be null; an unset
        /// record reads 0.
        /// </summary>
        public decimal n_single_commission { get; set; }
        public decimal n_double_commission { get; set; }
        /// <summary>
        /// Despite its f_ prefix this is a Guid, not a decimal amount.
        /// </summary>
        public Guid f_pay_type { get; set; }
        public int? f_public_staff { get; set; }
        public decimal? f_donate_money { get; set; }
        public decimal? commission_total { get; set; }
        public int? f_emp_pid { get; set; }
        public int? pk_type { get; set; }
        public int? c_status { get; set; }
        public int? i_business_type { get; set; }
        /// <summary>
        /// These three share their names with members of EnumFields.
        /// </summary>
        public decimal? f_all_consump_price { get; set; }
        public decimal? f_total_commission_money { get; set; }
        public int? i_commission_service_num { get; set; }
        public int? refer_pid { get; set; }
        /// <summary>
        /// Nothing in this class computes or checks any sum between commssionValue, clearedValue
        /// and notClearValue.
        /// </summary>
        public decimal? commssionValue { get; set; }
        public decimal? clearedValue { get; set; }
        public decimal? notClearValue { get; set; }
        public int? v_serviceclassify { get; set; }
        public string s_id { get; set; }
        public decimal? i_m_business { get; set; }
        public decimal? f_b_business { get; set; }
        public decimal? f_commission_percent { get; set; }
        public decimal? v_calculation_method { get; set; }
        public decimal? commission_money { get; set; }
        public decimal? commission_all_money { get; set; }
        public string v_good_no { get; set; }
        public int? v_commiss_type { get; set; }
        public int? v_commiss_sub_type { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 until set, while commiss_min_qty below is null until set.
        /// </summary>
        public decimal commiss_qty { get; set; }
        public decimal? commiss_min_qty { get; set; }
        public int? i_service_deleted { get; set; }
        public int? service_commission_type { get; set; }
        public decimal count { get; set; }
        /// <summary>
        /// Starts as false because the constructor leaves it alone.
        /// </summary>
        public bool b_is_affect { get; set; }
        public int? j_type { get; set; }
        public decimal i_quantity { get; set; }
        public int? i_main_staff { get; set; }
        public int? f_accounts_type { get; set; }
        /// <summary>
        /// These six hold amounts split by payment channel; this class does not add them together
        /// or compare them with commission_total.
        /// </summary>
        public decimal? commission_entry_cash { get; set; }
        public decimal? commission_entry_bank { get; set; }
        public decimal? commission_entry_wechat { get; set; }
        public decimal? commission_entry_alipay { get; set; }
        public decimal? commission_entry_pos { get; set; }
        public decimal? commission_entry_alibabapay { get; set; }
        /// <summary>
        /// Null until set, since the constructor does not initialize it.
        /// </summary>
        public int? f_order_pk { get; set; }
    }
}
