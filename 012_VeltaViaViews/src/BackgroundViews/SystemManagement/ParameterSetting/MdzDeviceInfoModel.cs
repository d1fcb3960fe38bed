using GarviTro;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// 通道闸门号列表的一行：门号记录加上启用/禁用状态文本
    /// </summary>
    public class MdzDeviceInfoModel
    {
        /// <summary>
        /// 门号记录
        /// </summary>
        public base_mdz_device_info MdzDeviceInfo { get; set; }

        /// <summary>
        /// 状态文本（启用/禁用）
        /// </summary>
        public string State { get; set; }
    }
}
