namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// 第三方支付参数类
    /// </summary>
    public class ZenrarenPayParam
    {
        /// <summary>
        /// 第三方支付ID 
        /// </summary>
        public string id;
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNo;
        /// <summary>
        /// 机器号
        /// </summary>
        public string terminalId;
        /// <summary>
        /// 乐爬服务商编号
        /// </summary>
        public string lpNo;
        /// <summary>
        /// 支付平台 httpDecLePay 乐爬，httpDecZenrarenPay，httpDecTongLian通联
        /// </summary>
        public string ptType;
        /// <summary>
        /// 站点
        /// </summary>
        public string site;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;

        /// <summary>
        /// All fields, including site and version, start as empty strings, so no member of this
        /// class is null after construction.
        /// </summary>
        public ZenrarenPayParam()
        {
            id = "";
            merchantNo = "";
            terminalId = "";
            // Only meaningful for the provider that ptType names as using it. For other providers
            // it can stay empty.
            lpNo = "";
            ptType = "";
            site = "";
            version = "";
        }
    }
}
