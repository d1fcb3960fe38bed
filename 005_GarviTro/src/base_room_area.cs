/*
 * Defines a record of a required integer key, a required code and name each capped at 256
 * characters, and nullable audit fields. A second partial declaration supplies the constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public partial class base_room_area
    {
        /// <summary>
        /// Required on a non-nullable int never fails for a missing value, because the property
        /// always holds at least 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }        
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }

        public Nullable<int> i_operator_pk { get; set; }

        public Nullable<System.DateTime> t_create_time { get; set; }

        public Nullable<int> i_delete { get; set; }

        public Nullable<int> i_version { get; set; }

            }
    public partial class base_room_area
    {
        public base_room_area()
        {

            // New instances get 0 instead of null for these three fields, while t_create_time
            // stays null until it is set.
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.i_version = 0;
        }
    }
}
