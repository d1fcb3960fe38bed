/*
 * Holds one record as settable properties, with DataAnnotations attributes that a validator can
 * check. The constructor starts every nullable number at zero, so only the two strings and
 * t_create_time begin as null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_equipment_rentout
    {
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        /// <summary>
        /// 0x100 caps the length at 256 characters. A null value passes this check, and {0} in the
        /// message is filled with the member's display name.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_equipment_name { get; set; }

        public int? i_type { get; set; }

        public int? i_minute_time { get; set; }

        public decimal? f_minute_price { get; set; }

        public decimal? f_every_price { get; set; }

        public int? i_operator_pk { get; set; }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_operator_name { get; set; }

        public DateTime? t_create_time { get; set; }

        public int? i_discount { get; set; }

        public int? i_mem_consumption { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_equipment_rentout()
        {
            this.i_type = 0;
            this.i_minute_time = 0;
            // The same zero local is reassigned before each wrap, so both decimal prices start at
            // 0 rather than null.
            decimal num = 0M;
            this.f_minute_price = new decimal?(num);
            num = 0M;
            this.f_every_price = new decimal?(num);
            this.i_operator_pk = 0;
            this.i_discount = 0;
            this.i_mem_consumption = 0;
        }
    }
}
