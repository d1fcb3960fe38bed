/*
 * Holds one bzq info row as plain properties over private fields: an identifier, IP address and
 * port, status, room key and name, operator key and name, a content string, remark, a creation
 * time, a t_call time and an alert flag. Validation attributes declare which strings are required
 * and how long each may be, and the constructor turns the nullable integers into 0 so a new object
 * starts with zeros, leaving strings and times null.
 */
namespace GarviTro
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    
    public class base_bzq_info
    {
        private int _pk;
        private Nullable<int> _operatorPk;
        private Nullable<System.DateTime> _createTime;
        private string _id;
        private string _ipAddress;
        private Nullable<int> _status;
        private Nullable<int> _roomPk;
        private string _roomName;
        private string _operator;
        private Nullable<int> _port;
        private string _fastServerContent;
        private string _remark;
        private Nullable<System.DateTime> _call;
        private Nullable<int> _allowAlert;
    
        /// <summary>
        /// As with the other int keys, Required cannot fail here since an int is never null.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._pk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._pk = value; }
        }
    
        public Nullable<int> i_operator_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._operatorPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._operatorPk = value; }
        }
    
        public Nullable<System.DateTime> t_create_time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._createTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._createTime = value; }
        }
    
        /// <summary>
        /// Unlike pk, Required does take effect on this string: null fails, and so do empty and
        /// whitespace-only strings, since AllowEmptyStrings is false by default. Length must also
        /// stay at 256 or under.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._id; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._id = value; }
        }
    
        /// <summary>
        /// Kept as free text up to 256 characters; nothing here parses or checks it as an address.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_ip_address
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._ipAddress; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._ipAddress = value; }
        }
    
        public Nullable<int> i_status
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._status; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._status = value; }
        }
    
        public Nullable<int> i_room_pk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._roomPk; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._roomPk = value; }
        }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._roomName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._roomName = value; }
        }
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._operator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._operator = value; }
        }
    
        /// <summary>
        /// Plain nullable int with no range attribute, so values outside 0 to 65535 are stored as
        /// given.
        /// </summary>
        public Nullable<int> i_port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._port; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._port = value; }
        }
    
        /// <summary>
        /// The largest limit in this class, 1000 characters, against 256 for most other strings and
        /// 255 for v_remark.
        /// </summary>
        [StringLength(1000, ErrorMessage = "{0}长度不能超过1000")]
        public string v_fast_server_content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._fastServerContent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._fastServerContent = value; }
        }
    
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._remark; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._remark = value; }
        }
    
        public Nullable<System.DateTime> t_call
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._call; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._call = value; }
        }
    
        public Nullable<int> i_allow_alert
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._allowAlert; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._allowAlert = value; }
        }

        /// <summary>
        /// Sets i_operator_pk, i_status, i_room_pk, i_port and i_allow_alert to 0; t_create_time,
        /// t_call and v_id stay null, so a fresh object fails Required on v_id until it is filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public base_bzq_info()
        {
            this.i_operator_pk = 0;
            this.i_status = 0;
            this.i_room_pk = 0;
            this.i_port = 0;
            this.i_allow_alert = 0;
        }
    }
}
