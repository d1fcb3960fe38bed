using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
	/// <summary>
	/// This is a plain property bag for one hand card. It holds no logic, and each property passes
	/// straight through to its backing field.
	/// </summary>
	public class base_hand_info
	{
		/// <summary>
		/// The constructor sets every nullable numeric field to 0, so a new record holds zeros
		/// rather than nulls there. Strings, dates and the non-nullable keys are left at their type
		/// defaults: null for strings and dates, 0 for the ints.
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
			// A new record starts at version 0. Nothing shown here marks this field as a
			// concurrency token, so it changes only where other code sets it.
			this.i_version = 0;
		}

        /// <summary>
        /// The "@" prefix only lets an identifier match the field name. The backing field is still
        /// named pk.
        /// </summary>
        private int @pk;
		/// <summary>
		/// Required has no effect on a non-nullable int. The value 0 is never null, so it passes
		/// validation even when the field was never set. The same holds for i_type_pk and
		/// i_room_area_pk.
		/// </summary>
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    pk
		{
			get { return @pk; }
			set { @pk = value; }
		}

        private string @v_no;
		/// <summary>
		/// StringLength checks only on validation. A null string passes, and a value set directly
		/// is not checked until a validator runs. The {0} in the message is filled with the
		/// member's display name.
		/// </summary>
		[StringLength(50, ErrorMessage = "{0}长度不能超过50")]
		public   string    v_no
		{
			get { return @v_no; }
			set { @v_no = value; }
		}

        private string @v_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_name
		{
			get { return @v_name; }
			set { @v_name = value; }
		}

        private int @i_type_pk;
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    i_type_pk
		{
			get { return @i_type_pk; }
			set { @i_type_pk = value; }
		}

        private string @v_type_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_type_name
		{
			get { return @v_type_name; }
			set { @v_type_name = value; }
		}

        private string @v_remark;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_remark
		{
			get { return @v_remark; }
			set { @v_remark = value; }
		}

        /// <summary>
        /// This is not set by the constructor, so it stays null until the creator fills it in.
        /// </summary>
        private DateTime? @t_create_time;
		public   DateTime?    t_create_time
		{
			get { return @t_create_time; }
			set { @t_create_time = value; }
		}

        /// <summary>
        /// This starts as 0 rather than null, so 0 cannot tell "no operator" apart from an unset
        /// field.
        /// </summary>
        private int? @i_operater_pk;
		public   int?    i_operater_pk
		{
			get { return @i_operater_pk; }
			set { @i_operater_pk = value; }
		}

        private string @v_operater;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_operater
		{
			get { return @v_operater; }
			set { @v_operater = value; }
		}

        private int? @i_sort_num;
		public   int?    i_sort_num
		{
			get { return @i_sort_num; }
			set { @i_sort_num = value; }
		}

        private int @i_room_area_pk;
		[Required(ErrorMessage = "您需要填写{0}！")]
		public   int    i_room_area_pk
		{
			get { return @i_room_area_pk; }
			set { @i_room_area_pk = value; }
		}

        private string @v_room_area_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_room_area_name
		{
			get { return @v_room_area_name; }
			set { @v_room_area_name = value; }
		}

        private string @v_hand_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_hand_isn
		{
			get { return @v_hand_isn; }
			set { @v_hand_isn = value; }
		}

        private string @v_cabinet_lock_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_cabinet_lock_isn
		{
			get { return @v_cabinet_lock_isn; }
			set { @v_cabinet_lock_isn = value; }
		}

        private string @v_cabinet_lock_card_isn;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public   string    v_cabinet_lock_card_isn
		{
			get { return @v_cabinet_lock_card_isn; }
			set { @v_cabinet_lock_card_isn = value; }
		}

        private int? @i_disable;
		public   int?    i_disable
		{
			get { return @i_disable; }
			set { @i_disable = value; }
		}

        private int? @i_status;
		public   int?    i_status
		{
			get { return @i_status; }
			set { @i_status = value; }
		}

        private int? @i_jfgz_pk;
		public   int?    i_jfgz_pk
		{
			get { return @i_jfgz_pk; }
			set { @i_jfgz_pk = value; }
		}

        private string @v_jfgz_name;
		/// <summary>
		/// This limit is 256, while most other text fields use 255. Keep it in step with the column
		/// size if either one changes.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_jfgz_name
		{
			get { return @v_jfgz_name; }
			set { @v_jfgz_name = value; }
		}

        /// <summary>
        /// The money fields are decimal, so sums of charges avoid binary rounding. A null still
        /// means "no value" whenever a caller clears one after construction.
        /// </summary>
        private decimal? @f_room_money;
		public   decimal?    f_room_money
		{
			get { return @f_room_money; }
			set { @f_room_money = value; }
		}

        private decimal? @f_sp_money;
		public   decimal?    f_sp_money
		{
			get { return @f_sp_money; }
			set { @f_sp_money = value; }
		}

        private int? @i_jfsc;
		public   int?    i_jfsc
		{
			get { return @i_jfsc; }
			set { @i_jfsc = value; }
		}

        private int? @i_ztjf;
		public   int?    i_ztjf
		{
			get { return @i_ztjf; }
			set { @i_ztjf = value; }
		}

        private decimal? @f_fwf_money;
		public   decimal?    f_fwf_money
		{
			get { return @f_fwf_money; }
			set { @f_fwf_money = value; }
		}

        private int? @i_ztsc;
		public   int?    i_ztsc
		{
			get { return @i_ztsc; }
			set { @i_ztsc = value; }
		}

        /// <summary>
        /// This holds the pause moment alongside the duration counters nearby. It has no default,
        /// so it stays null until it is set.
        /// </summary>
        private DateTime? @t_zanting_time;
		public   DateTime?    t_zanting_time
		{
			get { return @t_zanting_time; }
			set { @t_zanting_time = value; }
		}

        private int? @i_fwf_ztsc;
		public   int?    i_fwf_ztsc
		{
			get { return @i_fwf_ztsc; }
			set { @i_fwf_ztsc = value; }
		}

        private string @v_zuhao_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_zuhao_no
		{
			get { return @v_zuhao_no; }
			set { @v_zuhao_no = value; }
		}

        private int? @i_room_pk;
		public   int?    i_room_pk
		{
			get { return @i_room_pk; }
			set { @i_room_pk = value; }
		}

        private string @v_room_name;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_room_name
		{
			get { return @v_room_name; }
			set { @v_room_name = value; }
		}

        private DateTime? @t_deal_time;
		public   DateTime?    t_deal_time
		{
			get { return @t_deal_time; }
			set { @t_deal_time = value; }
		}

        private string @v_dd_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_dd_no
		{
			get { return @v_dd_no; }
			set { @v_dd_no = value; }
		}

        private decimal? @f_dd_money;
		public   decimal?    f_dd_money
		{
			get { return @f_dd_money; }
			set { @f_dd_money = value; }
		}

        private int? @i_zhuanzhang;
		public   int?    i_zhuanzhang
		{
			get { return @i_zhuanzhang; }
			set { @i_zhuanzhang = value; }
		}

        private string @v_room_no;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public   string    v_room_no
		{
			get { return @v_room_no; }
			set { @v_room_no = value; }
		}

        private int? @i_op_type;
		public   int?    i_op_type
		{
			get { return @i_op_type; }
			set { @i_op_type = value; }
		}

        private int? @i_temp;
		public   int?    i_temp
		{
			get { return @i_temp; }
			set { @i_temp = value; }
		}

        private decimal? @f_mfj_money;
		public   decimal?    f_mfj_money
		{
			get { return @f_mfj_money; }
			set { @f_mfj_money = value; }
		}

        private int? @i_guest_room_pk;
		public   int?    i_guest_room_pk
		{
			get { return @i_guest_room_pk; }
			set { @i_guest_room_pk = value; }
		}

        private int? @i_takeshoe;
		public   int?    i_takeshoe
		{
			get { return @i_takeshoe; }
			set { @i_takeshoe = value; }
		}

        private int? @i_zdxf;
		public   int?    i_zdxf
		{
			get { return @i_zdxf; }
			set { @i_zdxf = value; }
		}

        private decimal? @f_zdxf_money;
		public   decimal?    f_zdxf_money
		{
			get { return @f_zdxf_money; }
			set { @f_zdxf_money = value; }
		}

        private int? @i_zdxf_free_min;
		public   int?    i_zdxf_free_min
		{
			get { return @i_zdxf_free_min; }
			set { @i_zdxf_free_min = value; }
		}

        private int? @i_zdxf_dz;
		public   int?    i_zdxf_dz
		{
			get { return @i_zdxf_dz; }
			set { @i_zdxf_dz = value; }
		}

        private decimal? @f_kt_zdxf_money;
		public   decimal?    f_kt_zdxf_money
		{
			get { return @f_kt_zdxf_money; }
			set { @f_kt_zdxf_money = value; }
		}

        private int? @i_version;
		public   int?    i_version
		{
			get { return @i_version; }
			set { @i_version = value; }
		}
	}
}
