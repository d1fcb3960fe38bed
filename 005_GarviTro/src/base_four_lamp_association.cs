/*
 * Holds one record of device details as properties, checked only through DataAnnotations
 * attributes. The constructor sets all seven nullable integers to zero, so a fresh instance
 * reports zero rather than null for them. t_create_time and the six strings stay null until
 * assigned.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_four_lamp_association
    {
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk { get; set; }

        public DateTime? t_create_time { get; set; }

        public int? i_operater_pk { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_operator_name { get; set; }

        public int? i_device_type { get; set; }

        public int? i_device_status { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_id { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_device_name { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_czzl_no { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_czzl_name { get; set; }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_vendor_no { get; set; }

        public int? i_line_number { get; set; }

        public int? i_type { get; set; }

        public int? i_ver { get; set; }

        public int? i_hard_ware_room_id { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_four_lamp_association()
        {
            // Starting at zero lets readers use these values without a null check, but it also
            // means an unset value cannot be told apart from a real 0.
            this.i_operater_pk = 0;
            this.i_device_type = 0;
            this.i_device_status = 0;
            this.i_line_number = 0;
            this.i_type = 0;
            this.i_ver = 0;
            this.i_hard_ware_room_id = 0;
        }
    }
}
