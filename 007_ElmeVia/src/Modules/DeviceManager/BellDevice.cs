/*
 * Constructing a BellDevice asks the shared bell helper singleton to initialise the bell
 * parameters; the class holds no state of its own.
 */
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using BribeRo;

namespace ElmeVia.Modules.DeviceManager
{
    /// <summary>
    /// 铜铃操作工具类
    /// </summary>
    public class BellDevice
    {
        #region 初始化铜铃设备
        public BellDevice()
        {
            //初始化铜铃设备的配置
            ZenrarenSmartDeviceBellHelper.Instance.InitBellParam();
        }
        #endregion
    }
}
