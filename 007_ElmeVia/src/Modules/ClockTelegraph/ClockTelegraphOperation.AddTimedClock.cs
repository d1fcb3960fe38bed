/*
 * Handles a request from a clock-reporting device to add timed clocks for a technician.
 * AddClockServerItem first validates the clock count, the technician, the service item and the
 * room bound to the device's IP address. It then adds the item to one of three bills: the guest's
 * hand-card bill, the room's existing bill, or a bill opened on the spot by OpenTableForStaff.
 * IsBillLocked stops any of these when the bill is being settled. Log text builds up in message
 * and is written on each exit, while errorMsg carries a shorter reason back to the caller for some
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using ElmeVia.Modules.RoomManager;
using BribeRo;
using ElmeVia.Models;
using ElmeVia.Models.Model.MethodParameterClass;


namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 报钟器添加计时钟
        /// </summary>
        /// <param name="strDeviceID">报钟器ID</param>
        /// <param name="strDeviceIPAddress">报钟器IP地址</param>
        /// <param name="strTechnicianStaffCardID">技师工牌号</param>
        /// <param name="strGuestCardID">会员手牌号</param>
        /// <param name="strModelNo">项目编号</param>
        /// <param name="strAddClockTimes">添加钟数</param>
        /// <returns>成功失败</returns>
        public bool AddClockServerItem(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID, string strGuestCardID, string strModelNo, string strAddClockTimes, out string errorMsg)
        {
            // Stays false on every early return; only the three bill branches set it to true.
            bool isSucess = false;
            string message = string.Format("报钟器IP地址{0},报钟器ID{1}", strDeviceIPAddress, strDeviceID);
            errorMsg = "";
            try
            {
                emp_staff_info staffModel = null;//技师
                base_server_item_info serverItemModel = null;//服务项目信息
                bill_prestore_item planBillItem = null;//预约单

                #region

                decimal numTimes = 0;
                // A failed parse leaves numTimes at 0. For example, "abc" and "-3" both become 1
                // below, "0.5" is kept as is, and "12" is rejected.
                Decimal.TryParse(strAddClockTimes, out numTimes);

                if (numTimes <= 0)
                {
                    numTimes = 1;
                }
                if (numTimes > 10)
                {
                    message = message + "添加钟数" + numTimes.ToString() + "超出范围";
                    WriteLog(message);
                    return isSucess;
                }

                #region 技师相关

                // On failure, getEmployeeInfo appends its reason to message through the ref
                // parameter, which is why message is logged unchanged here.
                staffModel = getEmployeeInfo(strTechnicianStaffCardID, ref message, 1, false, true);//得到员工信息

                if (staffModel == null)//技师卡号不存在
                {
                    WriteLog(message);
                    errorMsg = "技师卡号" + strTechnicianStaffCardID + "不存在";
                    return isSucess;
                }

                // Rejects a card whose i_type is 1 when t_alone_time is null. The Value access
                // throws if i_type is null, and the catch block below absorbs that.
                if (staffModel.i_type.Value == 1 && staffModel.t_alone_time == null)
                {
                    message += "技师卡号类型不正确";
                    errorMsg = "技师卡号" + staffModel.v_no + "不是工牌号";
                    WriteLog(message);
                    return isSucess;
                }

                #endregion

                #region 服务器项目资料

                // Unlike the technician check, a missing service item leaves errorMsg empty, so
                // the caller gets false with no reason.
                serverItemModel = getServerInfo(strModelNo, ref message);//服务器项目资料

                if (serverItemModel == null)//不存在
                {
                    WriteLog(message);
                    return isSucess;
                }
                #endregion

                //报钟器
                base_room_Info bzqModel = getBzqRoomInfo(strDeviceIPAddress, ref message);
                if (bzqModel == null)
                {
                    WriteLog(message);
                    return isSucess;
                }
                else if (bzqModel.i_status == 3)//包房关闭中
                {
                    message = "报钟器ID" + strDeviceID + "包房" + bzqModel.v_no + "," + bzqModel.v_name + "已经停用";
                    WriteLog(message);
                    errorMsg = "包房" + bzqModel.v_no + "," + bzqModel.v_name + "已经停用";
                    return isSucess;
                }
                else if (bzqModel.i_status == 5)
                {
                    message = "报钟器ID" + strDeviceID + "包房" + bzqModel.v_no + "," + bzqModel.v_name + "维修中";
                    WriteLog(message);
                    errorMsg = "包房" + bzqModel.v_no + "," + bzqModel.v_name + "维修中";
                    return isSucess;
                }
                else if (bzqModel.i_status == 6)
                {
                    message = "报钟器ID" + strDeviceID + "包房" + bzqModel.v_no + "," + bzqModel.v_name + "清洁中";
                    WriteLog(message);
                    errorMsg = "包房" + bzqModel.v_no + "," + bzqModel.v_name + "清洁中";
                    return isSucess;
                }

                #region 技师已有预存单
                // The lookup uses the prestore key stored on the staff record, so it finds the
                // technician's current prestore item, not one for this room.
                planBillItem = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(staffModel.v_prestore_item_key);
                if (planBillItem != null)
                {
                    string strPreSentEmp = Convert.ToString(WorkParamenterSetting.i_pre_sent_emp);
                    // The existing item is refused only when parameter i_pre_sent_emp is "1" and
                    // the technician has a t_alone_time. Otherwise execution continues and the new
                    // clock is still added.
                    if (strPreSentEmp == "1" && staffModel.t_alone_time != null)//是否有独钟中
                    {
                        message += "技师已有预存单";
                        WriteLog(message);
                        return isSucess;
                    }

                    //预存单
                    List<bill_prestore_item> prestoreItemList = new List<bill_prestore_item>();
                    prestoreItemList.Add(planBillItem);
                    if (ItemListDataDalegateMothod != null)//刷新界面
                    {
                        // Mode 2 passes the existing prestore item to the UI callback together
                        // with the room and the technician. It is skipped when no handler is
                        // attached.
                        ItemListDataDalegateMothod(2, bzqModel, null, prestoreItemList, staffModel);
                    }
                    ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.EditWorkInfo(staffModel, ElmeVia.Modules.SchedulingManager.StaffClockType.addStaffClockType, true, true, false);
                }
                #endregion

                string strNeedHand = WorkParamenterSetting.GetSystemParameterSettingForKey("BzqNeedHandCard");

                // The hand-card path is taken when the card ID is recognised as a hand card, or
                // when parameter BzqNeedHandCard is "1". In the second case a missing or invalid
                // card fails the request.
                if (isHnadInfo(strGuestCardID) || strNeedHand == "1")
                {
                    #region 会员手牌相关

                    // getHandInfo writes its failure reason into errorMsg, which is then reused in
                    // the log line.
                    base_hand_info hand = getHandInfo(strGuestCardID, bzqModel, ref errorMsg, null);//得到会员手牌信息

                    if (hand == null)
                    {
                        message = message + "会员手牌" + errorMsg;
                        WriteLog(message);
                        return isSucess;
                    }

                    #endregion

                    #region 开台
                    // Status 0 means the room is opened inline before the hand-card bill is used.
                    // A bill number is generated even when BzqAllowOpenTable then refuses the
                    // opening.
                    if (bzqModel.i_status == 0)
                    {
                        List<base_time_rules> timeRulesList = new TimeRulesManager().GetTimeRulesModelList();
                        // FirstOrDefault gives null when no rule matches the room's i_jfgz_pk, and
                        // that null is passed on to StartOpenTable.
                        base_time_rules timeRulesModel = timeRulesList.FirstOrDefault(item => item.pk == bzqModel.i_jfgz_pk);
                        string strBillNo = CreateBillNo();
                        string strAllowOpen = WorkParamenterSetting.GetSystemParameterSettingForKey("BzqAllowOpenTable");
                        if (strAllowOpen == "0")
                        {
                            message += "不允许报钟器开台";
                            WriteLog(message);
                            return false;
                        }

                        StartOpenTableClass model = new StartOpenTableClass();
                        {
                            model.roomInfo = bzqModel;
                            model.timeRulesModel = timeRulesModel;
                            model.strBillNo = strBillNo;
                        }

                        ElmeVia.Modules.RoomManager.TableInfoManager.StartOpenTable(model, default(DataInfoTypeSource));//开台
                        WriteLog("报钟器开台,技师卡号" + strTechnicianStaffCardID);
                    }
                    #endregion

                    #region 发单
                    // The item is added only when the hand's i_status is 1. For any other status,
                    // isSucess stays false and only the final log is written.
                    if (hand.i_status == 1)
                    {
                        if (IsBillLocked(hand.v_dd_no))
                        {
                            message = message + "会员手牌" + hand.v_no + "的账单正在结账";
                            WriteLog(message);
                            errorMsg = "会员手牌" + hand.v_no + "的账单正在结账,不能添加钟";
                            return false;
                        }

                        // The settlement lock is checked on the hand's bill number, so a bill
                        // being checked out cannot receive new clocks.
                        AddServerPrestoreItem(serverItemModel, staffModel, bzqModel, hand, numTimes, 6, ref message, null, 0, true);
                        message += "账单号" + hand.v_dd_no;
                        isSucess = true;
                    }
                    #endregion
                }
                else if (!string.IsNullOrEmpty(bzqModel.v_dd_no))
                {
                    if (IsBillLocked(bzqModel.v_dd_no))
                    {
                        message = message + "报钟器ID" + strDeviceID + "对应包房" + bzqModel.v_no + "的账单正在结账";
                        WriteLog(message);
                        return false;
                    }

                    // isSucess is set before the add call. If AddServerPrestoreItem throws, the
                    // catch block resets it to false.
                    isSucess = true;
                    AddServerPrestoreItem(serverItemModel, staffModel, bzqModel, null, numTimes, 6, ref message, null, 0, true);
                    message += "账单号" + bzqModel.v_dd_no;
                }
                else if (bzqModel.i_status == 0)
                {
                    // Reached only for an idle room (status 0) that has no bill. OpenTableForStaff
                    // both opens the table and updates bzqModel.
                    string strOpenBillNo = OpenTableForStaff(bzqModel, staffModel);
                    if (string.IsNullOrEmpty(strOpenBillNo))
                    {
                        message += "开台失败";
                        WriteLog(message);
                        errorMsg = "包房" + bzqModel.v_no + "," + bzqModel.v_name + "开台失败";
                        return isSucess;
                    }

                    isSucess = true;
                    AddServerPrestoreItem(serverItemModel, staffModel, bzqModel, null, numTimes, 6, ref message, null, 0, true);
                    // bzqModel.v_dd_no is expected to hold the bill opened just before.
                    message += "开台账单号" + bzqModel.v_dd_no;
                    // Saves the v_dd_no and i_status changes that OpenTableForStaff made to the
                    // in-memory room model.
                    new RoomInfoManager().UpdateRoomInfo(bzqModel);
                }
                else
                {
                    // The room has no bill and is not idle, so nothing is added. The method
                    // returns false with an empty errorMsg.
                    message += "包房未开台";
                }
                #endregion
            }
            catch (Exception)
            {
                // Any exception is swallowed. The caller sees only false, and the reason appears
                // in the log written just below.
                message += "增加预存异常";
                isSucess = false;
            }

            WriteLog(message);
            return isSucess;
        }

        /// <summary>
        /// 账单是否正在结账：账单所在房台或手牌的操作类型为结算
        /// </summary>
        private bool IsBillLocked(string billNo)
        {
            // An empty or null bill number is never treated as locked.
            if (string.IsNullOrEmpty(billNo))
            {
                return false;
            }
            // The room holding the bill is checked first, and an i_op_type of 1 on either the room
            // or the hand locks the bill.
            base_room_Info room = RoomInfoManager.Instance.GetRoomInfoModelByddno(billNo);
            if (room != null && room.i_op_type == 1)
            {
                return true;
            }
            base_hand_info hand = HandManager.Instance.GetBillNoHandModel(billNo);
            return hand != null && hand.i_op_type == 1;
        }

        /// <summary>
        /// 报钟器为技师开台：按房台计时规则开台，返回新账单号
        /// </summary>
        private string OpenTableForStaff(base_room_Info roomInfo, emp_staff_info staffInfo)
        {
            // timeRule is null if no rule's pk equals the room's i_jfgz_pk.
            base_time_rules timeRule = new TimeRulesManager().GetTimeRulesModelList().FirstOrDefault(item => item.pk == roomInfo.i_jfgz_pk);
            string billNo = CreateBillNo();
            StartOpenTableClass openTable = new StartOpenTableClass();
            openTable.roomInfo = roomInfo;
            openTable.timeRulesModel = timeRule;
            openTable.strBillNo = billNo;
            // Unlike the inline opening in the hand-card branch, this one records the technician
            // on the opening and uses DataInfoTypeSource.NativeInfo.
            openTable.yxEmpModel = staffInfo;
            ElmeVia.Modules.RoomManager.TableInfoManager.StartOpenTable(openTable, DataInfoTypeSource.NativeInfo);
            // These in-memory updates let the caller log the new bill number and persist the room
            // with UpdateRoomInfo.
            roomInfo.v_dd_no = billNo;
            roomInfo.i_status = 1;
            // Adds a clock-report record for the technician in this room, with no hand card and
            // zero values.
            AddEmpBzRecord(staffInfo, roomInfo, null, 0, null, 0);
            // Returns the generated number without checking the result of StartOpenTable, so the
            // caller's empty check fails only if CreateBillNo returns an empty value.
            return billNo;
        }
    }
}
