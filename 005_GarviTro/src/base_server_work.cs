/*
 * Holds one server work record as a plain data class, linking a server key and name to two
 * staff-number lists, a creation time and an index.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class base_server_work
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { set; get; }
        public Nullable<int> i_server_pk { set; get; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_server_name { set; get; }
        /// <summary>
        /// Both list fields accept up to 2000 characters, not the 255 used by the other text
        /// fields.
        /// </summary>
        [StringLength(2000, ErrorMessage = "{0}长度不能超过2000")]
        public string v_staffno_list_old { set; get; }
        [StringLength(2000, ErrorMessage = "{0}长度不能超过2000")]
        public string v_staffno_list_last { set; get; }
        public Nullable<System.DateTime> t_create { set; get; }
        public Nullable<int> i_current_index { set; get; }
        /// <summary>
        /// The server key and index start at 0 rather than null.
        /// </summary>
        public base_server_work()
        {
            this.i_server_pk = 0;
            this.i_current_index = 0;
        }
    }
}
