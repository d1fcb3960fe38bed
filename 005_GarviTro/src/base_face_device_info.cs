/*
 * Holds one device record as properties, with length limits from DataAnnotations. Its only
 * behavior is the constructor, which sets the three nullable integers to zero and leaves every
 * string and t_create_time null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_face_device_info
    {
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        public int? i_operator_pk { get; set; }

        /// <summary>
        /// 0xff allows 255 characters, one fewer than the 0x100 limit in base_equipment_rentout. A
        /// null string still passes the check.
        /// </summary>
        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_operator { get; set; }

        public DateTime? t_create_time { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_ip { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_name { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_account { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_pwd { get; set; }

        public int? i_web_id { get; set; }

        public int? i_version { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_face_device_info()
        {
            // Zero here means a new instance never reports null for these three fields until
            // something assigns null explicitly.
            this.i_operator_pk = 0;
            this.i_web_id = 0;
            this.i_version = 0;
        }
    }
}
