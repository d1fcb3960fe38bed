namespace BelleRa.Model.AiShouYin
{
    /// <summary>
    /// 爱收银被扫支付请求返回实体
    /// </summary>
    public class ASYBarCodePayReturnInfo
    {
        /// <summary>
        /// The reply's status code. Every text field starts empty, so a field missing from the
        /// reply reads as "" and never as null.
        /// </summary>
        public string code = "";
        /// <summary>
        /// The text that goes with code. It stays empty when the reply carries no message.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// The signature as sent in the reply. It is stored as received, and nothing in this class
        /// checks it.
        /// </summary>
        public string sign = "";
        /// <summary>
        /// Data has no initial value, so it is null when the reply has no data object. Check it
        /// before reading orderState. Newtonsoft.Json matches member names without regard to case
        /// by default, so a "data" key still fills this member.
        /// </summary>
        public ASYBarCodePayReturnInfoData Data;
    }

    /// <summary>
    /// 爱收银被扫支付请求返回数据实体
    /// </summary>
    public class ASYBarCodePayReturnInfoData
    {
        /// <summary>
        /// 支付定单号
        /// </summary>
        public string payOrderId = "";
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string mchOrderNo = "";
        /// <summary>
        /// 支付状态:0-订单生成,1-支付中,2-支付成功,3-支付失败
        /// </summary>
        public string orderState = "";
        /// <summary>
        /// 支付数据包类型
        /// </summary>
        public string payDataType = "";
        /// <summary>
        /// 支付数据包
        /// </summary>
        public string payData = "";
        /// <summary>
        /// 三方支付订单信息
        /// </summary>
        public string payOrderInfo = "";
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
