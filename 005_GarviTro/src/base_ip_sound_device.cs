/*
 * Describes one device record linked to a room. It carries the terminal name, address, pwd and
 * callout_no strings, the room pk, number and name, a type flag, the operator and a creation time.
 * Each private field backs one get/set property with no logic, and bounds come only from the
 * DataAnnotations attributes when validation runs. The constructor sets i_flag, i_room_pk and
 * i_operator_pk to 0; every string and t_create_time begin as null.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Linq.Expressions;

namespace GarviTro
{
    /// <summary>
    /// 对象表示描述
    /// </summary>
    public class base_ip_sound_device
    {
        private int _pk;
        private int? _i_flag;
        private string _v_terminal_name;
        private string _v_terminal_address;
        private string _v_terminal_pwd;
        private string _v_callout_no;
        private int? _i_room_pk;
        private string _v_room_no;
        private string _v_room_name;
        private DateTime? _t_create_time;
        private int? _i_operator_pk;
        private string _v_operator_name;
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_ip_sound_device()
        {
            // i_room_pk is stored separately from v_room_no and v_room_name, and nothing here
            // keeps the three in step, so a caller that changes the room must set all of them.
            _i_flag = 0;
            _i_room_pk = 0;
            _i_operator_pk = 0;
        }
        
        /// <summary>
        /// (PK)设备流水号
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            // A non-nullable int never fails Required, so an unset pk of 0 still validates.
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int? i_flag
        {
            get { return _i_flag; }
            set { _i_flag = value; }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_terminal_name
        {
            // The 256 limit counts characters and null passes; without a Display attribute, {0} in
            // the message becomes the property name v_terminal_name.
            get { return _v_terminal_name; }
            set { _v_terminal_name = value; }
        }

        /// <summary>
        /// 设备码
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_terminal_address
        {
            get { return _v_terminal_address; }
            set { _v_terminal_address = value; }
        }

        /// <summary>
        /// 设备密钥
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_terminal_pwd
        {
            get { return _v_terminal_pwd; }
            set { _v_terminal_pwd = value; }
        }

        /// <summary>
        /// 分机号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_callout_no
        {
            get { return _v_callout_no; }
            set { _v_callout_no = value; }
        }

        /// <summary>
        /// 房间流水号
        /// </summary>
        public int? i_room_pk
        {
            get { return _i_room_pk; }
            set { _i_room_pk = value; }
        }

        /// <summary>
        /// 房间号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_no
        {
            get { return _v_room_no; }
            set { _v_room_no = value; }
        }

        /// <summary>
        /// 房间名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_room_name
        {
            get { return _v_room_name; }
            set { _v_room_name = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time
        {
            // No default is set, so this stays null until a caller assigns the time; the class
            // never fills it itself.
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }

        /// <summary>
        /// 操作人员流水号
        /// </summary>
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }

        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }
    }
}
