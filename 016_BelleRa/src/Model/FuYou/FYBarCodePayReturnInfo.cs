/*
 * Holds a barcode-payment reply as public string fields, one per reply key such as result_code,
 * total_amount and transaction_id. Every field starts as an empty string, so a value the reply
 * leaves out reads as "" rather than null.
 */
namespace BelleRa.Model.FuYou
{
    class FYBarCodePayReturnInfo
    {
        public string result_code = "";
        public string result_msg = "";
        public string ins_cd = "";
        public string mchnt_cd = "";
        public string term_id = "";
        public string random_str = "";
        public string sign = "";
        public string order_type = "";
        public string total_amount = "";
        public string transaction_id = "";
        public string reserved_fy_order_no = "";
        public string reserved_mchnt_order_no = "";
        public string reserved_fy_settle_dt = "";
        public string reserved_fy_trace_no = "";
        public string reserved_channel_order_id = "";


    }
}
