using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Spatial;

namespace GarviTro
{
    /// <summary>
    /// Class inv_transfer.
    /// </summary>
    public class inv_transfer
    {
        /// <summary>
        /// Required cannot reject an int; an unassigned transfer key reads as 0.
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

        /// <summary>
        /// v_guid is kept as a plain string with only a length limit, so any text up to 255
        /// characters, including null, is accepted; its format is not checked.
        /// </summary>
        private string _v_guid ;
        /// <summary>
        /// Gets or sets the v_guid.
        /// </summary>
        /// <value>v_guid.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_guid
        {
            get { return _v_guid; }
            set { _v_guid = value; }
        }

        /// <summary>
        /// Both warehouse codes start at 0 and are not compared with each other, so nothing here
        /// stops the input and output warehouse from being equal.
        /// </summary>
        private System.Nullable<int> _i_input_warehouse ;
        /// <summary>
        /// Gets or sets the i_input_warehouse.
        /// </summary>
        /// <value>i_input_warehouse.</value>
        
        public System.Nullable<int> i_input_warehouse
        {
            get { return _i_input_warehouse; }
            set { _i_input_warehouse = value; }
        }

        private System.Nullable<int> _i_output_warehouse ;
        /// <summary>
        /// Gets or sets the i_output_warehouse.
        /// </summary>
        /// <value>i_output_warehouse.</value>
        
        public System.Nullable<int> i_output_warehouse
        {
            get { return _i_output_warehouse; }
            set { _i_output_warehouse = value; }
        }

        /// <summary>
        /// The warehouse names sit beside the numeric codes without being derived from them. Change
        /// both the code and its name together.
        /// </summary>
        private string _v_input_warehouse ;
        /// <summary>
        /// Gets or sets the v_input_warehouse.
        /// </summary>
        /// <value>v_input_warehouse.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_input_warehouse
        {
            get { return _v_input_warehouse; }
            set { _v_input_warehouse = value; }
        }

        private string _v_output_warehouse ;
        /// <summary>
        /// Gets or sets the v_output_warehouse.
        /// </summary>
        /// <value>v_output_warehouse.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_output_warehouse
        {
            get { return _v_output_warehouse; }
            set { _v_output_warehouse = value; }
        }

        /// <summary>
        /// i_audit and v_audit form a code and text pair, and t_audit is separate again. None of
        /// the three is set from the others, so an audit step must write all that apply.
        /// </summary>
        private System.Nullable<int> _i_audit ;
        /// <summary>
        /// Gets or sets the i_audit.
        /// </summary>
        /// <value>i_audit.</value>
        
        public System.Nullable<int> i_audit
        {
            get { return _i_audit; }
            set { _i_audit = value; }
        }

        private string _v_audit ;
        /// <summary>
        /// Gets or sets the v_audit.
        /// </summary>
        /// <value>v_audit.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_audit
        {
            get { return _v_audit; }
            set { _v_audit = value; }
        }

        /// <summary>
        /// i_state starts at 0 in a new transfer. The meaning of each value lives outside this
        /// class, and no range is checked here.
        /// </summary>
        private System.Nullable<int> _i_state ;
        /// <summary>
        /// Gets or sets the i_state.
        /// </summary>
        /// <value>i_state.</value>
        
        public System.Nullable<int> i_state
        {
            get { return _i_state; }
            set { _i_state = value; }
        }

        /// <summary>
        /// i_operate and v_operate are another code and name pair with no link enforced in this
        /// class.
        /// </summary>
        private System.Nullable<int> _i_operate ;
        /// <summary>
        /// Gets or sets the i_operate.
        /// </summary>
        /// <value>i_operate.</value>
        
        public System.Nullable<int> i_operate
        {
            get { return _i_operate; }
            set { _i_operate = value; }
        }

        private string _v_operate ;
        /// <summary>
        /// Gets or sets the v_operate.
        /// </summary>
        /// <value>v_operate.</value>
        /// 
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]

        public string v_operate
        {
            get { return _v_operate; }
            set { _v_operate = value; }
        }

        /// <summary>
        /// t_mark and t_audit stay null until assigned, because the constructor does not touch
        /// them.
        /// </summary>
        private System.Nullable<DateTime> _t_mark ;
        /// <summary>
        /// Gets or sets the t_mark.
        /// </summary>
        /// <value>t_mark.</value>
        
        public System.Nullable<DateTime> t_mark
        {
            get { return _t_mark; }
            set { _t_mark = value; }
        }

        private System.Nullable<DateTime> _t_audit ;
        /// <summary>
        /// Gets or sets the t_audit.
        /// </summary>
        /// <value>t_audit.</value>
        
        public System.Nullable<DateTime> t_audit
        {
            get { return _t_audit; }
            set { _t_audit = value; }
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
        /// Initializes a new instance of the <see cref="inv_transfer"/> class.
        /// </summary>
        public inv_transfer()
        {
            _i_input_warehouse = 0;
            _i_output_warehouse = 0;
            _i_audit = 0;
            _i_state = 0;
            _i_operate = 0;
        }
    }
}
