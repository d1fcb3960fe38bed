/*
 * Holds one row that ties a goods item, through i_info_pk, to one of its units. The row carries
 * that unit's barcode and names, its conversion rate against the base unit, a purchase price, a
 * retail price and three member price tiers, plus the operator and a timestamp. Each property
 * simply reads and writes its private field. No unit conversion or price selection is done here,
 * so the values are stored exactly as assigned. Text fields are length-checked at 255 only when a
 * DataAnnotations validator runs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GarviTro
{
    /// <summary>
    /// 商品单位关联表
    /// </summary>
    public class base_goods_unit_relation
    {
        /// <summary>
        /// _pk has no initializer but, as an int field, still starts at 0.
        /// </summary>
        private int _pk ;
        /// <summary>
        /// The goods link starts at 0 rather than null, so a row that was never linked still
        /// carries key 0.
        /// </summary>
        private int? _i_info_pk = new int();
        /// <summary>
        /// Barcode, unit name and multi-unit name start null and pass the 255 length check while
        /// null.
        /// </summary>
        private string _v_barcode = null ;
        private string _v_unit_name = null ;
        private string _v_unit_mult_name = null ;
        /// <summary>
        /// Every rate and price field starts at decimal 0, not null. A freshly built row therefore
        /// has conversion rate 0 and all five prices 0 until each one is assigned.
        /// </summary>
        private decimal? _f_conversionrate = new decimal();
        private decimal? _f_purchase_price = new decimal();
        private decimal? _f_retail_price = new decimal();
        /// <summary>
        /// The three member tiers are separate fields, and this class does not choose among them.
        /// </summary>
        private decimal? _f_mem_price1 = new decimal();
        private decimal? _f_mem_price2 = new decimal();
        private decimal? _f_mem_price3 = new decimal();
        private int? _i_operater_pk = new int();
        private string _v_operater = null ;
        /// <summary>
        /// Renaming this property changes its public name. Its summary calls it the last update
        /// time.
        /// </summary>
        private DateTime? _t_create_tiem = null;
        /// <summary>
        /// i_base starts at 0. Nothing here ties it to f_conversionrate or limits how many rows of
        /// one goods item are flagged, so whoever fills the rows must keep that consistent.
        /// </summary>
        private int? _i_base = new int();
        
        /// <summary>
        /// 主键
        /// </summary>
        [Required(ErrorMessage = "您需要填写{0}！")]
        public int pk
        {
            get { return _pk; }
            set { _pk = value; }
        }
            
        /// <summary>
        /// 商品ID
        /// </summary>
        public int? i_info_pk
        {
            get { return _i_info_pk; }
            set { _i_info_pk = value; }
        }
            
        /// <summary>
        /// 商品条码
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_barcode
        {
            // Each row has its own barcode, so one goods item can expose a different barcode per
            // unit.
            get { return _v_barcode; }
            set { _v_barcode = value; }
        }
            
        /// <summary>
        /// 商品单位名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_unit_name
        {
            get { return _v_unit_name; }
            set { _v_unit_name = value; }
        }
            
        /// <summary>
        /// 商品多单位名称
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_unit_mult_name
        {
            get { return _v_unit_mult_name; }
            set { _v_unit_mult_name = value; }
        }
            
        /// <summary>
        /// 基本单位转换率 客户端计算 如果基本单位 代表”箱“ 1箱2盒 根据转换率2 算出”2盒“等于 1箱
        /// </summary>
        public decimal? f_conversionrate
        {
            get { return _f_conversionrate; }
            set { _f_conversionrate = value; }
        }
            
        /// <summary>
        /// 采购单价
        /// </summary>
        public decimal? f_purchase_price
        {
            get { return _f_purchase_price; }
            set { _f_purchase_price = value; }
        }
            
        /// <summary>
        /// 零售价格
        /// </summary>
        public decimal? f_retail_price
        {
            get { return _f_retail_price; }
            set { _f_retail_price = value; }
        }
            
        /// <summary>
        /// 会员价1
        /// </summary>
        public decimal? f_mem_price1
        {
            get { return _f_mem_price1; }
            set { _f_mem_price1 = value; }
        }
            
        /// <summary>
        /// 会员价2
        /// </summary>
        public decimal? f_mem_price2
        {
            get { return _f_mem_price2; }
            set { _f_mem_price2 = value; }
        }
            
        /// <summary>
        /// 会员价3
        /// </summary>
        public decimal? f_mem_price3
        {
            get { return _f_mem_price3; }
            set { _f_mem_price3 = value; }
        }
            
        /// <summary>
        /// 操作人ID
        /// </summary>
        public int? i_operater_pk
        {
            get { return _i_operater_pk; }
            set { _i_operater_pk = value; }
        }
            
        /// <summary>
        /// 操作人
        /// </summary>
        [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
        public string v_operater
        {
            get { return _v_operater; }
            set { _v_operater = value; }
        }
            
        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public DateTime? t_create_tiem
        {
            get { return _t_create_tiem; }
            set { _t_create_tiem = value; }
        }
            
        /// <summary>
        /// 是否基础单位
        /// </summary>
        public int? i_base
        {
            get { return _i_base; }
            set { _i_base = value; }
        }
            
    }
}
