/*
 * Holds one shift's record as a plain data object: the handover and takeover people, start and end
 * times, status, and a set of nullable money and count totals. The constructor sets every nullable
 * numeric property to zero through its setter, so a new instance reads 0 rather than null for
 * these. Strings and t_time stay null, and the two non-nullable times start at DateTime.MinValue.
 * Each property only reads or writes its backing field, with no checks. Limits exist only as
 * DataAnnotations attributes, which act only when a validator runs over the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace GarviTro
{
    /// <summary>
    /// 班次表
    /// </summary>
    public class emp_shift
    {
        /// <summary>
        /// Zeroing here lets callers add or compare the totals on a fresh instance without null
        /// checks; a value later set to null through a property still reads as null.
        /// </summary>
        public emp_shift()
        {
            // Person keys start at 0 rather than null, so 0 is what a new shift shows until a real
            // key is assigned.
            i_jiaoban_pk = 0;
            i_jieban_pk = 0;
            i_pay_amount = 0;
            f_sum_money = 0;
            // 0 here puts a new shift in the not-deleted state listed on i_delete.
            i_delete = 0;
            // A new shift starts in status 0, the first of the two states listed on i_status.
            i_status = 0;
            // Each decimal total from here on starts at 0m, so summing them over a fresh shift
            // gives 0 instead of null.
            f_yingshou_money = 0;
            f_youhui_money = 0;
            f_shishou_money = 0;
            f_service_money = 0;
            f_moling_money = 0;
            f_zhaoling_money = 0;
            f_zhekou_money = 0;
            f_miandan_money = 0;
            f_zengsong_money = 0;
            f_tuicai_money = 0;
            f_xianjin_money = 0;
            f_sy_amount = 0;
            // The i_rj_pk link also starts at 0 rather than null.
            i_rj_pk = 0;
            // 0 is not one of the codes 1, 2 or 3 listed on i_type, so code reading it sees a
            // value outside that list until one is set.
            i_type = 0;
            f_m_sc_money = 0;
            f_m_zs_money = 0;
            f_m_cz_money = 0;
            f_jm_kt_room_money = 0;
        }
        private int? _i_jiaoban_pk;
        private int? _i_jieban_pk;
        private int? _i_pay_amount;
        private decimal? _f_sum_money;
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        private DateTime? _t_time;
        /// <summary>
        /// Non-nullable, so the Required attribute on its property never sees null; an unassigned
        /// value is DateTime.MinValue.
        /// </summary>
        private DateTime _t_start_time;
        /// <summary>
        /// Like the start time, this defaults to DateTime.MinValue when never assigned.
        /// </summary>
        private DateTime _t_end_time;
        /// <summary>
        /// The 256 limit on its property is counted in characters and skipped for null, and it
        /// applies only when validation runs; the setter itself accepts any length.
        /// </summary>
        private string _v_mark;
        /// <summary>
        /// The key defaults to 0; because it is a non-nullable int, its Required check is met by 0
        /// as well.
        /// </summary>
        private int _pk;
        private int? _i_delete;
        private string _v_jiaoban_name;
        private string _v_jieban_name;
        private string _v_account;
        private int? _i_status;
        private decimal? _f_yingshou_money;
        private decimal? _f_youhui_money;
        private decimal? _f_shishou_money;
        private decimal? _f_service_money;
        private decimal? _f_moling_money;
        private decimal? _f_zhaoling_money;
        private decimal? _f_zhekou_money;
        private decimal? _f_miandan_money;
        private decimal? _f_zengsong_money;
        private decimal? _f_tuicai_money;
        private decimal? _f_xianjin_money;
        private decimal? _f_sy_amount;
        private int? _i_rj_pk;
        /// <summary>
        /// Like the other strings, the constructor leaves this null, and it is capped at 256
        /// characters only under validation.
        /// </summary>
        private string _v_mac_address;
        private int? _i_type;
        private decimal? _f_m_sc_money;
        private decimal? _f_m_zs_money;
        private decimal? _f_m_cz_money;
        /// <summary>
        /// This is the last total zeroed in the constructor; a new nullable total added below needs
        /// its own line there to start at 0.
        /// </summary>
        private decimal? _f_jm_kt_room_money;

        /// <summary>
        /// 交班人
        /// </summary>
        public int? i_jiaoban_pk { get => _i_jiaoban_pk; set => _i_jiaoban_pk = value; }
        /// <summary>
        /// 接班人ID
        /// </summary>
        public int? i_jieban_pk { get => _i_jieban_pk; set => _i_jieban_pk = value; }
        /// <summary>
        /// 流水数
        /// </summary>
        public int? i_pay_amount { get => _i_pay_amount; set => _i_pay_amount = value; }
        /// <summary>
        /// 总收入
        /// </summary>
        public decimal? f_sum_money { get => _f_sum_money; set => _f_sum_money = value; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime? t_time { get => _t_time; set => _t_time = value; }

        /// <summary>
        /// 班次开始时间
        /// </summary>


        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_start_time { get => _t_start_time; set => _t_start_time = value; }
        /// <summary>
        /// 班次结束时间
        /// </summary>


        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_end_time { get => _t_end_time; set => _t_end_time = value; }
        /// <summary>
        /// 备注
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get => _v_mark; set => _v_mark = value; }

        /// <summary>
        /// 主键
        /// </summary>


        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get => _pk; set => _pk = value; }
        /// <summary>
        /// 是否删除（1删除，0正常）
        /// </summary>
        public int? i_delete { get => _i_delete; set => _i_delete = value; }
        /// <summary>
        /// 交班人名称
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jiaoban_name { get => _v_jiaoban_name; set => _v_jiaoban_name = value; }
        /// <summary>
        /// 接班人名称
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_jieban_name { get => _v_jieban_name; set => _v_jieban_name = value; }
        /// <summary>
        /// 账号
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_account { get => _v_account; set => _v_account = value; }
        /// <summary>
        /// 状态 0：进行中；1：交班中。
        /// </summary>
        public int? i_status { get => _i_status; set => _i_status = value; }
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal? f_yingshou_money { get => _f_yingshou_money; set => _f_yingshou_money = value; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal? f_youhui_money { get => _f_youhui_money; set => _f_youhui_money = value; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal? f_shishou_money { get => _f_shishou_money; set => _f_shishou_money = value; }
        /// <summary>
        /// 服务费
        /// </summary>
        public decimal? f_service_money { get => _f_service_money; set => _f_service_money = value; }
        /// <summary>
        /// 抹零金额
        /// </summary>
        public decimal? f_moling_money { get => _f_moling_money; set => _f_moling_money = value; }
        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal? f_zhaoling_money { get => _f_zhaoling_money; set => _f_zhaoling_money = value; }
        /// <summary>
        /// 折扣金额（去除优惠类型中的免单数据）
        /// </summary>
        public decimal? f_zhekou_money { get => _f_zhekou_money; set => _f_zhekou_money = value; }
        /// <summary>
        /// 免单金额
        /// </summary>
        public decimal? f_miandan_money { get => _f_miandan_money; set => _f_miandan_money = value; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal? f_zengsong_money { get => _f_zengsong_money; set => _f_zengsong_money = value; }
        /// <summary>
        /// 退菜金额
        /// </summary>
        public decimal? f_tuicai_money { get => _f_tuicai_money; set => _f_tuicai_money = value; }
        /// <summary>
        /// 现金收款金额
        /// </summary>
        public decimal? f_xianjin_money { get => _f_xianjin_money; set => _f_xianjin_money = value; }
        /// <summary>
        /// 商场实收金额
        /// </summary>
        public decimal? f_sy_amount { get => _f_sy_amount; set => _f_sy_amount = value; }
        /// <summary>
        /// 日结Id
        /// </summary>
        public int? i_rj_pk { get => _i_rj_pk; set => _i_rj_pk = value; }
        /// <summary>
        /// MAC地址
        /// </summary>


        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mac_address { get => _v_mac_address; set => _v_mac_address = value; }
        /// <summary>
        /// 收银商品金额类型 1应收金额,2实收金额,3服务费
        /// </summary>
        public int? i_type { get => _i_type; set => _i_type = value; }
        /// <summary>
        /// 商城砸单金额
        /// </summary>
        public decimal? f_m_sc_money { get => _f_m_sc_money; set => _f_m_sc_money = value; }
        /// <summary>
        /// 商城赠送金额
        /// </summary>
        public decimal? f_m_zs_money { get => _f_m_zs_money; set => _f_m_zs_money = value; }
        /// <summary>
        /// 商城充值实收总额
        /// </summary>
        public decimal? f_m_cz_money { get => _f_m_cz_money; set => _f_m_cz_money = value; }
        /// <summary>
        /// 间夜包房金额
        /// </summary>
        public decimal? f_jm_kt_room_money { get => _f_jm_kt_room_money; set => _f_jm_kt_room_money = value; }
    }
}
