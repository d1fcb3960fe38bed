using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// Plain data holder for a card type and its rules. The 256-character limits are checked only
    /// when a DataAnnotations validator runs over the instance. Assigning a longer string directly
    /// does not throw.
    /// </summary>
    public class mem_type
    {
        /// <summary>
        /// Every nullable number below starts at zero, so a new instance reads 0 rather than null.
        /// Strings and dates are not set here and start as null. pk is a plain int and starts at 0.
        /// </summary>
        public mem_type()
        {
            // Each assignment stands alone, so the order carries no meaning. A new int? or
            // decimal? property with no line here starts as null instead of 0. Code that compares
            // it with 0 will then take the other branch, because null == 0 is false.
            i_kind = 0;
            i_youhui_type = 0;
            i_guding_zhekou = 0;
            i_zkfa_pk = 0;
            i_integral_kind = 0;
            i_jfqz = 0;
            // The m suffix keeps the literal a decimal, matching the decimal? type of the money
            // and rate fields.
            f_jf_zcz = 0m;
            i_delete = 0;
            f_money = 0m;
            f_sk_rate = 0m;
            i_sk_type = 0;
            i_operator_pk = 0;
            i_day_counts = 0;
            i_time_counts = 0;
            i_hy_price_type = 0;
            i_card_type = 0;
            f_card_money = 0m;
            i_time1 = 0;
            i_time2 = 0;
            i_time3 = 0;
            f_time1_value = 0m;
            f_time2_value = 0m;
            f_time3_value = 0m;
            i_xzfs = 0;
            i_xzlx = 0;
            f_day_money = 0m;
            i_zs_type = 0;
            f_zs_rate = 0m;
            f_zs_money = 0m;
            i_zdzye = 0;
            i_qk_flag = 0;
            i_first_cons_limit = 0;
            f_first_cons_limit_value = 0m;
            i_balance_deficiency_hint = 0;
            i_balance_no_slot_card = 0;
            i_balance_no_discount = 0;
            i_web_store = 0;
            i_version = 0;
            i_web_upload = 0;
            i_fa_syfl = 0;
        }

        /// <summary>
        /// 会员卡编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }

        /// <summary>
        /// 会员卡类型
        /// </summary>
        public Nullable<int> i_kind { get; set; }

        /// <summary>
        /// 优惠类型
        /// </summary>
        public Nullable<int> i_youhui_type { get; set; }

        /// <summary>
        /// 是否固定折扣
        /// </summary>
        public Nullable<int> i_guding_zhekou { get; set; }

        /// <summary>
        /// 指定折扣方案的PK
        /// </summary>
        public Nullable<int> i_zkfa_pk { get; set; }

        /// <summary>
        /// 积分方式
        /// </summary>
        public Nullable<int> i_integral_kind { get; set; }

        /// <summary>
        /// 积分抢占
        /// </summary>
        public Nullable<int> i_jfqz { get; set; }

        /// <summary>
        /// 积分转储值
        /// </summary>
        public Nullable<decimal> f_jf_zcz { get; set; }

        /// <summary>
        /// pkid 
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 是否已经被删除
        /// </summary>
        public Nullable<int> i_delete { get; set; }

        /// <summary>
        /// 创建的时间
        /// </summary>
        public Nullable<System.DateTime> t_create_time { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public Nullable<decimal> f_money { get; set; }

        /// <summary>
        /// 售卡费率
        /// </summary>
        public Nullable<decimal> f_sk_rate { get; set; }

        /// <summary>
        /// 售卡方式
        /// </summary>
        public Nullable<int> i_sk_type { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 操作员 pk
        /// </summary>
        public Nullable<int> i_operator_pk { get; set; }

        /// <summary>
        /// 限次天数
        /// </summary>
        public Nullable<int> i_day_counts { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public Nullable<System.DateTime> t_start_time { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public Nullable<System.DateTime> t_end_time { get; set; }

        /// <summary>
        /// 限次次数
        /// </summary>
        public Nullable<int> i_time_counts { get; set; }

        /// <summary>
        /// 那种价格的卡
        /// </summary>
        public Nullable<int> i_hy_price_type { get; set; }

        /// <summary>
        /// 会员卡的 类别
        /// </summary>
        public Nullable<int> i_card_type { get; set; }

        /// <summary>
        /// 商品卡面额
        /// </summary>
        public Nullable<decimal> f_card_money { get; set; }

        /// <summary>
        /// 时间段1
        /// </summary>
        public Nullable<int> i_time1 { get; set; }

        /// <summary>
        /// 时间段2
        /// </summary>
        public Nullable<int> i_time2 { get; set; }

        /// <summary>
        /// 时间段3
        /// </summary>
        public Nullable<int> i_time3 { get; set; }

        /// <summary>
        /// 时间段1商品卡可用金额
        /// </summary>
        public Nullable<decimal> f_time1_value { get; set; }

        /// <summary>
        /// 时间段2商品卡可用金额
        /// </summary>
        public Nullable<decimal> f_time2_value { get; set; }

        /// <summary>
        /// 时间段3商品卡可用金额
        /// </summary>
        public Nullable<decimal> f_time3_value { get; set; }

        /// <summary>
        /// 时间段1开始时间
        /// </summary>
        public Nullable<System.DateTime> t_time1_start { get; set; }

        /// <summary>
        /// 时间段2开始时间
        /// </summary>
        public Nullable<System.DateTime> t_time2_start { get; set; }

        /// <summary>
        /// 时间段3开始时间
        /// </summary>
        public Nullable<System.DateTime> t_time3_start { get; set; }

        /// <summary>
        /// 时间段1结束时间
        /// </summary>
        public Nullable<System.DateTime> t_time1_end { get; set; }

        /// <summary>
        /// 时间段2结束时间
        /// </summary>
        public Nullable<System.DateTime> t_time2_end { get; set; }

        /// <summary>
        /// 时间段3结束时间
        /// </summary>
        public Nullable<System.DateTime> t_time3_end { get; set; }

        /// <summary>
        /// 限制方式
        /// </summary>
        public Nullable<int> i_xzfs { get; set; }

        /// <summary>
        /// 限制类型
        /// </summary>
        public Nullable<int> i_xzlx { get; set; }

        /// <summary>
        /// 日金额
        /// </summary>
        public Nullable<decimal> f_day_money { get; set; }

        /// <summary>
        /// 赠送类型
        /// </summary>
        public Nullable<int> i_zs_type { get; set; }

        /// <summary>
        /// 赠送比例
        /// </summary>
        public Nullable<decimal> f_zs_rate { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public Nullable<decimal> f_zs_money { get; set; }

        /// <summary>
        /// 账单限制余额
        /// </summary>
        public Nullable<int> i_zdzye { get; set; }

        /// <summary>
        /// 允许欠款
        /// </summary>
        public Nullable<int> i_qk_flag { get; set; }

        /// <summary>
        /// 首次消费限制
        /// </summary>
        public Nullable<int> i_first_cons_limit { get; set; }

        /// <summary>
        /// 首次消费限制金额
        /// </summary>
        public Nullable<decimal> f_first_cons_limit_value { get; set; }

        /// <summary>
        /// 余额不足提醒
        /// </summary>
        public Nullable<int> i_balance_deficiency_hint { get; set; }

        /// <summary>
        /// 余额不能为储值卡编号
        /// </summary>
        public Nullable<int> i_balance_no_slot_card { get; set; }

        /// <summary>
        /// 余额不能参与打折
        /// </summary>
        public Nullable<int> i_balance_no_discount { get; set; }

        /// <summary>
        /// 是否在网络商店上显示
        /// </summary>
        public Nullable<int> i_web_store { get; set; }

        /// <summary>
        /// 商店名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_shop_name { get; set; }

        /// <summary>
        /// 方案版本
        /// </summary>
        public Nullable<int> i_version { get; set; }

        /// <summary>
        /// 上传网络商店
        /// </summary>
        public Nullable<int> i_web_upload { get; set; }

        /// <summary>
        /// 方案适用范围
        /// </summary>
        public Nullable<int> i_fa_syfl { get; set; }
        /// <summary>
        /// The constructor does not set this one. Unlike the other nullable counts, it is null on a
        /// new instance until something assigns it.
        /// </summary>
        public int? i_model_limit { get; set; }
    }
}
