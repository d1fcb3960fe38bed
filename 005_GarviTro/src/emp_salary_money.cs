/*
 * Holds one employee salary row: the staff member, an extra amount, the creation time and store
 * identifiers, as private fields behind plain get/set properties. The constructor sets the
 * nullable numbers to 0 while v_staff_name and t_create_time stay null. pk is marked required and
 * v_staff_name is limited to 255 characters when validated.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 员工工资表
    ///</summary>
    public class emp_salary_money
    {
        #region 变量
        private int _pk;
        private int? _i_staff_pk;
        private string _v_staff_name;
        private decimal? _f_else_money;
        private DateTime? _t_create_time;
        private int? _i_version;
        private int? _i_web_id;
        #endregion
        #region 对象
        /// <summary>
        /// 构造函数
        ///</summary>		
        public emp_salary_money()
        {
            // f_else_money starts at 0, but since it is decimal? a caller may still set it to null
            // later, so readers should not assume it holds a value.
            _i_staff_pk = 0;
            _f_else_money = 0;
            _i_version = 0;
            _i_web_id = 0;
        }
        #endregion
        #region 属性
		/// <summary>
		/// 主键
		/// </summary>		
		[Required(ErrorMessage = "您需要填写{0}！")]		
		
		public int pk
		{
			get{ return _pk; }
			set{ _pk = value; }
		}        
		/// <summary>
		/// 员工主键
		/// </summary>		
		
		public int? i_staff_pk
		{
			get{ return _i_staff_pk; }
			set{ _i_staff_pk = value; }
		}        
        /// <summary>
        /// 员工姓名
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        
        public string v_staff_name
        {
            get { return _v_staff_name; }
            set { _v_staff_name = value; }
        }
		/// <summary>
		/// 其他金额
		/// </summary>		
		
		public decimal? f_else_money
		{
			get{ return _f_else_money; }
			set{ _f_else_money = value; }
		}        
		/// <summary>
		/// 创建时间
		/// </summary>		
		
		public DateTime? t_create_time
		{
			// The constructor does not set t_create_time, so it stays null until a caller assigns
			// it; no current time is filled in here.
			get{ return _t_create_time; }
			set{ _t_create_time = value; }
		}        
		/// <summary>
		/// 门店版本号
		/// </summary>		
		
		public int? i_version
		{
			get{ return _i_version; }
			set{ _i_version = value; }
		}        
		/// <summary>
		/// 所属门店主键
		/// </summary>		
		
		public int? i_web_id
		{
			get{ return _i_web_id; }
			set{ _i_web_id = value; }
		}        		
		#endregion
    }
}
