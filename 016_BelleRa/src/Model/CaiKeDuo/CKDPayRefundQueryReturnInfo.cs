namespace BelleRa.Model.CaiKeDuo
{
    /// <summary>
    /// This class is internal and flat. The status field is "S" or "F" here, with no processing
    /// state. Both refund_amount and total_amount are raw strings. The refund_time field is only
    /// filled when status is "S".
    /// </summary>
    class CKDPayRefundQueryReturnInfo
    {
        /// <summary>
        /// 指示请求是不被机构支持，如果没有这个域，说明机构请求已经被接受。
        /// </summary>
        public string resp_code = "";
        /// <summary>
        /// The text that goes with resp_code. It stays empty when the reply omits it.
        /// </summary>
        public string resp_msg = "";
        /// <summary>
        /// 请求的结果码，0为成功，其他返回失败
        /// </summary>
        public string result_code = "";
        /// <summary>
        /// The error fields stay empty unless the reply reports a failure.
        /// </summary>
        public string error_code = "";
        /// <summary>
        /// The error description that goes with error_code. It stays empty when no error is given.
        /// </summary>
        public string error_msg = "";
        /// <summary>
        /// 机构ID
        /// </summary>
        public string merchant_id = "";
        /// <summary>
        /// ISV返回给商户子商户ID
        /// </summary>
        public string sub_merchant_id = "";
        /// <summary>
        /// 机构订单号
        /// </summary>
        public string third_order_id = "";
        /// <summary>
        /// 随机字符串
        /// </summary>
        public string nonce_str = "";
        /// <summary>
        /// 签名摘要
        /// </summary>
        public string sign = "";
        /// <summary>
        /// 订单状态：S成功，F失败
        /// </summary>
        public string status = "";
        /// <summary>
        /// 彩可多的订单号
        /// </summary>
        public string caikeduo_order_id = "";
        /// <summary>
        /// 成功退款金额
        /// </summary>
        public string refund_amount = "";
        /// <summary>
        /// 商户退款请求退款号
        /// </summary>
        public string merchant_refund_id = "";
        /// <summary>
        /// 彩可多退款单号码
        /// </summary>
        public string caikeduo_refund_id = "";
        /// <summary>
        /// 订单最初支付的总金额
        /// </summary>
        public string total_amount = "";
        /// <summary>
        /// 退款状态为S时返回退款成功时间，格式：2015-10-30 18:24:54
        /// </summary>
        public string refund_time = "";
    }
}
