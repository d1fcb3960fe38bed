/*
 * Holds a nullable timestamp, a description of up to 500 characters and an int id.
 */
using System;

namespace GarviTro
{
    using System.ComponentModel.DataAnnotations;

    public class bzq_log
    {
        public System.Nullable<System.DateTime> dotime { get; set; }

        [StringLength(500, ErrorMessage = "{0}长度不能超过500")]
        public string descc { get; set; }

        [Required(ErrorMessage = "您需要填写{0}！")]
        public int id { get; set; }
    }
}
