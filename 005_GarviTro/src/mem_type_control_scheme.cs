/*
 * Plain data holder with no logic of its own: five strings capped at 255 characters, four int
 * fields marked required, and an optional creation time. The empty constructor sets nothing, so
 * t_create_time starts null and every int starts at 0.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class mem_type_control_scheme
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name
        {
            get;set;
        }

        /// <summary>
        /// Required is met even when this is 0, since a non-nullable int always holds a value.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_syfl
        {
            get;set;
        }

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_item_type
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_type_no
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_type_name
        {
            get;set;
        }

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int i_operator_pk
        {
            get;set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            get;set;
        }

        /// <summary>
        /// Nullable, so null means no time was given; no attribute requires it.
        /// </summary>
        public Nullable<System.DateTime> t_create_time
        {
            get;set;
        }

        public mem_type_control_scheme()
        {
        }
    }
}
