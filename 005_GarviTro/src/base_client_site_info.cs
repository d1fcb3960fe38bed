/*
 * Holds one record of three strings and a creation time as a mutable object with a private field
 * behind each property; nothing here loads or saves it, and its attributes apply only when
 * DataAnnotations validation is run.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    /// <summary>
    /// 实体类base_client_site_info 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class base_client_site_info
    {
        public base_client_site_info()
        { }
        #region Model
        private int _pk;
        private DateTime? _t_create_time;
        private string _v_no;
        private string _v_mac;
        private string _v_name;
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            set { _pk = value; }
            get { return _pk; }
        }
        public DateTime? t_create_time
        {
            set { _t_create_time = value; }
            get { return _t_create_time; }
        }
        /// <summary>
        /// Each string allows up to 255 characters when validated and, lacking Required, accepts
        /// null or empty text; a new instance keeps all three null.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            set { _v_no = value; }
            get { return _v_no; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac
        {
            set { _v_mac = value; }
            get { return _v_mac; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_name
        {
            set { _v_name = value; }
            get { return _v_name; }
        }
        #endregion Model

    }
}
