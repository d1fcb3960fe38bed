/*
 * Holds one key/value setting row with a creation time, a mac string and a version number. The
 * key, value and mac strings are capped at 255 characters and may be null. The constructor starts
 * the version at 0.
 */
using System;

namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// 商户参数表
    /// </summary>
    public class business_parameter_setting
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_key { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_value { get; set; }
        public System.Nullable<System.DateTime> t_create_time { get; set; }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac { get; set; }
        public System.Nullable<int> i_version { get; set; }

        public business_parameter_setting()
        {
            this.i_version = 0;
        }
    }
}
