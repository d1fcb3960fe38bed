namespace BelleRa.FuXiaoManPayment
{
    /// <summary>
    /// 富小满接口返回码、订单状态与回调结果码
    /// </summary>
    static class NetCodeDefine
    {
        public const string FuXiaoMan_SUCCESS = "0";
        public const string FuXiaoMan_OrderState_SUCCESS = "SUCCESS";
        public const string FuXiaoMan_OrderState_PAID = "PAID";
        public const string FuXiaoMan_OrderState_UNKNOW = "UNKNOW";
        public const string FuXiaoMan_OrderState_UNPAID = "UNPAID";
        public const string FuXiaoMan_REFUND_REQUEST_SUCCESSFUL = "退款请求成功";

        public const string PAY_SUCCESS = "PAY_SUCCESS";
        public const string PAY_PAYING = "PAYING";
        public const string PAY_FAILED = "PAY_FAILED";
        public const string PAY_UNSTAFF = "PAY_UNSTAFF";
        public const string PAY_REFUND_SUCCESS = "REFUND_SUCCESS";

        public const string SUCCESS = "SUCCESS";
        public const string FAILED = "FAIL";
    }
}
