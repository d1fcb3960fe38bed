namespace BelleRa.Model.FuXiaoMan
{
    /// <summary>
    /// 富小满退稽查询请求返回实体
    /// </summary>
    public class FXMPayRefundQueryInfo
    {
        /// <summary>
        /// The reply's status code. It starts empty, so a missing value reads as "" rather than
        /// null.
        /// </summary>
        public string code = "";
        /// <summary>
        /// The text that goes with code. It stays empty if the reply leaves it out.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// The signature as sent in the reply. It is kept as text and is not checked here.
        /// </summary>
        public string sign = "";
        /// <summary>
        /// Data is null when the reply has no data object. Unlike the text fields, it gets no
        /// default. In Data, payAmount and refundAmount are strings in cents, so they need parsing
        /// before any sum: "150" means 1.50 yuan.
        /// </summary>
        public FXMPayRefundQueryInfoData Data;
    }

    /// <summary>
    /// 富小满退稽查询请求返回数据实体
    /// </summary>
    public class FXMPayRefundQueryInfoData
    {
        /// <summary>
        /// 退稽定单ID
        /// </summary>
        public string refundOrderId = "";
        /// <summary>
        /// 支付定单号
        /// </summary>
        public string payOrderId = "";
        /// <summary>
        /// 商户号
        /// </summary>
        public string mchNo = "";
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId = "";
        /// <summary>
        /// 商户退稽单号
        /// </summary>
        public string mchRefundNo = "";
        /// <summary>
        /// 支付金额,单位分
        /// </summary>
        public string payAmount = "";
        /// <summary>
        /// 退稽金额,单位分
        /// </summary>
        public string refundAmount = "";
        /// <summary>
        /// 三位货币代码,人民币:cny
        /// </summary>
        public string currency = "";
        /// <summary>
        /// 退稽状态:0-订单生成,1-退稽中,2-退稽成功,3-退稽失败
        /// </summary>
        public string state = "";
        /// <summary>
        /// 渠道订单号
        /// </summary>
        public string channelOrderNo = "";
        /// <summary>
        /// 退款成功时间
        /// </summary>
        public string successTime = "";
        /// <summary>
        /// 错误代码
        /// </summary>
        public string errCode = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg = "";
    }
}
