/*
 * A plain data record holding nullable integer and decimal settings plus a few length-limited
 * strings, with validation rules declared as DataAnnotations attributes that a validator reads.
 * The constructor sets every nullable number to 0, so a new instance starts at zero rather than
 * null. Most numbers come in sets of one int type with two decimals, money and rato, and each set
 * appears again under an hk_ prefix. There are no methods; other code reads and writes the
 * properties directly, and the setters do no checking themselves.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    public class emp_goods_push_money
    {
        /// <summary>
        /// Every Nullable&lt;int&gt; and Nullable&lt;decimal&gt; property is given 0 here, so code
        /// reading a fresh object sees 0, not null. pk keeps the int default of 0, and the four
        /// string properties stay null.
        /// </summary>
        public emp_goods_push_money()
        {
            i_model_type = 0;
            i_model_pk = 0;
            i_item_type = 0;
            i_item_pk = 0;
            i_cbqtc_type = 0;
            f_cbqtc_money = 0;
            f_cbqtc_rato = 0;
            i_zdktc_type = 0;
            f_zdktc_money = 0;
            f_zdktc_rato = 0;
            i_fzdktc_type = 0;
            f_fzdktc_money = 0;
            f_fzdktc_rato = 0;
            i_jbtc_type = 0;
            f_jbtc_money = 0;
            f_jbtc_rato = 0;
            i_hk_cbqtc_type = 0;
            f_hk_cbqtc_money = 0;
            f_hk_cbqtc_rato = 0;
            i_hk_zdktc_type = 0;
            // Within the hk_zdktc and hk_fzdktc sets, rato is assigned before money, following the
            // declaration order. Each assignment is independent, so the order has no effect.
            f_hk_zdktc_rato = 0;
            f_hk_zdktc_money = 0;
            i_hk_fzdktc_type = 0;
            f_hk_fzdktc_rato = 0;
            f_hk_fzdktc_money = 0;
            i_hk_jbtc_type = 0;
            f_hk_jbtc_money = 0;
            f_hk_jbtc_rato = 0;
            i_enabled = 0;
            i_call_type = 0;
            f_call_money = 0;
            f_call_rato = 0;
            i_select_type = 0;
            f_select_money = 0;
            f_select_rato = 0;
            i_hk_call_type = 0;
            f_hk_call_money = 0;
            f_hk_call_rato = 0;
            i_hk_select_type = 0;
            f_hk_select_money = 0;
            f_hk_select_rato = 0;
            i_addbell_type = 0;
            f_addbell_money = 0;
            f_addbell_rato = 0;
            i_hk_addbell_type = 0;
            f_hk_addbell_money = 0;
            f_hk_addbell_rato = 0;
            i_version = 0;
            i_web_id = 0;
        }
    
        /// <summary>
        /// When validation fails, the {0} in the message is replaced with the member's display
        /// name.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        public Nullable<int> i_model_type { get; set; }
        public Nullable<int> i_model_pk { get; set; }
        /// <summary>
        /// StringLength caps the value at 255 characters and treats null as valid. The same rule is
        /// applied to v_item_no, v_item_name and v_item_short_code below.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_model_name { get; set; }
        public Nullable<int> i_item_type { get; set; }
        public Nullable<int> i_item_pk { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_no { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_name { get; set; }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_item_short_code { get; set; }
        /// <summary>
        /// From here, each set is one i_*_type int followed by the f_*_money and f_*_rato decimals
        /// with the same suffix. These four sets use cbqtc, zdktc, fzdktc and jbtc.
        /// </summary>
        public Nullable<int> i_cbqtc_type { get; set; }
        public Nullable<decimal> f_cbqtc_money { get; set; }
        public Nullable<decimal> f_cbqtc_rato { get; set; }
        public Nullable<int> i_zdktc_type { get; set; }
        public Nullable<decimal> f_zdktc_money { get; set; }
        public Nullable<decimal> f_zdktc_rato { get; set; }
        public Nullable<int> i_fzdktc_type { get; set; }
        public Nullable<decimal> f_fzdktc_money { get; set; }
        public Nullable<decimal> f_fzdktc_rato { get; set; }
        public Nullable<int> i_jbtc_type { get; set; }
        public Nullable<decimal> f_jbtc_money { get; set; }
        public Nullable<decimal> f_jbtc_rato { get; set; }
        /// <summary>
        /// The hk_ sets repeat the cbqtc, zdktc, fzdktc and jbtc shape. Their money and rato values
        /// are decimals, so amounts and ratios keep exact base-10 digits.
        /// </summary>
        public Nullable<int> i_hk_cbqtc_type { get; set; }
        public Nullable<decimal> f_hk_cbqtc_money { get; set; }
        public Nullable<decimal> f_hk_cbqtc_rato { get; set; }
        public Nullable<int> i_hk_zdktc_type { get; set; }
        public Nullable<decimal> f_hk_zdktc_rato { get; set; }
        public Nullable<decimal> f_hk_zdktc_money { get; set; }
        public Nullable<int> i_hk_fzdktc_type { get; set; }
        public Nullable<decimal> f_hk_fzdktc_rato { get; set; }
        public Nullable<decimal> f_hk_fzdktc_money { get; set; }
        public Nullable<int> i_hk_jbtc_type { get; set; }
        public Nullable<decimal> f_hk_jbtc_money { get; set; }
        public Nullable<decimal> f_hk_jbtc_rato { get; set; }
        /// <summary>
        /// i_enabled is an int rather than a bool and starts at 0 from the constructor.
        /// </summary>
        public Nullable<int> i_enabled { get; set; }
        /// <summary>
        /// The call, select and addbell sets follow the same type/money/rato shape. Each has an hk_
        /// counterpart further down.
        /// </summary>
        public Nullable<int> i_call_type { get; set; }
        public Nullable<decimal> f_call_money { get; set; }
        public Nullable<decimal> f_call_rato { get; set; }
        public Nullable<int> i_select_type { get; set; }
        public Nullable<decimal> f_select_money { get; set; }
        public Nullable<decimal> f_select_rato { get; set; }
        public Nullable<int> i_hk_call_type { get; set; }
        public Nullable<decimal> f_hk_call_money { get; set; }
        public Nullable<decimal> f_hk_call_rato { get; set; }
        public Nullable<int> i_hk_select_type { get; set; }
        public Nullable<decimal> f_hk_select_money { get; set; }
        public Nullable<decimal> f_hk_select_rato { get; set; }
        public Nullable<int> i_addbell_type { get; set; }
        public Nullable<decimal> f_addbell_money { get; set; }
        public Nullable<decimal> f_addbell_rato { get; set; }
        public Nullable<int> i_hk_addbell_type { get; set; }
        public Nullable<decimal> f_hk_addbell_money { get; set; }
        public Nullable<decimal> f_hk_addbell_rato { get; set; }
        /// <summary>
        /// Both i_version and i_web_id start at 0 like the other nullable numbers.
        /// </summary>
        public Nullable<int> i_version { get; set; }
        public Nullable<int> i_web_id { get; set; }
    }
}
