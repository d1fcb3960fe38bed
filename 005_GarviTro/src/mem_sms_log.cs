using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// One sent or queued text message for a member, carrying its own copy of the name, phone,
    /// title and content as they were at send time.
    /// </summary>
    public class mem_sms_log
    {
        /// <summary>
        /// 主键
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 会员编号
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no { get; set; }

        /// <summary>
        /// 会员姓名
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name { get; set; }

        /// <summary>
        /// 短信手机号
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_phone { get; set; }

        /// <summary>
        /// 发送消息标题
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_sms_msg_title { get; set; }

        /// <summary>
        /// 发送消息内容
        /// mysql类型:varchar(500), 字段注释:
        /// </summary>
        [StringLength(500, ErrorMessage = "{0}长度不能超过500")]
        public string v_sms_msg_content { get; set; }

        /// <summary>
        /// 发送状态 0未发送 1 已发送 2发送失败
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_sms_send_status { get; set; }

        /// <summary>
        /// 发送时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        public DateTime? t_sms_send_time { get; set; }

        /// <summary>
        /// 创建时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 操作人姓名
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 操作ID
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 作废
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_delete { get; set; }

        /// <summary>
        /// Status 0 means not yet sent, so a new log is pending until the sender records 1 (sent)
        /// or 2 (failed); t_sms_send_time stays null until then.
        /// </summary>
        public mem_sms_log()
        {
            // Leaving this unset at zero makes the row look unsent, so anything that sends pending
            // messages may pick it up again.
            this.i_sms_send_status = 0;
            this.i_operator_pk = 0;
            // Zero means the entry is still valid; voided entries are marked with a non-zero
            // value.
            this.i_delete = 0;
        }
    }
}
