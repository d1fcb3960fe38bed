/*
 * Holds one record in the same pattern, with validated settable properties and a constructor that
 * sets each nullable int and decimal, including the three decimal amounts, to zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    public class mem_protocol_bill_settle
    {
        public mem_protocol_bill_settle()
        {
            // t_create and every string field are not set here, so they start as null.
            this.i_paytype = 0;
            this.i_operate_pk = 0;
            this.f_lastmoney = 0.00M;
            this.f_settlemoney = 0.00M;
            this.i_delete = 0;
            this.i_f_pk = 0;
            this.i_settletype = 0;
            this.f_qkmoney = 0.00M;
        }
        /// <summary>
        /// When validated, {0} in each ErrorMessage is replaced by the member's display name, or by
        /// its property name if none is given.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }
        public Nullable<int> i_paytype { get; set; }
        /// <summary>
        /// StringLength caps the value at 256 characters and treats null as valid, so these strings
        /// may be left unset.
        /// </summary>
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_paytype { get; set; }
        public Nullable<int> i_operate_pk { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_operate { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_settleno { get; set; }
        public Nullable<decimal> f_lastmoney { get; set; }
        public Nullable<decimal> f_settlemoney { get; set; }
        public Nullable<System.DateTime> t_create { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_remark { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_settle_uname { get; set; }
        public Nullable<int> i_f_pk { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_fname { get; set; }
        public Nullable<int> i_settletype { get; set; }
        public Nullable<decimal> f_qkmoney { get; set; }
    }
}
