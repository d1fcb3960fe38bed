/*
 * Front-desk window that shows the hotel's rooms and keeps them current. The constructor appends
 * the version to the title, loads the commodity cache, and listens for another program instance
 * starting so it can bring its own window forward. The Loaded handler loads rooms, types, areas
 * and room states, and hooks up the toolbar delegates and drag-to-scroll. It then counts online
 * guests and starts a 5-second room refresh timer and a one-minute billing timer. The static
 * allRoomModelList is shared by the billing tick and the online count, and the bindable properties
 * raise OnPropertyChanged so XAML bindings follow them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using FenteTia.Template;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.GuestRoomControl;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        public GuestRoomManagerWinodw()
        {
            // InitializeComponent must run first, so that Title already holds the XAML value when
            // the version is appended; for example, "Rooms" with version "1.0" becomes "Rooms_1.0"
            // in both Title and WindowTitle.
            InitializeComponent();
            if (SingleInstance.FrontProgramStarted is not null)
            {
                // The timeout of -1 means wait forever, and executeOnlyOnce false keeps the
                // registration active, so every signal of the handle runs OnFrontProgramStarted on
                // a thread-pool thread.
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, OnFrontProgramStarted, null, -1, false);
            }
            var versionNumberStr = PublicVariables.CurrentVersionNumberStr;
            Title = WindowTitle = Title + "_" + versionNumberStr;
            CommodityManger.LoadItemsInfo(false, false);// 获取缓存商品信息
        }

        //When another process is trying to run, this function is called by a thread from ThreadPool  
        private void OnFrontProgramStarted(object? state, bool timedOut)
        {
            // The callback runs on a pool thread, so window work has to be marshalled to the UI
            // dispatcher; Background priority lets pending input and rendering finish first.
            // timedOut is always false because the wait has no timeout.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(ActivateCurrentShowWindow));
        }

        /// <summary>
        /// 获取最上层的子窗体
        /// </summary>
        private Window GetTopOwnedWindow(Window window)
        {
            // Recurses through the last entry of each OwnedWindows collection. If the main window
            // owns A and B, and B owns C, the result is C; a window that owns nothing returns
            // itself.
            WindowCollection ownedWindows = window.OwnedWindows;
            if (ownedWindows == null || ownedWindows.Count == 0)
            {
                return window;
            }
            return GetTopOwnedWindow(ownedWindows[ownedWindows.Count - 1]);
        }

        #region 绑定属性

        /// <summary>
        /// Static, so every instance of this window shares it, and it stays null until rooms are
        /// loaded; _CalcOnlineMemberCount counts zero people while it is null.
        /// </summary>
        public static List<RoomInforClass> allRoomModelList;

        ObservableCollection<GuestRoomStateClass> _guestRoomStateClass = new ObservableCollection<GuestRoomStateClass>();
        /// <summary>
        /// Each setter replaces the whole collection and raises a change under the property's name,
        /// so bindings re-read it; the name strings must match the property names exactly, or the
        /// binding will not update.
        /// </summary>
        public ObservableCollection<GuestRoomStateClass> GuestRoomStateList
        {
            get { return _guestRoomStateClass; }
            set
            {
                _guestRoomStateClass = value;
                this.OnPropertyChanged("GuestRoomStateList");
            }
        }


        GuestRoomStateClass _selectGuestRoomStateModel;
        public GuestRoomStateClass SelectGuestRoomStateModel
        {
            get { return _selectGuestRoomStateModel; }
            set
            {
                _selectGuestRoomStateModel = value;
                this.OnPropertyChanged("SelectGuestRoomStateModel");
            }
        }

        ObservableCollection<RoomAreaClass> _roomAreaClass = new ObservableCollection<RoomAreaClass>();
        public ObservableCollection<RoomAreaClass> RoomAreaClassList
        {
            get { return _roomAreaClass; }
            set
            {
                _roomAreaClass = value;
                this.OnPropertyChanged("RoomAreaClassList");
            }
        }
        RoomAreaClass _selectRoomAreaModel;

        public RoomAreaClass SelectRoomAreaModel
        {
            get { return _selectRoomAreaModel; }
            set
            {
                _selectRoomAreaModel = value;
                this.OnPropertyChanged("SelectRoomAreaModel");
            }
        }
        ObservableCollection<RoomTypeClass> _roomTypeClass = new ObservableCollection<RoomTypeClass>();
        public ObservableCollection<RoomTypeClass> RoomTypeClassList
        {
            get { return _roomTypeClass; }
            set
            {
                _roomTypeClass = value;
                this.OnPropertyChanged("RoomTypeClassList");
            }
        }

        RoomTypeClass _selectRoomTypeModel;

        public RoomTypeClass SelectRoomTypeModel
        {
            get { return _selectRoomTypeModel; }
            set
            {
                _selectRoomTypeModel = value;
                this.OnPropertyChanged("SelectRoomTypeModel");
            }
        }
        ObservableCollection<RoomInforClass> _roomInforClass = new ObservableCollection<RoomInforClass>();
        public ObservableCollection<RoomInforClass> RoomInforClassList
        {
            get { return _roomInforClass; }
            set
            {
                _roomInforClass = value;
                this.OnPropertyChanged("RoomInforClassList");
            }
        }

        int _onlineMemberCount;
        /// <summary>
        /// 在线人数（在住客房的入住登记人数）
        /// </summary>
        public int OnlineMemberCount
        {
            get { return _onlineMemberCount; }
            set
            {
                _onlineMemberCount = value;
                this.OnPropertyChanged("OnlineMemberCount");
            }
        }

        RoomInforClass _selectRoomInfo;

        public RoomInforClass SelectRoomInfo
        {
            get { return _selectRoomInfo; }
            set
            {
                _selectRoomInfo = value;
                this.OnPropertyChanged("SelectRoomInfo");
            }
        }


        List<OccupancyTypeClass> _occupancyTypeClassList = new List<OccupancyTypeClass>();

        /// <summary>
        /// Unlike the other lists this is a plain List, so adding or removing items in place does
        /// not notify bindings; only assigning a new list through this setter does.
        /// </summary>
        public List<OccupancyTypeClass> OccupancyTypeClassList
        {
            get { return _occupancyTypeClassList; }
            set
            {
                _occupancyTypeClassList = value;
                this.OnPropertyChanged("OccupancyTypeClassList");
            }
        }

        /// <summary>
        /// Starts as an empty instance rather than null, so bindings to its members resolve before
        /// any occupancy type is chosen.
        /// </summary>
        OccupancyTypeClass _selectOccupancyType = new OccupancyTypeClass();

        public OccupancyTypeClass SelectOccupancyType
        {
            get { return _selectOccupancyType; }
            set
            {
                _selectOccupancyType = value;
                this.OnPropertyChanged("SelectOccupancyType");
            }
        }

        List<GarviTro.base_room_Info> roomAllList = new List<GarviTro.base_room_Info>();


        Storyboard stRoomFirstH;
        DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFramesRoomFirstH;

        #endregion

        #region 成员变量


        private RoomInforClass _RoomInfo;
        private GuestRoomStateClass _guestRoomState;
        private RoomAreaClass _roomAreaClassClass;
        private RoomTypeClass _roomTypeClassClass;
        private Point _startPoint = new Point();
        private DispatcherTimer timerDispatcher;
        /// <summary>
        /// 房间定时刷新（鼠标在房间区域时暂停）
        /// </summary>
        private DispatcherTimer regularUpdateTimer;
        double _lastTimeScrollOffset = 0;
        int mouseOffsetNum = 0;
        int mouseToRemOffsetNum = 0;
        /// <summary>
        /// Starts as null; the ! only silences nullable-reference warnings and assigns nothing
        /// real.
        /// </summary>
        RoomInforClass _checkOutRoomInfo = null!;
        #endregion

        #region 初始化
        /// <summary>
        /// 窗体加载完成
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Routes the base window's refresh button to OnRefreshClick, which reloads only the
            // room list.
            RefreshClickEvent = OnRefreshClick;
            DoubleScreenManager.ShowDoubleScreenView();
            GetRsRoomList();
            GetAllRoomTypeList();
            GetAllRoomAreaList();
            LoadRoomState();
            // The combo boxes are set to their first item only after the room lists and states
            // above have loaded.
            cmbTouristSource.SelectedIndex = 0;
            cmbOccupancyType.SelectedIndex = 0;
            LoadHourRoomStatus();

            // The delegate fields are assigned through the control types, so the toolbar and
            // top-bar clicks are routed to this window instance.
            GuestRoomToolBarUCtrl.roomToolBarDalegate = new GuestRoomToolBarUCtrl.GuestRoomToolBarDalegate(_ButtonSearchClick);
            RoomTopUCtrl.roomTopBarDalegate = new VeltaVia.Views.FrontDeskViews.RoomControls.RoomTopUCtrl.RoomTopBarDalegate(_RoomTopBarClick);
            _whiteableGridItemMouseEvent();

            // Computed once here; the figure only changes when _CalcOnlineMemberCount is called
            // again.
            _CalcOnlineMemberCount();//计算在线人数

            _SpeechAdvertisement();
            ReserveGuestRoomManager.StartCheckReserveInfoTimer();
            _RoomBillTimerLoad();
            SchedulingWorkManager.LoadWorkInfoThread();
            // Published last, after the window's setup calls have run.
            PublicVariables.MainView = this;

            #region 获取Boss信息
            // The status bar's shop/boss information refresh runs on a pool thread and is not
            // awaited; Loaded returns before it finishes and any exception stays inside the task.
            Task.Factory.StartNew(() => {
                WelleNorServerHelper.RefreshReadBossMessage?.Invoke();
            });
            #endregion
        }


        #endregion

        /// <summary>
        /// 窗口刷新按钮：重新加载客房
        /// </summary>
        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Types, areas and room states are not reloaded, only the room list.
            GetRsRoomList();
        }

        #region 登陆成功初始化系统服务和计时器

        /// <summary>
        /// 计时器,一分钟获取一次
        /// </summary>
        private void _RoomBillTimerLoad()
        {
            DispatcherTimer timer = new DispatcherTimer();
            // 60000 ms is one minute. The timer is held only in this local, but a running
            // DispatcherTimer is kept alive by its dispatcher, and its ticks run on the UI thread.
            timer.Interval = TimeSpan.FromMilliseconds(60000);
            timer.Tick += new EventHandler(_timerRoomBillTick);
            timer.Start();
        }
        private void _timerRoomBillTick(object sender, EventArgs e)
        {
            // Passes the shared static list as it is at each tick, so billing works on whatever
            // rooms were last loaded.
            VeltaVia.Modules.GuestRoomRuleManager.GuestRoomHourChargingManager.GuestRoomBillInfo(allRoomModelList);
        }

        /// <summary>
        /// 计算在线人数：在住客房（i_status 1）按账单号取入住登记，人数相加
        /// </summary>
        private void _CalcOnlineMemberCount()
        {
            int count = 0;
            if (allRoomModelList != null)
            {
                // Rooms need both i_status 1 and a non-empty v_dd_no. For example, two such rooms
                // with 2 and 1 check-in records give 3. A room with an empty v_dd_no is skipped
                // even when its i_status is 1.
                foreach (RoomInforClass room in allRoomModelList.Where(p => p.RoomInfoModel.i_status == 1 && !string.IsNullOrEmpty(p.RoomInfoModel.v_dd_no)))
                {
                    // One data query per qualifying room, made synchronously on the calling
                    // thread; when called from Loaded, that is the UI thread.
                    List<GarviTro.guest_room_checking_in_info> guests = GarviTro.BLL.BaseDataManagement.GuestRoomManager.Instance.GetDdNoGuestRoomInfoModelList(room.RoomInfoModel.v_dd_no);
                    if (guests != null)
                    {
                        // A null result adds nothing, so it counts the same as a room with no
                        // registered guests.
                        count += guests.Count;
                    }
                }
            }
            OnlineMemberCount = count;
        }

        /// <summary>
        /// 房间区域按住左键上下拖动时滚动房间列表（触屏前台）：_startPoint 为上一位置，mouseToRemOffsetNum 为本次移动量，mouseOffsetNum 为本次按下后的累计拖动距离
        /// </summary>
        private void _whiteableGridItemMouseEvent()
        {
            RoomPanel.PreviewMouseLeftButtonDown += (sender, e) =>
            {
                // Each new press resets the accumulated distance and takes the press point as the
                // reference for the first move.
                _startPoint = e.GetPosition(RoomPanel);
                mouseOffsetNum = 0;
            };
            RoomPanel.PreviewMouseMove += (sender, e) =>
            {
                // Moves without the left button held are ignored, so hovering never scrolls.
                if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                {
                    return;
                }
                Point point = e.GetPosition(RoomPanel);
                // Dragging up from Y 200 to Y 170 gives +30, which scrolls the list down by 30 so
                // the content follows the pointer. Moving up 30 and then down 10 leaves
                // mouseOffsetNum at 40, because it adds absolute values.
                mouseToRemOffsetNum = (int)(_startPoint.Y - point.Y);
                mouseOffsetNum += Math.Abs(mouseToRemOffsetNum);
                RoomPanel.ScrollToVerticalOffset(RoomPanel.VerticalOffset + mouseToRemOffsetNum);
                // Resetting the reference point makes each move event scroll only by the distance
                // since the previous event, not since the press.
                _startPoint = point;
            };
        }


        private void _SpeechAdvertisement()
        {
            DispatcherTimer timer = new DispatcherTimer();
            // Kept in a field, unlike the billing timer, so the window holds a reference to this
            // 5-second timer.
            regularUpdateTimer = timer;
            timer.Interval = TimeSpan.FromMilliseconds(5000);
            timer.Tick += new EventHandler(_timerTickNOw);
            timer.Start();
        }
        private void _timerTickNOw(object sender, EventArgs e)
        {
            // Runs on the UI thread every 5 seconds while the timer is running.
            ReFreshTables();
        }
        #endregion

        #region 顶部菜单及右键菜单的客房操作
        /// <summary>
        /// 顶部菜单交给本窗口处理的项：预约登记（G115）、预约管理（G116）
        /// </summary>
        /// <param name="topBtnName">菜单项名</param>
        private void _RoomTopBarClick(string topBtnName)
        {
            // Only these two menu names are handled here; any other name falls to default and does
            // nothing.
            switch (topBtnName)
            {
                case "ServeBook":
                    btn_click_event("G115");
                    break;
                case "ServeBookManage":
                    btn_click_event("G116");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 客房新开：为选中的客房办理入住
        /// </summary>
        private void AddGuestRoom()
        {
            // Reuses the context-menu path with the check-in key, so a new room opening and a
            // right-click check-in go through one handler.
            RightClick_Checked("guestroom_CheckIn");
        }

        /// <summary>
        /// 刷新后重新生成到期、脏房、预订的提醒
        /// </summary>
        private void AddPopup()
        {
            // Only rebuilds the reminders; LoadingCommpent does this too and also calls RunAdd.
            InitRoomRemind();
        }

        /// <summary>
        /// 加载提醒滚动条
        /// </summary>
        private void LoadingCommpent()
        {
            InitRoomRemind();
            RunAdd();
        }

        /// <summary>
        /// 加载客房类型和区域
        /// </summary>
        private void InitGuestRoomManagerWindowSetting()
        {
            // Performs the same two loads as the Loaded handler, without reloading the rooms
            // themselves.
            GetAllRoomTypeList();
            GetAllRoomAreaList();
        }

        /// <summary>
        /// 加载左侧的客房状态列表
        /// </summary>
        private void LoadCacheRoomInfoTreeView()
        {
            LoadRoomState();
        }
        #endregion
    }
}
