/*
 * Holds one inventory check record as settable properties, checked by DataAnnotations validation
 * attributes: a count with its maker, auditor, state, delete flag, warehouse and operator. The
 * constructor sets every numeric field to 0, leaving the strings and the make and audit times null
 * until a caller fills them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class inv_inventory_check
    {
        public inv_inventory_check()
        {
            this.i_invertory_count = 0;
            this.i_auditor = 0;
            this.i_marker = 0;
            this.i_state = 0;
            this.i_delete = 0;
            this.i_warehouse = 0;
            this.i_operator_pk = 0;
        }

        #region Properties
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_guid { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }
        public Nullable<int> i_invertory_count { get; set; }
        public Nullable<System.DateTime> t_make { get; set; }
        public Nullable<System.DateTime> t_audit { get; set; }
        /// <summary>
        /// i_auditor and v_auditor hold the auditor as a number and as a name side by side; nothing
        /// in this class keeps the two in step.
        /// </summary>
        public Nullable<int> i_auditor { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_auditor { get; set; }
        public Nullable<int> i_marker { get; set; }
        public Nullable<int> i_state { get; set; }
        public Nullable<int> i_delete { get; set; }
        public Nullable<int> i_warehouse { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_warehouse { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark { get; set; }
        public Nullable<int> i_operator_pk { get; set; }

        #endregion
    }
}
