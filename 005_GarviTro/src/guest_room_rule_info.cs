using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 客房计价规则 (guest room pricing rule): room prices for weekdays, weekends and holidays, member prices, and the billing and overtime minutes.
    /// </summary>
    public class guest_room_rule_info
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_brief_code { get; set; }
        public decimal? f_breakfast_amount { get; set; } = 0m;
        public decimal? f_reserve_amount { get; set; } = 0m;
        public decimal? f_bed_amount { get; set; } = 0m;
        public int? i_hour_room_flag { get; set; } = 0;
        public decimal? f_normal_room_price { get; set; } = 0m;
        public decimal? f_normal_hour_room_price { get; set; } = 0m;
        public decimal? f_normal_bed_room_price { get; set; } = 0m;
        public decimal? f_normal_wee_hours_room_price { get; set; } = 0m;
        public decimal? f_weekend_room_price { get; set; } = 0m;
        public decimal? f_weekend_hour_room_price { get; set; } = 0m;
        public decimal? f_weekend_bed_room_price { get; set; } = 0m;
        public decimal? f_weekend_wee_hours_room_price { get; set; } = 0m;
        public decimal? f_holidays_room_price { get; set; } = 0m;
        public decimal? f_holidays_hour_room_price { get; set; } = 0m;
        public decimal? f_holidays_bed_room_price { get; set; } = 0m;
        public decimal? f_holidays_wee_hours_room_price { get; set; } = 0m;
        public decimal? f_normal_room_member_price1 { get; set; } = 0m;
        public decimal? f_normal_room_member_price2 { get; set; } = 0m;
        public decimal? f_normal_room_member_price3 { get; set; } = 0m;
        public decimal? f_weekend_room_member_price1 { get; set; } = 0m;
        public decimal? f_weekend_room_member_price2 { get; set; } = 0m;
        public decimal? f_weekend_room_member_price3 { get; set; } = 0m;
        public decimal? f_holidays_room_member_price1 { get; set; } = 0m;
        public decimal? f_holidays_room_member_price2 { get; set; } = 0m;
        public decimal? f_holidays_room_member_price3 { get; set; } = 0m;
        public int? i_billing_time { get; set; } = 0;
        public int? i_free_billing_time { get; set; } = 0;
        public int? i_longest_time { get; set; } = 0;
        public int? i_exceed_minute_time { get; set; } = 0;
        public decimal? f_exceed_minute_price { get; set; } = 0m;
        public int? i_exceed_minute_free_time { get; set; } = 0;
        public int? i_exceed_minute_start_time { get; set; } = 0;
        public int? i_exceed_minute_end_time { get; set; } = 0;
        public int? i_exceed_minute_starts_time { get; set; } = 0;
        public int? i_exceed_minute_ends_time { get; set; } = 0;
    }
}
