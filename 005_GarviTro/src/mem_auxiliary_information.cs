/*
 * Carries one record of member details, including up to two children, each with a sex code and two
 * birthday dates. It is a property bag with no logic of its own: each property forwards to a
 * private field. The length limits and the Required rule are checked only when a DataAnnotations
 * validator is run on the object. Children's sex codes start at 0, which matches neither value
 * listed in their comments, so an unset child can be told apart from one recorded as 1 or 2.
 */
using System;
using MySql.Data.MySqlClient;
using System.ComponentModel.DataAnnotations;
namespace GarviTro
{
    #region ##
    /// <summary>
    /// mem_auxiliary_information
    /// </summary> 
    public class mem_auxiliary_information
    {
        #region Model
        
        
			/// <summary>
			/// 会员卡号
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_hy_no
			{
				// Each string here is limited to 256 characters when validated, one more than the
				// 255 limit in the warehouse record; null strings pass the check.
				get{ return _v_hy_no; }
				set { _v_hy_no = value; }
			}
			private string _v_hy_no;	
							
							
			/// <summary>
			/// 孩子1姓名
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_children1_name
			{
				get{ return _v_children1_name; }
				set { _v_children1_name = value; }
			}
			private string _v_children1_name;	
							
							
			/// <summary>
			/// 记录创建时间
			/// </summary>  
			public  DateTime? t_create_time
			{
				get{ return _t_create_time; }
				set { _t_create_time = value; }
			}
			/// <summary>
			/// Stays null until set; nothing in the class records the creation time by itself.
			/// </summary>
			private  DateTime? _t_create_time;	
							
			/// <summary>
			/// 登记人器具
			/// </summary>  
			public  int? i_operator_pk
			{
				get{ return _i_operator_pk; }
				set { _i_operator_pk = value; }
			}
			private  int? _i_operator_pk=0;	
							
			/// <summary>
			/// auto_increment
			/// </summary>  
			[Required(ErrorMessage = "您需要填写{0}！")]
			public int pk
			{
				// A new instance holds 0 in this non-nullable key, and the Required rule accepts
				// that value.
				get{ return _pk; }
				set { _pk = value; }
			}
			private int _pk;	
							
							
			/// <summary>
			/// 登记人姓名
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_operator_name
			{
				get{ return _v_operator_name; }
				set { _v_operator_name = value; }
			}
			private string _v_operator_name;	
							
							
			/// <summary>
			/// 会员名称
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_hy_name
			{
				get{ return _v_hy_name; }
				set { _v_hy_name = value; }
			}
			private string _v_hy_name;	
							
							
			/// <summary>
			/// 会员性质dm
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_hy_lx_no
			{
				get{ return _v_hy_lx_no; }
				set { _v_hy_lx_no = value; }
			}
			private string _v_hy_lx_no;	
							
							
			/// <summary>
			/// 会员性质名称
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_hy_lx_name
			{
				get{ return _v_hy_lx_name; }
				set { _v_hy_lx_name = value; }
			}
			private string _v_hy_lx_name;	
							
							
			/// <summary>
			/// 身份证号
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_card_no
			{
				// Only the length is checked; no format rule applies to the contents.
				get{ return _v_card_no; }
				set { _v_card_no = value; }
			}
			private string _v_card_no;	
							
			/// <summary>
			/// 孩子1性别（1:男，2:女）
			/// </summary>  
			public  int? i_children1_sex
			{
				get{ return _i_children1_sex; }
				set { _i_children1_sex = value; }
			}
			/// <summary>
			/// Values other than 1 and 2 are not rejected; the property accepts any int.
			/// </summary>
			private  int? _i_children1_sex=0;	
							
							
			/// <summary>
			/// 孩子1生日国历日期
			/// </summary>  
			public  DateTime? t_children1_birthday_gl
			{
				get{ return _t_children1_birthday_gl; }
				set { _t_children1_birthday_gl = value; }
			}
			/// <summary>
			/// The two birthday fields for each child are separate DateTime? values; setting one
			/// neither fills nor converts the other.
			/// </summary>
			private  DateTime? _t_children1_birthday_gl;	
							
							
			/// <summary>
			/// 孩子1生日农历日期
			/// </summary>  
			public  DateTime? t_children1_birthday_nl
			{
				get{ return _t_children1_birthday_nl; }
				set { _t_children1_birthday_nl = value; }
			}
			private  DateTime? _t_children1_birthday_nl;	
							
							
			/// <summary>
			/// 孩子2姓名
			/// </summary>  
		    [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
			public string v_children2_name
			{
				get{ return _v_children2_name; }
				set { _v_children2_name = value; }
			}
			private string _v_children2_name;	
							
			/// <summary>
			/// 孩子2性别（1:男，2:女）
			/// </summary>  
			public  int? i_children2_sex
			{
				get{ return _i_children2_sex; }
				set { _i_children2_sex = value; }
			}
			private  int? _i_children2_sex=0;	
							
							
			/// <summary>
			/// 孩子2生日国历日期
			/// </summary>  
			public  DateTime? t_children2_birthday_gl
			{
				get{ return _t_children2_birthday_gl; }
				set { _t_children2_birthday_gl = value; }
			}
			/// <summary>
			/// The child 2 fields match the child 1 fields and are all optional; for a member with
			/// one child they stay null, except the sex code, which reads 0.
			/// </summary>
			private  DateTime? _t_children2_birthday_gl;	
							
							
			/// <summary>
			/// 孩子2生日农历日期
			/// </summary>  
			public  DateTime? t_children2_birthday_nl
			{
				get{ return _t_children2_birthday_nl; }
				set { _t_children2_birthday_nl = value; }
			}
			private  DateTime? _t_children2_birthday_nl;	
							
		#endregion
    }
    #endregion
}
