/*
 * Holds one record of a type number, two strings, two optional times and a nullable integer,
 * validated by DataAnnotations attributes when a validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace GarviTro
{
    public class sys_data_backup
    {
        #region Primitive Properties
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
    
        public Nullable<int> i_backup_type { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_backup_addr { get; set; }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_server_ip { get; set; }
    
        public Nullable<System.DateTime> t_auto_backup { get; set; }
    
        public Nullable<int> i_delete { get; set; }
    
        public Nullable<System.DateTime> t_create_time { get; set; }

        /// <summary>
        /// Starts i_backup_type and i_delete at 0; both DateTime? fields stay null until assigned.
        /// </summary>
        public sys_data_backup()
        {
            this.i_backup_type = 0;
            this.i_delete = 0;
        }

        #endregion
    }
}
