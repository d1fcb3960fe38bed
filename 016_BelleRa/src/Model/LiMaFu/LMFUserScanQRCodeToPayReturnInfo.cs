/*
 * Holds eleven public string fields, each set to "" in the constructor, so a new instance never
 * starts with a null field.
 */
namespace BelleRa.Model.LiMaFu
{
    class LMFUserScanQRCodeToPayReturnInfo
    {
        public string return_code;
        public string return_msg;
        public string result_code;
        public string key_sign;
        public string merchant_name;
        public string merchant_no;
        public string terminal_id;
        public string terminal_trace;
        public string terminal_time;
        public string total_fee;
        /// <summary>
        /// qr_url is a string like the other fields, and an empty value means it was never assigned
        /// or was assigned "".
        /// </summary>
        public string qr_url;

        public LMFUserScanQRCodeToPayReturnInfo()
        {
            return_code = "";
            return_msg = "";
            result_code = "";
            key_sign = "";
            merchant_name = "";
            merchant_no = "";
            terminal_id = "";
            terminal_trace = "";
            terminal_time = "";
            total_fee = "";
            qr_url = "";
        }
    }
}
