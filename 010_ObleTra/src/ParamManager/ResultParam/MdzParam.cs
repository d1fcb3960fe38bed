using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// Carries a device's address and its door settings together.
    /// </summary>
    public class MdzParam
    {
        /// <summary>
        /// webId identifies the record, while deviceId identifies the device itself.
        /// </summary>
        public string webId;
        public string deviceId;
        /// <summary>
        /// Ip地址
        /// </summary>
        public string ipAddress;
        /// <summary>
        /// 端口号
        /// </summary>
        public string port;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version;
        /// <summary>
        /// 设备门设置
        /// </summary>
        public List<MdzDoorListParam> doorList;
    }
}
