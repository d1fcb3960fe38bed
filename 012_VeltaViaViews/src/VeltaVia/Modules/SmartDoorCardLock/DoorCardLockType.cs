/*
 * Door access lock types, with Description giving each display name. The members from ProUSBLock
 * to VKYMRFLock take the values 0 to 4.
 */
using System.ComponentModel;

namespace VeltaVia.Modules.SmartDoorCardLock
{
    /// <summary>
    /// 门禁类型
    /// </summary>
    public enum DoorCardLockType { 
        [Description("Pro-USB 中性锁")] ProUSBLock = 0,//数据库中存储的enum值
        [Description("TemicRF门锁")] TemicRFLock,
        [Description("Mifare门锁")] TPLock,
        [Description("V69智能门锁")] V69Lock,
        [Description("VKYMRF智能门锁")] VKYMRFLock,
        /// <summary>
        /// CustomLock is pinned at 1000, apart from the implicit run of values before it.
        /// </summary>
        [Description("Custom 自定义锁")] CustomLock = 1000
    }
}
