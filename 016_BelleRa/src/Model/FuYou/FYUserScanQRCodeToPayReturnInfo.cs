/*
 * Holds the reply to a QR-code payment request, whose qr_code field carries the code text; every
 * field starts as an empty string.
 */
namespace BelleRa.Model.FuYou
{
    class FYUserScanQRCodeToPayReturnInfo
    {
        public string result_code = "";
        public string result_msg = "";
        public string ins_cd = "";
        public string mchnt_cd = "";
        public string term_id = "";
        public string random_str = "";
        public string sign = "";
        public string order_type = "";
        public string qr_code = "";
        

    }
}
