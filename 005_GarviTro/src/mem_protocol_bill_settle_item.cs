/*
 * Holds one record with validated settable properties, and the constructor sets each of its
 * nullable int fields to zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    public class mem_protocol_bill_settle_item
    {
        public mem_protocol_bill_settle_item()
        {
            // These start at 0, not null, while t_create, v_settleno and v_ddno stay null until
            // assigned.
            this.i_settlepk = 0;
            this.i_xyddpk = 0;
            this.i_ddpk = 0;
            this.i_delete = 0;
            this.i_operate_pk = 0;
        }
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }
        public Nullable<int> i_settlepk { get; set; }
        /// <summary>
        /// Null passes the 256-character check, so v_settleno and v_ddno may be left unset.
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_settleno { get; set; }
        public Nullable<int> i_xyddpk { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_ddno { get; set; }
        public Nullable<int> i_ddpk { get; set; }
        public Nullable<System.DateTime> t_create { get; set; }
        public Nullable<int> i_delete { get; set; }
        public Nullable<int> i_operate_pk { get; set; }
    }
}
