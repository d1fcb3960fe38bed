/*
 * Holds one stored parameter as a key and value pair, with its creation time, a MAC string and a
 * version number, each as a get/set property over a private field. Both strings are limited to 256
 * characters, but only when validated. i_version starts at 0 and t_create_time starts null.
 */
using System;
using MySql.Data.MySqlClient;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    #region ##
    /// <summary>
    /// mem_basic_parameter
    /// </summary> 
    public class mem_basic_parameter
    {
        #region Model
        
        
			/// <summary>
			/// 主键
			/// </summary>  
			[Required(ErrorMessage = "您需要填写{0}！")]
			public int pk
			{
				get{ return _pk; }
				set { _pk = value; }
			}
			private int _pk;	
							
							
			/// <summary>
			/// 参数
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_key
			{
				// v_key and v_value are plain strings, so a caller must convert any typed value;
				// nothing here keeps keys unique.
				get{ return _v_key; }
				set { _v_key = value; }
			}
			private string _v_key;	
							
							
			/// <summary>
			/// 值
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_value
			{
				get{ return _v_value; }
				set { _v_value = value; }
			}
			private string _v_value;	
							
							
			/// <summary>
			/// 创建时间
			/// </summary>  
			public  DateTime? t_create_time
			{
				get{ return _t_create_time; }
				set { _t_create_time = value; }
			}
			private  DateTime? _t_create_time;	
							
							
			/// <summary>
			/// MAC
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_mac
			{
				get{ return _v_mac; }
				set { _v_mac = value; }
			}
			private string _v_mac;	
							
			/// <summary>
			/// 版本
			/// </summary>  
			public  int? i_version
			{
				get{ return _i_version; }
				set { _i_version = value; }
			}
			private  int? _i_version=0;	
							
		#endregion
    }
    #endregion
}
