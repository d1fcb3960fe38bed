/*
 * Runs the front-desk window that lists hand records and shows the selected one's bill and item
 * panes. It turns toolbar clicks, shortcut keys, list selections and smart-lock reads into dialogs
 * or into opening, booking and checkout calls. Nearly every path ends in updataHandBillsDataShow,
 * which refreshes the list and feeds the current selection back through OnSelectHandHandle with
 * isNavEvent true, so the side panes follow the selection. State is shared through static
 * PublicVariables and PublicDelegate members, two static timers (5 s list refresh, 30 s deposit
 * refresh) and the isNavExpanded/Navwidth pair that WindowBase_Loaded restores from saved
 * settings. Loaded wires the toolbar, selection and smart-lock callbacks, and confirmed exits,
 * confirmed closing and Closed all begin a server logout and end the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.VersionManager;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.RulesManager;
using ElmeVia.Modules.SchedulingManager;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.ClockTelegraph;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.Enums;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.ItemsManager;
using VeltaVia.Modules.LockHandManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.FrontDeskViews.AlarmStatusInquire;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using VeltaVia.Views.FrontDeskViews.CommodityExpend;
using VeltaVia.Views.FrontDeskViews.DocumentsQuery;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.HandOverWork;
using VeltaVia.Views.FrontDeskViews.MeteringConsumption;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;


namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// HandManagementFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandManagementFrontMainWindow : WindowBase
    {


        #region 变量

        /// <summary>
        /// 导航栏是否展开
        /// </summary>
        private bool isNavExpanded = true;

        /// <summary>
        /// 定时刷新手牌押金
        /// </summary>
        public static DispatcherTimer timerHandDeposit;
        /// <summary>
        /// 定时刷新手牌单
        /// </summary>
        public static DispatcherTimer timerDispatcher;

        /// <summary>
        /// 导航控件的宽度 用来保存之前的宽度
        /// </summary>
        int Navwidth = 420;

        /// <summary>
        /// Records which window opened this one. btnCloseHandUI reads it: FromGuestRoomMode returns
        /// to the guest-room window when that window exists, and any other value, including this
        /// default, goes to the room-table window.
        /// </summary>
        public EnumsHelper.HandManagerFrom EHandManagerFrom = EnumsHelper.HandManagerFrom.FromFrontRoomMode;

        #endregion
        #region 构造

        /// <summary>
        /// Builds the window, hooks the single-instance wake-up signal, sets the title when
        /// GetTitleByPattern yields one and loads item data. Handler wiring, timers and layout
        /// restore wait for WindowBase_Loaded.
        /// </summary>
        public HandManagementFrontMainWindow()
        {
            InitializeComponent();

            //绑定监听事件
            if (SingleInstance.FrontProgramStarted != null)
            {
                // With a timeout of -1 and executeOnlyOnce false, the callback waits without limit
                // and runs again every time FrontProgramStarted is signalled. It runs on a pool
                // thread, so the work is posted to the UI dispatcher, because windows can only be
                // touched there.
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.FrontProgramStarted, delegate
                 {
                     Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                     {
                         // The window to raise is PublicVariables.CurrentShowWindow when it is
                         // set, otherwise this window. From there it follows the owned-window
                         // chain, so a dialog open over the main window comes forward instead of
                         // the window beneath it.
                         Window TopWindow = null;
                         Window OldTopWindow = null;
                         if (PublicVariables.CurrentShowWindow != null)
                         {
                             TopWindow = PublicVariables.CurrentShowWindow;
                         }
                         else
                         {
                             TopWindow = this;
                         }
                         OldTopWindow = GetOwnOldWindow(TopWindow);
                         // GetOwnOldWindow returns its argument when nothing is owned, so this
                         // fallback only keeps OldTopWindow equal to TopWindow in that case.
                         if (OldTopWindow == null)
                         {
                             OldTopWindow = TopWindow;
                         }

                         if (OldTopWindow != null)
                         {
                             // This window is restored from minimized before the target is raised,
                             // whichever window the target turns out to be.
                             if (this.WindowState == WindowState.Minimized)
                             {
                                 this.WindowState = WindowState.Normal;
                             }
                             // Topmost is set true, the window is activated, and Topmost is then
                             // set back to false. This lifts the window above others once without
                             // leaving it pinned on top.
                             OldTopWindow.Topmost = true;
                             OldTopWindow.ShowInTaskbar = true;
                             OldTopWindow.Visibility = Visibility.Visible;
                             OldTopWindow.Activate();
                             OldTopWindow.Topmost = false;
                         }
                     }));

                 }, null, -1, false);
            }



            string CurrentVSersionstr = PublicVariables.CurrentVersionNumberStr;
            //根据软件类型，修改窗体标题
            string strTitle = GetTitleByPattern();

            // GetTitleByPattern returns an empty string for versions it does not handle. In that
            // case the title from the markup is kept.
            if (!string.IsNullOrEmpty(strTitle))
            {
                this.Title = this.WindowTitle = strTitle;
            }
            // Item data is loaded at construction, before Loaded wires any handler that may use
            // it.
            CommodityManger.LoadItemsInfo(false, false);

        }
        #endregion


        #region 获取最小化的父窗体
        /// <summary>
        /// 获取最小化的父窗体
        /// </summary>
        /// <param name="topWindow"></param>
        /// <returns></returns>
        Window GetOwnOldWindow(Window topWindow)
        {
            // Walks down owned windows: it takes the last entry of OwnedWindows and repeats until
            // it reaches a window that owns nothing. Example: main owns A and B, and B owns C, so
            // the result is C. A window without owned windows is returned as is, so the result is
            // never null for a non-null argument.
            var list = topWindow.OwnedWindows;      //返回最小化窗体的集合

            if (list == null || list.Count == 0)
            {
                return topWindow;
            }

            int index = list.Count - 1;
            System.Windows.Window OwnerWindow = list[index];
            return GetOwnOldWindow(OwnerWindow);
        }
        #endregion

        #region 导航栏 扩展和收缩
        /// <summary>
        /// 导航栏 扩展和收缩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCollapseNav_Click(object sender, RoutedEventArgs e)
        {
            #region  操作
            //关闭
            if (isNavExpanded)
            {
                // To collapse, the flag is cleared first so OnSelectHandHandle stops loading the
                // hidden bill and item panes. The splitter is disabled and the column set to 0 px.
                // "1" is saved under i_hand_view_nav_hide so that WindowBase_Loaded starts
                // collapsed next time.
                isNavExpanded = false;

                SplitterLeftRight.IsEnabled = false;

                this.ColumnWidth.Width = new GridLength(0, GridUnitType.Pixel);
                gridNav.Visibility = Visibility.Collapsed;
                btnCollapseNav.Visibility = Visibility.Visible;
                btnVisibleNav.Visibility = Visibility.Collapsed;

                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_view_nav_hide, "1");

            }
            else
            {
                // To expand, "0" is saved and the last width is restored. Navwidth is used when it
                // is positive; otherwise 420 px is the fallback.
                isNavExpanded = true;
                SplitterLeftRight.IsEnabled = true;

                gridNav.Visibility = Visibility.Visible;
                btnCollapseNav.Visibility = Visibility.Collapsed;
                btnVisibleNav.Visibility = Visibility.Visible;

                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_view_nav_hide, "0");

                if (Navwidth > 0)
                {
                    this.ColumnWidth.Width = new GridLength(Navwidth, GridUnitType.Pixel);
                }
                else
                {
                    this.ColumnWidth.Width = new GridLength(420, GridUnitType.Pixel);
                }

                //点击显示 重新绑定显示
                if (handListUserControl != null && handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                {
                    // Selection changes did not refresh the panes while they were collapsed, so
                    // the current hand is pushed to them again on expand.
                    base_hand_info handData = handListUserControl.SelectProductInfoData.HandData;
                    handBillsControl.getHandBillDataInfo(handData);
                    handTypeListsControl.getHandItemsInfo(handData);
                }

            }
            #endregion

            //设置输入焦点
            handListUserControl.txtCommoditySearch.GetFocus();
        }

        #endregion

        /// <summary>
        /// 手牌管理界面加载成功后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //使用软件渲染
            try
            {
                // Forces software rendering for this window's HWND. Any failure, such as no
                // presentation source yet, is swallowed and default rendering stays.
                HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
                HwndTarget hwndTarget = source.CompositionTarget;
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            catch { }

            // The base window's refresh action is pointed at a base-data reload.
            this.RefreshClickEvent = (s, a) => VeltaVia.Modules.BCCallManager.ReloadBaseData();
            ResizeFrontMainWindow();
            DoubleScreenManager.ShowDoubleScreenView();
            // In the foot-tech helper pattern the standard toolbar is swapped for
            // footTechHelpControl, whose buttons route to FootTechHelpControlHandle.
            // WrapPanelShuKa is shown only for the Foot_servrice_Assistant version.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                this.handToolsControl.Visibility = Visibility.Collapsed;
                this.footTechHelpControl.Visibility = Visibility.Visible;
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Foot_servrice_Assistant)
                {
                    WrapPanelShuKa.Visibility = Visibility.Visible;
                }
                footTechHelpControl.btnBatnCenter.Visibility = Visibility.Visible;
                footTechHelpControl.btnHelperOperation.Visibility = Visibility.Visible;

            }
            #region 加载导航栏宽度 为了能保存用户上次的位置

            //站点编号
            string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

            // The saved navigation width is looked up by setting key and site number, and the site
            // is resolved from this machine's MAC address, so each station keeps its own width.
            // Example: a stored "380" gives a 380 px column, while no stored value keeps the 420
            // default and a stored "0" is reset to 420.
            string strPattern_panel_body_right_width = FrontOfficeParameterSetting.i_hand_pattern_panel_body_right_width;

            string strWidthValue = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(strPattern_panel_body_right_width, siteNo);
            if (!string.IsNullOrEmpty(strWidthValue))
            {
                Navwidth = int.Parse(strWidthValue);
            }

            //有可能取不到导航栏的宽度 所以做默认的值
            if (Navwidth == 0)
            {
                Navwidth = 420;
            }

            // This width can still be overridden further down, once i_hand_view_nav_hide is read.
            this.ColumnWidth.Width = new GridLength(Navwidth, GridUnitType.Pixel);

            #endregion

            //加载快捷键
            ShortCutKeysToolStripManager.loadToolStripShortCutKeys();

            //界面有些需要快捷键的按钮 显示
            handToolsControl.loadShortcutKeyText();

            // Shortcut captions depend on the keys that loadToolStripShortCutKeys loaded just
            // above.
            handListUserControl.LoadShortcutKeyText();

            //动态加载 手牌单
            updataHandBillsDataShow();

            //添加选中的方法
            handListUserControl.delegateSelectedEvent = new HandManagementControls.HandListUserControl.OnSelectedEventDelegate(OnSelectHandHandle);

            // The smart-lock read callback is one static delegate slot, and this assignment points
            // lock reads at this window. The timer tick, window activation and each read re-create
            // it when they find it null.
            PublicDelegate.ReadSmartLockCompletedEvent = new PublicDelegate.ReadSmartLockEventDelegate(OnReadSmartLockCompletedEvent);

            //添加工具栏的方法
            handToolsControl.handToolBarDalegate = new HandManagementControls.HandToolsControl.HandToolBarDalegate(HandToolBarHandle);
            // The toolbar and the list control share HandToolBarHandle, so a button tag behaves
            // the same wherever it is raised.
            handListUserControl.handToolBarDalegate = new HandManagementControls.HandListUserControl.HandToolBarDalegate(HandToolBarHandle);

            footTechHelpControl.footTechHelpDalegate = new HandManagementControls.FootTechHelpControl.FootTechHelpDalegate(FootTechHelpControlHandle);

            //启动实时更新手牌的定时器
            InitTimerDispatcherUpDataHand();

            //启动自动下钟
            VeltaVia.Modules.EmpManage.VoluntarilyLowerClockManager.Instance.EmpArrivalLowerClockTimer();

            handListUserControl.txtCommoditySearch.GetFocus();

            //自动叫钟
            ClockAutomaticCallBellManager.AddAutomaticCallBellClick();

            //项目语音播报定时器
            ItemVoiceBroadcastManager.ItemVoiceBroadcastTimer();

            PaymentRuleRemindManager.Instance.AddDispatcherTimerRule();


            // A local setting of "0" switches the window to normal state, undoing the maximize
            // that ResizeFrontMainWindow may have applied. Any other value keeps the current
            // state.
            string uplocaloption = FrontOfficeParameterSetting.GetLoaclMacParamSetting(FrontOfficeParameterSetting.i_front_view_max);
            if (uplocaloption == "0")
            {
                this.WindowState = WindowState.Normal;
            }

            string versionstr = PublicVariables.CurrentVersionNumberStr;

            SchedulingWorkManager.LoadWorkInfoThread();

            //加载弹出解锁
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {

                // In the lobby and foot-tech patterns, a setting of "1" shows a modal lock screen
                // right after login. The auto-order check below runs only after that screen
                // closes.
                string strLoginAfterLock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_login_lock_screen);

                if (strLoginAfterLock == "1")
                {
                    LockScreenWindow ws = new LockScreenWindow();
                    ws.Owner = PublicVariables.CurrentWindow;
                    ws.ShowDialog();

                    #region 自动下单

                    // The auto-order check applies only when all of these hold: the logged-in user
                    // is not a CurrentLoginMinister login, has a prestore item key and a
                    // t_alone_time, and i_uclock_order is "1".
                    string uClockLogin = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order);

                    //判断登录强制解锁到点自动下单
                    if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null && !string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) && PublicVariables.CurrentLoginEmp.t_alone_time != null && uClockLogin == "1")
                    {
                        // The prestore record names either a hand number (v_sp_no) or a room
                        // number (v_room_no). The hand number wins when both are set, and a number
                        // that resolves to no record books nothing.
                        var result = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);

                        if (result != null)
                        {
                            if (!string.IsNullOrEmpty(result.v_sp_no))
                            {
                                var handModel = HandManager.Instance.GetHandInfoModelToNo(result.v_sp_no);
                                if (handModel != null)
                                {
                                    OperateShowManager.HandConsumptionBooked(handModel, null, false);
                                }
                            }
                            else if (!string.IsNullOrEmpty(result.v_room_no))
                            {
                                var roomModel = RoomInfoManager.Instance.getCzzlLbModelByNo(result.v_room_no);
                                if (roomModel != null)
                                {
                                    OperateShowManager.HandConsumptionBooked(null, roomModel, false);
                                }
                            }
                        }

                    }
                    #endregion
                }
            }

            //定时刷新手牌押金
            InitTimerHandDeposit();


            PublicDelegate.SetSelectHandInfoEvent = new PublicDelegate.SetSelectHandInfoEventDelegate(OnSetSelectHandInfoEvent);


            //加载界面实例
            PublicVariables.MainView = this;

            //通过配置 判断导航栏的显示状况
            string strHide = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_view_nav_hide);
            // The saved hide flag is applied last and overrides the width set above. "1" collapses
            // the column with the same control states as btnCollapseNav_Click. Any other value
            // expands it to Navwidth, or to 420 px when Navwidth is 0.
            if (strHide == "1")
            {
                this.ColumnWidth.Width = new GridLength(0, GridUnitType.Pixel);
                isNavExpanded = false;
                SplitterLeftRight.IsEnabled = false;
                gridNav.Visibility = Visibility.Collapsed;
                btnCollapseNav.Visibility = Visibility.Visible;
                btnVisibleNav.Visibility = Visibility.Collapsed;
                this.ColumnWidth.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                isNavExpanded = true;
                SplitterLeftRight.IsEnabled = true;
                gridNav.Visibility = Visibility.Visible;
                btnCollapseNav.Visibility = Visibility.Collapsed;
                btnVisibleNav.Visibility = Visibility.Visible;
                if (Navwidth == 0)
                {
                    this.ColumnWidth.Width = new GridLength(420, GridUnitType.Pixel);
                }
                else
                {
                    this.ColumnWidth.Width = new GridLength(Navwidth, GridUnitType.Pixel);
                }
            }

            //首次加载 提示物品到期
            Task.Factory.StartNew(() =>
            {
                // Expiry reminders run on a pool task, so loading finishes without waiting for
                // them.
                ExpiredReminderManager.ExpiredReminder();
            });

        }

        /// <summary>
        /// 派出手牌
        /// </summary>
        /// <param name="handdata"></param>
        private void EventForHandSwitchRoomAndHandOver(base_hand_info handdata)
        {
            // Opens the send-out dialog for a hand, choosing the dialog type by software version.
            // BeginInvoke queues it on the dispatcher, so it opens after the current handler
            // returns. The list is refreshed once the modal dialog closes.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Pattern19_Shoe100)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SendOutHandWindow ExchangeHandMainWindow = new SendOutHandWindow();
                    ExchangeHandMainWindow.Owner = PublicVariables.CurrentWindow;
                    ExchangeHandMainWindow.m_handModel = handdata;
                    ExchangeHandMainWindow.ShowDialog();

                    updataHandBillsDataShow();
                }));
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SendOutHandView sendOutHandWindow = new SendOutHandView();
                    sendOutHandWindow.Owner = PublicVariables.CurrentWindow;
                    sendOutHandWindow.m_handModel = handdata;
                    sendOutHandWindow.ShowDialog();

                    updataHandBillsDataShow();
                }));
            }

        }

        #region 页面加载要执行的函数

        /// <summary>
        /// 实时更新手牌的定时器
        /// </summary>
        private void InitTimerDispatcherUpDataHand()
        {
            //启动一个5秒的定时器
            timerDispatcher = new System.Windows.Threading.DispatcherTimer();
            // The list-refresh timer fires every 5000 ms on the UI dispatcher. The field is static
            // so btnCloseHandUI can stop it, and each call here creates and starts a new timer
            // object.
            timerDispatcher.Interval = TimeSpan.FromMilliseconds(5000);
            timerDispatcher.Tick += new EventHandler(timerDispatcher_Tick);
            timerDispatcher.Start();
        }

        /// <summary>
        /// Each tick refreshes the list and the selection panes. Remind times are updated only in
        /// hand pattern. The smart-lock callback is re-armed if it has been cleared while
        /// IsSmartCleringLock is false.
        /// </summary>
        void timerDispatcher_Tick(object sender, EventArgs e)
        {
            updataHandBillsDataShow();

            if (App.m_isHandPattern)
            {
                notificationRemindUserControl.UpDataRemindTime();
            }

            if (PublicVariables.IsSmartCleringLock == false)
            {
                if (PublicDelegate.ReadSmartLockCompletedEvent == null)
                {
                    PublicDelegate.ReadSmartLockCompletedEvent = new PublicDelegate.ReadSmartLockEventDelegate(OnReadSmartLockCompletedEvent);
                }
            }
        }

        /// <summary>
        /// 改变界面的大小
        /// </summary>
        private void ResizeFrontMainWindow()
        {
            //根据不同的模式，定义界面大小
            switch (PublicVariables.CurrentReceptionPattern)
            {
                // Only the lobby and foot-tech patterns get a 1024 px minimum width and a
                // maximized window; other patterns keep the markup size.
                case PublicVariables.RoomHandPattern.HandLobbyPattern:
                case PublicVariables.RoomHandPattern.FootTechHelpPattern:
                    this.Width = 1024;
                    this.MinWidth = 1024;
                    this.WindowState = WindowState.Maximized;
                    break;
            }
        }
        #endregion
        #region  加载手牌单
        /// <summary>
        /// Refreshes the list, refocuses the search box, then passes the selection (possibly null)
        /// to OnSelectHandHandle with isNavEvent true. That branch only reloads the panes, when the
        /// column is expanded, so OnSelectHandHandle calling back into this method does not
        /// recurse.
        /// </summary>
        public void updataHandBillsDataShow()
        {
            //刷新手牌单
            handListUserControl.UpDataHandListInfo(false);

            //设置输入焦点
            handListUserControl.txtCommoditySearch.GetFocus();

            //设置手牌单
            ListHandModel handModel = handListUserControl.SelectProductInfoData;
            OnSelectHandHandle(handModel, true, false);

        }
        #endregion

        #region  初始化定时器
        /// <summary>
        /// 定时刷新手牌押金
        /// </summary>
        private void InitTimerHandDeposit()
        {
            // Deposit figures are updated once right away, then every 30000 ms. Like the list
            // timer, this one is static and is stopped when the user switches to a room window.
            handListUserControl.UpdateOrderDepositThread();

            timerHandDeposit = new System.Windows.Threading.DispatcherTimer();
            timerHandDeposit.Interval = TimeSpan.FromMilliseconds(30000);
            timerHandDeposit.Tick += new EventHandler(timerHandDeposit_Tick);

            timerHandDeposit.Start();
        }

        /// <summary>
        /// 实时更新 手牌操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timerHandDeposit_Tick(object sender, EventArgs e)
        {
            // Each tick only re-runs the deposit update; the list itself is refreshed by the 5 s
            // timer.
            handListUserControl.UpdateOrderDepositThread();
        }

        #endregion

        #region 手牌列表 右侧操作栏点击按钮触发的方法
        /// <summary>
        /// 手牌列表 右侧操作栏点击按钮触发的方法
        /// </summary>
        /// <param name="btnTag"></param>
        private void HandToolBarHandle(string btnTag)
        {

            #region  扫描手牌
            // Before any button runs, if LockHandHelper returns a hand, its pk is looked up in the
            // list and a match becomes the selection, so the action below targets the scanned
            // hand. No reader result, or no match, leaves the selection unchanged.
            var lockHand = LockHandHelper.GetHandInfoFormLockReader();
            if (lockHand != null)
            {
                if (handListUserControl.AllProductInfoDataList != null)
                {
                    var list = handListUserControl.AllProductInfoDataList.FirstOrDefault(s =>
                    s.HandData != null &&
                    s.HandData.pk == lockHand.pk
                       );
                    if (list != null)
                    {
                        handListUserControl.SelectProductInfoData = list;
                    }
                }

            }
            #endregion

            #region  事件操作
            // IsHandClearBillMessage fills this with the reason a bill cannot be cleared.
            string strHandClearBillMessage = "";

            // Tags are matched as plain strings, and paired case labels run one action under two
            // tags. Cases that return early skip the final list refresh; every case that breaks,
            // unknown tags included, still refreshes.
            switch (btnTag)
            {
                case "btnSendOut"://派出
                case "btnHandSendOut":
                    {
                        // The Pattern19_Shoe100 version uses SendOutHandWindow and every other
                        // version uses SendOutHandView. Either dialog opens without a hand when
                        // nothing is selected.
                        if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Pattern19_Shoe100)
                        {
                            SendOutHandWindow sendOutHandWindow = new SendOutHandWindow();
                            sendOutHandWindow.Owner = PublicVariables.CurrentWindow;

                            if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                            {
                                sendOutHandWindow.m_handModel = this.handListUserControl.SelectProductInfoData.HandData;
                            }
                            sendOutHandWindow.ShowDialog();
                        }
                        else
                        {
                            SendOutHandView sendOutHandWindow = new SendOutHandView();
                            sendOutHandWindow.Owner = PublicVariables.CurrentWindow;

                            if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                            {
                                sendOutHandWindow.m_handModel = this.handListUserControl.SelectProductInfoData.HandData;
                            }
                            sendOutHandWindow.ShowDialog();
                        }

                        break;
                    }
                case "btnChangeOut": //调度
                case "btnHandChangeOut":
                    {

                        // Dialogs in this switch are owned by PublicVariables.CurrentWindow and
                        // receive the selected hand only when one exists; otherwise they open
                        // empty.
                        ExchangeHandWindow exchangeHandWindow = new ExchangeHandWindow();
                        exchangeHandWindow.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            exchangeHandWindow.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;
                        }
                        exchangeHandWindow.ShowDialog();

                        break;
                    }
                case "btnReceiveOut": //返回
                case "btnHandReceiveOut":
                    {
                        ReturnHandWindow returnHandWindow = new ReturnHandWindow();
                        returnHandWindow.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            returnHandWindow.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;
                        }
                        returnHandWindow.ShowDialog();

                        break;
                    }
                case "btnHandDaxSle":// 手牌 转帐
                case "btnHandTransferAccounts":
                    {

                        HandTransferAccountsWindow htaw = new HandTransferAccountsWindow();
                        htaw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            htaw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        htaw.ShowDialog();

                        break;
                    }
                case "btnHandLock": //手牌 锁定
                case "btnHandLockGroups":
                    {

                        // One LockHandWindow serves several actions, and the HandType given to its
                        // constructor picks which one: group lock here, and technician change,
                        // lock, unlock, clear bill and departure below.
                        LockHandWindow hw = new LockHandWindow(LockHandWindow.HandType.HandGroups);
                        hw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            hw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;
                        }
                        hw.ShowDialog();
                        break;
                    }
                // btnExchangeHandRoom and btnExchangeHandRommAnniu further down open the same
                // change-room dialog with the same hand handling.
                case "btnExchangeHandRoom":  // 手牌 换房
                    {

                        ExchangeHandRommWindow ehw = new ExchangeHandRommWindow();
                        ehw.Owner = PublicVariables.CurrentWindow;

                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            //赋值 对象
                            ehw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        ehw.ShowDialog();
                        break;
                    }
                case "btnChangeTechnician":  //手牌换技师
                    {
                        LockHandWindow hwin = new LockHandWindow(LockHandWindow.HandType.ChangeTechnician);
                        hwin.Owner = PublicVariables.CurrentWindow;
                        // The technician-change dialog is logged and opened without passing the
                        // selected hand.
                        string logstr = string.Format("操作员{0}({1})打开手牌换技师", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("HandChange", logstr, 0);
                        hwin.ShowDialog();
                        break;
                    }

                case "btnHandUnLock": //手牌 解锁
                    {
                        LockHandWindow hw = new LockHandWindow(LockHandWindow.HandType.HandLock);
                        hw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            hw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        hw.ShowDialog();
                        break;

                    }
                case "btnHandUnLoss":  //手牌 解挂
                    {
                        LockHandWindow hw = new LockHandWindow(LockHandWindow.HandType.HandUnlock);
                        hw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            hw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        hw.ShowDialog();
                        break;

                    }
                case "btnHandChangeRoom": //手牌 转房
                    {
                        // Changing room needs a selected hand and opens the room operation window
                        // in ChangeRoom mode.
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.Show("请先选择手牌！", "提示");
                            return;
                        }
                        OperateShowManager.ShowRoomOperationWindow(null, handListUserControl.SelectProductInfoData.HandData, RoomOperationType.ChangeRoom, false);
                        break;
                    }
                case "btnHandClearBill": //手牌 清除账单
                    {
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            // When a hand is selected, IsHandClearBillMessage can veto clearing,
                            // and its reason is shown. With no selection, the dialog opens without
                            // a hand.
                            if (!HandInfoManager.IsHandClearBillMessage(handListUserControl.SelectProductInfoData.HandData, ref strHandClearBillMessage))
                            {
                                //提示
                                MessageBoxHelper.Show(strHandClearBillMessage, "提示");
                                return;
                            }
                        }

                        LockHandWindow hw = new LockHandWindow(LockHandWindow.HandType.HandClearBill);
                        hw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            hw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        hw.ShowDialog();

                        break;
                    }
                case "btnHandDeparture": // 手牌 离店
                    {
                        LockHandWindow hw = new LockHandWindow(LockHandWindow.HandType.DepartureHandGroups);
                        hw.Owner = PublicVariables.CurrentWindow;
                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            hw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        hw.ShowDialog();
                        break;
                    }
                case "btnHandDeposit":  //修改押金
                    {
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.Show("请先选择手牌！", "提示");
                            return;
                        }

                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            // The deposit can be edited only for a hand whose i_status is 1. Any
                            // other status, such as 0 for a hand not yet opened, is refused.
                            if (handListUserControl.SelectProductInfoData.HandData.i_status != 1)
                            {
                                MessageBoxHelper.Show("手牌未使用，不能修改押金！", "提示");
                                return;
                            }
                            UpdateDepositMoneyWindow bcw = new UpdateDepositMoneyWindow();
                            bcw.Owner = PublicVariables.CurrentWindow;
                            bcw.handInforModel = this.handListUserControl.SelectProductInfoData.HandData;
                            bcw.ShowDialog();
                        }

                        break;
                    }

                case "btnCommonConsumption": //手牌 普通消费
                    {
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.Show("请先选择手牌！", "提示");
                            return;
                        }


                        // Ordinary consumption opens for the selected hand with isHand set. This
                        // case and the ones above that show "please select" return before the
                        // final refresh.
                        ConsumptionDocumentsWindow cdw = new ConsumptionDocumentsWindow();
                        cdw.handInfoModel = this.handListUserControl.SelectProductInfoData.HandData;
                        cdw.isHand = true;
                        cdw.ShowDialog();


                        break;
                    }
                case "btnFastOpening":   //手牌 快捷开钟
                case "btnHandOpenClock":
                    {
                        // Quick clock-opening passes the selected hand when there is one;
                        // otherwise it passes null for both the hand and the room.
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            OperateShowManager.HandConsumptionBooked(this.handListUserControl.SelectProductInfoData.HandData, null, false);
                        }
                        else
                        {
                            OperateShowManager.HandConsumptionBooked(null, null, false);
                        }
                        break;
                    }
                case "btnHandClockApp": //手牌 快速过账
                    {
                        ShowHandFastPosting();
                        break;
                    }
                case "btnCheckout": //手牌结账操作
                case "btnHandCheckout":
                    {
                        // Single checkout and whole-group checkout call the same method and differ
                        // only in the second argument, which is true for the group.
                        if (handListUserControl != null && handListUserControl.SelectProductInfoData != null)
                        {
                            VeltaVia.Modules.CheckoutManager.CheckoutManager.StripButtonCheckOutTable(handListUserControl.SelectProductInfoData.HandData, false, true);
                        }
                        break;
                    }
                case "btnCheckoutAll": //手牌整组结账
                    {
                        if (handListUserControl != null && handListUserControl.SelectProductInfoData != null)
                        {
                            VeltaVia.Modules.CheckoutManager.CheckoutManager.StripButtonCheckOutTable(handListUserControl.SelectProductInfoData.HandData, true, true);
                        }
                        break;
                    }

                case "btnCheckReversal":   // 手牌 预打账单
                case "btnPrePrintBill":
                    {
                        // Pre-printing needs a selected hand with an order number (v_dd_no).
                        // Parameters go into a dictionary passed as JSON: GroupArr holds the
                        // hand's group number and DataList stays empty. After printing, the
                        // in-memory hand is set to status 2, then the list is refreshed and the
                        // action logged.
                        if (handListUserControl.SelectProductInfoData != null && handListUserControl.SelectProductInfoData.HandData != null && handListUserControl.SelectProductInfoData.HandData.v_dd_no != null)
                        {
                            List<string> syslist = new List<string>();
                            List<string> daylist = new List<string>();
                            syslist.Add(handListUserControl.SelectProductInfoData.HandData.v_zuhao_no);

                            var paramertlist = new Dictionary<string, object>();
                            paramertlist.Add("PrePrintBillNo", handListUserControl.SelectProductInfoData.HandData.v_dd_no);
                            paramertlist.Add("isNewAdvanceBill", false);
                            paramertlist.Add("GroupArr", syslist);
                            paramertlist.Add("MewbMberInfo", VeltaVia.Modules.MemberManager.MemberManager.MemberData);
                            paramertlist.Add("DataList", daylist);
                            paramertlist.Add("beginPayType", 0);
                            paramertlist.Add("modifyAmount", false);
                            paramertlist.Add("commoditylist", CommodityManger.CurrentCommodityList);

                            ElmeVia.Modules.PrintManagerHelper.PrintManager.PrintBillAdvance(JsonHelper.ToJson(paramertlist));
                            //更新手牌单状态
                            handListUserControl.SelectProductInfoData.HandData.i_status = 2;
                            //实时更新手牌单状态

                            updataHandBillsDataShow();


                            //记录操作
                            string logStr2 = string.Format("操作员{0}({1})预打账单，单号：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, handListUserControl.SelectProductInfoData.HandData.v_dd_no);
                            SystemLogger.InsertLoggerToSystem("btnCheckReversal", logStr2, 0);
                        }
                        break;
                    }
                case "btnRecheckout": //反结账
                case "btnReCheckoutBill":
                    {
                        ShowRecheckoutWindow();
                        break;
                    }

                case "btnMeteringConsumption":  //手牌 计量消费
                    {
                        if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("btnRecheckout"))
                        {
                            return;
                        }
                        MeteringConsumptionWindow mcw = new MeteringConsumptionWindow();
                        mcw.Owner = PublicVariables.CurrentWindow;
                        mcw.ShowDialog();
                        break;
                    }
                case "btnCloseHandUI": //切换到房间模式
                    {
                        //隐藏
                        if (App.m_HandManagementFrontMainWindow != null)
                        {
                            // Leaving hand mode hides this window instead of closing it, so the
                            // Closing and Closed handlers, which end the process, do not run.
                            App.m_HandManagementFrontMainWindow.Hide();
                        }
                        // When this window was opened from guest-room mode and that window still
                        // exists, control goes back there. Both timers are stopped and the method
                        // returns, which skips the final refresh.
                        if (EHandManagerFrom == EnumsHelper.HandManagerFrom.FromGuestRoomMode)
                        {
                            if (App.m_GuestRoomManagerWinodw != null)
                            {
                                App.m_GuestRoomManagerWinodw.Show();
                                App.m_GuestRoomManagerWinodw.Activate();

                                if (timerHandDeposit != null)
                                {
                                    timerHandDeposit.Stop();
                                }
                                if (timerDispatcher != null)
                                {
                                    timerDispatcher.Stop();
                                }
                                return;
                            }
                        }

                        // Otherwise the room-table window is reused, or created and made
                        // CurrentWindow. After both local timers stop, the room window's own
                        // static timer is started.
                        if (App.m_RoomTableModelFrontMainWindow != null)
                        {
                            string logStr = string.Format("操作员{0}({1})切换到房间模式", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                            SystemLogger.InsertLoggerToSystem("ReceiveRoomMode", logStr, 0);
                            App.m_RoomTableModelFrontMainWindow.Show();
                            App.m_RoomTableModelFrontMainWindow.Activate();
                        }
                        else
                        {
                            string logStr = string.Format("操作员{0}({1})切换到房间模式", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                            SystemLogger.InsertLoggerToSystem("ReceiveRoomMode", logStr, 0);

                            var RoomModeMainWindow = new RoomTableModelFrontMainWindow();
                            PublicVariables.CurrentWindow = RoomModeMainWindow;
                            App.m_RoomTableModelFrontMainWindow = RoomModeMainWindow;
                            RoomModeMainWindow.Show();
                        }

                        if (timerHandDeposit != null)
                        {
                            timerHandDeposit.Stop();
                        }

                        if (timerDispatcher != null)
                        {
                            timerDispatcher.Stop();
                        }
                        if (RoomTableModelFrontMainWindow.timer != null)
                        {
                            RoomTableModelFrontMainWindow.timer.Start();
                        }
                        break;
                    }
                case "btnParameterSetting": //参数设置
                case "btnParameterSettingModule":
                    {
                        ParameterSettingWindow psw = new ParameterSettingWindow();
                        psw.Owner = PublicVariables.CurrentWindow;
                        // Once the settings dialog closes, auto-read parameters are reloaded so
                        // they reflect any changes. The foot-tech handler's settings case does not
                        // reload them.
                        psw.m_InterPattern = 2;
                        psw.ShowDialog();

                        //重新加载自动免牌
                        handListUserControl.StartLoadAutoReadHandParams();
                        break;
                    }
                case "btnCommandChange": //指令交班
                case "btnCommandChangeModule":
                    {
                        // The shift-handover click is logged before its dialog opens.
                        string logStr = string.Format("操作员{0}({1})点击指令交班", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("btnCommandChange", logStr, 0);

                        HandOverWorkWindow howw = new HandOverWorkWindow();
                        howw.Owner = PublicVariables.CurrentWindow;
                        howw.ShowDialog();
                        break;
                    }
                case "btnExitApplication": //退出
                case "btnExit":
                    {
                        // On confirmation, the logout is begun asynchronously with no callback and
                        // any exception ignored. The exit is logged, and Environment.Exit(0) ends
                        // the process at once.
                        if (MessageBoxHelper.ShowConfirm("确定要退出" + PublicVariables.SoftClientName + "吗？", "提示"))
                        {
                            try
                            {
                                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                            }
                            catch { }

                            string logStr = string.Format("操作员{0}({1})退出系统", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                            SystemLogger.InsertLoggerToSystem("btnExitApplication", logStr, 0);

                            System.Environment.Exit(0);
                        }
                        break;
                    }
                case "btnCheckDataStatistics":  // 单据查询
                case "btnBusinessDocuments":
                    {
                        BusinessDocumentsWindow beadq = new BusinessDocumentsWindow();
                        beadq.Owner = PublicVariables.CurrentWindow;
                        beadq.ShowDialog();
                        break;
                    }
                case "btnWarningLog": //报警状态查询
                case "btnAlarmLogInquire":
                    {
                        // Opening the alarm list is logged before the dialog is shown.
                        AlarmStatusInquireWindow asw = new AlarmStatusInquireWindow();
                        asw.Owner = PublicVariables.CurrentWindow;
                        string strLogger = string.Format("操作员{0}({1})打开报警列表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                        SystemLogger.InsertLoggerToSystem("btnWarningLog", strLogger, 0);

                        asw.ShowDialog();
                        break;
                    }
                // The signal and urge buttons call the clock managers directly, with no dialog.
                // The signal click is logged under the btnWarningLog key.
                case "btnClockCypher": //暗号按钮
                    {
                        string logStr = string.Format("操作员{0}({1})点击暗号按钮", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("btnWarningLog", logStr, 0);

                        ClockTelegraphOperation.bzqClockJinJiAnNiu();
                        break;
                    }
                case "btnClockUrge": //催钟
                    {
                        ClockRowRulesManagment.bzqClockCuiZhong();
                        break;
                    }
                case "btnExclude":  // 商品消耗模块
                case "btnCommodityExpend":
                case "btnOpenCommodityExpend":
                    {
                        CommodityExpendWindow cmewindow = new CommodityExpendWindow();
                        cmewindow.Owner = PublicVariables.CurrentWindow;
                        cmewindow.ShowDialog();
                        break;
                    }
                case "btnChargeDaxAnniu":   // 会员充值
                case "btnMemberCharge":
                    {
                        // A setting i_enable_chong_zhi_zeng_song of "1" picks
                        // MemberChargeNewWindow; any other value, empty included, picks
                        // MemberChargeWindow.
                        string strParam = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                        if (strParam == "1")
                        {
                            MemberChargeNewWindow mcw = new MemberChargeNewWindow();
                            mcw.Owner = PublicVariables.CurrentWindow;
                            mcw.ShowDialog();
                        }
                        else
                        {
                            MemberChargeWindow mcw = new MemberChargeWindow();
                            mcw.Owner = PublicVariables.CurrentWindow;
                            mcw.ShowDialog();
                        }
                        break;
                    }
                case "btnExchangeHandRommAnniu":  // 手牌 换房
                    {
                        ExchangeHandRommWindow ehw = new ExchangeHandRommWindow();
                        ehw.Owner = PublicVariables.CurrentWindow;

                        if (this.handListUserControl.SelectProductInfoData != null && this.handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            //赋值 对象
                            ehw.m_handInfo = this.handListUserControl.SelectProductInfoData.HandData;

                        }
                        ehw.ShowDialog();
                        break;
                    }
                // Unknown tags do nothing here but still reach the final refresh.
                default:
                    {
                        break;
                    }
            }
            #endregion

            //更新手牌单的显示状况
            updataHandBillsDataShow();
        }
        #endregion

        #region 足疗模式 操作栏

        /// <summary>
        /// 足疗模式 操作栏
        /// </summary>
        /// <param name="btnTag"></param>
        private void FootTechHelpControlHandle(string btnTag)
        {
            // Handles the foot-tech helper toolbar, which has fewer tags than HandToolBarHandle
            // and no lock-reader lookup first. After the switch, focus and a list refresh follow,
            // except in cases that return early.
            switch (btnTag)
            {
                case "btnHandConsumption":
                case "btnCommonConsumption":  //手牌 普通消费
                    {
                        if (handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
                        {
                            MessageBoxHelper.Show("请先选择手牌！", "提示");
                            return;
                        }

                        // Same consumption flow as the toolbar handler: a selected hand is
                        // required, and isHand is set.
                        ConsumptionDocumentsWindow cdw = new ConsumptionDocumentsWindow();
                        cdw.handInfoModel = this.handListUserControl.SelectProductInfoData.HandData;
                        cdw.isHand = true;
                        cdw.ShowDialog();
                        break;
                    }
                case "btnFastOpening": //快捷开钟
                case "btnHandOpenClock":
                    {
                        if (handListUserControl.SelectProductInfoData != null &&
                                          handListUserControl.SelectProductInfoData.HandData != null)
                        {
                            OperateShowManager.HandConsumptionBooked(this.handListUserControl.SelectProductInfoData.HandData, null, false);
                        }
                        else
                        {
                            OperateShowManager.HandConsumptionBooked(null, null, false);
                        }
                        break;
                    }
                case "btnFastPosting": //快速过账
                case "btnHandClockApp":
                    {
                        ShowHandFastPosting();
                        break;
                    }
                case "btnChargeDaxAnniu":   // 充值模块
                case "btnMemberCharge":
                    {
                        string strParam = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                        if (strParam == "1")
                        {
                            MemberChargeNewWindow mcw = new MemberChargeNewWindow();
                            mcw.Owner = PublicVariables.CurrentWindow;
                            mcw.ShowDialog();
                        }
                        else
                        {
                            MemberChargeWindow mcw = new MemberChargeWindow();
                            mcw.Owner = PublicVariables.CurrentWindow;
                            mcw.ShowDialog();
                        }
                        break;
                    }
                case "btnParameterSetting": //参数设置
                case "btnParameterSettingModule":
                    {
                        // Unlike HandToolBarHandle, this settings case does not reload auto-read
                        // parameters afterwards.
                        ParameterSettingWindow psw = new ParameterSettingWindow();
                        psw.Owner = PublicVariables.CurrentWindow;
                        psw.m_InterPattern = 2;
                        psw.ShowDialog();
                        break;
                    }
                case "btnExitApplication":
                case "btnExit":// 足疗辅助系统 -》 退出
                    {
                        // Same exit sequence as in HandToolBarHandle: confirm, begin the logout
                        // with errors ignored, log, then Environment.Exit(0).
                        if (MessageBoxHelper.ShowConfirm("确定要退出" + PublicVariables.SoftClientName + "吗？", "提示"))
                        {
                            try
                            {
                                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                            }
                            catch { }

                            string strLogger = string.Format("操作员{0}({1})退出系统", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                            SystemLogger.InsertLoggerToSystem("btnExitApplication", strLogger, 0);

                            System.Environment.Exit(0);
                        }
                        break;
                    }
                case "btnExclude":  // 批量消费模块
                case "btnCommodityExpend":
                    {
                        // btnExclude and btnCommodityExpend open the same commodity window;
                        // btnOpenCommodityExpend is handled only in the toolbar handler.
                        CommodityExpendWindow cmewindow = new CommodityExpendWindow();
                        cmewindow.Owner = PublicVariables.CurrentWindow;
                        cmewindow.ShowDialog();

                        break;
                    }
                default:
                    {
                        break;
                    }

            }

            //设置焦点
            handListUserControl.SetInputFouse();
            //更新手牌单的显示状况
            updataHandBillsDataShow();

        }

        #endregion
        #region 界面关闭 进行处理
        /// <summary>
        /// 窗体关闭前确认 调用环境退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {  //退出系统
            // If the user declines, Cancel is set and the window stays open. If the user confirms,
            // the server logout is begun with errors ignored and the process ends.
            if (!MessageBoxHelper.ShowConfirm(LanauageManager.GetStringByKey("ConfirmExitApp", "确定要退出系统吗？"), "提示"))
            {
                e.Cancel = true;
                return;
            }

            try
            {
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }

            //退出操作
            System.Environment.Exit(0);
        }

        #endregion

        #region 窗口 激活 重新读取卡片
        /// <summary>
        /// 窗口 激活 重新读取卡片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Activated(object sender, EventArgs e)
        {

            //设置焦点
            handListUserControl.SetInputFouse();

            //记录最后一次 被激活操作的窗口
            System.Windows.Window lastWindow = ReadHandLockHelper.GetLastShowView(false);

            // Auto-read stays enabled unless the last shown view is visible and either has no Name
            // or has a Name missing from AutoReadHandLockCodeViews. Example: a visible view named
            // "X" that is not in the list leaves the callback slot unfilled here. A null or hidden
            // last view keeps auto-read on, and exceptions while inspecting it are swallowed.
            bool IsEnableAutoRead = true;

            string strViewName = "";
            try
            {
                if (lastWindow != null)
                {

                    string lastViewName = lastWindow.Name;

                    if (lastWindow.Visibility == Visibility.Visible)
                    {
                        //获取上个窗口的名称
                        if (string.IsNullOrEmpty(lastViewName))
                        {
                            strViewName = lastWindow.ToString();
                            IsEnableAutoRead = false;
                        }
                        else
                        {
                            if (!ReadHandLockHelper.AutoReadHandLockCodeViews.Contains(lastViewName))
                            {
                                strViewName = lastWindow.ToString();
                                IsEnableAutoRead = false;
                            }
                        }

                    }

                }
            }
            catch { }
            // Re-arming only fills an empty slot; a callback already present is left in place.
            if (IsEnableAutoRead)
            {
                if (PublicDelegate.ReadSmartLockCompletedEvent == null)
                {
                    PublicDelegate.ReadSmartLockCompletedEvent = new PublicDelegate.ReadSmartLockEventDelegate(OnReadSmartLockCompletedEvent);
                }
            }

        }

        #endregion

        /// <summary>
        /// 快捷键操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The foot-tech pattern ignores shortcut keys entirely.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                //足疗模式 没有快捷键
                return;
            }

            //快捷面板
            String btnTag = ShortCutKeysToolStripManager.responseShortcutKey(ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e), 0);


            // An empty tag means the key maps to no button. Each mapped tag must pass the same
            // authority check as the button with that tag.
            if (!string.IsNullOrEmpty(btnTag))
            {

                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(btnTag))
                {
                    return;
                }

                //负责人模式 可用的快捷键
                if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                {
                    // The lobby pattern runs only the listed tags; any other tag is dropped
                    // silently.
                    switch (btnTag)
                    {
                        case "btnExitApplication":
                        case "btnParameterSetting":
                        case "btnCheckDataStatistics":
                        case "btnCheckReversal":
                        case "btnFastOpening":
                        case "btnHandLock":
                        case "btnClockCypher":
                        case "btnClockUrge":
                            HandToolBarHandle(btnTag);
                            break;
                    }
                }
                else
                {
                    //处理手环扫描
                    if (btnTag == "btnReadHandLock")
                    {
                        // btnReadHandLock reads a card through the list control instead of going
                        // to the toolbar handler.
                        this.handListUserControl.ReadLockCard();
                    }
                    else
                    {
                        HandToolBarHandle(btnTag);
                    }
                }
            }
        }

        #region 开启手牌 并确认手牌信息
        /// <summary>
        /// 开启手牌 开启前按参数弹出确认手牌信息
        /// </summary>
        /// <param name="handModel"></param>
        private void OpenHandWithConfirm(base_hand_info handModel)
        {
            // Opens a hand after an optional confirmation. The lobby pattern is refused with the
            // same message as a missing hand.
            if (handModel == null || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                MessageBoxHelper.Show("请先选择手牌！", "提示");
                return;
            }

            //是否开启确认手牌信息对话框
            string isOpenCheckoutAlert = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_confirm_hand_infor);
            // When i_confirm_hand_infor is "1", ConfirmHandInforWindow is shown, owned by this
            // window; closing it without isDetermine set cancels the opening.
            if (isOpenCheckoutAlert == "1")
            {
                ConfirmHandInforWindow checkoutWindow = new ConfirmHandInforWindow();
                checkoutWindow.Owner = this;
                checkoutWindow.HandInfor = handModel;
                checkoutWindow.ShowDialog();
                if (!checkoutWindow.isDetermine)
                {
                    return;
                }
            }


            string saveFuwumeiyongFlag = "";

            //获取上次的组号
            string lastGroupno = CommonFunction.GetLastHandGroup();


            // SendHandDataModel gets the group number from CommonFunction.GetLastHandGroup and
            // reports its outcome in saveFuwumeiyongFlag, which is always shown. When the hand has
            // a group number, it is kept in LastGroupHandNo.
            HandInfoManager.SendHandDataModel(handModel, ref saveFuwumeiyongFlag, lastGroupno, null);
            MessageBoxHelper.Show(saveFuwumeiyongFlag, "提示");
            if (!string.IsNullOrEmpty(handModel.v_zuhao_no))
            {
                PublicVariables.LastGroupHandNo = handModel.v_zuhao_no;
            }
            // Failure is recognised only by this exact message text; any other message continues
            // to the next step.
            if (saveFuwumeiyongFlag == "手牌开启失败！")
            {
                return;
            }

            //单消费快捷键操作
            string openHandSinglePoint = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point);
            // When i_open_hand_Single_Point is "1", the hand is reloaded by pk so booking works on
            // the stored record, then consumption booking opens.
            if (openHandSinglePoint != null && openHandSinglePoint == "1")
            {
                base_hand_info mewn = HandManager.Instance.GetHandModel(handModel.pk);
                OperateShowManager.HandConsumptionBooked(mewn, null, false);
            }
        }
        #endregion


        #region 单击行的鼠标左键方法 手牌单刷新赋值方法
        /// <summary>
        /// 单击行的鼠标左键方法 手牌单刷新赋值方法
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="isNavEvent">true是刷新手牌单数据</param>
        /// <param name="IsReaderOption">true是扫描操作</param>
        private void OnSelectHandHandle(ListHandModel obj, bool isNavEvent, bool IsReaderOption = false)
        {
            // Has two roles. With isNavEvent true it only reloads the side panes, and only when
            // the column is expanded; this is how updataHandBillsDataShow uses it. With false it
            // acts on a clicked or scanned hand by status, then refreshes. IsReaderOption marks a
            // scan, which is what enables the smart-cabinet and swipe-to-checkout branches.
            handListUserControl.SetInputFouse();

            if (isNavEvent)
            {
                base_hand_info hmodel = null;
                if (obj != null && obj.HandData != null)
                {
                    hmodel = obj.HandData;
                }

                if (isNavExpanded)
                {
                    //加载手牌单
                    handBillsControl.getHandBillDataInfo(hmodel);
                    handTypeListsControl.getHandItemsInfo(hmodel);
                }

            }
            else
            {

                // Acting needs a hand: a null row, or a row without HandData, does nothing.
                if (obj == null || obj.HandData == null)
                {
                    return;
                }

                //开钟
                if (obj.HandData.i_status == 0)
                {
                    // For status 0, the lobby and foot-tech patterns require the hand to be opened
                    // first; in other patterns the btnSendOut authority is required.
                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                    {
                        MessageBoxHelper.Show("请先开启手牌！", "提示");
                        return;
                    }

                    if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("btnSendOut"))
                    {
                        return;
                    }

                    //开启手牌之前 判断 是否开启手环智能存包
                    string strEnableSelfBedlUpTechnician = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);
                    // A scanned hand with i_hand_open_self_motion_deal set to "1" is opened
                    // directly. If smart locks are off, or the hand has no cabinet ISN, it opens
                    // with confirmation. Otherwise the cabinet's unique code must equal
                    // v_cabinet_lock_isn, and writing isds must echo that code back; any mismatch
                    // shows a message and returns before the shoe lock and the refresh.
                    if (strEnableSelfBedlUpTechnician == "1" && IsReaderOption)
                    {
                        decimal isds = 0;
                        if (!SmartCabinetLockManagment.HasEnableSmartLock(out isds) || string.IsNullOrEmpty(obj.HandData.v_cabinet_lock_isn))
                        {
                            OpenHandWithConfirm(obj.HandData);
                        }
                        else
                        {
                            string Enc_UniqueCodeKey = SmartCabinetLockManagment.GetCabinetLockUniqueCode();

                            if (string.IsNullOrEmpty(Enc_UniqueCodeKey))
                            {
                                MessageBoxHelper.Show("未读取到智能柜编码！", "提示");
                                return;
                            }

                            //判断是否一致
                            if (Enc_UniqueCodeKey.Equals(obj.HandData.v_cabinet_lock_isn))
                            {
                                // Here isds, as returned by HasEnableSmartLock, is written to the
                                // cabinet as is, not the time-based value that
                                // WriteCabinetLookByHandCardOpertion writes.
                                string strTStick = isds.ToString();
                                string strwelcomenumMs = SmartCabinetLockManagment.WriteCabinetLockCode(strTStick);
                                if (strwelcomenumMs == Enc_UniqueCodeKey)
                                {
                                    //开启手牌
                                    OpenHandWithConfirm(obj.HandData);
                                }
                                else
                                {
                                    MessageBoxHelper.Show("开柜失败！", "提示");
                                    return;
                                }
                            }
                            else
                            {
                                MessageBoxHelper.Show("智能柜编码不匹配！", "提示");
                                return;
                            }
                        }

                        // The shoe lock is released after any direct opening attempt, including
                        // one cancelled or failed inside OpenHandWithConfirm, since that method
                        // returns no result.
                        ShoeCabinetLockManagment.OpenOnlineShoeLock(obj.HandData.v_no, true);
                    }
                    else
                    {
                        // Clicks, and scans without that setting, go to the send-out dialog.
                        EventForHandSwitchRoomAndHandOver(obj.HandData);
                    }

                }
                else if (obj.HandData.i_status == 1)
                {
                    // For status 1, a scan outside the lobby pattern with
                    // i_hand_swipe_enter_checkout set to "1" goes straight to checkout. Otherwise
                    // consumption is booked, unless the hand type has i_xf_flag 1, which blocks it
                    // with a warning.
                    string swipeEnterSettlement = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_swipe_enter_checkout);

                    if (swipeEnterSettlement == "1" && IsReaderOption && PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.HandLobbyPattern)
                    {
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.StripButtonCheckOutTable(obj.HandData, false, true);
                    }
                    else
                    {
                        var handDO = HandManager.Instance.GetHandTypeModel(obj.HandData.i_type_pk);
                        if (handDO != null && handDO.i_xf_flag == 1)
                        {
                            MessageBoxHelper.ShowWarning("该手牌类型不允许消费！", "提示");

                            return;
                        }
                        OperateShowManager.HandConsumptionBooked(obj.HandData, null, false);
                    }

                }

                // Hands with any other status reach this refresh without further action.
                updataHandBillsDataShow();

            }
            handListUserControl.SetInputFouse();
        }
        #endregion

        #region 开启手牌
        /// <summary>
        /// 开启手牌 不弹出确认窗口
        /// </summary>
        /// <param name="handDataInfo"></param>
        private void appliancesApplyToUseManger(base_hand_info handDataInfo)
        {
            // Runs the same opening steps as OpenHandWithConfirm but without the confirmation
            // dialog; the smart-lock read path uses it.
            if (handDataInfo == null || PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                MessageBoxHelper.Show("请先选择手牌！", "提示");
                return;
            }

            //设置组号
            string lastgropno = CommonFunction.GetLastHandGroup();

            //开启手牌
            string msg = "";
            HandInfoManager.SendHandDataModel(handDataInfo, ref msg, lastgropno, null);
            MessageBoxHelper.Show(msg, "提示");
            if (!string.IsNullOrEmpty(handDataInfo.v_zuhao_no))
            {
                PublicVariables.LastGroupHandNo = handDataInfo.v_zuhao_no;
            }
            if (msg == "手牌开启失败！")
            {
                return;
            }
            //单消费快捷键操作
            string openHandSinglePoint = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point);
            if (openHandSinglePoint != null && openHandSinglePoint == "1")
            {
                base_hand_info mewn = HandManager.Instance.GetHandModel(handDataInfo.pk);
                OperateShowManager.HandConsumptionBooked(mewn, null, false);
            }
        }
        #endregion

        #region 界面鼠标按下事件
        /// <summary>
        /// 界面鼠标按下事件,触摸移动时不作为点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            handListUserControl.SetInputFouse();

            Point mouseUp;
            mouseUp = new Point();

            Point mouseDown;
            mouseDown = new Point();
            //这段代码用来判断触摸事件，不作为右键事件处理
            if (e.StylusDevice != null)
            {
                // For stylus or touch input, the stylus position and the mouse position of the
                // same press are compared. If they differ, the event is marked handled so it does
                // not reach the controls as a click. Plain mouse input passes through.
                mouseDown = e.StylusDevice.GetPosition(this);
                mouseUp = e.GetPosition(this);

                if (mouseDown.X != mouseUp.X || mouseDown.Y != mouseUp.Y)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region 读取完成事件
        /// <summary>
        /// 获取智能机柜编码所执行的委托
        /// </summary>
        /// <param name="PassWord"></param>
        private void OnReadSmartLockCompletedEvent(string PassWord)
        {
            // Forwards the code to OnReadSmartLockOperationEvent, which does all the work.
            OnReadSmartLockOperationEvent(PassWord);
        }

        /// <summary>
        /// 读取完成事件 具体实现
        /// </summary>
        /// <param name="uniqueCode"></param>
        private void OnReadSmartLockOperationEvent(string uniqueCode)
        {
            //全局变量
            PublicVariables.LastLockUniqueCode = uniqueCode;
            // The code is stored first, then the read mode is reset and the callback slot refilled
            // if empty, so later reads still arrive. LastLockUniqueCode is cleared again for an
            // empty code and for each rejected hand, so it stays set only for a hand that passes
            // these checks.
            ReadHandLockHelper.InitHandReadMode();

            if (PublicDelegate.ReadSmartLockCompletedEvent == null)
            {
                PublicDelegate.ReadSmartLockCompletedEvent = new PublicDelegate.ReadSmartLockEventDelegate(OnReadSmartLockCompletedEvent);
            }


            if (string.IsNullOrEmpty(uniqueCode))
            {
                PublicVariables.LastLockUniqueCode = "";
            }
            else
            {
                //判断获取的编码 是否在手牌表存在
                base_hand_info handdata = HandManager.Instance.GetLockHandModel(uniqueCode);

                if (handdata == null)
                {
                    PublicVariables.LastLockUniqueCode = "";
                }
                else
                {
                    // Status 2, status 3 and a missing cabinet binding each show a message and
                    // open nothing.
                    if (handdata.i_status == 2)
                    {
                        PublicVariables.LastLockUniqueCode = "";
                        MessageBoxHelper.Show("手牌处于维修状态！", "提示");

                    }
                    else if (handdata.i_status == 3)
                    {
                        PublicVariables.LastLockUniqueCode = "";
                        MessageBoxHelper.Show("手牌不存在！", "提示");

                    }
                    else if (string.IsNullOrEmpty(handdata.v_cabinet_lock_isn))
                    {
                        //说明 手牌不存在智能柜
                        PublicVariables.LastLockUniqueCode = "";
                        MessageBoxHelper.Show("手牌未绑定智能柜！", "提示");
                    }
                    else
                    {
                        string logstr = "操作员:" + PublicVariables.CurrentUser.v_name + ",手牌:" + handdata.v_name + "开柜";

                        #region  空闲状态的手牌
                        // For status 0 with i_hand_open_self_motion_deal set to "1": if smart
                        // locks are enabled, a password is first written to the cabinet, and a
                        // failed write stops everything, including the refresh. Then the hand
                        // opens without confirmation, the opening is logged and the shoe lock is
                        // released. Without that setting, the send-out dialog opens instead.
                        if (handdata.i_status == 0)
                        {
                            //判断是否启用智能免牌模式
                            string strEnable = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);

                            if (strEnable == "1")
                            {
                                // Besides the enabled flag, HasEnableSmartLock returns isds, which
                                // WriteCabinetLookByHandCardOpertion adds to the current time.
                                decimal isds = 0;
                                bool isOpenSmartLockLocker = SmartCabinetLockManagment.HasEnableSmartLock(out isds);
                                if (isOpenSmartLockLocker)
                                {
                                    //写入cabinetlook
                                    bool isExecuteOpenHandOPeration = WriteCabinetLookByHandCardOpertion(handdata, isds);
                                    //结果是false 不进行下一步免牌 操作
                                    if (!isExecuteOpenHandOPeration)
                                    {
                                        return;
                                    }
                                }

                                //执行开钟操作
                                appliancesApplyToUseManger(handdata);
                                //添加日志
                                SystemLogger.InsertLoggerToSystem("OpenHandandCloak", logstr, 0);

                                // 鞋柜操作 手环免牌 鞋柜
                                ShoeCabinetLockManagment.OpenOnlineShoeLock(handdata.v_no, true);
                            }
                            else
                            {
                                //派出手牌
                                EventForHandSwitchRoomAndHandOver(handdata);
                            }
                            updataHandBillsDataShow();
                        }
                        #endregion
                        #region 使用中的手牌 触发的方法
                        else if (handdata.i_status == 1)
                        {
                            // Status 1 actions are posted at Background priority, so they run
                            // after the current read handling has finished.
                            string swipeEnterSettlement = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_swipe_enter_checkout);

                            if (swipeEnterSettlement == "1" && PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.HandLobbyPattern)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                {
                                    VeltaVia.Modules.CheckoutManager.CheckoutManager.StripButtonCheckOutTable(handdata, false, true);
                                }));
                            }
                            else
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                {
                                    OperateShowManager.HandConsumptionBooked(handdata, null, false);
                                }));
                            }

                        }
                        #endregion
                    }
                }
            }

        }
        #endregion

        #region 手牌 智能免牌写入 cabinetlook
        /// <summary>
        /// Writes a time-based password to the hand's cabinet and reports whether the lock accepted
        /// it. The value is the current time as HHmm plus tStick; for example, 14:05 with tStick 20
        /// gives 1405 + 20 = 1425, written as "1425". Success means the lock returned a non-empty
        /// string equal to v_cabinet_lock_isn. The password is then stored on the given object and
        /// on a freshly loaded record saved through UpdateHand. Any other reply is logged together
        /// with what was returned.
        /// </summary>
        private bool WriteCabinetLookByHandCardOpertion(base_hand_info handdata, decimal tStick)
        {
            bool isre = false;

            //写入cabinetlook
            decimal welcomenum = decimal.Parse(DateTime.Now.ToString("HHmm")) + tStick;
            string str_num = welcomenum.ToString();
            string str_wlcomeNum = SmartCabinetLockManagment.WriteCabinetLockCode(str_num);

            string logMsg = "";
            if (!string.IsNullOrEmpty(str_wlcomeNum) && str_wlcomeNum == handdata.v_cabinet_lock_isn)
            {
                isre = true;

                handdata.v_cabinet_lock_card_isn = str_num;

                logMsg = "操作员:" + PublicVariables.CurrentUser.v_name + ",手牌:" + handdata.v_name + "写入智能柜成功";
                SystemLogger.InsertLoggerToSystem("OpenHandandCloak", logMsg, 0);

                //更新手牌 智能柜编码值
                base_hand_info hd = HandManager.Instance.GetHandModel(handdata.pk);
                if (hd != null)
                {
                    hd.v_cabinet_lock_card_isn = str_num;

                    HandManager.Instance.UpdateHand(hd);

                    logMsg = "操作员:" + PublicVariables.CurrentUser.v_name + "写入智能柜密码";
                    SystemLogger.InsertLoggerToSystem("OpenHandandCloak", logMsg, 0);
                }
            }
            else
            {
                logMsg = "操作员:" + PublicVariables.CurrentUser.v_name + ",手牌:" + handdata.v_name + "写入智能柜失败，返回:" + str_wlcomeNum;
                SystemLogger.InsertLoggerToSystem("OpenHandandCloak", logMsg, 0);
            }

            return isre;
        }
        #endregion

        #region 统单相关的代码
        /// <summary>
        /// 打开反结账窗口
        /// </summary>
        private void ShowRecheckoutWindow()
        {
            // Logs the click and opens the recheckout dialog with ReCheckoutBillList as its
            // callback. After the dialog closes, the list is refreshed with
            // UpDataHandListInfo(true), whereas the regular refresh path passes false.
            string logStr = string.Format("操作员{0}({1})点击反结账", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("btnRecheckout", logStr, 0);

            RecheckoutWindow recheckoot = new RecheckoutWindow();
            recheckoot.Owner = PublicVariables.CurrentWindow;
            recheckoot.delegateReCheckoutBillListForm = new RecheckoutWindow.ReCheckoutBillListFormDelegate(ReCheckoutBillList);
            recheckoot.ShowDialog();

            handListUserControl.UpDataHandListInfo(true);
        }

        /// <summary>
        /// 反结账方法
        /// </summary>
        private void ReCheckoutBillList(string BillNo)
        {
            // An empty bill number is ignored. A successful recheckout refreshes the list and logs
            // the bill number; a false result shows a message.
            if (string.IsNullOrEmpty(BillNo))
            {
                return;
            }

            bool result = VeltaVia.Modules.CheckoutManager.ReCheckoutManager.Instance.fixedReCheckoutOperation(BillNo, false);
            //当没有反结账成功时，提示用户
            if (result)
            {
                updataHandBillsDataShow();

                string logStr = string.Format("操作员{0}({1})反结账，单号：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, BillNo);
                SystemLogger.InsertLoggerToSystem("btnRecheckout", logStr, 0);
            }
            else
            {
                MessageBoxHelper.Show("没有可以反结账的账单！", "提示");
            }
        }
        #endregion

        #region 窗口关闭
        /// <summary>
        /// Closed also begins the logout, ignoring errors, and ends the process.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            System.Environment.Exit(0);
        }

        #endregion

        #region 员工刷卡
        /// <summary>
        /// 员工工号输入框 回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxExStaffNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the swipe handler after the btnStaffSwipe authority check. Sender and
            // args are passed as null, and the handler does not read them.
            if (e.Key == Key.Return)
            {
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("btnStaffSwipe"))
                {
                    return;
                }
                ZenrarenButtonExStaffNo_Click(null, null);
            }
        }

        /// <summary>
        /// 员工刷卡 上班 上钟 下钟
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonExStaffNo_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the staff member's status: status 3 does nothing, status 0 clocks in, and
            // status 1 clocks up or down depending on t_alone_time. The input box is emptied
            // before the lookup, so an unknown number leaves an empty box selected.
            string staffNo = ZenrarenTextBoxExStaffNo.Text.Trim();
            if (string.IsNullOrEmpty(staffNo))
            {
                MessageBoxHelper.Show("请输入员工工号！", "提示");
                return;
            }

            ZenrarenTextBoxExStaffNo.Text = "";
            emp_staff_info staff = EmployeeManager.Instance.GetNoEmployeeCaedInfoModel(staffNo);
            if (staff == null)
            {
                MessageBoxHelper.Show("员工不存在！", "提示");
                ZenrarenTextBoxExStaffNo.SelectAll();
                return;
            }

            if (staff.i_status == 3)
            {
                return;
            }

            if (staff.i_status == 0)
            {
                //上班
                staff.i_status = 1;
                // Clocking in sets status 1, type 0 and the start time, saves the record, then
                // writes the system log, an attendance record and the operator log.
                staff.i_type = 0;
                staff.t_sb_time = DateTime.Now;
                EmployeeManager.Instance.UpdateEmployeeInfo(staff);
                EmpMcbManager.EmpSystemLoggerMessage(staff, null, "上班");
                EmpMcbManager.AddAttendanceRecord(staff, 1, decimal.Zero, "", true);
                string logStr = string.Format("操作员{0}({1})为员工{2}({3})刷卡上班，时间：{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, staff.v_no, staff.v_name, DateTime.Now);
                SystemLogger.InsertLoggerToSystem("btnStaffSwipe", logStr, 0);
            }
            else if (staff.i_status == 1)
            {
                // In status 1, a staff member without a prestore item key is ignored. A null
                // t_alone_time means clocking up, otherwise clocking down. Each direction needs
                // its setting to convert to 1 and a Yes answer to the question.
                if (string.IsNullOrEmpty(staff.v_prestore_item_key))
                {
                    return;
                }

                if (staff.t_alone_time == null)
                {
                    //刷卡上钟
                    int swipeChime = GarviTro.Common.DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_main_swipe_chime));
                    if (swipeChime != 1)
                    {
                        return;
                    }
                    if (MessageBoxHelper.ShowQuestion("是否为该员工上钟？", "提示"))
                    {
                        ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.empUpClock(staff);
                    }
                }
                else
                {
                    //刷卡下钟
                    int swipeDownBell = GarviTro.Common.DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_main_swipe_down_bell));
                    if (swipeDownBell != 1)
                    {
                        return;
                    }
                    if (MessageBoxHelper.ShowQuestion("是否为该员工下钟？", "提示"))
                    {
                        VeltaVia.Modules.SubjectManager.BallManager.ConfirmDownClock(staff);
                    }
                }
            }
        }
        #endregion


        #region 设置选中的工牌
        /// <summary>
        /// 设置选中的工牌
        /// 必须让使用者自动去点击
        /// </summary>
        /// <param name="pkstr"></param>
        private void OnSetSelectHandInfoEvent(string pkstr)
        {

        }

        #endregion

        #region 根据软件类型 获取窗体标题
        /// <summary>
        /// 获取当前界面的标题
        /// </summary>
        /// <returns></returns>
        private string GetTitleByPattern()
        {
            // Sets the bill pane height to 150 on every call, or 180 for Foot_Pro, and builds the
            // title. In the named patterns the title comes from a resource; otherwise it is the
            // current Title. Either way "-" and the version string are appended, so a title T with
            // version V becomes "T-V". Perfect_KTV and unlisted versions return "".
            if (this.handBillsControl != null)
            {
                this.handBillsControl.Height = 150;
            }

            string winTitle = "";

            string CurrentVSersionstr = PublicVariables.CurrentVersionNumberStr;
            //根据软件类型，修改窗体标题
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                //足疗
                case SoftVersionType.Foot_Pro:
                    {
                        //负责人模式
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                        {
                            var lobbyTitle = System.Windows.Application.Current.FindResource("HandController");
                            if (lobbyTitle != null)
                            {
                                winTitle = lobbyTitle.ToString() + "-" + CurrentVSersionstr;
                            }
                        }
                        else
                        {
                            winTitle = this.Title + "-" + CurrentVSersionstr;
                        }//非负责人模式

                        if (this.handBillsControl != null)
                        {
                            this.handBillsControl.Height = 180;
                        }
                        break;
                    }

                case SoftVersionType.Foot_servrice_Assistant://足疗助手
                    {
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                        {
                            var mainTitle = System.Windows.Application.Current.FindResource("WindowTitleFoottech");

                            if (mainTitle != null)
                            {
                                winTitle = mainTitle.ToString() + "。------smoke&dust,  insurance broker" + "-" + CurrentVSersionstr;
                            }
                        }
                        else
                        {
                            winTitle = this.Title + "-" + CurrentVSersionstr;
                        }
                        break;
                    }

                case SoftVersionType.Perfect_KTV:
                    break;

                case SoftVersionType.exchange_Pro:
                    {

                        //负责人模式
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                        {
                            var lobbyTitle = System.Windows.Application.Current.FindResource("HandController");
                            if (lobbyTitle != null)
                            {
                                winTitle = lobbyTitle.ToString() + "-" + CurrentVSersionstr;
                            }
                        }
                        else
                        {
                            winTitle = this.Title + "-" + CurrentVSersionstr;
                        }//非负责人模式
                        break;
                    }

                case SoftVersionType.Pattern19_Shoe100:

                    {
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
                        {
                            var mainTitle = System.Windows.Application.Current.FindResource("HandController");

                            if (mainTitle != null)
                            {
                                winTitle = mainTitle.ToString() + "-" + CurrentVSersionstr;
                            }
                        }
                        else
                        {
                            winTitle = this.Title + "-" + CurrentVSersionstr;
                        }

                        // Pattern19_Shoe100 also hides WrapPanelShuKa, whatever the reception
                        // pattern.
                        WrapPanelShuKa.Visibility = Visibility.Collapsed;
                        break;
                    }

                case SoftVersionType.Pattern21_AppleShoe:

                    {
                        if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.HandLobbyPattern)
                        {
                            var lobbyTitle = System.Windows.Application.Current.FindResource("HandController");
                            if (lobbyTitle != null)
                            {
                                winTitle = lobbyTitle.ToString() + "-" + CurrentVSersionstr;
                            }
                        }
                        else
                        {
                            winTitle = this.Title + "-" + CurrentVSersionstr;
                        }//非负责人模式
                        break;
                    }
                default:
                    break;
            }
            return winTitle;
        }
        #endregion

        #region 拖拽导航栏 保存宽度
        /// <summary>
        /// Saves the navigation width when the splitter loses focus, unless the hide flag is "1".
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so 419.5 becomes 420
        /// and 420.5 also becomes 420. The value goes out through SetGeneralSettingForKey, and
        /// Loaded reads it back by key and site number.
        /// </summary>
        private void SplitterLeftRight_LostFocus(object sender, RoutedEventArgs e)
        {
            string strIsHide = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_view_nav_hide);
            if (strIsHide == "1")
            {
                //界面隐藏
                return;
            }

            //拖拽拉伸 获取宽度
            Navwidth = Convert.ToInt32(this.gridNav.ActualWidth);

            //添加拖拽保存
            FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_hand_pattern_panel_body_right_width, Navwidth.ToString());
        }
        #endregion

        #region 手牌 快速过账
        /// <summary>
        /// 手牌 快速过账
        /// </summary>
        private void ShowHandFastPosting()
        {
            // Fast posting needs a selected hand with i_status 1; otherwise a message names what
            // is missing and nothing opens.
            if (handListUserControl == null || handListUserControl.SelectProductInfoData == null || handListUserControl.SelectProductInfoData.HandData == null)
            {
                MessageBoxHelper.Show("请先选择手牌！", "提示");
            }
            else if (handListUserControl.SelectProductInfoData.HandData.i_status != 1)
            {
                MessageBoxHelper.Show("手牌未使用！", "提示");
            }
            else
            {
                OperateShowManager.ShowFastPostingWindow(handListUserControl.SelectProductInfoData.HandData, null, PatternType.HandPattern);
            }
        }
        #endregion
    }
}
