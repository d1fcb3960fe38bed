/*
 * Holds one item price scheme record as a plain object whose public properties each read and write
 * a private backing field, with no logic of their own. The only rules are DataAnnotations
 * attributes, so limits such as required fields and the 255-character caps take effect only when a
 * validator reads them, for example Validator.TryValidateObject. Assigning a missing or over-long
 * value through a setter succeeds without error.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{   
	///<summary>
	///base_item_price_scheme
	///</summary>
    public class base_item_price_scheme
    {
        /// <summary>
        /// Starts ten nullable numeric properties at zero, so a fresh instance reports 0 rather
        /// than null for them; pk keeps 0, and the strings and t_create_time keep null.
        /// </summary>
        public base_item_price_scheme()
        {
			this.i_enable =0;
			this.i_item_pk =0;
			this.f_item_price =0M;
			this.f_item_scheme_price =0M;
			this.f_amount =0;
			this.i_pay_auto_mode =0;
			this.i_pay_type =0;
			this.i_operator_pk =0;
			this.i_enable_server_comm =0;
			this.i_enable_mark_comm =0;
        }
        
        		private int _pk;
        /// <summary>
        /// Required never fails here, because an int cannot be null; an unset pk passes validation
        /// and reads 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
		public int pk
		{
		    get{return _pk;}
		    set
            {
                _pk=value;
            }
		}
        
        		private string _v_no;
		/// <summary>
		/// Unlike the other strings, v_no is required: null, empty or whitespace-only text fails,
		/// and text over 255 characters fails StringLength; {0} in each message is replaced with
		/// the property's display name.
		/// </summary>
		[Required(ErrorMessage = "您需要填写{0}！")]
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_no
		{
		    get{return _v_no;}
		    set
            {
                _v_no=value;
            }
		}
        
        		/// <summary>
        		/// Left null by the constructor; StringLength accepts null, so only text over 255
        		/// characters is rejected.
        		/// </summary>
        		private string _v_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_name
		{
		    get{return _v_name;}
		    set
            {
                _v_name=value;
            }
		}
        
        		private Nullable<int> _i_enable;
		public Nullable<int> i_enable
		{
		    get{return _i_enable;}
		    set
            {
                _i_enable=value;
            }
		}
        
        		/// <summary>
        		/// Not set by the constructor, so it stays null until assigned; nothing here fills
        		/// in a creation time.
        		/// </summary>
        		private Nullable<DateTime> _t_create_time;
		public Nullable<DateTime> t_create_time
		{
		    get{return _t_create_time;}
		    set
            {
                _t_create_time=value;
            }
		}
        
        		private string _v_item_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_item_name
		{
		    get{return _v_item_name;}
		    set
            {
                _v_item_name=value;
            }
		}
        
        		private string _v_item_no;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_item_no
		{
		    get{return _v_item_no;}
		    set
            {
                _v_item_no=value;
            }
		}
        
        		private Nullable<int> _i_item_pk;
		public Nullable<int> i_item_pk
		{
		    get{return _i_item_pk;}
		    set
            {
                _i_item_pk=value;
            }
		}
        
        		private string _v_item_other_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_item_other_name
		{
		    get{return _v_item_other_name;}
		    set
            {
                _v_item_other_name=value;
            }
		}
        
        		/// <summary>
        		/// Starts at 0M from the constructor; price and scheme price are stored
        		/// independently, and no code here relates one to the other.
        		/// </summary>
        		private Nullable<Decimal> _f_item_price;
		public Nullable<Decimal> f_item_price
		{
		    get{return _f_item_price;}
		    set
            {
                _f_item_price=value;
            }
		}
        
        		private Nullable<Decimal> _f_item_scheme_price;
		public Nullable<Decimal> f_item_scheme_price
		{
		    get{return _f_item_scheme_price;}
		    set
            {
                _f_item_scheme_price=value;
            }
		}
        
        		/// <summary>
        		/// Holds a whole-number int, unlike the decimal price fields beside it, so an
        		/// amount such as 1.5 cannot be stored here.
        		/// </summary>
        		private Nullable<int> _f_amount;
		public Nullable<int> f_amount
		{
		    get{return _f_amount;}
		    set
            {
                _f_amount=value;
            }
		}
        
        		private Nullable<int> _i_pay_auto_mode;
		public Nullable<int> i_pay_auto_mode
		{
		    get{return _i_pay_auto_mode;}
		    set
            {
                _i_pay_auto_mode=value;
            }
		}
        
        		private Nullable<int> _i_pay_type;
		public Nullable<int> i_pay_type
		{
		    get{return _i_pay_type;}
		    set
            {
                _i_pay_type=value;
            }
		}
        
        		private string _v_pay_no;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_pay_no
		{
		    get{return _v_pay_no;}
		    set
            {
                _v_pay_no=value;
            }
		}
        
        		private string _v_pay_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_pay_name
		{
		    get{return _v_pay_name;}
		    set
            {
                _v_pay_name=value;
            }
		}
        
        		private string _v_ramart;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_ramart
		{
		    get{return _v_ramart;}
		    set
            {
                _v_ramart=value;
            }
		}
        
        		private Nullable<int> _i_operator_pk;
		public Nullable<int> i_operator_pk
		{
		    get{return _i_operator_pk;}
		    set
            {
                _i_operator_pk=value;
            }
		}
        
        		private string _v_operator_name;
		[StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public string v_operator_name
		{
		    get{return _v_operator_name;}
		    set
            {
                _v_operator_name=value;
            }
		}
        
        		/// <summary>
        		/// This and i_enable_mark_comm start at 0; the setters accept any int, since no
        		/// range attribute limits these values.
        		/// </summary>
        		private Nullable<int> _i_enable_server_comm;
		public Nullable<int> i_enable_server_comm
		{
		    get{return _i_enable_server_comm;}
		    set
            {
                _i_enable_server_comm=value;
            }
		}
        
        		private Nullable<int> _i_enable_mark_comm;
		public Nullable<int> i_enable_mark_comm
		{
		    get{return _i_enable_mark_comm;}
		    set
            {
                _i_enable_mark_comm=value;
            }
		}	}
}
