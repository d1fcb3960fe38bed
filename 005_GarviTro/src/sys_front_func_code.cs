/*
 * Holds one record shaped like sys_back_func_code: code, name and parent-code strings of up to 256
 * characters, plus a nullable integer.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class sys_front_func_code
    {
        #region Primitive Properties
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_parent_no { get; set; }
    
        public Nullable<int> i_delete { get; set; }

        /// <summary>
        /// A new instance reads 0 for i_delete instead of null.
        /// </summary>
        public sys_front_func_code()
        {
            this.i_delete = 0;
        }

        #endregion
    }
}
