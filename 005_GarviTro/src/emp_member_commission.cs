/*
 * Holds one row of staff commission settings for a membership type: the staff member and member
 * type it covers, and how card-issuing and recharge commissions are set. Each commission uses a
 * type code, a fixed amount and a rate, and the row also holds an amount range, the operator and
 * the owning store. The class only carries data: each value sits in a private field behind a plain
 * get/set property, with no logic between them. The constructor gives the nullable numbers 0
 * instead of null. pk is marked required and the four strings are capped at 255 characters, but
 * these rules take effect only when a DataAnnotations validator or model binding checks the
 * object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 会员.套餐提成关系表
    ///</summary>
    public class emp_member_commission
    {
        #region 变量
        /// <summary>
        /// Backing fields for the properties below; each property reads and writes only its own
        /// field.
        /// </summary>
        private string _v_staff_no;
        private int _pk;
        private int? _i_staff_pk;
        private string _v_staff_name;
        private int? _i_hy_lx_pk;
        private string _v_hy_lx_name;
        private int? _i_bktc_type;
        private decimal? _f_bktc_money;
        private decimal? _f_bktc_rate;
        private int? _i_cztc_type;
        private decimal? _f_cztc_money;
        private decimal? _f_cztc_rate;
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
        public emp_member_commission()
        {
            // Nullable numbers start at 0 rather than null, so reading f_bktc_money on a new
            // object gives 0 without a null check; v_staff_no, v_staff_name, v_hy_lx_name,
            // v_operater and t_create_time are not set here and stay null.
            _i_staff_pk = 0;
            _i_hy_lx_pk = 0;
            _i_bktc_type = 0;
            _f_bktc_money = 0;
            _f_bktc_rate = 0;
            _i_cztc_type = 0;
            _f_cztc_money = 0;
            _f_cztc_rate = 0;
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
        /// 员工编号
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        
        public string v_staff_no
        {
            // The 255 limit from the attribute is not applied by this setter, so a longer string
            // is stored as given until a validator runs; null passes StringLength, and {0} in the
            // message is filled with the property name.
            get { return _v_staff_no; }
            set { _v_staff_no = value; }
        }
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
		/// 会员类型主键
		/// </summary>		
		
		public int? i_hy_lx_pk
		{
			get{ return _i_hy_lx_pk; }
			set{ _i_hy_lx_pk = value; }
		}        
        /// <summary>
        /// 会员类型名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        
        public string v_hy_lx_name
        {
            get { return _v_hy_lx_name; }
            set { _v_hy_lx_name = value; }
        }
		/// <summary>
		/// 办卡提成类型（1-固定，2-比例）
		/// </summary>		
		
		public int? i_bktc_type
		{
			// The 0 set by the constructor is neither of the two codes listed above, so a new
			// object has no commission type chosen until this is set to 1 or 2.
			get{ return _i_bktc_type; }
			set{ _i_bktc_type = value; }
		}        
		/// <summary>
		/// 办卡提成金额
		/// </summary>		
		
		public decimal? f_bktc_money
		{
			// This amount and f_bktc_rate are stored side by side; setting i_bktc_type does not
			// clear either, so both keep whatever values they were given.
			get{ return _f_bktc_money; }
			set{ _f_bktc_money = value; }
		}        
		/// <summary>
		/// 办卡提成比例
		/// </summary>		
		
		public decimal? f_bktc_rate
		{
			get{ return _f_bktc_rate; }
			set{ _f_bktc_rate = value; }
		}        
		/// <summary>
		/// 充值提成类型（1-固定，2-比例）
		/// </summary>		
		
		public int? i_cztc_type
		{
			// Same layout as the card-issuing fields: code 1 pairs with f_cztc_money and code 2
			// with f_cztc_rate, and a new object starts at code 0 with both values 0.
			get{ return _i_cztc_type; }
			set{ _i_cztc_type = value; }
		}        
		/// <summary>
		/// 充值提成金额
		/// </summary>		
		
		public decimal? f_cztc_money
		{
			get{ return _f_cztc_money; }
			set{ _f_cztc_money = value; }
		}        
		/// <summary>
		/// 充值提成比例
		/// </summary>		
		
		public decimal? f_cztc_rate
		{
			get{ return _f_cztc_rate; }
			set{ _f_cztc_rate = value; }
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
			// Start and end are set independently and both default to 0, so a new object describes
			// the range 0 to 0 until both are assigned.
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
        /// <summary>
        /// Unlike the other nullable numbers, this auto-property has no backing field in the
        /// constructor's list, so it is null, not 0, on a new object.
        /// </summary>
        public int? i_member_type { get; set; }
    }
}
