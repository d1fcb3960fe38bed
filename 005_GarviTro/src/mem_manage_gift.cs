/*
 * Holds one record as plain get/set properties over private fields, with no logic beyond the
 * constructor's defaults. The StringLength and Required attributes do nothing when a value is
 * assigned; they only take effect when a DataAnnotations validator checks the object, which then
 * fills {0} in each message with the property's display name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 礼品管理
    /// </summary>
    public class mem_manage_gift
    {
        /// <summary>
        /// A null v_no passes StringLength, and only strings longer than 256 characters fail; a
        /// longer value is still stored until a validator runs.
        /// </summary>
        private string _v_no;


        /// <summary>
        /// 编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }


        private string _v_name;

        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }


        private decimal? _f_integral;

        /// <summary>
        /// 积分
        /// </summary>
        public decimal? f_integral
        {
            get { return _f_integral; }
            set { _f_integral = value; }
        }


        private int? _i_operator_pk;

        /// <summary>
        /// 操作员 关联Xt_Operator.pk
        /// </summary>
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }


        /// <summary>
        /// Required can never fail on a non-nullable int because the value is never null, so an
        /// unset pk reads as 0 and still passes.
        /// </summary>
        private int _pk;

        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }


        private int? _i_delete;

        /// <summary>
        /// 是否删除{0:否,1:是}
        /// </summary>
        public int? i_delete
        {
            get { return _i_delete; }
            set { _i_delete = value; }
        }


        private DateTime? _t_create_time;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }


        private string _v_operator_name;

        /// <summary>
        /// v_operator_name
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }



        /// <summary>
        /// Sets f_integral, i_operator_pk and i_delete to 0, so a new instance reports values
        /// rather than null for these; the strings and t_create_time stay null.
        /// </summary>
        public mem_manage_gift()
        {
            _f_integral = 0m;
            _i_operator_pk = 0;
            _i_delete = 0;
        }
    }
}
