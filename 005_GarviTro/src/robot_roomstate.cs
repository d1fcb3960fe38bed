/*
 * Declares a record with a text field of up to 8000 characters, a one-character flag, a required
 * time, an optional time and an integer, each checked by its data annotations.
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
    
    public partial class robot_roomstate
    {
    
        [StringLength(8000, ErrorMessage = "{0}长度不能超过8000")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string roomstate { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(1, ErrorMessage = "{0}长度不能超过1")]
        public string isnew { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public System.DateTime dotime { get; set; }	
    
        /// <summary>
        /// Unlike dotime, tocloudtime is nullable and has no Required rule, so null is valid here.
        /// </summary>
        public Nullable<System.DateTime> tocloudtime { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int id { get; set; }	
    
    }
}
#pragma warning restore 1591
