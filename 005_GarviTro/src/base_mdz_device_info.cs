/*
 * Holds one device info record as a plain object: each public property reads and writes a private
 * backing field, and the constructor zeroes ten nullable ints. The only rules are DataAnnotations
 * attributes, Required on pk and a 256-character cap on the strings, which apply only when a
 * validator inspects the object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{   
	///<summary>
	///base_mdz_device_info
	///</summary>
    public class base_mdz_device_info
    {
        /// <summary>
        /// Leaves pk at 0 and the strings and all three DateTime properties null; only the listed
        /// nullable ints become 0.
        /// </summary>
        public base_mdz_device_info()
        {
			this.i_operator_pk =0;
			this.i_door_flag =0;
			this.i_mdz_info_pk =0;
			this.i_pay_card_type =0;
			this.i_member_type =0;
			this.i_server_times =0;
			this.i_binding_hours =0;
			this.i_web_id =0;
			this.i_version =0;
			this.i_hand_type =0;
        }
        
        		private int _pk;
        /// <summary>
        /// As an int, pk can never be null, so this Required check always passes.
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
        
        		private Nullable<int> _i_operator_pk;
		public Nullable<int> i_operator_pk
		{
		    get{return _i_operator_pk;}
		    set
            {
                _i_operator_pk=value;
            }
		}
        
        		private Nullable<DateTime> _t_create_time;
		public Nullable<DateTime> t_create_time
		{
		    get{return _t_create_time;}
		    set
            {
                _t_create_time=value;
            }
		}
        
        		private string _v_operator;
		/// <summary>
		/// The string caps in this class are 256 characters, one more than the 255 used in
		/// base_item_price_scheme; null passes StringLength.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_operator
		{
		    get{return _v_operator;}
		    set
            {
                _v_operator=value;
            }
		}
        
        		private string _v_no;
		/// <summary>
		/// v_no carries no Required attribute in this class, so a null or empty value passes
		/// validation.
		/// </summary>
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_no
		{
		    get{return _v_no;}
		    set
            {
                _v_no=value;
            }
		}
        
        		private Nullable<int> _i_door_flag;
		public Nullable<int> i_door_flag
		{
		    get{return _i_door_flag;}
		    set
            {
                _i_door_flag=value;
            }
		}
        
        		private Nullable<int> _i_mdz_info_pk;
		public Nullable<int> i_mdz_info_pk
		{
		    get{return _i_mdz_info_pk;}
		    set
            {
                _i_mdz_info_pk=value;
            }
		}
        
        		private Nullable<int> _i_pay_card_type;
		public Nullable<int> i_pay_card_type
		{
		    get{return _i_pay_card_type;}
		    set
            {
                _i_pay_card_type=value;
            }
		}
        
        		/// <summary>
        		/// Typed as string, so any text up to 256 characters is accepted here, not only
        		/// digits.
        		/// </summary>
        		private string _v_hand_service_pk;
		[StringLength(256, ErrorMessage = "{0}长度不能超过256")]
		public string v_hand_service_pk
		{
		    get{return _v_hand_service_pk;}
		    set
            {
                _v_hand_service_pk=value;
            }
		}
        
        		private Nullable<int> _i_member_type;
		public Nullable<int> i_member_type
		{
		    get{return _i_member_type;}
		    set
            {
                _i_member_type=value;
            }
		}
        
        		private Nullable<int> _i_server_times;
		public Nullable<int> i_server_times
		{
		    get{return _i_server_times;}
		    set
            {
                _i_server_times=value;
            }
		}
        
        		private Nullable<int> _i_binding_hours;
		public Nullable<int> i_binding_hours
		{
		    get{return _i_binding_hours;}
		    set
            {
                _i_binding_hours=value;
            }
		}
        
        		/// <summary>
        		/// The start and end times are independent nullable values; nothing here checks
        		/// that t_end_time falls after t_start_time or derives either from i_binding_hours.
        		/// </summary>
        		private Nullable<DateTime> _t_start_time;
		public Nullable<DateTime> t_start_time
		{
		    get{return _t_start_time;}
		    set
            {
                _t_start_time=value;
            }
		}
        
        		private Nullable<DateTime> _t_end_time;
		public Nullable<DateTime> t_end_time
		{
		    get{return _t_end_time;}
		    set
            {
                _t_end_time=value;
            }
		}
        
        		private Nullable<int> _i_web_id;
		public Nullable<int> i_web_id
		{
		    get{return _i_web_id;}
		    set
            {
                _i_web_id=value;
            }
		}
        
        		/// <summary>
        		/// Starts at 0; the setter only stores what it is given, so any change to it must
        		/// come from the caller.
        		/// </summary>
        		private Nullable<int> _i_version;
		public Nullable<int> i_version
		{
		    get{return _i_version;}
		    set
            {
                _i_version=value;
            }
		}
        
        		private Nullable<int> _i_hand_type;
		public Nullable<int> i_hand_type
		{
		    get{return _i_hand_type;}
		    set
            {
                _i_hand_type=value;
            }
		}	}
}
