/*
 * Holds a refund-query reply as public string fields: result_code, result_msg and trans_stat, then
 * the merchant and refund order numbers, refund_id and reserved_refund_amt. Every field starts as
 * an empty string, so an absent value reads as "" rather than null.
 */
namespace BelleRa.Model.FuYou
{
    class FYPayRefundQueryReturnInfo
    {
        public string result_code = "";
        public string result_msg = "";
        public string trans_stat = "";
        public string ins_cd = "";
        public string mchnt_cd = "";
        public string term_id = "";
        public string random_str = "";
        public string sign = "";
        public string order_type = "";
        public string mchnt_order_no = "";
        public string refund_order_no = "";
        public string transaction_id = "";
        public string refund_id = "";
        public string reserved_fy_settle_dt = "";
        public string reserved_refund_amt = "";
        public string reserved_fy_trace_no = "";

    }
}
