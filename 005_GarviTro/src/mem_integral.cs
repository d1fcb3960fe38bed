/*
 * Holds one record as a plain property bag checked by DataAnnotations validation. Each string
 * property is capped at 256 characters, pk carries a Required attribute, and the constructor
 * starts every nullable numeric property at zero. The class enforces none of these rules itself;
 * they apply only when a validator or framework reads the attributes.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class mem_integral
    {
        /// <summary>
        /// 0x100 is 256; a longer string fails validation with this message, {0} replaced by the
        /// property's display name, while a null string passes StringLength.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hy_no { get; set; }

        public int? i_kind { get; set; }

        public decimal? f_value { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_mark { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_dd_no { get; set; }

        public int? i_operator_pk { get; set; }

        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        public int? i_delete { get; set; }

        public DateTime? t_create_time { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hy_name { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_card_no { get; set; }

        public decimal? f_xf_money { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hy_lx_no { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hy_lx_name { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_lp_name { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_lp_no { get; set; }

        public decimal? f_exchange_money { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_djj_no { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_djj_name { get; set; }

        public int? i_djj_amount { get; set; }

        /// <summary>
        /// Each nullable int and decimal starts at 0, so a new instance reports zeros instead of
        /// null until a caller overwrites them; strings and t_create_time stay null.
        /// </summary>
        public mem_integral()
        {
            this.i_kind = 0;
            decimal num = 0M;
            this.f_value = num;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            num = 0M;
            this.f_xf_money = num;
            num = 0M;
            this.f_exchange_money = num;
            this.i_djj_amount = 0;
        }
    }
}
