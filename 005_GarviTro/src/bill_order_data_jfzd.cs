using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 结算时账单相关的记录表
    /// </summary>
    public class bill_order_data_jfzd
    {
        /// <summary>
        /// The data-annotation validator never rejects a value-type int such as pk, because it
        /// always has a value; an unset pk is 0 and passes. The {0} in each message is replaced
        /// with the property's display name, here the property name itself.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 消费积分会员
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_member_mobile { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_member_no { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal? f_receivable_money { get; set; } = 0;

        /// <summary>
        /// 消费赠送类型
        /// </summary>
        public int? i_concessions_kind { get; set; } = 0;

        /// <summary>
        /// 消费赠送金额
        /// </summary>
        public decimal? f_concessions_money { get; set; } = 0;

        /// <summary>
        /// 实际收入金额
        /// </summary>
        public decimal? f_actual_income_money { get; set; } = 0;

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal? f_service_money { get; set; } = 0;

        /// <summary>
        /// 找零金额@bill_order_suppliment_jfzd
        /// </summary>
        public decimal? f_change_money { get; set; } = 0;

        /// <summary>
        /// 结算时间
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }

        /// <summary>
        /// 操作人PK
        /// </summary>
        public int? i_operator_pk { get; set; } = 0;

        /// <summary>
        /// 账单编号(日期+序号)
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_bills_no { get; set; }

        /// <summary>
        /// 优惠券PK
        /// </summary>
        public int? i_youhui_pk { get; set; } = 0;

        /// <summary>
        /// 删除 1 是
        /// </summary>
        public int? i_delete { get; set; } = 0;

        /// <summary>
        /// 优惠券名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_youhui_name { get; set; }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 优惠券操作人姓名
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_youhui_operator_name { get; set; }

        /// <summary>
        /// 0 正常 1 已经退单
        /// </summary>
        public int? i_status { get; set; } = 0;

        /// <summary>
        /// 退单时间
        /// </summary>
        public DateTime? t_tuidan_time { get; set; }

        /// <summary>
        /// 抹零金额
        /// </summary>
        public decimal? f_moling_money { get; set; } = 0;

        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal? f_discount_money { get; set; } = 0;

        /// <summary>
        /// 免单金额
        /// </summary>
        public decimal? f_free_bill_money { get; set; } = 0;

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal? f_give_money { get; set; } = 0;

        /// <summary>
        /// 折扣
        /// </summary>
        public int? i_discount { get; set; } = 0;

        /// <summary>
        /// 优惠说明
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_concessions_info { get; set; }

        /// <summary>
        /// 赠送额度
        /// </summary>
        public decimal? f_fixed_discount { get; set; } = 0;

        /// <summary>
        /// 房间优惠卷优惠金额(@bill_order_room_jfzd.f_room_yh_money+bill_order_room_jfzd.f_room_dxc_money-折扣-赠送)
        /// </summary>
        public decimal? f_room_yh_money { get; set; } = 0;

        /// <summary>
        /// 优惠券折扣金额
        /// </summary>
        public decimal? f_yhq_discount_money { get; set; } = 0;

        /// <summary>
        /// 是否优惠券消费
        /// </summary>
        public int? i_fkpc { get; set; } = 0;

        /// <summary>
        /// 客房优惠金额(@bill_order_data_jfzd.f_guest_room_yh_money+bill_order_data_jfzd.f_guest_room_dxc_money)
        /// </summary>
        public decimal? f_guest_room_yh_money { get; set; } = 0;

        /// <summary>
        /// 免单金额
        /// </summary>
        public decimal? f_dxc_money { get; set; } = 0;
    }
}
