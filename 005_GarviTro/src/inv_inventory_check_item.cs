/*
 * Holds one record as plain get/set properties, each backed by a private field that only stores
 * and returns its value. Nullable numeric fields start at 0 and string fields start at null, so a
 * new instance reads zeros and nulls until assigned. The attributes take effect only when a
 * DataAnnotations validator or model binder checks the object; assigning a property never rejects
 * a value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace GarviTro
{
    ///<summary>
    ///inv_inventory_check_item
    ///</summary>
    public  class inv_inventory_check_item
    {
		private int _pk;
        /// <summary>
        /// Because int cannot be null, this Required check passes for any value, including the
        /// default 0. "{0}" in the message is replaced with the member's name when validation
        /// fails.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
		public  int pk
		{
			get{ return _pk;}
			set{_pk=value;}
		}
        /// <summary>
        /// The initializer makes an unassigned instance read 0 here, but callers can still set null
        /// explicitly, so readers must handle both.
        /// </summary>
        private int? _i_check_pk= 0;
		public  int? i_check_pk
		{
			get{ return _i_check_pk;}
			set{_i_check_pk=value;}
		}
        private string _v_check_no;
        /// <summary>
        /// StringLength sets only a maximum, so null and empty strings pass; only strings longer
        /// than 255 characters produce the message.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_check_no
		{
			get{ return _v_check_no;}
			set{_v_check_no=value;}
		}
        /// <summary>
        /// Every decimal? field here starts at 0 and is set on its own; no property computes one
        /// amount or money value from another, so callers must keep related values consistent.
        /// </summary>
        private decimal? _f_sys_amount= 0;
		public  decimal? f_sys_amount
		{
			get{ return _f_sys_amount;}
			set{_f_sys_amount=value;}
		}
        private decimal? _f_sys_money= 0;
		public  decimal? f_sys_money
		{
			get{ return _f_sys_money;}
			set{_f_sys_money=value;}
		}
        private decimal? _f_offset= 0;
		public  decimal? f_offset
		{
			get{ return _f_offset;}
			set{_f_offset=value;}
		}
        private decimal? _f_offset_money= 0;
		public  decimal? f_offset_money
		{
			get{ return _f_offset_money;}
			set{_f_offset_money=value;}
		}
        private decimal? _f_cost_price= 0;
		public  decimal? f_cost_price
		{
			get{ return _f_cost_price;}
			set{_f_cost_price=value;}
		}
        private decimal? _f_cost_money= 0;
		public  decimal? f_cost_money
		{
			get{ return _f_cost_money;}
			set{_f_cost_money=value;}
		}
        private decimal? _f_inventory_amount= 0;
		public  decimal? f_inventory_amount
		{
			get{ return _f_inventory_amount;}
			set{_f_inventory_amount=value;}
		}
        private decimal? _f_inventory_money= 0;
		public  decimal? f_inventory_money
		{
			get{ return _f_inventory_money;}
			set{_f_inventory_money=value;}
		}
        private decimal? _f_retail_price= 0;
		public  decimal? f_retail_price
		{
			get{ return _f_retail_price;}
			set{_f_retail_price=value;}
		}
        private decimal? _f_retail_money= 0;
		public  decimal? f_retail_money
		{
			get{ return _f_retail_money;}
			set{_f_retail_money=value;}
		}
        private string _v_check_guid;
        /// <summary>
        /// Same 255-character limit as the other string fields; a value of exactly 255 characters
        /// is accepted.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_check_guid
		{
			get{ return _v_check_guid;}
			set{_v_check_guid=value;}
		}
        private int? _i_goods= 0;
		public  int? i_goods
		{
			get{ return _i_goods;}
			set{_i_goods=value;}
		}
        private string _v_goods;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_goods
		{
			get{ return _v_goods;}
			set{_v_goods=value;}
		}
        private string _v_goods_guid;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_goods_guid
		{
			get{ return _v_goods_guid;}
			set{_v_goods_guid=value;}
		}
        private string _v_barcode;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_barcode
		{
			get{ return _v_barcode;}
			set{_v_barcode=value;}
		}
        private string _v_unit_name;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_unit_name
		{
			get{ return _v_unit_name;}
			set{_v_unit_name=value;}
		}
        /// <summary>
        /// Starts at 0 like the other nullable ints; the class does not check this value against
        /// v_operate.
        /// </summary>
        private int? _i_operate= 0;
		public  int? i_operate
		{
			get{ return _i_operate;}
			set{_i_operate=value;}
		}
        private string _v_operate;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_operate
		{
			get{ return _v_operate;}
			set{_v_operate=value;}
		}
        /// <summary>
        /// Only stored here; nothing in this class acts on or filters by this value.
        /// </summary>
        private int? _i_delete= 0;
		public  int? i_delete
		{
			get{ return _i_delete;}
			set{_i_delete=value;}
		}
    }
}
