namespace BelleRa.AiShouYinPayment
{
    partial class AiShouYinPayManager
    {
        //接口调用成功
        private const string SHOW_API_STATUS_SUCCESS = "0";
        //回调给收银端的支付结果码
        private const string RESULT_CODE_SUCCESS = "SUCCESS";
        private const string RESULT_CODE_FAIL = "FAIL";

        //条码支付返回的订单状态
        private const string STATE_TO_PAY = "TO_PAY";
        private const string STATE_TO_UNKNOWN = "UNKNOWN";
        private const string STATE_PAY_SUCCESS = "SUCCESS";
        private const string STATE_PAY_REVOKED = "REVOKED";
        private const string STATE_PAY_REFUNDED = "REFUNDED";
        private const string STATE_PAY_DISABLE = "DISABLE";
        private const string STATE_PAY_IN_REFUND = "IN_REFUND";

        //查询返回的订单状态
        private const string ORDER_STATE_PAY_SUCCESS = "SUCCESS";
        private const string ORDER_STATE_PAY_FAIL = "FAIL";
        private const string ORDER_STATE_ORDER_CLOSED = "CLOSED";
        private const string ORDER_STATE_PAY_REVOKED = "REVOKED";
        private const string ORDER_STATE_IN_REFUND = "IN_REFUND";

        //退款状态
        private const string REFUND_STATE_REFUNDED = "REFUNDED";
        private const string REFUND_STATE_PAY_IN_PROCESSING = "PROCESSING";
        private const string REFUND_STATE_PAY_IN_UNKNOWN = "UNKNOWN";
        private const string REFUND_STATE_PAY_FAIL = "FAIL";
        private const string REFUND_STATE_REFUND_CLOSED = "CLOSED";
    }
}
