/*
 * Holds sixteen public string fields, all set to "" by the constructor, so none is null straight
 * after construction. Amounts and times such as total_fee and end_time are kept as text, so
 * callers must parse them before doing arithmetic or comparing them.
 */
namespace BelleRa.Model.LiMaFu
{
    /// <summary>
    /// Has no access modifier, so it is internal and only code in the same assembly can create or
    /// read it.
    /// </summary>
    class LMFBarCodePayReturnInfo
    {
        public string return_code;
        public string return_msg;
        public string key_sign;
        public string result_code;
        public string pay_type;
        public string merchant_name;
        public string merchant_no;
        public string terminal_id;
        public string terminal_trace;
        public string terminal_time;
        public string total_fee;
        public string end_time;
        public string out_trade_no;
        public string channel_trade_no;
        public string channel_order_no;
        public string user_id;

        public LMFBarCodePayReturnInfo()
        {
            return_code = "";
            return_msg = "";
            key_sign = "";
            result_code = "";
            pay_type = "";
            merchant_name = "";
            merchant_no = "";
            terminal_id = "";
            terminal_trace = "";
            terminal_time = "";
            total_fee = "";
            end_time = "";
            out_trade_no = "";
            channel_trade_no = "";
            channel_order_no = "";
            user_id = "";
        }
    }
}
