/*
 * Holds one record as a plain set of get/set properties with no behavior of its own: integer keys
 * and flags, names and codes as strings, money amounts as decimals and timestamps as nullable
 * DateTimes. The constructor gives most nullable numeric members a starting value of zero, so a
 * new object reads zero for them rather than null. Strings, times and the trailing auto-properties
 * keep their type defaults. The DataAnnotations attributes state required and maximum-length
 * rules. They change nothing when a setter runs and take effect only when a validator reads them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
	/// <summary>
	/// The public parameterless constructor and public setters let code create an empty instance
	/// and fill the members one at a time.
	/// </summary>
	public class base_hand_info
	{
		/// <summary>
		/// Each of the 26 nullable int and decimal members that has a named backing field starts at
		/// 0 through its setter. The auto-properties after i_version are not touched here, so
		/// i_have_turn_orderno, i_ishy, i_bath_room_plan_status, consumer_limit and charge_limit
		/// start null.
		/// </summary>
		public base_hand_info()
		{
			this.i_operater_pk = 0;
			this.i_sort_num = 0;
			this.i_disable = 0;
			this.i_status = 0;
			this.i_jfgz_pk = 0;
			this.f_room_money = 0;
			this.f_sp_money = 0;
			this.i_jfsc = 0;
			this.i_ztjf = 0;
			this.f_fwf_money = 0;
			this.i_ztsc = 0;
			this.i_fwf_ztsc = 0;
			this.i_room_pk = 0;
			this.f_dd_money = 0;
			this.i_zhuanzhang = 0;
			this.i_op_type = 0;
			this.i_temp = 0;
			this.f_mfj_money = 0;
			this.i_guest_room_pk = 0;
			this.i_takeshoe = 0;
			this.i_zdxf = 0;
			this.f_zdxf_money = 0;
			this.i_zdxf_free_min = 0;
			this.i_zdxf_dz = 0;
			this.f_kt_zdxf_money = 0;
			this.i_version = 0;
		}

        /// <summary>
        /// Each backing field carries the column name behind an underscore, so it does not clash
        /// with its property.
        /// </summary>
        private int _pk;
		/// <summary>
		/// The {0} placeholder in the message is filled with the member's display name, which is
		/// the property name pk when no display attribute is given.
		/// </summary>
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    pk
		{
			get { return _pk; }
			set { _pk = value; }
		}

        private string _v_no;
		/// <summary>
		/// StringLength counts characters, not bytes: a 50-character value passes and a
		/// 51-character value fails. A null string is accepted, so the limit applies only when a
		/// value is present.
		/// </summary>
		[StringLength(50, ErrorMessage = "{0}长度不能超过50")]
		public   string    v_no
		{
			get { return _v_no; }
			set { _v_no = value; }
		}

        private string _v_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_name
		{
			get { return _v_name; }
			set { _v_name = value; }
		}

        private int _i_type_pk;
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    i_type_pk
		{
			get { return _i_type_pk; }
			set { _i_type_pk = value; }
		}

        private string _v_type_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_type_name
		{
			get { return _v_type_name; }
			set { _v_type_name = value; }
		}

        private string _v_remark;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_remark
		{
			get { return _v_remark; }
			set { _v_remark = value; }
		}

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned; no default timestamp
        /// is supplied here.
        /// </summary>
        private DateTime? _t_create_time;
		public   DateTime?    t_create_time
		{
			get { return _t_create_time; }
			set { _t_create_time = value; }
		}

        /// <summary>
        /// This starts at 0 from the constructor, so null appears here only if a caller assigns it.
        /// </summary>
        private int? _i_operater_pk;
		public   int?    i_operater_pk
		{
			get { return _i_operater_pk; }
			set { _i_operater_pk = value; }
		}

        private string _v_operater;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_operater
		{
			get { return _v_operater; }
			set { _v_operater = value; }
		}

        private int? _i_sort_num;
		public   int?    i_sort_num
		{
			get { return _i_sort_num; }
			set { _i_sort_num = value; }
		}

        /// <summary>
        /// This is non-nullable and the constructor leaves it alone, so it starts at the int
        /// default of 0, the same value the constructor gives the nullable keys.
        /// </summary>
        private int _i_room_area_pk;
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    i_room_area_pk
		{
			get { return _i_room_area_pk; }
			set { _i_room_area_pk = value; }
		}

        private string _v_room_area_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_room_area_name
		{
			get { return _v_room_area_name; }
			set { _v_room_area_name = value; }
		}

        private string _v_hand_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_hand_isn
		{
			get { return _v_hand_isn; }
			set { _v_hand_isn = value; }
		}

        /// <summary>
        /// The lock and card strings are bounded only by the 255-character limit, with no check on
        /// their format.
        /// </summary>
        private string _v_cabinet_lock_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_cabinet_lock_isn
		{
			get { return _v_cabinet_lock_isn; }
			set { _v_cabinet_lock_isn = value; }
		}

        private string _v_cabinet_lock_card_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_cabinet_lock_card_isn
		{
			get { return _v_cabinet_lock_card_isn; }
			set { _v_cabinet_lock_card_isn = value; }
		}

        private int? _i_disable;
		public   int?    i_disable
		{
			get { return _i_disable; }
			set { _i_disable = value; }
		}

        /// <summary>
        /// The setter accepts any integer, and no set of allowed status values is enforced here.
        /// </summary>
        private int? _i_status;
		public   int?    i_status
		{
			get { return _i_status; }
			set { _i_status = value; }
		}

        private int? _i_jfgz_pk;
		public   int?    i_jfgz_pk
		{
			get { return _i_jfgz_pk; }
			set { _i_jfgz_pk = value; }
		}

        private string _v_jfgz_name;
		/// <summary>
		/// The limit here is 256, one more than the 255 used by the earlier string members: a
		/// 256-character name passes and a 257-character name fails.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_jfgz_name
		{
			get { return _v_jfgz_name; }
			set { _v_jfgz_name = value; }
		}

        /// <summary>
        /// Money is held as decimal, so amounts such as 0.10 are stored exactly in base ten instead
        /// of as a binary fraction. It starts at 0 from the constructor.
        /// </summary>
        private decimal? _f_room_money;
		public   decimal?    f_room_money
		{
			get { return _f_room_money; }
			set { _f_room_money = value; }
		}

        private decimal? _f_sp_money;
		public   decimal?    f_sp_money
		{
			get { return _f_sp_money; }
			set { _f_sp_money = value; }
		}

        private int? _i_jfsc;
		public   int?    i_jfsc
		{
			get { return _i_jfsc; }
			set { _i_jfsc = value; }
		}

        private int? _i_ztjf;
		public   int?    i_ztjf
		{
			get { return _i_ztjf; }
			set { _i_ztjf = value; }
		}

        private decimal? _f_fwf_money;
		public   decimal?    f_fwf_money
		{
			get { return _f_fwf_money; }
			set { _f_fwf_money = value; }
		}

        private int? _i_ztsc;
		public   int?    i_ztsc
		{
			get { return _i_ztsc; }
			set { _i_ztsc = value; }
		}

        /// <summary>
        /// Like t_create_time, this is not set by the constructor and stays null until assigned.
        /// </summary>
        private DateTime? _t_zanting_time;
		public   DateTime?    t_zanting_time
		{
			get { return _t_zanting_time; }
			set { _t_zanting_time = value; }
		}

        private int? _i_fwf_ztsc;
		public   int?    i_fwf_ztsc
		{
			get { return _i_fwf_ztsc; }
			set { _i_fwf_ztsc = value; }
		}

        private string _v_zuhao_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_zuhao_no
		{
			get { return _v_zuhao_no; }
			set { _v_zuhao_no = value; }
		}

        private int? _i_room_pk;
		public   int?    i_room_pk
		{
			get { return _i_room_pk; }
			set { _i_room_pk = value; }
		}

        private string _v_room_name;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_room_name
		{
			get { return _v_room_name; }
			set { _v_room_name = value; }
		}

        private DateTime? _t_deal_time;
		public   DateTime?    t_deal_time
		{
			get { return _t_deal_time; }
			set { _t_deal_time = value; }
		}

        private string _v_dd_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_dd_no
		{
			get { return _v_dd_no; }
			set { _v_dd_no = value; }
		}

        /// <summary>
        /// This amount starts at 0, while its companion string v_dd_no starts null, so a new record
        /// has a zero amount and no number.
        /// </summary>
        private decimal? _f_dd_money;
		public   decimal?    f_dd_money
		{
			get { return _f_dd_money; }
			set { _f_dd_money = value; }
		}

        private int? _i_zhuanzhang;
		public   int?    i_zhuanzhang
		{
			get { return _i_zhuanzhang; }
			set { _i_zhuanzhang = value; }
		}

        private string _v_room_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_room_no
		{
			get { return _v_room_no; }
			set { _v_room_no = value; }
		}

        private int? _i_op_type;
		public   int?    i_op_type
		{
			get { return _i_op_type; }
			set { _i_op_type = value; }
		}

        private int? _i_temp;
		public   int?    i_temp
		{
			get { return _i_temp; }
			set { _i_temp = value; }
		}

        private decimal? _f_mfj_money;
		public   decimal?    f_mfj_money
		{
			get { return _f_mfj_money; }
			set { _f_mfj_money = value; }
		}

        private int? _i_guest_room_pk;
		public   int?    i_guest_room_pk
		{
			get { return _i_guest_room_pk; }
			set { _i_guest_room_pk = value; }
		}

        private int? _i_takeshoe;
		public   int?    i_takeshoe
		{
			get { return _i_takeshoe; }
			set { _i_takeshoe = value; }
		}

        private int? _i_zdxf;
		public   int?    i_zdxf
		{
			get { return _i_zdxf; }
			set { _i_zdxf = value; }
		}

        private decimal? _f_zdxf_money;
		public   decimal?    f_zdxf_money
		{
			get { return _f_zdxf_money; }
			set { _f_zdxf_money = value; }
		}

        /// <summary>
        /// This starts at 0 like the other numeric members; nothing here ties it to i_zdxf or
        /// f_zdxf_money.
        /// </summary>
        private int? _i_zdxf_free_min;
		public   int?    i_zdxf_free_min
		{
			get { return _i_zdxf_free_min; }
			set { _i_zdxf_free_min = value; }
		}

        private int? _i_zdxf_dz;
		public   int?    i_zdxf_dz
		{
			get { return _i_zdxf_dz; }
			set { _i_zdxf_dz = value; }
		}

        private decimal? _f_kt_zdxf_money;
		public   decimal?    f_kt_zdxf_money
		{
			get { return _f_kt_zdxf_money; }
			set { _f_kt_zdxf_money = value; }
		}

        /// <summary>
        /// This starts at 0, and the setter stores whatever it is given, with no automatic
        /// increment in this type.
        /// </summary>
        private int? _i_version;
		public   int?    i_version
		{
			get { return _i_version; }
			set { _i_version = value; }
		}
	    /// <summary>
	    /// This is non-nullable, so it starts at 0 and can never hold null, unlike the other money
	    /// members.
	    /// </summary>
	    public decimal f_deposit { get; set; }
	    /// <summary>
	    /// These auto-properties store their values without named backing fields and carry no
	    /// validation attributes. For example, v_room_type accepts a string of any length.
	    /// </summary>
	    public int? i_have_turn_orderno { get; set; }
		public int? i_ishy { get; set; }
		public int? i_bath_room_plan_status { get; set; }
		/// <summary>
		/// Both limits start null rather than 0, so code that reads them has to handle the missing
		/// case before doing arithmetic.
		/// </summary>
		public decimal? consumer_limit { get; set; }
		public decimal? charge_limit { get; set; }
		public string v_room_type { get; set; }
	}
}
