/*
 * Runs a front-desk window that lists staff on the clock, ten at a time, through bindings that
 * reach the window's own properties because DataContext is set to itself. The constructor hides
 * the operation panels when a call-number display parameter is "是", builds the first page of staff
 * with LoadListBoxData and hooks the completion event of a speech synthesizer. When a shared
 * start-up wait handle is signalled, a thread-pool callback hands window activation to the UI
 * thread. On load, device and system parameters set the announcement repeat count, the room-name
 * style, whether the dispatch-sequence button shows and the product list, and then leader messages
 * and speech are queued on the dispatcher. Paging state in currentPageIndex carries over between
 * LoadListBoxData calls, so each call moves one page forward.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;
using BelleRa.Model;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ListBoxs;
using FenteTia.Controls.Loadings;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro.BLL;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// ClockRoomManageMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClockRoomManageMainWindow : WindowBase
    {
        List<EmpStaffSpeakInfo> speakInfos = new List<EmpStaffSpeakInfo>();
        EmpStaffSpeakInfo lastSpeakInfo = null;
        int cornerRadius = 5;
        /// <summary>
        /// Raises a change notification so the XAML bindings pick up a new radius. They can only do
        /// so because the constructor sets DataContext to this window.
        /// </summary>
        public int CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                cornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }

        private Visibility isBusyVisibility;

        /// <summary>
        /// The setter notifies bindings, so assigning Collapsed or Visible here shows or hides
        /// whatever busy indicator is bound to it.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        //已报钟列表
        private bool isReportAll = false;
        /// <summary>
        /// Adding to or removing from this collection notifies the view through
        /// ObservableCollection itself. Replacing it through the setter raises a property change
        /// instead.
        /// </summary>
        private ObservableCollection<ClockRoomAttendance> clockRoomAttendanceList = new ObservableCollection<ClockRoomAttendance>();
        public ObservableCollection<ClockRoomAttendance> ClockRoomAttendanceList
        {
            get { return clockRoomAttendanceList; }
            set
            {
                clockRoomAttendanceList = value;
                OnPropertyChanged("ClockRoomAttendanceList");
            }
        }

        private AttendanceStaffInfo selectEmpStaffModel;
        public AttendanceStaffInfo SelectEmpStaffModel
        {
            get { return selectEmpStaffModel; }
            set
            {
                selectEmpStaffModel = value;
                OnPropertyChanged("SelectEmpStaffModel");

            }
        }
        private ObservableCollection<EmpStaffItemInfo> empStaffList = new ObservableCollection<EmpStaffItemInfo>();
        public ObservableCollection<EmpStaffItemInfo> EmpStaffList
        {
            get { return empStaffList; }
            set
            {
                empStaffList = value;
                OnPropertyChanged("EmpStaffList");

            }
        }
        /// <summary>
        /// Holds only the page currently shown, at most ten items. LoadListBoxData replaces the
        /// whole collection on each call, so anything bound to it sees a new instance.
        /// </summary>
        private ObservableCollection<EmpStaffItemInfo> upEmpStaffList = new ObservableCollection<EmpStaffItemInfo>();
        public ObservableCollection<EmpStaffItemInfo> UpEmpStaffList
        {
            get { return upEmpStaffList; }
            set
            {
                upEmpStaffList = value;
                OnPropertyChanged("UpEmpStaffList");
            }
        }

        //处理轮播
        private ObservableCollection<EmpStaffInfo> upEmpStaffInfoList = new ObservableCollection<EmpStaffInfo>();
        /// <summary>
        /// Built in parallel with UpEmpStaffList from the same page slice, so both collections hold
        /// the same staff in the same order and with the same numbering.
        /// </summary>
        public ObservableCollection<EmpStaffInfo> UpEmpStaffInfoList
        {
            get { return upEmpStaffInfoList; }
            set
            {
                upEmpStaffInfoList = value;
                OnPropertyChanged("UpEmpStaffInfoList");
            }
        }

        private string voiceMsg;
        public string VoiceMsg
        {
            get { return voiceMsg; }
            set
            {
                voiceMsg = value;
                OnPropertyChanged("VoiceMsg");
            }
        }

        List<WordStaffInfo> wordStaffInfoList;

        private EmpStaffInfo selectEmpStaffInfoModel = null;
        public EmpStaffInfo SelectEmpStaffInfoModel
        {
            get { return selectEmpStaffInfoModel; }
            set
            {
                selectEmpStaffInfoModel = value;
                OnPropertyChanged("SelectEmpStaffInfoModel");
            }
        }

        private EmpStaffItemInfo selectEmpStaffItemModel = null;
        public EmpStaffItemInfo SelectEmpStaffItemModel
        {
            get { return selectEmpStaffItemModel; }
            set
            {
                selectEmpStaffItemModel = value;
                OnPropertyChanged("SelectEmpStaffItemModel");
            }
        }
        private int tempShowIndex = -1;

        string[] storeCustomerNames = null;
        int voiceShowType = 0;
        /// <summary>
        /// Set from the room-name display parameter when the window loads. It stays 0 when that
        /// parameter is absent.
        /// </summary>
        int roomNameAndNoShowStyle = 0;
        int waitforShowType = 0;
        /// <summary>
        /// Created in the constructor only if still null, so the SpeakCompleted handler is attached
        /// once per window instance.
        /// </summary>
        SpeechSynthesizer speechSynthersizer = null;

        string outNumber = "";
        string backWorkingNumber = "";
        string waitforWorkingNumber = "";
        string takeLeadingNumber = "";
        string changeDeskNumber = "";
        string updateDeskNumber = "";
        EmpStaffInfo selectOutEmpAll = null;
        /// <summary>
        /// Unpaged lists of every staff member that passed the filters in LoadListBoxData. Each
        /// page is sliced from these, and they are replaced by fresh copies on every load.
        /// </summary>
        List<EmpStaffInfo> empStaffModelAllList;
        List<EmpStaffItemInfo> empStaffItemAllList;
        //当前轮播项GUID
        string CurrentSerialPlayGUID = string.Empty;
        //当前已下钟员工GUID
        string CurrentReportOutGUID = string.Empty;
        //当前待钟员工GUID
        string CurrentWaitForCallGUID = string.Empty;
        //当前返钟员工GUID
        string CurrentReportInGUID = string.Empty;
        string CurrentPlayEmpNumber = string.Empty;
        string CurrentPlayEmpRoom = string.Empty;

        /// <summary>
        /// One-based number of the next page to show. With 23 staff, the first call shows items 0–9
        /// and sets this to 2. The second call shows items 10–19 and sets it to 3. The third call
        /// shows items 20–22, and because that page is short the index goes back to 1.
        /// </summary>
        int currentPageIndex = 1;
        //待下钟
        List<ClockRoomAttendance> reportOrderList = new List<ClockRoomAttendance>();
        //待重复的自动报编号
        List<string> reportAgainNumberList = new List<string>();
        //当前重复报的次数
        int i_reportNumberTime = 3;
        int closeHandlerNumber = 0;
        string currentCloseMainManage = string.Empty;
        int currentPageNumber = 0;
        //所有关联的Listbox
        Dictionary<int, ZenrarenListBoxEx> dic_ListBoxAll = new Dictionary<int, ZenrarenListBoxEx>();
        //私聊编号
        int currentChatIndex = 0;
        private AttendanceStaffInfo _currentEmpStaffModel;
        private AttendanceStaffInfo _oldEmpStaffModel;
        private AdornerLayer _adornerLayer;
        public ClockRoomManageMainWindow()
        {
            InitializeComponent();
            // A timeout of -1 waits without limit. Passing false for executeOnlyOnce re-arms the
            // wait, so every signal of the shared handle runs On_ActivateHere again, not just the
            // first.
            if (SingleInstance.FrontProgramStarted != null)
            {
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, On_ActivateHere, null, -1, false);
            }
            // Points every binding in the XAML at this window's own properties, which is what
            // makes their OnPropertyChanged calls visible to the view.
            DataContext = this;
            // Goes through the property rather than the field, so the initial radius also raises a
            // change notification.
            CornerRadius = 5;
            string callNumShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_emp_callNum_show);
            // When the call-number display parameter is "是", the classes, operation, button and
            // state grids collapse and only the employee list and info grids stay visible.
            if (callNumShow == "是")
            {
                gridClassesInfo.Visibility = System.Windows.Visibility.Collapsed;
                gridOperation.Visibility = System.Windows.Visibility.Collapsed;
                gridBtnList.Visibility = System.Windows.Visibility.Collapsed;
                gridState.Visibility = System.Windows.Visibility.Collapsed;
                gridEmpList.Visibility = System.Windows.Visibility.Visible;
                gridInfo.Visibility = System.Windows.Visibility.Visible;
            }
            //加载相应的数据到列表
            LoadListBoxData();
            #region 语音模块处理



            //初始化语音数据
            try
            {
                // Guards against creating a second synthesizer, which would also attach a second
                // completion handler.
                if (speechSynthersizer == null)
                {
                    speechSynthersizer = new SpeechSynthesizer();
                }
                // SpeakCompleted fires after an asynchronous speak call finishes, so follow-up
                // announcement logic can run from SpeechSynthesizer_SpeakCompleted.
                speechSynthersizer.SpeakCompleted += new EventHandler<SpeakCompletedEventArgs>(SpeechSynthesizer_SpeakCompleted);

            }
            catch
            { }
            PanelControlGridShow(0, false);

            #endregion
            string currentVersionNumber = PublicVariables.CurrentVersionNumberStr;
            // The version string is appended with an underscore, so a title T and version V become
            // "T_V". The result is stored in both Title and WindowTitle.
            Title = WindowTitle = Title + "_" + currentVersionNumber;

        }

        /// <summary>
        /// Called on a thread-pool thread by the registered wait. Since the wait has no timeout,
        /// timedOut is false here. BeginInvoke posts ShowActiveWindow at Background priority
        /// without blocking this thread.
        /// </summary>
        private void On_ActivateHere(object state, bool timedOut)
        {
            // This code runs on a different thread; you need to
            // switch to the UI thread to get to your GUI elements
            Application.Current.Dispatcher.BeginInvoke(
              DispatcherPriority.Background,
              new Action(() => ShowActiveWindow()));
        }

        /// <summary>
        /// 获取最上层的Window
        /// </summary>
        private Window GetLastestWindow(Window window)
        {
            // Walks down ownership by always taking the last owned window. If A owns B and C, and
            // C owns D, the result is D. Recursion stops at the first window that owns none.
            var ownedWindows = window.OwnedWindows;
            if (ownedWindows == null || ownedWindows.Count == 0)  //若当前ownedwindow为 null 代表当前window下面已经没有下一层的window存在了！
            {
                return window;
            }
            var lastIndex = ownedWindows.Count - 1;
            var lastWindow = ownedWindows[lastIndex];

            return GetLastestWindow(lastWindow);
        }

        /// <summary>
        /// 修改列表的数据
        /// </summary>
        private void LoadListBoxData()
        {
            // Empties the bound page collections before the rebuild, so the view does not keep
            // showing stale rows while the data is gathered.
            UpEmpStaffList.Clear();
            UpEmpStaffInfoList.Clear();
            List<EmpStaffInfo> empStaffModelAllLister = new List<EmpStaffInfo>();
            List<EmpStaffItemInfo> empStaffItemAllLister = new List<EmpStaffItemInfo>();
            // All employees come from EmployeeManager. Each one is then filtered and wrapped
            // twice, once as EmpStaffInfo and once as EmpStaffItemInfo.
            List<emp_staff_info> empStaffInfoModelList = EmployeeManager.Instance.GetEmployeeInfoModelsList();
            if (empStaffInfoModelList != null && empStaffInfoModelList.Count > 0)
            {
                EmpStaffInfo empStaffModel;
                EmpStaffItemInfo empStaffItemInfo;
                int i = 0;
                foreach (emp_staff_info item in empStaffInfoModelList)
                {
                    //暂放
                    if (item.t_alone_time != null && item.t_alone_time.HasValue)
                    {

                        // Staff whose t_alone_time has a value are left out of both lists and do
                        // not use up a number.
                        continue;
                    }

                    empStaffModel = new EmpStaffInfo();
                    empStaffItemInfo = new EmpStaffItemInfo();
                    // Staff with no matching prestore item are also skipped, and only then is the
                    // counter advanced.
                    var itemModel = BillsManager.Instance.GetPrestoreItemModel(item.v_prestore_item_key);//获取预存项目
                    if (itemModel != null)
                    {
                        // Because i counts only the staff that are kept, Num and No run 1, 2, 3
                        // and onward across the whole list rather than restarting on each page.
                        i++;
                        empStaffModel.StaffInfo = item;
                        empStaffModel.ItemInfo = itemModel;
                        // Serve states 0 to 6 map to display labels, with 0 giving an empty label.
                        // Any other value leaves TypeName at its default.
                        if (item.i_serve_state == 0)
                        {
                            empStaffModel.TypeName = "";
                        }
                        else if (item.i_serve_state == 1)
                        {
                            empStaffModel.TypeName = "在钟";
                        }
                        else if (item.i_serve_state == 2)
                        {
                            empStaffModel.TypeName = "待钟";
                        }
                        else if (item.i_serve_state == 3)
                        {
                            empStaffModel.TypeName = "已下钟";
                        }
                        else if (item.i_serve_state == 4)
                        {
                            empStaffModel.TypeName = "已返钟";
                        }
                        else if (item.i_serve_state == 5)
                        {
                            empStaffModel.TypeName = "已脱节";
                        }
                        else if (item.i_serve_state == 6)
                        {
                            empStaffModel.TypeName = "机动车";
                        }
                        // Time records the moment of this load, not when the staff member's state
                        // changed. The item copy reuses the same value.
                        empStaffModel.Time = DateTime.Now;
                        empStaffModel.Num = i;
                        empStaffModelAllLister.Add(empStaffModel);
                        // A gender value of 1 gives "先生", and any other value gives "女士".
                        empStaffItemInfo.Gender = item.i_gender == 1 ? "先生" : "女士";
                        empStaffItemInfo.No = i;
                        empStaffItemInfo.StaffInfoModel = item;
                        empStaffItemInfo.StateColor = "#4b4b4b";
                        // The staff member already selected keeps a green state colour across
                        // reloads, matched by pk. All others get the grey default.
                        if (SelectEmpStaffItemModel != null && SelectEmpStaffItemModel.StaffInfoModel.pk == item.pk)
                        {
                            empStaffItemInfo.StateColor = "#388206";
                        }
                        empStaffItemInfo.Time = empStaffModel.Time;
                        empStaffItemInfo.RoomName = itemModel.v_room_name;
                        empStaffItemAllLister.Add(empStaffItemInfo);
                    }
                }
            }
            else
            {
                // When no employees come back, the bound voice message is cleared.
                VoiceMsg = "";
            }
            // Copies are taken so the paging below works on stable lists, separate from the
            // temporary builders.
            empStaffModelAllList = new List<EmpStaffInfo>(empStaffModelAllLister);
            empStaffItemAllList = new List<EmpStaffItemInfo>(empStaffItemAllLister);

            // For page index 2 this skips 10 items and takes the next 10. If fewer remain, the
            // page is simply short.
            UpEmpStaffInfoList = new ObservableCollection<EmpStaffInfo>(empStaffModelAllList.Skip((currentPageIndex - 1) * 10).Take(10).ToList());
            UpEmpStaffList = new ObservableCollection<EmpStaffItemInfo>(empStaffItemAllList.Skip((currentPageIndex - 1) * 10).Take(10).ToList());
            // The index moves forward before the check below, so the check tests the start of the
            // next page. With 20 staff, showing page 2 raises the index to 3, and (3−1)×10 = 20 ≥
            // 20 sends it back to 1.
            currentPageIndex++;
            // The index falls back to 1 after a short page or once every staff member has been
            // shown, so a total that is a multiple of ten never yields an empty page.
            if (UpEmpStaffInfoList == null || UpEmpStaffInfoList.Count < 10 || (currentPageIndex - 1) * 10 >= empStaffModelAllList.Count)
            {
                currentPageIndex = 1;
            }
            // The rebuilt lists hold new objects, so the selection is looked up again by v_no and
            // reassigned to the matching new instance. If that staff member is gone, the old
            // selection stays as it was.
            if (selectOutEmpAll != null)
            {
                var empStaffModelExist = empStaffModelAllList.FirstOrDefault(m => m.StaffInfo.v_no == selectOutEmpAll.StaffInfo.v_no);
                if (empStaffModelExist != null)
                {
                    SelectEmpStaffInfoModel = empStaffModelExist;
                }
            }
        }
        /// <summary>
        /// 窗口加载时读取参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The items type defaults to 0 when its device setting is absent. A non-numeric
                // value makes int.Parse throw, and the surrounding catch then ends the handler
                // before the later settings are read.
                int type = 0;
                var itemsType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
                if (itemsType != null)
                {
                    type = int.Parse(itemsType);
                }
                var itemsTypeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_Items_type_show);

                // When the broadcast-times parameter is present, it replaces the default repeat
                // count of 3.
                var playTimes = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_broadcast_times);
                if (playTimes != null)
                {
                    this.i_reportNumberTime = playTimes.ConvertStringToInt();
                }
                var roomNameTypeshow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_roomname_show);
                if (roomNameTypeshow != null)
                {
                    this.roomNameAndNoShowStyle = roomNameTypeshow.ConvertStringToInt();
                }
                var waitFoeWork = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_waitfor_clock);
                // The dispatch-sequence button is shown only when the wait-for-clock parameter is
                // "是". Otherwise it keeps its XAML visibility.
                if (waitFoeWork == "是")
                {
                    btnDispatchSequence.Visibility = System.Windows.Visibility.Visible;
                }

                // Loads products using the numeric type and the type string read above, so those
                // settings must be read first.
                CommodityManger.loadAllProductInfoList(type, itemsTypeStr, false);

                ZenrarenViewModelClass.Instance.GetEmpLevelListModel();
                //消息的发送者
                Dispatcher.BeginInvoke(new Action(OnLeaderMessageAndSpeak), null);

                ZenrarenTextBoxExNo.Focus();
                // Registers this window as the shared main view once loading has reached this
                // point.
                PublicVariables.MainView = this;
                Task.Factory.StartNew(() =>
                {
                });

            }
            catch
            {
            }

        }
    }
}
