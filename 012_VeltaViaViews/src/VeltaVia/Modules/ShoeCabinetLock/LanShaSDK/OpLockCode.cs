namespace VeltaVia.Modules.ShoeCabinetLock.LanShaSDK
{
    /// <summary>
    /// 手牌柜的状态（base_hand_lock_info.i_shoe_state：1 空闲，2 暂存，3 送箱拿出，4 已使用）
    /// </summary>
    public enum OpLockCode
    {
        /// <summary>已开箱，等客人取（暂存）</summary>
        Lhandopenplease = 2,
        /// <summary>客人已取走（送箱拿出）</summary>
        Lhandhadtake = 3
    }

    public static class OpLockCodeExtensions
    {
        public static int ConvertToInt(this OpLockCode code)
        {
            return (int)code;
        }
    }
}
