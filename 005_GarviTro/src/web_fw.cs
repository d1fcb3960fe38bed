/*
 * Carries one record as plain properties with data-annotation rules that take effect only when a
 * validator checks the object. The constructor sets the three nullable integers to 0, so a new
 * instance leaves only its dates and strings null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    public class web_fw
    {
        public web_fw()
        {
            this.i_operator_pk = 0;
            this.i_ver = 0;
            this.i_fw_status = 0;

        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }

        public Nullable<int> i_operator_pk { get; set; }
        public Nullable<System.DateTime> t_create_time { get; set; }
        /// <summary>
        /// A null string passes this check; a value of 257 or more characters fails, with {0}
        /// replaced by the member name.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_scode { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_ss { get; set; }
        public Nullable<System.DateTime> t_out_date { get; set; }
        public Nullable<int> i_ver { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_ccode { get; set; }
        public Nullable<int> i_fw_status { get; set; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_token { get; set; }
        public Nullable<System.DateTime> t_token_time { get; set; }
    }
}
