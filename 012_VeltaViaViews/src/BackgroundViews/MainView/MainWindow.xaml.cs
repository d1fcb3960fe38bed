/*
 * Runs the back-office main window: it fills a set of bindable status properties, hosts one
 * management page at a time in gridMainContent, and brings the window to the front when a wait
 * handle is signaled. The constructor builds the XAML tree, sets itself as DataContext, then fills
 * the properties, and each setter raises OnPropertyChanged so bound elements refresh. Navigation
 * clicks swap the page, and the software version chooses between the KF and regular control
 * variants. Loading starts two background tasks, one of which may marshal back to the UI thread to
 * open the negative-stock popup. Closing asks for confirmation, sends a logout and ends the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using FenteTia.Template;
using VeltaVia.Modules.Enums;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Views.BackgroundViews.MainView.UserControls;
using VeltaVia.Modules.Common;
using VeltaVia.Views.BackgroundViews.PointManagement;
using VeltaVia.Views.BackgroundViews.MarketingProgram;
using VeltaVia.Views.BackgroundViews.InventoryManagement;
using VeltaVia.Views.BackgroundViews.FrontManagement;
using VeltaVia.Views.BackgroundViews.FinancialManagement;
using VeltaVia.Views.BackgroundViews.SystemManagement;
using VeltaVia.Views.BackgroundViews.CloudParam;
using VeltaVia.Views.BackgroundViews.MemberManagement;
using VeltaVia.Views.BackgroundViews.BaseInfo;
using VeltaVia.Views.BackgroundViews.EmployeeManagement;
using VeltaVia.Views.BackgroundViews.ReportsCenter;
using VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules.InventoryOperation;
using GarviTro.BLL.SystemManagement;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.WebManager;
using NavBarBtnType = VeltaVia.Modules.Enums.EnumsHelper.NavBarBtnType;

namespace VeltaVia.Views.BackgroundViews.MainView
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow {

        #region 属性
        private string _operater;
        /// <summary>
        /// Each bindable property raises OnPropertyChanged with a string that must match the
        /// property name exactly, or bound elements will not refresh.
        /// </summary>
        public string Operater
        {
            get { return _operater; }
            set
            {
                _operater = value;
                OnPropertyChanged("Operater");
            }
        }
        /// <summary>
        /// 服务器地址
        /// </summary>
        private string _serverAddress;
        public string ServerAddress
        {
            get { return _serverAddress; }
            set
            {
                _serverAddress = value;
                OnPropertyChanged("ServerAddress");
            }
        }
        /// <summary>
        /// App的版本号
        /// </summary>
        private string _appVersion;
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                _appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }
        /// <summary>
        /// 老板助手状态
        /// </summary>
        private string _bossStatus;
        public string BossStatus
        {
            get { return _bossStatus; }
            set
            {
                _bossStatus = value;
                OnPropertyChanged("BossStatus");
            }
        }
        /// <summary>
        /// Color values are held as plain color-name strings. They start as "Black" and are set to
        /// "Red" when a status needs attention.
        /// </summary>
        private string _bossStatusColor = "Black";
        /// <summary>
        /// 老板助手颜色
        /// </summary>
        public string BossStatusColor
        {
            get { return _bossStatusColor; }
            set
            {
                _bossStatusColor = value;
                OnPropertyChanged("BossStatusColor");
            }
        }
        /// <summary>
        /// 软件许可/更新信息
        /// </summary>
        private string _licenseInfo;
        public string LicenseInfo
        {
            get { return _licenseInfo; }
            set
            {
                _licenseInfo = value;
                OnPropertyChanged("LicenseInfo");
            }
        }
        /// <summary>
        /// The notify string keeps the property's own spelling, LicenseVisiblity, so bindings must
        /// use that spelling too.
        /// </summary>
        private Visibility _licenseVisiblity = Visibility.Visible;
        /// <summary>
        /// 软件许可可见性
        /// </summary>
        public Visibility LicenseVisiblity 
        {
            get { return _licenseVisiblity; }
            set
            {
                _licenseVisiblity = value;
                OnPropertyChanged("LicenseVisiblity");
            }
        }

        /// <summary>
        /// 商家简称
        /// </summary>
        private string _storeInformation;
        public string StoreInformation
        {
            get { return _storeInformation; }
            set
            {
                _storeInformation = value;
                OnPropertyChanged("StoreInformation");
            }
        }
        /// <summary>
        /// 门店编号
        /// </summary>
        private string _shopInformation;
        public string ShopInformation
        {
            get { return _shopInformation; }
            set
            {
                _shopInformation = value;
                OnPropertyChanged("ShopInformation");
            }
        }
        /// <summary>
        /// 门店名称
        /// </summary>
        private string _shopName;
        public string ShopName
        {
            get { return _shopName; }
            set
            {
                _shopName = value;
                OnPropertyChanged("ShopName");
            }
        }
        /// <summary>
        /// 代理商电话
        /// </summary>
        private string _agentTelphone;
        public string AgentTelphone
        {
            get { return _agentTelphone; }
            set
            {
                _agentTelphone = value;
                OnPropertyChanged("AgentTelphone");
            }
        }
        /// <summary>
        /// 验证通知内容
        /// </summary>
        private string _bakStatus;
        public string BakStatus
        {
            get { return _bakStatus; }
            set
            {
                _bakStatus = value;
                OnPropertyChanged("BakStatus");
            }
        }
        private string _bakStatusColor = "Black";
        /// <summary>
        /// 验证通知内容颜色
        /// </summary>
        public string BakStatusColor
        {
            get { return _bakStatusColor; }
            set
            {
                _bakStatusColor = value;
                OnPropertyChanged("BakStatusColor");
            }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindow()
        {
            // InitializeComponent must run first, because every later step reads or changes named
            // XAML elements such as btnCollapseNav and ucNavigation.
            InitializeComponent();

            // The registration is not one-shot and has an infinite timeout, so the callback runs
            // on a thread-pool thread every time SingleInstance.BackgroundProgramStarted is
            // signaled, for as long as the registration lives.
            ThreadPool.RegisterWaitForSingleObject(SingleInstance.BackgroundProgramStarted, BackgroundProgramStartedCallback, null, Timeout.Infinite, false);

            this.IsCloseConfirm = true;
            this.ShowMin = true;
            // DataContext is set to the window itself so the XAML bindings read the properties
            // above. InitializeData runs after this, so its assignments reach the bound elements
            // through the change notifications.
            this.DataContext = this;

            InitializeData();

            //设置当前窗体
            PublicVariables.CurrentWindow = this;
            // The window starts with the navigation panel expanded, which matches the initial true
            // value of _isAppear.
            btnCollapseNav.Visibility = Visibility.Visible;
            btnVisibleNav.Visibility = Visibility.Collapsed;
            this.WindowTitle = PublicVariables.SoftClientName;
            string versionnumber = PublicVariables.CurrentVersionNumberStr;
            // Title joins the client name and the version string with "--", while WindowTitle
            // holds only the client name.
            this.Title = PublicVariables.SoftClientName + "--" + versionnumber;

            //设置后台备份状态
            int bakStatus = CloudServerHelper.GetNeedBackupDataStatus();
            // Status code 1 and status code 2 each get their own message, and code 2 also turns
            // the text red. Any other value, including 0 and negative numbers, falls through to
            // the else message.
            string bakStatusStr = "";
            if (bakStatus == 1)
            {
                bakStatusStr = "等待备份数据...";
            }
            else if (bakStatus == 2)
            {
                bakStatusStr = "备份服务已停止...";
                BakStatusColor = "Red";
            }
            else
            {
                bakStatusStr = "成功获取挂天下！";
            }
            BakStatus = bakStatusStr;

            // The cloud buttons are toggled once here. showUpload is public, so other callers can
            // run it again to refresh the buttons.
            showUpload();
        }
        private void BackgroundProgramStartedCallback(object state, bool timedOut)
        {
            // The callback runs off the UI thread, so the window work is posted to the dispatcher
            // at Background priority instead of touching WPF objects here.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(BackgroundProgramStartedDispatcher));
        }
        /// <summary>
        /// Recursively follows the last entry of OwnedWindows at each level until it reaches a
        /// window that owns nothing. For example, if the main window owns A and B, and B owns C,
        /// the result is C.
        /// </summary>
        private Window GetTopWindow(Window window)
        {
            WindowCollection ownedWindows = window.OwnedWindows;
            if (ownedWindows == null || ownedWindows.Count == 0)
            {
                return window;
            }
            else
            {
                int idx = ownedWindows.Count - 1;
                Window win = ownedWindows[idx];
                return GetTopWindow(win);
            }
        }
        #endregion

        /// <summary>
        /// This flag is true while the navigation panel is shown. It drives the toggle below and
        /// decides whether SizeChanged resets the panel width.
        /// </summary>
        bool _isAppear = true;
        /// <summary>
        /// Toggles between the expanded and collapsed navigation states. In each state exactly one
        /// of the two toggle buttons is visible.
        /// </summary>
        private void ImageButtonEx_Click(object sender, RoutedEventArgs e)
        {
            if (_isAppear)
            {
                _isAppear = false;
                gridNav.Visibility = Visibility.Collapsed;
                btnCollapseNav.Visibility = Visibility.Collapsed;
                btnVisibleNav.Visibility = Visibility.Visible;
            }
            else
            {
                _isAppear = true;
                gridNav.Visibility = Visibility.Visible;
                btnCollapseNav.Visibility = Visibility.Visible;
                btnVisibleNav.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 底部导航栏点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="btnType"></param>
        private void NavigationUControl_ToolsClick(object sender, NavBarBtnType btnType)
        {
            // The last page type is read from whichever navigation control matches the current
            // software version, since only that control is visible (see UpShow).
            var lastBtnType = NavBarBtnType.IndexBtn;
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
            {
                lastBtnType = ucNavigationKF.LastPageType;
            }
            else
            {
                lastBtnType = ucNavigation.LastPageType;
            }
            // Clicking the page that is already shown returns early, so the current page instance
            // and its state are kept.
            if (lastBtnType == btnType)
            {
                return;
            }
            // The old page is removed before the switch, and every case creates a new control, so
            // state from a previously shown page is not carried over. A btnType with no case
            // leaves the content area empty.
            gridMainContent.Children.Clear();
            PointManagementUCtrl popUC;
            switch (btnType)
            {
                case NavBarBtnType.IndexBtn:
                    MainContentUControl ucMainContent = new MainContentUControl();
                    this.gridMainContent.Children.Add(ucMainContent);
                    break;
                // For the pages that exist in two variants, the KF version gets the _KF control.
                // Under KF the finance button opens the reports center instead of financial
                // management.
                case NavBarBtnType.BaseDataBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        BaseInfoUCtrl_KF ucBaseInfo_KF = new BaseInfoUCtrl_KF();
                        this.gridMainContent.Children.Add(ucBaseInfo_KF);
                    }
                    else
                    {
                        BaseInfoUCtrl ucBaseInfo = new BaseInfoUCtrl();
                        this.gridMainContent.Children.Add(ucBaseInfo);
                    }
                    break;
                case NavBarBtnType.StaffBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        EmployeeManagementUCtrl_KF ucEM_KF = new EmployeeManagementUCtrl_KF();
                        this.gridMainContent.Children.Add(ucEM_KF);
                    }
                    else
                    {
                        EmployeeManagementUCtrl ucEM = new EmployeeManagementUCtrl();
                        this.gridMainContent.Children.Add(ucEM);
                    }
                    break;
                case NavBarBtnType.MemberBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        MemberManagementUCtrl_KF ucMM_KF = new MemberManagementUCtrl_KF();
                        this.gridMainContent.Children.Add(ucMM_KF);
                    }
                    else
                    {
                        MemberManagementUCtrl ucMM = new MemberManagementUCtrl();
                        this.gridMainContent.Children.Add(ucMM);
                    }
                    break;
                // The points page and the marketing page have a single variant, whatever the
                // software version.
                case NavBarBtnType.PointsBtn:
                    popUC = new PointManagementUCtrl();
                    this.gridMainContent.Children.Add(popUC);
                    break;
                case NavBarBtnType.MarketingBtn:
                    MarketingProgramUCtrl ucMarketingProgram = new MarketingProgramUCtrl();
                    this.gridMainContent.Children.Add(ucMarketingProgram);
                    break;
                case NavBarBtnType.InventoryBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        InventoryManagementUCtrl_KF ucIM_KF = new InventoryManagementUCtrl_KF();
                        this.gridMainContent.Children.Add(ucIM_KF);
                    }
                    else
                    {
                        InventoryManagementUCtrl ucIM = new InventoryManagementUCtrl();
                        this.gridMainContent.Children.Add(ucIM);
                    }
                    break;
                case NavBarBtnType.FrontBtn:
                    FrontManagementUCtrl ucFM = new FrontManagementUCtrl();
                    this.gridMainContent.Children.Add(ucFM);
                    break;
                case NavBarBtnType.FinanceBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        ReportsCenterUCtrl_KF ucReportsCenter_KF = new ReportsCenterUCtrl_KF();
                        this.gridMainContent.Children.Add(ucReportsCenter_KF);
                    }
                    else
                    {
                        FinancialManagementUCtrl ucFinanceManagement = new FinancialManagementUCtrl();
                        this.gridMainContent.Children.Add(ucFinanceManagement);
                    }
                    break;
                case NavBarBtnType.SysBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        SystemManagerUserControl_KF ucSystemManagementSV_KF = new SystemManagerUserControl_KF();
                        this.gridMainContent.Children.Add(ucSystemManagementSV_KF);
                    }
                    else
                    {
                        SystemManagerUserControl ucSystemManagementSV = new SystemManagerUserControl();
                        this.gridMainContent.Children.Add(ucSystemManagementSV);
                    }
                    break;
                case NavBarBtnType.CloudParamBtn:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
                    {
                        CloudParamManagerUserControl ucCMSV = new CloudParamManagerUserControl();
                        this.gridMainContent.Children.Add(ucCMSV);
                    }
                    else
                    {
                        CloudParamManagerUserControl ucCMSV = new CloudParamManagerUserControl();
                        this.gridMainContent.Children.Add(ucCMSV);
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the toolbar and status bar as wide as the window. The navigation width is reset to
        /// 240 only while the panel is expanded, so a collapsed panel stays collapsed.
        /// </summary>
        private void windowName_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ucToolsBar.Width = this.ActualWidth;
            ucStatusBar.Width = this.ActualWidth;
            if (_isAppear == true)
            {
                this.gridNav.Width = 240;
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitializeData()
        {
            // bossStatus is typed as object because FindResource returns object. It is converted
            // to text only at the end.
            object bossStatus = null;
            this.Operater = PublicVariables.CurrentUser.v_name;
            // An empty or null server host from EfConstantHelper is shown as "localhost" instead
            // of a blank.
            this.ServerAddress = EfConstantHelper.GetServerHost();
            if (string.IsNullOrEmpty(this.ServerAddress))
            {
                this.ServerAddress = "localhost";
            }
            this.AppVersion = "版本号:" + PublicVariables.CurrentVersionNumberStr;
            // When HasOpenBoosAssistant is set, updating of this data is allowed through both
            // PublicVariables classes: the VeltaVia one and the ElmeVia one.
            bool isOpenBoosAssistant = PublicVariables.CurrentLicenseData.HasOpenBoosAssistant;
            if (isOpenBoosAssistant)
            {
                // FindResource throws if the key is not found in the application resources, so the
                // AssistantActiveTips and AssistantInactiveTips keys must exist.
                bossStatus = Application.Current.FindResource("AssistantActiveTips"); //"老板助手已经开启";
                PublicVariables.IsAllowUpdateBossData = true;
                ElmeVia.Modules.StaticVariables.PublicVariables.IsAllowUpdateBossData = true;
            }
            else
            {
                bossStatus = Application.Current.FindResource("AssistantInactiveTips"); //"老板助手未激活";
                // When the feature is not open, a non-empty BoosAssistantStatus replaces the
                // resource text with the license's own status message and turns the text red.
                if (!string.IsNullOrEmpty(PublicVariables.CurrentLicenseData.BoosAssistantStatus))
                {
                    bossStatus = "状态信息:" + PublicVariables.CurrentLicenseData.BoosAssistantStatus;
                    this.BossStatusColor = "Red";
                }
            }
            // This check skips the assignment when bossStatus is null, leaving BossStatus at its
            // previous value.
            if (bossStatus != null)
            {
                this.BossStatus = bossStatus.ToString();
            }
        }

        /// <summary>
        /// Any answer to the dialog other than true cancels the close and returns. Otherwise the
        /// window logs out and exits.
        /// </summary>
        private void windowName_Closing(object sender, CancelEventArgs e)
        {
            // Because of operator precedence, ! applies to the dialog result before the comparison
            // with true, so the expression reads as (!result) == true.
            if (!MessageBoxHelper.ShowMessageBoxWindowDialog("确定要关闭“" + PublicVariables.SoftClientName + "”吗？", MessageBoxHelper.WindowType.YesNo) == true)
            {
                e.Cancel = true;
                return;
            }
            //账户登出
            try
            {
                // The logout is started asynchronously and any exception is swallowed.
                // Environment.Exit(0) then ends the whole process, which closes every other open
                // window without running their own closing logic.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {

            }

            //主窗体关闭 强制关闭其他窗体的方式
            Environment.Exit(0);
        }

        /// <summary>
        /// 获取关于我们信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void windowName_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first company record is used. An empty list leaves StoreInformation unset.
            var storeInfo = CompanyManager.Instance.getGsxxLBList().FirstOrDefault();
            if(storeInfo!=null)
            {
                StoreInformation = storeInfo.v_company;
            }
            // The shop number is stored with a fixed label prefix, and the shop name is stored as
            // is. A null shop model leaves both unset.
            var comInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if(comInfo!=null)
            {
                ShopInformation = "门店编号:" + comInfo.v_shop_no;
                ShopName = comInfo.v_shop_name;
            }

            //设置代理商信息
            if (PublicVariables.CurrentLicenseData != null)
            {
                // License text is shown only when the registered state is not TrialVersion. A null
                // CurrentLicenseData skips this block entirely.
                if (PublicVariables.CurrentLicenseData.SoftVersion != (QuaviNex.ZenrarenMemLocalServiceProxy.ESoftRegisterState.TrialVersion))//试用版本
                {
                    this.LicenseInfo = PublicVariables.CurrentLicenseData.LicenseInfo;
                }
                
            }
            // A default phone text is set first and replaced only when agent info exists and has a
            // non-empty phone number.
            this.AgentTelphone = "4000000000 ";//默认设置此电话
            // The phone number from agent info is shown with a label prefix. The default text has
            // no such prefix.
            if (PublicVariables.CurrentAgentInfo != null && !string.IsNullOrEmpty(PublicVariables.CurrentAgentInfo.AgentTelphone))
            {
                this.AgentTelphone = "客服电话:" + PublicVariables.CurrentAgentInfo.AgentTelphone;

            }
            //服务器 主窗口为空时 用最前面那个窗口
            if (PublicVariables.CurrentShowWindow == null)
            {
                // Other code reads CurrentShowWindow as the window to surface. It defaults to this
                // window, and BackgroundProgramStartedDispatcher relies on that value.
                PublicVariables.CurrentShowWindow = this;
            }

            // The navigation control shown here must match the one NavigationUControl_ToolsClick
            // reads LastPageType from.
            UpShow();
            //过期提醒
            System.Threading.Tasks.Task.Factory.StartNew(() => ExpiredReminderManager.ExpiredReminder());

            // The expiry reminder and the goods check run on thread-pool tasks that are not
            // awaited, so Loaded returns right away. The goods check reaches the UI only through
            // the dispatcher.
            System.Threading.Tasks.Task.Factory.StartNew(() => CheckGoodsData());
        }
        /// <summary>
        /// The unused navigation control is set to Hidden rather than Collapsed, so it still takes
        /// up its layout space.
        /// </summary>
        private void UpShow()
        {
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.KF)
            {
                ucNavigation.Visibility = Visibility.Hidden;
                ucNavigationKF.Visibility = Visibility.Visible;
            }
            else
            {
                ucNavigation.Visibility = Visibility.Visible;
                ucNavigationKF.Visibility = Visibility.Hidden;
            }
        }
        //看云后台是否显示
        public void showUpload()
        {
            // Only the regular navigation control's cloud-parameter button is toggled here. The
            // toolbar's cloud-backend and service-status buttons follow the same isAllowUpload
            // result.
            if (WebServiceManager.Instance.isAllowUpload())
            {
                ucNavigation.tzxBtnCloudParam.Visibility = Visibility.Visible;
                ucToolsBar.btnCloudBackend.Visibility= Visibility.Visible;
                ucToolsBar.btnUpdateServiceStatus.Visibility= Visibility.Visible;
            }
            else
            {
                ucNavigation.tzxBtnCloudParam.Visibility = Visibility.Hidden;
                ucToolsBar.btnCloudBackend.Visibility = Visibility.Hidden;
                ucToolsBar.btnUpdateServiceStatus.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Closes the inventory notice and opens the goods inventory report as a modal dialog.
        /// </summary>
        private void nmxBtn_Click(object sender, RoutedEventArgs e)
        {
            this.invNotificationRemind.IsOpen = false;
            GoodsInventoryReport goodInvertory = new GoodsInventoryReport();
            // Setting Owner adds the report to this window's OwnedWindows, so GetTopWindow can
            // find it and surface it in place of the main window.
            goodInvertory.Owner = this;
            goodInvertory.ShowDialog();
        }

        /// <summary>
        /// Dismisses the inventory notice without opening the report.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.invNotificationRemind.IsOpen = false;
        }

        private void BackgroundProgramStartedDispatcher()
        {
            Window currentWindow = null;
            Window topWindow = null;
            // The walk starts from CurrentShowWindow when it is set, and from this window
            // otherwise.
            if (PublicVariables.CurrentShowWindow != null)
            {
                currentWindow = PublicVariables.CurrentShowWindow;
            }
            else
            {
                currentWindow = this;
            }
            // GetTopWindow returns its argument when that window owns nothing, so the fallback
            // below matters only if it ever returns null.
            topWindow = GetTopWindow(currentWindow);
            if (topWindow == null)
            {
                topWindow = currentWindow;
            }
            if (topWindow != null)
            {
                // The main window is restored when minimized even if the window being surfaced is
                // an owned dialog, because owned windows are hidden along with their minimized
                // owner.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                // Topmost is switched on and then off around Activate. This pushes the window in
                // front of other applications without leaving it always on top.
                topWindow.Topmost = true;
                topWindow.ShowInTaskbar = true;
                topWindow.Visibility = Visibility.Visible;
                topWindow.Activate();
                topWindow.Topmost = false;
            }
        }

        /// <summary>
        /// Runs on a background task. It reads inventory and marshals the popup back to the UI
        /// thread only when a negative quantity is found.
        /// </summary>
        private void CheckGoodsData()
        {
            bool isCheckUP = false;
            // The check is done only when the POS_CHK_GOODS_INV parameter exists and its value is
            // exactly the string "3". Otherwise isCheckUP stays false and nothing is shown.
            mem_basic_parameter para = BaseParamManager.Instance.GetBaseParameterModel("POS_CHK_GOODS_INV");

            if (para != null && para.v_value == "3")
            {
                // Keys are goods identifiers, and only the decimal values are checked. A null
                // dictionary counts as no negative stock.
                Dictionary<int, decimal> dicGoodsData = InventoryHelper.GetGoodsInventory();
                
                
                if (dicGoodsData != null)
                {
                    foreach (var item in dicGoodsData)
                    {
                        // The loop stops at the first negative quantity. For example, with the
                        // entries {101: 5, 102: -2, 103: 0}, it stops at 102 and sets isCheckUP to
                        // true.
                        if (item.Value < 0)
                        {
                            //这条数据是负库存商品
                            isCheckUP = true;
                            break;
                        }
                    }
                }
            }
            if (isCheckUP)
            {
                // The popup belongs to the UI thread, so it is opened through the dispatcher
                // instead of from this background task.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(showCheckRmip));
            }
           


        }

        private void showCheckRmip()
        {
            // Closing and then reopening the popup shows it again even if it was already open.
            invNotificationRemind.IsOpen = false;
            invNotificationRemind.IsOpen = true;
        }


    }
}
