/*
 * Holds a payment-cancel reply as public string fields, carrying the merchant order number and the
 * cancel order number next to the transaction and cancel ids. Every field starts as an empty
 * string, so an absent value reads as "" rather than null.
 */
namespace BelleRa.Model.FuYou
{
    class FYPayCancelReturnInfo
    {
        public string result_code = "";
        public string result_msg = "";
        public string ins_cd = "";
        public string mchnt_cd = "";
        public string term_id = "";
        public string random_str = "";
        public string sign = "";
        public string order_type = "";
        public string mchnt_order_no = "";
        public string cancel_order_no = "";
        public string transaction_id = "";
        public string cancel_id = "";
        public string reserved_fy_settle_dt = "";
        public string fund_change = "";
        public string recall = "";
        public string reserved_fy_trace_no = "";

    }
}
