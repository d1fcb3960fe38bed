namespace BelleRa.HaoMaQiPayment
{
    /// <summary>
    /// 好码齐接口返回字段名与返回值
    /// </summary>
    static class HaoMaQiPayKey
    {
        public const string return_code = "return_code";
        public const string return_msg = "return_msg";
        public const string result_code = "result_code";
        public const string out_trade_no = "out_trade_no";
        public const string pay_way = "pay_way";
        public const string qrcode = "qrcode";
        public const string real_cash_fee = "real_cash_fee";
        public const string total_fee = "total_fee";
        public const string terminal_trace = "terminal_trace";
        public const string terminal_time = "terminal_time";
        public const string refund_id = "refund_id";
        public const string refund_time = "refund_time";

        public const string success = "SUCCESS";
        public const string FAIL = "FAIL";
        public const string PAYERROR = "PAYERROR";
    }

    /// <summary>
    /// 好码齐支付结果码与提示文字
    /// </summary>
    static class Constant
    {
        public const string Space = "";
        public const string PaySuccessResultCode = "SUCCESS";
        public const string UnknownErrorPayResultCode = "FAIL";
        public const string PayStateSending = "PAYING";
        public const string Txt_BarCodePaySuccess = "条码支付成功";
        public const string Txt_PaySuccess = "支付成功";
        public const string Refund_RefundSuccess = "退款成功";
        public const string Refund_RefundFail = "退款失败";
        public const string UserScanQRCodeSuccess = "获取支付二维码成功";
        public const string UserScanQRCodeFail = "获取支付二维码失败";
    }
}
