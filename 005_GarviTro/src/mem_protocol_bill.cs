/*
 * Holds one record as settable properties checked by data annotation attributes, and the
 * constructor sets each nullable int and decimal to zero so a new instance starts with 0 for them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    public class mem_protocol_bill
    {
        public mem_protocol_bill()
        {
            // Only the numeric fields get defaults here; t_create and all the string fields stay
            // null until assigned.
            this.f_pk = 0;
            this.i_dd_pk = 0;
            this.i_gztype = 0;
            this.i_status = 0;
            // The 0.00M literal keeps a scale of two, so ToString gives 0.00 rather than 0.
            this.f_dd_money = 0.00M;
            this.f_xy_money = 0.00M;
            this.i_operate_pk = 0;
            this.i_delete = 0;
        }
        /// <summary>
        /// A plain int is never null, so Required accepts any value here, including 0.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }
        public Nullable<int> f_pk { get; set; }
        public Nullable<int> i_dd_pk { get; set; }
        public Nullable<int> i_gztype { get; set; }
        public Nullable<int> i_status { get; set; }
        public Nullable<decimal> f_dd_money { get; set; }
        public Nullable<decimal> f_xy_money { get; set; }
        public Nullable<System.DateTime> t_create { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_gzuname { get; set; }
        public Nullable<int> i_operate_pk { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_operate { get; set; }
        public Nullable<int> i_delete { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_ddno { get; set; }
        [StringLength(256,ErrorMessage="{0}长度不能超过256")]
        public string v_remark { get; set; }
    }
}
