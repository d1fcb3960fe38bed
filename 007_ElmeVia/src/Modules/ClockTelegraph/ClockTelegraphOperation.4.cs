using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 宝中器操作
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 升钟
        /// </summary>
        public bool RiseClock(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID,
            string strKeRenCardID, out string errorMsg)
        {
            bool resultBool = false;
            errorMsg = "";
            string log = "启动方法:RiseClock 宝中器IP:" + strDeviceIPAddress + strDeviceID;
            try
            {
                string roomNumber = "";
                GarviTro.base_hand_info handInfo = null;

                //获取钟卡信息
                GarviTro.emp_staff_info staffInfo = getEmployeeInfo(strTechnicianStaffCardID, ref log, 1, false, true);
                if (staffInfo == null)
                {
                    errorMsg = "钟卡" + strTechnicianStaffCardID + "不存在或在当前时间不能使用,请确认钟卡";
                    return resultBool;
                }

                // Only a technician whose work state is exactly 7 may rise a clock. Any other
                // state stops here before the room or bill is read.
                if (DatabaseAccess.EmployeeController.Current.GetStaffWorkState(staffInfo.pk_staff) != 7)
                {
                    log = log + ",技师当前状态不能升钟";
                    errorMsg = "技师当前状态不能升钟";
                    return resultBool;
                }

                var roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref log);
                if (roomInfo == null)
                    return resultBool;

                var prestore = DatabaseAccess.PrestoreController.Current.GetPrestoreItemByStaff(staffInfo.pk_staff);
                if (prestore == null)
                {
                    log = log + ",没有找到技师的排钟记录";
                    errorMsg = "钟卡" + strTechnicianStaffCardID + "账单不存在或在当前时间不能使用,请确认钟卡";
                    return resultBool;
                }

                var orderdata = DatabaseAccess.PrestoreController.Current.GetOrderDataByCardNo(prestore.f_Details_Ref);
                if (orderdata == null)
                {
                    log = log + ",没有找到客人账单";
                    errorMsg = "客人账单不存在,不能升钟";
                    return resultBool;
                }

                //判断账单是否属于当前房间
                if (orderdata.i_room_pk != roomInfo.pk_room && orderdata.f_Room_Code != roomInfo.f_Room_Code)
                {
                    log = log + ",账单" + orderdata.f_order_code + " 房间:" + orderdata.f_Room_Code + "不是当前房间";
                    errorMsg = "账单" + orderdata.f_order_code + " 房间:" + orderdata.f_Room_Code + "不是当前房间的账单";
                    return resultBool;
                }

                String checkToDao = InterfaceCaller.get_system_setting_value(GlobalDictionary.SysSetName_i_check_daoZhong);
                if (checkToDao == "1" && string.IsNullOrEmpty(strKeRenCardID))
                {
                    // When the check setting is "1" and no guest card was swiped, the bill's pay
                    // code stands in for it. The hand-card lookup then still runs.
                    strKeRenCardID = prestore.f_Pay_Code;
                }

                if (isHnadInfo(strKeRenCardID))
                {
                    handInfo = getHandInfo(strKeRenCardID, roomInfo, ref errorMsg, null);
                    if (handInfo == null)
                    {
                        log = log + ",获取手牌失败:" + errorMsg;
                        return resultBool;
                    }
                    // The hand card's own code replaces the room card code and becomes the key
                    // that is compared with the bill.
                    roomNumber = handInfo.f_Hand_Code;
                }
                else
                {
                    roomNumber = roomInfo.f_Card_Code;
                }

                if (string.IsNullOrEmpty(roomNumber))
                    return resultBool;

                log = log + ",手牌:" + roomNumber + ",项目:" + prestore.f_Item_Name;
                // The bill's hand code must equal the card being used here (the swiped hand card,
                // or the room card when no hand card is given). A technician's swipe cannot start
                // a clock on another guest's bill.
                if (prestore.f_Details_Ref != roomNumber)
                {
                    log = log + ",刷卡不匹配 单据手牌:" + prestore.f_Details_Ref + ",项目:" + prestore.f_Item_Name
                        + ",技师:" + prestore.f_Staff_Code + ",当前手牌应为:" + prestore.f_Details_Ref + "";
                    return resultBool;
                }

                // Listeners take a list, so this single item is wrapped in a one-element list.
                var prestoreItemList = new List<GarviTro.bill_prestore_item>();
                prestoreItemList.Add(prestore);

                // The start time, work log, schedule edit and listener callback all run before the
                // clock state is updated. If any of them throws, the catch returns false, but
                // writes that already finished stay in place.
                staffInfo.t_alone_time = DateTime.Now;
                DatabaseAccess.EmployeeController.Current.UpdateStaffInfo(staffInfo);
                SchedulingManager.SchedulingWorkManager.AddStaffWorkLog(staffInfo, prestore, "升钟");

                //判断客人是否需要确认加钟
                if (prestore.i_op_status == 1)
                {
                    string noAccumulate = ParameterSetting.WorkParamenterSetting.GetParamenterValue(ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                    // Add-clock scheduling is skipped only when the no-accumulate setting is "1"
                    // and this item is itself flagged as an added clock. In every other case the
                    // extra clock is added.
                    if (noAccumulate != "1" || prestore.i_add_clock_flag != 1)
                    {
                        SchedulingManager.SchedulingWorkManager.EditWorkInfo(staffInfo, SchedulingManager.StaffClockType.addStaffClockType, false, true, true);
                    }
                }

                if (ItemListDataDalegateMothod != null)
                {
                    ItemListDataDalegateMothod(1, roomInfo, handInfo, prestoreItemList, null);
                }

                SchedulingManager.SchedulingWorkManager.UpdatePrestoreClockState(staffInfo, prestore, 1);
                resultBool = true;

                // When a hand card was used, only the hand view is refreshed. The room view is
                // refreshed only when there is no hand card.
                if (handInfo != null)
                {
                    RoomStateNotifier.Current.RefreshHandInfo(handInfo);
                }
                else if (roomInfo != null)
                {
                    RoomStateNotifier.Current.RefreshRoomInfo(roomInfo);
                }

                log = log + ",升钟完成";
            }
            catch (Exception)
            {
                // Every exception becomes a false result with no errorMsg text. Only the log keeps
                // the cause, and it is written in finally on every path.
                log = log + "errorMsg:升钟出现异常";
                resultBool = false;
            }
            finally
            {
                //写入日志信息
                WriteLog(log);
            }
            return resultBool;
        }

        /// <summary>
        /// 添加增加钟记录
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strTechnicianStaffCardID"></param>
        /// <param name="strGuestCardID"></param>
        /// <param name="strModelNo"></param>
        /// <param name="error"></param>
        public bool AddServerItemBellClock(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID,
            string strGuestCardID, string strModelNo, out string error,string clockType="排钟")
        {
            bool resultValue = false;
            error = "";
            // Only this one model number goes to the internal handler. Every other model,
            // including an empty one, goes to the MS handler.
            if (strModelNo == "MODEL_NO_PLACEHOLDER" && !string.IsNullOrEmpty(strModelNo))
            {
                resultValue = AddServerItemBellClockWithInternalLogic(strDeviceID, strDeviceIPAddress, strTechnicianStaffCardID,
            strGuestCardID, strModelNo, out error, clockType);
            }
            else
            {
                resultValue = MSAddServerItemBellClock(strDeviceID, strDeviceIPAddress, strTechnicianStaffCardID,
            strGuestCardID, strModelNo, out error, clockType);
            }
            return resultValue;
        }
    }
}
