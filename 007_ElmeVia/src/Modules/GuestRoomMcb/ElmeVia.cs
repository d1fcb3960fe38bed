using System;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.GuestRoomMcb
{
        #region 本类说明

        /*
         * 客房应用服务器-计费规则
          */

        #endregion

    public class GuestRoomBillingRulesManager
    {
        public static void GuestRoomBillInfo(base_room_Info roomModel)
        {
            // Billing stops quietly when the room's v_dd_no has no active check-in.
            guest_room_checking_in_info checkInInfo = GuestRoomManager.Instance.GetYdDdNoGuestRoomInfoModel(roomModel.v_dd_no);
            if (checkInInfo == null)
            {
                return;
            }

            // Both settings are read before the date test but are not used further below.
            int enabledCheckOutRemind = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_check_out_remind));
            string defaultCheckOutTime = GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.t_default_check_out_time);

            // Value throws if t_end_time is null, so an active check-in must carry an end time.
            // The whole calendar date is compared, so an end time of 5 March matches only 5 March
            // of that year.
            DateTime endTime = checkInInfo.t_end_time.Value;
            if (endTime.Date != DateTime.Now.Date)
            {
                return;
            }

            // Check-in types 0, 2 and 3 stop here; any other type falls through.
            switch (checkInInfo.i_in_type)
            {
                case 0:
                case 2:
                case 3:
                    return;
            }
        }
    }
}

namespace ElmeVia.Modules.HandManagers
{
  #region 本类说明

       /*
        * 手牌管理类
         */

       #endregion

    public partial class HandInfoManager
    {
    }
}
