using System.Collections.Generic;

namespace ObleTra.ParamManager.ResultParam
{
    /// <summary>
    /// One device record in a batch; the devices inside it are listed in doorList.
    /// </summary>
    public class BatchMdzParam
    {
        /// <summary>
        /// 设备编号
        /// <para>设备表(scsyn_mdz)中的唯一流水号</para>
        /// </summary>
        public string webId;
        /// <summary>
        /// 设备号
        /// </summary>
        public string clientId;
        /// <summary>
        /// 设备表固有的版本号
        /// </summary>
        public string version;
        /// <summary>
        /// This list can be null when the payload omits it, so check before iterating.
        /// </summary>
        public List<BatchMdzDoorParam> doorList;
    }
}
