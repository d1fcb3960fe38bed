/*
 * Holds an identifier and a display name for a smart cabinet lock.
 */
namespace VeltaVia.Modules.SmartCabinetLock
{
    /// <summary>
    /// 智能柜锁
    /// </summary>
    public class CabinetLockInfo
    {
        public string Id;

        public string Name;
    }
}
