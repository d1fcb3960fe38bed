/*
 * Holds one record of six strings and two nullable values, each string limited to 256 characters
 * by a StringLength attribute that is checked only when a validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class sys_comp_info
    {
        #region Primitive Properties

        /// <summary>
        /// A non-nullable int always has a value, so Required never finds it missing; an unset pk
        /// reads 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company_no { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company_principal { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company_tel { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company_email { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_company_address { get; set; }
    
        public Nullable<int> i_delete { get; set; }
    
        /// <summary>
        /// Stays null after construction, since only i_delete gets a starting value.
        /// </summary>
        public Nullable<System.DateTime> t_create_time { get; set; }

        public sys_comp_info()
        {
            this.i_delete = 0;
        }

        #endregion
    }
}
