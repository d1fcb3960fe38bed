/*
 * Holds one record of a member's time-limited product as a plain data object. The record ties
 * member, card, member-type, product and operator details to a total time, a price and a gift
 * flag. The constructor sets the numeric fields to 0 and leaves the strings, the creation time and
 * pk at their defaults. Two auto-properties at the end have no backing field and no validation
 * attribute. Validation through StringLength and Required only happens when a caller invokes
 * DataAnnotations; the setters store any value they are given.
 */
using System;
using GarviTro;
using System.ComponentModel.DataAnnotations;


namespace GarviTro
{
    /// <summary>
    /// 会员时效产品表
    /// </summary>
    public class mem_items_time_data
    {
       /// <summary>
       /// This starts null, and like every StringLength string here it passes validation when null,
       /// failing only above 256 characters.
       /// </summary>
       private  string _v_hy_no;
        /// <summary>
        /// 会员编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_no
        {
            get { return  _v_hy_no; }
            set { _v_hy_no = value; }
        }
        /// <summary>
        /// The total time is stored as a bare int with no unit in this class. A new record starts
        /// at 0.
        /// </summary>
        private  Nullable<int> _i_total_time;
        /// <summary>
        /// 总时效
        /// </summary>
        public Nullable<int> i_total_time
        {
            get { return  _i_total_time; }
            set { _i_total_time = value; }
        }
        /// <summary>
        /// The product is identified both here and by v_good_no. The class does not keep the two in
        /// step, so callers must set them together.
        /// </summary>
        private  Nullable<int> _i_good_pk;
        /// <summary>
        /// 产品主键
        /// </summary>
        public Nullable<int> i_good_pk
        {
            get { return  _i_good_pk; }
            set { _i_good_pk = value; }
        }
        private  string _v_good_no;
        /// <summary>
        /// 产品编号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_good_no
        {
            get { return  _v_good_no; }
            set { _v_good_no = value; }
        }
        private  string _v_good_name;
        /// <summary>
        /// 产品名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_good_name
        {
            get { return  _v_good_name; }
            set { _v_good_name = value; }
        }
        private  Nullable<int> _i_operator_pk;
        /// <summary>
        /// 操作人编号
        /// </summary>
        public Nullable<int> i_operator_pk
        {
            get { return  _i_operator_pk; }
            set { _i_operator_pk = value; }
        }
        /// <summary>
        /// Since pk is a non-nullable int, the Required check passes even for the default 0.
        /// </summary>
        private  int _pk;
        /// <summary>
        /// 自增主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return  _pk; }
            set { _pk = value; }
        }
        private  Nullable<int> _i_delete;
        /// <summary>
        /// 删除标志:0未删除,1已删除
        /// </summary>
        public Nullable<int> i_delete
        {
            get { return  _i_delete; }
            set { _i_delete = value; }
        }
        private  string _v_operator_name;
        /// <summary>
        /// 操作人名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_operator_name
        {
            get { return  _v_operator_name; }
            set { _v_operator_name = value; }
        }
        private  string _v_hy_name;
        /// <summary>
        /// 会员名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_name
        {
            get { return  _v_hy_name; }
            set { _v_hy_name = value; }
        }
        /// <summary>
        /// The special value all is just a string here; nothing in the class treats it differently
        /// from any other type code.
        /// </summary>
        private  string _v_hy_lx_no;
        /// <summary>
        /// 会员类型 all 为所有类型
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_no
        {
            get { return  _v_hy_lx_no; }
            set { _v_hy_lx_no = value; }
        }
        private  string _v_hy_lx_name;
        /// <summary>
        /// 会员类型名称
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_hy_lx_name
        {
            get { return  _v_hy_lx_name; }
            set { _v_hy_lx_name = value; }
        }
        private  string _v_card_no;
        /// <summary>
        /// 会员卡号
        /// </summary>
        [StringLength(256, ErrorMessage = "{0}长度不能超过256")]
        public string v_card_no
        {
            get { return  _v_card_no; }
            set { _v_card_no = value; }
        }
        private  Nullable<DateTime> _t_create_time;
        /// <summary>
        /// 数据创建时间
        /// </summary>
        public Nullable<DateTime> t_create_time
        {
            get { return  _t_create_time; }
            set { _t_create_time = value; }
        }
        /// <summary>
        /// Because the constructor sets this to 0, a new record allows gifting until a caller sets
        /// it to 1.
        /// </summary>
        private  Nullable<int> _i_type;
        /// <summary>
        /// 0允许赠送 1不允许赠送
        /// </summary>
        public Nullable<int> i_type
        {
            get { return  _i_type; }
            set { _i_type = value; }
        }
        private  Nullable<decimal> _f_price;
        /// <summary>
        /// 产品单价
        /// </summary>
        public Nullable<decimal> f_price
        {
            get { return  _f_price; }
            set { _f_price = value; }
        }
        /// <summary>
        /// 会员时效产品表
        /// </summary>
        public mem_items_time_data()
        {
            // Only the int and decimal members are set to 0 here. The strings and t_create_time
            // stay null, and pk stays at the default 0.
            this.i_total_time = 0;
            this.i_good_pk = 0;
            this.i_operator_pk = 0;
            this.i_delete = 0;
            this.i_type = 0;
            this.f_price = 0;
        }
        /// <summary>
        /// This auto-property is not touched by the constructor and has no StringLength limit, so
        /// it starts null and accepts a string of any length.
        /// </summary>
        public string v_no { get; set; }
        /// <summary>
        /// This starts null, unlike i_good_pk, which the constructor sets to 0. For this property,
        /// null is the only value that marks it as unset.
        /// </summary>
        public int? GoodPackageDetailPk { get; set; }
    }
}
