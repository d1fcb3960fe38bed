namespace BelleRa.Model.AiShouYin
{
    /// <summary>
    /// 爱收银获取单笔订单请求返回实体 
    /// </summary>
    public class ASYQueryPaymentResult
    {
        /// <summary>
        /// The reply's status code. A missing value reads as "" and never as null.
        /// </summary>
        public string code = "";
        /// <summary>
        /// The text that goes with code. It stays empty when the reply omits it.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// The signature as sent in the reply. It is kept as text.
        /// </summary>
        public string sign = "";
        /// <summary>
        /// Data is null when the reply carries no data object, so test it first. Inside it, amount
        /// is a string in cents: "1000" means 10.00 yuan. The state field uses the 0 to 3 codes.
        /// Time fields are raw strings and stay empty until the reply sets them.
        /// </summary>
        public ASYQueryPaymentResultData Data;
    }

    /// <summary>
    /// 爱收银获取单笔订单请求返回数据实体
    /// </summary>
    public class ASYQueryPaymentResultData
    {
        /// <summary>
        /// 平台订单号 
        /// </summary>
        public string payOrderId = "";
        /// <summary>
        /// 商户编号
        /// </summary>
        public string mchNo = "";
        /// <summary>
        /// 应用ID 
        /// </summary>
        public string appId = "";
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string mchOrderNo = "";
        /// <summary>
        /// 支付渠道 
        /// </summary>
        public string ifCode = "";
        /// <summary>
        /// 支付方式
        /// </summary>
        public string wayCode = "";
        /// <summary>
        /// 支付金额,单位分 
        /// </summary>
        public string amount = "";
        /// <summary>
        /// 币种 
        /// </summary>
        public string currency = "";
        /// <summary>
        /// 支付状态:0-订单生成,1-支付中,2-支付成功,3-支付失败 
        /// </summary>
        public string state = "";
        /// <summary>
        /// 支付IP 
        /// </summary>
        public string clientIp = "";
        /// <summary>
        /// 商品标题 
        /// </summary>
        public string subject = "";
        /// <summary>
        /// 商品描述信息 
        /// </summary>
        public string body = "";
        /// <summary>
        /// 渠道订单号，使用微信支付时(wayCode为WX_xx时)，如果需要拉起微信支付收银台的时候需要用到此参数 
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
        /// 商户_扩展参数(创建时传入)
        /// </summary>
        public string extParam = "";
        /// <summary>
        /// 创建时间 
        /// </summary>
        public string createdAt = "";
        /// <summary>
        /// 订单支付成功时间 
        /// </summary>
        public string successTime = "";
    }
}
