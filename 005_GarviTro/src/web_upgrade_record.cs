/*
 * Carries one record of two nullable integers, started at 0 by the constructor, and two strings
 * each limited to 256 characters; pk is the only member marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class web_upgrade_record
    {
        public web_upgrade_record()
        {
            this.i_status = 0;
            this.i_type = 0;

        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public Nullable<int> i_status { get; set; }
        public Nullable<int> i_type { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_version { get; set; }
    }
}
