/*
 * Declares a record of length-limited strings, an optional time and an optional integer with
 * validation rules, and gives that integer a starting value in its constructor.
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
    
    public partial class r_procewatch
    {
    
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        [Required(ErrorMessage = "您需要填写{0}！")]
        public string processbane { get; set; }	
    
        [StringLength(200, ErrorMessage = "{0}长度不能超过200")]
        public string filename { get; set; }	
    
        [StringLength(20, ErrorMessage = "{0}长度不能超过20")]
        public string stype { get; set; }	
    
        public Nullable<System.DateTime> dogtime { get; set; }	
    
        public Nullable<int> candeadtime { get; set; }	
    
        [Required(ErrorMessage = "您需要填写{0}！")]
        [StringLength(20, ErrorMessage = "{0}长度不能超过20")]
        public string pcname { get; set; }	
    
    
     public r_procewatch ()
     {
        // Only candeadtime is given a value here, so a new instance has candeadtime 0, while
        // dogtime and the strings stay null until they are set.
        candeadtime=0;
     }
    }
}
#pragma warning restore 1591
