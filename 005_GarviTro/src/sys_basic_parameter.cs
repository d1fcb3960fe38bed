/*
 * Holds one key/value record with a creation time, a string named v_mac and a nullable version
 * number that the constructor starts at 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class sys_basic_parameter
    {
        #region Primitive Properties

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_key { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_value { get; set; }
    
        public Nullable<System.DateTime> t_create_time { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mac { get; set; }
    
        /// <summary>
        /// Although nullable, this reads 0 on a newly built instance and becomes null only if a
        /// caller sets it so.
        /// </summary>
        public Nullable<int> i_version { get; set; }

        public sys_basic_parameter()
        {
            this.i_version = 0;
        }

        #endregion
    }
}
