using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// One row of a member's service or follow-up history. The int pk and both DateTime fields are
    /// non-nullable, so the Required checks on them pass even when unset: pk holds 0 and the times
    /// hold DateTime.MinValue.
    /// </summary>
    public class mem_server_record_log
    {
        /// <summary>
        /// 服务ID
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 会员卡号
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_no { get; set; }

        /// <summary>
        /// 会员姓名
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_name { get; set; }

        /// <summary>
        /// 会员类型编号
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_type_no { get; set; }

        /// <summary>
        /// 会员类型名称
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hy_type_name { get; set; }

        /// <summary>
        /// 服务项目
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_server_item { get; set; }

        /// <summary>
        /// 服务感受
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_server_feel { get; set; }

        /// <summary>
        /// 备注
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mark { get; set; }

        /// <summary>
        /// 服务时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_server_time { get; set; }

        /// <summary>
        /// 上次服务时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public DateTime t_last_server_time { get; set; }

        /// <summary>
        /// 记录类型0:服务 1 家庭保健 2 会员回访 3 健康资讯
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_log_type { get; set; }

        /// <summary>
        /// 操作人编号
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 操作人姓名 可能是员工 也可能是本人
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 阅读标志
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_read_flag { get; set; }

        /// <summary>
        /// 手机号码唯一值
        /// mysql类型:varchar(255), 字段注释:
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_telephone { get; set; }

        /// <summary>
        /// New records start as log type 0 (a service entry, per the type comment), with operator 0
        /// and read flag 0, so these nullable columns are written as zero rather than null unless a
        /// caller sets them.
        /// </summary>
        public mem_server_record_log()
        {
            // Zero matches the service type in the listed codes; a follow-up visit has to set 2
            // explicitly or it is filed as a service.
            this.i_log_type = 0;
            this.i_operator_pk = 0;
            // Zero counts as not yet read; setting the flag is left to the code that shows the
            // record.
            this.i_read_flag = 0;
        }
    }
}
