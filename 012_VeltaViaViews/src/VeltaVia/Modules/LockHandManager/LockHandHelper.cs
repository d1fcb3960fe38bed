/*
 * Finds the hand record bound to a smart cabinet lock: when smart-lock support is enabled, it
 * reads the lock's unique code and asks HandManager for the matching hand model. It returns null
 * when the lock is disabled or the code is empty.
 */
using GarviTro;

namespace VeltaVia.Modules.LockHandManager
{
    /// <summary>
    ///  机械手操作辅助类
    /// </summary>
    public class LockHandHelper
    {
        /// <summary>
        /// 获取机械手柜子的信息
        /// </summary>
        public static base_hand_info GetHandInfoFormLockReader()
        {
            base_hand_info base_hand_model = null;

            //基于智能锁设置
            decimal f_lock_id;
            bool HasEnableSmartLock = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out f_lock_id);
            if (HasEnableSmartLock)
            {
                string v_no = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.GetCabinetLockUniqueCode();

                // An empty code skips the lookup entirely.
                if (!string.IsNullOrEmpty(v_no))
                {
                    base_hand_model = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetLockHandModel(v_no);
                }

            }

            return base_hand_model;
        }

    }
}
