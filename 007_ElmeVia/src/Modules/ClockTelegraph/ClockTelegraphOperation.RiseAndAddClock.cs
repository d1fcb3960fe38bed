/*
 * Handles two requests from a room's clock device, which is identified by its IP address.
 * RiseClock checks the technician card, the device's room, the technician's scheduled item and its
 * bill, and matches the swiped or billed card against that bill. It then stamps the start time,
 * updates scheduling, raises the item-list callback and pushes hand or room info.
 * AddServerItemBellClock always ends in MSAddServerItemBellClock, which validates the technician,
 * item, room and an open, unlocked bill, maps the clock type and adds the item to that bill. Both
 * return false on failure and write a log line on every exit.
 */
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
            // Each step appends to this text. The finally block writes it, so early returns inside
            // the try are logged too.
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

                // Only a technician assigned to an item (i_type 1) whose clock has not started may
                // rise a clock. Any other state stops here before the room or bill is read.
                if (!(staffInfo.i_type == 1 && staffInfo.t_alone_time == null))
                {
                    log = log + ",技师当前状态不能升钟";
                    errorMsg = "技师当前状态不能升钟";
                    return resultBool;
                }

                // On a missing room the method returns false with errorMsg still empty, so any
                // reason is only in the log text filled through ref.
                var roomInfo = getBzqRoomInfo(strDeviceIPAddress, ref log);
                if (roomInfo == null)
                    return resultBool;

                // The technician's scheduled item is found through the key stored on the staff
                // record. Its bill number then leads to the guest bill.
                var prestore = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(staffInfo.v_prestore_item_key);
                if (prestore == null)
                {
                    log = log + ",没有找到技师的排钟记录";
                    errorMsg = "钟卡" + strTechnicianStaffCardID + "账单不存在或在当前时间不能使用,请确认钟卡";
                    return resultBool;
                }

                var orderdata = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(prestore.v_bills_no);
                if (orderdata == null)
                {
                    log = log + ",没有找到客人账单";
                    errorMsg = "客人账单不存在,不能升钟";
                    return resultBool;
                }

                //判断账单是否属于当前房间
                if (orderdata.i_room_pk != roomInfo.pk && orderdata.v_room_no != roomInfo.v_no)
                {
                    // Reached only when both the room key and the room number differ. A match on
                    // either one accepts the bill.
                    log = log + ",账单" + orderdata.v_no + " 房间:" + orderdata.v_room_no + "不是当前房间";
                    errorMsg = "账单" + orderdata.v_no + " 房间:" + orderdata.v_room_no + "不是当前房间的账单";
                    return resultBool;
                }

                String checkToDao = ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey("i_check_daoZhong");
                if (checkToDao == "1" && string.IsNullOrEmpty(strKeRenCardID))
                {
                    // When the check setting is "1" and no guest card was swiped, the bill's hand
                    // card stands in for it. The hand-card lookup then still runs.
                    strKeRenCardID = prestore.v_hand_no;
                }

                // For a hand card, the hand's number becomes the card to match. Otherwise the
                // device room's number is used.
                if (isHnadInfo(strKeRenCardID))
                {
                    handInfo = getHandInfo(strKeRenCardID, roomInfo, ref errorMsg, null);
                    if (handInfo == null)
                    {
                        log = log + ",获取手牌失败:" + errorMsg;
                        return resultBool;
                    }
                    roomNumber = handInfo.v_no;
                }
                else
                {
                    roomNumber = roomInfo.v_no;
                }

                // Returns false without setting errorMsg.
                if (string.IsNullOrEmpty(roomNumber))
                    return resultBool;

                log = log + ",手牌:" + roomNumber + ",项目:" + prestore.v_item_name;
                // The bill's card is its hand number, or its room number when no hand card is
                // recorded. Example: a bill hand of "A12" with no card swiped gives roomNumber =
                // room "301", a mismatch, so it returns false with only the log explaining why.
                string billCardNo = string.IsNullOrEmpty(prestore.v_hand_no) ? prestore.v_room_no : prestore.v_hand_no;
                if (billCardNo != roomNumber)
                {
                    log = log + ",刷卡不匹配 单据手牌:" + billCardNo + ",项目:" + prestore.v_item_name
                        + ",技师:" + staffInfo.v_no + ",当前手牌应为:" + billCardNo + "";
                    return resultBool;
                }

                var prestoreItemList = new List<GarviTro.bill_prestore_item>();
                prestoreItemList.Add(prestore);

                // The start time is saved before scheduling and callbacks run. A later exception
                // still leaves it stored while the method returns false. A repeat call for this
                // technician fails the state check at the top.
                staffInfo.t_alone_time = DateTime.Now;
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(staffInfo);
                EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(staffInfo, prestore, "升钟");

                //判断客人是否需要确认加钟
                if (prestore.i_op_status == 1)
                {
                    // Scheduling is skipped only when this setting is "1" and the item's add-clock
                    // flag is 1. Example: setting "0" with flag 1 still edits scheduling, and
                    // setting "1" with flag 0 also edits it.
                    string noAccumulate = ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ParameterSetting.WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                    if (noAccumulate != "1" || prestore.i_add_clock_flag != 1)
                    {
                        SchedulingManager.SchedulingWorkManager.EditWorkInfo(staffInfo, SchedulingManager.StaffClockType.addStaffClockType, false, true, true);
                    }
                }

                // The callback is optional. It receives action code 1 and a list holding just this
                // one item.
                if (ItemListDataDalegateMothod != null)
                {
                    ItemListDataDalegateMothod(1, roomInfo, handInfo, prestoreItemList, null);
                }

                EmployeeManagerMCB.EmpMcbManager.AddEmpServeItem(staffInfo, prestore, 1);
                resultBool = true;

                // roomInfo cannot be null here because a null room returned earlier. So when no
                // hand card was used, the room info is always sent.
                if (handInfo != null)
                {
                    SendHandInfo(handInfo);
                }
                else if (roomInfo != null)
                {
                    SendRoomInfo(roomInfo);
                }

                log = log + ",升钟完成";
            }
            catch (Exception)
            {
                // The exception is swallowed. errorMsg keeps whatever was set before it, often
                // empty.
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
            // Both branches call MSAddServerItemBellClock with the same arguments. When the caller
            // omits clockType, the default name is passed on.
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

        /// <summary>
        /// 报钟器指定项目上钟（内部处理）：本版本没有单独的内部处理，与报钟器上钟相同
        /// </summary>
        private bool AddServerItemBellClockWithInternalLogic(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID,
            string strGuestCardID, string strModelNo, out string error, string clockType)
        {
            // Forwards unchanged. Any change to the add logic belongs in MSAddServerItemBellClock.
            return MSAddServerItemBellClock(strDeviceID, strDeviceIPAddress, strTechnicianStaffCardID, strGuestCardID, strModelNo, out error, clockType);
        }

        /// <summary>
        /// 报钟器指定项目上钟：校验技师、项目与报钟器房间后，在客人手牌（刷手牌时）或房台的账单上为技师添加该项目
        /// </summary>
        /// <param name="clockType">钟类型：钟类型编号（1-7）或名称（排钟、点钟、选钟、Call钟、加钟），其它按排钟</param>
        private bool MSAddServerItemBellClock(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID,
            string strGuestCardID, string strModelNo, out string error, string clockType)
        {
            bool isSucess = false;
            error = "";
            // Collects step details for the log. With no finally block, each early return below
            // writes it itself.
            string message = string.Format("报钟器IP地址{0},报钟器ID{1},{2}上钟", strDeviceIPAddress, strDeviceID, clockType);
            try
            {
                GarviTro.emp_staff_info staffModel = getEmployeeInfo(strTechnicianStaffCardID, ref message, 1, false, true);
                if (staffModel == null)
                {
                    error = "技师卡号" + strTechnicianStaffCardID + "不存在";
                    WriteLog(message);
                    return isSucess;
                }
                GarviTro.base_server_item_info serverItemModel = getServerInfo(strModelNo, ref message);
                if (serverItemModel == null)
                {
                    error = "项目" + strModelNo + "不存在";
                    WriteLog(message);
                    return isSucess;
                }
                GarviTro.base_room_Info roomModel = getBzqRoomInfo(strDeviceIPAddress, ref message);
                if (roomModel == null)
                {
                    WriteLog(message);
                    return isSucess;
                }
                GarviTro.base_hand_info handModel = null;
                // Defaults to the room's open bill. A valid hand card switches to the hand's own
                // bill, and a hand lookup failure stops here.
                string billNo = roomModel.v_dd_no;
                if (isHnadInfo(strGuestCardID))
                {
                    handModel = getHandInfo(strGuestCardID, roomModel, ref error, null);
                    if (handModel == null)
                    {
                        message = message + "会员手牌" + error;
                        WriteLog(message);
                        return isSucess;
                    }
                    billNo = handModel.v_dd_no;
                }
                // An empty bill number is treated as the room or hand not being opened.
                if (string.IsNullOrEmpty(billNo))
                {
                    message += "包房未开台";
                    error = "包房" + roomModel.v_no + "," + roomModel.v_name + "未开台";
                    WriteLog(message);
                    return isSucess;
                }
                // A bill being settled must not gain new items.
                if (IsBillLocked(billNo))
                {
                    message += "账单" + billNo + "正在结账";
                    error = "账单" + billNo + "正在结账,不能上钟";
                    WriteLog(message);
                    return isSucess;
                }
                int typeNo;
                TechnicianType technicianType = TechnicianType.DISP_TYPE_PAI_ZHONG;
                // A numeric string maps directly only when it is a defined enum value. Anything
                // else falls through to the name checks, then to the default. Example: "点钟" gives
                // DISP_TYPE_DIAN_ZHONG, while an undefined number or unknown text stays
                // DISP_TYPE_PAI_ZHONG.
                if (int.TryParse(clockType, out typeNo) && Enum.IsDefined(typeof(TechnicianType), typeNo))
                {
                    technicianType = (TechnicianType)typeNo;
                }
                else if (clockType == "点钟")
                {
                    technicianType = TechnicianType.DISP_TYPE_DIAN_ZHONG;
                }
                else if (clockType == "选钟")
                {
                    technicianType = TechnicianType.DISP_TYPE_XUAN_ZHONG;
                }
                else if (clockType == "Call钟")
                {
                    technicianType = TechnicianType.DISP_TYPE_CALL_ZHONG;
                }
                else if (clockType == "加钟")
                {
                    technicianType = TechnicianType.DISP_TYPE_JIA_ZHONG;
                }
                // The item is added for the technician against the room, plus the hand when one
                // was swiped. Details of the result are appended to message through ref.
                AddServerPrestoreItem(serverItemModel, staffModel, roomModel, handModel, 1, (int)technicianType, ref message, null, 0, true);
                // The bill number goes into the log only after the add returned without throwing.
                message += "账单号" + billNo;
                isSucess = true;
            }
            catch (Exception)
            {
                // The exception is swallowed. error stays as set before it, and the log line below
                // still runs.
                message += "上钟异常";
                isSucess = false;
            }
            WriteLog(message);
            return isSucess;
        }
    }
}
