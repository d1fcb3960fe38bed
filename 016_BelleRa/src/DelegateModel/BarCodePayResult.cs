/*
 * Carries the outcome of a barcode payment, including its refund fields, as public mutable fields
 * that callers fill in. The constructor sets every string field to an empty string, so readers can
 * use them without null checks.
 */
namespace BelleRa.DelegateModel
{
    public class BarCodePayResult
    {
        public ZENRARENPaymentPlatformEnum pay_platform_type;
        /// <summary>
        /// The constructor does not set this, so it keeps its enum's zero value, and is_pay_success
        /// stays false, until a caller assigns them.
        /// </summary>
        public ZENRARENPaymentErrorCode pay_error_code;
        public bool is_pay_success;
        public string result_code;
        public string return_msg;
        public PayType pay_type;
        public string pay_platform_no;
        public string zenraren_order_number;
        public string channel_trade_no;
        public string channel_order_no;
        public string total_fee;
        public string terminal_time;
        public string merchant_name;
        public string merchant_no;
        public string terminal_id;
        public string user_id;
        public string refund_id;
        public string refund_time;

        public BarCodePayResult()
        {
            // Defaults to the SaoBei platform and the WeChat pay type until a caller overwrites
            // them.
            this.pay_platform_type = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
            this.result_code = "";
            this.return_msg = "";
            this.pay_type = PayType.PayType_WeChat;
            this.pay_platform_no = "";
            this.zenraren_order_number = "";
            this.channel_trade_no = "";
            this.channel_order_no = "";
            this.total_fee = "";
            this.terminal_time = "";
            this.merchant_name = "";
            this.merchant_no = "";
            this.terminal_id = "";
            this.user_id = "";
            this.refund_id = "";
            this.refund_time = "";
        }
    }
}
