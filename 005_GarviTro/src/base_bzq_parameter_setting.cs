/*
 * Stores one key/value setting row with a MAC string, a version number and a creation time, each
 * property a direct read and write of its own field. Length limits of 255 apply to the three
 * strings when validated, and the constructor starts i_version at 0.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_bzq_parameter_setting
    {
        private int _pk;
        private string _key;
        private string _value;
        private Nullable<System.DateTime> _createTime;
        private string _mac;
        private Nullable<int> _version;
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._pk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._pk = value; }
        }
    
        /// <summary>
        /// No Required attribute and no uniqueness rule here, so a null key passes validation and
        /// nothing in the class stops two objects from holding the same key.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._key; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._key = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._value = value; }
        }
    
        public Nullable<System.DateTime> t_create_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._createTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._createTime = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._mac; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._mac = value; }
        }
    
        public Nullable<int> i_version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._version; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._version = value; }
        }

        /// <summary>
        /// Only i_version gets a value; v_key, v_value, v_mac and t_create_time start null, and pk
        /// stays 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_bzq_parameter_setting()
        {
            this.i_version = 0;
        }
    }
}
