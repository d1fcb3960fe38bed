/*
 * Handles technician swaps on a bill's prestored items and two requests from remote devices that
 * are located by IP address: a consumption query and a clean-room report. changeItemTechnician
 * rewrites the comma-joined technician lists on each item through ReplaceListEntry and saves every
 * item. When a match is found, it moves scheduling, service-queue and employee records from the
 * old technician to the new one, then notifies the item-list delegate. ConsumerQueries takes the
 * bill from a guest hand card or from the room and renders it either with
 * formatBillInfoForPrestoreItem or as a short summary. CleanTableRoom checks the card holder and
 * the room status, stamps the room's clean record and resets the room's status and cleaning
 * fields; both device handlers send their outcome through PrintRemoteMessage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using BelleRa;

namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 时钟电讯操作
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 变更
        /// </summary>
        /// <returns></returns>
        public bool changeItemTechnician(List<bill_prestore_item> prestoreList, emp_staff_info empModel, emp_staff_info newEmpModel, base_room_Info roomInfo)
        {
            // The result is true only if at least one item lists the old technician in one of its
            // six technician slots; the follow-up records and the delegate call depend on it.
            bool isSuccess = false;
            // Validating here lets the later uses of prestoreList[0] assume a non-empty list in
            // both the success and failure branches.
            if (empModel == null || newEmpModel == null || prestoreList == null || prestoreList.Count == 0)
            {
                return isSuccess;
            }

            // One array is reused by every slot check below; each check re-splits its own pk field
            // before using it.
            string[] strPropertyArr = null;
            foreach (bill_prestore_item item in prestoreList)
            {
                // 光选技师
                if (item.v_no_specify_guest_pk != null)
                {
                    // The technician fields may hold several pks joined by commas; a match
                    // replaces only the old technician's entry with the new one, keeping the
                    // others.
                    strPropertyArr = item.v_no_specify_guest_pk.Split(',');
                    // Contains compares whole entries, so the pk must match an entry exactly; for
                    // example "12" does not match an entry " 12" or "123".
                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        // Array.IndexOf returns only the first position, so if the pk appears
                        // twice, only that first entry is replaced. The same index is then applied
                        // to the parallel no and name lists.
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_no_specify_guest_pk = ReplaceListEntry(item.v_no_specify_guest_pk, idx, newEmpModel.pk.ToString());
                        item.v_no_specify_guest_no = ReplaceListEntry(item.v_no_specify_guest_no, idx, newEmpModel.v_no);
                        item.v_no_specify_guest_name = ReplaceListEntry(item.v_no_specify_guest_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        // These four assignments run for every matching slot and item, so when
                        // several match, the last one processed decides the values kept on
                        // newEmpModel.
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        // i_serve_state records which slot matched: 1 through 6 in the order the
                        // slots are checked here, ending with the add-bell slot.
                        newEmpModel.i_serve_state = 1;
                    }

                }

                // 选钟技师
                if (item.v_specify_guest_pk != null)
                {
                    strPropertyArr = item.v_specify_guest_pk.Split(',');
                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_specify_guest_pk = ReplaceListEntry(item.v_specify_guest_pk, idx, newEmpModel.pk.ToString());
                        item.v_specify_guest_no = ReplaceListEntry(item.v_specify_guest_no, idx, newEmpModel.v_no);
                        item.v_specify_guest_name = ReplaceListEntry(item.v_specify_guest_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        newEmpModel.i_serve_state = 2;
                    }

                }

                //加班技师
                if (item.v_overtime_pk != null)
                {
                    strPropertyArr = item.v_overtime_pk.Split(',');

                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_overtime_pk = ReplaceListEntry(item.v_overtime_pk, idx, newEmpModel.pk.ToString());
                        item.v_overtime_no = ReplaceListEntry(item.v_overtime_no, idx, newEmpModel.v_no);
                        item.v_overtime_name = ReplaceListEntry(item.v_overtime_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        newEmpModel.i_serve_state = 3;
                    }

                }

                // 点钟技师
                if (item.v_call_clock_pk != null)
                {
                    strPropertyArr = item.v_call_clock_pk.Split(',');
                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_call_clock_pk = ReplaceListEntry(item.v_call_clock_pk, idx, newEmpModel.pk.ToString());
                        item.v_call_clock_no = ReplaceListEntry(item.v_call_clock_no, idx, newEmpModel.v_no);
                        item.v_call_clock_name = ReplaceListEntry(item.v_call_clock_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        newEmpModel.i_serve_state = 4;
                    }

                }

                // 轮选
                if (item.v_select_clock_pk != null)
                {
                    strPropertyArr = item.v_select_clock_pk.Split(',');
                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_select_clock_pk = ReplaceListEntry(item.v_select_clock_pk, idx, newEmpModel.pk.ToString());
                        item.v_select_clock_no = ReplaceListEntry(item.v_select_clock_no, idx, newEmpModel.v_no);
                        item.v_select_clock_name = ReplaceListEntry(item.v_select_clock_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        newEmpModel.i_serve_state = 5;
                    }

                }

                // The add-bell slot follows the same replace pattern as the five slots above and
                // sets serve state 6.
                if (item.v_addbell_clock_pk != null)
                {
                    strPropertyArr = item.v_addbell_clock_pk.Split(',');
                    if (strPropertyArr.Contains(empModel.pk.ToString()))
                    {
                        int idx = Array.IndexOf(strPropertyArr, empModel.pk.ToString());
                        item.v_addbell_clock_pk = ReplaceListEntry(item.v_addbell_clock_pk, idx, newEmpModel.pk.ToString());
                        item.v_addbell_clock_no = ReplaceListEntry(item.v_addbell_clock_no, idx, newEmpModel.v_no);
                        item.v_addbell_clock_name = ReplaceListEntry(item.v_addbell_clock_name, idx, newEmpModel.v_name);
                        isSuccess = true;
                        newEmpModel.i_type = 1;
                        newEmpModel.v_prestore_item_key = item.v_dishes_key;
                        newEmpModel.i_service_time = item.i_service_duration;
                        newEmpModel.i_serve_state = 6;
                    }

                }
                // Every item is saved, whether or not any of its slots changed.
                BillsManager.Instance.UpdatePrestoreItem(item);
            }
            // All the employee, scheduling and queue changes below run only once per call, using
            // the first item as the source of bill, room and order data.
            if (isSuccess == true)
            {
                #region 更换技师，改变技师相关的数据
                // The new technician takes over the old technician's t_alone_time. This value
                // later decides the alone flag passed to AddEmpServeItem.
                newEmpModel.t_alone_time = empModel.t_alone_time;
                #region 1台2计钟
                // Clock counts are moved only for bills whose first item has i_op_status 1.
                if (prestoreList[0].i_op_status == 1)//计时单
                {
                    string mainTwoClockCount = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                    // The counts are skipped only when the parameter reads "是" and the first item
                    // has i_add_clock_flag 1; otherwise the old technician's count is modified and
                    // the new one's is added.
                    if (!(mainTwoClockCount == "是" && prestoreList[0].i_add_clock_flag == 1))
                    {
                        SchedulingWorkManager.EditWorkInfo(empModel, StaffClockType.modifyStaffClockType, false, true, false);
                        SchedulingWorkManager.EditWorkInfo(newEmpModel, StaffClockType.addStaffClockType, false, true, false);
                    }
                }
                #endregion
                SchedulingWorkManager.AddEmpNoBillNo(empModel, prestoreList[0].v_bills_no);
                // 更换技师前清除技师预点项目
                EmpMcbManager.deleteEmpServeItem(empModel.v_prestore_item_key, empModel.pk);

                // The old technician's service item is deleted using empModel's current key and pk
                // before resetEmpInfo runs. resetEmpInfo takes empModel by ref, so the lines after
                // it see whatever instance and values it leaves.
                EmpMcbManager.resetEmpInfo(ref empModel, RCSynEmpTask.ServingComplete);
               
               EmpMcbManager.EmpSystemLoggerMessage(empModel, null, "更换技师并解除当前技师关联数据");
                EmpMcbManager.eliminateTuiXiangEmployeeTime(prestoreList[0], empModel, prestoreList[0].v_dishes_key);

                // 添加进服务队列
                int alone = newEmpModel.t_alone_time == null ? 0 : 1;
                // alone is 0 when the new technician has no t_alone_time and 1 otherwise.
                EmpMcbManager.AddEmpServeItem(newEmpModel, prestoreList[0], alone);

                #region 将员工信息插入数据库,更改员工状态
                // The new technician's fields set in the loop (type, item key, service time, serve
                // state) are written here.
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(newEmpModel);
                #endregion
                EmpMcbManager.EmpSystemLoggerMessage(newEmpModel, prestoreList[0], "换为本技师并创建新的关联数据");

                // This log text names the item, both technicians, the room, the plate number and
                // the bill, all taken from the first item.
                string loggerMessage = "员工操作记录：员工点钟-[" + prestoreList[0].v_item_name + "]更换技师，由[" + empModel.v_no + "]" + empModel.v_name
                    + "更换为[" + newEmpModel.v_no + "]" + newEmpModel.v_name + ",房间号：" + prestoreList[0].v_room_no
                        + "，牌号：" + prestoreList[0].v_sp_no + "，账单号：" + prestoreList[0].v_bills_no;
                PrintRemoteMessage(loggerMessage);
                #endregion
                // The delegate is optional; it receives action 0 with the room and the updated
                // item list.
                if (ItemListDataDalegateMothod != null)
                {
                    ItemListDataDalegateMothod(0, roomInfo, null, prestoreList, null);
                }

            }
            else
            {
                #region 数据变化
                // This failure branch still reads prestoreList[0], which is allowed because the
                // entry check rejects empty lists.
                SystemLogger.InsertLoggerToSystem("时钟电讯操作", "" + empModel.v_no + "]" + empModel.v_name + "不能更换技师,该项目未被技师点钟,房间号：" + prestoreList[0].v_room_no + "账单号" + prestoreList[0].v_bills_no, 0);
                #endregion
            }
            return isSuccess;
        }

        /// <summary>
        /// 远端消费查询
        /// </summary>
        /// <returns></returns>
        public bool ConsumerQueries(string strDeviceID, string strDeviceIPAddress, string strKeRenCardID, ref string message)
        {
            // ischeck becomes true only once a bill is found; a missing room, a missing bill or an
            // exception leaves it false.
            bool ischeck = false;
            string strErrorMessageForBzqDevice = "有用户发起[" + strDeviceID + "(" + strDeviceIPAddress + ")]布草器消费查询请求【账单费用】";
            try
            {
                decimal f_dd_money = 0;
                bill_order_data _Billordermodel = null;
                // The room is resolved from the device IP; the lookup may add text to the log
                // prefix, which is printed as-is if no room is found.
                base_room_Info roomModel = getBzqRoomInfo(strDeviceIPAddress, ref strErrorMessageForBzqDevice);
                if (roomModel == null)
                {
                    PrintRemoteMessage(strErrorMessageForBzqDevice);
                    return ischeck;
                }
                // A card that parses as a positive number and is not a special employee card is
                // treated as a guest hand card, and the bill and amount come from that hand. Any
                // other card falls back to the room's own bill.
                if (isHnadInfo(strKeRenCardID) == true)
                {
                     base_hand_info handInfo = getHandInfo(strKeRenCardID, roomModel, ref strErrorMessageForBzqDevice, null);

                    if (handInfo != null)
                    {
                        // If no hand info is found, the bill stays null and the reply becomes the
                        // no-consumption message.
                        _Billordermodel = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
                        f_dd_money = (decimal)handInfo.f_dd_money;
                    }
                }
                else
                {
                    _Billordermodel = BillsManager.Instance.GetBillOrderDataModel(roomModel.v_dd_no);
                    f_dd_money = (decimal)roomModel.f_dd_money;
                }
                if (_Billordermodel != null)
                {
                    List<bill_prestore_item> prestoreItemList = BillsManager.Instance.GetPrestoreItemsDDModel(_Billordermodel.v_no, false);
                    ischeck = true;
                    // When BaoZhongQiStringNum is 1, the reply is the tab-separated layout; any
                    // other value gives a readable summary.
                    if (BaoZhongQiStringNum == 1)
                    {
                        message = @"
" + formatBillInfoForPrestoreItem(prestoreItemList, _Billordermodel.v_member_name, f_dd_money);
                    }
                    else
                    {
                        message = @"
布草器操作成功!房间号：" + _Billordermodel.v_room_no + "发送指令【账单费用】，客房消费金额：" + f_dd_money.ToString();
                        // Items of list type "7" are removed and the six most recent of the rest
                        // are kept before the status filter below. Skipped items therefore still
                        // use up places among those six.
                        prestoreItemList = prestoreItemList.OrderByDescending(P => P.t_place_order_time).Where(P => P.i_item_list_type != "7").Take(6).ToList();
                        StringBuilder strBuilder = new StringBuilder();
                        if (prestoreItemList != null && prestoreItemList.Count > 0)
                        {
                            int count = 0;
                            foreach (bill_prestore_item item in prestoreItemList)
                            {
                                // Items with i_status 1 or i_op_status 0 are not listed.
                                if (item.i_status == 1 || item.i_op_status == 0)
                                {
                                    continue;
                                }
                                // At most five lines are written. If a sixth item qualifies,
                                // "......" is appended instead. For example, six qualifying items
                                // give five lines plus "......".
                                if (count > 4)
                                {
                                    strBuilder.Append("\r\n......");
                                    break;
                                }
                                strBuilder.Append("\r\n消费项目：" + item.v_item_name + " 数量：" + item.f_amount.ToString() + " 金额：" + item.f_total_money.ToString());
                                count++;
                            }
                            message = message + strBuilder.ToString();
                        }
                    }

                }
                else
                {
                    message = "【系统提示】房间不存在消费项目信息!";
                }

            }
            catch (System.Exception ExceptionModel)
            {
                ischeck = false;
                message = "【系统提示】该房间请求操作失败，请重试!";
            }
            // Both the success reply and the error reply are appended to the prefix and printed,
            // so every outcome that reaches this point is logged once.
            strErrorMessageForBzqDevice = strErrorMessageForBzqDevice + message;
            PrintRemoteMessage(strErrorMessageForBzqDevice);
            return ischeck;
        }

        /// <summary>
        /// 远端消费查询-格式化账单
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string formatBillInfoForPrestoreItem(List<bill_prestore_item> list, string guestName, decimal f_dd_money)
        {
            // The reply starts with the items and ends with a total row that holds f_dd_money.
            string strValue = "";
            StringBuilder strBuilder = new StringBuilder();

            // A null guest name becomes an empty field so the column layout is kept.
            if (string.IsNullOrEmpty(guestName)) guestName = "";

            // Each item adds seven tab-terminated fields: order time, guest, item name, price,
            // amount, total and mark. No line break is written between items, so all items share
            // one line. An item without t_place_order_time throws here, and ConsumerQueries
            // catches that as a failed request.
            foreach (bill_prestore_item item in list)
            {
                strBuilder.Append(item.t_place_order_time.Value.ToString("yyyy-MM-dd HH:mm:ss") + "\t");
                strBuilder.Append(guestName + "\t");
                strBuilder.Append(item.v_item_name.ToString() + "\t");
                strBuilder.Append(item.f_modify_price.ToString() + "\t");
                strBuilder.Append(item.f_amount.ToString() + "\t");
                strBuilder.Append(item.f_total_money.ToString() + "\t");
                strBuilder.Append(item.v_mark + "\t");
            }
            // The total row places f_dd_money after four tabs, then ends with a line break and one
            // more tab.
            strBuilder.Append("\r\n");
            strBuilder.Append("\t");
            strBuilder.Append("\t");
            strBuilder.Append("\t");
            strBuilder.Append("\t");
            strBuilder.Append(f_dd_money.ToString() + "\r\n");
            strBuilder.Append("\t");
            strValue = strBuilder.ToString();
            return strValue;
        }

        /// <summary>
        /// 布草器清台
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strWaiterCardID"></param>
        /// <returns></returns>
        public bool CleanTableRoom(string strDeviceID, string strDeviceIPAddress, string strWaiterCardID)
        {
            // isCheck is true only when the card resolves to an employee, the room is found and
            // the room is in status 3.
            bool isCheck = false;

            string strErrorMessageForBzqDevice = "有用户发起[" + strDeviceID + "(" + strDeviceIPAddress + ")]布草器消费查询请求【清洁房间】";
            try
            {
                // The card must resolve to an employee first; if it does not, the log line built
                // by the lookup is printed and no room is touched.
                emp_staff_info empInfo = getEmployeeInfo(strWaiterCardID, ref strErrorMessageForBzqDevice, 1, false, false);
                if (empInfo == null)
                {
                    PrintRemoteMessage(strErrorMessageForBzqDevice);
                    return isCheck;
                }
                //判断房间是否存在
                base_room_Info roomModel = getBzqRoomInfo(strDeviceIPAddress, ref strErrorMessageForBzqDevice);
                // When the IP matches no room, nothing is added to the message and the method
                // returns false after printing it.
                if (roomModel != null)
                {
                    // Only a room in status 3 can be reported clean; it moves to status 0.
                    if (roomModel.i_status == 3)
                    {
                        isCheck = true;
                        strErrorMessageForBzqDevice += "指令下发成功!房间号：" + roomModel.v_name + ",操作类型：清洁完成";
                        //处理房间的状态
                        roomModel.i_status = 0;
                        #region 如果是打扫房间，确定是第二次点该房间的技师
                        // The clean record, if the room has one, is stamped with the cleaner, the
                        // operator and the elapsed cleaning time.
                        emp_clear_record CleanRecordModel = EmployeeManager.Instance.GetEmpClearRecordModel(roomModel.pk);
                        if (CleanRecordModel != null)
                        {
                            int clearTime = 0;
                            CleanRecordModel.t_create_time = DateTime.Now;
                            try
                            {
                                // clearTime is the number of whole seconds since t_check_time; for
                                // example, a check time 10 minutes ago gives 600. Without a check
                                // time, it is set to now and clearTime stays 0.
                                if (CleanRecordModel.t_check_time != null)
                                {
                                    TimeSpan ts3 = DateTime.Now - CleanRecordModel.t_check_time.Value;
                                    clearTime = (int)ts3.TotalSeconds;
                                }
                                else
                                {
                                    CleanRecordModel.t_check_time = DateTime.Now;
                                }
                            }
                            catch
                            {
                            }
                            CleanRecordModel.i_clear_time = clearTime;
                            // The operator is the user logged into this application, while the
                            // staff fields come from the card holder.
                            CleanRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                            CleanRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            CleanRecordModel.i_type = 1;
                            CleanRecordModel.i_staff_pk = empInfo.pk;
                            CleanRecordModel.v_staff_no = empInfo.v_no;
                            CleanRecordModel.v_staff_name = empInfo.v_name;
                            EmployeeManager.Instance.UpdateEmpClearRecord(CleanRecordModel);

                        }
                        #endregion
                        //操作逻辑
                        RoomInfoManager.Instance.UpdateRoomInfo(roomModel);
                        //操作数据库
                        ClearRoomCleanVariables(roomModel.pk);
                        //判断是否是灯控房间的操作
                        ElmeVia.Modules.RoomManager.TableInfoManager.IsRoomLightControlDevice(roomModel, false, false);
                    }
                    else
                    {
                        strErrorMessageForBzqDevice += "指令下发失败!房间状态不符合操作条件!";
                    }

                }
            }
            catch (System.Exception ExceptionModel)
            {
                strErrorMessageForBzqDevice += "指令下发失败，请重试!";
                isCheck = false;
            }
            PrintRemoteMessage(strErrorMessageForBzqDevice);
            return isCheck;
        }

        /// <summary>
        /// Returns true only when the card is not a special employee card and exactly equals the
        /// card value stored in the i_buzhanger_card parameter.
        /// </summary>
        public bool isBuZhangInfo(string strBuZhandNumber)
        {
            bool istag = false;
            if (FSmartCardManager.JudgeSpecialEmployeeCard(strBuZhandNumber))
            {
                return istag;
            }
            if (strBuZhandNumber.Equals(WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_buzhanger_card)))
            {
                istag = true;
            }
            return istag;
        }

        /// <summary>
        /// Decides whether a card ID is a guest hand card: it must not be a special employee card
        /// and must parse as a long greater than zero.
        /// </summary>
        public bool isHnadInfo(string strGuestCardID)
        {
            bool isCheck = false;
            if (FSmartCardManager.JudgeSpecialEmployeeCard(strGuestCardID))
            {
                return isCheck;
            }
            // Text that is not a whole number, such as "abc", or that is out of range for a long
            // fails here.
            long longCardID;
            if (!long.TryParse(strGuestCardID, out longCardID))
            {
                return isCheck;
            }
            // Zero and negative values are rejected; for example "0" and "-5" return false, while
            // "00123" parses to 123 and returns true.
            if (longCardID <= 0)
            {
                return isCheck;
            }
            isCheck = true;
            return isCheck;
        }

        /// <summary>
        /// 清洁完成：清除房台的清扫标记与清扫时长
        /// </summary>
        private void ClearRoomCleanVariables(int roomPk)
        {
            // The room is fetched again by pk instead of reusing the caller's model; a missing
            // room leaves everything unchanged.
            base_room_Info room = RoomInfoManager.Instance.GetRoomInfoModel(roomPk);
            if (room == null)
            {
                return;
            }
            // Both the cleaning flag and the cleaning time are reset to 0 and saved together.
            room.i_qingsao = 0;
            room.i_qingsao_time = 0;
            RoomInfoManager.Instance.UpdateRoomInfo(room);
        }

        /// <summary>
        /// Replaces one entry of a comma list; falls back to the value alone when the entry is missing.
        /// </summary>
        public static string ReplaceListEntry(string list, int index, string value)
        {
            // A null list yields just the new value.
            if (list == null)
            {
                return value;
            }
            string[] parts = list.Split(',');
            // If the index is outside the list, the whole list is replaced by the value alone. For
            // example, list "A" with index 2 and value "B" returns "B", and the other entries are
            // dropped.
            if (index < 0 || index >= parts.Length)
            {
                return value;
            }
            // Only the entry at the index changes; for example, list "a,b,c" with index 1 and
            // value "x" gives "a,x,c".
            parts[index] = value;
            return string.Join(",", parts);
        }
    }
}
