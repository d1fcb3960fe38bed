/*
 * Dispatches shoe-cabinet lock operations to a vendor implementation chosen by the static
 * CurrentShoeLock. InitOnlineLockType must run first: it resets the field to None and, only when
 * the enable parameter is "1", sets it from the manufacturer parameter read as an integer.
 * IntiOnlineShoeLock, OpenOnlineShoeLock and ClearOnlineShoeLock then switch on that field,
 * sending FanDun work to LockHelper and LanSha work to LanShaLockerUtils. The bool each vendor
 * call returns is kept in a local and is not returned to the caller.
 */
using System.Runtime.CompilerServices;
using VeltaVia.Modules.ShoeCabinetLock.FandunSDK;

namespace VeltaVia.Modules.ShoeCabinetLock
{
    public class ShoeCabinetLockManagment
    {
        #region 字段
        /// <summary>
        /// 处理当前的访问硬件的锁
        /// </summary>
        public static ShoeLockType CurrentShoeLock;

        #endregion

        #region 共用Public
        /// <summary>
        /// 初始化在线鞋柜锁
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IntiOnlineShoeLock()
        {
            // Only FanDun has an init step. LanSha and any other value match no action and leave
            // the method without doing anything.
            switch (CurrentShoeLock)
            {
                case ShoeLockType.None:
                    return ;
                case ShoeLockType.FanDunLock:
                    VeltaVia.Modules.ShoeCabinetLock.FandunSDK.LockHelper.InitLock();
                    break;
            }
        }

        /// <summary>
        /// 得到Lock的类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitOnlineLockType()
        {
            // Resetting first means a disabled or missing setting leaves None, and a repeat call
            // drops any type chosen earlier.
            CurrentShoeLock = ShoeLockType.None;

            var hasInitLock =  ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet);
            if (hasInitLock == "1")
            {
                var type =  ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_Online_Lock_Cabinet_Manufacturer);
                if (type != null)
                {
                    // A number that matches no ShoeLockType member is still stored. Every later
                    // switch then hits no case and does nothing.
                    int lockModel = GarviTro.Common.DataExtensions.ConvertObjectToInt(type);
                    CurrentShoeLock = (ShoeLockType)lockModel;
                }
            }
        }
        /// <summary>
        /// 开锁
        /// </summary>
        /// <param name="handNo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenOnlineShoeLock(string handNo, bool changProcessStat = true)
        {
            bool lockRes = false;
            switch (CurrentShoeLock)
            {
                case ShoeLockType.FanDunLock:
                    lockRes = VeltaVia.Modules.ShoeCabinetLock.FandunSDK.LockHelper.OpenShoeBox(handNo) ;
                    break;
                case ShoeLockType.LanShaLock:
                    // With changProcessStat false, an online open starts at once. With the default
                    // true, only the wait-to-take state is recorded.
                    if (changProcessStat == false)
                    {
                        lockRes = VeltaVia.Modules.ShoeCabinetLock.LanShaSDK.LanShaLockerUtils.OpenLockBox(handNo);
                    }
                    else
                    {
                        lockRes = VeltaVia.Modules.ShoeCabinetLock.LanShaSDK.LanShaLockerUtils.SetLockStateForWaitTake(handNo);
                    }
                    break;
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        /// <param name="handNo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearOnlineShoeLock(string handNo)
        {
            bool lockRes = false;
            switch (CurrentShoeLock)
            {
                case ShoeLockType.FanDunLock:
                    // For FanDun, clearing calls the same OpenShoeBox as opening. For LanSha, it
                    // records the taken-out state instead.
                    lockRes = VeltaVia.Modules.ShoeCabinetLock.FandunSDK.LockHelper.OpenShoeBox(handNo);
                    break;
                case ShoeLockType.LanShaLock :
                    lockRes = VeltaVia.Modules.ShoeCabinetLock.LanShaSDK.LanShaLockerUtils.SetLockStateForTakeOut(handNo);
                    break;
            }
        }
        #endregion
    }
}
