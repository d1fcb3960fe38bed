/*
 * Loads and periodically refreshes the clock-room front desk: room counts per area, on-duty staff
 * from the scheduling manager, and per-department staff cards. Each card's state, clock counts,
 * service text and room/hand number are rebuilt from shift, prestore-item and order data.
 * RefreshTimeAsync runs LoadRoomAndStaffAsync and then RefreshCountsAsync; the load step fills
 * m_clockRoomList and m_trueWorkStaffList before LoadAttendanceStaffInfo reads them on a
 * thread-pool task. That method also adds entries to m_speakInfoList for dispatched staff and
 * removes them for staff in other handled states, then hides configured states and renumbers each
 * department's list. RefreshStatusLoopAsync separately calls SetDeskDatas roughly every ten
 * seconds unless m_pauseRefresh is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.ViewModel;
using static rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h;

namespace VeltaVia.Views.FrontDeskViews
{
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        /// <summary>
        /// 当前员工筛选类型（0 全部，2 锁定，5/6/7 按状态）
        /// </summary>
        private int type = 0;

        /// <summary>
        /// 为 true 时定时刷新暂停
        /// </summary>
        private bool m_pauseRefresh = false;

        #region 加载时间

        #region 房间及员工
        /// <summary>
        /// 加载房间信息
        /// </summary>
        private async Task LoadRoomAndStaffAsync()
        {
            try
            {
                // Room counts are rebuilt first, then the scheduling manager reloads work info, so
                // the on-duty list read on the next line reflects the latest schedule.
                LoadRoomInfo();
                SchedulingWorkManager.LoadWorkInfo();
                m_trueWorkStaffList = SchedulingWorkManager.m_trueWorkList;
                // A type of 0 keeps every on-duty staff member; any other value keeps only staff
                // that pass IsMatchingStatus.
                if (type != 0)
                {
                    // ToList builds a new list, so filtering here leaves
                    // SchedulingWorkManager.m_trueWorkList itself unchanged.
                    m_trueWorkStaffList = m_trueWorkStaffList.Where(IsMatchingStatus).ToList();
                }
                var attendanceShiftList = GarviTro.BLL.BaseDataManagement.AttendanceShiftManager.Instance.GetAllAttendanceModelList();

                #region 加载员工信息
                // When there are no department lists yet, no staff card is updated, but rooms and
                // the on-duty list are still refreshed.
                if (ClockRoomAttendanceList != null && ClockRoomAttendanceList.Count > 0)
                {
                    // The card rebuild runs on a thread-pool thread. The UI updates it makes
                    // further down go through Dispatcher.Invoke in RefreshCountsAsync.
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            #region 加载员工信息
                            // Any exception here is swallowed, so a failed rebuild leaves the
                            // cards as they were after the last successful pass.
                            LoadAttendanceStaffInfo(attendanceShiftList);
                            #endregion
                        }
                        catch
                        {
                            //忽略异常
                        }
                    });
                }
                #endregion
            }
            catch
            {
                //忽略异常
            }
        }

        /// <summary>
        /// async void lets this be started without awaiting; an exception thrown from LoadRoomAndStaffAsync
        /// is not caught here.
        /// </summary>
        private async void StartLoadData()
        {
            await LoadRoomAndStaffAsync();
        }
        #endregion

        #region 时间
        /// <summary>
        /// 刷新数量
        /// </summary>
        private async Task RefreshCountsAsync()
        {
            // Each Invoke runs synchronously on the button's UI thread, so the five counts are
            // written in this order before the 50 ms delay.
            btnAllRoomCount.Dispatcher.Invoke(new Func<object>(UpdateAllRoomCount));
            btnFreeCount.Dispatcher.Invoke(new Func<object>(UpdateFreeCount));
            btnBebusyCount.Dispatcher.Invoke(new Func<object>(UpdateBebusyCount));
            btnDispatchCount.Dispatcher.Invoke(new Func<object>(UpdateDispatchCount));
            btnGooffworkCount.Dispatcher.Invoke(new Func<object>(UpdateGooffworkCount));
            await Task.Delay(50);
        }

        private async void StartRefreshTime()
        {
            // Like StartLoadData, this starts the refresh without awaiting it.
            await RefreshTimeAsync();
        }

        private async Task WaitOneSecondAsync()
        {
            await Task.Delay(1000);
        }

        #endregion
        #endregion
        /// <summary>
        /// Each pass waits 5 s, refreshes with the current filter type, then waits another 5 s. The
        /// first refresh happens about 5 s after start, and later ones follow about 10 s apart plus
        /// the time SetDeskDatas takes. The loop never exits.
        /// </summary>
        private async Task RefreshStatusLoopAsync()
        {
            while (true)
            {
                await Task.Delay(5000);
                // While paused, the loop keeps running and only skips the SetDeskDatas call, so
                // refreshing resumes on the next pass once the flag is cleared.
                if (m_pauseRefresh == false)
                {
                    //刷新状态
                    SetDeskDatas(type, false);
                }
                await Task.Delay(5000);
            }
        }

        private async void StartRefreshLoop()
        {
            await RefreshStatusLoopAsync();
        }

        /// <summary>
        /// 开启等候员工刷新：重新读取房间和员工班牌状态，再刷新数量
        /// </summary>
        private async Task RefreshTimeAsync()
        {
            // Counts are refreshed again after the load, in addition to the refresh made at the
            // end of LoadAttendanceStaffInfo.
            await LoadRoomAndStaffAsync();
            await RefreshCountsAsync();
        }

        /// <summary>
        /// 包厢按区域统计的数量（m_number 为该区域的包厢数）
        /// </summary>
        private List<(int m_areaPk, int m_number)> m_clockRoomList = new List<(int m_areaPk, int m_number)>();

        /// <summary>
        /// 加载房间信息
        /// </summary>
        private void LoadRoomInfo()
        {
            // A null result keeps the previous per-area counts instead of clearing them.
            List<base_room_Info> roomList = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();
            if (roomList == null)
            {
                return;
            }
            // Rooms without an area key are grouped under 0. For example, rooms with area keys 3,
            // 3 and null give [(3, 2), (0, 1)].
            m_clockRoomList = roomList.GroupBy(r => r.i_czqy_pk.GetValueOrDefault()).Select(g => (g.Key, g.Count())).ToList();
        }

        /// <summary>
        /// 按排钟状态刷新各部门班牌：班次名称、状态、服务项目、房间手牌、钟数，
        /// 派钟的员工加入语音播报，按设置隐藏不显示的状态，最后重新编号
        /// </summary>
        /// <param name="attendanceShiftList">员工的考勤班次</param>
        private void LoadAttendanceStaffInfo(List<base_attendance_shift_user> attendanceShiftList)
        {
            // Prestore items and open orders are fetched once per pass and searched in memory for
            // every staff member below.
            List<bill_prestore_item> prestoreItemList = BillsManager.Instance.GetPrestoreItemList();
            List<bill_order_data> orderList = BillsManager.Instance.GetBillOrderDataModelListByStatue();
            // Locking the department list serializes this rebuild with any other code that locks
            // the same list object.
            lock (ClockRoomAttendanceList)
            {
                foreach (ClockRoomAttendance clockRoomAttendance in ClockRoomAttendanceList)
                {
                    foreach (AttendanceStaffInfo staff in clockRoomAttendance.AttendanceStaffInfoList)
                    {
                        // The shift name is only overwritten when a shift is found, so a staff
                        // member without a shift keeps the previous name.
                        base_attendance_shift_user shiftUser = attendanceShiftList.FirstOrDefault(x => x.i_staff_pk == staff.StaffModel.pk);
                        if (shiftUser != null)
                        {
                            staff.AttendanceName = shiftUser.v_attendance_name;
                        }
                        WordStaffInfo worker = m_trueWorkStaffList.FirstOrDefault(x => x.empData.pk == staff.StaffModel.pk);
                        if (worker == null)
                        {
                            // Staff who are not on duty get state 2 or 3 depending on
                            // StaffModel.i_status. Their Number is the on-duty count plus one,
                            // e.g. 11 with 10 on duty, which sorts them after any worker whose
                            // turn number is at most that count.
                            staff.i_State = staff.StaffModel.i_status == 0 ? 2 : 3;
                            staff.State = staff.StaffModel.i_status == 0 ? fLIYIYyCOPf(17372) : fLIYIYyCOPf(63948);
                            staff.StateColor = fLIYIYyCOPf(17380);
                            staff.Number = m_trueWorkStaffList.Count + 1;
                            staff.ServerName = null;
                            staff.RoomNameAndHandNo = null;
                            RemoveSpeakInfo(staff.StaffModel.pk);
                        }
                        else
                        {
                            // .Value on a nullable number throws when it is null; the surrounding
                            // catch then abandons the whole pass.
                            staff.Number = worker.ItemData.i_now_number.Value;
                            staff.ServerName = null;
                            staff.RoomNameAndHandNo = null;
                            // The worker's service item is found by matching the item key, so
                            // ServerName and Time are set only when such an item exists.
                            bill_prestore_item prestoreItem = prestoreItemList.FirstOrDefault(x => x.v_dishes_key == worker.empData.v_prestore_item_key);
                            if (prestoreItem != null)
                            {
                                staff.ServerName = fLIYIYyCOPf(112382) + prestoreItem.v_item_name + fLIYIYyCOPf(112394);
                                // An operation status of 1 shows the order placement time; any
                                // other status shows the item's creation time.
                                if (prestoreItem.i_op_status == 1)
                                {
                                    staff.Time = prestoreItem.t_place_order_time.Value;
                                }
                                else
                                {
                                    staff.Time = prestoreItem.t_create_time.Value;
                                }
                            }
                            // Negative counters are clamped to 0 on the shared work item itself,
                            // so for example -2 is stored and shown as 0.
                            if (worker.ItemData.i_oclock_number.Value < 0)
                            {
                                worker.ItemData.i_oclock_number = 0;
                            }
                            if (worker.ItemData.i_clock_number.Value < 0)
                            {
                                worker.ItemData.i_clock_number = 0;
                            }
                            if (worker.ItemData.i_select_clock_number.Value < 0)
                            {
                                worker.ItemData.i_select_clock_number = 0;
                            }
                            if (worker.ItemData.i_call_clock_number.Value < 0)
                            {
                                worker.ItemData.i_call_clock_number = 0;
                            }
                            if (worker.ItemData.i_overtime_number.Value < 0)
                            {
                                worker.ItemData.i_overtime_number = 0;
                            }
                            if (worker.ItemData.i_jia_clock_number.Value < 0)
                            {
                                worker.ItemData.i_jia_clock_number = 0;
                            }
                            // m_nameOrNoShow of 0 shows the staff number, and any other value
                            // shows the name. The turn number is formatted after it.
                            string staffName = m_nameOrNoShow == 0 ? worker.empData.v_no : worker.empData.v_name;
                            staff.StaffNo = staffName + string.Format(fLIYIYyCOPf(17292), worker.ItemData.i_turn_number) + fLIYIYyCOPf(17308);
                            staff.OClock = fLIYIYyCOPf(131700) + worker.ItemData.i_oclock_number.Value;
                            staff.WheelClock = fLIYIYyCOPf(131706) + worker.ItemData.i_clock_number.Value;
                            staff.SelectClock = fLIYIYyCOPf(138876) + worker.ItemData.i_select_clock_number.Value;
                            staff.CallClock = fLIYIYyCOPf(138882) + worker.ItemData.i_call_clock_number.Value;
                            staff.JiaBan = fLIYIYyCOPf(138888) + worker.ItemData.i_overtime_number.Value;
                            staff.JiaClock = fLIYIYyCOPf(138894) + worker.ItemData.i_jia_clock_number.Value;
                            if (worker.Status == 5)
                            {
                                staff.i_State = 5;
                                staff.State = fLIYIYyCOPf(17314);
                                staff.ServerName = null;
                                staff.RoomNameAndHandNo = null;
                                staff.StateColor = fLIYIYyCOPf(17322);
                                RemoveSpeakInfo(staff.StaffModel.pk);
                            }
                            else if (worker.Status == 2)
                            {
                                staff.i_State = 2;
                                staff.State = fLIYIYyCOPf(17372);
                                staff.StateColor = fLIYIYyCOPf(17380);
                                RemoveSpeakInfo(staff.StaffModel.pk);
                            }
                            else if (worker.Status == 3)
                            {
                                staff.i_State = 3;
                                staff.State = fLIYIYyCOPf(63948);
                                staff.ServerName = null;
                                staff.StateColor = fLIYIYyCOPf(17380);
                                RemoveSpeakInfo(staff.StaffModel.pk);
                            }
                            else if (worker.Status == 6)
                            {
                                string clockText = prestoreItem != null ? CreateBillItemInfo(prestoreItem) : "";
                                staff.i_State = 6;
                                staff.State = fLIYIYyCOPf(60580);
                                staff.StateColor = fLIYIYyCOPf(63930);
                                // For a null nullable int, ToString returns an empty string, so a
                                // worker with no service time shows only the item text and the
                                // on-clock label without a countdown.
                                if (string.IsNullOrEmpty(worker.empData.i_service_time.ToString()))
                                {
                                    staff.State = clockText + fLIYIYyCOPf(60580);
                                }
                                else
                                {
                                    string remainingTime = remainingServeiceTime(worker.empData.t_alone_time.Value, worker.empData.i_service_time.Value);
                                    // Remaining time is derived from t_alone_time and
                                    // i_service_time. When it equals the fixed sentinel text, a
                                    // different suffix replaces the countdown.
                                    if (remainingTime != fLIYIYyCOPf(17398))
                                    {
                                        staff.State = clockText + fLIYIYyCOPf(131670) + remainingTime + fLIYIYyCOPf(50868);
                                    }
                                    else
                                    {
                                        staff.State = clockText + fLIYIYyCOPf(496780);
                                    }
                                }
                                SetRoomNameAndHandNo(staff, prestoreItem, orderList);
                                RemoveSpeakInfo(staff.StaffModel.pk);
                            }
                            else if (worker.Status == 7)
                            {
                                string clockText = prestoreItem != null ? CreateBillItemInfo(prestoreItem) : "";
                                staff.i_State = 7;
                                staff.State = clockText + fLIYIYyCOPf(133162);
                                staff.StateColor = fLIYIYyCOPf(63912);
                                SetRoomNameAndHandNo(staff, prestoreItem, orderList);
                                // A dispatched worker is queued and announced only once. Later
                                // passes find the existing entry and skip both the add and
                                // SpeakEmpStaff, until another state removes the entry.
                                if (m_speakInfoList.FirstOrDefault(x => x.StaffPk == staff.StaffModel.pk) == null)
                                {
                                    m_speakInfoList.Add(new EmpStaffSpeakInfo
                                    {
                                        StaffPk = worker.empData.pk,
                                        StaffNo = worker.empData.v_no,
                                        PlayState = 0,
                                        PlayTime = DateTime.Now,
                                        OrderTime = (prestoreItem != null && prestoreItem.t_place_order_time != null) ? prestoreItem.t_place_order_time.Value : DateTime.Now
                                    });
                                    // Without a service item, the entry is queued but not spoken.
                                    // The continue also moves to the next staff member, so
                                    // RefreshBottomGrid is not called for this one.
                                    if (prestoreItem == null)
                                    {
                                        continue;
                                    }
                                    SpeakEmpStaff(worker.empData.pk);
                                }
                            }
                            else if (worker.Status == 4)
                            {
                                staff.i_State = 4;
                                staff.State = fLIYIYyCOPf(63956);
                                staff.StateColor = fLIYIYyCOPf(17380);
                                RemoveSpeakInfo(staff.StaffModel.pk);
                            }
                        }
                        // Called for every staff member reaching this point, including those not
                        // on duty, in which case worker is null.
                        RefreshBottomGrid(worker, staff);
                    }
                    // 不显示的状态：空闲 2、派工 7、上钟 6、下班 3、请假 4、休息 5
                    List<AttendanceStaffInfo> list = clockRoomAttendance.AttendanceStaffInfoList.OrderBy(x => x.Number).ToList();
                    // Each filter below runs when its show setting equals the same fixed looked-up
                    // text. Filters combine, so several states can be hidden at once.
                    if (m_showStaffIdle == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 2).ToList();
                    }
                    if (m_showStaffDispatched == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 7).ToList();
                    }
                    if (m_showStaffOnClock == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 6).ToList();
                    }
                    if (m_showStaffOffWork == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 3).ToList();
                    }
                    if (m_showStaffOnLeave == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 4).ToList();
                    }
                    if (m_showStaffResting == fLIYIYyCOPf(3482))
                    {
                        list = list.Where(x => x.i_State != 5).ToList();
                    }
                    // Assigning a new collection raises PropertyChanged for the list, so bound
                    // views switch to the filtered, sorted list instead of tracking in-place
                    // changes.
                    clockRoomAttendance.AttendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>(list);
                    // No is reassigned 1..n after filtering, so visible cards are numbered without
                    // gaps even when hidden staff sit between them by Number.
                    int num = 1;
                    foreach (AttendanceStaffInfo attendanceStaffInfo in clockRoomAttendance.AttendanceStaffInfoList)
                    {
                        attendanceStaffInfo.No = num;
                        num++;
                    }
                }
            }
            RefreshCountsAsync();
        }

        /// <summary>
        /// 不在播报状态的员工从语音播报列表中移除
        /// </summary>
        private void RemoveSpeakInfo(int staffPk)
        {
            // Only the first entry for a staff key is removed. This is enough here because the
            // dispatched branch adds at most one entry per staff key.
            EmpStaffSpeakInfo speakInfo = m_speakInfoList.FirstOrDefault(x => x.StaffPk == staffPk);
            if (speakInfo != null)
            {
                m_speakInfoList.Remove(speakInfo);
            }
        }

        /// <summary>
        /// 按设置显示服务所在的房间和手牌（取账单上的房间名和手牌号）
        /// </summary>
        private void SetRoomNameAndHandNo(AttendanceStaffInfo staff, bill_prestore_item prestoreItem, List<bill_order_data> orderList)
        {
            // Room and hand text is produced only for display style 1 and when there is a service
            // item. Otherwise RoomNameAndHandNo keeps the null set earlier in the pass.
            if (roomNameAndNoShowStyle != 1 || prestoreItem == null)
            {
                return;
            }
            // The matching order's room and hand number are copied onto the prestore item object
            // itself, so later readers of that item in this pass see the order's values.
            bill_order_data orderData = orderList?.FirstOrDefault(x => x.v_no == prestoreItem.v_bills_no);
            if (orderData != null)
            {
                prestoreItem.v_room_name = orderData.v_room_name;
                prestoreItem.v_sp_no = orderData.v_hand_no;
            }
            // Both values give room, separator and hand number. Only the room gives the room name,
            // and only the hand number gives a prefix plus the number. When both are empty,
            // nothing is set.
            if (!string.IsNullOrEmpty(prestoreItem.v_room_name) && !string.IsNullOrEmpty(prestoreItem.v_sp_no))
            {
                staff.RoomNameAndHandNo = prestoreItem.v_room_name + fLIYIYyCOPf(496802) + prestoreItem.v_sp_no;
            }
            else if (!string.IsNullOrEmpty(prestoreItem.v_room_name) && string.IsNullOrEmpty(prestoreItem.v_sp_no))
            {
                staff.RoomNameAndHandNo = prestoreItem.v_room_name;
            }
            else if (string.IsNullOrEmpty(prestoreItem.v_room_name) && !string.IsNullOrEmpty(prestoreItem.v_sp_no))
            {
                staff.RoomNameAndHandNo = fLIYIYyCOPf(157272) + prestoreItem.v_sp_no;
            }
        }
    }

    /// <summary>
    /// Per-department view model: the department, its displayed staff cards and the card corner
    /// radius. Each setter raises a property change so bindings update.
    /// </summary>
    public class ClockRoomAttendance : ViewModelBase
    {
        private GarviTro.base_department_info m_departmentModel;
        /// <summary>
        /// 部门
        /// </summary>
        public GarviTro.base_department_info DepartmentModel
        {
            get { return m_departmentModel; }
            set { m_departmentModel = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21778)); }
        }

        private ObservableCollection<AttendanceStaffInfo> m_attendanceStaffInfoList;
        /// <summary>
        /// 部门员工列表
        /// </summary>
        public ObservableCollection<AttendanceStaffInfo> AttendanceStaffInfoList
        {
            get { return m_attendanceStaffInfoList; }
            set { m_attendanceStaffInfoList = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21812)); }
        }

        private int m_cornerRadius;
        /// <summary>
        /// 背景圆角
        /// </summary>
        public int CornerRadius
        {
            get { return m_cornerRadius; }
            set { m_cornerRadius = value; OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(16822)); }
        }

        public ClockRoomAttendance()
        {
            // Starts with an empty staff list and a corner radius of 5, so bindings have a
            // non-null collection before the first load replaces it.
            m_attendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>();
            m_cornerRadius = 5;
        }
    }
}
