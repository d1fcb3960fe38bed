/*
 * Runs the front-desk login window: it checks the software licence, checks the account against the
 * back end, opens a shift and then hands control to the main window. When the window is built, it
 * stores itself in the static PublicVariables and queues InitDataMethodAsync(false). That call
 * starts a licence request and a polling loop (loadingWindowTask), and the loading panel stays up
 * until GetLicenseCallback clears PublicVariables.IsLoading. The login button shows a loading
 * state, registers the station and then runs ThreadBLL on the dispatcher. ThreadBLL starts the
 * login-server call, whose outcome arrives later in LoginServerCallback. Every Begin/End service
 * callback moves its work onto the UI dispatcher, and closing or cancelling the window ends the
 * process.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.Login;
using GarviTro;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using System.Threading;
using System.Threading.Tasks;
using VeltaVia.Modules.ServiceManager;
using GarviTro.VersionManager;
using System.Windows.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using QuaviNex.Core;
using VeltaVia.Views.FunctionViews;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// GuestRoomReceptionLogin.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomReceptionLogin : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by ThirdPartyLibraryInit. ThreadBLL starts that initialisation only while this
        /// is false, so after one successful run later logins skip it, and after a failure they try
        /// again.
        /// </summary>
        private bool IsZenrarenCloudConection = false;
        /// <summary>
        /// Counts GetLicense callbacks whose End call threw. Once it passes 10, GetLicenseCallback
        /// gives up, and loadingWindowTask resets it to 0 when loading ends.
        /// </summary>
        private long getLicenseData = 0;
        /// <summary>
        /// Set once, on the first timeout in GetLicenseCallback. After that, the same message
        /// cannot be shown again, and the auto-connect branch of loadingWindowTask restores the
        /// login panels and leaves its loop.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// Incremented after every GetLicense reply that was read without error, whatever its
        /// status. At 10 or more, an Exceptioned status is accepted as None; above 20,
        /// loadingWindowTask asks whether to quit.
        /// </summary>
        private long connectErrCount = 0;
        public string ToolTipStr = "";
        /// <summary>
        /// When true, loadingWindowTask keeps asking for the licence and watches flag. When false,
        /// it only waits for IsLoading to be cleared.
        /// </summary>
        public bool AutoConnectionServer = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// InitializeComponent has to run first, because RefreshCurrentSoftVersion and the deferred
        /// loading code use the named panels.
        /// </summary>
        public GuestRoomReceptionLogin()
        {
            InitializeComponent();
            RefreshCurrentSoftVersion();

            if (SingleInstance.LoginProgramStarted != null)
            {
                // A timeout of -1 waits with no limit, and executeOnlyOnce = false keeps the
                // registration alive, so every later signal of LoginProgramStarted brings the app
                // forward again, not only the first one.
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.LoginProgramStarted, new WaitOrTimerCallback((Object e, bool Sened) =>
                {
                    // The wait callback runs on a thread-pool thread, so all window access is sent
                    // to the application dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                      {
                          Window SelectWindow = null;
                          Window TopWindow = null;
                          // Prefers the window that PublicVariables records as currently shown,
                          // and falls back to this login window when none is recorded.
                          if (PublicVariables.CurrentShowWindow != null)
                              SelectWindow = PublicVariables.CurrentShowWindow;
                          else
                              SelectWindow = this;
                          //取出顶层Window
                          TopWindow = FindOwnerWindow(SelectWindow);
                          if (TopWindow == null)
                              TopWindow = SelectWindow;

                          if (TopWindow != null)
                          {
                              // Only this login window is restored from the minimized state; the
                              // window that gets raised may be a different one.
                              if (this.WindowState == WindowState.Minimized)
                                  this.WindowState = WindowState.Normal;
                              // Setting Topmost to true and then false pushes the window above
                              // others once, without leaving it pinned on top.
                              TopWindow.Topmost = true;
                              TopWindow.ShowInTaskbar = true;
                              TopWindow.Visibility = Visibility.Visible;
                              TopWindow.Activate();
                              TopWindow.Topmost = false;
                          }
                      }));
                }), null, -1, false);
            }
            // XAML bindings resolve against this window's own properties.
            this.DataContext = this;
            // Other code reaches this instance through this static field; LoginServerCallback uses
            // it to show the login window again after a failed check.
            PublicVariables.GuestRoomReceptionLoginView = this;

            // Queued on the dispatcher so the licence request starts after construction.
            // InitDataMethodAsync(false) holds the calling thread until the client station's GUID
            // is set.
            this.Dispatcher.BeginInvoke((Action)delegate ()
            {
                InitDataMethodAsync(false);
            });
        }

        /// <summary>
        /// 获取最顶层窗口
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <returns></returns>
        Window FindOwnerWindow(Window ownerWindow)
        {
            // Follows the last entry of OwnedWindows at each level until it reaches a window that
            // owns nothing. For example, if this window owns A, and A owns B then C, the result is
            // C.
            WindowCollection ownerOwnedWindows = ownerWindow.OwnedWindows;
            if ((ownerOwnedWindows == null) || (ownerOwnedWindows.Count == 0))
            {
                return ownerWindow;
            }
            else
            {
                // The most recently added owned window is treated as the one on top.
                int index = ownerOwnedWindows.Count - 1;
                Window topOwindedWindow = ownerOwnedWindows[index];
                return FindOwnerWindow(topOwindedWindow);
            }
        }

        #region DependencyProperty ScaleValue 在缩放窗口中使用的可依赖属性，可根据窗口大小的变化进行定义
        /// <summary>
        /// 可依赖属性
        /// </summary>
        public static readonly DependencyProperty ScaleValueProperty =
            DependencyProperty.Register(nameof(ScaleValue), typeof(double),
            typeof(GuestRoomReceptionLogin), new UIPropertyMetadata(1.0,
                OnScaleValueChanged, OnCoerceScaleValue));


        /// <summary>
        /// Sends coercion to the instance's virtual method so a subclass can change the clamping;
        /// other object types get their value back unchanged.
        /// </summary>
        private static object OnCoerceScaleValue(DependencyObject d, object baseValue)
        {
            if (d is GuestRoomReceptionLogin mainWindow)
                return mainWindow.OnCoerceScaleValue((double)baseValue);
            return baseValue;
        }


        /// <summary>
        /// Sends change notifications to the instance hook, which is empty here.
        /// </summary>
        private static void OnScaleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is GuestRoomReceptionLogin mainWindow)
                mainWindow.OnScaleValueChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// 刷新当前显示值
        /// </summary>
        /// <param name="value">基础值</param>
        /// <returns></returns>
        protected virtual double OnCoerceScaleValue(double value)
        {
            // NaN becomes 1.0, and any other value is raised to at least 0.1 with no upper limit.
            // For example, 0.05 becomes 0.1 and 2.3 stays 2.3.
            if (double.IsNaN(value)) return 1.0f;
            value = Math.Max(0.1, value);
            return value;
        }
        /// <summary>
        /// 刷新当前显示值
        /// </summary>
        /// <param name="oldValue">老的值</param>
        /// <param name="newValue">刷新后的值</param>
        protected virtual void OnScaleValueChanged(double oldValue, double newValue)
        { }

        /// <summary>
        /// Wraps the dependency property, so every set passes through OnCoerceScaleValue.
        /// </summary>
        public double ScaleValue
        {
            get { return (double)GetValue(ScaleValueProperty); }
            set { SetValue(ScaleValueProperty, value); }
        }
        #endregion
        /// <summary>
        /// 窗口大小发生变化时调用刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, EventArgs e)
        {
            ScaleSize();
        }
        /// <summary>
        /// 刷新大小
        /// </summary>
        private void ScaleSize()
        {
            // Compares the window against a reference size 200 wide and 250 high and takes the
            // smaller ratio so the aspect is kept. For example, 600×500 gives x = 3 and y = 2, so
            // the scale is 2.
            double yRatio = this.ActualHeight / 250;
            double xRatio = this.ActualWidth / 200;
            double value = Math.Min(xRatio, yRatio);
            // Coerced here and coerced again by the registered callback inside SetValue; both
            // apply the same clamp, so the result does not change.
            ScaleValue = (double)OnCoerceScaleValue(this, value);
        }

        /// <summary>
        /// 1 until a text box is focused, 2 after the account box, 3 after the password box. The
        /// keypad and the clear button use it to return focus to the last box, because clicking a
        /// button can move focus away from it.
        /// </summary>
        int lastfocusType = 1;
        private void btnSelectKey_Click(object sender, RoutedEventArgs e)
        {
            // Focus has to be restored before SendStringKeyDown, which posts to whatever control
            // GetFocus reports.
            if (lastfocusType == 2)
                textBoxAccount.Focus();
            else if (lastfocusType == 3)
                textBoxPwd.Focus();

            Button btn = (Button)sender;
            var oo = btn.Content.ToString();
            // Matches the button's content text. "1" to "9" map to codes 97 to 105 and "0" maps to
            // 96; any other content sends nothing.
            switch (oo)
            {
                case "1": SendStringKeyDown(97); break;
                case "2": SendStringKeyDown(98); break;
                case "3": SendStringKeyDown(99); break;
                case "4": SendStringKeyDown(100); break;
                case "5": SendStringKeyDown(101); break;
                case "6": SendStringKeyDown(102); break;
                case "7": SendStringKeyDown(103); break;
                case "8": SendStringKeyDown(104); break;
                case "9": SendStringKeyDown(105); break;
                case "0": SendStringKeyDown(96); break;
            }
        }

        private void textBoxAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            lastfocusType = 2;
        }

        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            lastfocusType = 3;
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // With lastfocusType still at 1, clicking clear does nothing.
            switch (lastfocusType)
            {
                case 2:
                    {
                        textBoxAccount.Text = "";
                        textBoxAccount.Focus();
                        break;
                    }
                case 3:
                    {
                        textBoxPwd.Clear();
                        textBoxPwd.Focus();
                        break;
                    }
            }
        }

        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the digit buttons, this does not refocus the last text box before sending
            // code 8.
            SendStringKeyDown(8);
        }

        /// <summary>
        /// Joins this thread's input to the foreground window's thread so that GetFocus can report
        /// the focused handle there. It then posts message 0x100 with the key code as wParam and
        /// detaches again.
        /// </summary>
        private void SendStringKeyDown(Byte msg)
        {
            AttackCurrentThread(true);
            int hwnd = Win32API.GetFocus();
            Win32API.PostMessage(hwnd, 0x100, msg, 0);
            AttackCurrentThread(false);
        }
        private void AttackCurrentThread(bool attach)
        {
            // Converts true to 1 to attach and false to 0 to detach. The first argument is the
            // thread that owns the foreground window.
            Win32API.AttachThreadInput(
                Win32API.GetWindowThreadProcessId(
                Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btLogin_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the loading state before any checks. Every exit path below either
            // switches back or ends the process.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Hidden;
            loginPanelKey.Visibility = Visibility.Hidden;
            loadingPanel.Visibility = Visibility.Visible;
            // Without licence data, login cannot go on: the user is told, and the process exits.
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.Show("校验登录授权数据失败！", "提示");
                textBoxPwd.SelectAll();
                textBoxPwd.Focus();
                Environment.Exit(0);
            }
            else
            {
                // If station registration fails, the login panels come back and nothing else runs.
                if (!VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, true))
                {
                    loginPanel.Visibility = Visibility.Visible;
                    loginPanelKey.Visibility = Visibility.Visible;
                    loadingPanel.Visibility = Visibility.Hidden;
                    PublicVariables.IsLoading = false;
                    return;
                }

                //初始化硬盘
                PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                // When the disk check reports entries, a modal tip dialog owned by this window has
                // to be closed before login continues.
                if (PublicVariables.CurrentDiskTipCheck.DiskTipModels != null &&
                    PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                {
                    VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView diskTip = new Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView();
                    diskTip.Owner = this;
                    diskTip.ShowDialog();
                }

                // The task only queues work back onto the dispatcher, so ThreadBLL still runs on
                // the UI thread. Background priority lets the loading panel render first.
                Task.Factory.StartNew(() =>
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // These lines run after ThreadBLL returns normally, including its early
                        // returns, but not if it throws.
                        ThreadBLL();
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Hidden;
                        PublicVariables.IsLoading = false;
                    }));
                });
            }
        }

        private void ThreadBLL()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.InitClientStationType(true);
                string account = textBoxAccount.Text;
                // The password is passed to GetLoginModel as an MD5 string, not as plain text.
                string password = MD5Helper.MD5ToString(textBoxPwd.Password);

                base_user_account loginModel = LoginManager.Instance.GetLoginModel(account, password);
                // An unknown account stops the login here; btLogin_Click then restores the panels.
                if (loginModel == null)//单人登录时验证
                {
                    MessageBoxHelper.Show("您所登录的账号不存在！", "提示");
                    return;
                }

                // For an Expired licence, the registration window opens, and login continues only
                // if it reports a normal licence. Any other non-Normal status shows a tip, fetches
                // the licence again and aborts.
                if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                {
                    if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                    {
                        MessageBoxHelper.Show("授权验证失败！", "提示");
                        BackgroundViews.SystemManagement.SoftRegister.SoftRegisterWindow register = new Views.BackgroundViews.SystemManagement.SoftRegister.SoftRegisterWindow();
                        register.ShowDialog();
                        Activate();
                        if (!register.HasNormalLicense)
                        {
                            MessageBoxHelper.Show("软件授权未完成注册！", "提示");
                            PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                            return;
                        }
                    }
                    else
                    {
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(GuestRoomReceptionLogin), "授权认证失败：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView messageTip = new MessageTipView();
                        messageTip.ShowDialog();
                        Activate();
                        PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }

                // ClientType is set to 2 before the station object goes to the login server and
                // before the cloud connection reads it.
                PublicVariables.CurrentClientStation.ClientType = 2;
                // Only starts the login-server call; its result arrives later in
                // LoginServerCallback, so the rest of this method runs before that result is
                // known.
                InitDataMethodAsync(true);
                if (!IsZenrarenCloudConection)
                {
                    // Runs ThirdPartyLibraryInit on a pool thread through the delegate's
                    // BeginInvoke. The IAsyncResult is never waited on.
                    System.Windows.Forms.MethodInvoker RegisterEntLicenseQueue = new System.Windows.Forms.MethodInvoker(ThirdPartyLibraryInit);
                    IAsyncResult TimeTGetCheckIn = RegisterEntLicenseQueue.BeginInvoke(null, null);
                }
                VeltaVia.Bootstrap.StartupHelper.InitParameterSettings();
                PublicVariables.CurrentUser = loginModel;
                // Value throws if the account has no operator key; the outer catch then rethrows
                // the exception.
                PublicVariables.CurrentOperator = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetUserZKByUserPK(loginModel.i_operator_pk.Value);
                // Copies the same user and operator into the ElmeVia static variables so that
                // module sees the same session.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = loginModel;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;

                // Blocks login while a previous shift hand-over names a different person. For
                // example, hand-over key 5 and user key 7 block the login, while a null hand-over
                // key lets it through.
                emp_shift emp_shift = VeltaVia.Bootstrap.StartupHelper.GetForcedShiftForStation();
                if (emp_shift != null)
                {
                    if (emp_shift.i_jiaoban_pk.HasValue && emp_shift.i_jiaoban_pk != PublicVariables.CurrentUser.pk)
                    {
                        MessageBoxHelper.Show("上次交班人员:" + emp_shift.v_jiaoban_name + "未进行接班操作!", "提示");
                        loadingPanel.Visibility = Visibility.Hidden;
                        loginPanel.Visibility = Visibility.Visible;
                        buttonLogin.Visibility = Visibility.Visible;
                        return;
                    }
                }

                // Saves the shift keyed by this machine's MAC address and stores the result in
                // both static holders.
                emp_shift shift = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.saveJiaoBanData(QuaviNex.Common.GetSystemInfo.GetMacAddress(), loginModel);
                PublicVariables.CurrentShiftModel = shift;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = shift;

                // When a main window already exists, as on a second login, this window is hidden
                // and the main window is shown again; the cloud connection and cleanup steps below
                // are skipped.
                if (PublicVariables.GuestRoomReceptionLoginView != null)
                {
                    if (PublicVariables.CurrentWindow != null)
                    {
                        PublicVariables.GuestRoomReceptionLoginView.Visibility = Visibility.Hidden;
                        loginPanel.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Hidden;
                        buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Activate();
                        return;
                    }
                }

                string clientVersion = PublicVariables.CurrentVersionNumberStr;

                // If the single-instance check says not to continue, the process exits.
                if (!SingleInstance.IsLoginContinue())
                {
                    Environment.Exit(0);
                    return;
                }

                //认证本地服务到TZXCloud
                QuaviNex.Core.ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, PublicVariables.CurrentShopData != null ? PublicVariables.CurrentShopData.v_shop_no : "", (int)PublicVariables.CurrentVersion.CurrentSoftVersion, PublicVariables.CurrentClientStation.ClientType, clientVersion);

                int cloudVersion = 11;
                Task.Factory.StartNew(() =>
                {
                    sys_shop_reg_info emShopInfo = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                    string shopNo = emShopInfo != null ? emShopInfo.v_shop_no : "";
                    ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, shopNo, (int)PublicVariables.CurrentVersion.CurrentSoftVersion, cloudVersion, clientVersion);
                });

                // Hides the window and clears both credential boxes, so the window starts blank if
                // it is shown again.
                this.Visibility = Visibility.Hidden;
                loginPanel.Visibility = Visibility.Visible;
                loadingPanel.Visibility = Visibility.Hidden;
                buttonLogin.Visibility = Visibility.Visible;
                textBoxPwd.Text = "";
                textBoxAccount.Text = "";

                //手动GC,重新分配空间
                GC.Collect();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The finally block runs on success, on early return and on exception, so the
                // member update is always queued on a pool thread and never awaited.
                System.Windows.Forms.MethodInvoker method = new System.Windows.Forms.MethodInvoker(MemberProfileManager_updataMemberOverdueType);
                method.BeginInvoke(null,null);
            }
        }

        /// <summary>
        /// Shows the loading state and, depending on isLogin, either calls the login server or only
        /// requests the licence.
        /// </summary>
        private void InitDataMethodAsync(bool isLogin = false)
        {
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Hidden;
            loginPanelKey.Visibility = Visibility.Hidden;
            loadingPanel.Visibility = Visibility.Visible;

            // Login path: the Begin call is made from a task, and its outcome is handled in
            // LoginServerCallback.
            if (isLogin)
            {
                txbLoadingInfo.Text = "授权服务连接中！";
                Task.Factory.StartNew(() =>
                {
                    AsyncCallback callback = new AsyncCallback(LoginServerCallback);
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, callback, null);
                });
            }
            else//仅加载授权
            {
                txbLoadingInfo.Text = "授权服务配置中！";
                // Returns only once CurrentClientStation exists with a non-empty ClientGUID. The
                // loop never waits or yields, so another thread must set that value.
                while (true)
                {
                    if (PublicVariables.CurrentClientStation != null && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }
                // Queued on this dispatcher, so the polling loop starts only after this method
                // returns.
                this.Dispatcher.BeginInvoke(new Action(loadingWindow), null);
                // The proxy configuration file is written before the first licence request is
                // sent.
                LicenseHelper.Instance.SetLocalProxyConfigFile();
                AsyncCallback callback = new AsyncCallback(GetLicenseCallback);
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(GuestRoomReceptionLogin), "正在请求授权校验......", null);
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callback, null);
            }
        }

        /// <summary>
        /// Any exception from starting the online services is swallowed; the flag stays false so
        /// the next login tries again.
        /// </summary>
        private void ThirdPartyLibraryInit()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.StartOnlineServices();
                IsZenrarenCloudConection = true;
            }
            catch
            {
                IsZenrarenCloudConection = false;
            }
        }

        /// <summary>
        /// 异步进度条显示
        /// </summary>
        public async void loadingWindow()
        {
            // async void wrapper, so the dispatcher can queue the polling task as a plain Action.
            await loadingWindowTask();
        }

        /// <summary>
        /// 异步任务
        /// </summary>
        /// <returns></returns>
        public async Task loadingWindowTask()
        {
            // Each pass waits one second, then stops if IsLoading has been cleared. Otherwise it
            // animates the trailing dot: text containing any "." has all dots removed, and text
            // without one gets a dot added.
            string info = "";
            int intCount = 0;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // Leaving the loop restores the login panels, resets both counters and puts
                    // focus in the account box.
                    if (!PublicVariables.IsLoading)
                    {
                        loadingPanel.Visibility = Visibility.Hidden;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        txbLoadingInfo.Text = "授权检测中....";
                        getLicenseData = 0;
                        connectErrCount = 0;
                        textBoxAccount.Focus();
                        textBoxAccount.SelectAll();
                        break;
                    }
                    info = txbLoadingInfo.Text;
                    if (info.Contains("."))
                        info = info.Replace(".", "");
                    else
                        info = info + ".";
                    txbLoadingInfo.Text = info;
                }
                catch
                {
                    //主窗口会被其他的线程调用到UI控制，可能会出现异常
                }

                // Each pass that flag does not stop adds to intCount, and every third pass sends a
                // new GetLicense request. A pass takes about 1 s plus 2 s, so a retry goes out
                // roughly every 9 seconds.
                if (AutoConnectionServer)
                {
                    if (flag)
                    {
                        loadingPanel.Visibility = Visibility.Hidden;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        txbLoadingInfo.Text = "授权检测中....";
                        getLicenseData = 0;
                        connectErrCount = 0;
                        textBoxAccount.Focus();
                        textBoxAccount.SelectAll();
                        break;
                    }
                    else
                    {
                        intCount = intCount + 1;
                        if (intCount == 3)
                        {
                            intCount = 0;
                            AsyncCallback callback = new AsyncCallback(GetLicenseCallback);
                            DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callback, null);
                        }

                        // Once more than 20 replies have come in without loading ending, the
                        // prompt appears on every pass. Confirming it exits the process;
                        // cancelling keeps waiting.
                        if (connectErrCount > 20)
                        {
                            var ret = MessageBoxHelper.Show("授权检测中.请您耐心等待,或查看wcf服务是否可用！","提示",MessageBoxButton.OKCancel);
                            if (ret)
                            {
                                Environment.Exit(0);
                            }
                        }
                        await Task.Delay(2000);
                    }
                }
            }
        }

        /// <summary>
        /// The async result completes off the UI thread, so EndGetLicense and everything after it
        /// run on the dispatcher.
        /// </summary>
        private void GetLicenseCallback(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LicenseData LicenseData = null;
                try
                {
                    LicenseData = DataServerHelper.IServer.EndGetLicense(ar);
                    PublicVariables.CurrentLicenseData = LicenseData;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();

                    // Status None keeps the loading panel up and shows the licence text with its
                    // dots removed, so the dot animation then appends a dot.
                    if (LicenseData.LicenseStatus == ELicenseStatus.None)
                    {
                        txbLoadingInfo.Text = LicenseData.LicenseInfo.Replace(".","");
                        PublicVariables.LoadingWindow.ToolTipStr = LicenseData.LicenseInfo.Replace(".", "");
                    }
                    else
                    {
                        // Each listed status ends loading at once. Exceptioned ends it only after
                        // at least 10 replies, and then rewrites the status to None.
                        switch (LicenseData.LicenseStatus)
                        {
                            case ELicenseStatus.None:
                            case ELicenseStatus.TrialOut:
                            case ELicenseStatus.Expired:
                            case ELicenseStatus.WaitForActive:
                            case ELicenseStatus.Invalid:
                            case ELicenseStatus.Normal:
                            case ELicenseStatus.SiteOver:
                                PublicVariables.IsLoading = false;
                                break;
                            case ELicenseStatus.Exceptioned:
                                if (connectErrCount >= 10)
                                {
                                    LicenseData.LicenseStatus = ELicenseStatus.None;
                                    PublicVariables.IsLoading = false;
                                }
                                break;
                        }
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(GuestRoomReceptionLogin), "当前服务连接完成！");
                    }
                    // Counts every reply read without an exception, so it grows with each retry
                    // that gets an answer.
                    connectErrCount = connectErrCount + 1;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // On the eleventh failed End call, and only once because of flag, loading
                        // stops and a timeout message is chosen.
                        getLicenseData = getLicenseData + 1;
                        if (getLicenseData > 10 && !flag)
                        {
                            PublicVariables.IsLoading = false;
                            flag = true;
                            string lhost = GarviTro.Common.EfConstantHelper.GetServerHost();

                            var ownerWindow = this.OwnedWindows;
                            // If the newest owned window is named ZenrarenMessageBox, the method
                            // returns without a second message and skips the log entry.
                            if (ownerWindow != null && ownerWindow.Count > 0)
                            {
                                int index = ownerWindow.Count;
                                Window window = ownerWindow[index - 1];
                                if (!string.IsNullOrEmpty(window.Name))
                                {
                                    if (window.Name == "ZenrarenMessageBox")
                                    {
                                        return;
                                    }
                                }
                            }

                            // A server host that points at this machine gets the network message;
                            // any other host gets the address message.
                            if (lhost == "localhost" || lhost == PublicVariables.CurrentClientStation.IpAddress || lhost == "." || lhost == "0.0.0.0")
                            {
                                MessageBoxHelper.ShowAsync("当前服务连接超时,请检查网络环境是否正常！", "提示");
                            }
                            else
                            {
                                MessageBoxHelper.ShowAsync("查找服务连接超时,请检查服务地址是否正确！", "提示");
                            }
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(GuestRoomReceptionLogin), "当前连接服务超时,请检查网络环境设置,错误原因是:" + ex.Message, ex);
                        }
                    }
                    catch
                    { }
                }
                finally
                {
                    // Database initialisation starts on every callback that received licence data,
                    // whatever its status, so repeated retries start it again.
                    if (LicenseData != null)
                    {
                        StartInitializeMySql();
                    }
                }
            }));
        }

        /// <summary>
        /// Runs on the dispatcher. Only a non-null licence with Normal status counts as success;
        /// every other result sends the user back to the login form.
        /// </summary>
        private void LoginServerCallback(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LicenseData LicenseData = null;
                bool licenseCheckResFlag = false;
                bool tipShown = false;
                try
                {
                    try
                    {
                        LicenseData = DataServerHelper.IServer.EndLoginServer(ar);
                        PublicVariables.CurrentLicenseData = LicenseData;
                        PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();

                        if (LicenseData != null && LicenseData.LicenseStatus == ELicenseStatus.Normal)
                        {
                            licenseCheckResFlag = true;
                        }
                        else
                        {
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(GuestRoomReceptionLogin), "授权认证失败：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                            MessageTipView messageTip = new MessageTipView();
                            messageTip.Owner = this;
                            messageTip.ShowDialog();
                            this.Activate();
                            tipShown = true;
                            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            string lhost = GarviTro.Common.EfConstantHelper.GetServerHost();
                            // For a local server, a message appears here only when the local
                            // service executable is missing. Otherwise tipShown stays false and
                            // the finally block shows the generic message.
                            if (lhost == "localhost" || lhost == QuaviNex.Common.Computer.IpAddress)
                            {
                                string serverpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "ZenrarenLocalService.exe");
                                if (!System.IO.File.Exists(serverpath))
                                {
                                    LicenseHelper.Instance.SetLocalProxyConfigFile();
                                    MessageBoxHelper.Show(@"授权认证失败[授权服务失活],如果问题没有解决请联系技术服务人员QQ:100000000 电话:13800000000.", "提示");
                                    tipShown = true;
                                }
                            }
                            else
                            {
                                MessageBoxHelper.Show(@"授权认证失败,如果问题没有解决请联系技术服务人员QQ:100000000 电话:13800000000.", "提示");
                                tipShown = true;
                            }
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(GuestRoomReceptionLogin), "授权服务登录到认证服务器失败！" + ex.Message, ex);
                        }
                        catch { }
                        licenseCheckResFlag = false;
                    }
                }
                finally
                {
                    // On failure, the main window is hidden, this window is shown with its panels,
                    // and focus goes to the account box.
                    if (licenseCheckResFlag==false)
                    {
                        if (!tipShown)
                        {
                            MessageBoxHelper.Show(@"授权认证失败,如果问题没有解决请联系技术服务人员QQ:100000000 电话:13800000000.", "提示");
                        }
                        PublicVariables.CurrentWindow.Visibility = Visibility.Hidden;
                        PublicVariables.GuestRoomReceptionLoginView.Visibility = Visibility.Visible;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Hidden;
                        PublicVariables.GuestRoomReceptionLoginView.Activate();
                        textBoxAccount.Focus();
                    }
                    else
                    {
                        // Already on the dispatcher, so queuing again makes the keep-alive thread
                        // start after this callback finishes.
                        this.Dispatcher.BeginInvoke(new Action(()=>
                        {
                            VeltaVia.Modules.ServiceManager.StationKeepAliveManager.StartKeepAliveThread();
                        }));
                    }
                }
            }));
        }

        /// <summary>
        /// Starts database initialisation on a task and does not wait for it.
        /// </summary>
        private void StartInitializeMySql()
        {
            Task.Factory.StartNew(() =>
            {
                GarviTro.BLL.App.StartupMangerment.InitializeMySql();
            });
        }

        /// <summary>
        /// Copies the front-office "window max" parameter into PublicVariables.ShowMaxMainWindow.
        /// </summary>
        private void LoadShowMaxMainWindowSetting()
        {
            bool showMax = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetBaseParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = showMax;
        }

        private void MemberProfileManager_updataMemberOverdueType()
        {
            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.updataMemberOverdueType();
        }

        /// <summary>
        /// Starts a server call without a callback, ignores any exception, and exits in every case.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)//意见返回按钮
        {
            try
            {
                DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        private void textBoxPwd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter moves focus to the next element and selects all its text if it is a TextBox.
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);

                // Gets the element with keyboard focus.
                UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;

                // Change keyboard focus.
                if (elementWithFocus != null)
                {
                    elementWithFocus.MoveFocus(tRequest);
                    elementWithFocus = Keyboard.FocusedElement as UIElement;
                    if(elementWithFocus is TextBox)
                    {
                        TextBox curBox = elementWithFocus as TextBox;
                        if (curBox != null)
                        {
                            curBox.SelectAll();
                        }
                    }
                }
                // Marking the event handled keeps Enter from reaching handlers further up the
                // route that do not ask for handled events.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void btnSetup_Click(object sender, RoutedEventArgs e)
        {
            LoginSettings win = new LoginSettings();
            win.Owner = this;
            win.ShowDialog();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter logs in only when the account is non-empty and a password has been typed.
            // btLogin_Click does not use its arguments, so passing nulls is enough.
            if (e.Key == Key.Return && !string.IsNullOrEmpty(textBoxAccount.Text) && textBoxPwd.Password.Length > 0)
            {
                btLogin_Click(null, null);
            }
        }

        /// <summary>
        /// Does anything only once a main window exists: it shows the keypad panel again and
        /// focuses the account box.
        /// </summary>
        public void ReloadView()
        {
            if (PublicVariables.CurrentWindow != null)
            {
                loginPanelKey.Visibility = Visibility.Visible;
                textBoxAccount.Focus();
            }
        }

        /// <summary>
        /// 刷新当前登录界面版本
        /// </summary>
        private void RefreshCurrentSoftVersion()
        {
            // Both panels stay hidden until the loading code shows them. Every branch of the
            // switch returns, so the version value has no further effect here.
            loginPanel.Visibility = Visibility.Hidden;
            loginPanelKey.Visibility = Visibility.Hidden;
            SoftVersionType CurrentSoftVersion = PublicVariables.CurrentVersion.CurrentSoftVersion;
            switch (CurrentSoftVersion)
            {
                case SoftVersionType.Normal:
                    return;
                default:
                    return;
            }
        }

        private void buttonFW_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Starts the logout call, ignores any failure and always ends the process.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        private void textBoxAccount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Checks each text input event separately and lets through only ASCII letters and
            // digits. For example, "a" or "7" is accepted, while "-" or "é" is blocked.
            var re = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9]+$");
            e.Handled = !re.IsMatch(e.Text);
        }
    }
}
