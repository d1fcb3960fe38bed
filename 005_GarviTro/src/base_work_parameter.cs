using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{
    /// <summary>
    /// 工作参数表
    /// </summary>
    public class base_work_parameter
    {
        /// <summary>
        /// 本地唯一码
        /// </summary>
         [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// v_key
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_key { get; set; }
        /// <summary>
        /// v_value
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_value { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time { get; set; }
        /// <summary>
        /// 设备标识
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac { get; set; }
    }
}
