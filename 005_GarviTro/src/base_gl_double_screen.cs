/*
 * Holds one record, including a file path string, as properties with 255-character limits checked
 * through DataAnnotations. The constructor zeroes the three nullable integers and leaves the
 * strings and t_create_time null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_gl_double_screen
    {
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        public int? i_double_screen_pk { get; set; }

        public int? i_type { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_no { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_name { get; set; }

        /// <summary>
        /// A longer path fails validation rather than being cut off, because the attribute only
        /// reports the problem and leaves the value unchanged.
        /// </summary>
        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_file_path { get; set; }

        public DateTime? t_create_time { get; set; }

        public int? i_operate_pk { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_operate_name { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_gl_double_screen()
        {
            this.i_double_screen_pk = 0;
            this.i_type = 0;
            this.i_operate_pk = 0;
        }
    }
}
