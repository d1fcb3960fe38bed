/*
 * Holds a payment-query reply as public string fields, including trans_stat, order_amt and
 * mchnt_order_no; amounts stay as text and must be parsed before any arithmetic. Every field
 * starts as an empty string, so an absent value never reads as null.
 */
namespace BelleRa.Model.FuYou
{
    class FYPayQueryReturnInfo
    {
        public string result_code = "";
        public string result_msg = "";
        public string ins_cd = "";
        public string mchnt_cd = "";
        public string term_id = "";
        public string random_str = "";
        public string sign = "";
        public string order_type = "";
        public string trans_stat = "";
        public string order_amt = "";
        public string transaction_id = "";
        public string mchnt_order_no = "";
        public string reserved_fy_settle_dt = "";
        public string reserved_fy_trace_no = "";
        public string reserved_channel_order_id = "";
        public string reserved_fy_term_id = "";
    }
}
