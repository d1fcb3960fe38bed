namespace BelleRa.Model.AiShouYin
{
    /// <summary>
    /// 爱收银获取商户配置请求返回实体
    /// </summary>
    public class ASYPluginActive
    {
        /// <summary>
        /// The reply's status code. A missing value reads as "" rather than null.
        /// </summary>
        public string code = "";
        /// <summary>
        /// The text that goes with code. It stays empty if the reply leaves it out.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// This member is lowercase, unlike Data in the other replies. It is null when the reply
        /// has no data object. Inside it, state "1" means active.
        /// </summary>
        public ASYPluginActiveData data;
    }

    /// <summary>
    /// 爱收银获取商户配置请求返回数据实体
    /// </summary>
    public class ASYPluginActiveData
    {
        /// <summary>
        /// 应用ID 
        /// </summary>
        public string appId = "";
        /// <summary>
        /// 应用密钥私钥
        /// </summary>
        public string appSecret = "";
        /// <summary>
        /// 商户号
        /// </summary>
        public string mchNo = "";
        /// <summary>
        /// 门店ID
        /// </summary>
        public string storeId = "";
        /// <summary>
        /// 是否激活, 1:激活 0:未激活
        /// </summary>
        public string state = "";
    }
}
