/*
 * Holds one row of an employee's performance commission setting: the staff member, a commission
 * type code with a fixed amount and a rate, an amount range, the scheme type, the operator and the
 * owning store. It is a plain data carrier: private fields behind get/set properties with no logic
 * between them. The constructor sets each nullable number to 0, leaving v_staff_name, v_operater
 * and t_create_time null. pk is marked required, and the two name strings are limited to 255
 * characters, enforced only when a DataAnnotations validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 员工.业绩提成表
    ///</summary>
    public class emp_performance_commission
    {
        #region 变量
        private int _pk;
        private int? _i_staff_pk;
        private string _v_staff_name;
        private int? _i_tc_type;
        private decimal? _f_tc_money;
        private decimal? _f_tc_rate;
        private int? _i_operater_pk;
        private string _v_operater;
        private DateTime? _t_create_time;
        private decimal? _f_start_money;
        private decimal? _f_end_money;
        private int? _i_type;
        private int? _i_version;
        private int? _i_web_id;
        #endregion
        #region 对象
        /// <summary>
        /// 构造函数
        ///</summary>		
        public emp_performance_commission()
        {
            // Starting these at 0 means a new object reads as type 0 with amount, rate and range
            // all 0, rather than null, until a caller fills them.
            _i_staff_pk = 0;
            _i_tc_type = 0;
            _f_tc_money = 0;
            _f_tc_rate = 0;
            _i_operater_pk = 0;
            _f_start_money = 0;
            _f_end_money = 0;
            _i_type = 0;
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
		/// 提成类型（1-固定，2-比例）
		/// </summary>		
		
		public int? i_tc_type
		{
			// Code 1 pairs with f_tc_money and code 2 with f_tc_rate; the constructor's 0 is
			// neither, and changing the code leaves both value fields as they were.
			get{ return _i_tc_type; }
			set{ _i_tc_type = value; }
		}        
		/// <summary>
		/// 提成金额
		/// </summary>		
		
		public decimal? f_tc_money
		{
			get{ return _f_tc_money; }
			set{ _f_tc_money = value; }
		}        
		/// <summary>
		/// 提成比例
		/// </summary>		
		
		public decimal? f_tc_rate
		{
			get{ return _f_tc_rate; }
			set{ _f_tc_rate = value; }
		}        
		/// <summary>
		/// 操作人主键
		/// </summary>		
		
		public int? i_operater_pk
		{
			get{ return _i_operater_pk; }
			set{ _i_operater_pk = value; }
		}        
        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        
        public string v_operater
        {
            get { return _v_operater; }
            set { _v_operater = value; }
        }
		/// <summary>
		/// 创建时间
		/// </summary>		
		
		public DateTime? t_create_time
		{
			get{ return _t_create_time; }
			set{ _t_create_time = value; }
		}        
		/// <summary>
		/// 区间起始金额
		/// </summary>		
		
		public decimal? f_start_money
		{
			// Both range ends default to 0 and are set separately, so a new object covers 0 to 0.
			get{ return _f_start_money; }
			set{ _f_start_money = value; }
		}        
		/// <summary>
		/// 区间结束金额
		/// </summary>		
		
		public decimal? f_end_money
		{
			get{ return _f_end_money; }
			set{ _f_end_money = value; }
		}        
		/// <summary>
		/// 业绩提成类型（1-递增方案，2-单一方案）
		/// </summary>		
		
		public int? i_type
		{
			// The default 0 is not one of the two listed scheme codes, so it must be set to 1 or 2
			// for the row to name a scheme.
			get{ return _i_type; }
			set{ _i_type = value; }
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
