/*
 * Holds one line item of a bill as a plain property bag, with DataAnnotations attributes that a
 * validator can check before the item is stored or shown. The constructor puts zero into the
 * nullable numeric properties. The strings and date-times keep their default of null, and pk keeps
 * 0. No property has logic, so any rule on how amounts, prices, statuses and operators relate must
 * be applied by the code that fills this object.
 */
namespace GarviTro
{
	using System;
    using System.ComponentModel.DataAnnotations;

    public class bill_recheckout_items
    {
        /// <summary>
        /// Each nullable int and decimal set here starts at 0 rather than null, so a fresh instance
        /// reads as zero quantity, zero money and status 0 until assigned, and HasValue on them is
        /// true. The three date-times and every string are not touched, so they stay null.
        /// </summary>
        public bill_recheckout_items()
        {
            this.i_goods_pk = 0;
            this.i_status = 0;
            this.f_amount = 0;
            this.f_price = 0;
            this.i_discount = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.f_total_money = 0;
            this.i_type_pk = 0;
            this.f_modify_price = 0;
            this.i_goods_type = 0;
            this.f_member_price = 0;
            this.i_return_operator_pk = 0;
            this.i_order_operator_pk = 0;
            this.f_integral = 0;
            this.f_purchase_price = 0;
            this.f_gross_profit = 0;
            this.i_return_status = 0;
            this.i_return_item_status = 0;
        }

        /// <summary>
        /// StringLength only rejects values longer than 256 characters, so a null string passes.
        /// The {0} in the message is filled with the member's display name, which is the property
        /// name here because no Display attribute is given.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_bill_no
        {
            get;
            set;
        }

        public System.Nullable<int> i_goods_pk
        {
            get;
            set;
        }
        public System.Nullable<int> i_status
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_amount
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_price
        {
            get;
            set;
        }
        public System.Nullable<int> i_discount
        {
            get;
            set;
        }
        /// <summary>
        /// Not set by the constructor, so this stays null until a caller assigns it.
        /// </summary>
        public System.Nullable<DateTime> t_create_time
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark
        {
            get;
            set;
        }

        public System.Nullable<int> i_operator_pk
        {
            get;
            set;
        }

        /// <summary>
        /// As a non-nullable int, pk is 0 on a new instance until a caller sets it.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get;
            set;
        }

        public System.Nullable<int> i_delete
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_specs
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_name
        {
            get;
            set;
        }
        /// <summary>
        /// Stored exactly as assigned; nothing in this class derives it from f_amount, f_price or
        /// any discount field.
        /// </summary>
        public System.Nullable<decimal> f_total_money
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_unit_name
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_name
        {
            get;
            set;
        }

        public System.Nullable<int> i_type_pk
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_modify_price
        {
            get;
            set;
        }

        public System.Nullable<int> i_goods_type
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_no
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_member_price
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_assistant_code
        {
            get;
            set;
        }

        public System.Nullable<int> i_return_operator_pk
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_return_operator_name
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_no
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_name
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_pinyin_code
        {
            get;
            set;
        }

        public System.Nullable<int> i_order_operator_pk
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string i_order_operator_name
        {
            get;
            set;
        }
        /// <summary>
        /// Both operator times start as null, unlike the operator pk fields, which the constructor
        /// sets to 0.
        /// </summary>
        public System.Nullable<DateTime> t_order_operator_time
        {
            get;
            set;
        }
        public System.Nullable<DateTime> t_return_operator_time
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_integral
        {
            get;
            set;
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_guid
        {
            get;
            set;
        }

        /// <summary>
        /// The limit here is 255, one less than the 256 on the other strings. A 256-character value
        /// therefore passes v_guid but fails this property and v_commission_staff_name.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_commission_staff_pk
        {
            get;
            set;
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_commission_staff_name
        {
            get;
            set;
        }
        /// <summary>
        /// Like f_gross_profit below, this starts at 0 and is kept as given, with no calculation
        /// between the two in this class.
        /// </summary>
        public System.Nullable<decimal> f_purchase_price
        {
            get;
            set;
        }
        public System.Nullable<decimal> f_gross_profit
        {
            get;
            set;
        }
        /// <summary>
        /// Starts at 0 from the constructor, and any int is accepted because no range attribute
        /// limits it; the same holds for i_return_item_status.
        /// </summary>
        public System.Nullable<int> i_return_status
        {
            get;
            set;
        }
        public System.Nullable<int> i_return_item_status
        {
            get;
            set;
        }
    }
}
