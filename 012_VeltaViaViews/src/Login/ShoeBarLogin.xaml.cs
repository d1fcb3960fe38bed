/*
 * Runs the login screen: it fetches the license, checks the account against the server and opens
 * the main window. The constructor queues LoadLicenseStart(false) on the dispatcher. That call
 * waits for the client station, then requests the license asynchronously. loadingWindowTask polls
 * every second, re-requesting the license until EndGetLicenseCallback clears
 * PublicVariables.IsLoading. A login then goes buttonLogin_Click → LoadLoginStart → LoginAndRecord
 * → LoadModelLogin. That path checks the MD5-hashed credentials and the license status, starts the
 * server login and shows ShorBarMainWindow. All callbacks from the asynchronous server calls are
 * marshalled back to the UI dispatcher, and state is shared through the PublicVariables statics
 * and the counters below.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.App;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Views.FrontDeskViews;
using VeltaVia.Views.FunctionViews;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// ShoeBarLogin.xaml 的交互逻辑
    /// </summary>
    public partial class ShoeBarLogin : Window
    {
        /// <summary>
        /// Set true only after InitializeLoginData finishes PreloadLoginData without throwing, so
        /// LoadModelLogin keeps starting the preload on each login until one succeeds.
        /// </summary>
        bool IsLogin;
        /// <summary>
        /// Counts license requests whose EndGetLicense threw; once it exceeds 10,
        /// EndGetLicenseCallback ends the loading state and shows a single warning.
        /// </summary>
        long IsLoginCount = 0;
        /// <summary>
        /// Latch that keeps the failure warning to one showing; loadingWindowTask also reads it to
        /// stop polling and restore the login panel.
        /// </summary>
        bool IsLoginCountTotalMessageShow = false;
        /// <summary>
        /// Counts license responses that came back without an exception. At 10 or more, a
        /// Deactivated or HardwareInvalid status ends loading. Above 20, the polling loop asks
        /// whether to quit. loadingWindowTask resets it to 0 when it exits.
        /// </summary>
        long LoginCount = 0;
        /// <summary>
        /// Filled with the license info text, dots stripped, when a license comes back with status
        /// None; it is written through PublicVariables.LoadingWindow rather than through this
        /// reference.
        /// </summary>
        public String ToolTipStr;
        /// <summary>
        /// True from the constructor on; while true, each pass of loadingWindowTask adds a second
        /// wait and re-requests the license every third pass.
        /// </summary>
        public Boolean AutoConnectionServer;

        #region 属性

        /// <summary>
        /// 属性变更广播
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变更
        /// </summary>
        /// <param name="propertyName">属性前缺</param>
        public void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising when nothing has subscribed, which would otherwise
            // throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 屏保图
        /// </summary>
        private String backGroundSourceImage = "/Resources/Images/screenlogo.jpg";
        /// <summary>
        /// 屏保图
        /// </summary>
        public string BackGroundSourceImage
        {
            get { return this.backGroundSourceImage; }
            // Raises the change notice so a binding against DataContext (set to this window in the
            // constructor) picks up the new image path.
            set { this.backGroundSourceImage = value; this.OnPropertyChanged("BackGroundSourceImage"); }
        }
        #endregion

        /// <summary>
        /// Records which box the on-screen keypad targets. It starts at 1, KeyPad_GotFocus sets 2
        /// and TextBoxPwd_GotFocus sets 3. Value 1 matches no case in KeyPad_Click or
        /// ButtonClear_Click, so before any focus event the keypad leaves focus alone and Clear
        /// does nothing.
        /// </summary>
        Int32 currentInputType = 1;

        public ShoeBarLogin()
        {
            IsLogin = false;
            IsLoginCount = 0;
            IsLoginCountTotalMessageShow = false;
            LoginCount = 0;
            ToolTipStr = "";
            AutoConnectionServer = true;

            // InitializeComponent must run first so the named controls exist before InitializeView
            // and the queued license load touch them.
            InitializeComponent();
            InitializeView();

            // The wait uses timeout -1 (infinite) with executeOnlyOnce false. OnProgramStarted
            // therefore runs on a thread-pool thread each time the handle is signalled, not just
            // the first time.
            if (SingleInstance.LoginProgramStarted != null)
            {
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.LoginProgramStarted,
                new WaitOrTimerCallback(OnProgramStarted), null, -1, false);
            }

            // Binding the window to itself lets XAML bindings such as BackGroundSourceImage
            // resolve against these properties.
            DataContext = this;
            // The dispatcher queue defers the license load until after the constructor returns.
            // Note that LoadLicenseStart(false) then spins on the UI thread until the station's
            // ClientGUID is set.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                LoadLicenseStart(false);
            }));
        }

        /// <summary>
        /// 处理启动的进程通信
        /// </summary>
        /// <param name="state"></param>
        /// <param name="timedOut"></param>
        private void OnProgramStarted(object state, bool timedOut)
        {
            // Wait callbacks arrive on a thread-pool thread, and WPF windows may only be touched
            // from their own thread, so activation is posted to the application dispatcher at
            // Background priority.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.ActivateMainWindow();
            }));
        }
        /// <summary>
        /// 激活主窗体
        /// </summary>
        private void ActivateMainWindow()
        {
            // Prefers the window recorded as currently shown and falls back to this login window,
            // then descends to its newest owned window so a modal child comes to the front instead
            // of its owner.
            Window currentWindow = null;
            Window olwnerWindow = null;

            if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShowWindow != null)
            {
                currentWindow = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShowWindow;
            }
            else
            {
                currentWindow = this;
            }

            olwnerWindow = GetWindow(currentWindow);
            if (olwnerWindow == null)
            {
                olwnerWindow = currentWindow;
            }


            if (olwnerWindow != null)
            {
                // The minimized check and restore act on this login window's own state, not on the
                // window chosen above.
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                // Turning Topmost on and straight back off pushes the window above others without
                // leaving it pinned on top.
                olwnerWindow.Topmost = true;
                olwnerWindow.ShowInTaskbar = true;
                olwnerWindow.Visibility = Visibility.Visible;
                olwnerWindow.Activate();
                olwnerWindow.Topmost = false;
            }
        }
        /// <summary>
        /// 获取窗口
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private Window GetWindow(Window window)
        {
            // Follows the last entry of OwnedWindows at each level until a window owns nothing.
            // For example, if this window owns A and B and B owns C, the result is C; a window
            // with no owned windows returns itself.
            WindowCollection cs = window.OwnedWindows;
            if (cs == null || cs.Count == 0)
            {
                return window;
            }
            else
            {
                int index = cs.Count - 1;
                Window w = cs[index];
                return GetWindow(w);
            }
        }
        /// <summary>
        /// 载入进入界面时开始布局
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainGrid_SizeChanged(object sender, EventArgs e)
        {
            FrameworkElementScale();
        }



        /// <summary>
        /// 根据屏幕分辨率缩放元素
        /// </summary>
        void FrameworkElementScale()
        {
            // Ratios against a 200 by 250 baseline. For example, an actual size of 1000 by 800
            // gives w1 = 5 and h1 = 3.2, so XY_SR = 3.2, the smaller one, keeping both dimensions
            // within bounds.
            double h1 = (this.ActualHeight / 250);
            double w1 = (this.ActualWidth / 200);
            // 屏幕缩放框计算
            double XY_SR = Math.Min(w1, h1);
        }

        /// <summary>
        /// 数字键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyPad_Click(object sender, RoutedEventArgs e)
        {
            // Focus is put back on the target box first, because the key message below goes to
            // whatever window currently has keyboard focus.
            switch (currentInputType)
            {
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
            }

            // Each digit button posts Windows virtual-key code 96 + digit, the numeric-keypad
            // range; for example, "7" posts 103. Button content that is not a single digit posts
            // nothing.
            Button button = sender as Button;
            switch (button.Content.ToString())
            {
                case "0":
                    LoginKeyCode(96);
                    break;
                case "1":
                    LoginKeyCode(97);
                    break;
                case "2":
                    LoginKeyCode(98);
                    break;
                case "3":
                    LoginKeyCode(99);
                    break;
                case "4":
                    LoginKeyCode(100);
                    break;
                case "5":
                    LoginKeyCode(101);
                    break;
                case "6":
                    LoginKeyCode(102);
                    break;
                case "7":
                    LoginKeyCode(103);
                    break;
                case "8":
                    LoginKeyCode(104);
                    break;
                case "9":
                    LoginKeyCode(105);
                    break;

            }
        }

        private void KeyPad_GotFocus(object sender, RoutedEventArgs e)
        {
            currentInputType = 2;
        }

        private void TextBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            currentInputType = 3;
        }



        /// <summary>
        /// 删除位数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Posts Windows virtual-key code 8 (Backspace), so deletion goes through the same
            // key-message path as the digits and acts on the focused box.
            LoginKeyCode(8);
        }
        /// <summary>
        /// 清空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing sets the box contents directly rather than posting keys; with type 1
            // neither box is touched.
            switch (currentInputType)
            {
                case 2:
                    textBoxAccount.Text = "";
                    break;
                case 3:
                    textBoxPwd.Clear();
                    break;
            }
        }

        private void LoginKeyCode(byte keyValue)
        {
            // Attaching this thread's input to the foreground window's thread lets GetFocus report
            // that thread's focused window; detaching afterwards restores separate input queues.
            // activeProcessId holds the window handle GetFocus returns.
            AttachForegroundInput(true);
            int activeProcessId = Win32API.GetFocus();
            // Posts message 0x100 (WM_KEYDOWN) with the key code as wParam and lParam 0.
            // PostMessage only queues it, so the box handles the key after this handler returns.
            Win32API.PostMessage(activeProcessId, 0x100, keyValue, 0);
            AttachForegroundInput(false);
        }

        /// <summary>
        /// 附加或分离前台窗口的输入线程
        /// </summary>
        /// <param name="attach"></param>
        private void AttachForegroundInput(bool attach)
        {
            // GetWindowThreadProcessId on the foreground window yields its thread id;
            // Convert.ToInt32 turns the flag into 1 to attach or 0 to detach.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// 密码框回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // The loading panel is shown before any checks, so each branch below must either
            // restore the panels or hand that job on to LoginAndRecord.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Collapsed;
            loginPanelKey.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Visible;

            // Without license data the message is shown and the process ends; the selection and
            // focus calls before Exit have no lasting effect.
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.Instance.ShowMessage("GetLicenseInfo", "MessageTips");
                textBoxPwd.SelectAll();
                textBoxPwd.Focus();
                System.Environment.Exit(0);
            }
            else if (!LicenseHelper.Instance.CheckDiskLicense(this, true))
            {
                loginPanel.Visibility = Visibility.Visible;
                loginPanelKey.Visibility = Visibility.Visible;
                loadingPanel.Visibility = Visibility.Collapsed;
                PublicVariables.IsLoading = false;
            }
            else
            {
                // Disk warnings, if any, are shown modally and must be closed before the login
                // proceeds.
                PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                if (PublicVariables.CurrentDiskTipCheck.DiskTipModels != null
                    && PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                {
                    SystemDiskTipView frm = new SystemDiskTipView();
                    frm.Owner = this;
                    frm.ShowDialog();
                }
                // The task only posts LoginAndRecord back to the UI thread at Background priority.
                // This lets the loading panel render before the UI-thread login work starts.
                Task.Factory.StartNew(new Action(LoadLoginStart));
            }
        }

        /// <summary>
        /// 切回界面线程执行登录
        /// </summary>
        void LoadLoginStart()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(LoginAndRecord));
        }

        /// <summary>
        /// 登录并记录日志
        /// </summary>
        void LoginAndRecord()
        {
            // CurrentUser is assigned in LoadModelLogin only after a successful check; the log
            // line records the name held in CurrentUser at this point.
            LoadModelLogin();
            if (PublicVariables.CurrentUser != null)
            {
                SystemLogger.InsertLoggerToSystem("Login", PublicVariables.CurrentUser.v_name + " Login", 0);
            }
            // The panels are restored whatever the outcome, including early returns and the case
            // where the main window was opened.
            loginPanel.Visibility = Visibility.Visible;
            loginPanelKey.Visibility = Visibility.Visible;
            loadingPanel.Visibility = Visibility.Collapsed;
            PublicVariables.IsLoading = false;
        }

        /// <summary>
        /// 验证账号并进入主界面
        /// </summary>
        void LoadModelLogin()
        {
            // The finally block starts the member-overdue update on every path out of the method,
            // including the early returns.
            try
            {
                if (PublicVariables.CurrentLicenseData == null)
                {
                    return;
                }
                string account = textBoxAccount.Text;
                // Only the password is hashed, through MD5Helper, before the lookup; the account
                // text is passed as typed, and a null model means no match.
                string password = MD5Helper.MD5ToString(textBoxPwd.Password);
                GarviTro.base_user_account userModel = LoginManager.Instance.GetLoginModel(account, password);
                if (userModel == null)
                {
                    MessageBoxHelper.Instance.ShowMessage("AccountOrPasswordError", "MessageTips");
                    return;
                }

                // Expired opens the registration window and continues only if it reports a normal
                // license. Every other non-Normal status shows MessageTipView, refetches the
                // license synchronously and returns so the user must log in again.
                if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                {
                    if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                    {
                        MessageBoxHelper.Instance.ShowMessage("StartVersionObsolete", "MessageTips");
                        SoftRegisterWindow registeredFun = new SoftRegisterWindow();
                        registeredFun.ShowDialog();
                        Activate();
                        // When registration is not completed, the license is refetched from the
                        // server so CurrentLicenseData reflects the current state for the next
                        // attempt.
                        if (!registeredFun.HasNormalLicense)
                        {
                            MessageBoxHelper.Instance.ShowMessage("RegisterNotCompleted", "MessageTips");
                            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                            return;
                        }
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "LicenseStatus:" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView tipView = new MessageTipView();
                        tipView.ShowDialog();
                        Activate();
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }

                // Shows the loading panel and starts the server login on a background task. Its
                // callback, EndLoginServerCallback, later replaces CurrentLicenseData and runs
                // after this method, because it is queued on the same dispatcher.
                LoadLicenseStart(true);
                if (!IsLogin)
                {
                    // MethodInvoker.BeginInvoke runs the preload asynchronously on a thread-pool
                    // thread, so the main window does not wait for it.
                    System.Windows.Forms.MethodInvoker invoker = new System.Windows.Forms.MethodInvoker(InitializeLoginData);
                    invoker.BeginInvoke(null, null);
                }
                LoadMainWindowSetting();

                // The user and operator are written to both static holders so code reading either
                // namespace's PublicVariables sees the same login.
                PublicVariables.CurrentUser = userModel;
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(userModel.i_operator_pk.Value);
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = userModel;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;

                // A later login, once CurrentWindow is set (a first login sets it to this window
                // at the end of this method), hides the clock-room login view, shows CurrentWindow
                // again and clears the fields. It returns without creating another main window.
                if (PublicVariables.CurrentClockRoomLoginView != null)
                {
                    if (PublicVariables.CurrentWindow != null)
                    {
                        PublicVariables.CurrentClockRoomLoginView.Visibility = Visibility.Collapsed;
                        loginPanel.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Collapsed;
                        buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Activate();
                        textBoxAccount.Text = "";
                        textBoxPwd.Text = "";
                        textBoxAccount.Focus();
                        return;
                    }
                }

                string versionNumber = PublicVariables.CurrentVersionNumberStr;
                // Forces the ReceptionMode setting to "0" and the reception pattern to ShoeBarMode
                // before the main window is created.
                ConfigManager.Instance.SetSettingValue("ReceptionMode", "0");
                int softType = 9;
                PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.ShoeBarMode;
                // When SingleInstance.IsLoginContinue reports false, the process exits instead of
                // opening the main window.
                if (!SingleInstance.IsLoginContinue())
                {
                    System.Environment.Exit(0);
                    return;
                }

                ShorBarMainWindow mainWindow = new ShorBarMainWindow();
                PublicVariables.CurrentWindow = this;
                mainWindow.Show();
                // Shop lookup and cloud connection run on a background task; a missing shop record
                // sends an empty shop number, and versionNumber is captured before the task
                // starts.
                Task.Factory.StartNew(new Action(() =>
                {
                    GarviTro.sys_shop_reg_info Model = SoftShopManagement.Instance.GetShopInfoModel();
                    string ShopNo = Model != null ? Model.v_shop_no : "";
                    QuaviNex.Core.ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, ShopNo, (int)PublicVariables.CurrentVersion.CurrentSoftVersion, softType, versionNumber);
                }));

                // The login window is hidden rather than closed, and its fields are reset so it is
                // ready when shown again; login resources are then released and a full collection
                // is forced.
                this.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = Visibility.Visible;
                loadingPanel.Visibility = Visibility.Collapsed;
                buttonLogin.Visibility = Visibility.Visible;
                textBoxAccount.Focus();
                textBoxPwd.Text = "";
                textBoxAccount.Text = "";
                LicenseHelper.Instance.ReleaseLoginResources();
                GC.Collect();
            }
            finally
            {
                System.Windows.Forms.MethodInvoker updateInvoker = new System.Windows.Forms.MethodInvoker(UpdateMemberOverdue);
                updateInvoker.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// 装载许可证
        /// </summary>
        /// <param name="isHit"></param>
        void LoadLicenseStart(bool isHit = false)
        {
            #region 新旧方法
            // Both paths show the loading panel first, and the loading state is cleared later by
            // the license or server callbacks.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Collapsed;
            loginPanelKey.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Visible;
            // When true, only the server login is started, on a background task; the license
            // polling loop is not started on this path.
            if (isHit)
            {
                txbLoadingInfo.Text = "LoginAndLoadingInformation";
                Task.Factory.StartNew(new Action(StartLoginServer));
            }
            else
            {
                txbLoadingInfo.Text = "StartProgramAndConnecting";
                // Busy-waits until the client station exists and has a non-empty ClientGUID.
                // Because this runs on the UI thread, another thread must set it, and the window
                // processes no messages until then.
                while (true)
                {
                    if (PublicVariables.CurrentClientStation != null
                       && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }
                // The polling loop is queued rather than awaited, so it starts after this method
                // returns and the license request below is already out.
                this.Dispatcher.BeginInvoke(new Action(loadingWindow));
                LicenseHelper.Instance.SetLocalProxyConfigFile();
                AsyncCallback callBack = new AsyncCallback(EndGetLicenseCallback);

                LogHelper.WriteErrorLog(this.GetType(), "开始获取许可证。", null);

                // The result is handled in EndGetLicenseCallback, which runs when the server call
                // completes.
                QuaviNex.Core.DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callBack, null);
            }
            #endregion
        }

        /// <summary>
        /// 预加载登录数据
        /// </summary>
        private void InitializeLoginData()
        {
            // Any exception from the preload is swallowed, and IsLogin stays false so the next
            // login tries the preload again.
            try
            {
                LicenseHelper.Instance.PreloadLoginData();
                IsLogin = true;
            }
            catch
            {
                IsLogin = false;
            }
        }

        /// <summary>
        /// 开始登录服务端
        /// </summary>
        void StartLoginServer()
        {
            AsyncCallback callBack = new AsyncCallback(EndLoginServerCallback);
            DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, callBack, null);
        }

        /// <summary>
        /// 登录服务端回调
        /// </summary>
        /// <param name="result"></param>
        void EndLoginServerCallback(IAsyncResult result)
        {
            // The completion callback may arrive on any thread, so the handling is posted to the
            // UI dispatcher before touching windows or controls.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                bool isShowMessage = false;
                bool isSuccess = false;
                try
                {
                    // Success requires a non-null license with status Normal; any other status
                    // shows MessageTipView owned by this window and refetches the license
                    // synchronously.
                    LicenseData licenseData = DataServerHelper.IServer.EndLoginServer(result);
                    PublicVariables.CurrentLicenseData = licenseData;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    if (licenseData != null && licenseData.LicenseStatus == ELicenseStatus.Normal)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "LicenseStatus:" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView tipView = new MessageTipView();
                        tipView.Owner = this;
                        tipView.ShowDialog();
                        Activate();
                        isShowMessage = true;
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure to reach the server lands here. A local host (localhost or this
                    // computer's IP) with no ServerConfig.xml beside the executable gets the local
                    // proxy config written and a specific message. A remote host gets
                    // ConnectServerFailed. A local host that does have the file shows nothing
                    // here, so the finally block shows the generic message.
                    try
                    {
                        string sdHost = EfConstantHelper.GetServerHost();
                        if (sdHost == "localhost" || sdHost == QuaviNex.Common.Computer.IpAddress)
                        {
                            string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerConfig.xml");
                            if (!File.Exists(configPath))
                            {
                                LicenseHelper.Instance.SetLocalProxyConfigFile();
                                MessageBoxHelper.Instance.ShowMessage("LocalServerNotConfigured", "MessageTips");
                                isShowMessage = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.Instance.ShowMessage("ConnectServerFailed", "MessageTips");
                            isShowMessage = true;
                        }
                        LogHelper.WriteErrorLog(this.GetType(), "登录服务端失败。" + ex.Message, ex);
                    }
                    catch { }
                    isSuccess = false;
                }
                finally
                {
                    // On failure a generic message is shown only if none was shown yet;
                    // CurrentWindow is hidden and CurrentLoginWindow brought back with its panels.
                    if (!isSuccess)
                    {
                        if (!isShowMessage)
                        {
                            MessageBoxHelper.Instance.ShowMessage("ConnectServerFailed", "MessageTips");
                        }
                        PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentLoginWindow.Visibility = Visibility.Visible;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentLoginWindow.Activate();
                        textBoxAccount.Focus();
                    }
                    else
                    {
                        // On success the keep-alive thread is started through the dispatcher.
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        /// <summary>
        /// 等待窗口
        /// </summary>
        public async void loadingWindow()
        {
            // An async void wrapper lets the awaited polling loop be queued as a plain Action
            // through Dispatcher.BeginInvoke.
            await loadingWindowTask();
        }

        /// <summary>
        /// 操作窗口
        /// </summary>
        /// <returns></returns>
        public async Task loadingWindowTask()
        {
            // Each pass waits a second. When IsLoading is false it restores the login panels,
            // resets both counters and stops; otherwise it animates the loading text. A base "X"
            // cycles through "X." → "X.." → "X..." → "X", because a text containing "..." has it
            // stripped.
            string strLoadInfo = "";
            int iint = 0;
            while (true)
            {
                await Task.Delay(1000);
                try
                {
                    if (!PublicVariables.IsLoading)
                    {
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loginPanelKey.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "StartProgramAndConnecting";
                        IsLoginCount = 0;
                        LoginCount = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();//全选
                        break;
                    }
                    strLoadInfo = this.txbLoadingInfo.Text;
                    if (strLoadInfo.Contains("..."))
                    {
                        strLoadInfo = strLoadInfo.Replace("...", "");
                    }
                    else
                    {
                        strLoadInfo = strLoadInfo + ".";
                    }
                    this.txbLoadingInfo.Text = strLoadInfo;
                }
                catch { }
                // With auto-connection on, each pass lasts about two seconds because of the extra
                // delay at its end. iint reaching 3 therefore re-requests the license roughly
                // every six seconds. Once the failure warning has been shown, the loop restores
                // the login panel and ends.
                if (AutoConnectionServer)
                {
                    if (IsLoginCountTotalMessageShow)
                    {
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "StartProgramAndConnecting";
                        IsLoginCount = 0;
                        LoginCount = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();//全选
                        break;
                    }
                    else
                    {
                        iint++;
                        if (iint == 3)
                        {
                            iint = 0;

                            AsyncCallback callBack = new AsyncCallback(EndGetLicenseCallback);
                            QuaviNex.Core.DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callBack, null);
                        }
                        // After more than 20 license responses the user is asked once per pass; a
                        // positive answer ends the process, otherwise polling continues.
                        if (LoginCount > 20)
                        {
                            bool isExit = MessageBoxHelper.Instance.ShowQuestion("FailedAndRetry", "MessageTips");
                            if (isExit)
                            {
                                //退出
                                System.Environment.Exit(0);
                            }
                        }
                        await Task.Delay(1000);
                    }
                }
            }
        }

        /// <summary>
        /// 异步获取数据回调
        /// </summary>
        /// <param name="result"></param>
        void EndGetLicenseCallback(IAsyncResult result)
        {
            // Runs on the UI dispatcher. Status None shows the server's info text and keeps
            // loading. The seven listed statuses end loading so the loop shows the login panel.
            // Deactivated and HardwareInvalid end loading only once LoginCount has reached 10,
            // with the status rewritten to None. Any other status keeps polling. For example, a
            // Deactivated reply with LoginCount already 10 ends loading.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LicenseData licenseData = null;
                try
                {

                    licenseData = QuaviNex.Core.DataServerHelper.IServer.EndGetLicense(result);

                    PublicVariables.CurrentLicenseData = licenseData;
                    PublicVariables.CurrentAgentInfo = QuaviNex.Core.DataServerHelper.IServer.GetShopAgentInfo();

                    if (licenseData.LicenseStatus == ELicenseStatus.None)
                    {
                        this.txbLoadingInfo.Text = licenseData.LicenseInfo.Replace("...", "");
                        PublicVariables.LoadingWindow.ToolTipStr = licenseData.LicenseInfo.Replace("...", "");
                    }
                    else
                    {
                        if (licenseData.LicenseStatus == ELicenseStatus.Normal
                            || licenseData.LicenseStatus == ELicenseStatus.SiteOver
                            || licenseData.LicenseStatus == ELicenseStatus.WaitForActive
                            || licenseData.LicenseStatus == ELicenseStatus.TrialOut
                            || licenseData.LicenseStatus == ELicenseStatus.Invalid
                            || licenseData.LicenseStatus == ELicenseStatus.Expired
                            || licenseData.LicenseStatus == ELicenseStatus.Exceptioned)
                        {
                            PublicVariables.IsLoading = false;
                        }
                        else if (licenseData.LicenseStatus == ELicenseStatus.Deactivated
                            || licenseData.LicenseStatus == ELicenseStatus.HardwareInvalid)
                        {
                            if (LoginCount >= 10)
                            {
                                licenseData.LicenseStatus = ELicenseStatus.None;
                                PublicVariables.IsLoading = false;
                            }
                        }

                        LogHelper.WriteInfoLog(this.GetType(), "成功获取许可证。");
                    }

                    // Incremented only after a response is processed without an exception, so it
                    // counts completed license replies.
                    LoginCount += 1;
                }
                catch (Exception ex)
                {
                    try
                    {
                        IsLoginCount += 1;
                        if (IsLoginCount > 10 && !IsLoginCountTotalMessageShow)
                        {
                            PublicVariables.IsLoading = false;
                            IsLoginCountTotalMessageShow = true;
                            string sdHost = EfConstantHelper.GetServerHost();

                            if (OwnedWindows != null && OwnedWindows.Count > 0)
                            {
                                int olnewindowcount = OwnedWindows.Count;
                                Window window = OwnedWindows[olnewindowcount - 1];
                                if (!string.IsNullOrEmpty(window.Name) && window.Name == "FrontDeskLoginView")
                                {
                                    // This return leaves only the dispatched lambda; the finally
                                    // block still runs, and because licenseData is null at this
                                    // point it does nothing.
                                    return;
                                }
                            }

                            if (sdHost == "localhost" || sdHost == PublicVariables.CurrentClientStation.IpAddress || sdHost == "." || sdHost == "127.0.0.1")
                            {
                                MessageBoxHelper.Instance.ShowWarning("DisconnectItHint", "MessageTips");
                            }
                            else
                            {
                                MessageBoxHelper.Instance.ShowWarning("WrongConnectionList", "MessageTips");
                            }
                            LogHelper.WriteErrorLog(this.GetType(), "获取许可证失败。" + ex.Message, ex);

                        }
                    }
                    catch { }
                }
                finally
                {
                    // Any reply that produced a license object triggers the background MySQL
                    // initialization, so it runs once for each such reply.
                    if (licenseData != null)
                    {
                        LoadOtherSetting();
                    }
                }
            }));
        }

        /// <summary>
        /// 异步加载其他信息
        /// </summary>
        private void LoadOtherSetting()
        {
            // InitializeMySql runs on a background task so the UI thread keeps animating the
            // loading panel.
            Task.Factory.StartNew(() => StartupMangerment.InitializeMySql());

        }

        /// <summary>
        /// 读取主界面最大化参数
        /// </summary>
        private void LoadMainWindowSetting()
        {
            // Read before the main window is created, so the window can take the maximize flag
            // from PublicVariables.ShowMaxMainWindow.
            bool showMax = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = showMax;
        }

        /// <summary>
        /// 更新会员过期状态
        /// </summary>
        void UpdateMemberOverdue()
        {
            // Called through MethodInvoker.BeginInvoke from the finally block in LoadModelLogin,
            // so it runs on a thread-pool thread after each login attempt.
            MemberProfileManager.Instance.updataMemberOverdueType();
        }

        /// <summary>
        /// 登陆窗口 按下关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Issues the server call with no callback and ignores any exception; because Begin
                // returns at once, the process may exit before the call completes.
                QuaviNex.Core.DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch (Exception)
            {

            }
            System.Environment.Exit(0);
        }

        /// <summary>
        /// 输入用户名hai是密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next element in tab order and selects all text when focus
            // lands on a TextBox; the event is marked handled.
            if (e.Key == Key.Return)
            {
                TraversalRequest Treq = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus_element =
                    Keyboard.FocusedElement as UIElement;
                if (keyboardFocus_element != null)
                {
                    keyboardFocus_element.MoveFocus(Treq);
                    keyboardFocus_element =
                        Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus_element is TextBox)
                    {
                        TextBox ss = keyboardFocus_element as TextBox;
                        if (ss != null)
                        {
                            ss.SelectAll();
                        }
                    }
                }
                e.Handled = true;

            }
            base.OnKeyDown(e);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels before KeyDown, so Enter with both fields filled starts the
            // login first. Handled is not set, so Window_KeyDown still moves focus afterwards. The
            // null sender and args are fine because buttonLogin_Click uses neither.
            if (e.Key == Key.Return && textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0)
            {
                buttonLogin_Click(null, null);
            }
        }

        private void Loaded1(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 刷新加载页面
        /// </summary>
        public void ReloadView()
        {
            // Only after a main window has been recorded does it show the keypad panel and return
            // focus to the account box.
            if (PublicVariables.CurrentWindow != null)
            {
                loginPanelKey.Visibility = Visibility.Visible;
                this.textBoxAccount.Focus();
            }
        }

        private void InitializeView()
        {
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing the window takes the same path as the close button: a fire-and-forget
                // server call with errors ignored, then process exit.
                QuaviNex.Core.DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch (Exception)
            {

            }
            System.Environment.Exit(0);
        }

        /// <summary>
        /// 登录设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSZ_Click(object sender, RoutedEventArgs e)
        {
            // The settings dialog is modal and owned by this window, so it stays above it and
            // blocks the login until closed.
            LoginSettings LoginViewPage = new LoginSettings();
            LoginViewPage.Owner = this;
            LoginViewPage.ShowDialog();
        }

    }
}
