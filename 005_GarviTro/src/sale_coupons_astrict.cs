/*
 * Declares a record of 256-character strings, an integer key, a creation time and ten nullable
 * integers, with a length rule on each string. The constructor gives all ten integers a value, so
 * a new instance starts with them at zero instead of null.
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
    
    public partial class sale_coupons_astrict
    {
        /// <summary>
        /// pk is the only member with a Required rule, so as far as these attributes go, every
        /// other member may be left null.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_no { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_type_name { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_specs { get; set; }	
    
        public Nullable<int> i_type_pk { get; set; }	
    
        public Nullable<int> i_goods_pk { get; set; }	
    
        public Nullable<int> i_syfs_pk { get; set; }	
    
        public Nullable<int> i_operator_pk { get; set; }	
    
        /// <summary>
        /// The constructor does not touch t_create_time, so the creation time stays null until it
        /// is set.
        /// </summary>
        public Nullable<System.DateTime> t_create_time { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_name { get; set; }	
    
        public Nullable<int> i_good_type { get; set; }	
    
        public Nullable<int> i_type { get; set; }	
    
        public Nullable<int> i_category { get; set; }	
    
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_goods_no { get; set; }	
    
        public Nullable<int> i_enable_server_comm { get; set; }	
    
        public Nullable<int> i_enable_mark_comm { get; set; }	
    
        public Nullable<int> i_enable_mem_discount { get; set; }	
    
    
        public sale_coupons_astrict()
        {
            // Each line assigns 0 to one nullable integer. For example, new sale_coupons_astrict()
            // yields i_type_pk == 0 and i_enable_mem_discount == 0, while v_goods_name and
            // t_create_time remain null.
            i_type_pk = 0;
            i_goods_pk = 0;
            i_syfs_pk = 0;
            i_operator_pk = 0;
            i_good_type = 0;
            i_type = 0;
            i_category = 0;
            i_enable_server_comm = 0;
            i_enable_mark_comm = 0;
            i_enable_mem_discount = 0;
     
        }
    }
}
#pragma warning restore 1591
