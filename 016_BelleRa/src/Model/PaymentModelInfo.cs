/*
 * Holds the parameters for payment, query and refund operations as public fields with no
 * behaviour. PayQueryInfo and PayRefundInfo each build their own PaymentInfo in the constructor,
 * so the nested merchant, terminal and order data is non-null on a new object. The outer type adds
 * the order number and, for refunds, the amount, request number and operator. The platform
 * defaults to SaoBei and the user pay type to WeChat.
 */
namespace BelleRa.Model
{
    internal class PayQueryInfo
    {
        public PaymentInfo m_paymentInfo;
        /// <summary>
        /// The constructor does not set this, so it is null until a caller assigns it.
        /// </summary>
        public string m_out_trade_no;// 二维码编号

        public PayQueryInfo()
        {
            m_paymentInfo = new PaymentInfo();
        }
    }

    internal class PayRefundInfo
    {
        /// <summary>
        /// This is not initialised, so it holds the enum's zero value until set. It is separate
        /// from m_paymentInfo.m_userPayType.
        /// </summary>
        public PayType   m_pay_type;
        public PaymentInfo m_paymentInfo;
        public string    m_refund_fee;                                                  // 退款金额
        public string m_out_trade_no;                       // 订单ID
        public string m_refund_request_no;                       // 退款请求流水,WX-支付宝必填
        public string m_operatorIdAndName;             // 操作员ID,
        /// <summary>
        /// This is kept apart from m_paymentInfo.m_platformPay. Both default to SaoBei, and
        /// changing one leaves the other as it was.
        /// </summary>
        public ZENRARENPaymentPlatformEnum m_platformPay;

        public PayRefundInfo()
        {
            m_paymentInfo = new PaymentInfo();
            m_refund_fee                = "";       // 退款金额
            m_out_trade_no              = "";       // 订单ID
            m_refund_request_no         = "";       // 退款请求流水,WX-支付宝必填
            m_operatorIdAndName         = "";       // 操作员ID
            m_platformPay               = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
        }
    }

    internal class PaymentInfo
    {
        /// <summary>
        /// The constructor does not set this field, the fields through m_auth_no, or m_total_fee,
        /// so all of them start null.
        /// </summary>
        public string m_merchant_no;        // 商户号
        public string m_terminal_id;        // 终端ID
        public string m_access_token;        // 商户密钥
        public string m_terminal_trace;     // 商户订单号
        public string m_terminal_trace_time;// 商户传tradeTime-保留，非必填
        public string m_auth_no;            // 扫码支付授权码-(条码)

        public string m_total_fee;                 // 订单金额
        public ZENRARENPaymentPlatformEnum m_platformPay;            // 支付平台
        public PayType          m_userPayType;          // 用户支付方式:微信/支付宝
        public string m_subject;            // 支付主题
        public string m_operatorIdAndName;  // 操作员ID
        public string m_terminalIP;         // 终端IP
        public string m_storeNum;           // 门店号
        public string m_trace_no;           // 门店小票号over_trade_no
        public string return_url;           // 支付成功跳转界面的URL地址

        public PaymentInfo()
        {
            m_platformPay = ZENRARENPaymentPlatformEnum.ZENRARENPay_SaoBei;
            m_userPayType = PayType.PayType_WeChat;
            m_subject               = "";
            m_operatorIdAndName     = "";
            m_terminalIP            = "";
            m_storeNum              = "";
            m_trace_no              = "";
            return_url              = "";
        }
    }
}
