namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// One entry in BatchMdzParam.doorList, keyed by webId, clientId and version.
    /// </summary>
    public class BatchMdzDoorParam
    {
        public string webId;
        /// <summary>
        /// 设备号
        /// </summary>
        public string clientId;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;

    }
}
