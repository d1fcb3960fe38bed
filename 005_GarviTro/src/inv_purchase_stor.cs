/*
 * Holds one record as plain properties over private fields, with no logic beyond get and set.
 * Nullable ints start at 0, strings and t_audit start at null, and the two non-nullable members
 * default to their type's default value. The Required and StringLength attributes are checked only
 * by a DataAnnotations validator or model binder, never on assignment.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace GarviTro
{
    ///<summary>
    ///inv_purchase_stor
    ///</summary>
    public  class inv_purchase_stor
    {
		private int _pk;
        /// <summary>
        /// Since pk is a non-nullable int, Required is always satisfied, even by 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
		public  int pk
		{
			get{ return _pk;}
			set{_pk=value;}
		}
        private string _v_no;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_no
		{
			get{ return _v_no;}
			set{_v_no=value;}
		}
        private int? _i_supplier_pk= 0;
		public  int? i_supplier_pk
		{
			get{ return _i_supplier_pk;}
			set{_i_supplier_pk=value;}
		}
        private string _v_supplier;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_supplier
		{
			get{ return _v_supplier;}
			set{_v_supplier=value;}
		}
        private int? _i_auditor= 0;
		public  int? i_auditor
		{
			get{ return _i_auditor;}
			set{_i_auditor=value;}
		}
        private string _v_auditor;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_auditor
		{
			get{ return _v_auditor;}
			set{_v_auditor=value;}
		}
        /// <summary>
        /// Has no initializer, so it stays null until a value is assigned.
        /// </summary>
        private DateTime? _t_audit;
		public  DateTime? t_audit
		{
			get{ return _t_audit;}
			set{_t_audit=value;}
		}
        private DateTime _t_make;
        /// <summary>
        /// DateTime is a value type, so Required never fails here; an unset instance holds
        /// default(DateTime), which is DateTime.MinValue, rather than null.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
		public  DateTime t_make
		{
			get{ return _t_make;}
			set{_t_make=value;}
		}
        private string _v_remark;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_remark
		{
			get{ return _v_remark;}
			set{_v_remark=value;}
		}
        /// <summary>
        /// Defaults to 0; the class assigns no meaning to particular values.
        /// </summary>
        private int? _i_state= 0;
		public  int? i_state
		{
			get{ return _i_state;}
			set{_i_state=value;}
		}
        private int? _i_warehouse_pk= 0;
		public  int? i_warehouse_pk
		{
			get{ return _i_warehouse_pk;}
			set{_i_warehouse_pk=value;}
		}
        private string _v_warehouse;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_warehouse
		{
			get{ return _v_warehouse;}
			set{_v_warehouse=value;}
		}
        private int? _i_settleaccounts= 0;
		public  int? i_settleaccounts
		{
			get{ return _i_settleaccounts;}
			set{_i_settleaccounts=value;}
		}
        private int? _i_operator_pk= 0;
		public  int? i_operator_pk
		{
			get{ return _i_operator_pk;}
			set{_i_operator_pk=value;}
		}
        private string _v_operator;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
		public  string v_operator
		{
			get{ return _v_operator;}
			set{_v_operator=value;}
		}
        private int _i_document_type;
        /// <summary>
        /// As with pk, Required cannot fail on a non-nullable int, so an unset document type simply
        /// reads 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
		public  int i_document_type
		{
			get{ return _i_document_type;}
			set{_i_document_type=value;}
		}
    }
}
