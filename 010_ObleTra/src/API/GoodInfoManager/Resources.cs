// Names APIAddGoodInfo.cs uses for the fields and values of its cloud requests and replies;
// the cloud's own names are not in this program's sources, so each constant holds its own name.
namespace ObleTra.API.GoodInfoManager
{
    public static class Resources
    {
        public const string APIURLAddGoodInfo = "APIURLAddGoodInfo";
        public const string GoodInfoParam_CALLBACKURL = "GoodInfoParam_CALLBACKURL";
        public const string GoodInfoParam_f_brokerage_params = "GoodInfoParam_f_brokerage_params";
        public const string GoodInfoParam_f_conversionrate = "GoodInfoParam_f_conversionrate";
        public const string GoodInfoParam_f_gross_profit = "GoodInfoParam_f_gross_profit";
        public const string GoodInfoParam_f_inventory_downlimit = "GoodInfoParam_f_inventory_downlimit";
        public const string GoodInfoParam_f_inventory_uplimit = "GoodInfoParam_f_inventory_uplimit";
        public const string GoodInfoParam_f_mem_price1 = "GoodInfoParam_f_mem_price1";
        public const string GoodInfoParam_f_mem_price2 = "GoodInfoParam_f_mem_price2";
        public const string GoodInfoParam_f_mem_price3 = "GoodInfoParam_f_mem_price3";
        public const string GoodInfoParam_f_purchase_price = "GoodInfoParam_f_purchase_price";
        public const string GoodInfoParam_f_retail_price = "GoodInfoParam_f_retail_price";
        public const string GoodInfoParam_f_txy_tc_money = "GoodInfoParam_f_txy_tc_money";
        public const string GoodInfoParam_i_base = "GoodInfoParam_i_base";
        public const string GoodInfoParam_i_brokerage_style = "GoodInfoParam_i_brokerage_style";
        public const string GoodInfoParam_i_deactivate = "GoodInfoParam_i_deactivate";
        public const string GoodInfoParam_i_deal_style = "GoodInfoParam_i_deal_style";
        public const string GoodInfoParam_i_derate_tickets_flag = "GoodInfoParam_i_derate_tickets_flag";
        public const string GoodInfoParam_i_edit_price_sale = "GoodInfoParam_i_edit_price_sale";
        public const string GoodInfoParam_i_manage_inv = "GoodInfoParam_i_manage_inv";
        public const string GoodInfoParam_i_mem_zsmoney = "GoodInfoParam_i_mem_zsmoney";
        public const string GoodInfoParam_i_pxxh = "GoodInfoParam_i_pxxh";
        public const string GoodInfoParam_i_rebate_sale = "GoodInfoParam_i_rebate_sale";
        public const string GoodInfoParam_i_show_touch = "GoodInfoParam_i_show_touch";
        public const string GoodInfoParam_i_synchronous_bzq = "GoodInfoParam_i_synchronous_bzq";
        public const string GoodInfoParam_i_txy_tc_modify = "GoodInfoParam_i_txy_tc_modify";
        public const string GoodInfoParam_i_typeno = "GoodInfoParam_i_typeno";
        public const string GoodInfoParam_i_unit = "GoodInfoParam_i_unit";
        public const string GoodInfoParam_i_wline_degree = "GoodInfoParam_i_wline_degree";
        public const string GoodInfoParam_i_zdxf = "GoodInfoParam_i_zdxf";
        public const string GoodInfoParam_relation = "GoodInfoParam_relation";
        public const string GoodInfoParam_v_barcode = "GoodInfoParam_v_barcode";
        public const string GoodInfoParam_v_info = "GoodInfoParam_v_info";
        public const string GoodInfoParam_v_message = "GoodInfoParam_v_message";
        public const string GoodInfoParam_v_name = "GoodInfoParam_v_name";
        public const string GoodInfoParam_v_operator = "GoodInfoParam_v_operator";
        public const string GoodInfoParam_v_output_addr = "GoodInfoParam_v_output_addr";
        public const string GoodInfoParam_v_short_code = "GoodInfoParam_v_short_code";
        public const string GoodInfoParam_v_spec = "GoodInfoParam_v_spec";
        public const string GoodInfoParam_v_supplier_no = "GoodInfoParam_v_supplier_no";
        public const string GoodInfoParam_v_unit_name = "GoodInfoParam_v_unit_name";
    }
}
