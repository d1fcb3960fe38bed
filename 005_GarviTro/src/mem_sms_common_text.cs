using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// A reusable message template. Title and content are both capped at 256 characters, while
    /// sent-message content allows 500, so any template fits in a sent log.
    /// </summary>
    public class mem_sms_common_text
    {
        /// <summary>
        /// 主键
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 消息标题
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_title { get; set; }

        /// <summary>
        /// 消息内容
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_content { get; set; }

        /// <summary>
        /// 操作人姓名
        /// mysql类型:varchar(256), 字段注释:
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        /// <summary>
        /// 1 短信息  2 彩信
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_type { get; set; }

        /// <summary>
        /// 操作人ID
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 创建时间
        /// mysql类型:datetime, 字段注释:
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 删除标志
        /// mysql类型:int(11), 字段注释:
        /// </summary>
        public int? i_delete { get; set; }

        /// <summary>
        /// The type starts at 0, which is neither 1 (short message) nor 2 (multimedia), so callers
        /// must set it; delete flag 0 keeps the template visible.
        /// </summary>
        public mem_sms_common_text()
        {
            this.i_type = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
        }
    }
}
