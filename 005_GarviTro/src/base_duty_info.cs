using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 值班人员配置表
    /// </summary>
    public class base_duty_info
    {
        /// <summary>
        /// 自增编号
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int? i_sort_num { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time { get; set; }

        /// <summary>
        /// 操作人编号
        /// </summary>
        public int? i_operater_pk { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int? i_version { get; set; }

        /// <summary>
        /// The constructor fills only the numeric fields; code, name, operator and create time stay
        /// null until the caller sets them.
        /// </summary>
        public base_duty_info()
        {
            // Sort number and version start at 0, so new rows sort together and begin at version
            // zero.
            i_sort_num = 0;
            i_operater_pk = 0;
            i_version = 0;
        }
    }
}
