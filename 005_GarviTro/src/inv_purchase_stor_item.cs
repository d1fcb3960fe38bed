/*
 * Holds two plain data classes: one row of a purchase line table and one row of a supplier-area
 * table. They have field-backed properties, validation attributes and constructors, and no other
 * behavior. Values move in and out only through the public properties. The attributes take effect
 * only when something such as System.ComponentModel.DataAnnotations.Validator or a model binder
 * inspects the object. The purchase line's constructor sets its nullable numeric properties to
 * zero, so on a fresh instance they read 0 while strings, the time and the two non-nullable ints
 * keep their CLR defaults.
 */
using System;
namespace GarviTro
{
    ///<summary>
    ///数据表：进货子表(inv_purchase_stor_item)
    ///</summary>
    public class inv_purchase_stor_item
    {
        /// <summary>
        /// Backing field for pk. Because an int can never be null, the Required attribute on pk
        /// never reports an error, so a new instance whose pk is 0 still passes validation.
        /// </summary>
        private int _pk;
        ///<summary>
        ///主键
        ///<summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        /// <summary>
        /// StringLength(255) checks only the upper bound, and a null value passes it, so v_no may
        /// be left unset. A 256-character value fails, and the {0} in the message is filled with
        /// the member's display name, which is the property name here because no display attribute
        /// is given.
        /// </summary>
        private string _v_no;
        ///<summary>
        ///进货单号
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }
        /// <summary>
        /// Declared nullable, but the constructor sets it to 0, so a freshly built item reads 0
        /// rather than null until a caller assigns null explicitly.
        /// </summary>
        private int? _i_goods_pk;
        ///<summary>
        ///商品主键
        ///<summary>
        public int? i_goods_pk
        {
            get { return _i_goods_pk; }
            set { _i_goods_pk = value; }
        }
        private string _v_goods_no;
        ///<summary>
        ///商品编号
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_no
        {
            get { return _v_goods_no; }
            set { _v_goods_no = value; }
        }
        private string _v_goods_info;
        ///<summary>
        ///商品信息
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_goods_info
        {
            get { return _v_goods_info; }
            set { _v_goods_info = value; }
        }
        private string _v_spec;
        ///<summary>
        ///规格
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_spec
        {
            get { return _v_spec; }
            set { _v_spec = value; }
        }
        private int? _i_input_unit;
        ///<summary>
        ///输入单位
        ///<summary>
        public int? i_input_unit
        {
            get { return _i_input_unit; }
            set { _i_input_unit = value; }
        }
        private string _v_input_unit;
        ///<summary>
        ///输入单位名称
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_input_unit
        {
            get { return _v_input_unit; }
            set { _v_input_unit = value; }
        }
        /// <summary>
        /// Stored as decimal? with no range attribute, so zero, negative and null values are all
        /// accepted. The class itself never combines this rate with any quantity.
        /// </summary>
        private decimal? _f_base_onversion;
        ///<summary>
        ///转换率
        ///<summary>
        public decimal? f_base_onversion
        {
            get { return _f_base_onversion; }
            set { _f_base_onversion = value; }
        }
        private decimal? _f_purchas_num;
        ///<summary>
        ///进货数量
        ///<summary>
        public decimal? f_purchas_num
        {
            get { return _f_purchas_num; }
            set { _f_purchas_num = value; }
        }
        private decimal? _f_purchas_price;
        ///<summary>
        ///进货单价
        ///<summary>
        public decimal? f_purchas_price
        {
            get { return _f_purchas_price; }
            set { _f_purchas_price = value; }
        }
        /// <summary>
        /// Quantity, price and amount are independent properties, and nothing here derives this
        /// amount from the other two. Any consistency between them depends on whoever fills the
        /// object.
        /// </summary>
        private decimal? _f_storage_money;
        ///<summary>
        ///进货金额
        ///<summary>
        public decimal? f_storage_money
        {
            get { return _f_storage_money; }
            set { _f_storage_money = value; }
        }
        private decimal? _f_give_num;
        ///<summary>
        ///赠送数量
        ///<summary>
        public decimal? f_give_num
        {
            get { return _f_give_num; }
            set { _f_give_num = value; }
        }
        private decimal? _f_give_money;
        ///<summary>
        ///赠送金额
        ///<summary>
        public decimal? f_give_money
        {
            get { return _f_give_money; }
            set { _f_give_money = value; }
        }
        private decimal? _f_storage_over;
        ///<summary>
        ///入库余量
        ///<summary>
        public decimal? f_storage_over
        {
            get { return _f_storage_over; }
            set { _f_storage_over = value; }
        }
        private decimal? _f_storage_over_money;
        ///<summary>
        ///入库余量金额
        ///<summary>
        public decimal? f_storage_over_money
        {
            get { return _f_storage_over_money; }
            set { _f_storage_over_money = value; }
        }
        private int? _i_stor_pk;
        ///<summary>
        ///关联入库ID
        ///<summary>
        public int? i_stor_pk
        {
            get { return _i_stor_pk; }
            set { _i_stor_pk = value; }
        }
        private string _v_stor_no;
        ///<summary>
        ///关联入库编号
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_stor_no
        {
            get { return _v_stor_no; }
            set { _v_stor_no = value; }
        }
        private string _v_remark;
        ///<summary>
        ///商品备注
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }
        /// <summary>
        /// The constructor does not set t_create_time, so, unlike the numeric properties, it stays
        /// null on a new instance.
        /// </summary>
        private DateTime? _t_create_time;
        ///<summary>
        ///入库时间
        ///<summary>
        public DateTime? t_create_time
        {
            get { return _t_create_time; }
            set { _t_create_time = value; }
        }
        private int? _i_operator_pk;
        ///<summary>
        ///入库人
        ///<summary>
        public int? i_operator_pk
        {
            get { return _i_operator_pk; }
            set { _i_operator_pk = value; }
        }
        private string _v_operator;
        ///<summary>
        ///入库人姓名
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operator
        {
            get { return _v_operator; }
            set { _v_operator = value; }
        }
        private int? _i_give_unit;
        ///<summary>
        ///赠送单位
        ///<summary>
        public int? i_give_unit
        {
            get { return _i_give_unit; }
            set { _i_give_unit = value; }
        }
        private string _v_give_unit;
        ///<summary>
        ///赠送单位名称
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_give_unit
        {
            get { return _v_give_unit; }
            set { _v_give_unit = value; }
        }
        /// <summary>
        /// Non-nullable and marked Required, so, as with pk, the attribute is always satisfied
        /// because the default 0 counts as a value. Any integer is accepted, since no range is
        /// declared.
        /// </summary>
        private int _i_document_type;
        ///<summary>
        ///退货换货类型
        ///<summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="您需要填写{0}！")]
        public int i_document_type
        {
            get { return _i_document_type; }
            set { _i_document_type = value; }
        }
        /// <summary>
        /// f_input_conv_num, f_give_conv_num and f_give_onversion are plain stored values like the
        /// rest. The class does not compute them from the unit properties or from each other.
        /// </summary>
        private decimal? _f_input_conv_num;
        ///<summary>
        ///输入单位数量
        ///<summary>
        public decimal? f_input_conv_num
        {
            get { return _f_input_conv_num; }
            set { _f_input_conv_num = value; }
        }
        private decimal? _f_give_conv_num;
        ///<summary>
        ///赠送单位数量
        ///<summary>
        public decimal? f_give_conv_num
        {
            get { return _f_give_conv_num; }
            set { _f_give_conv_num = value; }
        }
        private decimal? _f_give_onversion;
        ///<summary>
        ///赠品转换率
        ///<summary>
        public decimal? f_give_onversion
        {
            get { return _f_give_onversion; }
            set { _f_give_onversion = value; }
        }
        /// <summary>
        /// A nullable key paired with the name in v_use_name below. The two are separate fields,
        /// and nothing in this class keeps them in step.
        /// </summary>
        private int? _i_use_pk;
        ///<summary>
        ///要货人主键
        ///<summary>
        public int? i_use_pk
        {
            get { return _i_use_pk; }
            set { _i_use_pk = value; }
        }
        private string _v_use_name;
        ///<summary>
        ///要货人姓名
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_use_name
        {
            get { return _v_use_name; }
            set { _v_use_name = value; }
        }
        /// <summary>
        /// Assigns default(int) or default(decimal), both zero, to each nullable numeric property
        /// through its setter; for example, f_purchas_num becomes 0m instead of null. All six
        /// nullable i_* and all eleven nullable f_* properties are covered. pk, i_document_type,
        /// every string and t_create_time are left at their CLR defaults.
        /// </summary>
        public inv_purchase_stor_item()
        {
            this.i_goods_pk = default(int);
            this.i_input_unit = default(int);
            this.f_base_onversion = default(decimal);
            this.f_purchas_num = default(decimal);
            this.f_purchas_price = default(decimal);
            this.f_storage_money = default(decimal);
            this.f_give_num = default(decimal);
            this.f_give_money = default(decimal);
            this.f_storage_over = default(decimal);
            this.f_storage_over_money = default(decimal);
            this.i_stor_pk = default(int);
            this.i_operator_pk = default(int);
            this.i_give_unit = default(int);
            this.f_input_conv_num = default(decimal);
            this.f_give_conv_num = default(decimal);
            this.f_give_onversion = default(decimal);
            this.i_use_pk = default(int);
        }
    }
    ///<summary>
    ///数据表：供应商区域(inv_supplier_area)
    ///</summary>
    public class inv_supplier_area
    {
        /// <summary>
        /// Supplier-area row. Its pk carries the same always-satisfied Required attribute as the
        /// purchase item's pk.
        /// </summary>
        private int _pk;
        ///<summary>
        ///区域主键
        ///<summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
        /// <summary>
        /// Unlike the purchase item's strings, v_no and v_name carry both Required and
        /// StringLength. By default, Required rejects null, empty and whitespace-only strings, and
        /// StringLength rejects anything longer than 255 characters.
        /// </summary>
        private string _v_no;
        ///<summary>
        ///区域编码
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="您需要填写{0}！")]
        public string v_no
        {
            get { return _v_no; }
            set { _v_no = value; }
        }
        private string _v_name;
        ///<summary>
        ///区域名称
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="您需要填写{0}！")]
        public string v_name
        {
            get { return _v_name; }
            set { _v_name = value; }
        }
        /// <summary>
        /// Optional remark: only the 255-character limit applies, so null is valid.
        /// </summary>
        private string _v_remark;
        ///<summary>
        ///备注
        ///<summary>
        [System.ComponentModel.DataAnnotations.StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_remark
        {
            get { return _v_remark; }
            set { _v_remark = value; }
        }
        /// <summary>
        /// Empty constructor, so every property starts at its CLR default: pk is 0 and all strings
        /// are null. A new area therefore fails validation on v_no and v_name until both are set.
        /// </summary>
        public inv_supplier_area()
        {
        }
    }
}
