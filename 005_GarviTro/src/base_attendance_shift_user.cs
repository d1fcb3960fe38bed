/*
 * Holds one row pairing a staff entry, by i_staff_pk and v_staff_name, with an attendance entry,
 * by i_attendance_pk and v_attendance_name, along with an operator and a creation time. Each name
 * is stored beside its key, and nothing here keeps the two consistent when one changes.
 */
using System;
namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;
    public class base_attendance_shift_user
    {
        private int _pk;

        private System.Nullable<int> _i_staff_pk;

        private string _v_staff_name;

        private System.Nullable<int> _i_attendance_pk;

        private string _v_attendance_name;

        private System.Nullable<int> _i_operate_pk;

        private string _v_operator_name;

        private System.Nullable<System.DateTime> _t_create_time;

        /// <summary>
        /// Because pk is an int, the Required check is satisfied by any value, including the
        /// default 0.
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

        public System.Nullable<int> i_staff_pk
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

        /// <summary>
        /// Null or empty names pass. Only strings longer than 255 characters produce the error
        /// message with {0} filled in by the display name.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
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

        public System.Nullable<int> i_attendance_pk
        {
            get
            {
                return this._i_attendance_pk;
            }
            set
            {
                this._i_attendance_pk = value;
            }
        }

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_attendance_name
        {
            get
            {
                return this._v_attendance_name;
            }
            set
            {
                this._v_attendance_name = value;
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

        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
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
        /// <summary>
        /// Only the three key fields are set to 0. The names and t_create_time stay null until
        /// assigned.
        /// </summary>
        public base_attendance_shift_user()
        {

            this._i_staff_pk = new System.Nullable<int>(0);
            this._i_attendance_pk = new System.Nullable<int>(0);
            this._i_operate_pk = new System.Nullable<int>(0);
            
        }
    }
}
