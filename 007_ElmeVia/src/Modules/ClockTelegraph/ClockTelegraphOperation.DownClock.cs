/*
 * Handles a technician's clock selection at a bell device. The device's room is found by IP
 * address and the technician by staff card, and each guard that fails returns false with a message
 * in resMsg. A technician who passes has their serve record, work schedule, state, clock log and
 * dispatch entry updated. The technician is then reloaded, and if their current prestored item
 * belongs to this device's room, the room text and that room's device ID come back through
 * waitClockStr and waitDeviceNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ItemsManager;
using GarviTro;
using Newtonsoft.Json;
using ElmeVia.Common;
using ElmeVia.Modules.SchedulingManager;
using GarviTro.Common;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Log;

namespace ElmeVia.Modules.ClockTelegraph
{
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 技师选钟 操作
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strTechnicianStaffCardID"></param>
        /// <param name="resMsg"></param>
        /// <param name="waitClockStr"></param>
        /// <param name="waitDeviceNo"></param>
        /// <returns></returns>
        public bool xiaClock(string strDeviceID, string strDeviceIPAddress, string strTechnicianStaffCardID 
            ,out string resMsg ,out string waitClockStr,out string waitDeviceNo)
        {
            bool result = false;
            // The placeholders are swapped, so the device ID is printed first and the IP address
            // second, as in 【ID】|【IP】. The lookups below append to this text through ref.
            string logMsg = string.Format("【{1}】|【{0}】选钟操作：", strDeviceIPAddress, strDeviceID);
            resMsg = "";
            waitDeviceNo = "";
            waitClockStr = "";
            try
            {
                var bzq_info = this.getBzqRoomInfo(strDeviceIPAddress, ref logMsg);
                if (bzq_info == null)
                {
                    // The caller gets the whole accumulated log text here, not a short message,
                    // because getBzqRoomInfo writes its reason into logMsg.
                    resMsg = logMsg;
                    LogHelper.writeSystemCustomLog(logMsg);
                    return result;
                }
                var techInfo = this.getEmployeeInfo(strTechnicianStaffCardID, ref logMsg, 1, false, true);
                if (techInfo == null)
                {
                    resMsg = "技师：【" + strTechnicianStaffCardID + "】不存在";
                    LogHelper.writeSystemCustomLog(logMsg);
                    return result;
                }
                DateTime? skillTechniTime = techInfo.t_alone_time;
                // A technician with no t_alone_time needs no selection. This still returns false,
                // so callers must read resMsg to tell it apart from a failure.
                if (!skillTechniTime.HasValue)
                {
                    resMsg = "该技师无需选钟，请直接准备服务。";
                    logMsg += "无需选钟！";
                    LogHelper.writeSystemCustomLog(logMsg);
                    return result;
                }
                string str = "";
                if (!ItemsComManager.JudgeEmpWhetherTheClock(techInfo, ref str, true))
                {
                    // The reason is flattened for display: line breaks are removed and full-width
                    // colons become ASCII. For example "原因：忙\r\n" becomes "原因:忙选钟操作失败！". The log
                    // keeps the raw text.
                    string fail_msg = str.Replace("\r\n", "");
                    fail_msg = fail_msg.Replace("\n", "");
                    fail_msg = fail_msg.Replace("：", ":");
                    fail_msg = fail_msg + "选钟操作失败！";
                    resMsg = fail_msg;
                    logMsg = logMsg + str;
                    LogHelper.writeSystemCustomLog(logMsg);
                    return result;
                }

                // If the technician holds a prestored item, it is passed to the listener and the
                // technician's serve record for it is closed. Otherwise the serve record of the
                // technician's item key is marked as clocked down.
                bill_prestore_item check_item = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(techInfo.v_prestore_item_key);
                if (check_item != null)
                {
                    var items_list = new List<bill_prestore_item>();
                    items_list.Add(check_item);
                    // The listener is only called if one is attached. The same code 2 is passed to
                    // AddEmpServeItem.
                    if (ItemListDataDalegateMothod != null)
                    {
                        ItemListDataDalegateMothod(2, bzq_info, null, items_list, techInfo);
                    }
                    EmpMcbManager.AddEmpServeItem(techInfo, check_item, 2);
                }
                else
                {
                    EmpMcbManager.xiaClockEmpServeItem(techInfo.v_prestore_item_key, techInfo.pk);
                }
                // The work schedule, employee state, clock log and dispatch order are
                // updated in that sequence. The technician is then reloaded, so the wait check
                // below sees the item key as it is after these updates.
                SchedulingWorkManager.EditWorkInfo(techInfo, StaffClockType.addStaffClockType, true, true, false);
                EmpMcbManager.resetEmpInfo(ref techInfo);
                EmpMcbManager.EmpSystemLoggerMessage(techInfo, null, "选钟");
                // Success is set before the dispatch update and reload. If either of those throws,
                // the catch resets it to false.
                result = true;
                // With no prestored item, the item name and hand number are logged as blanks.
                logMsg = string.Concat(new string[] { logMsg, "选钟成功！项目：", check_item == null ? "" : check_item.v_item_name, "，手牌：", check_item == null ? "" : check_item.v_hand_no });
                DispatchSequenceManager.upDataEmpInfo(techInfo);
                techInfo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(techInfo.pk);

                // waitClockStr and waitDeviceNo stay empty unless the reloaded key, item, room and
                // room-name match all succeed.
                if (!string.IsNullOrEmpty(techInfo.v_prestore_item_key))
                {
                    // The lookup is repeated on the refreshed item key, because the updates above
                    // may have changed it.
                    check_item = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemModel(techInfo.v_prestore_item_key);
                    if (check_item != null)
                    {
                        string bzq_room = bzq_info.v_name;
                        // The room is resolved from the item's hand number. Without a hand record,
                        // it falls back to the item's bill number.
                        base_hand_info hand_info = HandManager.Instance.GetHandInfoModelByNo(check_item.v_hand_no);
                        base_room_Info room_info;
                        if (hand_info != null)
                        {
                            room_info = RoomInfoManager.Instance.GetRoomInfoModel(hand_info.i_room_pk.Value);
                        }
                        else
                        {
                            room_info = RoomInfoManager.Instance.GetRoomInfoModelByddno(check_item.v_bills_no);
                        }
                        // Room names are compared exactly and case-sensitively. A result is only
                        // produced when the item's room is this device's own room.
                        if (room_info != null && string.Equals(room_info.v_name, bzq_room))
                        {
                            // Any nonzero display mode gives the "待选钟房间" prefix, and zero gives
                            // "选钟房间".
                            if (deviceDisplayMode != 0)
                            {
                                waitClockStr = string.Format("待选钟房间:{0}", room_info.v_name);
                            }
                            else
                            {
                                waitClockStr = string.Format("选钟房间:{0}", room_info.v_name);
                            }
                            var bzq_info_1 = ClockTelegraphManager.Instance.GetBellClockByRoom(room_info.pk);
                            if (null != bzq_info_1)
                            {
                                // If no device is bound to the room, waitDeviceNo stays empty
                                // while waitClockStr is still set.
                                waitDeviceNo = bzq_info_1.v_id;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The exception is swallowed. resMsg keeps whatever it held, which is empty on
                // this path, so the caller only sees false.
                logMsg += "操作选钟异常！";
                result = false;
            }
            // Success and exception paths log once here. Each early return logs for itself before
            // leaving.
            LogHelper.writeSystemCustomLog(logMsg);
            return result;
        }
    }
}
