using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;

namespace GarviTro
{
    /// <summary>
    /// Class inv_supplier_info.
    /// </summary>
    public class inv_supplier_info
    {
        /// <summary>
        /// Required on a non-nullable int always passes, because pk holds 0 when never assigned; an
        /// unset key therefore shows up as 0 rather than as a validation error.
        /// </summary>
        private int _pk ;
        /// <summary>
        /// Gets or sets the pk.
        /// </summary>
        /// <value>pk.</value>
        /// 
        [Required(ErrorMessage = "您需要填写{0}！")]

        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// StringLength only limits length: null and empty strings pass, so v_no is optional here.
        /// A 256-character value fails, and "{0}" in the message is replaced by the member's
        /// display name.
        /// </summary>
        private string _v_no ;
        /// <summary>
        /// Gets or sets the v_no.
        /// </summary>
        /// <value>v_no.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }

        private string _v_short_name ;
        /// <summary>
        /// Gets or sets the v_short_name.
        /// </summary>
        /// <value>v_short_name.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_short_name
        {
            get { return _v_short_name; }
            set { _v_short_name = value; }
        }

        private string _v_name ;
        /// <summary>
        /// Gets or sets the v_name.
        /// </summary>
        /// <value>v_name.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }

        private string _v_contact_name ;
        /// <summary>
        /// Gets or sets the v_contact_name.
        /// </summary>
        /// <value>v_contact_name.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_contact_name
        {
            get { return _v_contact_name; }
            set { _v_contact_name = value; }
        }

        private string _v_telphone ;
        /// <summary>
        /// Gets or sets the v_telphone.
        /// </summary>
        /// <value>v_telphone.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_telphone
        {
            get { return _v_telphone; }
            set { _v_telphone = value; }
        }

        private string _v_mobelphone ;
        /// <summary>
        /// Gets or sets the v_mobelphone.
        /// </summary>
        /// <value>v_mobelphone.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_mobelphone
        {
            get { return _v_mobelphone; }
            set { _v_mobelphone = value; }
        }

        private string _v_address ;
        /// <summary>
        /// Gets or sets the v_address.
        /// </summary>
        /// <value>v_address.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_address
        {
            get { return _v_address; }
            set { _v_address = value; }
        }

        private string _v_bank_name ;
        /// <summary>
        /// Gets or sets the v_bank_name.
        /// </summary>
        /// <value>v_bank_name.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_bank_name
        {
            get { return _v_bank_name; }
            set { _v_bank_name = value; }
        }

        private string _v_bank_account ;
        /// <summary>
        /// Gets or sets the v_bank_account.
        /// </summary>
        /// <value>v_bank_account.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_bank_account
        {
            get { return _v_bank_account; }
            set { _v_bank_account = value; }
        }

        private string _v_tax_code ;
        /// <summary>
        /// Gets or sets the v_tax_code.
        /// </summary>
        /// <value>v_tax_code.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_tax_code
        {
            get { return _v_tax_code; }
            set { _v_tax_code = value; }
        }

        private string _v_company_attribute ;
        /// <summary>
        /// Gets or sets the v_company_attribute.
        /// </summary>
        /// <value>v_company_attribute.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_company_attribute
        {
            get { return _v_company_attribute; }
            set { _v_company_attribute = value; }
        }

        /// <summary>
        /// The three timestamps are nullable and the constructor leaves them unset, so a new record
        /// carries null until a caller assigns them; nothing in this class fills them in.
        /// </summary>
        private System.Nullable<DateTime> _t_record ;
        /// <summary>
        /// Gets or sets the t_record.
        /// </summary>
        /// <value>t_record.</value>
        
        public System.Nullable<DateTime> t_record
        {
            get { return _t_record; }
            set { _t_record = value; }
        }

        private System.Nullable<DateTime> _t_modify ;
        /// <summary>
        /// Gets or sets the t_modify.
        /// </summary>
        /// <value>t_modify.</value>
        
        public System.Nullable<DateTime> t_modify
        {
            get { return _t_modify; }
            set { _t_modify = value; }
        }

        private System.Nullable<DateTime> _t_create_time ;
        /// <summary>
        /// Gets or sets the t_create_time.
        /// </summary>
        /// <value>t_create_time.</value>
        
        public System.Nullable<DateTime> t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }

        private string _v_remark ;
        /// <summary>
        /// Gets or sets the v_remark.
        /// </summary>
        /// <value>v_remark.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }

        /// <summary>
        /// The nullable ints start at 0 in the constructor, so a fresh record never reports null
        /// for them. Null appears only when a caller or a loaded row sets it explicitly.
        /// </summary>
        private System.Nullable<int> _i_deal_style ;
        /// <summary>
        /// Gets or sets the i_deal_style.
        /// </summary>
        /// <value>i_deal_style.</value>
        
        public System.Nullable<int> i_deal_style
        {
            get { return _i_deal_style; }
            set { _i_deal_style = value; }
        }

        /// <summary>
        /// i_operator_pk and v_operator are set independently; nothing here keeps the name matched
        /// to the key, so a caller changing one must update the other.
        /// </summary>
        private System.Nullable<int> _i_operator_pk ;
        /// <summary>
        /// Gets or sets the i_operator_pk.
        /// </summary>
        /// <value>i_operator_pk.</value>
        
        public System.Nullable<int> i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }

        private string _v_operator ;
        /// <summary>
        /// Gets or sets the v_operator.
        /// </summary>
        /// <value>v_operator.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_operator
        {
            get { return _v_operator; }
            set { _v_operator = value; }
        }

        /// <summary>
        /// i_supplier_type and v_supplier_type are stored side by side with no link enforced in
        /// this class. After a change to the numeric code, the text must be refreshed or the two
        /// will disagree.
        /// </summary>
        private System.Nullable<int> _i_supplier_type ;
        /// <summary>
        /// Gets or sets the i_supplier_type.
        /// </summary>
        /// <value>i_supplier_type.</value>
        
        public System.Nullable<int> i_supplier_type
        {
            get { return _i_supplier_type; }
            set { _i_supplier_type = value; }
        }

        private string _v_supplier_type ;
        /// <summary>
        /// Gets or sets the v_supplier_type.
        /// </summary>
        /// <value>v_supplier_type.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_supplier_type
        {
            get { return _v_supplier_type; }
            set { _v_supplier_type = value; }
        }

        /// <summary>
        /// The area code and area text follow the same pattern as the supplier type pair: both are
        /// kept, neither is derived from the other, and both must be written together.
        /// </summary>
        private System.Nullable<int> _i_supplier_area ;
        /// <summary>
        /// Gets or sets the i_supplier_area.
        /// </summary>
        /// <value>i_supplier_area.</value>
        
        public System.Nullable<int> i_supplier_area
        {
            get { return _i_supplier_area; }
            set { _i_supplier_area = value; }
        }

        private string _v_supplier_area ;
        /// <summary>
        /// Gets or sets the v_supplier_area.
        /// </summary>
        /// <value>v_supplier_area.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_supplier_area
        {
            get { return _v_supplier_area; }
            set { _v_supplier_area = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="inv_supplier_info"/> class.
        /// </summary>
        public inv_supplier_info()
        {
            _i_deal_style = 0;
            _i_operator_pk = 0;
            _i_supplier_type = 0;
            _i_supplier_area = 0;
        }
    }
}
