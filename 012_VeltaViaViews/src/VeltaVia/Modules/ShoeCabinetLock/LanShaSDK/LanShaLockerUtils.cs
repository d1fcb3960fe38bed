/*
 * Drives the LanSha lock through the back-end rather than through hardware calls. Two methods
 * store a lock-state code against a hand number through HandManager. OpenLockBox logs the hand
 * number and starts an online box-open request.
 */
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Core;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.ShoeCabinetLock.LanShaSDK
{
    public class LanShaLockerUtils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetLockStateForWaitTake(string handNo)
        {
            int res = -1;
            bool controlRes = true;

            // The state is the OpLockCode member converted to int and stored as its decimal
            // string.
            res = OpLockCode.Lhandopenplease.ConvertToInt();
            controlRes = HandManager.Instance.SetHandLockState(handNo, res.ToString());

            return controlRes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetLockStateForTakeOut(string handNo)
        {
            int res = -1;
            bool controlRes = true;

            res = OpLockCode.Lhandhadtake.ConvertToInt();
            controlRes = HandManager.Instance.SetHandLockState(handNo, res.ToString());

            return controlRes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OpenLockBox(string handNo)
        {
            bool res = true;

            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LanShaLockerUtils), "\nHandBarCode businessOpenCabHand:" + handNo);

            // The Begin-style call is made with a null callback and null state, so nothing waits
            // for it. The method returns true whatever the request's outcome.
            QuaviNex.Core.DataServerHelper.IServer.BeginOpenOnlineBox(handNo, null, null);

            return res;
        }
    }
}
