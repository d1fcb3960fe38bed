/*
 * Two plain data records, each made of private backing fields exposed through get/set properties
 * that store and return values unchanged. DataAnnotations attributes on the properties take effect
 * only when something runs validation over an instance, for example Validator.TryValidateObject or
 * model binding; assigning a property never checks anything. The two classes do not reference each
 * other, though both carry a v_hand_no string. Each constructor sets some nullable ints to 0 so
 * that a new instance holds 0 rather than null in those fields.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Holds a bill number, a state, staff, hand and operator identifiers with their names, and
    /// three optional timestamps; it has no behaviour beyond storage.
    /// </summary>
    public class base_hand_line_up
    {
        /// <summary>
        /// Non-nullable, so it is 0 on a new instance until assigned.
        /// </summary>
        private int _pk;
        private string _v_bill_no;
        private int? _i_state;
        private int? _i_staff_pk;
        private string _v_staff_no;
        private string _v_staff_name;
        private int? _i_hand_pk;
        private string _v_hand_no;
        private string _v_hand_name;
        private DateTime? _t_create_time;
        private DateTime? _t_call_time;
        private int? _i_operator_pk;
        private string _v_operator_name;
        /// <summary>
        /// Like the other DateTime? fields, this is left null by the constructor, so readers must
        /// handle a missing time.
        /// </summary>
        private DateTime? _t_zantin_time;

        /// <summary>
        /// RequiredAttribute fails only on null or on an empty string, and a boxed int is never
        /// null, so this check passes for any value including 0; {0} in the message is filled with
        /// the property name because no display name is given.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get
            {
                return this._pk;
            }
            set
            {
                this._pk = value;
            }
        }

        /// <summary>
        /// 0x100 is 256, so a 256-character value passes and a 257-character value fails; a null
        /// string passes because StringLength does not check null.
        /// </summary>
        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_bill_no
        {
            get
            {
                return this._v_bill_no;
            }
            set
            {
                this._v_bill_no = value;
            }
        }

        /// <summary>
        /// No range is enforced, so any int or null can be stored; the constructor starts it at 0.
        /// </summary>
        public int? i_state
        {
            get
            {
                return this._i_state;
            }
            set
            {
                this._i_state = value;
            }
        }

        public int? i_staff_pk
        {
            get
            {
                return this._i_staff_pk;
            }
            set
            {
                this._i_staff_pk = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_staff_no
        {
            get
            {
                return this._v_staff_no;
            }
            set
            {
                this._v_staff_no = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_staff_name
        {
            get
            {
                return this._v_staff_name;
            }
            set
            {
                this._v_staff_name = value;
            }
        }

        public int? i_hand_pk
        {
            get
            {
                return this._i_hand_pk;
            }
            set
            {
                this._i_hand_pk = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hand_no
        {
            get
            {
                return this._v_hand_no;
            }
            set
            {
                this._v_hand_no = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_hand_name
        {
            get
            {
                return this._v_hand_name;
            }
            set
            {
                this._v_hand_name = value;
            }
        }

        public DateTime? t_create_time
        {
            get
            {
                return this._t_create_time;
            }
            set
            {
                this._t_create_time = value;
            }
        }

        public DateTime? t_call_time
        {
            get
            {
                return this._t_call_time;
            }
            set
            {
                this._t_call_time = value;
            }
        }

        public int? i_operator_pk
        {
            get
            {
                return this._i_operator_pk;
            }
            set
            {
                this._i_operator_pk = value;
            }
        }

        [StringLength(0x100, ErrorMessage="{0}长度不能超过256")]
        public string v_operator_name
        {
            get
            {
                return this._v_operator_name;
            }
            set
            {
                this._v_operator_name = value;
            }
        }

        public DateTime? t_zantin_time
        {
            get
            {
                return this._t_zantin_time;
            }
            set
            {
                this._t_zantin_time = value;
            }
        }

        /// <summary>
        /// Sets the four nullable ints to 0 instead of their default null; the strings, the three
        /// timestamps and pk keep their defaults of null and 0.
        /// </summary>
        public base_hand_line_up()
        {
            this._i_state = 0;
            this._i_staff_pk = 0;
            this._i_hand_pk = 0;
            this._i_operator_pk = 0;
        }
    }
}

namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Groups two parallel sets of values, shoe and lockers, each with a controller string, a port,
    /// a box number, a card number and an int state, plus a remark, a v_dd_no string and two
    /// timestamps.
    /// </summary>
    public class base_hand_lock_info
    {
        private int _pk;
        private string _v_hand_no;
        private string _v_shoe_ctrl;
        private int? _i_shoe_ctrl_port;
        private string _v_shoe_box_no;
        private string _v_shoe_card_no;
        private string _v_lockers_ctrl;
        /// <summary>
        /// The name carries an extra v_ compared with i_shoe_ctrl_port, so any code or mapping that
        /// refers to this property must use the exact spelling.
        /// </summary>
        private int? _i_v_lockers_ctrl_port;
        private string _v_lockers_box_no;
        private string _v_lockers_card_no;
        private string _remark;
        /// <summary>
        /// Both state fields are plain int, so unlike the nullable ints they can never be null and
        /// start at 0 without any constructor assignment.
        /// </summary>
        private int _i_shoe_state;
        private int _i_lockers_state;
        private DateTime? _t_create;
        private string _v_dd_no;
        private DateTime? _t_take_hand;

        /// <summary>
        /// As in the other class, Required on a non-nullable int never fails, so a pk of 0
        /// validates.
        /// </summary>
        [Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get
            {
                return this._pk;
            }
            set
            {
                this._pk = value;
            }
        }

        /// <summary>
        /// 0xff is 255, one less than the limit in base_hand_line_up: a 255-character value passes
        /// and a 256-character value fails, and null passes.
        /// </summary>
        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_hand_no
        {
            get
            {
                return this._v_hand_no;
            }
            set
            {
                this._v_hand_no = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_shoe_ctrl
        {
            get
            {
                return this._v_shoe_ctrl;
            }
            set
            {
                this._v_shoe_ctrl = value;
            }
        }

        public int? i_shoe_ctrl_port
        {
            get
            {
                return this._i_shoe_ctrl_port;
            }
            set
            {
                this._i_shoe_ctrl_port = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_shoe_box_no
        {
            get
            {
                return this._v_shoe_box_no;
            }
            set
            {
                this._v_shoe_box_no = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_shoe_card_no
        {
            get
            {
                return this._v_shoe_card_no;
            }
            set
            {
                this._v_shoe_card_no = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_lockers_ctrl
        {
            get
            {
                return this._v_lockers_ctrl;
            }
            set
            {
                this._v_lockers_ctrl = value;
            }
        }

        public int? i_v_lockers_ctrl_port
        {
            get
            {
                return this._i_v_lockers_ctrl_port;
            }
            set
            {
                this._i_v_lockers_ctrl_port = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_lockers_box_no
        {
            get
            {
                return this._v_lockers_box_no;
            }
            set
            {
                this._v_lockers_box_no = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_lockers_card_no
        {
            get
            {
                return this._v_lockers_card_no;
            }
            set
            {
                this._v_lockers_card_no = value;
            }
        }

        /// <summary>
        /// remark has the same 255-character limit as the identifier strings.
        /// </summary>
        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                this._remark = value;
            }
        }

        public int i_shoe_state
        {
            get
            {
                return this._i_shoe_state;
            }
            set
            {
                this._i_shoe_state = value;
            }
        }

        public int i_lockers_state
        {
            get
            {
                return this._i_lockers_state;
            }
            set
            {
                this._i_lockers_state = value;
            }
        }

        public DateTime? t_create
        {
            get
            {
                return this._t_create;
            }
            set
            {
                this._t_create = value;
            }
        }

        [StringLength(0xff, ErrorMessage="{0}长度不能超过255")]
        public string v_dd_no
        {
            get
            {
                return this._v_dd_no;
            }
            set
            {
                this._v_dd_no = value;
            }
        }

        public DateTime? t_take_hand
        {
            get
            {
                return this._t_take_hand;
            }
            set
            {
                this._t_take_hand = value;
            }
        }

        /// <summary>
        /// Only the two nullable port fields are set to 0 here; the state ints are already 0, and
        /// the strings and t_create and t_take_hand stay null.
        /// </summary>
        public base_hand_lock_info()
        {
            this._i_shoe_ctrl_port = 0;
            this._i_v_lockers_ctrl_port = 0;
        }
    }
}
