/*
 * Holds one shift record as private fields behind plain get/set properties, with no logic beyond
 * storing and returning values. Validation is only declared: the DataAnnotations attributes on pk,
 * v_operate_name and v_name take effect when a validator such as Validator.TryValidateObject is
 * run against an instance, not when a property is set. The constructor sets every nullable int
 * field to 0, so on a new instance only the DateTime and string members start out null.
 */
using System;

namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;
    
    /// <summary>
    /// Each setter stores its value unchanged. A value that breaks an attribute, such as a
    /// 300-character v_name, is accepted here and is only reported once validation runs.
    /// </summary>
    public class base_attendance_shift
    {

        /// <summary>
        /// A plain int that the constructor does not touch, so it starts at 0.
        /// </summary>
        private int _pk;

        private System.Nullable<System.DateTime> _t_create_time;

        private System.Nullable<int> _i_operate_pk;

        private string _v_operate_name;

        private string _v_name;

        /// <summary>
        /// Start and after-work times are independent nullable DateTimes. Nothing in this class
        /// requires one to be set when the other is, or to come before the other.
        /// </summary>
        private System.Nullable<System.DateTime> _t_start_work_time;

        private System.Nullable<System.DateTime> _t_after_work_time;

        private System.Nullable<int> _i_cross_day;

        private System.Nullable<int> _i_term_validity;

        private System.Nullable<int> _i_automatic_afterwork;

        private System.Nullable<int> _i_attendance_acreditcard;

        private System.Nullable<int> _i_attendance_advance;

        private System.Nullable<int> _i_change_shifts_type;

        private System.Nullable<int> _i_change_shifts_day;

        private System.Nullable<int> _i_change_shifts_pk;
        
        /// <summary>
        /// pk is a non-nullable int, so the Required check always finds a value, even when pk is
        /// still 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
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

        public System.Nullable<System.DateTime> t_create_time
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

        public System.Nullable<int> i_operate_pk
        {
            get
            {
                return this._i_operate_pk;
            }
            set
            {
                this._i_operate_pk = value;
            }
        }

        /// <summary>
        /// StringLength treats null as valid. A 256-character string fails, and {0} in the message
        /// is replaced by the property's display name, here v_operate_name unless a Display
        /// attribute is added.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operate_name
        {
            get
            {
                return this._v_operate_name;
            }
            set
            {
                this._v_operate_name = value;
            }
        }
        
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name
        {
            get
            {
                return this._v_name;
            }
            set
            {
                this._v_name = value;
            }
        }

        public System.Nullable<System.DateTime> t_start_work_time
        {
            get
            {
                return this._t_start_work_time;
            }
            set
            {
                this._t_start_work_time = value;
            }
        }

        public System.Nullable<System.DateTime> t_after_work_time
        {
            get
            {
                return this._t_after_work_time;
            }
            set
            {
                this._t_after_work_time = value;
            }
        }

        public System.Nullable<int> i_cross_day
        {
            get
            {
                return this._i_cross_day;
            }
            set
            {
                this._i_cross_day = value;
            }
        }

        public System.Nullable<int> i_term_validity
        {
            get
            {
                return this._i_term_validity;
            }
            set
            {
                this._i_term_validity = value;
            }
        }

        public System.Nullable<int> i_automatic_afterwork
        {
            get
            {
                return this._i_automatic_afterwork;
            }
            set
            {
                this._i_automatic_afterwork = value;
            }
        }

        public System.Nullable<int> i_attendance_acreditcard
        {
            get
            {
                return this._i_attendance_acreditcard;
            }
            set
            {
                this._i_attendance_acreditcard = value;
            }
        }

        public System.Nullable<int> i_attendance_advance
        {
            get
            {
                return this._i_attendance_advance;
            }
            set
            {
                this._i_attendance_advance = value;
            }
        }

        public System.Nullable<int> i_change_shifts_type
        {
            get
            {
                return this._i_change_shifts_type;
            }
            set
            {
                this._i_change_shifts_type = value;
            }
        }

        public System.Nullable<int> i_change_shifts_day
        {
            get
            {
                return this._i_change_shifts_day;
            }
            set
            {
                this._i_change_shifts_day = value;
            }
        }

        public System.Nullable<int> i_change_shifts_pk
        {
            get
            {
                return this._i_change_shifts_pk;
            }
            set
            {
                this._i_change_shifts_pk = value;
            }
        }
        /// <summary>
        /// Leaves pk, the DateTimes and the strings at their defaults and gives each of the nine
        /// nullable int fields an explicit 0.
        /// </summary>
        public base_attendance_shift()
        {

            // Wrapping 0 in Nullable gives HasValue true, so these read as 0 rather than null
            // until a caller assigns null.
            this._i_operate_pk = new System.Nullable<int>(0);
            this._i_cross_day = new System.Nullable<int>(0);
            this._i_term_validity = new System.Nullable<int>(0);
            this._i_automatic_afterwork = new System.Nullable<int>(0);
            this._i_attendance_acreditcard = new System.Nullable<int>(0);
            this._i_attendance_advance = new System.Nullable<int>(0);
            this._i_change_shifts_type = new System.Nullable<int>(0);
            this._i_change_shifts_day = new System.Nullable<int>(0);
            this._i_change_shifts_pk = new System.Nullable<int>(0);
            
        }
    }
}
