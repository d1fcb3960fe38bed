namespace BelleRa.Model.CaiKeDuo
{
    /// <summary>
    /// This class is internal and flat. Unlike the refund query reply, status can also be "P", so a
    /// refund may still be pending and need a later query. Amounts and balance are raw strings.
    /// </summary>
    class CKDPayRefundReturnInfo
    {
        /// <summary>
        /// 指示请求是否被支持，如果没有这个域，说明机构请求已经被接受。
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
        /// 订单状态：S成功，F失败，P处理中
        /// </summary>
        public string status = "";
        /// <summary>
        /// 彩可多订单号
        /// </summary>
        public string caikeduo_order_id = "";
        /// <summary>
        /// 退款成功金额
        /// </summary>
        public string refund_amount = "";
        /// <summary>
        /// 商户退款请求退款号
        /// </summary>
        public string merchant_refund_id = "";
        /// <summary>
        /// 商户账户余额
        /// </summary>
        public string order_balance = "";
    }
}
