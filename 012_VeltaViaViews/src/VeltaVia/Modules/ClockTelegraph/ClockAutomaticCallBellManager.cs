/*
 * Checks on a timer which employees' timed services are near or past their end, and queues message
 * text for the bell device in the room of each service. A dispatcher timer started by
 * AddAutomaticCallBellClick runs ClockAutomaticCallBell every 10 seconds. That method joins
 * employees, prestored items, rooms and bell devices, filters them by settings and by post rights,
 * and appends the text to a shared, locked dictionary keyed by device id. The first queued message
 * starts one long-lived loop that drains the dictionary every 5 seconds. Static dictionaries keyed
 * by item pk let each item warn at most once as near-end and once as overtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.ServerRulesManagment;
using GarviTro.VersionManager;
using QuaviNex.Common;
using QuaviNex.Core;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Threading;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Modules.ClockTelegraph
{
    /// <summary>
    /// All state is static, so every instance shares the timer flag, the warning records and the
    /// send queue; the constructor does nothing.
    /// </summary>
    public class ClockAutomaticCallBellManager
    {
        /// <summary>
        /// 点钟报警
        /// </summary>
        private static Dictionary<int, emp_staff_info> WarningByTheClock = new Dictionary<int, emp_staff_info>();
        /// <summary>
        /// 超时报警
        /// </summary>
        private static Dictionary<int, emp_staff_info> WarningOvertime = new Dictionary<int, emp_staff_info>();
        /// <summary>
        /// 发指令记录
        /// </summary>
        private static Dictionary<string, List<string>> dicCallBellOrder = new Dictionary<string, List<string>>();
        /// <summary>
        /// 标志是否开启发送缓存区指令的任务
        /// </summary>
        private static bool msgBagCahceTask = false;
        /// <summary>
        /// 开启管家钟点定时器标志位
        /// </summary>
        private static bool autoCallBellClockState = false;
        /// <summary>
        /// 自动管家呼叫
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAutomaticCallBellClick()
        {
            // The flag stops repeated calls from stacking timers. Nothing in this class resets it,
            // so once started the 10-second check runs for the life of the process.
            if (!autoCallBellClockState)
            {
                // A DispatcherTimer ticks on the dispatcher of the thread that creates it, so each
                // scan and its data calls run on that thread.
                DispatcherTimer timer = new DispatcherTimer();
                //间隔时间10秒
                timer.Interval = TimeSpan.FromSeconds(10);
                timer.Tick += new EventHandler(delegate(Object o, EventArgs a)
                {
                    ClockAutomaticCallBell();
                });
                timer.Start();
                autoCallBellClockState = true;
            }
        }
        /// <summary>
        /// 自动发送管家呼叫
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClockAutomaticCallBell()
        {
            //发送管家呼叫调用的设备类型
            BellDeviceType deviceType = (BellDeviceType)(-1);
            //三合一/方正呼叫打开方式
            string clockStartCallBellSwitch = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
            // The feature switch must equal IS_TRUE; null or any other value returns with nothing
            // queued.
            if (clockStartCallBellSwitch != null && clockStartCallBellSwitch == StringFlagLegend.IS_TRUE)
            {
                string setting = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.b_open_new_clock_set_function);
                if (setting == StringFlagLegend.IS_TRUE)
                {
                    deviceType = BellDeviceType.TriPro;
                    return;
                }
                else
                {
                    deviceType = BellDeviceType.Square; ;
                }
            }
            else
            {
                return;
            }

            //钟点设置
            /**
            1：打开
            2：关闭 **/
            string strCallBell = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.v_clock_treasure_settings);
            // Only the exact IS_FALSE value turns the check off; null or any other text lets the
            // scan continue.
            if (strCallBell == StringFlagLegend.IS_FALSE)
            {
                return;
            }
            // This is the warning range in minutes. Missing, empty or unparsable text leaves 0,
            // because TryParse writes 0 on failure, so only overtime (lastTime <= 0) passes the
            // range check below.
            int iLimtMin = 0;
            //钟点范围
            string callLimt = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_clock_treasure_range);
            if (!String.IsNullOrEmpty(callLimt))
            {
                int.TryParse(callLimt, out iLimtMin);
            }
            //获取所有员工
            List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            //获取预点项目
            List<bill_prestore_item> preList = BillsManager.Instance.GetPrestoreItemModelList();
            //获取所有报警器信息
            List<base_bzq_info> clockTreasureList = ClockTelegraphManager.Instance.GetClockTreasureModelList();
            //获取房间信息
            List<base_room_Info> roomList = RoomInfoManager.Instance.GetRoomInfoModelList();
            // All four lists must be non-null and non-empty, or nothing is queued on this tick.
            if (empList != null && empList.Count > 0)
            {
                if (clockTreasureList != null && clockTreasureList.Count > 0)
                {
                    if (preList != null && preList.Count > 0)
                    {
                        if (roomList != null && roomList.Count > 0)
                        {
                            // Keeps only employees whose i_type is 1 and who have a t_alone_time,
                            // the start point of the countdown below.
                            empList = empList.Where(p => p.i_type == 1 && p.t_alone_time != null).ToList();
                            if (empList != null && empList.Count > 0)
                            {
                                foreach (emp_staff_info employee in empList)
                                {
                                    //根据员工获取最新的点钟项目
                                    bill_prestore_item preChooseItem = preList.FirstOrDefault(e => e.v_dishes_key == employee.v_prestore_item_key && e.i_item_classify != 1);
                                    // The employee's item is the first prestored item whose
                                    // v_dishes_key matches the employee's v_prestore_item_key and
                                    // whose i_item_classify is not 1. It must have an order time
                                    // and a room number, or the employee is skipped.
                                    if (preChooseItem == null || !preChooseItem.t_place_order_time.HasValue || string.IsNullOrEmpty(preChooseItem.v_room_no)) continue;
                                    base_room_Info roomInfo = roomList.FirstOrDefault(e => e.v_no == preChooseItem.v_room_no);
                                    // The room must exist with i_status 1, and the bell device
                                    // used is the first one whose i_room_pk equals that room's pk.
                                    if (roomInfo == null || roomInfo.i_status != 1) continue;
                                    base_bzq_info clockTreasureInfo = clockTreasureList.FirstOrDefault(e => e.i_room_pk == roomInfo.pk);
                                    if (clockTreasureInfo == null) continue;

                                    //连接是否连接正常
                                    if (deviceType == BellDeviceType.Square)
                                    {
                                        // A failed probe or any exception from it skips the
                                        // employee only for this tick; nothing is recorded, so the
                                        // employee is checked again 10 seconds later.
                                        try
                                        {
                                            bool isConnect = DataServerHelper.IServer.ConnectionBellDevice(clockTreasureInfo.v_ip_address);
                                            if (!isConnect) continue;
                                        }
                                        catch { continue; }
                                    }

                                    // Employees without the needed shift or post get no warning,
                                    // as decided by CheckingCurrentEmployeePostRights.
                                    var existed = CheckingCurrentEmployeePostRights(employee.pk);
                                    if (!existed) continue;
                                    //关单倒计时时间
                                    int lastTime = employee.i_service_time.Value - (int)(DateTime.Now - employee.t_alone_time.Value).TotalMinutes;
                                    if (lastTime > iLimtMin) continue;

                                    string strMsg = "";
                                    if (lastTime <= 0)//超时
                                    {
                                        // The item pk is recorded before the message is built. A
                                        // later tick finds the key and skips the item, so it gets
                                        // only one overtime message.
                                        if (WarningOvertime.ContainsKey(preChooseItem.pk))
                                        {
                                            continue;
                                        }
                                        WarningOvertime.Add(preChooseItem.pk, employee);
                                        if (deviceType == BellDeviceType.TriPro)
                                        {
                                            strMsg = string.Format(@"{0}资源快到时间了。请带客人到{1}.", employee.v_no,
                                                                           preChooseItem.v_dishes_key + preChooseItem.v_specs + employee.v_no);
                                        }
                                        else
                                        {
                                            strMsg = string.Format(@"{0}号资源快到时间了。请带客人到房间", employee.v_no);
                                        }

                                    }
                                    else//钟点
                                    {

                                        // The near-end record is separate from the overtime
                                        // record, so the same item can still get one overtime
                                        // message after its near-end message.
                                        if (WarningByTheClock.ContainsKey(preChooseItem.pk))
                                        {
                                            continue;
                                        }
                                        WarningByTheClock.Add(preChooseItem.pk, employee);
                                        if (deviceType == BellDeviceType.TriPro)
                                        {
                                            strMsg = string.Format(@"{0}资源还剩{1}分钟了。请带客人到{2}.", employee.v_no, lastTime,
                                                                           preChooseItem.v_dishes_key + preChooseItem.v_specs + employee.v_no);
                                        }
                                        else
                                        {
                                            strMsg = string.Format(@"{0}号资源快到时间了。请带客人到房间", employee.v_no);
                                        }
                                    }

                                    // The lock lets the background sender take out and remove
                                    // entries while this thread appends. Messages for one device
                                    // id collect in one list, in the order they were queued.
                                    lock (dicCallBellOrder)//将发送的指令保存
                                    {
                                        if (!dicCallBellOrder.ContainsKey(clockTreasureInfo.v_id))
                                        {
                                            List<string> msgs = new List<string>();
                                            msgs.Add(strMsg);
                                            dicCallBellOrder.Add(clockTreasureInfo.v_id, msgs);
                                        }
                                        else
                                        {
                                            // A key that holds a null list is given a new list
                                            // that contains just this message.
                                            if (dicCallBellOrder[clockTreasureInfo.v_id] == null)
                                            {
                                                List<string> msgs = new List<string>();
                                                msgs.Add(strMsg);
                                                dicCallBellOrder[clockTreasureInfo.v_id] = msgs;
                                            }
                                            else
                                            {
                                                List<string> msgs = dicCallBellOrder[clockTreasureInfo.v_id];
                                                msgs.Add(strMsg);
                                                dicCallBellOrder[clockTreasureInfo.v_id] = msgs;
                                            }
                                        }
                                    }

                                    // The flag is set before the task starts and is never cleared,
                                    // because the sending loop does not end. Only the first queued
                                    // message starts a sender; later messages are picked up by the
                                    // running loop.
                                    if (!msgBagCahceTask) //开启任务，每5秒发送一次
                                    {
                                        msgBagCahceTask = true;
                                        Task.Factory.StartNew(() => { MsgBagCahceTasks(); });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 放入任务中自动发送
        /// </summary>
        private async static void MsgBagCahceTasks()
        {
            // Task.Factory.StartNew is given this async void method, so the started task ends at
            // the first await, and the loop goes on in thread-pool continuations.
            await SendCacheOrdersAsync();
        }

        /// <summary>
        /// 每5秒发送一次缓存区指令
        /// </summary>
        private async static Task SendCacheOrdersAsync()
        {
            // The loop has no exit. Each pass waits 5 seconds, then drains whatever has been
            // queued since the last snapshot.
            while (true)
            {
                await Task.Delay(5000);
                // Count is read without the lock as a cheap early check; the snapshot taken under
                // the lock decides what is actually sent.
                if (dicCallBellOrder != null && dicCallBellOrder.Count > 0)
                {
                    try
                    {
                        // The queue is copied and its keys removed under the lock; the sends and
                        // the 5-second spacing run after the lock is released, so the timer thread
                        // is not held by a pass and a key taken out is sent only once.
                        List<KeyValuePair<string, List<string>>> pending;
                        List<string> deleteKey = new List<string>();
                        lock (dicCallBellOrder)
                        {
                            pending = dicCallBellOrder.ToList();
                            foreach (var entry in pending)
                            {
                                deleteKey.Add(entry.Key);
                            }

                            //删除被发送过的id
                            if (deleteKey != null && deleteKey.Count > 0)
                            {
                                foreach (var key in deleteKey)
                                {
                                    dicCallBellOrder.Remove(key);
                                }
                            }

                        }

                        // Example: device A holds 3 messages and device B holds 1. A's list goes
                        // to a task that sends at t, t+5 and t+10. After the 5-second wait, B's
                        // message is sent inline at t+5. The next pass starts after two more
                        // 5-second waits.
                        foreach (var item in pending)
                        {
                            // A null or empty list can be left by the null-handling in the
                            // queueing code; it is skipped without a wait.
                            if (item.Value == null || item.Value.Count == 0)
                                continue;

                            // A single message is sent inline. Several are handed to a
                            // separate task, which paces them 5 seconds apart.
                            try
                            {
                                if (item.Value.Count == 1) //判断是否只有一个发送指令
                                {
                                    DataServerHelper.IServer.SendSound(item.Key, item.Value[0]);
                                }
                                else //多个指令异步方法发送
                                {
                                    // The lambda takes the list object itself; the key was removed
                                    // above, so later messages for that device go into a new list.
                                    Task.Factory.StartNew(() =>
                                    {
                                        ShowBottomMessageAsync(item.Key, item.Value);
                                    });
                                }
                            }
                            catch { }

                            // Spaces devices 5 seconds apart without holding the lock.
                            await Task.Delay(5000);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// This async void wrapper lets the sending loop start a paced send without awaiting it.
        /// Exceptions are caught inside the awaited method.
        /// </summary>
        private async static void ShowBottomMessageAsync(string device_id, List<string> msgs)
        {
            await FoceSendMultipleMessageAsync(device_id, msgs);
        }

        /// <summary>
        /// 异步方法发送指令
        /// </summary>
        /// <param name="device_id"></param>
        /// <param name="msgs"></param>
        private async static Task FoceSendMultipleMessageAsync(string device_id, List<string> msgs)
        {
            // The try encloses the whole loop, so an exception on one message stops the rest of
            // that list. The entry was already removed from the queue, so those messages are not
            // queued again.
            try
            {
                foreach (var item in msgs)
                {
                    // BeginSendSound is called with no callback or state, so each send's
                    // completion is not observed here. The delay paces the starts 5 seconds apart
                    // and also runs after the last message.
                    DataServerHelper.IServer.BeginSendSound(device_id, item, null, null);
                    await Task.Delay(5000);
                }
            }
            catch { }
        }


        /// <summary>
        /// 根据员工判断该员工当前是否存在该岗位的权限，如不存在则不出报警(如果班次管理没有使用则情况下或该岗位权限不限制情况下，操作人默认有该权限)
        /// </summary>
        /// <param name="empPk"></param>
        /// <returns></returns>
        private static bool CheckingCurrentEmployeePostRights(int empPk)
        {
            // The result stays false unless one of the branches below finds rights for the
            // employee.
            bool existed = false;

            // On the FF version every employee has rights, and no setting or table is read.
            if (StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.FF)
            {
                return true;
            }

            #region 方正检测人员是否拥有该延时管家的权限
            base_attendance_shift_user attendanceShiftUser = null;
            base_server_work_user serverWorkUser = null;
            // This starting value is overwritten by the setting read below; only the value read
            // from the setting is compared.
            string v_row_clock_type = StringFlagLegend.IS_FALSE;

            // IS_TRUE selects the shift check and IS_FALSE selects the post check. Any other
            // value, including null, matches neither branch and returns false, so no employee gets
            // a warning.
            v_row_clock_type = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
            //数据库中查看是否用班次
            if (v_row_clock_type == StringFlagLegend.IS_TRUE)
            {
                var existShift = AttendanceShiftManager.Instance.GetAllCouponsModelList();
                //如果没有使用班次则有权限
                if (existShift == null || existShift.Count == 0)
                {
                    // With no shifts defined at all, every employee has rights.
                    existed = true;
                }
                else
                {
                    //根据员工pk获取对应班次
                    attendanceShiftUser = AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(empPk);
                    //有班次则有权限，否则无权限
                    if (attendanceShiftUser != null)
                    {
                        existed = true;
                    }
                }
            }
            else if (v_row_clock_type == StringFlagLegend.IS_FALSE)
            {
                var existWork = GarviTro.BLL.ServerRulesManagment.RulesManager.Instance.GetReservationInfoModelList();
                //如果没有使用岗位则有权限
                if (existWork == null || existWork.Count == 0)
                {
                    // With no posts defined at all, every employee has rights. Otherwise only an
                    // employee with a post record passes.
                    existed = true;
                }
                else
                {
                    //根据员工pk获取岗位
                    serverWorkUser = GarviTro.BLL.ServerRulesManagment.RulesManager.Instance.GetUserReservationInfoToStaffModel(empPk);
                    //有该岗位则有权限，否则无权限
                    if (serverWorkUser != null)
                    {
                        existed = true;
                    }
                }
            }
            #endregion
            // The value is true only when the active table is empty or holds a record for this
            // employee.
            return existed;

        }

        public ClockAutomaticCallBellManager( )
        {
        }
    }
}
