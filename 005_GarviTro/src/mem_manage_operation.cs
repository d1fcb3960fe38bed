/*
 * Carries one operation record as plain properties over private fields: the card v_hy_no, the
 * v_source_card and v_dest_card pair, f_money, two groups of amounts (f_cz_* and f_sy_*), operator
 * details, and a link to another row through i_correlate_pk. No property computes or checks
 * anything. The constructor sets every numeric field to 0. The attributes only matter when a
 * DataAnnotations validator runs, and then only for the strings, since Required on the int pk
 * cannot fail.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 业务统计表
    /// </summary>
    public class mem_manage_operation
    {
        private string _v_hy_no;

        /// <summary>
        /// 会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no
        {
            get { return _v_hy_no; }
            set { _v_hy_no = value; }
        }


        /// <summary>
        /// i_operation_type and i_type are separate codes. Nothing here ties one to the other, and
        /// both start at 0 from the constructor.
        /// </summary>
        private int? _i_operation_type;

        /// <summary>
        /// 操作类型
        /// </summary>
        public int? i_operation_type
        {
            get { return _i_operation_type; }
            set { _i_operation_type = value; }
        }


        /// <summary>
        /// v_source_card and v_dest_card are independent of v_hy_no. Nothing checks that they
        /// differ, that they are both set, or that either matches v_hy_no.
        /// </summary>
        private string _v_source_card;

        /// <summary>
        /// 转出会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_source_card
        {
            get { return _v_source_card; }
            set { _v_source_card = value; }
        }


        private string _v_dest_card;

        /// <summary>
        /// 转入会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_dest_card
        {
            get { return _v_dest_card; }
            set { _v_dest_card = value; }
        }


        private decimal? _f_money;

        /// <summary>
        /// 金额
        /// </summary>
        public decimal? f_money
        {
            get { return _f_money; }
            set { _f_money = value; }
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


        private string _v_mark;

        /// <summary>
        /// 备注
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_mark
        {
            get { return _v_mark; }
            set { _v_mark = value; }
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
        /// A non-nullable int is never null, so Required always passes here; a record built without
        /// setting pk carries 0.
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


        private string _v_operator_name;

        /// <summary>
        /// 操作员名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return _v_operator_name; }
            set { _v_operator_name = value; }
        }


        /// <summary>
        /// The constructor's 0 selects the first listed code, so a record whose type is never
        /// assigned falls into that category rather than reading as missing.
        /// </summary>
        private int? _i_type;

        /// <summary>
        /// 业务类别:{0:其它,1:会员类别转换,2:信息修改}
        /// </summary>
        public int? i_type
        {
            get { return _i_type; }
            set { _i_type = value; }
        }


        /// <summary>
        /// Because the constructor stores 0, a reader cannot tell an unset link from a stored 0
        /// without a convention of its own.
        /// </summary>
        private int? _i_correlate_pk;

        /// <summary>
        /// 关联表主键
        /// </summary>
        public int? i_correlate_pk
        {
            get { return _i_correlate_pk; }
            set { _i_correlate_pk = value; }
        }


        private decimal? _f_cz_sc_money;

        /// <summary>
        /// 充值赠送的次卡金额
        /// </summary>
        public decimal? f_cz_sc_money
        {
            get { return _f_cz_sc_money; }
            set { _f_cz_sc_money = value; }
        }


        private decimal? _f_cz_zc_money;

        /// <summary>
        /// 充值赠送的主卡金额
        /// </summary>
        public decimal? f_cz_zc_money
        {
            get { return _f_cz_zc_money; }
            set { _f_cz_zc_money = value; }
        }


        /// <summary>
        /// The class never derives this total from f_cz_sc_money, f_cz_zc_money or f_money. The
        /// caller must write it, so with parts set to 20 and 10 it stays at 0 unless assigned.
        /// </summary>
        private decimal? _f_cz_total_money;

        /// <summary>
        /// 充值的金额和赠送的总金额
        /// </summary>
        public decimal? f_cz_total_money
        {
            get { return _f_cz_total_money; }
            set { _f_cz_total_money = value; }
        }


        private decimal? _f_sy_sc_money;

        /// <summary>
        /// 消费时，及赠金额
        /// </summary>
        public decimal? f_sy_sc_money
        {
            get { return _f_sy_sc_money; }
            set { _f_sy_sc_money = value; }
        }


        private decimal? _f_sy_zc_money;

        /// <summary>
        /// 消费时，主卡金额
        /// </summary>
        public decimal? f_sy_zc_money
        {
            get { return _f_sy_zc_money; }
            set { _f_sy_zc_money = value; }
        }


        /// <summary>
        /// As with the recharge total, nothing adds f_sy_sc_money and f_sy_zc_money into this
        /// field; a record with 30 and 50 stored keeps 0 here until the caller sets 80.
        /// </summary>
        private decimal? _f_sy_total_money;

        /// <summary>
        /// 消费赠送及主卡总金额
        /// </summary>
        public decimal? f_sy_total_money
        {
            get { return _f_sy_total_money; }
            set { _f_sy_total_money = value; }
        }


        private decimal? _f_cz_time;

        /// <summary>
        /// 充值赠送时长费
        /// </summary>
        public decimal? f_cz_time
        {
            get { return _f_cz_time; }
            set { _f_cz_time = value; }
        }


        private decimal? _f_sy_time;

        /// <summary>
        /// 本次消费时长费
        /// </summary>
        public decimal? f_sy_time
        {
            get { return _f_sy_time; }
            set { _f_sy_time = value; }
        }



        /// <summary>
        /// Every nullable numeric field starts at 0, so HasValue is already true on a new instance.
        /// Only t_create_time and the string fields start null, which means a null check will not
        /// reveal an amount that was never filled in.
        /// </summary>
        public mem_manage_operation()
        {
            _i_operation_type = 0;
            _f_money = 0m;
            _i_operator_pk = 0;
            _i_delete = 0;
            _i_type = 0;
            _i_correlate_pk = 0;
            _f_cz_sc_money = 0m;
            _f_cz_zc_money = 0m;
            _f_cz_total_money = 0m;
            _f_sy_sc_money = 0m;
            _f_sy_zc_money = 0m;
            _f_sy_total_money = 0m;
            _f_cz_time = 0m;
            _f_sy_time = 0m;
        }
    }
}
