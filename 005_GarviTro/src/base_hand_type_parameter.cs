/*
 * Groups printer-related settings of one hand type into a plain data object: printer name, type,
 * amount, merge and page-selection values, plus a mac string, the operator and a creation time.
 * Each private field backs one get/set property with no logic, and the only rules are the
 * DataAnnotations attributes, checked when a caller runs validation. A new instance has every
 * nullable int at 0, while all four strings and t_create_time stay null.
 */
using System;
using System.Data.Linq.Mapping;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Linq.Expressions;

namespace GarviTro
{
    public class base_hand_type_parameter
    {
        private int _pk;
        private int? _i_hand_type_pk;
        private string _v_hand_type_name;
        private int? _i_printer_selsect_page;
        private string _v_printer_name;
        private int? _i_printer_type;
        private int? _i_printer_amount;
        private int? _i_merge_printer;
        private string _v_mac;
        private DateTime? _t_create_time;
        private int? _i_operater_pk;
        private string _v_operater;
        private int? _i_type;
        /// <summary>
        /// 构造函数
        /// </summary>
        public base_hand_type_parameter()
        {
            // All seven nullable ints get 0 here, so for example i_merge_printer or i_type on a
            // fresh object reads 0, not null.
            _i_hand_type_pk = 0;
            _i_printer_selsect_page = 0;
            _i_printer_type = 0;
            _i_printer_amount = 0;
            _i_merge_printer = 0;
            _i_operater_pk = 0;
            _i_type = 0;
        }
        /// <summary>
        /// pk is a non-nullable int, so Required never sees null here and accepts an unset value of
        /// 0; {0} in the message takes the property's display name.
        /// </summary>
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
        /// <summary>
        /// StringLength counts characters and lets null through, so a missing name passes, while a
        /// 256-character name fails with the message built from this template.
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_hand_type_name
        {
            get { return _v_hand_type_name; }
            set { _v_hand_type_name = value; }
        }
        public int? i_printer_selsect_page
        {
            get { return _i_printer_selsect_page; }
            set { _i_printer_selsect_page = value; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_printer_name
        {
            get { return _v_printer_name; }
            set { _v_printer_name = value; }
        }
        public int? i_printer_type
        {
            get { return _i_printer_type; }
            set { _i_printer_type = value; }
        }
        public int? i_printer_amount
        {
            get { return _i_printer_amount; }
            set { _i_printer_amount = value; }
        }
        public int? i_merge_printer
        {
            get { return _i_merge_printer; }
            set { _i_merge_printer = value; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_mac
        {
            get { return _v_mac; }
            set { _v_mac = value; }
        }
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        public int? i_operater_pk
        {
            get { return _i_operater_pk; }
            set { _i_operater_pk = value; }
        }
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get { return _v_operater; }
            set { _v_operater = value; }
        }
        public int? i_type
        {
            get { return _i_type; }
            set { _i_type = value; }
        }
    }
}
