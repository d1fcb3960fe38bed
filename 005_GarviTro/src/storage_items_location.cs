/*
 * Holds one record with a number, name, mark, creation time and operator fields, validated through
 * DataAnnotations in the same way as storage_items: each string is capped at 255 characters, and
 * the constructor presets i_operator_pk and i_delete to zero while t_create_time stays null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    
    public class storage_items_location
    {
        public storage_items_location()
        {
            this.i_operator_pk = 0;
            this.i_delete = 0;
        }
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        public Nullable<System.DateTime> t_create_time { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name { get; set; }
    }
}
