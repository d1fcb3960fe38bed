using System.Windows;

namespace BribeRo.DelegateModel
{
    /// <summary>
    /// 铃控操作计钟结果
    /// </summary>
    public class BellOperationClockResult
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public BellDeviceInfo bellDeviceInfo = new BellDeviceInfo();

        /// <summary>
        /// Defaults to CLOCK_TYPE_SHANG_ZHONG, so an unset result reads as that clock type.
        /// </summary>
        public ZENRARENClockTypeEnum zenraRenClockTypeEnum = ZENRARENClockTypeEnum.CLOCK_TYPE_SHANG_ZHONG;

        /// <summary>
        /// 技师工牌卡
        /// </summary>
        public string strTechnicianStaffCardID = "";

        /// <summary>
        /// 顾客卡ID
        /// </summary>
        public string strGuestCardID = "";

        /// <summary>
        /// 床位号
        /// </summary>
        public string strBedNumber = "";

        /// <summary>
        /// 模式编号
        /// </summary>
        public string strModelNo = "";

        /// <summary>
        /// 操作计钟类型
        /// </summary>
        public string strOperationClockType = "";

        /// <summary>
        /// 加钟次数
        /// </summary>
        public string strAddClockTimes = "";

    }
}
