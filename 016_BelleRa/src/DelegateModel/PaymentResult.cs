/*
 * Defines two result holders, one for a merchant query and one for a QR code that a user scans to
 * pay. Each constructor sets its strings to empty, while the success flag stays false until set.
 */
namespace BelleRa.DelegateModel
{
    public class MerchantsQueryResult
    {
        public bool is_query_success;
        public string result_code;
        public string return_msg;

        public MerchantsQueryResult()
        {
            this.result_code = "";
            this.return_msg = "";
        }
    }

    public class UserScanQRCodePayResult
    {
        public bool is_scan_qrcode_success;
        public string return_qrcode;
        public string return_msg;
        public string zenraren_order_number;

        public UserScanQRCodePayResult()
        {
            this.return_qrcode = "";
            this.return_msg = "";
            this.zenraren_order_number = "";
        }
    }
}
