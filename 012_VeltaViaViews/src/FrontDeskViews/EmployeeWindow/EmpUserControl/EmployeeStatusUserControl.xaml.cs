/*
 * Shows a board of staff cards for each department, with their scheduling state, and drives
 * clock-on, clock-off, add-clock, reservation and print actions for the selected staff member.
 * LoadTableTypeList builds one tab for a fixed handover entry and one for each department that has
 * a matching employee, then starts a five-second DispatcherTimer. Tab changes, filter buttons,
 * actions and every timer tick call LoadedRoomStaffList, which rebuilds StaffDataList from
 * EmployeeManager and SchedulingWorkManager data. LoadedRoomStaff turns one employee into a card,
 * and statisticsStatus refreshes the count labels. Settings read by initRoomStaffSize at the start
 * of each refresh decide whether status comes from the scheduling work list or from employee
 * fields, and m_delListModelList carries rows to drop from one step to the next.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.VersionManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.SchedulingManager;
using QuaviNex.Log;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.EmployeeManagerMCB;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.SystemManagement;
using QuaviNex.Common;
using System.Windows.Threading;
using ElmeVia.Modules.ItemsManager;
using QuaviNex;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.BellDeviceMsgManager;
using System.Runtime.CompilerServices;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow.EmpUserControl
{
    /// <summary>
    /// EmployeeStatusUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class EmployeeStatusUserControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public EmployeeStatusUserControl()
        {
            InitializeComponent();
            // Setting the control as its own DataContext lets the XAML bind directly to
            // StaffDataList, SelectStaffData and TabItemStaffType. Each setter raises
            // PropertyChanged, so bound elements pick up replaced instances.
            this.DataContext = this;
        }

        /// <summary>
        /// Tab read by TabControlsRoom_Selected. Its TabIndex is used as the department key, which
        /// TabControlsRoomLoad stores there (-1 for the handover tab). When the tab is null the
        /// selection handler does nothing.
        /// </summary>
        private TabItem tabItemStaffType = new TabItem();

        public TabItem TabItemStaffType
        {
            get { return tabItemStaffType; }
            set { tabItemStaffType = value; OnPropertyChanged("TabItemStaffType"); }
        }
        /// <summary>
        /// The backing field is static, so every instance of this control shares one collection.
        /// LoadedRoomStaffList clears and refills it in place rather than assigning a new one.
        /// </summary>
        private static ObservableCollection<AttendanceStaffInfo> staffDataList = new ObservableCollection<AttendanceStaffInfo>();

        public ObservableCollection<AttendanceStaffInfo> StaffDataList
        {
            get { return staffDataList; }
            set { staffDataList = value; OnPropertyChanged("StaffDataList"); }
        }
        /// <summary>
        /// Also static and shared across instances. The action methods check it and its StaffModel
        /// for null before doing anything.
        /// </summary>
        private static AttendanceStaffInfo selectStaffData = new AttendanceStaffInfo();

        public AttendanceStaffInfo SelectStaffData
        {
            get { return selectStaffData; }
            set { selectStaffData = value; OnPropertyChanged("SelectStaffData"); }
        }

        /// <summary>
        /// Department key passed to GetJSDepartmentEmployeeInfoModelLists. It is copied from the
        /// selected tab's TabIndex, so it is -1 while the handover tab is selected.
        /// </summary>
        public int DutyPk = 0;
        /// <summary>
        /// Last card picked in ListBoxs. LoadedRoomStaffList assigns it back to SelectStaffData
        /// after a rebuild, before the pk lookup replaces it with the matching new card.
        /// </summary>
        private AttendanceStaffInfo attendanceStaffModel = null;
        /// <summary>
        /// Status filter compared with each card's StatusType. 0 keeps every card; other values are
        /// set by the filter buttons from EmpStatus.
        /// </summary>
        public int type = 0;//状态--默认全部
        /// <summary>
        /// Created once by LoadTableTypeList. StopTime stops it but leaves the field set, so a
        /// later LoadTableTypeList call does not start it again.
        /// </summary>
        public DispatcherTimer m_time = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 加载表类型列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadTableTypeList()
        {
            // Any exception while loading schedule data, departments or employees is logged, and
            // tabs already added stay in place. The timer is created only when every step before
            // it succeeds.
            try
            {
                SchedulingWorkManager.LoadWorkElseData();

                List<base_department_info> typeList = new List<base_department_info>();

                //插入交接班数据
                base_department_info model = new base_department_info();
                // The pk of -1 marks the handover entry. It is inserted first so that it becomes
                // tab 0, the tab the selection reset in TabControlsRoomLoad keeps choosing.
                model.pk = -1;
                model.v_name = "交接班";
                typeList.Add(model);

                List<base_department_info> bTypeList = DepartmentManager.Instance.GetDepartmentModelList();
                typeList.AddRange(bTypeList);

                List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelList();

                // Tabs are appended to TabControlsRoom without clearing it, so calling this method
                // twice shows every tab twice.
                foreach (base_department_info item in typeList)
                {
                    // The handover entry always gets a tab. A department gets one only when at
                    // least one employee has i_js_flag 1, i_state_type 0 and that department's pk;
                    // departments without such staff are left out.
                    if (item.pk == -1)
                    {
                        TabControlsRoomLoad(item);
                    }
                    else
                    {

                        emp_staff_info infoModel = empList.Where(e => e.i_js_flag == 1 && e.i_state_type == 0 && e.i_department_pk == item.pk).FirstOrDefault();
                        if (infoModel != null)
                        {
                            TabControlsRoomLoad(item);
                        }

                    }

                }

                //定时器
                if (m_time == null)
                {
                    m_time = new DispatcherTimer();
                    //设置定时间隔          
                    m_time.Interval = TimeSpan.FromMilliseconds(5000);
                    //设定定时器事件       
                    m_time.Tick += new EventHandler(Timer_Tick);
                    // After each 5000 ms interval Timer_Tick runs a full LoadedRoomStaffList
                    // rebuild on the UI thread, since a DispatcherTimer raises Tick through the
                    // Dispatcher.
                    m_time.Start();
                }


            }
            catch (Exception ex)
            {
                // The log text uses the inner exception's message when there is one, otherwise the
                // outer message.
                String errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message; ;
                LogHelper.WriteErrorLog(typeof(EmployeeStatusUserControl), "加载房台：" + errMsg, ex);
            }
        }

        /// <summary>
        /// 停止计时器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopTime()
        {
            // Calls before the timer exists, or after it has already stopped, do nothing.
            if (m_time != null && m_time.IsEnabled)
            {
                m_time.Stop();
            }
        }

        /// <summary>
        /// 加载表场所类型标签页
        /// </summary>
        /// <param name="item"></param>
        void TabControlsRoomLoad(base_department_info item)
        {
            TabItem tabStaffType = new TabItem() { Header = item.v_name, Height = 50, MinWidth = 67 };
            Thickness margin = new Thickness(1, 1, 1, 1);
            tabStaffType.Margin = margin;
            tabStaffType.FontSize = 14;
            // TabIndex carries the department pk (or -1) for this tab; TabControlsRoom_Selected
            // reads it back into DutyPk.
            tabStaffType.TabIndex = item.pk;
            TabControlsRoom.Items.Add(tabStaffType);
            // Reset to the first tab after every addition, so after LoadTableTypeList the handover
            // tab is selected no matter which department was added last.
            TabControlsRoom.SelectedIndex = 0;
        }

        /// <summary>
        /// 房间类型面板发生变化时触发
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabControlsRoom_Selected(object sender, SelectionChangedEventArgs e)
        {
            // Guards against selection events when there are no tabs or TabItemStaffType is null.
            // In either case DutyPk and the list keep their previous values.
            if (TabControlsRoom.Items.Count == 0 || TabItemStaffType == null)
            {
                return;
            }
            DutyPk = TabItemStaffType.TabIndex;
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 预先加载房间员工列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadedRoomStaffList()
        {
            // Settings are re-read first because LoadedRoomStaff and statisticsStatus both branch
            // on them.
            initRoomStaffSize();
            List<emp_staff_info> dataList = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(DutyPk).ToList();
            List<AttendanceStaffInfo> dataSourceList = new List<AttendanceStaffInfo>();
            // Cleared before the loop because LoadedRoomStaff appends cards to it. The removal
            // loop below must see only this pass's cards.
            m_delListModelList.Clear();
            SchedulingWorkManager.LoadWorkElseData();

            // No counts every loaded employee from 1 in source order, including those the status
            // filter then drops, so the numbers shown can have gaps.
            int index = 1;
            AttendanceStaffInfo staffInfo = null;
            foreach (emp_staff_info item in dataList)
            {
                try
                {
                    staffInfo = new AttendanceStaffInfo();
                    staffInfo.No = index++;
                    LoadedRoomStaff(staffInfo, item);

                    // With type 0 every card passes; otherwise only cards whose StatusType equals
                    // type are kept. For example, after BtnLock_Click only cards resolved to
                    // EmpXiaBan remain.
                    if (staffInfo.StatusType == type || type == 0)
                    {
                        dataSourceList.Add(staffInfo);

                    }

                }
                catch (Exception er)
                {
                    throw er;
                }
            }
            // Staff found in the scheduling work list sort by their i_now_number. All others share
            // Number = work-list count + 1 (6 when five entries exist), so they tie and, because
            // LINQ OrderBy is stable, keep their source order among themselves.
            dataSourceList = dataSourceList.OrderBy(e => e.Number).ToList();
            // Clearing and refilling keeps the same ObservableCollection instance, so observers
            // get change notifications instead of needing a new reference.
            StaffDataList.Clear();
            foreach (AttendanceStaffInfo staff in dataSourceList)
            {
                StaffDataList.Add(staff);
            }

            // Cards that LoadedRoomStaff queued in scheduled mode were already added if they
            // passed the filter. They are taken out here, so in that mode only staff with a
            // scheduling entry stay visible.
            foreach (AttendanceStaffInfo staff in m_delListModelList)
            {
                StaffDataList.Remove(staff);
            }

            if (attendanceStaffModel != null)
            {
                SelectStaffData = attendanceStaffModel;
            }

            statisticsStatus();
            // Selection is restored by pk because each rebuild creates new card objects. If the
            // clicked staff is no longer listed, FirstOrDefault yields null and both
            // SelectStaffData and ListBoxs.SelectedItem become null.
            if (clickStaffPk != 0)
            {
                SelectStaffData = StaffDataList.Where(e => e.StaffModel.pk == clickStaffPk).FirstOrDefault();
                ListBoxs.SelectedItem = StaffDataList.Where(e => e.StaffModel.pk == clickStaffPk).FirstOrDefault();
            }
        }

        /// <summary>
        /// Pk of the last card picked in ListBoxs; 0 means none. A rebuild never resets it.
        /// </summary>
        private int clickStaffPk = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Timer_Tick(object sender, EventArgs e)
        {
            LoadedRoomStaffList();
        }
        /// <summary>
        /// 更新客房员工列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRoomStaffInfoList()
        {
            // In-place refresh: updates the existing cards instead of creating new ones, so the
            // selected object stays the same instance. It neither adds newly found staff nor
            // re-sorts the list.
            initRoomStaffSize();
            List<emp_staff_info> dataList = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(DutyPk).ToList();
            m_delListModelList.Clear();
            SchedulingWorkManager.LoadWorkElseData();
            int index = 1;
            foreach (AttendanceStaffInfo staffInfo in StaffDataList)
            {
                try
                {
                    // Cards whose employee is no longer in the department list are queued for
                    // removal and skip the update.
                    emp_staff_info infoModel = dataList.FirstOrDefault(e => e.pk == staffInfo.StaffModel.pk);
                    if (infoModel == null)
                    {
                        m_delListModelList.Add(staffInfo);
                        continue;
                    }
                    // Cards still in the source are renumbered from 1 in their current order;
                    // those the filter drops afterward still use up a number.
                    staffInfo.No = index++;

                    LoadedRoomStaff(staffInfo, infoModel);

                    // Same filter as LoadedRoomStaffList, inverted: a card leaves when type is
                    // non-zero and its StatusType differs. LoadedRoomStaff may already have queued
                    // the same card in scheduled mode; ObservableCollection.Remove returns false
                    // for a card already gone.
                    if (staffInfo.StatusType != type && type != 0)
                    {
                        m_delListModelList.Add(staffInfo);
                        continue;
                    }

                }
                catch (Exception er)
                {
                    throw er;
                }
            }
            if (m_delListModelList.Count > 0)
            {
                foreach (AttendanceStaffInfo staff in m_delListModelList)
                {
                    StaffDataList.Remove(staff);
                }
                // Emptied after use so the next refresh starts from an empty list.
                m_delListModelList.Clear();
            }
            statisticsStatus();
        }

        /// <summary>
        /// 统计员工状态数量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void statisticsStatus()
        {
            // Five counters feed the labels on the filter buttons. The count shown on
            // btnGooffworkCount is whatever remains after the free, busy and dispatch counts.
            int idleRoomCount = 0;
            int bebusyCount = 0;
            int dispatch = 0;
            int freeCount = 0;
            int AllCount = 0;
            List<emp_staff_info> EmpList = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(-1).ToList();
            if (EmpList != null)
            {
                // When both settings are 1, the counts come from SchedulingWorkManager.m_workList
                // by status. For example, 10 entries with 3 EmpXiuXi, 4 EmpKongXian and 2
                // EmpShiYong give an all-count of 10 and a remainder of 10-3-4-2 = 1.
                if (empWorkState == 1 && clockState == 1)//行钟排钟
                {
                    AllCount = SchedulingWorkManager.m_workList.Count();
                    freeCount = SchedulingWorkManager.m_workList.Where(e => e.Status == (int)EmpStatus.EmpXiuXi).Count();
                    bebusyCount = SchedulingWorkManager.m_workList.Where(e => e.Status == (int)EmpStatus.EmpKongXian).Count();
                    dispatch = SchedulingWorkManager.m_workList.Where(e => e.Status == (int)EmpStatus.EmpShiYong).Count();
                    idleRoomCount = AllCount - freeCount - bebusyCount - dispatch;
                }
                else
                {
                    // Otherwise the counts come from employee fields: i_type 0 with i_status 1
                    // counts as free, i_type 1 with t_alone_time set as busy, and i_type 1 without
                    // it as dispatch. Everyone else, such as i_type 2, falls into the remainder.
                    freeCount = EmpList.Where(e => e.i_type == 0 && e.i_status == 1).ToList().Count;
                    bebusyCount = EmpList.Where(e => e.i_type == 1 && e.t_alone_time.HasValue).ToList().Count;
                    dispatch = EmpList.Where(e => e.i_type == 1 && !e.t_alone_time.HasValue).ToList().Count;
                    idleRoomCount = EmpList.Count - freeCount - bebusyCount - dispatch;
                    AllCount = EmpList.Count;
                }
            }
            //设置按钮数量标签
            btnFreeCount.Content = "(" + freeCount.ToString() + ")";
            btnGooffworkCount.Content = "(" + idleRoomCount.ToString() + ")";
            btnDispatchCount.Content = "(" + dispatch.ToString() + ")";
            btnBebusyCount.Content = "(" + bebusyCount.ToString() + ")";
            btnAllRoomCount.Content = "(" + AllCount.ToString() + ")";
        }
        /// <summary>
        /// 加载某个房面员工的信息
        /// </summary>
        /// <param name="staffInfo">员工显示模型</param>
        /// <param name="item">员工的基本信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadedRoomStaff(AttendanceStaffInfo staffInfo, emp_staff_info item)
        {
            staffInfo.Width = 152;
            staffInfo.Height = 116;
            staffInfo.StaffModel = item;
            staffInfo.StaffNo = item.v_no;
            // i_gender 0 shows 男; any other value shows 女.
            staffInfo.Gender = item.i_gender == 0 ? "男" : "女";
            // These defaults remain for staff with no scheduling record at all: an empty shift
            // name and 无钟 in both clock texts.
            staffInfo.AttendanceName = "";
            staffInfo.WheelClock = "无钟";
            staffInfo.OClock = "无钟";
            // A staff member found in m_trueWorkList takes position and clock figures from that
            // entry. Otherwise the figures come from m_newServerWork if present, and the position
            // goes one past the end of the work list.
            WordStaffInfo attendanceModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(e => e.ItemData.i_emp_pk == item.pk);
            if (attendanceModel != null)//钟房 不存在
            {
                staffInfo.Number = (int)attendanceModel.ItemData.i_now_number;
                staffInfo.AttendanceName = attendanceModel.ItemData.v_bc_name;
                staffInfo.WheelClock = "轮次:" + attendanceModel.ItemData.i_clock_number;
                staffInfo.OClock = "钟数：" + attendanceModel.ItemData.i_oclock_number;
            }
            else
            {
                staffInfo.Number = SchedulingWorkManager.m_trueWorkList.Count + 1;

                base_new_server_work workModel = SchedulingWorkManager.m_newServerWork.FirstOrDefault(e => e.i_emp_pk == item.pk);
                if (workModel != null)
                {
                    staffInfo.AttendanceName = workModel.v_bc_name;
                    staffInfo.WheelClock = "轮次:" + workModel.i_clock_number;
                    staffInfo.OClock = "钟数：" + workModel.i_oclock_number;
                }

            }
            staffInfo.ServerName = "";
            // ServerName shows the name of the staff's prestore item when its key resolves. The
            // EmpXiuXi, EmpXiaBan, EmpPaiGongZhong, UpClocking and default branches below clear it
            // again.
            if (!string.IsNullOrEmpty(item.v_prestore_item_key))
            {
                bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(item.v_prestore_item_key);
                if (prestoreItemModel != null)
                {
                    staffInfo.ServerName = prestoreItemModel.v_item_name;
                }
            }


            // Staff missing from m_emp_status_dic default to EmpXiuXi.
            EmpStatus status = EmpStatus.EmpXiuXi;
            if (SchedulingWorkManager.m_emp_status_dic.ContainsKey(item.pk))
            {
                status = SchedulingWorkManager.m_emp_status_dic[item.pk];
            }
            if (empWorkState == 1 && clockState == 1)//行钟排钟
            {
            }
            else
            {
                // Outside scheduled mode, when aStateOpen is 0, the dictionary status is ignored:
                // every card shows EmpXiuXi except i_type 2, which shows EmpXiaBan. For example,
                // i_type 1 shows EmpXiuXi even if the dictionary holds EmpShiYong.
                if (aStateOpen == 0)
                {
                    status = EmpStatus.EmpXiuXi;
                    if (item.i_type == 2)
                    {
                        status = EmpStatus.EmpXiaBan;
                    }
                }

            }
            // StatusType is first set from the enum. The EmpPaiGongZhong, UpClocking and default
            // branches overwrite it with 2, so the filter compares those cards against 2 rather
            // than their enum value.
            staffInfo.StatusType = (int)status;
            switch (status)
            {
                case EmpStatus.EmpXiuXi:
                    staffInfo.State = "休息";
                    staffInfo.StateColor = "#FF7C7C7C";
                    staffInfo.ServerName = "";
                    break;
                case EmpStatus.EmpKongXian:
                    string workTypeStr = "空闲";
                    staffInfo.StateColor = "#FF009944";
                    // The end time is t_alone_time plus i_service_time minutes. With t_alone_time
                    // 10:00, i_service_time 60 and the clock at 10:20, the end is 11:00, still
                    // ahead, so the state shows execDateDiff's text for the span left; after 11:00
                    // it stays 空闲.
                    DateTime aloneTime = item.t_alone_time.Value;
                    if (item.i_service_time != null && item.i_service_time != 0)
                    {
                        aloneTime = aloneTime.AddMinutes((int)item.i_service_time);
                        if (aloneTime > DateTime.Now)
                        {
                            workTypeStr = GarviTro.Common.DataExtensions.execDateDiff(DateTime.Now, aloneTime, true);
                        }
                    }
                    bill_prestore_item pre = GetPrestoreItem(staffInfo.StaffModel.v_prestore_item_key);

                    // The room suffix is appended when v_room_name is non-empty, but the text uses
                    // v_room_no, e.g. 空闲--8号房 for room number 8.
                    if (pre != null && !string.IsNullOrEmpty(pre.v_room_name))
                    {
                        workTypeStr = workTypeStr + "--" + pre.v_room_no + "号房";
                    }
                    staffInfo.State = workTypeStr;
                    break;
                case EmpStatus.EmpShiYong:
                    // Same room lookup as the EmpKongXian case; without a named room the state is
                    // just 服务中.
                    bill_prestore_item prestoreModel = GetPrestoreItem(staffInfo.StaffModel.v_prestore_item_key);
                    if (prestoreModel != null && !string.IsNullOrEmpty(prestoreModel.v_room_name))
                    {
                        staffInfo.State = "服务中-" + prestoreModel.v_room_no + "号房";
                    }
                    else
                    {
                        staffInfo.State = "服务中";
                    }
                    staffInfo.StateColor = "#FFD61818";
                    break;
                case EmpStatus.EmpXiaBan:
                    staffInfo.State = "下班中";
                    staffInfo.StateColor = "#FFB58102";
                    staffInfo.ServerName = "";
                    break;
                case EmpStatus.EmpPaiGongZhong:
                    staffInfo.StatusType = 2;
                    staffInfo.State = "预约中";
                    staffInfo.StateColor = "#FFB58102";
                    staffInfo.ServerName = "";
                    break;
                case EmpStatus.UpClocking:
                    staffInfo.StatusType = 2;
                    staffInfo.State = "上钟中";
                    staffInfo.StateColor = "#FFB58102";
                    staffInfo.ServerName = "";
                    break;
                default:
                    staffInfo.StatusType = 2;
                    staffInfo.State = "下班中";
                    staffInfo.StateColor = "#FFB58102";
                    staffInfo.ServerName = "";
                    break;
            }

            // In scheduled mode a card without an m_trueWorkList entry is queued in
            // m_delListModelList, and the caller removes it from StaffDataList.
            if (empWorkState == 1 && clockState == 1)//行钟排钟
            {
                WordStaffInfo WorkInfModel = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(e => e.ItemData.i_emp_pk == item.pk);
                if (WorkInfModel == null)
                {
                    m_delListModelList.Add(staffInfo);
                }
            }
        }

        private bill_prestore_item GetPrestoreItem(string v)
        {
            return BillsManager.Instance.GetPrestoreItemModel(v);
        }


        /// <summary>
        /// 下钟
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpBtnDownClock()
        {
            // Acts only on a selected staff member with i_type 1; other types return silently.
            if (SelectStaffData == null || SelectStaffData.StaffModel == null)
            {
                return;
            }
            if (SelectStaffData.StaffModel.i_type != 1)
            {
                return;
            }
            bool authorization = false;

            // The dialog receives the staff record. isNextbell is set true here and false in
            // EmpUpClock. Only a DialogResult of exactly false cancels.
            EmployeeStatusUpdateWindow win = new EmployeeStatusUpdateWindow();
            win.staffInfoModel = SelectStaffData.StaffModel;
            win.isNextbell = true;
            win.ShowDialog();
            if (win.DialogResult == false)
            {
                return;
            }
            else
            {
                authorization = true;
                string bDownStr = "下钟";

                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.HealthSix)
                {
                    bDownStr = "技师完工";
                }
                // From here on the record returned by the dialog is used, not the one on the card.
                emp_staff_info empInfo = win.staffInfoModel;
                // In the HealthSix version bDownStr holds the other label, which is accepted
                // here as well.
                if (bDownStr.IndexOf("下钟") > -1 || bDownStr == "技师完工")
                {
                    string tipInfo = "";
                    if (!authorization)
                    {
                        if (!ItemsComManager.JudgeEmpWhetherTheClock(empInfo, ref tipInfo, false))
                        {
                            string i_clock_down_authorization = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
                            if (i_clock_down_authorization == "1")
                            {
                                if (tipInfo.Trim().Equals("尚有未完成服务单,请先完成!"))
                                {
                                    LockHandWindow lockHand = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                                    lockHand.Owner = PublicVariables.CurrentWindow;
                                    lockHand.ShowDialog();
                                    if (lockHand.IsFlag == false)
                                    {
                                        MessageBoxHelper.ShowMsgAlert(tipInfo);
                                        return;
                                    }
                                    if (lockHand.authorization != null)
                                    {
                                        String msg = "放弃下钟授权，授权人" + lockHand.authorization.v_no + "_" + lockHand.authorization.v_name + "操作员工" + empInfo.v_name + "下钟";

                                        SystemLogger.InsertLoggerToSystem("33300", msg, 0);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                MessageBoxHelper.ShowMsgAlert(tipInfo);
                                return;
                            }
                        }
                    }
                    // With a prestore item, the clock-off is printed, the room's main screen is
                    // notified and the service item is recorded with 2. Without one,
                    // xiaClockEmpServeItem handles the key and staff pk instead.
                    bill_prestore_item prestoreItem = BillsManager.Instance.GetPrestoreItemModel(empInfo.v_prestore_item_key);
                    if (prestoreItem != null)
                    {
                        sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();

                        Dictionary<string, object> Data = new Dictionary<string, object>();
                        Data.Add("prestoteInfo", prestoreItem);
                        Data.Add("staffInfo", empInfo);
                        Data.Add("shopInfo", shopInfo);
                        Data.Add("serve_state", empInfo.i_serve_state.Value);

                        PrintManager.NextBellPrint(JsonHelper.ToJson(Data));//打印

                        base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItem.v_room_no);

                        if (roomInfo != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
                        }

                        // A serve state of 2 also ends the specified clock for this item and staff
                        // through ClockRowRulesManagment.
                        if (empInfo.i_serve_state.Value == 2)
                        {
                            ClockRowRulesManagment.OverSpecifyClock((int)prestoreItem.i_item_pk, empInfo.pk);
                        }
                        EmpMcbManager.AddEmpServeItem(empInfo, prestoreItem, 2);

                      String str = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                        // The check is skipped only when the setting is "1" and the item's
                        // add-clock flag is 1. For example, setting "1" with flag 0, or setting
                        // "0" with any flag, still runs it, and even then t_alone_time is set only
                        // when it is empty.
                        if (str != "1" || !(prestoreItem.i_add_clock_flag.GetValueOrDefault() == 1))
                        {
                            if (!empInfo.t_alone_time.HasValue)//台钟
                            {
                                empInfo.t_alone_time = DateTime.Now;//第一个服务单服务完成将进入单独排钟，考虑在上钟后处理
                                SchedulingWorkManager.EditWorkInfo(empInfo, StaffClockType.First, false, true, false);
                            }
                        }
                    }
                    else
                    {
                        EmpMcbManager.xiaClockEmpServeItem(empInfo.v_prestore_item_key, empInfo.pk);
                    }
                    //写入下钟日志
                    SystemLogger.InsertLoggerToSystem("33300", "管理人员" + PublicVariables.CurrentUser.v_name + "进行了下钟操作员工" + empInfo.v_name, 0);
                    //修正临时工作中状态到空闲
                    SchedulingWorkManager.EditWorkInfo(empInfo, StaffClockType.First, true, true, false);
                    // resetEmpInfo takes empInfo by ref, so the later log and upDataEmpInfo calls
                    // use whatever instance it leaves there.
                    EmpMcbManager.resetEmpInfo(ref empInfo, RCSynEmpTask.updateempstate);
                    //记录服务日志
                    EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, "员工临时列表下钟！");
                    DispatchSequenceManager.upDataEmpInfo(empInfo);


                    // The employee is re-read after the updates. The second screen notification
                    // and the in-place list refresh happen only when the stored record still has a
                    // prestore item with a room number and that room exists; otherwise the list
                    // catches up on the next timer tick.
                    emp_staff_info emplooyeeInfo = EmployeeManager.Instance.GetEmployeeInfoModel(empInfo.pk);

                    if (emplooyeeInfo != null && !string.IsNullOrEmpty(emplooyeeInfo.v_prestore_item_key))
                    {
                        bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(emplooyeeInfo.v_prestore_item_key);
                        if (prestoreItemModel != null && !string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                        {

                            base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel.v_room_no);
                            if (roomInfo != null)
                            {
                                BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
                                UpdateRoomStaffInfoList();
                            }
                        }
                    }

                }

            }
        }

        /// <summary>
        /// 上钟
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmpUpClock()
        {
            // Unlike clock-off there is no i_type check, so any selected staff member can open the
            // clock-on dialog.
            if (SelectStaffData == null || SelectStaffData.StaffModel == null)
            {
                return;
            }
            EmployeeStatusUpdateWindow win = new EmployeeStatusUpdateWindow();
            win.staffInfoModel = SelectStaffData.StaffModel;
            win.isNextbell = false;
            win.ShowDialog();

            if (win.DialogResult == false)
            {
                return;
            }
            else
            {
                emp_staff_info empInfo = win.staffInfoModel;
                //改变房钟员工状态
                DispatchSequenceManager.upDataEmpInfo(empInfo);
                // A full rebuild makes the changed status and counts show at once rather than on
                // the next tick.
                LoadedRoomStaffList();
            }
        }

        /// <summary>
        /// 加钟
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addClick()
        {
            if (SelectStaffData == null || SelectStaffData.StaffModel == null)
            {
                return;
            }
            // Adds a clock for the selected staff, then rebuilds the list and the count labels.
            EmpMcbManager.empPlusClock(SelectStaffData.StaffModel);
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 获取员工的预存服务列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getEmpPrestoreItemList()
        {
            if (SelectStaffData == null || SelectStaffData.StaffModel == null)
            {
                return;
            }

            List<bill_prestore_item> prestoreItemList = new List<bill_prestore_item>();
            emp_staff_info staffModel = null;
            emp_staff_info empNextPositionInfo = null;
            try
            {
                staffModel = SelectStaffData.StaffModel;
                // Only i_type 1 staff proceed. Both early returns inside the try also skip the
                // dispatch call and the rebuild below.
                if (staffModel.i_type != 1)
                {
                    //非钟房员工
                    return;
                }
                bill_prestore_item prestoreItem = BillsManager.Instance.GetPrestoreItemModel(staffModel.v_prestore_item_key);

                if (prestoreItem != null)
                {
                    prestoreItemList.Add(prestoreItem);
                    // The rule lookup picks a staff record for this item and bill number. A null
                    // result leaves empNextPositionInfo null, and it is passed on as it is.
                    ServerStaffWorkModel sys = ClockRowRulesManagment.GetClockRowRulesStaff((int)prestoreItem.i_item_pk, prestoreItem.v_bills_no, true);
                    if (sys != null)
                    {
                        empNextPositionInfo = EmployeeManager.Instance.GetEmployeeInfoModel(sys.staff_pk);
                    }
                }
                else
                {
                    MessageBoxHelper.ShowMsgAlert("当前员工无预存项目无法显示预约服务");
                    return;
                }
            }
            catch (Exception)
            {
                // On any exception the list is replaced by null, and the call below still runs
                // with whatever staffModel and next-staff values were set before the failure.
                prestoreItemList = null;
            }
            DispatchSequenceManager.getEmpPrestoreItemList(prestoreItemList, staffModel, empNextPositionInfo);
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 打印全部单据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AllWorkBillsClock()
        {
            try
            {
                if (SelectStaffData == null || SelectStaffData.StaffModel == null)
                {
                    return;
                }
                // The business date is derived from the current time by MarketingTime and sent
                // together with the actual operation time.
                DateTime marketDate = MarketingTime.GetMarketingTime(DateTime.Now, true);//营业时间

                Dictionary<string, object> Data = new Dictionary<string, object>();
                Data.Add("marketingTime", marketDate);//营业时间
                Data.Add("operationDate", System.DateTime.Now);//操作时间
                Data.Add("staffModel", SelectStaffData.StaffModel);//获取员工信息
                Data.Add("memberData", MemberManager.MemberData);
                // The payload is serialized to JSON for the print manager. Any exception,
                // including one from printing, is caught and discarded, so nothing is shown or
                // logged.
                PrintManager.FrontAllWorkBillsClockPrint(JsonHelper.ToJson(Data));
            }
            catch
            {
            }
        }
        /// <summary>
        /// 全部
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnAll_Click(object sender, RoutedEventArgs e)
        {
            // 0 clears the filter.
            type = 0;
            LoadedRoomStaffList();
        }
        /// <summary>
        ///空闲
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnIdleRoom_Click(object sender, RoutedEventArgs e)
        {
            // Each filter button sets type to one EmpStatus value and rebuilds. This one keeps
            // cards in EmpXiuXi.
            type = (int)EmpStatus.EmpXiuXi;
            LoadedRoomStaffList();
        }
        /// <summary>
        /// 派遣
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnMaintain_Click(object sender, RoutedEventArgs e)
        {
            // Keeps cards in EmpShiYong.
            type = (int)EmpStatus.EmpShiYong;
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 下班
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnLock_Click(object sender, RoutedEventArgs e)
        {
            // Keeps cards in EmpXiaBan.
            type = (int)EmpStatus.EmpXiaBan;
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 忙碌
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnUse_Click(object sender, RoutedEventArgs e)
        {

            // Keeps cards in EmpKongXian.
            type = (int)EmpStatus.EmpKongXian;
            LoadedRoomStaffList();
        }

        /// <summary>
        /// 员工选择改变
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ListBoxs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as when the list is emptied, is ignored. The last picked
            // staff is kept and restored after rebuilds.
            AttendanceStaffInfo attendanceStaffInfo = ListBoxs.SelectedItem as AttendanceStaffInfo;
            if (attendanceStaffInfo != null)
            {
                attendanceStaffModel = attendanceStaffInfo;
                clickStaffPk = attendanceStaffInfo.StaffModel != null ? attendanceStaffInfo.StaffModel.pk : 0;
            }

        }

        /// <summary>
        /// These three settings are filled by initRoomStaffSize at the start of each refresh.
        /// empWorkState 1 together with clockState 1 selects the scheduled mode in LoadedRoomStaff
        /// and statisticsStatus.
        /// </summary>
        private int aStateOpen = 0;//是否开启状态
        private int empWorkState = 0;//是否开启房钟工作于临时区
        private int clockState = 0;//行钟排钟方式

        /// <summary>
        /// Cards to drop from StaffDataList. LoadedRoomStaff and UpdateRoomStaffInfoList fill it,
        /// and it is emptied at the start of each list refresh.
        /// </summary>
        public List<AttendanceStaffInfo> m_delListModelList = new List<AttendanceStaffInfo>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void initRoomStaffSize()
        {
            try
            {
                // A null setting leaves aStateOpen at its previous value. Non-numeric text makes
                // int.Parse throw; the catch logs it, and empWorkState and clockState are then not
                // read, so they keep their previous values.
                String sZtyJs = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                if (sZtyJs != null)
                {
                    aStateOpen = int.Parse(sZtyJs);
                }
                String sStafftype = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
                empWorkState = GarviTro.Common.DataExtensions.ConvertStringToInt(sStafftype);
                String str = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
                clockState = GarviTro.Common.DataExtensions.ConvertStringToInt(str);
            }

            catch (Exception ex)
            {
                String errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(EmployeeStatusUserControl), "全局设置员工状态：" + errMsg, ex);
            }
        }


    }
}
