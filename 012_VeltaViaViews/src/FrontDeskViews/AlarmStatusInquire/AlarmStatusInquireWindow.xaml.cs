/*
 * Front-desk window that lists bell devices, shows how many of them answer a connection check, and
 * lets staff ring a selected device about technician service or send notices to all devices. On
 * load it builds one display item per device from the bell device list and a room lookup, runs one
 * background check, and starts a 30-second timer that repeats the check on a new thread each tick,
 * pushing the online and offline counts back through the UI dispatcher. Loading also reads the
 * clock settings to pick the bell mode, which decides what the call, rest and emergency handlers
 * do. Calling a technician checks the room, its pre-authorised items, the matching employees and
 * their shift state before sending voice messages.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.FrontDeskViews.AlarmStatusInquire
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using FenteTia.Template;
    using ElmeVia.Modules.DeviceManager;
    using ElmeVia.Modules.ParameterSetting;
    using VeltaVia.ViewModel;
    using VeltaVia.Modules.StaticVariables;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.ServerRulesManagment;
    using GarviTro;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using GarviTro.BLL.EmployeeManagement;
    using GarviTro.BLL.BillsManagement;
    using QuaviNex.Log;
    using QuaviNex.Core;
    using static QuaviNex.Core.DataServerHelper;
    using System.Windows.Input;

    /// <summary>
    /// AlarmStatusInquireWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmStatusInquireWindow : WindowBase
    {
        /// <summary>
        /// Version for which CheckSignInMode skips every shift and work-role lookup and reports the
        /// technician as available.
        /// </summary>
        private const GarviTro.VersionManager.SoftVersionType NoSignInCheckVersion =
            (GarviTro.VersionManager.SoftVersionType)13;

        /// <summary>
        /// Starts at -1, which is not a named mode, so the window can tell that Window_Loaded never
        /// chose Rest or NoRest. The call and emergency handlers return early while it is still -1.
        /// TimeDisplay and EmergencyCallMethod pick their branch from this value.
        /// </summary>
        private BellDeviceType _BellDeviceType = (BellDeviceType)(-1);
        /// <summary>
        /// 构造
        /// </summary>
        public AlarmStatusInquireWindow()
        {
            // Assigned before InitializeComponent so that XAML bindings already see a list when
            // the window is built.
            ItemSouce = new List<AlarmStatusInquireModel>();
            InitializeComponent();
            // The window is its own binding source, so XAML binds straight to ItemSouce and
            // SelectRoomData.
            this.DataContext = this;
        }

        /// <summary>
        /// 警钟显示数据
        /// </summary>
        public List<AlarmStatusInquireModel> ItemSouce
        {
            get
            {
                // The list is a plain List, so adding items raises no notification. Only replacing
                // the whole list through this setter does, which is why InitIPTelephonyModel calls
                // Items.Refresh after filling it.
                return _ItemSouce;
            }
            set
            {
                _ItemSouce = value;
                OnPropertyChanged("ItemSouce");
            }
        }
        private List<AlarmStatusInquireModel> _ItemSouce = new List<AlarmStatusInquireModel>();

        #region 点击事件

        public AlarmStatusInquireModel SelectRoomData
        {
            get
            {
                // Set by the selected mouse handler from the ListBox selection. BtnCallBell_Click
                // reads it as the target device and room.
                return _SelectRoomData;
            }
            set
            {
                this._SelectRoomData = value;
                OnPropertyChanged("SelectRoomData");
            }
        }
        private AlarmStatusInquireModel _SelectRoomData = null;

        /// <summary>
        /// 定时查询闹钟状态
        /// </summary>
        private void GetTaskTzxClock()
        {
            // A DispatcherTimer raises Tick on the UI thread. Each tick hands the slow device
            // checks to a new thread so the window stays responsive.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(30);
            timer.Tick += delegate (object sender, EventArgs e)
            {
                Thread td = new Thread(() =>
                {
                    try
                    {
                        // Any exception from a check is caught and logged inside that thread, so
                        // one failed round does not stop later ticks.
                        CheckClockStatus();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(AlarmStatusInquireWindow), "GetTaskTzxClock:" + ex.Message);
                    }
                });
                td.Start();
            };
            // Stopping the timer on Closed keeps it from starting more check threads after the
            // window is gone.
            this.Closed += delegate { timer.Stop(); };
            timer.Start();
        }

        /// <summary>
        /// 查询闹钟状态
        /// </summary>
        private void CheckClockStatus()
        {
            // i counts reachable devices and j counts unreachable ones. Both are written to the
            // screen only after every device has been tried.
            int i = 0;
            int j = 0;
            if (this.ItemSouce == null || this.ItemSouce.Count <= 0)
            {
                return;
            }
            foreach (var item in this.ItemSouce)
            {
                // Connects to each device by its IP address. A success gets the online color
                // string and a failure the offline one, and the item raises a property change for
                // the row binding.
                bool isOnLine = IServer.ConnectionBellDevice(item.alarmModel.v_ip_address);
                if (isOnLine)
                {
                    item.alarmStatusColor = "#ff93f365";
                    i = i + 1;
                }
                else
                {
                    item.alarmStatusColor = "#ffff2222";
                    j = j + 1;
                }
            }
            // This runs on a worker thread, so the text blocks must be updated through their
            // Dispatcher. The cast to Func<string> picks the Invoke overload that accepts a
            // lambda.
            this.onlineNum.Dispatcher.Invoke((Func<string>)(() => onlineNum.Text = i.ToString()));
            this.offlineNum.Dispatcher.Invoke((Func<string>)(() => offlineNum.Text = j.ToString()));
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is filled first so that the background check started inside
            // InitIPTelephonyModel and the timer have devices to test.
            InitIPTelephonyModel();
            GetTaskTzxClock();
            string isStartClockTreasure = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(
              ClockTelegraphSetting.i_start_clock_treasure_function);
            // Bell mode is chosen only when the clock function setting is "1". Otherwise
            // _BellDeviceType keeps its -1 value.
            if (null != isStartClockTreasure && isStartClockTreasure == "1")
            {
                string supp_rest_alert = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_is_supp_rest_alert);
                // A value of "1" selects Rest mode and shows the rest button. Any other value,
                // including null, selects NoRest and hides it.
                if (supp_rest_alert == "1")
                {
                    _BellDeviceType = BellDeviceType.Rest;
                    btnRestBell.Visibility = Visibility.Visible;
                }
                else
                {
                    _BellDeviceType = BellDeviceType.NoRest;
                    btnRestBell.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 初始化警钟列表显示
        /// </summary>
        private void InitIPTelephonyModel()
        {
            AlarmStatusInquireModel _bzqModel;
            //获取所有警钟信息
            List<base_bzq_info> bellDevice = ClockTelegraphManager.Instance.GetClockTreasureModelList();
            if (null != bellDevice
                && bellDevice.Count > 0)
            {
                //获取房间信息
                foreach (var item in bellDevice)
                {
                    // A device with no room key, or whose room lookup returns null, keeps a null
                    // roomId.
                    base_room_Info roomModel = item.i_room_pk.HasValue ? RoomInfoManager.Instance.GetRoomInfoModel(item.i_room_pk.Value) : null;
                    _bzqModel = new AlarmStatusInquireModel();
                    _bzqModel.ID = string.Format("ID：{0}", item.v_id);
                    _bzqModel .alarmModel = item ;
                    // Every device starts with the online color until the first background check
                    // sets its real state.
                    _bzqModel.alarmStatusColor = "#ff93f365";
                    if(null!= roomModel)
                    {
                        _bzqModel.roomId = roomModel.v_no;
                    }
                    // Both the ID and IpAddress display strings carry a fixed label prefix, so
                    // they are for display only. The raw values remain in alarmModel.
                    _bzqModel.IpAddress = "出门方向:" + item.v_ip_address;
                    ItemSouce.Add(_bzqModel);
                }
                // Needed because adding to a List does not notify the ListBox.
                listBoxAlarmStatus.Items.Refresh();
            }

            //检查警钟状态 
            //在线程中检查警钟状态
            Thread td = new Thread(new ThreadStart(CheckStatus));
            // The first status check runs on its own thread right after the list is built, so
            // counts appear without waiting 30 seconds for the timer.
            td.Start();
        }

        /// <summary>
        /// 检查警钟状态
        /// </summary>
        private void CheckStatus()
        {
            try
            {
                // Same test as CheckClockStatus, but the on-screen count is updated after every
                // device. Counts grow as devices answer, for example 1, 2, 3 online.
                int onLine = 0;
                int offLine = 0;
                //遍历设置，修改状态
                if (this.ItemSouce != null && this.ItemSouce.Count > 0)
                {
                    foreach (var item in this.ItemSouce)
                    {
                        bool isOnLine = IServer.ConnectionBellDevice(item.alarmModel.v_ip_address);
                        if (isOnLine)
                        {
                            item.alarmStatusColor = "#ff93f365";
                            onLine = onLine + 1;
                            // The lambda captures the counter variable itself, so the text shows
                            // whatever value it holds when the UI thread runs the lambda.
                            this.onlineNum.Dispatcher.Invoke((Func<string>)(() => onlineNum.Text = onLine.ToString()));
                        }
                        else
                        {
                            item.alarmStatusColor = "#ffff2222";
                            offLine = offLine + 1;
                            this.offlineNum.Dispatcher.Invoke((Func<string>)(() => offlineNum.Text = offLine.ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole pass, so devices after the failing one keep their
                // previous color until the next timer tick.
                LogHelper.WriteInfoLog (typeof(AlarmStatusInquireWindow ) , "GetTaskTzxClock:"+ex.Message  );
            }
        }

        /// <summary>
        /// 呼叫技师
        /// </summary>
        private void BtnCallBell_Click(object sender, RoutedEventArgs e)
        {
            // EmpTechnicianApp.CallBell runs on every click, before the mode and selection checks.
            EmpTechnicianApp.CallBell();
            if ((int)_BellDeviceType == -1)
            {
                return;
            }
            string callBellRooms = "";
            string noCallBellRooms = "";
            if (this.SelectRoomData == null || SelectRoomData.alarmModel == null)
            {
                MessageBoxHelper.ShowDialogBox("请先选择闹钟位置！", "TzxVip提醒");
                return;
            }

            // Only NoRest mode tests reachability before calling. If the device is offline, or the
            // test throws, the handler stops; in Rest mode this step is skipped.
            if (this._BellDeviceType == BellDeviceType.NoRest)
            {
                try
                {
                    bool isOnLine = IServer.ConnectionBellDevice(SelectRoomData.alarmModel.v_ip_address);
                    if (!isOnLine)
                    {
                        MessageBoxHelper.ShowDialogBox("闹钟设备不在线，请检查闹钟设备是否通电且连接正常！", "TzxVip提醒");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(AlarmStatusInquireWindow), "GetTaskTzxClock:" + ex.Message);
                    return;
                }
            }
           
            // The room comes from the selected device's room key, and the employee list is read
            // once and reused for every item below.
            base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(SelectRoomData.alarmModel.i_room_pk.Value);
            var staff_defalut = EmployeeManager.Instance.GetEmployeeInfoModelList();
            int second = 0;
            // The countdown threshold is in the same units as leftSecond below. If the setting is
            // empty or not a number, second stays 0, so only technicians whose time has already
            // run out are called.
            string defaultServiceCountdown = ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(
                ClockTelegraphSetting.v_default_service_countdown);
            if (!string.IsNullOrEmpty(defaultServiceCountdown))
            {
                int.TryParse(defaultServiceCountdown, out second);
            }
            if (null == roomInfo)
            {
                return;
            }

            // Only room status 1 may continue. Any other status gets a message that the room is
            // not occupied.
            if (roomInfo.i_status != 1)
            {
                MessageBoxHelper.ShowDialogBox("房间非占用状态,不能第三方服务！", "TzxVip提醒");
                return;
            }
            else
            {
                if (null == staff_defalut || staff_defalut.Count <= 0)
                {
                    return;
                }

                List<bill_prestore_item> prestores = null;
                // Items linked to the room's order number are tried first. If there is no order
                // number, or that lookup finds nothing, the room's hand-entered items are used.
                if (!string.IsNullOrEmpty(roomInfo.v_dd_no))
                {
                    prestores = BillsManager.Instance.GetPrestoreItemsDDModel(roomInfo.v_dd_no, false);
                    if (prestores == null || prestores.Count == 0)
                    {
                        prestores = BillsManager.Instance.GetoomHandPrestoreItemModelList(roomInfo.pk, false);
                    }
                }
                else
                {
                    prestores = BillsManager.Instance.GetoomHandPrestoreItemModelList(roomInfo.pk, false);
                }
                if (prestores != null && prestores.Count == 0)
                {
                    prestores = prestores.Where(p => p.i_item_classify != 1).ToList();
                }
                if (prestores == null || prestores.Count == 0)
                {
                    //未预授权任何消费，无法呼叫技师
                    MessageBoxHelper.ShowDialogBox("房间未预授权任何第三方服务，无法呼叫技师！", "TzxVip提醒");
                    return;
                }
                else
                {
                    string room_id = "";
                    List<string> msg = new List<string>();
                    foreach (var item in prestores)
                    {
                        // Each pre-authorised item maps to the first employee whose
                        // v_prestore_item_key equals the item's v_dishes_key. Items with no key,
                        // no matching employee, or no t_alone_time are skipped.
                        if (string.IsNullOrEmpty(item.v_dishes_key))
                        {
                            continue;
                        }
                        var staff = staff_defalut.Where(s => s.v_prestore_item_key == item.v_dishes_key).FirstOrDefault();
                        if (null == staff || !staff.t_alone_time.HasValue)
                        {
                            continue;
                        }
                        try
                        {
                            // Technicians that CheckSignInMode rejects are skipped and appear in
                            // neither result list.
                            bool isRun = CheckSignInMode(staff.pk);
                            if (!isRun) continue;
                            // Whole elapsed minutes since t_alone_time are subtracted from
                            // i_service_time. For example, a service time of 60 with 50 minutes
                            // elapsed gives 10; with a threshold of 15 that lies in (0, 15], so
                            // the technician is called.
                            var leftSecond = staff.i_service_time.Value - (int)(DateTime.Now - staff.t_alone_time.Value).TotalMinutes;
                            if (leftSecond <= second && leftSecond > 0)
                            {
                                string format = "";
                                // In Rest mode the message includes the minutes left. In NoRest
                                // mode it says the service time has ended.
                                if (_BellDeviceType == BellDeviceType.Rest)
                                {
                                    format = string.Format("您被{0}技师呼叫，服务还有{1}分钟，请打开房门接受服务", staff.v_no, leftSecond);
                                }
                                else
                                {
                                    format = string.Format("您被{0}技师呼叫，服务时间到了，请打开房门接受服务", staff.v_no);
                                }
                                room_id = SelectRoomData.alarmModel.v_id;
                                msg.Add(format);
                                callBellRooms += staff.v_no + ",";
                            }
                            else if (leftSecond <= 0)
                            {
                                string format = string.Format("您被{0}技师呼叫，服务时间到了，请打开房门接受服务", staff.v_no);
                                room_id = SelectRoomData.alarmModel.v_id;
                                msg.Add(format);
                                callBellRooms += staff.v_no + ",";
                            }
                            else
                            {
                                // Time left above the threshold, for example 30 with a threshold
                                // of 15, is not sent. The technician's number is collected for the
                                // retry message instead.
                                noCallBellRooms += staff.v_no + ",";
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one item, such as an employee without i_service_time, is
                            // logged and the loop moves on to the next item.
                            LogHelper.WriteInfoLog(typeof(AlarmStatusInquireWindow), "GetTaskTzxClock:" + ex.Message);
                        }
                    }
                    if (!string.IsNullOrEmpty(callBellRooms))
                    {
                        // Every message goes to the selected device's v_id. The call is not
                        // awaited, so the confirmation dialog can appear while later messages are
                        // still waiting their one-second gaps.
                        SendToBellAlarm(room_id,msg);
                        // The numbers are collected with a trailing comma each. Trimming turns
                        // "12,15," into "12,15" for the dialog.
                        callBellRooms = callBellRooms.TrimEnd(',');
                        if (!string.IsNullOrEmpty(noCallBellRooms))
                        {
                            noCallBellRooms = noCallBellRooms.TrimEnd(',');
                            MessageBoxHelper.ShowDialogBox("已呼叫"+ callBellRooms + "技师,"+ noCallBellRooms + "服务时间大于闹钟阈值，请稍后再试！", "TzxVip提醒");
                        }
                        else
                        {
                            MessageBoxHelper.ShowDialogBox("已呼叫" + callBellRooms + "号技师！", "TzxVip提醒");
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(noCallBellRooms))
                        {
                            noCallBellRooms = noCallBellRooms.TrimEnd(',');
                            MessageBoxHelper.ShowDialogBox("已呼叫" + noCallBellRooms + "服务时间大于闹钟阈值，请稍后再试！", "TzxVip提醒");
                        }
                        else
                        {
                            // Reached when no item had a matching technician who had started and
                            // passed the sign-in check.
                            MessageBoxHelper.ShowDialogBox("未服务，无法呼叫！", "TzxVip提醒");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 向闹钟发送语音消息
        /// </summary>
        /// <param name="device_id">设备编号</param>
        /// <param name="msgs">消息内容</param>
        private async static Task SendToBellAlarm(string device_id, List<string> msgs)
        {
            // Failures are swallowed, so the caller gets no error for a send that fails.
            try
            {
                if (null != msgs && msgs.Count != 0)
                {
                    // A single message is sent at once. Several messages are sent one second apart
                    // so the device receives them in sequence.
                    if (msgs.Count == 1)
                    {
                        IServer.BeginSendSound(device_id, msgs[0], null, null);
                        return;
                    }
                    foreach (var msg in msgs)
                    {
                        IServer.BeginSendSound(device_id, msg, null, null);
                        await Task.Delay(1000);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检查技师是否处于可服务的班次
        /// </summary>
        /// <param name="empPk">技师主键</param>
        private static bool CheckSignInMode(int empPk)
        {
            bool isRun = false;
            // Returns true at once for the NoSignInCheckVersion build, without reading any other
            // setting.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == NoSignInCheckVersion)
            {
                return true;
            }
            base_attendance_shift_user shiftUser = null;
            base_server_work_user workUser = null;
            string clockType = "";
            clockType = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
            // Clock type "1" uses attendance shifts: if none are defined, every technician may
            // serve; otherwise the technician needs a shift record.
            if (clockType == "1")
            {
                List<base_attendance_shift> shifts = AttendanceShiftManager.Instance.GetAllCouponsModelList();
                if (shifts == null || shifts.Count == 0)
                {
                    isRun = true;
                }
                else
                {
                    shiftUser = AttendanceShiftManager.Instance.GetEmpPkToAttendanceShitModel(empPk);
                    if (null != shiftUser)
                    {
                        isRun = true;
                    }
                }
            }
            else if (clockType == "")
            {
                List<base_server_work_role> roles = RulesManager.Instance.GetReservationInfoModelList();
                if (roles == null || roles.Count == 0)
                {
                    isRun = true;
                }
                else
                {
                    workUser = RulesManager.Instance.GetUserReservationInfoToStaffModel(empPk);
                    if (null != workUser)
                    {
                        isRun = true;
                    }
                }
            }
            return isRun;
        }

        #endregion

        /// <summary>
        /// 休息提醒
        /// </summary>
        private async void BtnRestBell_Click(object sender, RoutedEventArgs e)
        {
            // Awaiting keeps the handler on the UI thread while the devices are sent their text
            // one by one.
            await TimeDisplay();
        }

        /// <summary>
        /// 依次向闹钟发送文本
        /// </summary>
        private async Task TimeDisplay()
        {
            if (this.ItemSouce == null || this.ItemSouce.Count < 0)
            {
                return;
            }
            // Only Rest mode sends anything; in every other mode this method does nothing.
            if (_BellDeviceType == BellDeviceType.Rest)
            {
                foreach (var item in this.ItemSouce)
                {
                    try
                    {
                        // Each device gets an empty text and then a five-second pause, so ten
                        // devices take about fifty seconds. Failures are ignored and the loop
                        // moves on to the next device.
                        bool success = IServer.SendText(item.alarmModel.v_id, "");
                        await Task.Delay(5000);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// 向所有闹钟发送紧急通知
        /// </summary>
        private async Task EmergencyCallMethod()
        {
            if (this.ItemSouce == null || this.ItemSouce.Count < 0)
            {
                return;
            }
            int count = 0;
            // NoRest mode makes three rounds over all devices. It voice-sends only to devices that
            // answer a connection check, pauses 100 ms between sends and 2 s between rounds.
            if (_BellDeviceType == BellDeviceType.NoRest)
            {
                for (int i = 0; i < 3; i++)
                {
                    foreach (var item in this.ItemSouce)
                    {
                        // Devices with i_allow_alert 0 are skipped in both modes.
                        if (item.alarmModel.i_allow_alert == 0)
                        {
                            continue;
                        }
                        try
                        {
                            bool isOnLine = IServer.ConnectionBellDevice(item.alarmModel.v_ip_address);
                            if (isOnLine)
                            {
                                IServer.SendSound(item.alarmModel.v_id, "发生火情，请各位客人停止娱乐活动，配合工作人员进行安全疏散！");
                                await Task.Delay(100);
                                // count grows once per successful send, so in NoRest mode two
                                // online devices give a count of 6 after three rounds.
                                count = count + 1;
                            }
                        }
                        catch
                        {

                        }
                    }
                    await Task.Delay(2000);
                }
            }
            else
            {
                // Other modes send the notice as text once to each allowed device, 500 ms apart,
                // without a connection check.
                foreach (var item in this.ItemSouce)
                {
                    if (item.alarmModel.i_allow_alert == 0)
                    {
                        continue;
                    }
                    try
                    {
                        IServer.SendText(item.alarmModel.v_id, "发生火情，请各位客人停止娱乐活动，配合工作人员进行安全疏散！");
                        await Task.Delay(500);
                        count = count + 1;
                    }
                    catch
                    {

                    }
                }
            }
            // The success dialog appears when at least one send completed without throwing.
            // Nothing is shown when all of them fail.
            if (count > 0)
            {
                MessageBoxHelper.ShowDialogBox("呼叫闹钟设备成功！", "TzxVip提醒");
            }
        }

        /// <summary>
        /// Copies the ListBox's selected row into SelectRoomData for the call handler. A click that
        /// leaves no selection keeps the previous value.
        /// </summary>
        private void selected(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed || e.ClickCount >= 1)
            {
                Border border = sender as Border;
                var _room = this.listBoxAlarmStatus.SelectedItem as AlarmStatusInquireModel;
                if (null != _room)
                {
                    this.SelectRoomData = _room;
                }
            }
        }
        private void btnEmergencyButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until Window_Loaded has chosen a bell mode.
            if ((int)_BellDeviceType == -1)
            {
                return;
            }
            this.EmergencyButtonCalling();
        }

        /// <summary>
        /// 所有报警
        /// </summary>
        private async void EmergencyButtonCalling()
        {
            // async void lets the click handler start the notice without waiting. Exceptions that
            // EmergencyCallMethod does not catch are not returned to the handler.
            await EmergencyCallMethod();
        }

        /// <summary>
        /// 警钟显示项
        /// </summary>
        public class AlarmStatusInquireModel : ViewModelBase
        {
            /// <summary>
            /// The device record itself. BtnCallBell_Click and the notice methods read its IP
            /// address, id, room key and alert flag.
            /// </summary>
            public base_bzq_info _alarmModel;
            private string _alarmStatusColor;
            private string _ID;
            private string _IpAddress;

            public base_bzq_info alarmModel
            {
                get
                {
                    return _alarmModel;
                }
                set
                {
                    _alarmModel = value;
                    OnPropertyChanged("alarmModel");
                }
            }

            /// <summary>
            /// An auto-property with no change notification, so it must be set before the row is
            /// added to the list and shown.
            /// </summary>
            public string roomId { get; set; }

            /// <summary>
            /// A color string that the status checks switch between the online and offline values.
            /// </summary>
            public string alarmStatusColor
            {
                get
                {
                    return _alarmStatusColor;
                }
                set
                {
                    _alarmStatusColor = value;
                    OnPropertyChanged("alarmStatusColor");
                }
            }

            public string ID
            {
                get
                {
                    return _ID;
                }
                set
                {
                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }

            public string IpAddress
            {
                get
                {
                    return _IpAddress;
                }
                set
                {
                    _IpAddress = value;
                    OnPropertyChanged("IpAddress");
                }
            }
        }
    }
}
