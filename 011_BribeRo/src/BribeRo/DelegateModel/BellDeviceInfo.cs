using System.Windows;

namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 铃控设备信息
    /// </summary>
    public class BellDeviceInfo
    {
        /// <summary>
        /// 设备ip地址
        /// </summary>
        public string strDeviceIPAddress = "";

        /// <summary>
        /// 设备Id
        /// </summary>
        public string strDeviceID = "";

    }
}
