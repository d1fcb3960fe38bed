/*
 * Shoe cabinet lock makers, with Description giving each display name. After None = -1, FanDunLock
 * takes 0 and LanShaLock takes 1.
 */
using System.ComponentModel;

namespace VeltaVia.Modules.ShoeCabinetLock
{
    /// <summary>
    /// 换鞋柜锁类型
    /// </summary>
    public enum ShoeLockType {
        //NOTE:这是初始化赋值处
        [Description("")]None = -1,   //Description代表着这个item的名字
        [Description("洛阳梵盾金属制品有限公司")]FanDunLock, 
        [Description("常州蓝沙智能联网锁")] LanShaLock
    };
}
