/*
 * Holds one checkout record as a plain property bag of money amounts, operator and discount
 * references, status flags, timestamps and text fields. Data-annotation attributes let a validator
 * check string lengths and presence. The constructor sets most nullable numeric fields to zero, so
 * a new instance reports 0 rather than null for them, while strings, dates and the members
 * declared after the constructor keep their default values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class bill_checkout_info
    {
        /// <summary>
        /// StringLength limits only the maximum length, so null and empty strings pass; when
        /// validation fails, {0} in the message is replaced with the member's display name.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_member_mobile { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_member_no { get; set; }
        /// <summary>
        /// Nullable money fields can tell an unset amount from zero, but the constructor replaces
        /// null with 0 for this and most other decimals here.
        /// </summary>
        public decimal? f_receivable_money { get; set; }
        public int? i_concessions_kind { get; set; }
        public decimal? f_concessions_money { get; set; }
        public decimal? f_actual_income_money { get; set; }
        public decimal? f_service_money { get; set; }
        public decimal? f_change_money { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public DateTime? t_create_time { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark { get; set; }
        public int? i_operator_pk { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_bills_no { get; set; }
        public int? i_youhui_pk { get; set; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public int? i_delete { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_youhui_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_youhui_operator_name { get; set; }
        public int? i_status { get; set; }
        public DateTime? t_tuidan_time { get; set; }
        public decimal? f_moling_money { get; set; }
        public decimal? f_discount_money { get; set; }
        public decimal? f_free_bill_money { get; set; }
        public decimal? f_give_money { get; set; }
        public int? i_discount { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_concessions_info { get; set; }
        public decimal? f_fixed_discount { get; set; }
        public decimal? f_room_yh_money { get; set; }
        public decimal? f_yhq_discount_money { get; set; }
        public decimal? f_guest_room_yh_money { get; set; }
        public decimal? f_sprring_money { get; set; }
        public decimal? f_sprring_yh_money { get; set; }
        public decimal? f_dxc_money { get; set; }
        public decimal? f_checkout_room_money { get; set; }
        public decimal? f_checkout_fwf_money { get; set; }
        public int? i_checkout_type { get; set; }
        public int? i_operator_staff_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_staff_name { get; set; }

        /// <summary>
        /// Sets the numeric fields to 0 so that arithmetic and serialization on a fresh instance
        /// see zeros; the v_ strings, t_ dates and the nullable members declared below stay null.
        /// </summary>
        public bill_checkout_info()
        {
            this.f_receivable_money = 0;
            this.i_concessions_kind = 0;
            this.f_concessions_money = 0;
            this.f_actual_income_money = 0;
            this.f_service_money = 0;
            this.f_change_money = 0;
            this.i_operator_pk = 0;
            this.i_youhui_pk = 0;
            this.i_delete = 0;
            this.i_status = 0;
            this.f_moling_money = 0;
            this.f_discount_money = 0;
            this.f_free_bill_money = 0;
            this.f_give_money = 0;
            this.i_discount = 0;
            this.f_fixed_discount = 0;
            this.f_room_yh_money = 0;
            this.f_yhq_discount_money = 0;
            this.f_guest_room_yh_money = 0;
            this.f_sprring_money = 0;
            this.f_sprring_yh_money = 0;
            this.f_dxc_money = 0;
            this.f_checkout_room_money = 0;
            this.f_checkout_fwf_money = 0;
            this.i_checkout_type = 0;
            this.i_operator_staff_pk = 0;
        }
        /// <summary>
        /// Non-nullable decimals default to 0 without help from the constructor, so these can never
        /// be null.
        /// </summary>
        public decimal f_dixiao_money { get; set; }
        public decimal f_jiaomianling_kt_money { get; set; }
        public decimal f_ladder_money { get; set; }
        public decimal f_miandan_money { get; set; }
        public decimal f_real_income { get; set; }
        public decimal f_should_income { get; set; }
        public decimal f_youhui_money { get; set; }
        public decimal f_zengsong_money { get; set; }
        public decimal f_zhekou_money { get; set; }
        public int? i_ladder_person_type { get; set; }
        /// <summary>
        /// These strings have no StringLength attribute, so unlike the v_ fields above they get no
        /// length check.
        /// </summary>
        public string v_ladder_person_name { get; set; }
        public string v_ladder_person_pk { get; set; }
        /// <summary>
        /// Despite the v_ prefix these are nullable decimals, not strings, and they start as null.
        /// </summary>
        public decimal? v_rh_money { get; set; }
        public decimal? v_other_money { get; set; }
        public decimal? v_c_rh_money { get; set; }
        public string payment_info { get; set; }
        public decimal? money_amount_deduction { get; set; }
    }
}
