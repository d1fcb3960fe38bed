/*
 * Plain data holder whose values are checked only by DataAnnotations validation: the four strings
 * are capped at 256 characters, and t_time and pk are marked required, with the error messages in
 * Chinese. The constructor sets both nullable ints to 0, so a new object never starts with null in
 * them.
 */
using System;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    public class mem_type_alteration
    {
        /// <summary>
        /// A null string passes StringLength; only text longer than 256 characters fails.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no
        {
            get;set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_orignal_type_no
        {
            get;set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dest_type_no
        {
            get;set;
        }

        [Required(ErrorMessage = "您需要填写{0}！")]
        public System.DateTime t_time
        {
            get;set;
        }

        public Nullable<int> i_operator_pk
        {
            get;set;
        }

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get;set;
        }

        public Nullable<int> i_delete
        {
            get;set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get;set;
        }

        public mem_type_alteration()
        {
            this.i_operator_pk = 0;
            this.i_delete = 0;
        }
    }
}
