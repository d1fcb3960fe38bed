/*
 * Holds one category line of a shift's goods summary: a shift id in i_jb_pk, v_dl_* and v_xl_*
 * codes and names with an amount and a spend figure for each, and the operator with a creation
 * time. The constructor zeroes the id, the four decimal figures and the operator id through their
 * setters, leaving strings and t_create_time null. Properties are bare wrappers over private
 * fields, with limits only in DataAnnotations attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarviTro
{
    /// <summary>
    /// 班次商品子表
    /// </summary>
    public class emp_shift_good_item
    {
        /// <summary>
        /// After construction the dl and xl figures all read 0m, so adding a row's amounts to a
        /// total never yields null unless a caller sets null.
        /// </summary>
        public emp_shift_good_item()
        {
            // i_jb_pk is an int like emp_shift.pk; starting at 0 instead of null means an
            // unassigned row still carries a numeric id.
            i_jb_pk = 0;
            f_dl_amount = 0;
            f_dl_xiaofei_money = 0;
            f_xl_amount = 0;
            f_xl_xiaofei_money = 0;
            // The operator id starts at 0 while v_operator_name stays null, so a new row has an id
            // but no name.
            i_operator_pk = 0;
        }

        private int? _i_jb_pk;
        private string _v_dl_no;
        private string _v_dl_name;
        private string _v_xl_no;
        private string _v_xl_name;
        private decimal? _f_dl_amount;
        private decimal? _f_dl_xiaofei_money;
        private decimal? _f_xl_amount;
        private decimal? _f_xl_xiaofei_money;
        private int? _i_operator_pk;
        private string _v_operator_name;
        /// <summary>
        /// The constructor leaves this null; nothing in this class stamps the time.
        /// </summary>
        private DateTime? _t_create_time;
        /// <summary>
        /// This non-nullable key defaults to 0, so its Required check passes even when never
        /// assigned.
        /// </summary>
        private int _pk;

        /// <summary>
        /// 班次ID
        /// </summary>
        public int? i_jb_pk { get => _i_jb_pk; set => _i_jb_pk = value; }
        /// <summary>
        /// 大类编号
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dl_no { get => _v_dl_no; set => _v_dl_no = value; }
        /// <summary>
        /// 大类名称
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dl_name { get => _v_dl_name; set => _v_dl_name = value; }
        /// <summary>
        /// 小类编号
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_xl_no { get => _v_xl_no; set => _v_xl_no = value; }
        /// <summary>
        /// 小类名称
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_xl_name { get => _v_xl_name; set => _v_xl_name = value; }
        /// <summary>
        /// 大类金额（应收，实收，服务费根据配置确定）
        /// </summary>
        public decimal? f_dl_amount { get => _f_dl_amount; set => _f_dl_amount = value; }
        /// <summary>
        /// 大类消费额
        /// </summary>
        public decimal? f_dl_xiaofei_money { get => _f_dl_xiaofei_money; set => _f_dl_xiaofei_money = value; }
        /// <summary>
        /// 小类金额（应收，实收，服务费根据配置确定）
        /// </summary>
        public decimal? f_xl_amount { get => _f_xl_amount; set => _f_xl_amount = value; }
        /// <summary>
        /// 小类消费额
        /// </summary>
        public decimal? f_xl_xiaofei_money { get => _f_xl_xiaofei_money; set => _f_xl_xiaofei_money = value; }
        /// <summary>
        /// 操作人id
        /// </summary>
        public int? i_operator_pk { get => _i_operator_pk; set => _i_operator_pk = value; }
        /// <summary>
        /// 操作人
        /// </summary>

        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name { get => _v_operator_name; set => _v_operator_name = value; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime? t_create_time { get => _t_create_time; set => _t_create_time = value; }
        /// <summary>
        ///班次详情主键
        /// </summary>


        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk { get => _pk; set => _pk = value; }
    }
}
