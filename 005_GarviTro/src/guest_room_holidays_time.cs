/*
 * Stores one start-to-end time span with the operator who entered it; the constructor sets only
 * the operator id to 0, so both times stay null until assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class guest_room_holidays_time
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public System.Nullable<System.DateTime> t_start_time { get; set; }
        public System.Nullable<System.DateTime> t_end_time { get; set; }
        public System.Nullable<int> i_operater_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater { get; set; }

        public guest_room_holidays_time()
        {
            this.i_operater_pk = 0;
        }
    }
}
