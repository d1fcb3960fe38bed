/*
 * Runs the login window: on construction it picks a background image, brings the front-most window
 * forward whenever the single-instance wait handle is signaled, and calls ShowLoading(false).
 * ShowLoading waits for the client station, then starts an asynchronous license fetch whose
 * callback, GetLicenseCallback, clears the shared IsLoading flag. loadingWindowTask polls that
 * flag about every two seconds, retrying the fetch, until the login panel can be shown; it then
 * restores saved credentials and may log in automatically. buttonLogin_Click checks the license
 * and station, then queues login(). login() verifies the account and opens or re-shows the main
 * window. State is shared with other windows through the static PublicVariables members.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// ClockRoomLogin.xaml 的交互逻辑
    /// </summary>
    public partial class ClockRoomLogin : Window
    {
        /// <summary>
        /// Raised only through OnPropertyChanged, which the BackGroundSourceImage setter calls.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, and invoking it would throw a
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 登录标识
        /// </summary>
        private bool loginFlag = false;

        /// <summary>
        /// Counts license fetches that threw in GetLicenseCallback; the eleventh failure marks the
        /// connection failed. loadingWindowTask resets it to 0 when it shows the login panel.
        /// </summary>
        private long iLoginCount = 0;

        /// <summary>
        /// Set once by GetLicenseCallback after more than 10 failed fetches. loadingWindowTask then
        /// leaves its polling loop, and the !bConFaild test stops the warning from repeating.
        /// </summary>
        private bool bConFaild = false;

        /// <summary>
        /// Incremented by each GetLicenseCallback whose fetch did not throw. Above 20,
        /// loadingWindowTask asks whether to exit; it is reset when the login panel appears.
        /// </summary>
        private long iRemainTryCount = 0;

        /// <summary>
        /// True only while the password box holds the stored password hash written by
        /// loadingWindowTask. The TextChanged handler clears it on any edit, so login() reuses the
        /// stored hash only when the box is untouched.
        /// </summary>
        private bool isSavedPwdFilled = false;

        /// <summary>
        /// 提示标识
        /// </summary>
        public string ToolTipStr = "";

        /// <summary>
        /// 自动连接创云标识
        /// </summary>
        public bool AutoConnectionServer = true;

        /// <summary>
        /// 背景图
        /// </summary>
        private string backGroundSoruceImage = @"/VeltaVia;component/Images/login_bgnew.png";

        /// <summary>
        /// The constructor sets this for small screens. InitBgImage writes the backing field
        /// directly and raises no change notification.
        /// </summary>
        public string BackGroundSourceImage
        {
            get
            {
                return backGroundSoruceImage;
            }
            set
            {
                backGroundSoruceImage = value;
                OnPropertyChanged("BackGroundSoruceImage");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClockRoomLogin()
        {
            // Must run before the next line, which subscribes to textBoxPwd, a control that exists
            // only after the XAML is loaded.
            InitializeComponent();
            // Any change to the password text, typed or assigned, means the box no longer holds
            // the saved hash unchanged.
            textBoxPwd.TextChanged += (s, a) => isSavedPwdFilled = false;

            // Runs before the screen check below, so a small screen replaces the picture chosen by
            // software version.
            InitBgImage();

            double dWidth = SystemParameters.PrimaryScreenWidth;
            double dHeight = SystemParameters.PrimaryScreenHeight;
            // Both limits must hold. For example, 1024x768 switches to the 1024 image, while
            // 1280x768 keeps the current one.
            if (dWidth <= 1024 && dHeight <= 768)
            {
                BackGroundSourceImage = @"/VeltaVia;component/Images/login_bg1024.png";
            }

            //先加载登录窗口
            if (Modules.Common.SingleInstance.LoginProgramStarted != null)
            {
                // Timeout -1 means no timeout, and executeOnlyOnce false keeps the registration
                // alive. The callback therefore runs on a thread-pool thread each time the handle
                // is signaled.
                System.Threading.ThreadPool.RegisterWaitForSingleObject(Modules.Common.SingleInstance.LoginProgramStarted, (object obj, bool timedout) =>
                    {
                        // The wait callback runs off the UI thread, so all window access is
                        // marshaled to the dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                {
                                    Window window1 = null;
                                    Window window2 = null;

                                    // A shown main window takes precedence over this login window
                                    // as the starting point for the search.
                                    if (Modules.StaticVariables.PublicVariables.CurrentShowWindow != null)
                                    {
                                        //激活主程序
                                        window1 = Modules.StaticVariables.PublicVariables.CurrentShowWindow;
                                    }
                                    else
                                    {
                                        //激活登录程序
                                        window1 = this;
                                    }

                                    //激活当前打开的最顶端窗体
                                    window2 = GetOwnWindow(window1);
                                    // GetOwnWindow returns null only for a null argument. This
                                    // fallback keeps window2 pointing at the starting window.
                                    if (window2 == null)
                                        window2 = window1;

                                    if (window2 != null)
                                    {
                                        // Only this login window is restored from minimized.
                                        // window2 may be a different window, and its state is left
                                        // as it is.
                                        if (this.WindowState == WindowState.Minimized)
                                        {
                                            this.WindowState = WindowState.Normal;
                                        }
                                        // Setting Topmost briefly forces the window above other
                                        // applications. Resetting it after Activate lets the
                                        // window drop behind others again.
                                        window2.Topmost = true;
                                        window2.ShowInTaskbar = true;
                                        window2.Visibility = Visibility.Visible;
                                        window2.Activate();
                                        window2.Topmost = false;
                                    }
                                }));
                    }, null, -1, false);
            }
            // Bindings in the XAML resolve against this window's own properties, such as
            // BackGroundSourceImage.
            this.DataContext = this;
            // login() tests this reference to decide whether to re-show an existing main window.
            Modules.StaticVariables.PublicVariables.CurrentClockRoomLoginView = this;

            // With false, ShowLoading does not return until CurrentClientStation exists with a
            // non-empty ClientGUID, so construction waits for that too.
            ShowLoading(false);
        }

        /// <summary>
        /// Follows the last entry of OwnedWindows recursively down to a window that owns nothing.
        /// For example, if this owns A, and A owns B then C, the result is C. A window with no
        /// owned windows is returned itself.
        /// </summary>
        private Window GetOwnWindow(Window border)
        {
            if (border == null)
                return null;

            WindowCollection curWindows = border.OwnedWindows;
            if (curWindows == null || curWindows.Count == 0)
                return border;

            int iPos = curWindows.Count - 1;
            Window curWindow = curWindows[iPos];
            return GetOwnWindow(curWindow);

        }

        #region 调整窗口大小
        /// <summary>
        /// 设置给缩放变换小部件的右侧和底部坐标的缩放值
        /// </summary>
        public static readonly DependencyProperty ScaleValueProperty =
                    DependencyProperty.Register("ScaleValue", typeof(double), typeof(ClockRoomLogin),
                                    new UIPropertyMetadata(1.0, new PropertyChangedCallback(OnScaleValueChanged),
                                        new CoerceValueCallback(OnCoerceScaleValue)));

        /// <summary>
        /// Coerce callback registered on ScaleValueProperty. It forwards to the virtual instance
        /// overload; for any other object type it returns the value unchanged.
        /// </summary>
        private static object OnCoerceScaleValue(DependencyObject o, object value)
        {
            ClockRoomLogin mainWindow = o as ClockRoomLogin;
            if (mainWindow != null)
                return mainWindow.OnCoerceScaleValue((double)value);
            else
                return value;
        }

        /// <summary>
        /// Forwards property changes to the virtual instance hook, which is empty here.
        /// </summary>
        private static void OnScaleValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ClockRoomLogin mainWindow = o as ClockRoomLogin;
            if (mainWindow != null)
                mainWindow.OnScaleValueChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// NaN becomes 1.0, and values below 0.1 are raised to 0.1. For example, 0.05 gives 0.1,
        /// while 3.2 passes unchanged.
        /// </summary>
        protected virtual double OnCoerceScaleValue(double value)
        {
            if (double.IsNaN(value))
                return 1.0;

            value = Math.Max(0.1, value);
            return value;
        }

        /// <summary>
        /// Empty hook; nothing in this class reacts to a new scale.
        /// </summary>
        protected virtual void OnScaleValueChanged(double oldValue, double newValue)
        {
        }

        public double ScaleValue
        {
            get
            {
                return (double)GetValue(ScaleValueProperty);
            }
            set
            {
                SetValue(ScaleValueProperty, value);
            }
        }

        /// <summary>
        /// Recomputes ScaleValue on every size change of the window.
        /// </summary>
        private void Window_SizeChanged(object sender, EventArgs e)
        {
            CalculateScale();
        }

        /// <summary>
        /// Fits a 200 by 250 reference area into the window and keeps the smaller ratio, so the
        /// aspect is preserved. For example, 1000x750 gives x 5.0 and y 3.0, so ScaleValue becomes
        /// 3.0.
        /// </summary>
        private void CalculateScale()
        {
            double yScale = ActualHeight / 250.0f;
            double xScale = ActualWidth / 200.0f;
            double value = Math.Min(xScale, yScale);
            // Applies the same NaN and 0.1 floor rules that the registered coerce callback would
            // apply on SetValue.
            ScaleValue = (double)OnCoerceScaleValue(this, value);
        }
        #endregion

        #region 键盘按下事件

        /// <summary>
        /// Records the last text field that had focus: 1 means none yet, 2 means account, 3 means
        /// password. Clicking a keypad button takes focus away, so this value tells the keypad
        /// where input should go.
        /// </summary>
        private int i_InputType = 1;

        /// <summary>
        /// Refocuses the remembered field before posting the key. The posted message goes to
        /// whatever has focus, and that would otherwise be the clicked button.
        /// </summary>
        private void ButtonKeys_Click(object sender, RoutedEventArgs e)
        {
            switch (i_InputType)
            {
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
                default:
                    break;
            }

            #region FuckNumber

            Button temp = (Button)sender;
            // Buttons whose content is not a single digit post nothing. Digit d posts code 96 + d,
            // so "0" gives 96 and "9" gives 105.
            switch (temp.Content.ToString())
            {
                case "0":
                    FuckNumber(96);
                    break;
                case "1":
                    FuckNumber(97);
                    break;
                case "2":
                    FuckNumber(98);
                    break;
                case "3":
                    FuckNumber(99);
                    break;
                case "4":
                    FuckNumber(100);
                    break;
                case "5":
                    FuckNumber(101);
                    break;
                case "6":
                    FuckNumber(102);
                    break;
                case "7":
                    FuckNumber(103);
                    break;
                case "8":
                    FuckNumber(104);
                    break;
                case "9":
                    FuckNumber(105);
                    break;
                default:
                    break;
            }
            #endregion

        }

        private void textBoxAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            i_InputType = 2;
        }

        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            i_InputType = 3;
        }
        /// <summary>
        /// Clears only the field remembered in i_InputType. Before either field has had focus, it
        /// does nothing.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            switch (i_InputType)
            {
                case 2:
                    textBoxAccount.Text = "";
                    break;
                case 3:
                    textBoxPwd.Clear();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Posts code 8 through the same focus-and-post path as the digit buttons.
        /// </summary>
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            FuckNumber(Convert.ToByte(8));
        }
        /// <summary>
        /// Attaches this thread to the foreground window's input queue so that GetFocus can report
        /// that queue's focused handle. The key message is posted there, and the threads are then
        /// detached again.
        /// </summary>
        private void FuckNumber(byte virtualKeyCode)
        {
            SetForegroundWindow(true);
            int num = Modules.Common.Win32API.GetFocus();
            Modules.Common.Win32API.PostMessage(num, 256, virtualKeyCode, 0);
            SetForegroundWindow(false);
        }

        /// <summary>
        /// 附加或分离前台窗口线程的输入
        /// </summary>
        private void SetForegroundWindow(bool attach)
        {
            // The attach flag converts to 1 when attaching and 0 when detaching. The first thread
            // is the one that owns the current foreground window.
            Modules.Common.Win32API.AttachThreadInput(Modules.Common.Win32API.GetWindowThreadProcessId(Modules.Common.Win32API.GetForegroundWindow(), 0), Modules.Common.Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// Also called with null arguments from Window_KeyDown and from automatic login in
        /// loadingWindowTask, so the arguments are never used.
        /// </summary>
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Shows the loading panel and raises IsLoading while the checks below run.
            Modules.StaticVariables.PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Collapsed;
            loginPanelKey.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Visible;

            //判断客户端授权信息
            if (Modules.StaticVariables.PublicVariables.CurrentLicenseData == null)
            {
                // Without license data the process ends here through Environment.Exit.
                QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("登陆失败，服务器授权错误", "提示");
                this.textBoxPwd.SelectAll();
                this.textBoxPwd.Focus();

                //后台中断客户端，直接启用服务器授权，退出不进入后台软件
                Environment.Exit(0);
                return;
            }

            //获取授权成功查询是否登录正常
            if (!VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, true))
            {
                // When station registration fails, the input panels are restored and IsLoading is
                // cleared so that another attempt can be made.
                loginPanel.Visibility = Visibility.Visible;
                loginPanel.Visibility = Visibility.Visible;
                loginPanelKey.Visibility = Visibility.Visible;
                loadingPanel.Visibility = Visibility.Collapsed;
                Modules.StaticVariables.PublicVariables.IsLoading = false;
                return;
            }

            //检查磁盘告警
            Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck = new Modules.Common.DiskTipCheckHelper();
            // The disk warning dialog is modal and owned by this window, so login does not start
            // until it is closed.
            if (Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck.DiskTipModels != null
                && Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
            {
                //显示告警界面
                var systemShowView = new Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView { Owner = this };
                systemShowView.ShowDialog();
            }

            // The task immediately queues login() back onto the UI thread at Background priority.
            // That priority is below rendering, so the loading panel can be drawn before the login
            // work blocks the thread.
            Task.Factory.StartNew(() =>
                  {
                      Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                      {
                          login();
                          // A log entry is written whenever a current user is set after login()
                          // returns.
                          if (Modules.StaticVariables.PublicVariables.CurrentUser != null)
                          {
                              Modules.LogManager.SystemLogger.InsertLoggerToSystem("用户登录", Modules.StaticVariables.PublicVariables.CurrentUser.v_name + " 登录系统", 0);
                          }
                          // The panels are restored whatever login() decided, so a failed attempt
                          // leaves the form ready for input.
                          loginPanel.Visibility = Visibility.Visible;
                          loginPanelKey.Visibility = Visibility.Visible;
                          loadingPanel.Visibility = Visibility.Collapsed;
                          Modules.StaticVariables.PublicVariables.IsLoading = false;
                      }));
                  });
        }

        /// <summary>
        /// Runs on the UI thread. In order, it checks the credentials, then the license status,
        /// starts the server login and parameter initialization, publishes the user, and then
        /// re-shows or creates the main window. Any return before the end still queues CheckTask
        /// from the finally block.
        /// </summary>
        private void login()
        {
            System.Windows.Forms.MethodInvoker NSTMI;
            IAsyncResult asyncResultNST;
            try
            {
                // Passed unchanged to the cloud connection call near the end of this method.
                int iFlag = 8;
                string version = Modules.StaticVariables.PublicVariables.CurrentVersionNumberStr;
                string acc = "";
                string pwd = "";

                //使用授权登录判断用户权限
                acc = textBoxAccount.Text;
                // Saved settings hold the MD5 hash rather than the password. A box filled by
                // loadingWindowTask therefore already contains the hash, and hashing it again
                // would never match. For example, with a stored value H and an untouched box
                // showing H, pwd becomes H instead of MD5(H).
                string loginPwdTemp = GarviTro.Common.EfConstantHelper.GetLoginInfoPwd();
                pwd = Modules.Common.MD5Helper.MD5ToString(textBoxPwd.Password);
                if (isSavedPwdFilled && loginPwdTemp.Equals(textBoxPwd.Password.Trim()))//本身是md5
                {
                    pwd = loginPwdTemp;
                }

                // A null model means the account and hash pair was not accepted. The method then
                // stops after showing a message.
                GarviTro.base_user_account model = GarviTro.BLL.Login.LoginManager.Instance.GetLoginModel(acc, pwd);
                if (model == null)
                {
                    QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("登陆失败，请重新输入正确的用户名和密码！", "提示"); ;
                    return;
                }

                // A Normal status falls through to the login. Expired opens the registration
                // dialog. Every other status is logged, a tip is shown, the license is refetched,
                // and the login stops.
                if(Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal)
                { 
                }
                else if(Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Expired)
                {
                    QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("登陆失败，授权文件已过期！\r\n请重新申请授权！", "提示");
                    var registerWindow = new BackgroundViews.SystemManagement.SoftRegister.SoftRegisterWindow();
                    registerWindow.ShowDialog();
                    this.Activate();

                    // Login continues only if the registration dialog reports a normal license
                    // afterwards. Otherwise the license is refetched so the next attempt sees the
                    // current status.
                    if (!registerWindow.HasNormalLicense)
                    {
                        QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("无有效授权，请联系维护人员！", "提示");
                        Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(Modules.StaticVariables.PublicVariables.CurrentClientStation);
                        return;
                    }
                }
                else
                {
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ClockRoomLogin), "授权异常，错误码：" + Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus.ToString());

                    var tipWindow = new Views.FunctionViews.MessageTipView();
                    tipWindow.ShowDialog();
                    this.Activate();
                    Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(Modules.StaticVariables.PublicVariables.CurrentClientStation);
                    return;
                }

                //启用登录进度条
                ShowLoading(true);

                // loginFlag becomes true only after InitParameterSettings succeeds, so this
                // initialization is started on each login until one run succeeds.
                // MethodInvoker.BeginInvoke runs it on a pool thread, and login continues without
                // waiting for it.
                if (!this.loginFlag)
                {
                    NSTMI = new System.Windows.Forms.MethodInvoker(this.NSTTaskRun);
                    asyncResultNST = NSTMI.BeginInvoke(null, null);
                }

                // Read before any main window is shown, so the window can use the stored maximize
                // choice.
                LoadShowMaxMainWindowSetting();

                #region 登陆成功之后进入首页

                // The same user and operator are also written to the ElmeVia copies of
                // PublicVariables below, so both modules see the logged-in account.
                Modules.StaticVariables.PublicVariables.CurrentUser = model;
                Modules.StaticVariables.PublicVariables.CurrentOperator = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetUserZKByUserPK(model.i_operator_pk.Value);

                #region 权限控制

                Modules.StaticVariables.PublicVariables.CurrentOperator = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetUserZKByUserPK(model.i_operator_pk.Value);

                // Mirrors the user into the other module's static state.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = model;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = Modules.StaticVariables.PublicVariables.CurrentOperator;
                #endregion

                #region 再次显示界面*/

                // A main window that already exists means this is a later login. Settings are
                // saved, the login window is hidden, and the existing main window is shown again.
                // The cloud connection, timers and parameter setup further down are not repeated.
                if (Modules.StaticVariables.PublicVariables.CurrentClockRoomLoginView != null)
                {
                    if (Modules.StaticVariables.PublicVariables.CurrentWindow != null)
                    {
                        // Values are stored as "1" or "0" strings. The stored password is the hash
                        // in pwd, which loadingWindowTask later puts back into the password box.
                        GarviTro.Common.EfConstantHelper.SetLoginInfoRemberPwd(tzxCheckRemberPwd.IsChecked == true ? "1" : "0");//保存密码
                        GarviTro.Common.EfConstantHelper.SetLoginInfoAutomaticLoead(tzxCheckAutomaticLoead.IsChecked == true ? "1" : "0");//自动登录
                        GarviTro.Common.EfConstantHelper.SetLoginInfoAccount(acc);//用户名
                        GarviTro.Common.EfConstantHelper.SetLoginInfoPwd(pwd);//密码

                        Modules.StaticVariables.PublicVariables.CurrentClockRoomLoginView.Visibility = Visibility.Collapsed;
                        loginPanel.Visibility = Visibility.Visible;//启用登录进度条
                        loadingPanel.Visibility = Visibility.Collapsed;
                        buttonLogin.Visibility = Visibility.Visible;

                        Modules.StaticVariables.PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                        Modules.StaticVariables.PublicVariables.CurrentWindow.Activate();
                        // The fields are emptied so the hidden login window is blank when it is
                        // shown again.
                        this.textBoxAccount.Text = "";
                        this.textBoxPwd.Text = ""; //密码
                        this.textBoxAccount.Focus();

                        return;
                    }
                }
                #endregion

                #region 加载完再显示窗体

                // First login: the same four login settings are saved here before the main window
                // exists.
                GarviTro.Common.EfConstantHelper.SetLoginInfoRemberPwd(tzxCheckRemberPwd.IsChecked == true ? "1" : "0");//保存密码
                GarviTro.Common.EfConstantHelper.SetLoginInfoAutomaticLoead(tzxCheckAutomaticLoead.IsChecked == true ? "1" : "0");//自动登录
                GarviTro.Common.EfConstantHelper.SetLoginInfoAccount(acc);//用户名
                GarviTro.Common.EfConstantHelper.SetLoginInfoPwd(pwd);//密码
                
                Modules.Common.ConfigManager.Instance.SetSettingValue("v_open_login_msg_push_flag", "0");

                // The application's arguments are handed over before InitAllSettingToDatabase
                // runs.
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.m_formArgs = App.m_formArgs;

                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.InitAllSettingToDatabase();//数据初始化设置为公共参数
                ElmeVia.Modules.ParameterSetting.IPSoundParamenterManager.IPSoundSettingToDatabase();//2023年5月26日17:07:33,IP声卡开启后将设置存入静态变量

                //2023年8月25日10:45:31取得局域网IP地址
                App.m_strPuIp = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.getLocalPubIp();//2023年8月25日10:46:44

                // Any value other than "1", including an empty one, triggers the question.
                // Answering yes writes "1" to both this setting and v_row_clock_type.
                string inspection = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state);
                if (inspection != "1")
                {
                    bool user = QuaviNex.Log.TzxMessageBox.ShowQuestionMessageBox("检测到上次程序异常退出\r\n巡检开启状态不正确请检查状态是否开启", "提示");
                    if (user)
                    {
                        ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_staff_autosort_staff_state, "1");//后台保存自动整理开启状态1
                        ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.SetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.v_row_clock_type, "1");
                    }
                }

                //请求金额隔离模式
                Modules.StaticVariables.PublicVariables.CurrentReceptionPattern = Modules.StaticVariables.PublicVariables.RoomHandPattern.HandLobbyPattern;

                // When this returns false, the process ends before any main window is created.
                if (!Modules.Common.SingleInstance.IsLoginContinue())
                {
                    Environment.Exit(0);
                    return;
                }
                // Stored in CurrentWindow before it is shown, so the next login takes the re-show
                // branch above.
                var window = new Views.FrontDeskViews.ClockRoomManageMainWindow();

                //记录当前窗口控制
                Modules.StaticVariables.PublicVariables.CurrentWindow = window;
                window.Show();

                // The cloud connection runs on a background task. A missing shop record sends an
                // empty shop number. The discard keeps the unawaited task from being reported.
                _ = Task.Factory.StartNew(() =>
                {
                    GarviTro.sys_shop_reg_info shop = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                    string shopNo = shop != null ? shop.v_shop_no : "";
                    QuaviNex.Core.ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, shopNo, (int)Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion, iFlag, version);
                });

                //加载检查自动处理房态定时器
                ElmeVia.Modules.TaskHelpers.RoomStateEventTaskHelper.InitCheckAutoupdataRowStateTimer("");

                // Hides the login window and resets its panels and fields for the next time it is
                // shown.
                this.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = Visibility.Visible;//启用登录进度条
                loadingPanel.Visibility = Visibility.Collapsed;
                
                buttonLogin.Visibility = Visibility.Visible;
                this.textBoxAccount.Focus();
                textBoxPwd.Text = "";
                this.textBoxAccount.Text = "";

                //记录当前窗口控制
                Modules.StaticVariables.PublicVariables.CurrentClockRoomLoginView = this;

                //医保功能逻辑
                Views.FrontDeskViews.MedicalInsuranceOperationHelper.Instance.CheckArgsIsAutoInit();
                #endregion

                GC.Collect();//启用GC
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit path, including the credential and license rejections.
                // CheckTask is started asynchronously and not awaited.
                System.Windows.Forms.MethodInvoker NSTMI2;
                IAsyncResult asyncResultNST2;
                NSTMI2 = new System.Windows.Forms.MethodInvoker(this.CheckTask);
                asyncResultNST2 = NSTMI2.BeginInvoke(null, null);
            }

        }

        /// <summary>
        /// 显示加载面板
        /// </summary>
        /// <param name="isLogin">是否为登录过程</param>
        private void ShowLoading(bool isLogin = false)
        {
            // Shows the loading panel and raises IsLoading. With isLogin true this only starts the
            // server login; with false it starts the whole license-fetch sequence.
            Modules.StaticVariables.PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Collapsed;
            loginPanelKey.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Visible;

            if (isLogin)
            {
                txbLoadingInfo.Text = "正在登录";
                // The server login runs on a pool task. Its outcome arrives later in
                // LoginServerCallback.
                Task.Factory.StartNew(new Action(LoginServerRun));
            }
            else
            {
                txbLoadingInfo.Text = "正在连接服务器";
                // Spins with no delay until a client station with a non-empty ClientGUID is
                // published. The calling thread, the UI thread when called from the constructor,
                // waits here.
                while (Modules.StaticVariables.PublicVariables.CurrentClientStation == null
                    || string.IsNullOrEmpty(Modules.StaticVariables.PublicVariables.CurrentClientStation.ClientGUID))
                {
                }
                // Queued rather than called, so the polling loop starts only after the current
                // dispatcher work, such as the constructor, has finished.
                this.Dispatcher.BeginInvoke(new Action(loadingWindow));
                // The local database service is started before the first license request. That
                // request completes in GetLicenseCallback.
                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
                AsyncCallback callback = new AsyncCallback(GetLicenseCallback);
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ClockRoomLogin), "开始获取授权");
                QuaviNex.Core.DataServerHelper.IServer.BeginGetLicense(Modules.StaticVariables.PublicVariables.CurrentClientStation, callback, null);
            }
        }

        /// <summary>
        /// Runs on a pool thread through MethodInvoker. An exception is swallowed and leaves
        /// loginFlag false, so the next login starts it again.
        /// </summary>
        private void NSTTaskRun()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.InitParameterSettings();
                this.loginFlag = true;
            }
            catch
            {
                this.loginFlag = false;
            }
        }

        /// <summary>
        /// 向服务器发送登录
        /// </summary>
        private void LoginServerRun()
        {
            // The request is asynchronous; LoginServerCallback receives the result.
            AsyncCallback callback = new AsyncCallback(LoginServerCallback);
            QuaviNex.Core.DataServerHelper.IServer.BeginLoginServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, callback, null);
        }

        /// <summary>
        /// The async callback may run off the UI thread, so all work is queued onto the dispatcher.
        /// success and showedTip decide in the finally block whether to fall back to the login
        /// window and whether a generic message is still needed.
        /// </summary>
        private void LoginServerCallback(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                bool showedTip = false;
                bool success = false;
                try
                {
                    QuaviNex.ZenrarenMemLocalServiceProxy.LicenseData data = QuaviNex.Core.DataServerHelper.IServer.EndLoginServer(ar);
                    Modules.StaticVariables.PublicVariables.CurrentLicenseData = data;
                    Modules.StaticVariables.PublicVariables.CurrentAgentInfo = QuaviNex.Core.DataServerHelper.IServer.GetShopAgentInfo();
                    // Only a non-null Normal license counts as success. Any other status shows the
                    // tip dialog and then refetches the license synchronously.
                    if (data != null && data.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.Normal)
                    {
                        success = true;
                    }
                    else
                    {
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ClockRoomLogin), "授权异常，错误码：" + Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus.ToString());
                        var tipView = new Views.FunctionViews.MessageTipView();
                        tipView.Owner = this;
                        tipView.ShowDialog();
                        this.Activate();
                        showedTip = true;
                        Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(Modules.StaticVariables.PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string serverHost = GarviTro.Common.EfConstantHelper.GetServerHost();
                        // For a server on the loopback address or this computer's address, a
                        // missing LocalServer.ini starts the local service and asks for
                        // installation. If the file exists, no message is shown here, so the
                        // finally block shows the generic one.
                        if (serverHost == "127.0.0.1" || serverHost == QuaviNex.Common.Computer.IpAddress)
                        {
                            string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalServer.ini");
                            if (!System.IO.File.Exists(filePath))
                            {
                                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
                                QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("本地服务未安装，请先安装服务！", "提示");
                                showedTip = true;
                            }
                        }
                        else
                        {
                            QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("连接服务器失败，请检查网络或服务器设置！", "提示");
                            showedTip = true;
                        }
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ClockRoomLogin), "登录服务器失败：" + ex.Message, ex);
                    }
                    catch
                    {
                    }
                    success = false;
                }
                finally
                {
                    // On failure the main window is hidden and the login window is shown and
                    // focused. The generic connection message appears only if no specific one was
                    // shown.
                    if (!success)
                    {
                        if (!showedTip)
                        {
                            QuaviNex.Log.TzxMessageBox.ShowErrorMessageBox("连接服务器失败，请检查网络或服务器设置！", "提示");
                        }
                        Modules.StaticVariables.PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        Modules.StaticVariables.PublicVariables.CurrentLoginWindow.Visibility = Visibility.Visible;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        loadingPanel.Visibility = Visibility.Collapsed;
                        Modules.StaticVariables.PublicVariables.CurrentLoginWindow.Activate();
                        textBoxAccount.Focus();
                    }
                    else
                    {
                        // Only a successful server login starts the station keep-alive, queued on
                        // the dispatcher.
                        this.Dispatcher.BeginInvoke(new Action(Modules.ServiceManager.StationKeepAliveManager.StartKeepAliveThread));
                    }
                }
            }));
        }

        /// <summary>
        /// async void wrapper so the polling loop can be queued on the dispatcher as an Action.
        /// </summary>
        public async void loadingWindow()
        {
            await loadingWindowTask();
        }

        /// <summary>
        /// 等待授权加载完成
        /// </summary>
        public async Task loadingWindowTask()
        {
            // Each pass waits about one second, updates the dots, and, with auto-connect on, waits
            // one more second, so a pass takes about two seconds. The loop ends when IsLoading is
            // cleared or bConFaild is set. The code after the loop then restores saved login
            // settings.
            string loadingText = "";
            int tickCount = 0;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // IsLoading is cleared by GetLicenseCallback for any status other than None,
                    // or after the eleventh failed fetch.
                    if (!Modules.StaticVariables.PublicVariables.IsLoading)
                    {
                        loadingPanel.Visibility = Visibility.Collapsed;
                        loginPanel.Visibility = Visibility.Visible;
                        loginPanelKey.Visibility = Visibility.Visible;
                        txbLoadingInfo.Text = "请输入账号和密码登录";
                        iLoginCount = 0;
                        iRemainTryCount = 0;
                        textBoxAccount.Focus();
                        textBoxAccount.SelectAll();
                        break;
                    }
                    // Adds one dot per pass until the text contains six, then strips them. For
                    // example, "X......" returns to "X", so the animation cycles through seven
                    // frames.
                    loadingText = txbLoadingInfo.Text;
                    if (loadingText.Contains("......"))
                    {
                        loadingText = loadingText.Replace("......", "");
                    }
                    else
                    {
                        loadingText += ".";
                    }
                    txbLoadingInfo.Text = loadingText;
                }
                catch
                {
                }

                // With auto-connect off there are no retries, no failure exit and no timeout
                // prompt; the loop only waits for IsLoading.
                if (!AutoConnectionServer)
                    continue;

                if (bConFaild)
                {
                    loadingPanel.Visibility = Visibility.Collapsed;
                    loginPanel.Visibility = Visibility.Visible;
                    loginPanelKey.Visibility = Visibility.Visible;
                    txbLoadingInfo.Text = "请输入账号和密码登录";
                    iLoginCount = 0;
                    iRemainTryCount = 0;
                    textBoxAccount.Focus();
                    textBoxAccount.SelectAll();
                    break;
                }

                // A fresh license request is sent every third pass, roughly every six seconds.
                tickCount++;
                if (tickCount == 3)
                {
                    tickCount = 0;
                    AsyncCallback callback = new AsyncCallback(GetLicenseCallback);
                    QuaviNex.Core.DataServerHelper.IServer.BeginGetLicense(Modules.StaticVariables.PublicVariables.CurrentClientStation, callback, null);
                }

                // The count rises only through completed callbacks and is not reset inside the
                // loop. Declining to exit therefore brings the question back on the next pass.
                if (iRemainTryCount > 20)
                {
                    if (QuaviNex.Log.TzxMessageBox.ShowQuestionMessageBox("连接服务器超时，是否退出程序？", "提示"))
                    {
                        Environment.Exit(0);
                    }
                }

                await Task.Delay(1000);
            }

            // Both boxes are cleared first and set again only when the stored flag is "1".
            tzxCheckRemberPwd.IsChecked = false;
            tzxCheckAutomaticLoead.IsChecked = false;
            string rememberPwd = GarviTro.Common.EfConstantHelper.GetLoginInfoRemberPwd();
            string automaticLogin = GarviTro.Common.EfConstantHelper.GetLoginInfoAutomaticLoead();
            if (rememberPwd == "1")
            {
                tzxCheckRemberPwd.IsChecked = true;
                textBoxAccount.Text = GarviTro.Common.EfConstantHelper.GetLoginInfoAccount();
                textBoxPwd.Text = GarviTro.Common.EfConstantHelper.GetLoginInfoPwd();
                // Set after the text assignment, so the TextChanged handler added in the
                // constructor cannot reset the flag afterwards.
                isSavedPwdFilled = true;
            }
            if (automaticLogin == "1")
            {
                tzxCheckAutomaticLoead.IsChecked = true;
                // Automatic login goes through the same path as a button click, with null
                // arguments.
                buttonLogin_Click(null, null);
            }
        }

        /// <summary>
        /// Dispatcher wrapper for the license result. Status None keeps the loading panel and shows
        /// the license text; any other status clears IsLoading. Exceptions count toward the
        /// eleventh-failure warning, and any non-null result starts database initialization.
        /// </summary>
        private void GetLicenseCallback(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                QuaviNex.ZenrarenMemLocalServiceProxy.LicenseData data = null;
                try
                {
                    data = QuaviNex.Core.DataServerHelper.IServer.EndGetLicense(ar);
                    Modules.StaticVariables.PublicVariables.CurrentLicenseData = data;
                    Modules.StaticVariables.PublicVariables.CurrentAgentInfo = QuaviNex.Core.DataServerHelper.IServer.GetShopAgentInfo();
                    if (data.LicenseStatus == QuaviNex.ZenrarenMemLocalServiceProxy.ELicenseStatus.None)
                    {
                        // Six-dot runs are stripped, so the loading animation in loadingWindowTask
                        // starts from plain text.
                        txbLoadingInfo.Text = data.LicenseInfo.Replace("......", "");
                        Modules.StaticVariables.PublicVariables.LoadingWindow.ToolTipStr = data.LicenseInfo.Replace("......", "");
                    }
                    else
                    {
                        switch (data.LicenseStatus)
                        {
                            // The service's licence states hold no connecting or offline state (an unreachable service throws, handled below), so no retry count turns a state into a login here.
                            default:
                                Modules.StaticVariables.PublicVariables.IsLoading = false;
                                break;
                        }
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(ClockRoomLogin), "获取授权状态完成");
                    }
                    iRemainTryCount++;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Failures one to ten only count. The eleventh stops loading and sets
                        // bConFaild, which makes loadingWindowTask show the login panel and keeps
                        // this block from running again.
                        iLoginCount++;
                        if (iLoginCount > 10 && !bConFaild)
                        {
                            Modules.StaticVariables.PublicVariables.IsLoading = false;
                            bConFaild = true;
                            string serverHost = GarviTro.Common.EfConstantHelper.GetServerHost();
                            // While the LoginSettings dialog opened by ButtonSZ_Click is the last
                            // owned window, no warning is shown; the finally block still runs.
                            WindowCollection ownedWindows = this.OwnedWindows;
                            if (ownedWindows != null && ownedWindows.Count > 0)
                            {
                                Window lastWindow = ownedWindows[ownedWindows.Count - 1];
                                if (!string.IsNullOrEmpty(lastWindow.Name) && lastWindow.Name == "LoginSettings")
                                {
                                    return;
                                }
                            }
                            // The loopback address, this station's address, "." and "(local)" all
                            // mean the server is this computer, so the local-service warning is
                            // shown.
                            if (serverHost == "127.0.0.1"
                                || serverHost == Modules.StaticVariables.PublicVariables.CurrentClientStation.IpAddress
                                || serverHost == "."
                                || serverHost == "(local)")
                            {
                                QuaviNex.Log.TzxMessageBox.ShowWarningMessageBox("无法连接本机服务，请检查服务是否启动！", "提示");
                            }
                            else
                            {
                                QuaviNex.Log.TzxMessageBox.ShowWarningMessageBox("无法连接服务器，请检查网络或服务器地址！", "提示");
                            }
                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ClockRoomLogin), "获取授权失败：" + ex.Message, ex);
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    // Each callback that produced data starts a database initialization task,
                    // including each retry that loadingWindowTask triggers.
                    if (data != null)
                    {
                        StartInitializeDatabase();
                    }
                }
            }));
        }

        /// <summary>
        /// 后台初始化数据库
        /// </summary>
        private void StartInitializeDatabase()
        {
            // The initialization runs on a pool task, so the callback returns to the dispatcher at
            // once.
            Task.Factory.StartNew(() =>
            {
                GarviTro.BLL.App.StartupMangerment.InitializeMySql();
            });
        }

        /// <summary>
        /// 读取主界面最大化设置
        /// </summary>
        private void LoadShowMaxMainWindowSetting()
        {
            // The result is stored for use when the main window is shown.
            bool showMax = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetBaseParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_front_window_max, "");
            Modules.StaticVariables.PublicVariables.ShowMaxMainWindow = showMax;
        }

        /// <summary>
        /// Started on a pool thread from the finally block of login(), after every login attempt.
        /// </summary>
        private void CheckTask()
        {
            GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.updataMemberOverdueType();
        }

        /// <summary>
        /// Has an effect only after a main window exists: it shows the keypad again and focuses the
        /// account field.
        /// </summary>
        public void ReloadView()
        {
            if (Modules.StaticVariables.PublicVariables.CurrentWindow != null)
            {
                loginPanelKey.Visibility = Visibility.Visible;
                this.textBoxAccount.Focus();
            }
        }
        #endregion

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            //2023年4月19日14:47:26退出登录发送离线消息
            try
            {
                // The logout request is started without a callback, and any error is ignored so
                // that the exit below always runs.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }
            Environment.Exit(0);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing the window in any way sends the same logout request and then ends the
                // whole process.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }
            Environment.Exit(0);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 初始化 背景Logo
        /// </summary>
        private void InitBgImage()
        {
            // Writes the backing field without notification; this runs before DataContext is set.
            // Versions other than the two listed keep the default image.
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.VIP_MiNi:
                    backGroundSoruceImage = @"/VeltaVia;component/Images/login_bg1024_VipMini.png";
                    break;
                case GarviTro.VersionManager.SoftVersionType.WANPIN_Revolution:
                    backGroundSoruceImage = @"/VeltaVia;component/Images/login_bg1024_YDZHJH.png";
                    break;
            }
        }

        #region 键盘控制

        //登录事件
        private void textBoxAccount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next control and selects a text box's content. Marking the
            // event handled stops it from bubbling to handlers registered without
            // handledEventsToo, so Enter in the account field does not log in.
            if (e.Key == Key.Return)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);

                    keyboardFocus = Keyboard.FocusedElement as UIElement;

                    if (keyboardFocus is TextBox)
                    {
                        TextBox txt = keyboardFocus as TextBox;
                        if (txt != null)
                        {
                            txt.SelectAll();
                        }
                    }
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter logs in only when both the account text and the password are non-empty.
            if (e.Key == Key.Return && textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0)
            {
                buttonLogin_Click(null, null);
            }
        }

        /// <summary>
        /// Automatic login needs a saved password, so checking it also checks remember-password.
        /// </summary>
        private void tzxCheckAutomaticLoead_Checked(object sender, RoutedEventArgs e)
        {
            tzxCheckRemberPwd.IsChecked = true;
        }

        /// <summary>
        /// The reverse rule: unchecking remember-password also turns automatic login off.
        /// </summary>
        private void tzxCheckRemberPwd_Unchecked(object sender, RoutedEventArgs e)
        {
            tzxCheckAutomaticLoead.IsChecked = false;
        }

        private void ButtonSZ_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by this window, and GetLicenseCallback recognises it by the name
            // "LoginSettings" as the last owned window.
            LoginSettings w = new LoginSettings();
            w.Owner = this;
            w.ShowDialog();
        }

        private void textBoxAccount_TextInput(object sender, TextCompositionEventArgs e)
        {
            //只允许输入数字
            Regex regex = new Regex("[^0-9]+");
            // The pattern matches any non-digit, so marking the event handled drops that input.
            // For example, "a" is rejected while "5" is typed through.
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion
    }
}
