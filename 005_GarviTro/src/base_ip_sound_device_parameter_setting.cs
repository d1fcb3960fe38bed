/*
 * Stores one key/value setting tied to a mac string as a plain data object, with each private
 * field backing a get/set property. The empty constructor leaves every field at its default: pk is
 * 0, and the three strings and t_create_time are null.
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
    public class base_ip_sound_device_parameter_setting
    {
        private int _pk;
        private string _v_key;
        private DateTime? _t_create_time;
        private string _v_value;
        private string _v_mac;
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_ip_sound_device_parameter_setting()
        {
        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        /// <summary>
        /// Each of the three strings is capped at 255 characters when validated, and null passes,
        /// so a setting with no key or value still validates.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_key
        {
            get { return _v_key; }
            set { _v_key = value; }
        }
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_value
        {
            get { return _v_value; }
            set { _v_value = value; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac
        {
            get { return _v_mac; }
            set { _v_mac = value; }
        }
    }
 }
