/*
 * Holds one record for a room, linking it to a staff member and to an operator by pk, number and
 * name. The constructor zeroes the five nullable ints but sets none of the three timestamps, so
 * t_check_time, t_clear_time and t_create_time stay null until assigned. The explicit properties
 * carry the same Required and 255-character StringLength rules as the attendance record. v_remark
 * and v_memo are auto-properties with no length limit.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace GarviTro
{

    /// <summary>
    /// 清扫记录
    /// </summary>
    public class emp_clear_record
    {
        private int _pk;
        /// <summary>
        /// Required here can never fail, because pk is a non-nullable int and defaults to 0.
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        private int? _i_room_pk = default(int?);
        public int? i_room_pk
        {
            get { return _i_room_pk; }
            set { _i_room_pk = value; }
        }
        private string _v_room_name;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_name
        {
            get { return _v_room_name; }
            set { _v_room_name = value; }
        }
        private string _v_room_no;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_room_no
        {
            get { return _v_room_no; }
            set { _v_room_no = value; }
        }
        private int? _i_staff_pk = default(int?);
        public int? i_staff_pk
        {
            get { return _i_staff_pk; }
            set { _i_staff_pk = value; }
        }
        private string _v_staff_name;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_staff_name
        {
            get { return _v_staff_name; }
            set { _v_staff_name = value; }
        }
        private string _v_staff_no;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_staff_no
        {
            get { return _v_staff_no; }
            set { _v_staff_no = value; }
        }
        private DateTime? _t_check_time = default(DateTime?);
        public DateTime? t_check_time
        {
            get { return _t_check_time; }
            set { _t_check_time = value; }
        }
        private DateTime? _t_clear_time = default(DateTime?);
        public DateTime? t_clear_time
        {
            get { return _t_clear_time; }
            set { _t_clear_time = value; }
        }
        private DateTime? _t_create_time = default(DateTime?);
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        /// <summary>
        /// i_clear_time is an int, while t_clear_time above is a DateTime, so the two hold separate
        /// values. The constructor sets this one to 0.
        /// </summary>
        private int? _i_clear_time = default(int?);
        public int? i_clear_time
        {
            get { return _i_clear_time; }
            set { _i_clear_time = value; }
        }
        /// <summary>
        /// A type of 0 is the default for every new record; the code gives no meaning to other
        /// values.
        /// </summary>
        private int? _i_type = default(int?);
        public int? i_type
        {
            get { return _i_type; }
            set { _i_type = value; }
        }
        private int? _i_operator_pk = default(int?);
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }
        private string _v_operator_name;
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }
        public emp_clear_record()
        {
            // All three DateTime? fields are left null here, so code that reads them must check
            // HasValue before using .Value.
            _i_room_pk = 0;
            _i_staff_pk = 0;
            _i_clear_time = 0;
            _i_type = 0;
            _i_operator_pk = 0;
        }
        /// <summary>
        /// Unlike the string properties above, v_remark and v_memo have no StringLength attribute,
        /// so validation accepts strings of any length. Both default to null.
        /// </summary>
        public string v_remark { get; set; }
        public string v_memo { get; set; }
    }
}
