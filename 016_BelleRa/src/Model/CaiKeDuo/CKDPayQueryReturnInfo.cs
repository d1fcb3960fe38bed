namespace BelleRa.Model.CaiKeDuo
{
    /// <summary>
    /// This class is internal and flat, like the barcode reply. The status field is a letter kept
    /// as text: "S" means success. The amounts are strings whose unit the code does not fix, except
    /// settlement_amount, which is in yuan rather than cents.
    /// </summary>
    class CKDPayQueryReturnInfo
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
        /// 订单状态：P处理中、S交易成功、F交易失败
        /// </summary>
        public string status = "";
        /// <summary>
        /// 彩可多的订单号
        /// </summary>
        public string caikeduo_order_id = "";
        /// <summary>
        /// The order amount as raw text. No unit is stated for it, so do not assume it matches
        /// settlement_amount, which is in yuan.
        /// </summary>
        public string amount = "";
        /// <summary>
        /// ；支付完成时间格式：2015-10-30 18:24:54
        /// </summary>
        public string pay_time = "";
        /// <summary>
        /// 支付方式如：alipay：支付宝、wechat：微信支付、bestpay：翼支付、baiduqianbao：百度钱包、CCBPAY:建行直销sdk、ICBCPAY:工行直销sdk、QQ-Pay:手机QQ
        /// </summary>
        public string pay_way = "";
        /// <summary>
        /// 支付成功的用户唯一标志
        /// </summary>
        public string openid = "";
        /// <summary>
        /// 支付宝或微信的交易号
        /// </summary>
        public string out_transaction_id = "";
        /// <summary>
        /// 渠道侧返回的订单号原样返回，微信：transaction_id 支付宝：trade_no
        /// </summary>
        public string channel_order_id = "";
        /// <summary>
        /// 清算的人名币金额（元）
        /// </summary>
        public string settlement_amount = "";
    }
}
