/*
 * Holds one order record: order number, status, times, room, operator, member, deposit, payment
 * and money breakdowns. The first block of properties carries DataAnnotations attributes. A
 * validator reading them rejects a null or empty v_no and strings longer than 256 characters, or
 * 255 for v_recheckout_oper_name and v_relevance_no. Required on i_status and the three
 * non-nullable DateTime fields is met even when they are unset, because value types are never
 * null. The constructor replaces nulls with zero in most nullable numeric fields. bi_pay is marked
 * NotMapped, so Entity Framework mapping leaves it out of this record's table.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>bill_order_data</summary>
    public class bill_order_data
    {
        /// <summary>
        /// v_no订单号
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！"), StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }
        /// <summary>
        /// i_status状态值0：未订房；1：预定开房；2：空闲；3：延时；4：退房；5：转账挂账未开房；6：转账挂账 已开房；7：还房；8: 待检查；9： 清洁中；10：  维修中；11：  已下工；12:  已保留
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_status { get; set; }
        /// <summary>
        /// f_money订单金额
        /// </summary>		
        public decimal? f_money { get; set; }
        /// <summary>
        /// t_start_time消费开始时间
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_start_time { get; set; }
        /// <summary>
        /// t_open_room_time开房时间
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_open_room_time { get; set; }
        /// <summary>
        /// t_pay_time应结算时间
        /// </summary>		
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_pay_time { get; set; }
        /// <summary>
        /// t_return_back_time实际退房时间
        /// </summary>		
        public DateTime? t_return_back_time { get; set; }
        /// <summary>
        /// i_room_pk房间主键
        /// </summary>		
        public int? i_room_pk { get; set; }
        /// <summary>
        /// v_mark备注
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        /// <summary>
        /// i_operator_pk操作员
        /// </summary>		
        public int? i_operator_pk { get; set; }
        /// <summary>
        /// i_delete删除0：否；1：是
        /// </summary>		
        public int? i_delete { get; set; }
        /// <summary>
        /// v_room_name房间名
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_name { get; set; }
        /// <summary>
        /// v_operator_name操作员
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        /// <summary>
        /// i_type类型:0: 正常1：团队委托2：预约3: 钟点房4:半日房5:超短钟点房6:划房间7：维修8： 预约挂账9： 转账挂账映射到clientEnums.OrderType
        /// </summary>		
        public int? i_type { get; set; }
        /// <summary>
        /// i_wm_type无名房说明0：非无名房1：预订无名房
        /// </summary>		
        public int? i_wm_type { get; set; }
        /// <summary>
        /// i_people人数
        /// </summary>		
        public int? i_people { get; set; }
        /// <summary>
        /// i_yx_pk预约渠道主键
        /// </summary>		
        public int? i_yx_pk { get; set; }
        /// <summary>
        /// v_yx_name预约渠道:自来客/网络/电话/其它
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_yx_name { get; set; }
        /// <summary>
        /// v_reserve_no预约单号
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_reserve_no { get; set; }
        /// <summary>
        /// f_reserve_money预约金额
        /// </summary>		
        public decimal? f_reserve_money { get; set; }
        /// <summary>
        /// f_deposit_money定金金额
        /// </summary>		
        public decimal? f_deposit_money { get; set; }
        /// <summary>
        /// v_shift_name班次名称
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shift_name { get; set; }
        /// <summary>
        /// i_shift_pk班次关联主键
        /// </summary>		
        public int? i_shift_pk { get; set; }
        /// <summary>
        /// i_print_count打印次数
        /// </summary>		
        public int? i_print_count { get; set; }
        /// <summary>
        /// i_deposit_payment_type定金支付类型
        /// </summary>		
        public int? i_deposit_payment_type { get; set; }
        /// <summary>
        /// i_room_type_pk房间类型主键
        /// </summary>		
        public int? i_room_type_pk { get; set; }
        /// <summary>
        /// v_checkout_name退房结算员
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_checkout_name { get; set; }
        /// <summary>
        /// i_checkout_pk退房结算员主键
        /// </summary>		
        public int? i_checkout_pk { get; set; }
        /// <summary>
        /// f_payed_money已付金额
        /// </summary>		
        public decimal? f_payed_money { get; set; }
        /// <summary>
        /// v_change_room_info换房说明
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_change_room_info { get; set; }
        /// <summary>
        /// v_merag_room_info房间合并说明
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_merag_room_info { get; set; }
        /// <summary>
        /// v_handwork_no操作单号(换房,退房时才有值)
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_handwork_no { get; set; }
        /// <summary>
        /// i_chargeback0：不是回冲订单1：是回冲订单
        /// </summary>		
        public int? i_chargeback { get; set; }
        /// <summary>
        /// v_return_before_no退（还）房前单号：非其他项目共用订单有效
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_return_before_no { get; set; }
        /// <summary>
        /// v_entryorders_mem_no 入会单号
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_entryorders_mem_no { get; set; }
        /// <summary>
        /// v_hand_no 经手人编号
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hand_no { get; set; }
        /// <summary>
        /// v_hand_pk 经手人主键
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hand_pk { get; set; }
        /// <summary>
        /// i_member_pk
        /// </summary>		
        public int? i_member_pk { get; set; }
        /// <summary>
        /// v_member_card
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_member_card { get; set; }
        /// <summary>
        /// v_member_no
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_member_no { get; set; }
        /// <summary>
        /// v_member_name
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_member_name { get; set; }
        /// <summary>
        /// i_jfsc
        /// </summary>		
        public int? i_jfsc { get; set; }
        /// <summary>
        /// i_accounting_rules_pk
        /// </summary>		
        public int? i_accounting_rules_pk { get; set; }
        /// <summary>
        /// v_accounting_rules_name
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_accounting_rules_name { get; set; }
        /// <summary>
        /// f_room_money
        /// </summary>		
        public decimal? f_room_money { get; set; }
        /// <summary>
        /// f_items_money
        /// </summary>		
        public decimal? f_items_money { get; set; }
        /// <summary>
        /// f_fwf_money
        /// </summary>		
        public decimal? f_fwf_money { get; set; }
        /// <summary>
        /// i_recheckout
        /// </summary>		
        public int? i_recheckout { get; set; }
        /// <summary>
        /// i_recheckout_oper_pk
        /// </summary>		
        public int? i_recheckout_oper_pk { get; set; }
        /// <summary>
        /// v_recheckout_oper_name
        /// </summary>		
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_recheckout_oper_name { get; set; }
        /// <summary>
        /// i_hand_pk
        /// </summary>		
        public int? i_hand_pk { get; set; }
        /// <summary>
        /// i_zhuanzhang
        /// </summary>		
        public int? i_zhuanzhang { get; set; }
        /// <summary>
        /// f_oper_money操作金额
        /// </summary>		
        public decimal? f_oper_money { get; set; }
        /// <summary>
        /// f_kt_room_money免房金额：物理意义是：房费折扣：不包括加床费：折扣项目例外
        /// </summary>		
        public decimal? f_kt_room_money { get; set; }
        /// <summary>
        /// f_jm_kt_room_money增减免房费：免折扣项目部分的优惠
        /// </summary>		
        public decimal? f_jm_kt_room_money { get; set; }
        /// <summary>
        /// f_guest_room_money客房原价房费：未经折扣和加床行的标准房费
        /// </summary>		
        public decimal? f_guest_room_money { get; set; }
        /// <summary>
        /// i_leave_order退宿令编号
        /// </summary>		
        public int? i_leave_order { get; set; }
        /// <summary>
        /// v_room_no房号
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_no { get; set; }
        /// <summary>
        /// v_relevance_no关联单号与开房相关关联(同行, 取同行.任取其中一个)
        /// </summary>		
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_relevance_no { get; set; }
        /// <summary>
        /// i_ztjfsc子团积分控制
        /// </summary>		
        public int? i_ztjfsc { get; set; }
        /// <summary>
        /// i_kt_type开房类型
        /// </summary>		
        public int? i_kt_type { get; set; }
        /// <summary>
        /// v_kt_no开房单号
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_kt_no { get; set; }
        /// <summary>
        /// v_kt_name开房员
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_kt_name { get; set; }
        /// <summary>
        /// v_hand_name
        /// </summary>		
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hand_name { get; set; }

        /// <summary>
        /// Gives 34 nullable numeric properties a starting value of zero, so a new order has
        /// concrete amounts, keys, counts and flags rather than nulls. The other properties keep
        /// their type defaults. Strings are null, i_status is 0 and the required DateTime fields
        /// are DateTime.MinValue, which passes Required without being set. Everything declared
        /// after the constructor is also left at its default.
        /// </summary>
        public bill_order_data()
        {
            // Starting money fields at 0m matters for nullable arithmetic: in C#, null plus any
            // decimal? gives null. If f_money were left null, f_money + 12.5m would be null,
            // whereas 0m + 12.5m gives 12.5m.
            this.f_money = 0m;
            // Keys such as i_room_pk, i_operator_pk and the other *_pk values start at 0 rather
            // than null. A HasValue check therefore sees a value on a fresh order, and 0 is what a
            // key reads as before a room or operator is linked.
            this.i_room_pk = 0;
            this.i_operator_pk = 0;
            // 0 is the not-deleted value in the i_delete list, so a new record starts as a live
            // order.
            this.i_delete = 0;
            // 0 is the first value in the i_type list. i_wm_type on the next line likewise starts
            // at 0, the first value in its own list.
            this.i_type = 0;
            this.i_wm_type = 0;
            this.i_people = 0;
            this.i_yx_pk = 0;
            this.f_reserve_money = 0m;
            this.f_deposit_money = 0m;
            this.i_shift_pk = 0;
            // Because i_print_count starts at 0, i_print_count++ on a new order gives 1; on a null
            // int? the increment would leave it null.
            this.i_print_count = 0;
            this.i_deposit_payment_type = 0;
            this.i_room_type_pk = 0;
            this.i_checkout_pk = 0;
            this.f_payed_money = 0m;
            // 0 marks the order as not a chargeback in the i_chargeback list. i_recheckout and
            // i_zhuanzhang further down also start at 0.
            this.i_chargeback = 0;
            this.i_member_pk = 0;
            this.i_jfsc = 0;
            this.i_accounting_rules_pk = 0;
            this.f_room_money = 0m;
            this.f_items_money = 0m;
            this.f_fwf_money = 0m;
            this.i_recheckout = 0;
            this.i_recheckout_oper_pk = 0;
            this.i_hand_pk = 0;
            this.i_zhuanzhang = 0;
            this.f_oper_money = 0m;
            // The room-fee adjustment fields start at 0m, so an order with no discount has both
            // discount parts and the undiscounted room fee at zero rather than null.
            this.f_kt_room_money = 0m;
            this.f_jm_kt_room_money = 0m;
            this.f_guest_room_money = 0m;
            this.i_leave_order = 0;
            this.i_ztjfsc = 0;
            // i_ztjfsc and i_kt_type are the last fields set here. A nullable property added later
            // stays null unless it gets its own line in this block.
            this.i_kt_type = 0;
        }
        /// <summary>
        /// The properties from here on carry no validation attributes, and the constructor does not
        /// set them. Non-nullable ones such as f_amount, f_total and i_roon_time start at 0 by type
        /// default. The nullable ones start as null, unlike the zeroed nullable fields above.
        /// </summary>
        public decimal f_amount { get; set; }
        public decimal f_house_money { get; set; }
        public decimal f_jiaomianling_money { get; set; }
        public decimal f_room_jiaomianling_money { get; set; }
        public decimal f_should_income_total { get; set; }
        public decimal f_total { get; set; }
        /// <summary>
        /// i_hand_flag, i_person and i_state are nullable and start null, so a fresh instance
        /// reports HasValue false for them, whereas i_people above reads 0.
        /// </summary>
        public int? i_hand_flag { get; set; }
        public int? i_person { get; set; }
        /// <summary>
        /// i_roon_time is a plain int, so it is never null and reads 0 when nothing assigns it.
        /// </summary>
        public int i_roon_time { get; set; }
        public int? i_state { get; set; }
        /// <summary>
        /// These string properties have no StringLength attribute, so validation accepts any length
        /// for them, unlike v_hand_name and the other annotated strings above.
        /// </summary>
        public string v_dish_person_name { get; set; }
        public string v_dish_person_pk { get; set; }
        public string v_room_cate { get; set; }
        public string v_type { get; set; }
        public int? i_payment_type { get; set; }
        public string v_room_cate_name { get; set; }
        public string v_operateno { get; set; }
        public string v_color { get; set; }
        /// <summary>
        /// i_totalorders and i_data_source start null. Code reading them needs GetValueOrDefault()
        /// or a HasValue check, since .Value throws InvalidOperationException on null.
        /// </summary>
        public int? i_totalorders { get; set; }
        public int? i_data_source { get; set; }
        /// <summary>
        /// discount_money starts null, so f_money + discount_money on a new order yields null until
        /// it is assigned, even though f_money itself is 0m.
        /// </summary>
        public decimal? discount_money { get; set; }
        /// <summary>
        /// v_member_phone has no length limit for validation, while v_member_card, v_member_no and
        /// v_member_name above are capped at 256.
        /// </summary>
        public string v_member_phone { get; set; }
        /// <summary>
        /// 单据的付款记录（不存于本表）
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bill_payment bi_pay { get; set; }
    }
}
