/*
 * Holds one record as a mutable data object, where each property reads and writes its own private
 * field with no other logic. The DataAnnotations attributes only declare rules, and those rules
 * apply only when a validator is run over the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace GarviTro
{
    public class mem_goodtype_integration_rule
    {
        private string _v_hy_lx_no;
        private string _v_cpdl_no;
        private decimal? _f_xiaofei_money;
        private decimal? _f_jifei_value;
        private int _pk;
        private int? _i_delete;
        private DateTime? _t_create_time;
        private string _v_cpxl_no;
        private string _v_cpdl_name;
        private int? _i_type;
        private int? _i_good_type_pk;

        /// <summary>
        /// StringLength accepts null and rejects only strings longer than 256 characters. The {0}
        /// in the message is filled with the member's display name.
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no { get => _v_hy_lx_no; set => _v_hy_lx_no = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_cpdl_no { get => _v_cpdl_no; set => _v_cpdl_no = value; }
        public decimal? f_xiaofei_money { get => _f_xiaofei_money; set => _f_xiaofei_money = value; }
        public decimal? f_jifei_value { get => _f_jifei_value; set => _f_jifei_value = value; }
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get => _pk; set => this._pk = value; }
        public int? i_delete { get => _i_delete; set => _i_delete = value; }
        public DateTime? t_create_time { get => _t_create_time; set => _t_create_time = value; }
        /// <summary>
        /// This field allows up to 4000 characters, while the other strings here allow 256.
        /// </summary>
        [StringLength(4000, ErrorMessage = "{0}长度不能超过4000")]
        public string v_cpxl_no { get => _v_cpxl_no; set => _v_cpxl_no = value; }
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_cpdl_name { get => _v_cpdl_name; set => _v_cpdl_name = value; }
        public int? i_type { get => _i_type; set => _i_type = value; }
        public int? i_good_type_pk { get => _i_good_type_pk; set => _i_good_type_pk = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public mem_goodtype_integration_rule()
        {
            // The nullable numbers start at zero instead of null. t_create_time and the strings
            // stay null, and pk stays 0.
            f_xiaofei_money = (decimal)0;
            this.f_jifei_value = 0;
            i_delete = 0;
            i_type = 0;
            i_good_type_pk = 0;
        }
    }
}
