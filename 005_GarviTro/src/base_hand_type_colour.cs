/*
 * Holds one colour entry for a hand type as a plain data object. Each private field backs one
 * get/set property with no logic, and its only rules are the DataAnnotations attributes, which
 * apply only when a caller runs validation. A new instance has i_hand_type_pk and i_status at 0,
 * while t_create_time and both strings stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 对象表示描述
    /// </summary>
    public class base_hand_type_colour
    {
        private int _pk;
        private string _v_hand_type_no;       
        private DateTime? _t_create_time;    
        private int? _i_hand_type_pk;     
        private int? _i_status;       
        private string _v_colour;
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_hand_type_colour()
        {
            // These start at 0 rather than null, so reading them straight after construction gives
            // 0 unless a caller assigns null.
            _i_hand_type_pk = 0;
            _i_status = 0;
        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        /// <summary>
        /// StringLength lets null through, so a missing v_hand_type_no passes; a string of 51 or
        /// more characters fails.
        /// </summary>
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string v_hand_type_no
        {
            get { return _v_hand_type_no; }
            set { _v_hand_type_no = value; }
        }
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        public int? i_hand_type_pk
        {
            get { return _i_hand_type_pk; }
            set { _i_hand_type_pk = value; }
        }
        public int? i_status
        {
            get { return _i_status; }
            set { _i_status = value; }
        }
        [StringLength(50, ErrorMessage = "{0}长度不能超过50")]
        public string v_colour
        {
            get { return _v_colour; }
            set { _v_colour = value; }
        }
    }
 }
