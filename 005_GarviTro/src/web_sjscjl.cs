/*
 * Carries one record whose four nullable integer fields the constructor sets to 0, leaving the
 * creation time and all strings null until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class web_sjscjl
    {
        public web_sjscjl()
        {
            this.i_status = 0;
            this.i_type = 0;
            this.i_way = 0;
            this.i_operator_pk = 0;

        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public Nullable<System.DateTime> t_create_time { get; set; }
        public Nullable<int> i_status { get; set; }
        public Nullable<int> i_type { get; set; }
        public Nullable<int> i_way { get; set; }
        /// <summary>
        /// The three text fields share a 65535-character limit, while v_operator_name below allows
        /// only 255, so a 300-character name fails validation even though it would fit in v_info.
        /// </summary>
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_info { get; set; }
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_return { get; set; }
        [StringLength(65535, ErrorMessage = "{0}长度不能超过65535")]
        public string v_mark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }
    }
}
