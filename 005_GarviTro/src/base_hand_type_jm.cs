/*
 * Holds one money total recorded against a hand type, with operator pk and name and a creation
 * time, as a plain property bag whose rules live only in attributes. The constructor sets
 * i_hand_type_pk, f_total_money and i_operator_pk to 0, so only t_create_time and v_operator_name
 * start null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 对象表示描述
    /// </summary>
    public class base_hand_type_jm
    {
        private int _pk;
        private int? _i_hand_type_pk;
        private decimal? _f_total_money;
        private DateTime? _t_create_time;
        private int? _i_operator_pk;
        private string _v_operator_name;
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_hand_type_jm()
        {
            _i_hand_type_pk = 0;
            // 0M gives a decimal zero, so adding this decimal? to another one yields that value
            // instead of null, which a null operand would produce.
            _f_total_money = 0M;
            _i_operator_pk = 0;
        }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        public int? i_hand_type_pk
        {
            get { return _i_hand_type_pk; }
            set { _i_hand_type_pk = value; }
        }
        public decimal? f_total_money
        {
            get { return _f_total_money; }
            set { _f_total_money = value; }
        }
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }
    }
 }
