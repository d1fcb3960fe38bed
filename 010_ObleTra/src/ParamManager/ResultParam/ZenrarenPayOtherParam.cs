namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 第三方支付参数类
    /// </summary>
    public class ZenrarenPayOtherParam
    {
        /// <summary>
        /// 第三方支付ID
        /// </summary>
        public string id;
        /// <summary>
        /// 支付平台 httpDecXinguTong 新国通，httpDecXinguTongHdhc新国通航电环次
        /// </summary>
        public string ptType;
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNo;
        /// <summary>
        /// 机器号
        /// </summary>
        public string terminalId;
        /// <summary>
        /// 设备Id
        /// </summary>
        public string deviceId;
        /// <summary>
        /// 门店号
        /// </summary>
        public string storeCode;
        /// <summary>
        /// 服务商编号
        /// </summary>
        public string serviceNo;
        /// <summary>
        /// 服务商AppId
        /// </summary>
        public string publicKey;
        /// <summary>
        /// 服务商收款账号的秘钥，传平台code
        /// </summary>
        public string privateKey;
        /// <summary>
        /// 服务商收款账号的秘钥
        /// </summary>
        public string agencyNum;
        /// <summary>
        /// 激活码
        /// </summary>
        public string activation;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        /// <summary>
        /// 站点
        /// </summary>
        public string site;

        /// <summary>
        /// Every field except site starts as an empty string. site is not assigned here and stays
        /// null until set, so code comparing or concatenating site must allow for null.
        /// </summary>
        public ZenrarenPayOtherParam()
        {
            id = "";
            ptType = "";
            merchantNo = "";
            terminalId = "";
            deviceId = "";
            storeCode = "";
            serviceNo = "";
            // Going by the existing comments, publicKey carries the provider AppId and privateKey
            // carries a platform code. Use the fields as those comments describe rather than as
            // the names suggest.
            publicKey = "";
            privateKey = "";
            agencyNum = "";
            activation = "";
            version = "";
        }
    }
}
