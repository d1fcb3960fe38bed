/*
 * Holds one shared HandInfoManager and a static check that allows a hand to be sent out only when
 * the given record exists and its i_status is 0, returning a message otherwise.
 */
using GarviTro;

namespace ElmeVia.Modules.HandManagers
{
    public partial class HandInfoManager
    {
        /// <summary>
        /// The one shared instance that Instance hands out.
        /// </summary>
        private static HandInfoManager InstanceManager = new HandInfoManager();


        /// <summary>
        /// Every call returns the same object, created once when the class is initialized.
        /// </summary>
        public static HandInfoManager Instance
        {
            get
            {
                return InstanceManager;
            }
        }
      /// <summary>
      /// 允许派手牌模式
      /// </summary>
      /// <param name="handInfoModel"></param>
      /// <param name="message"></param>
      /// <returns></returns>
        public static bool IsSendOutHand(base_hand_info handInfoModel,out string message)
        {
            int? handSta = 0;
            message = "";
            if (handInfoModel == null)
            {
                message = "系统未获得有效的手牌信息！";
                return false;
            }
            // A null i_status fails the check below, because a null int? never equals 0.
            handSta = handInfoModel.i_status;
            if (handSta == 0)
            {
                return true;
            }
            // Any status other than 0, including null, ends here with this message.
            message = "当前箱柜状态不是空闲状态，不能进行派手牌操作！";
            return false;
        }
    }
}
