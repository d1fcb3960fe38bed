/*
 * Holds one key/value row with a v_mac string, a version number and a creation time, all as
 * pass-through properties. Each string is capped at 256 characters rather than the 255 used by the
 * other records. The constructor only zeroes _i_version, so t_create_time and every string stay
 * null until assigned.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{

    /// <summary>
    /// 基本参数
    /// </summary>
    public class emp_basic_parameter
    {
        private int _pk;
        /// <summary>
        /// Required on a non-nullable int never fails, because the value cannot be null.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        private string _v_key;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_key
        {
            get { return _v_key; }
            set { _v_key = value; }
        }
        private string _v_value;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_value
        {
            get { return _v_value; }
            set { _v_value = value; }
        }
        private DateTime? _t_create_time = default(DateTime?);
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        private string _v_mac;
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mac
        {
            get { return _v_mac; }
            set { _v_mac = value; }
        }
        private int? _i_version = default(int?);
        public int? i_version
        {
            get { return _i_version; }
            set { _i_version = value; }
        }
        public emp_basic_parameter()
        {
            // Only the version gets a default. The creation time is left null, unlike the
            // attendance record, which stamps its times with DateTime.Now.
            _i_version = 0;
        }
    }
}
