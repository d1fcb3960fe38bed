/*
 * Assigns service-order items to staff by automatic rotation, undoes those assignments, and pushes
 * spoken reminders to room bell devices for items whose service time is close to ending or past
 * it. SchedulingWorkManager.m_i_row_clock_type picks the rotation source: 1 uses attendance-shift
 * data and the scheduling manager, and any other value uses the data server's in-memory work
 * queue. placeOrderItemDistribution walks the order items, uses HasClockRowRules and
 * GetClockRowRulesStaff to pick a staff member, writes that member onto the item and persists them
 * through OnClockServerItem. It also records ServerWordStaffInfo entries, which
 * resetPlaceOrderItem later uses to reset queue positions and clear those fields in reverse order.
 * The bell part checks the licensed device count and, through bzqClockCuiZhong, runs sendCuiZhong
 * on its own thread; every member is static and the class keeps no fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaviNex;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.ClockRowRulesManager
{
    /// <summary>
    /// 工号轮牌管理
    /// </summary>
    public class ClockRowRulesManagment
    {
        /// <summary>
        /// 是否开启申优轮牌规则
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasEnableClockRowRules()
        {
            bool result = false;
            string staff_autosort_staff_state = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state);
            // Only the exact setting value "是" enables rotation; any other value, including null
            // or empty, leaves the result false.
            if (staff_autosort_staff_state == "是")
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// 传入服务台pk值判断是否有员工轮牌规则
        /// </summary>
        /// <param name="i_server_pk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasClockRowRules(int i_server_pk)
        {
            // When rotation is switched off, false is returned before any server or attendance
            // data is queried.
            bool result = HasEnableClockRowRules();
            if (!result)
                return result;
            // Mode 1 reads attendance-shift rows for the server; every other mode value falls
            // through to the data server's current work queue.
            if (ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_i_row_clock_type == 1)
            {
                //有上班信息的轮牌
                List<base_attendance_staff_server> serverDatas = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetServerItems(i_server_pk);

                // The server has rules as soon as at least one attendance-staff row exists for it;
                // a null or empty list keeps false.
                if (serverDatas != null && serverDatas.Count > 0)
                {
                    result = true;
                }
            }
            else
            {
                //无上班信息轮牌
                Dictionary<int, ServerStaffWorkModel[]> serverStaffWorkModels = DataServerHelper.IServer.GetCurrentUserWork();
                // A missing key, a null array or an empty array for this server all leave the
                // result false.
                if (serverStaffWorkModels.ContainsKey(i_server_pk))
                {
                    if (serverStaffWorkModels[i_server_pk] != null && serverStaffWorkModels[i_server_pk].Length != 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// 获取服务台下一个排牌的员工
        /// </summary>
        /// <param name="i_server_pk">服务台pk值</param>
        /// <param name="loadFlag">是否可加载轮牌以后的员工</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ServerStaffWorkModel GetClockRowRulesStaff(int i_server_pk, string ddno, bool loadFlag = true)
        {
            // ddno and loadFlag are only used in mode 1; the queue-based mode picks by server pk
            // alone. A null return means no staff member is free, which placeOrderItemDistribution
            // handles as a waiting case.
            ServerStaffWorkModel staffInfo = null;
            if (ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_i_row_clock_type == 1)
            {
                // The scheduling manager chooses the staff member from attendance data, using the
                // order number and whether staff beyond the current rotation may be loaded.
                staffInfo = ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.getEmpLoaded(i_server_pk, ddno, 2,loadFlag);
            }
            else
            {
                // In queue mode the data server hands back the next staff member waiting on this
                // server.
                staffInfo = DataServerHelper.IServer.GetNextWordUser(i_server_pk);
            }
            return staffInfo;
        }


        /// <summary>
        /// 重置员工排牌时间
        /// </summary>
        /// <param name="server_pk"></param>
        /// <param name="staff_pk"></param>
        /// <param name="index"></param>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ResetStffWorkModed(int server_pk,int staff_pk, int index = 1, int sortOrder = 0)
        {
            // Each mode uses a different subset of the arguments: mode 1 takes staff_pk and
            // sortOrder and ignores server_pk and index, while the other mode takes server_pk,
            // staff_pk and index and ignores sortOrder. resetPlaceOrderItem passes the ClockIndex
            // saved at assignment time as sortOrder.
            bool result = false;
            if (ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_i_row_clock_type == 1)
            {
                result = ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.ResetWordUserBell(staff_pk,sortOrder);
            }
            else
            {
                result = DataServerHelper.IServer.ResetWordUserBell(server_pk,staff_pk, index);
            }
            return result;
        }


        /// <summary>
        ///  员工上钟
        /// </summary>
        /// <param name="item">员工</param>
        /// <param name="m_PrestoreItem">下单项目</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OnClockServerItem(emp_staff_info item, bill_prestore_item m_PrestoreItem)
        {
            // The result comes only from the database update; the log entries below are written
            // whether or not that update succeeded.
            bool result = false;

            // The item's v_dishes_key is stored on the staff record, and sendCuiZhong later finds
            // the staff member serving an order item by matching v_prestore_item_key against
            // v_dishes_key.
            item.i_type = 1;
            item.v_prestore_item_key = m_PrestoreItem.v_dishes_key;
            // The service duration stored here is what sendCuiZhong subtracts elapsed minutes from
            // to get the remaining service time.
            item.i_service_time = m_PrestoreItem.i_service_duration;
            // t_alone_time is only overwritten when the item has an order time; sendCuiZhong skips
            // staff whose t_alone_time has no value.
            if (m_PrestoreItem.t_place_order_time != null)
            {
                item.t_alone_time = m_PrestoreItem.t_place_order_time;
            }
            result = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(item);
            ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.EmpSystemLoggerMessage(item,m_PrestoreItem, Constants.OnClockServerItem);

            // i_serve_state must already be set. placeOrderItemDistribution sets it to 1 or 3
            // before calling, so the index passed to getClockWayName is 0 or 2.
            string clockWay = ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.getClockWayName(item.i_serve_state.Value - 1);
            string msgDetails = string.Format(Constants.OverSpecifyClockType2, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_PrestoreItem.v_bills_no, m_PrestoreItem.v_item_name, item.v_name, item.v_no, clockWay, m_PrestoreItem.v_room_no, m_PrestoreItem.v_sp_no);
            SystemLogger.InsertLoggerToSystem("自动排钟", msgDetails, 0);
            return result;
        }


        /// <summary>
        /// 判断员工是否需要加钟
        /// </summary>
        /// <param name="i_server_pk"></param>
        /// <param name="staff_pk"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OverSpecifyClock(int i_server_pk, int staff_pk)
        {
            // Any early return below gives false: rotation disabled, staff missing or not in serve
            // state 2, no queue for this server, or the staff member not in that queue.
            bool result = HasEnableClockRowRules();
            if (!result)
                return result;
            var clockMaster = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(staff_pk);
            if (clockMaster is null || clockMaster.i_serve_state != 2)
                return result;
            //判断是否排队超钟
            Dictionary<int, ServerStaffWorkModel[]> serverStaffWorkModels = DataServerHelper.IServer.GetCurrentUserWork();
            if (serverStaffWorkModels == null || !serverStaffWorkModels.ContainsKey(i_server_pk))
                return result;
            // Only the first queue entry with this staff pk is used when a staff member appears
            // more than once.
            var staffpk = serverStaffWorkModels[i_server_pk].FirstOrDefault(e=>e.staff_pk == staff_pk);
            if (staffpk is null)
                return result;

            // The queue is ordered by ClockIndex, so its first element is the entry with the
            // smallest ClockIndex.
            var sorK = serverStaffWorkModels[i_server_pk].OrderBy(e=>e.ClockIndex);

            if (sorK == null || sorK.Count() == 0)
                return result;

           ///超钟重置排钟时间
            if (staffpk.ServerIndex < sorK.FirstOrDefault().ServerIndex)
            {
                // The defaults index 1 and sortOrder 0 are used here.
                result = ResetStffWorkModed(i_server_pk, staffpk.staff_pk);
            }
            return result;
        }

        #region 催钟指定钟发送声音提醒

        /// <summary>
        /// 获取机器所有的个数
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBellDeviceCountForShopInfo()
        {
            // Any missing piece gives 0: no shop record, an empty or "[]" decoded string, no
            // "Bellsystem" key, a non-integer value, or an exception from decoding or JSON
            // parsing.
            int result = 0;

            sys_shop_reg_info regDeviceCode = SoftShopManagement.Instance.GetShopInfoModel();
            if (regDeviceCode != null)
            {
                try
                {
                    string v_reg_code = regDeviceCode.v_reg_code;
                    // The registration code is decoded by CEncoder before being parsed as JSON.
                    string deviceKeyStr = CEncoder.Decode(v_reg_code);
                    if (string.IsNullOrEmpty(deviceKeyStr) || deviceKeyStr == "[]")
                    {
                        return result;
                    }
                    // The cast expects a JSON object at the top level; an array or other shape
                    // throws and is swallowed by the empty catch, giving 0.
                    Newtonsoft.Json.Linq.JObject jObject = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(deviceKeyStr);
                    if (jObject == null || jObject["Bellsystem"] == null)
                    {
                        return result;
                    }
                    // With {"Bellsystem":3} the count is 3; a value that is not an integer makes
                    // TryParse set result to 0.
                    int.TryParse(jObject["Bellsystem"].ToString(), out result);
                }
                catch
                {
                }

            }
            return result;
        }


        /// <summary>
        /// 是否开启催钟指定
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasEnabelBellDevice()
        {
            bool result = false;

            // Same "是" check as the rotation switch, but on the clock-telegraph setting;
            // sendCuiZhong reads this setting again itself rather than calling this method.
            string i_start_clock_treasure_function = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_start_clock_treasure_function);
            if (i_start_clock_treasure_function == "是")
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// 验证钟宝器个数
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VerificationCurrentBellDevcieCount(ref string result, bool isAdd = false)
        {

            // The ref message is only written when validation fails; on success the caller's
            // string is left unchanged.
            bool ok = false;
            int opCount = GetBellDeviceCountForShopInfo();
            // A licensed count of 0, which includes any decode or parse failure, always fails
            // validation, even when no devices are bound.
            if (opCount == 0)
            {
                result = "请更新软件服务码，以增加设备个数";
                return ok;
            }
            List<base_bzq_info> clockTreasureModelList = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetClockTreasureModelList();
            if (clockTreasureModelList == null || clockTreasureModelList.Count == 0)
            {
                // This early true is overwritten or confirmed by the isAdd branches below; with
                // opCount above 0 and nothing bound, both branches pass.
                ok = true;
            }
            int boundCount = clockTreasureModelList == null ? 0 : clockTreasureModelList.Count;

            // Adding a device needs room for one more: with 3 licensed and 3 bound it is rejected.
            // Without isAdd the check passes while bound is no more than licensed, so 3 of 3
            // passes and 4 of 3 fails.
            if (isAdd)
            {
                if (boundCount >= opCount)
                {
                    result = "可绑定钟宝器设备个数已达到最大个数";
                    return ok;
                }
                else
                {
                    ok = true;
                }
            }
            else
            {
                if (boundCount > opCount)
                {
                    result = "当前可绑定的钟宝器设备已达到最大设备数";
                    return ok;
                }
                else
                {
                    ok = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// 生成日志
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void bzqClockCuiZhong()
        {
            // Each call starts a new thread, by default a foreground thread, and does not wait for
            // it, so the caller is not blocked by device connections; nothing stops two calls from
            // running sendCuiZhong at the same time.
            Thread thread = new Thread(sendCuiZhong);
            thread.Start();

        }


        /// <summary>
        /// 发送催钟指定到钟宝器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void sendCuiZhong()
        {
            // CallBell runs before any setting is checked, so it happens even when the bell
            // reminder feature is off.
            ElmeVia.Modules.EmployeeManagerMCB.EmpTechnicianApp.CallBell();
            ElmeVia.Modules.DeviceManager.BellDeviceType deviceType = ElmeVia.Modules.DeviceManager.BellDeviceType.Undefind;
            // The feature switch must be "是". A second setting then picks ClockTreasure when it is
            // also "是", and VariousBell otherwise.
            string i_clock_treasure_type = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_start_clock_treasure_function);
            if (i_clock_treasure_type != null && i_clock_treasure_type == "是")
            {
                string i_clock_treasure_type_old = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_clock_type_clock_treasure);
                if (i_clock_treasure_type_old == "是")
                {
                    deviceType = ElmeVia.Modules.DeviceManager.BellDeviceType.ClockTreasure;
                }
                else
                {
                    deviceType = ElmeVia.Modules.DeviceManager.BellDeviceType.VariousBell;
                }
            }
            else
            {
                //未开启催钟指定到钟宝器
                return;
            }


            #region 获取钟宝器

            string remindedStaffNos = "";

            // With no bound bell devices there is nothing to send to.
            List<base_bzq_info> clockTreasureModelList = GarviTro.BLL.BaseDataManagement.ClockTelegraphManager.Instance.GetClockTreasureModelList();
            if (clockTreasureModelList == null || clockTreasureModelList.Count == 0)
            {
                return;
            }
            #endregion

            #region MyRegion

            // The staff list is loaded once and reused for every device and every order item.
            var emp_StaffList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (emp_StaffList == null || !(emp_StaffList.Count > 0))
            {
                return;
            }

            //钟宝器提醒时间
            int alarmTime = 0;

            // alarmTime is the reminder window in minutes. A missing or non-numeric setting leaves
            // it at 0, and then the first branch below (remaining time above 0 and at most
            // alarmTime) can never match, so only past-time messages are sent.
            var clockTem = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_alarm_time_cuiling);
            if (!string.IsNullOrEmpty(clockTem))
                int.TryParse(clockTem, out alarmTime);


            base_room_Info roomInfoItem = null;
            // Rooms are loaded once; each device is tied to its room through i_room_pk.
            List<base_room_Info> baseRoomInfoModelList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            #endregion

            foreach (var item in clockTreasureModelList)
            {
                // Per-device work is only done when deviceType is VariousBell.
                if (deviceType == ElmeVia.Modules.DeviceManager.BellDeviceType.VariousBell)
                {
                    try
                    {
                        // A device that cannot be reached is skipped, and the remaining devices
                        // are still tried.
                        bool connectionSucceed = DataServerHelper.IServer.ConnectionBellDevice(item.v_ip_address);
                        if (!connectionSucceed)
                        {
                            //网络异常
                            continue;
                        }
                        // The device's room must exist and have i_status 1; other rooms are
                        // skipped.
                        roomInfoItem = baseRoomInfoModelList.FirstOrDefault(e => e.pk == item.i_room_pk);
                        //当前房间没有人在用
                        if (roomInfoItem is null || roomInfoItem.i_status != 1)
                        {
                            continue;
                        }

                        // A room with an order number is handled through its bill's items; a room
                        // without one is handled through its hand entries in the else branch.
                        if (!string.IsNullOrEmpty(roomInfoItem.v_dd_no))
                        {
                            var billOrderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(roomInfoItem.v_dd_no);
                            if (billOrderData == null)
                            {
                                return;//该房间没有项目
                            }
                            var itemList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(billOrderData.v_no, false);
                            if (itemList == null || !(itemList.Count > 0))
                            {
                                return;//该房间没有项目
                            }
                            //遍历钟宝器展示项目信息
                            foreach (var itemInfo in itemList)
                            {
                                if (string.IsNullOrEmpty(itemInfo.v_dishes_key))
                                {
                                    continue;
                                }
                                // The staff member serving the item is found through the key
                                // copied onto the staff record by OnClockServerItem; only the
                                // first match is used.
                                var emp_Staff = emp_StaffList.Where(e => e.v_prestore_item_key == itemInfo.v_dishes_key).FirstOrDefault();
                                if (emp_Staff is null || emp_Staff.t_alone_time.HasValue == false)
                                {
                                    continue;
                                }

                                //催钟指定
                                try
                                {
                                    // When CheckLunPai finds a shift or reservation record for the
                                    // staff member, no reminder is sent for this item.
                                    bool shangWeiWeiShangZhongFlag = CheckLunPai(emp_Staff.pk);
                                    if (shangWeiWeiShangZhongFlag)
                                    {
                                        continue;
                                    }
                                    // Remaining minutes are the service time minus whole elapsed
                                    // minutes. Example: 60 minutes of service ordered 52 minutes
                                    // 40 seconds ago gives 60 - 52 = 8; with alarmTime 10 the
                                    // upcoming message is sent, and at 0 or below the past-time
                                    // message is sent.
                                    var time = new TimeSpan(DateTime.Now.Ticks - itemInfo.t_place_order_time.Value.Ticks);
                                    var num = emp_Staff.i_service_time.Value - (time.Days * 24 * 60 + time.Hours * 60 + time.Minutes);
                                    decimal residueTime = num;
                                    if (residueTime <= alarmTime && residueTime > 0)
                                    {
                                        string notify = "";
                                        if (deviceType == ElmeVia.Modules.DeviceManager.BellDeviceType.ClockTreasure)
                                        {
                                            notify = string.Format("200,温馨提示你好{0}号客户，{1}分钟将到达客户指定钟员，要回到工作队列哦", emp_Staff.v_no, residueTime);
                                        }
                                        else
                                        {
                                            notify = string.Format("200,温馨提示你好{0}号客户,准备上钟", emp_Staff.v_no);
                                        }
                                        // The message goes to the device identified by v_id, which
                                        // is a different field from the IP address used for the
                                        // connection check.
                                        DataServerHelper.IServer.SendSound(item.v_id, notify);
                                        remindedStaffNos += emp_Staff.v_no + ";";
                                    }
                                    else if (residueTime <= 0)
                                    {
                                        string zhongWai = string.Format("200,温馨提示你好{0}号客户，已超钟，如有特殊情况，请联系工作人员", emp_Staff.v_no);
                                        DataServerHelper.IServer.SendSound(item.v_id, zhongWai);
                                        remindedStaffNos += emp_Staff.v_no + ";";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure for one item, including a null order time or
                                    // service time, is logged, and the loop moves on to the next
                                    // item.
                                    LogHelper.WriteInfoLog(typeof(ClockRowRulesManagment), "发送催钟指定到钟宝器：" + ex.Message);
                                }



                            }
                        }
                        #region 自助下单用脚牌做钟宝器

                        else
                        {
                            // Rooms without an order number are served through their hand entries,
                            // each carrying its own order number.
                            var handInfoModelList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(roomInfoItem.pk);
                            if (handInfoModelList == null && !(handInfoModelList.Count > 0))
                            {
                                return;
                            }

                            foreach (var ks in handInfoModelList)
                            {
                                if (string.IsNullOrEmpty(ks.v_dd_no))
                                {
                                    continue;
                                }
                                var itemList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(ks.v_dd_no, false);
                                if (itemList == null && !(itemList.Count > 0))
                                {
                                    continue;
                                }
                                foreach (var itemInfo in itemList)
                                {
                                    if (string.IsNullOrEmpty(itemInfo.v_dishes_key))
                                    {
                                        continue;
                                    }
                                    var emp_Staff = emp_StaffList.Where(e => e.v_prestore_item_key == itemInfo.v_dishes_key).FirstOrDefault();
                                    if (emp_Staff is null || emp_Staff.t_alone_time.HasValue == false)
                                    {
                                        continue;
                                    }



                                    bool shangWeiWeiShangZhongFlag = CheckLunPai(emp_Staff.pk);
                                    if (shangWeiWeiShangZhongFlag)
                                    {
                                        continue;
                                    }
                                    //排钟即将上钟
                                    try
                                    {
                                        // Here residueTime is the whole number of minutes elapsed
                                        // since the order time, not subtracted from a service
                                        // time. Example: an item ordered 5 minutes ago with
                                        // alarmTime 10 gets the upcoming message.
                                        var time = new TimeSpan(DateTime.Now.Ticks - itemInfo.t_place_order_time.Value.Ticks);
                                        decimal residueTime = (time.Days * 24 * 60 + time.Hours * 60 + time.Minutes);
                                        if (residueTime <= alarmTime && residueTime > 0)
                                        {
                                            string notify = "";
                                            if (deviceType == ElmeVia.Modules.DeviceManager.BellDeviceType.ClockTreasure)
                                            {
                                                notify = string.Format("200,温馨提示你好{0}号客户，{1}分钟将到达客户指定钟员，要回到工作队列哦", emp_Staff.v_no, residueTime);
                                            }
                                            else
                                            {
                                                notify = string.Format("200,温馨提示你好{0}号客户,准备上钟", emp_Staff.v_no);
                                            }
                                            DataServerHelper.IServer.SendSound(item.v_id, notify);
                                            remindedStaffNos += emp_Staff.v_no + ";";
                                        }
                                        else if (residueTime <= 0)
                                        {
                                            string zhongWai = string.Format("200,温馨提示你好{0}号客户，已超钟，如有特殊情况，请联系工作人员", emp_Staff.v_no);
                                            DataServerHelper.IServer.SendSound(item.v_id, zhongWai);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        // Failures for one item are logged and the loop continues
                                        // with the next item.
                                        LogHelper.WriteInfoLog(typeof(ClockRowRulesManagment), "发送催钟指定到钟宝器：" + ex.Message);
                                    }



                                }

                            }
                        }
                        #endregion					
                    }
                    catch (Exception ex)
                    {
                        // An exception anywhere in one device's processing is logged and ends the
                        // whole method, so any devices after it in the list are not processed.
                        LogHelper.WriteInfoLog(typeof(ClockRowRulesManagment), "发送催钟指定到钟宝器：" + ex.Message);
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// 判断钟房是否需要排钟
        /// </summary>
        /// <param name="staff_pk"></param>
        /// <returns></returns>
        private static bool CheckLunPai(int staff_pk)
        {
            bool result = false;
            base_attendance_shift_user attendance = null;
            base_server_work_user shftInfo = null;
            // The initial value is replaced at once by the stored setting, so only the setting's
            // value decides which branch runs.
            string v_row_clock_type = "无上班信息轮牌";
            v_row_clock_type = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_type);
            // "是" checks for an attendance-shift record, the value "无上班信息轮牌" checks for a
            // reservation record, and any other value returns false. This reads
            // WorkParamenterSetting rather than SchedulingWorkManager.m_i_row_clock_type.
            if (v_row_clock_type == "是")
            {
                attendance = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(staff_pk);
                if (attendance != null)
                {
                    result = true;
                }
            }
            else if (v_row_clock_type == "无上班信息轮牌")
            {
                shftInfo = GarviTro.BLL.ServerRulesManagment.RulesManager.Instance.GetUserReservationInfoToStaffModel(staff_pk);
                if (shftInfo != null)
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion


        /// <summary>
        /// 服务台项目缓存
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool placeOrderItemDistribution(List<bill_prestore_item> prestoreItemList, out List<ServerWordStaffInfo> serverWordStaffInfos, out string name)
        {
            //计算结果
            serverWordStaffInfos = new List<ServerWordStaffInfo>();
            name = "";
            // Only items with i_op_status 0 are processed. The list is rebuilt, but it holds the
            // same item objects, so the assignments written below are visible to the caller.
            prestoreItemList = prestoreItemList.Where(e => e.i_op_status == 0).ToList();


            bool result = false;

          
                ServerWordStaffInfo serverWordStaff = null;
                emp_staff_info emp_Staff = null;
                base_server_item_info baseServerItemInfo = null;
                int j = 0;
                bool isFirst = true;
                foreach (var item in prestoreItemList)
                {
                    // Only items with classification 0 are considered for rotation.
                    if (item.i_item_classify != 0)
                    {
                        continue;
                    }
                    //非项目指定
                    baseServerItemInfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                    // The service item must exist and have i_select_emp set to a nonzero value.
                    if (baseServerItemInfo is null || baseServerItemInfo.i_select_emp == 0)
                    {
                        continue;
                    }
                    // Items that already carry any kind of staff assignment are left untouched, so
                    // calling this again does not assign them twice.
                    if (!string.IsNullOrEmpty(item.v_no_specify_guest_no) || !string.IsNullOrEmpty(item.v_overtime_no) || !string.IsNullOrEmpty(item.v_specify_guest_no) || !string.IsNullOrEmpty(item.v_call_clock_no) || !string.IsNullOrEmpty(item.v_select_clock_no))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(item.v_addbell_clock_no))
                    {
                        continue;
                    }
                    //排钟
                    var hasRowClock = HasClockRowRules(item.i_item_pk.Value);
                    if (!hasRowClock)
                    {
                        continue;
                    }
                    // isFirst is true only for the first item that gets this far, so only that
                    // lookup may load staff beyond the current rotation.
                    var serverStaffWorkModel = GetClockRowRulesStaff(item.i_item_pk.Value, item.v_bills_no, isFirst);
                    if (serverStaffWorkModel != null)
                    {
                        isFirst = false;
                        List<int> staffPks = new List<int>();
                        staffPks.Add(serverStaffWorkModel.staff_pk);
                        emp_Staff = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoModel(serverStaffWorkModel.staff_pk);
                        if (emp_Staff == null)
                        {
                            continue;
                        }
                        // An employee with overtime flag 1 is written into the overtime fields
                        // with serve state 3; otherwise into the no-specify fields with state 1.
                        // Each field gets a trailing ';', for example "12;".
                        if (emp_Staff.i_overtime_flag == 1)
                        {
                            item.v_overtime_name = emp_Staff.v_name + ";";
                            item.v_overtime_no = emp_Staff.v_no + ";";
                            item.v_overtime_pk = emp_Staff.pk + ";";
                            item.v_waiter_status = "超钟中";
                            emp_Staff.i_serve_state = 3;
                        }
                        else
                        {
                            item.v_no_specify_guest_name = emp_Staff.v_name + ";";
                            item.v_no_specify_guest_no = emp_Staff.v_no + ";";
                            item.v_no_specify_guest_pk = emp_Staff.pk + ";";
                            item.v_waiter_status = "被轮钟工作中";
                            emp_Staff.i_serve_state = 1;
                        }
                        // Each entry records the server, the single staff pk, the running index j
                        // (0, 1, 2, ...), the item key and the queue ClockIndex, which is
                        // everything resetPlaceOrderItem needs to undo the assignment.
                        serverWordStaff = new ServerWordStaffInfo();
                        serverWordStaff.server_pk = item.i_item_pk.Value;
                        serverWordStaff.staffs = staffPks;
                        serverWordStaff.index = j;
                        serverWordStaff.v_key = item.v_dishes_key;
                        serverWordStaff.sortOrder = serverStaffWorkModel.ClockIndex;
                        serverWordStaffInfos.Add(serverWordStaff);
                        j++;
                        //上钟
                        OnClockServerItem(emp_Staff, item);
                    }
                    else
                    {
                        // The message is overwritten rather than appended, so only the last item
                        // with no free staff is named.
                        name = item.v_item_name + "项目排钟中暂无可用钟方；";
                        // With the wait-for-staff flag on, the item is pre-assigned through
                        // ServeUpYuPaiJiShi and saved directly, and result stays false; with the
                        // flag off, result becomes true to tell the caller that an item could not
                        // be staffed.
                        if (ElmeVia.Modules.ItemsManager.ItemsComManager.getWaitforClockFlag(null))
                        {
                            item.i_item_emp_serve = 1;
                            emp_Staff = ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.ServeUpYuPaiJiShi(item.i_item_pk.Value, item.v_bills_no, 0);
                            if (emp_Staff != null)
                            {
                                item.v_no_specify_guest_name = emp_Staff.v_name + ";";
                                item.v_no_specify_guest_no = emp_Staff.v_no + ";";
                                item.v_no_specify_guest_pk = emp_Staff.pk + ";";
                                item.v_waiter_status = "被轮钟工作中";
                                GarviTro.BLL.BillsManagement.BillsManager.Instance.UpdatePrestoreItem(item);

                                string str = Constants.Auto_PaiZhong_YuYue;
                                string msgDetails1 = string.Format(Constants.AutoPaiZhongNot, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.v_bills_no, item.v_item_name, emp_Staff.v_name, emp_Staff.v_no, str, item.v_room_no, item.v_sp_no);
                                SystemLogger.InsertLoggerToSystem("自动排钟", msgDetails1, 0);
                            }


                        }
                        else
                        {
                            result = true;
                        }

                    }

                    isFirst = false;
                }

                if (result == true)
                {
                    // The trailing ';' is only trimmed when result is true, which is the case
                    // where name is meant for display.
                    name = name.TrimEnd(';');
                }
            
            return result;
        }



        /// <summary>
        /// 传入服务台计算结果，和缓存服务台项目集合对比，如果服务台一样，将多余的排钟的时间重置
        /// </summary>
        /// <param name="serverModels"></param>
        /// <param name="prestoreItemList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool resetPlaceOrderItem(List<ServerWordStaffInfo>  serverModels, List<bill_prestore_item> prestoreItemList)
        {
            bool result = false;
            if (serverModels == null || serverModels.Count == 0)
                return result;

            //倒叙排序，确保次序和计算出来的次序一致
            var serverModelList = serverModels.OrderByDescending(e => e.index);
            foreach (var item in serverModelList)
            {
                //重新设置员工所设置的时间
                foreach (var staff_Pk in item.staffs)
                {
                    // result holds only the outcome of the last reset call; earlier failures are
                    // not kept.
                    result = ResetStffWorkModed(item.server_pk, staff_Pk, 1, item.sortOrder);
                }


                // The item is matched on both key and server pk. Only its assignment fields are
                // cleared to empty strings; employee records are not changed here.
                bill_prestore_item bill_Prestore = prestoreItemList.FirstOrDefault(e => e.v_dishes_key == item.v_key && e.i_item_pk == item.server_pk);

                if (bill_Prestore != null)
                {
                    bill_Prestore.v_no_specify_guest_name = "";
                    bill_Prestore.v_no_specify_guest_no = "";
                    bill_Prestore.v_no_specify_guest_pk = "";

                    bill_Prestore.v_overtime_name = "";
                    bill_Prestore.v_overtime_no = "";
                    bill_Prestore.v_overtime_pk = "";
                    bill_Prestore.v_waiter_status = "";

                }

            }

            return result;

        }


    }
}
