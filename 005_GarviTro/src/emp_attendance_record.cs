/*
 * Holds one attendance entry as a plain data object whose public properties only read and write
 * private backing fields. The constructor sets every nullable number to zero and every timestamp
 * to the local clock, so a new instance has no nulls in those fields until a caller assigns one.
 * The validation attributes do nothing alone; they apply only when a validator such as
 * Validator.TryValidateObject or a model binder checks the object.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{

    /// <summary>
    /// 考勤记录
    /// </summary>
    public class emp_attendance_record
    {
        private int _pk;
        /// <summary>
        /// An int can never be null, so Required always passes here, and a pk of 0 counts as filled
        /// in.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        private int? _i_operater_pk = default(int?);
        public int? i_operater_pk
        {
            get { return _i_operater_pk; }
            set { _i_operater_pk = value; }
        }
        private string _v_operater_name;
        /// <summary>
        /// StringLength allows up to 255 characters and lets null through. {0} becomes the display
        /// name, which is the property name because no Display attribute is set.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater_name
        {
            get { return _v_operater_name; }
            set { _v_operater_name = value; }
        }
        private DateTime? _t_create_time = default(DateTime?);
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        private int? _i_emp_pk = default(int?);
        public int? i_emp_pk
        {
            get { return _i_emp_pk; }
            set { _i_emp_pk = value; }
        }
        private string _v_emp_no;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_emp_no
        {
            get { return _v_emp_no; }
            set { _v_emp_no = value; }
        }
        private string _v_emp_name;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_emp_name
        {
            get { return _v_emp_name; }
            set { _v_emp_name = value; }
        }
        /// <summary>
        /// The constructor seeds this with 0m, so it reads as zero rather than null on a new
        /// record.
        /// </summary>
        private decimal? _f_qj_time = default(decimal?);
        public decimal? f_qj_time
        {
            get { return _f_qj_time; }
            set { _f_qj_time = value; }
        }
        private DateTime? _t_dk_time = default(DateTime?);
        public DateTime? t_dk_time
        {
            get { return _t_dk_time; }
            set { _t_dk_time = value; }
        }
        private DateTime? _t_qj_ks_time = default(DateTime?);
        public DateTime? t_qj_ks_time
        {
            get { return _t_qj_ks_time; }
            set { _t_qj_ks_time = value; }
        }
        private DateTime? _t_qj_js_time = default(DateTime?);
        public DateTime? t_qj_js_time
        {
            get { return _t_qj_js_time; }
            set { _t_qj_js_time = value; }
        }
        private int? _i_status = default(int?);
        public int? i_status
        {
            get { return _i_status; }
            set { _i_status = value; }
        }
        private string _v_remark;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }
        public emp_attendance_record()
        {
            _i_operater_pk = 0;
            // Each DateTime.Now call reads the local clock again, so the four timestamps set here
            // can differ by a few ticks and carry no time zone offset.
            _t_create_time = DateTime.Now;
            _i_emp_pk = 0;
            _f_qj_time = 0m;
            _t_dk_time = DateTime.Now;
            _t_qj_ks_time = DateTime.Now;
            _t_qj_js_time = DateTime.Now;
            // A status of 0 is the starting value for every new record; the code gives no meaning
            // to other values.
            _i_status = 0;
        }
    }
}
