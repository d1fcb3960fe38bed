namespace BelleRa.Model.FuXiaoMan
{
    /// <summary>
    /// 富小满退稽请求返回实体
    /// </summary>
    public class FXMPayRefundReturnInfo
    {
        /// <summary>
        /// The reply's status code. A missing value reads as "" and not as null.
        /// </summary>
        public string code = "";
        /// <summary>
        /// The text that goes with code. It stays empty when the reply omits it.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// The signature as sent in the reply. It is stored as received.
        /// </summary>
        public string sign = "";
        /// <summary>
        /// Data is null when the reply has no data object. The state field inside it is a digit
        /// kept as text, so compare it with "2" and not with a number.
        /// </summary>
        public FXMPayRefundReturnInfoData Data;
    }

    /// <summary>
    /// 富小满退稽请求返回数据实体
    /// </summary>
    public class FXMPayRefundReturnInfoData
    {
        /// <summary>
        /// 退款订单ID
        /// </summary>
        public string refundOrderId = "";
        /// <summary>
        /// 商户退款单号
        /// </summary>
        public string mchRefundNo = "";
        /// <summary>
        /// 退款状态:0-订单生成,1-退款中,2-退款成功,3-退款失败
        /// </summary>
        public string state = "";
        /// <summary>
        /// 渠道订单号
        /// </summary>
        public string channelOrderNo = "";
        /// <summary>
        /// 渠道错误码
        /// </summary>
        public string errCode = "";
        /// <summary>
        /// 渠道错误描述
        /// </summary>
        public string errMsg = "";
        /// <summary>
        /// 退款金额
        /// </summary>
        public string refundAmount = "";
    }
}
