/*
 * A plain entity holding an integer key and code, name and description strings, with
 * data-annotation attributes that set validation rules and error messages.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace GarviTro
{
    public class mem_sms_parameter
    {
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }
        /// <summary>
        /// On failed validation, {0} becomes the property's display name; null strings pass this
        /// length check.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_code { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_description { get; set; }
    }
}
