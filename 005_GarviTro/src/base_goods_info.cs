/*
 * Holds one goods record as a plain data model: each column is a public property, and
 * System.ComponentModel.DataAnnotations attributes state what a validator should enforce. The
 * constructor sets every nullable numeric property to 0, so a new instance reports zero prices,
 * stock and flags instead of null. Strings, t_createtime and the two bool flags keep their
 * language defaults.
 */
using System;


using System.ComponentModel.DataAnnotations;



namespace GarviTro
{
  #region base_goods_info


    public class base_goods_info

    {

        /// <summary>
        /// Only the Int32? and decimal? properties are assigned here; a null in any of them
        /// therefore means a caller set it to null after construction.
        /// </summary>
        public base_goods_info()

        {

          i_unit_pk =  0;        f_purchase_price =  0;        f_retail_price =  0;        f_mem_price1 =  0;        f_mem_price2 =  0;        f_mem_price3 =  0;        f_inventory_uplimit =  0;        f_inventory_downlimit =  0;        i_deal_style =  0;        i_show_touch =  0;        i_manage_inv =  0;        i_rebate_sale =  0;        i_edit_price_sale =  0;        f_inventory_num =  0;        i_operater_pk =  0;        i_supplier_pk =  0;        f_gross_profit =  0;        i_brokerage_object =  0;        i_brokerage_style =  0;        f_brokerage_params =  0;        i_ip_print =  0;        f_txy_tc_money =  0;        i_txy_tc_modify =  0;        i_derate_tickets_flag =  0;        i_pxxh =  0;        i_deactivate =  0;        i_synchronous_bzq =  0;        i_zdxf =  0;        i_mem_zsmoney =  0;        i_version =  0;

        }

        #region Model



      /// <summary>
      /// Required only rejects null, and an int can never be null, so this check passes even when
      /// pk is still 0.
      /// </summary>
      [Required(ErrorMessage = "您需要填写{0}！")]public int pk {get;set;}
      /// <summary>
      /// StringLength sets a maximum of 255 with no minimum, so null and empty strings pass; the
      /// {0} in the message is filled with the property's display name.
      /// </summary>
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_no {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_code {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_guid {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_barcode {get;set;}
      /// <summary>
      /// Required on a string fails for null, empty or whitespace-only values under the default
      /// AllowEmptyStrings setting, so v_name must carry real text.
      /// </summary>
      [Required(ErrorMessage = "您需要填写{0}！")]
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_name {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_specis {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_short_code {get;set;}
      public Int32? i_unit_pk {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_unit_name {get;set;}
      public decimal? f_purchase_price {get;set;}
      public decimal? f_retail_price {get;set;}
      public decimal? f_mem_price1 {get;set;}
      public decimal? f_mem_price2 {get;set;}
      public decimal? f_mem_price3 {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_output_addr {get;set;}
      /// <summary>
      /// Like pk, this non-nullable int always passes Required, including at its default of 0.
      /// </summary>
      [Required(ErrorMessage = "您需要填写{0}！")]public int i_type_pk {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_type_name {get;set;}
      public decimal? f_inventory_uplimit {get;set;}
      public decimal? f_inventory_downlimit {get;set;}
      public Int32? i_deal_style {get;set;}
      public Int32? i_show_touch {get;set;}
      public Int32? i_manage_inv {get;set;}
      public Int32? i_rebate_sale {get;set;}
      public Int32? i_edit_price_sale {get;set;}
      /// <summary>
      /// The constructor does not set this, so it stays null until assigned.
      /// </summary>
      public DateTime? t_createtime {get;set;}
      public decimal? f_inventory_num {get;set;}
      public Int32? i_operater_pk {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_operater {get;set;}
      [StringLength(255, ErrorMessage = "{0}长度不能超过255")]
      public String v_remark {get;set;}
      public Int32? i_supplier_pk {get;set;}
      public decimal? f_gross_profit {get;set;}
      public Int32? i_brokerage_object {get;set;}
      public Int32? i_brokerage_style {get;set;}
      public decimal? f_brokerage_params {get;set;}
      public Int32? i_ip_print {get;set;}
      public decimal? f_txy_tc_money {get;set;}
      public Int32? i_txy_tc_modify {get;set;}
      public Int32? i_derate_tickets_flag {get;set;}
      public Int32? i_pxxh {get;set;}
      public Int32? i_deactivate {get;set;}
      public Int32? i_synchronous_bzq {get;set;}
      public Int32? i_zdxf {get;set;}
      public Int32? i_mem_zsmoney {get;set;}
      public Int32? i_version {get;set;}


        #endregion Model



        /// <summary>
        /// Both flags sit outside the Model region, carry no validation attributes and start as
        /// false.
        /// </summary>
        public bool del { get; set; }
        public bool b_del { get; set; }
    }
    #endregion base_goods_info

}
