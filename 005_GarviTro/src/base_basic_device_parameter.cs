/*
 * Holds one parameter row as a v_key and v_value string pair tied to a v_mac string, with a
 * creation time and an i_version counter. Its properties only store values, and length limits
 * apply only when a validator runs.
 */
using System;
namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;
    public class base_basic_device_parameter
    {
        private int _pk;

        private string _v_key;

        private string _v_value;

        private System.Nullable<System.DateTime> _t_create_time;

        private string _v_mac;

        private System.Nullable<int> _i_version;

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

        /// <summary>
        /// The limit here is 256, one more than the 255 used by the other records. A 256-character
        /// key passes, and a 257-character key fails.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_key
        {
            get
            {
                return this._v_key;
            }
            set
            {
                this._v_key = value;
            }
        }

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_value
        {
            get
            {
                return this._v_value;
            }
            set
            {
                this._v_value = value;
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

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mac
        {
            get
            {
                return this._v_mac;
            }
            set
            {
                this._v_mac = value;
            }
        }

        public System.Nullable<int> i_version
        {
            get
            {
                return this._i_version;
            }
            set
            {
                this._i_version = value;
            }
        }
        /// <summary>
        /// Only i_version is set, to 0. pk is 0 by default, and the strings and t_create_time stay
        /// null.
        /// </summary>
        public base_basic_device_parameter()
        {

            this._i_version = new System.Nullable<int>(0);
            
        }
    }
}
