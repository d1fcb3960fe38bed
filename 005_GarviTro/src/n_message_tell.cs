/*
 * Declares a record of text fields, single-character flags and three optional timestamps, with
 * validation rules given as data annotations. When the attributes are checked, each failure is
 * reported with its message, where {0} becomes the member's display name.
 */
#pragma warning disable 1591

namespace GarviTro
{
    using System;
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.SqlClient;
    using System.Data.Common;
    using 	System.Runtime.CompilerServices;
    
    public partial class n_message_tell
    {
    
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string ygh { get; set; }	
    
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength(1) then
        /// allows exactly one character, so a value such as "10" fails.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(1, ErrorMessage = "{0}长度不能超过1")]
        public string isread { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int xh { get; set; }	
    
        /// <summary>
        /// All three timestamps are nullable and carry no Required rule, so a record can be stored
        /// with none of them set.
        /// </summary>
        public Nullable<System.DateTime> dotime { get; set; }	
    
        public Nullable<System.DateTime> telltime { get; set; }	
    
        public Nullable<System.DateTime> readtime { get; set; }	
    
        [StringLength(500, ErrorMessage = "{0}长度不能超过500")]
        public string ms { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string title { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(500, ErrorMessage = "{0}长度不能超过500")]
        public string descc { get; set; }	
    
        [StringLength(1, ErrorMessage = "{0}长度不能超过1")]
        public string isagree { get; set; }

        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string czyname { get; set; }	
    
        [StringLength(1, ErrorMessage = "{0}长度不能超过1")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string istell { get; set; }	
    
    }
}
#pragma warning restore 1591
