/*
 * Holds one row pairing i_staff_pk with i_server_pk, along with an operator and a creation time.
 * It has no behaviour beyond field access and declared validation attributes.
 */
using System;
namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;
    public class base_attendance_staff_server
    {
        private int _pk;

        private System.Nullable<int> _i_staff_pk;

        private System.Nullable<int> _i_server_pk;

        private System.Nullable<int> _i_operate_pk;

        private string _v_operator_name;

        private System.Nullable<System.DateTime> _t_create_time;

        /// <summary>
        /// An int cannot be null, so this Required check reports nothing even when pk is left at 0.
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

        public System.Nullable<int> i_server_pk
        {
            get
            {
                return this._i_server_pk;
            }
            set
            {
                this._i_server_pk = value;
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
        /// Length is checked only by a DataAnnotations validator. Assigning a longer string through
        /// the setter succeeds.
        /// </summary>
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
        /// The three key fields start at 0 rather than null, while v_operator_name and
        /// t_create_time start null.
        /// </summary>
        public base_attendance_staff_server()
        {

            this._i_staff_pk = new System.Nullable<int>(0);
            this._i_server_pk = new System.Nullable<int>(0);
            this._i_operate_pk = new System.Nullable<int>(0);
            
        }
    }
}
