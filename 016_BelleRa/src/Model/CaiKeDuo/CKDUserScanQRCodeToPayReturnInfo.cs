namespace BelleRa.Model.CaiKeDuo
{
    /// <summary>
    /// This class is internal and flat. It has no status field, so the outcome must be judged from
    /// resp_code and result_code. The jspay_url field stays empty unless the reply returns a
    /// payment link.
    /// </summary>
    class CKDUserScanQRCodeToPayReturnInfo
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
        /// ISV返回商户子商户号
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
        /// 调用支付二维码,H5支付sdk时返回
        /// </summary>
        public string jspay_url = "";
        /// <summary>
        /// 彩可多订单号
        /// </summary>
        public string caikeduo_order_id = "";
    }
}
