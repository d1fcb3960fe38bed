/*
 * Loads the station's license from a data server, has an operator sign in, and opens the
 * guest-room management window. The constructor queues RefreshLicenseInfo(false), which waits for
 * a client station GUID, starts the RefreshLoadingState polling loop and calls BeginGetLicense;
 * LoginLicenseCallback stores the result and clears PublicVariables.IsLoading, which lets
 * RefreshLoadingState show the sign-in form. Pressing login runs ButtonLogin_Click, then
 * LoginCloud on the dispatcher, which checks credentials and license state and then starts
 * RefreshLicenseInfo(true), whose BeginLoginServer result lands in LoginLicenseCallback1. The
 * methods share state through the static PublicVariables fields and this window's counters and
 * flags. Closing or exiting the window starts a server logout and ends the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ServiceManager;
using QuaviNex.Log;
using GarviTro.BLL.SystemManagement;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;
using GarviTro.BLL.Login;
using QuaviNex.Core;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro.Common;
using System.Text.RegularExpressions;
using VeltaVia.Views.FunctionViews;
using GarviTro.BLL.EmployeeManagement;
using System.Threading.Tasks;
using GarviTro;
using QuaviNex.Common;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using System.Windows.Media.Animation;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// 客房房务机登陆界面
    /// </summary>
    public partial class GuestRoomLogin : System.Windows.Window
    {
        /// <summary>
        /// Whether the on-screen keypad is shown; it starts false because the constructor scales
        /// the keypad grid to zero, and ButtonKeypad_Click flips it.
        /// </summary>
        private bool _KeyBoardState = false;
        /// <summary>
        /// Which field the keypad targets: 1 before any field has had focus, 2 for the account box,
        /// 3 for the password box, set by the two GotFocus handlers.
        /// </summary>
        private int _FocusIndex = 1;
        /// <summary>
        /// Set once LoginCloud has passed the credential and shift checks; after that,
        /// Window_KeyDown ignores Enter.
        /// </summary>
        private bool _IsSuccessful = false;
        /// <summary>
        /// Written by ConnectionToServer1 on a pool thread; LoginCloud starts that method only
        /// while this is false, so a failed attempt is retried on the next login.
        /// </summary>
        private bool _IsConnectedServer = false;

        /// <summary>
        /// Counts exceptions in LoginLicenseCallback; the 11th failure marks the connection as
        /// failed. RefreshLoadingState resets it to 0 when it stops.
        /// </summary>
        private long _RefreshLincesCount = 0;

        /// <summary>
        /// When false, RefreshLoadingState only animates the text and watches IsLoading, skipping
        /// the failure check, the periodic retries and the timeout prompt.
        /// </summary>
        public bool AutoConnectionServer = true;

        /// <summary>
        /// Counts LoginLicenseCallback runs whose EndGetLicense succeeded. At 10 or more an
        /// Exceptioned status ends loading, and above 20 RefreshLoadingState offers to exit.
        /// </summary>
        private long _ConnectionCount = 0;

        public GuestRoomLogin()
        {
            InitializeComponent();
            //前台与房务机共用程序为了启动写的。
            if (SingleInstance.LoginProgramStarted != null)
            {
                // A timeout of -1 waits without limit and executeOnlyOnce false re-arms the wait,
                // so this runs on a pool thread every time the LoginProgramStarted handle is
                // signalled; window work is therefore posted to the dispatcher.
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.LoginProgramStarted, (s, t) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // After login CurrentShowWindow is the main window; before login it is
                        // null and this login window is used instead.
                        Window f = null;

                        Window shareWindow = null;
                        if (PublicVariables.CurrentShowWindow != null)
                        {
                            f = PublicVariables.CurrentShowWindow;
                        }
                        else
                        {
                            f = this;
                        }

                        // GetLastWindow returns the deepest, most recently owned window, so an
                        // open dialog comes to the front instead of the window that owns it.
                        shareWindow = GetLastWindow(f);

                        if (shareWindow == null)
                        {
                            shareWindow = f;
                        }
                        if (shareWindow != null)
                        {
                            // Only this login window is restored from minimized, even when
                            // shareWindow is a different window.
                            if (this.WindowState == WindowState.Minimized)
                            {
                                this.WindowState = WindowState.Normal;
                            }
                            // Setting Topmost to true and then back to false lifts the window in
                            // front of other applications once without leaving it pinned above
                            // them.
                            shareWindow.Topmost = true;//设置该Window总在最上面
                            shareWindow.ShowInTaskbar = true;
                            shareWindow.Visibility = Visibility.Visible;
                            shareWindow.Activate();
                            shareWindow.Topmost = false;//恢复该Window的正常Z序
                        }

                    }));
                }, null, -1, false);
            }

            // Lets XAML bindings resolve against this window's own members.
            this.DataContext = this;
            Point startPoint = new Point(0.5, 0.8);
            // Scales the keypad grid from 1 to 0 around the point (0.5, 0.8), so the keypad starts
            // hidden, matching _KeyBoardState being false.
            VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(gridKeyBoard, startPoint, 1, 0, 1);
            SetCurrentLoginView();
            PublicVariables.CurrentGuestRoomLoginView = this;
            // Deferred through the dispatcher so the constructor returns first.
            // RefreshLicenseInfo(false) then occupies the UI thread until a client station GUID is
            // available.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshLicenseInfo(false);
            }));

        }

        /// <summary>
        /// 记录当前登录界面
        /// </summary>
        private void SetCurrentLoginView()
        {
            // Called again after the settings dialog closes, so the static reference points back
            // at this window.
            PublicVariables.CurrentGuestRoomLoginView = this;
        }

        #region window event

        //加载后发生
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始将Focus设置到该界面。
            textBoxAccount.Focus();
        }



        //显示和隐藏按键版
        private void ButtonKeypad_Click(object sender, RoutedEventArgs e)
        {
            //弹出数字按键版
            if (_KeyBoardState == false)
            {
                Point p = new Point(0.5, 0.8);
                // Showing scales 0 to 1 and hiding scales 1 to 0, both with 500 as the duration
                // argument and the same origin as the constructor.
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(gridKeyBoard, p, 0, 1, 500);
                _KeyBoardState = true;
            }
            else
            {
                _KeyBoardState = false;
                Point p = new Point(0.5, 0.8);
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(gridKeyBoard, p, 1, 0, 500);
            }

        }

        #region KeyBoard

        private void VirtualKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a keypad button can take focus, so the field remembered in _FocusIndex is
            // focused again first; the posted key then reaches it. With the value 1, nothing is
            // refocused.
            switch (_FocusIndex)
            {
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
            }
            Button tempV = (Button)sender;
            // Only single-digit captions post a key; each digit maps to the Win32 numeric-keypad
            // virtual-key code in order, so "7" posts 0x67. Any other caption does nothing.
            switch (tempV.Content.ToString())
            {
                case "0":
                    SendInputToFocusOutSideApp(0x60);
                    break;
                case "1":
                    SendInputToFocusOutSideApp(0x61);
                    break;
                case "2":
                    SendInputToFocusOutSideApp(0x62);
                    break;
                case "3":
                    SendInputToFocusOutSideApp(0x63);
                    break;
                case "4":
                    SendInputToFocusOutSideApp(0x64);
                    break;
                case "5":
                    SendInputToFocusOutSideApp(0x65);
                    break;
                case "6":
                    SendInputToFocusOutSideApp(0x66);
                    break;
                case "7":
                    SendInputToFocusOutSideApp(0x67);
                    break;
                case "8":
                    SendInputToFocusOutSideApp(0x68);
                    break;
                case "9":
                    SendInputToFocusOutSideApp(0x69);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 将信息返回给焦点应用程序
        /// </summary>
        void SendInputToFocusOutSideApp(byte asciikey)
        {
            // Attaching this thread's input to the foreground window's thread lets GetFocus return
            // the focused handle across threads. The key is posted as a WM_KEYDOWN with the code
            // as wParam and 0 as lParam, and the threads are then detached again.
            AttachThread(true);
            int key = Win32API.GetFocus();
            //使"消息"模拟发生（WM_KEYDOWN）
            Win32API.PostMessage(key, 0x100, asciikey, 0);
            AttachThread(false);
        }
        private void AttachThread(bool attach)
        {
            // Convert.ToInt32 turns the flag into 1 to attach or 0 to detach the input queues of
            // the foreground window's thread and the current thread.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0),
                                                 Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }
        //删除
        private void buttonBackSpace_Click(object sender, RoutedEventArgs e)
        {
            // 0x08 is the backspace virtual-key code and goes through the same posting path, so it
            // deletes in whichever control has focus.
            SendInputToFocusOutSideApp(0x08);
        }
        //清除
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing sets the remembered field directly instead of posting keys; with the value
            // 1 no field has been focused yet and nothing is cleared.
            switch (_FocusIndex)
            {
                case 1:
                    break;
                case 2:
                    textBoxAccount.Text = "";
                    break;
                case 3:
                    textBoxPwd.Clear();
                    break;
            }
        }

        #endregion

        private void TextBoxAccount_OnGotFocus(object sender, RoutedEventArgs e)
        {

            _FocusIndex = 2;
        }
        private void TextBoxPwd_OnGotFocus(object sender, RoutedEventArgs e)
        {
            this._FocusIndex = 3;
        }

        // 账号框回车时跳到下一个输入框
        private void TextBoxAccount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next element in tab order, and if that element is a TextBox
            // its text is selected so typing replaces it. Marking the event handled keeps handlers
            // further up that ignore handled events from seeing this Enter.
            if (e.Key == Key.Return)
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement element = Keyboard.FocusedElement as UIElement;
                if (element != null)
                {
                    element.MoveFocus(request);
                    element = Keyboard.FocusedElement as UIElement;
                    if (element is System.Windows.Controls.TextBox)
                    {
                        System.Windows.Controls.TextBox textBox = element as System.Windows.Controls.TextBox;
                        if (textBox != null)
                        {
                            textBox.SelectAll();
                        }
                    }
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (_IsSuccessful)
            {
                return;
            }

            // Enter starts a login only when both fields are non-empty; the handler is called with
            // null arguments, which ButtonLogin_Click never reads.
            if (e.Key == Key.Return && textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0)
            {

                this.ButtonLogin_Click(null, null);

            }
        }

        // 输入账号框限制输入字符
        private void TextBoxAccount_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            // The pattern matches any run of characters outside ASCII letters and digits, and a
            // match cancels the input. For example, "a" or "7" is accepted, while "-" or "é" is
            // dropped.
            Regex regex = new Regex("[^a-zA-Z0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion
        #region account event
        /// 登陆按键
        private void ButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Shows the loading panel before any check, and every branch below that continues must
            // restore the form.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = System.Windows.Visibility.Collapsed;
            loadingPanel.Visibility = System.Windows.Visibility.Visible;
            buttonLogin.Visibility = System.Windows.Visibility.Collapsed;
            // 如果加载失败，退出 
            if (PublicVariables.CurrentLicenseData == null)
            {
                // Without loaded license data the message is shown and the process then
                // terminates.
                MessageBoxHelper.LoadingFormatBusyHide("授权信息加载失败，请重试。", "温馨提示");
                textBoxPwd.SelectAll();
                textBoxPwd.Focus();

                Environment.Exit(0);
            }
            // 如果授权失效，直接退出
            else if (!LicenseHelper.Instance.CheckDiskLicense(this, true))
            {
                // A failed disk license check only restores the form, so the operator can try
                // again.
                loginPanel.Visibility = System.Windows.Visibility.Visible;
                loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                buttonLogin.Visibility = System.Windows.Visibility.Visible;
                PublicVariables.IsLoading = false;
            }
            else
            {
                PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                    // When the disk tip helper reports any entries, a modal tip view owned by this
                    // window blocks until it is closed, and only then does the login continue.
                    if (PublicVariables.CurrentDiskTipCheck.DiskTipModels!=null &&
                        PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                    {
                        var view = new VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView();
                        view.Owner = this;
                        view.ShowDialog();
                    }
                // The action runs at once; its task only posts back to the dispatcher at
                // Background priority, so LoginCloud runs on the UI thread after the loading panel
                // can render. Whenever LoginCloud returns, the form is restored and IsLoading is
                // cleared.
                new Action(() =>
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            new Action(() =>
                            {
                                LoginCloud();
                                loginPanel.Visibility = System.Windows.Visibility.Visible;
                                loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                                buttonLogin.Visibility = System.Windows.Visibility.Visible;
                                PublicVariables.IsLoading = false;
                            }));
    
                    });
                }).Invoke();
            }
        }
        /// <summary>
        /// 登陆直接服务器
        /// </summary>
        private void LoginCloud()
        {

            //登陆验证

            try
            {
                string versionNumber;
                int moduleId;
                PublicVariables.ShowLoadingWindow(true);
                string emp_no = textBoxAccount.Text;
                // The password is hashed with MD5Helper before the lookup, so GetLoginModel
                // receives the hash; the account text is passed unchanged.
                string pwd = MD5Helper.MD5ToString(textBoxPwd.Password);

                //根据用户名查询
                base_user_account loginModel = LoginManager.Instance.GetLoginModel(emp_no, pwd);

                // A null model means no match, and the caller's continuation restores the form.
                if (loginModel == null)
                {
                    MessageBoxHelper.LoadingFormatBusyHide("操作员密码错误，请重新输入。", "温馨提示");
                    return;
                }

                // For Expired, the registration window is shown modally. If it doesn't report a
                // normal license, the license is reloaded and this attempt stops; otherwise the
                // login continues.
                if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                {
                    MessageBoxHelper.LoadingFormatBusyHide("授权信息加载失败，请重试。", "温馨提示");
                    var softRegWin = new SoftRegisterWindow();
                    softRegWin.ShowDialog();
                    this.Activate();

                    //错误判断并退出
                    if (!softRegWin.HasNormalLicense)
                    {
                        MessageBoxHelper.LoadingFormatBusyHide("授权信息加载失败或服务信息错误已退出。", "温馨提示");
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }
                else if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)  // 其他状态，表示需要联网注册
                {
                    LogHelper.WriteErrorLog(typeof(GuestRoomLogin), "ELicenseStatus:" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                    // 如果是过期的就提示客户过期了
                    MessageTipView regView = new MessageTipView();
                    regView.ShowDialog();
                    this.Activate();

                    // 重新加载
                    PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    return;
                }

                if (!MessageBoxHelper.ShowMessageDialog("2,3065"))
                {
                    return;
                }

                // The client type is set before RefreshLicenseInfo(true), because that call sends
                // CurrentClientStation to the server.
                PublicVariables.CurrentClientStation.ClientType = (int)QuaviNex.Common.SoftVersion.ClientType.客房管理;
                // This only starts a background BeginLoginServer and returns.
                // LoginLicenseCallback1 runs later and, on failure, hides CurrentWindow and shows
                // the background login window, while the steps below go on without waiting.
                RefreshLicenseInfo(true);

                if (!this._IsConnectedServer)
                {
                    //连接服务器端
                    System.Windows.Forms.MethodInvoker mi = new System.Windows.Forms.MethodInvoker(ConnectionToServer1);
                    // The delegate's BeginInvoke runs ConnectionToServer1 on a pool thread, and
                    // its result is never awaited.
                    IAsyncResult ir = mi.BeginInvoke(null, null);
                }
                GC.Collect();

                PublicVariables.CurrentUser = loginModel;
                // i_operator_pk.Value throws if the account has no operator key, and that
                // exception leaves LoginCloud. The user and operator are stored in both
                // PublicVariables classes so code reading either one sees the same login.
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(loginModel.i_operator_pk.Value);

                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(loginModel.i_operator_pk.Value);
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = loginModel;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;

                //判断是否能保存交班信息
                emp_shift empShiftData = VeltaVia.Bootstrap.StartupHelper.GetForcedShiftForStation();
                // Login is blocked only when the station's forced shift has a handover employee
                // other than this user. For example, a handover pk of 5 with a user pk of 7
                // blocks; pk 7 with user 7 passes, as does a missing record or a null handover pk.
                if (empShiftData != null && empShiftData.i_jiaoban_pk != null && empShiftData.i_jiaoban_pk != PublicVariables.CurrentUser.pk)
                {
                    MessageBoxHelper.LoadingFormatBusyHide("当前已经有交班员工【" + empShiftData.v_jiaoban_name + "】在使用系统，无法交班。", "温馨提示");
                    loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                    loginPanel.Visibility = System.Windows.Visibility.Visible;
                    buttonLogin.Visibility = System.Windows.Visibility.Visible;
                    return;
                }

                //保存员工交班信息
                emp_shift emp_Shift_Model = ShiftManager.Instance.saveJiaoBanData(QuaviNex.Common.GetSystemInfo.GetMacAddress(), loginModel);

                PublicVariables.CurrentShiftModel = emp_Shift_Model;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = emp_Shift_Model;

                _IsSuccessful = true;

                // If a main window already exists from an earlier login, it is shown again and
                // this window is hidden; no new window or cloud connection is created.
                if (PublicVariables.CurrentGuestRoomLoginView != null && PublicVariables.CurrentWindow != null)
                {
                    PublicVariables.CurrentGuestRoomLoginView.Visibility = Visibility.Collapsed;
                    loginPanel.Visibility = System.Windows.Visibility.Visible;
                    loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                    buttonLogin.Visibility = System.Windows.Visibility.Visible;
                    PublicVariables.CurrentWindow.Visibility = System.Windows.Visibility.Visible;
                    PublicVariables.CurrentWindow.Activate();
                    return;
                }

                // versionNumber and moduleId are fixed here because the cloud task below captures
                // them.
                versionNumber = PublicVariables.CurrentVersionNumberStr;
                //将当前win存入配置文件
                VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue("StartWinHotelKey", "0");
                moduleId = 11;
                WindowState maxWin = WindowState.Normal;
                //最大化显示
                maxWin = WindowState.Maximized;

                // If the single-instance check says not to continue, the process exits instead of
                // opening the main window.
                if (!SingleInstance.IsLoginContinue())
                {
                    //退出当前应用程序
                    Environment.Exit(0);
                    return;
                }

                // The new window is stored as CurrentWindow, as the App field and as
                // CurrentShowWindow, the last of which the constructor's activation callback
                // brings to the front.
                FrontDeskViews.GuestRoomManagerWinodw wndMainWindow = new FrontDeskViews.GuestRoomManagerWinodw();
                PublicVariables.CurrentWindow = wndMainWindow;
                App.m_GuestRoomManagerWinodw = wndMainWindow;
                wndMainWindow.WindowState = maxWin;
                wndMainWindow.Show();
                PublicVariables.CurrentShowWindow = wndMainWindow;

                //连接云服务
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // Runs on a pool task so the shop lookup and cloud connection don't hold the
                    // UI thread; a missing shop record sends an empty shop number.
                    sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                    string shopNo = shopInfo != null ? shopInfo.v_shop_no : "";
                    ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, shopNo, (int)PublicVariables.CurrentVersion.CurrentSoftVersion, moduleId, versionNumber);
                });

                HideReLogin();

                // The login window is hidden and both fields are cleared, so if it is shown again
                // it starts with an empty form.
                this.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = System.Windows.Visibility.Visible;
                loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                buttonLogin.Visibility = System.Windows.Visibility.Visible;
                textBoxPwd.Text = "";
                textBoxAccount.Text = "";

                //回收内存
                System.GC.Collect();
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the busy cursor is
                // always cleared.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// 隐藏后台登陆集合中的窗口
        /// </summary>
        private void HideReLogin()
        {
            // Does nothing when no background login window has been set.
            if (PublicVariables.CurrentBackgroundLoginWindow != null) PublicVariables.CurrentBackgroundLoginWindow.Hide();
        }

        /// <summary>
        /// 连接服务器端
        /// </summary>
        private void ConnectionToServer1()
        {
            try
            {
                // Any exception leaves the flag false, so the next LoginCloud starts this again.
                LicenseHelper.Instance.SetLocalProxyConfigFile();
                this._IsConnectedServer = true;
            }
            catch
            {
                this._IsConnectedServer = false;
            }
        }

        /// <summary>
        /// 加载授权信息
        /// </summary>
        /// <param name="isRelogin">是否直接从服务器重新加载</param>
        private void RefreshLicenseInfo(bool isRelogin = false)
        {
            // Both modes show the loading panel first; the first load returns the form through
            // RefreshLoadingState.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = System.Windows.Visibility.Collapsed;
            loadingPanel.Visibility = System.Windows.Visibility.Visible;
            buttonLogin.Visibility = System.Windows.Visibility.Collapsed;
            // 重新加载授权信息
            if (isRelogin)
            {
                txbLoadingInfo.Text = "最终服务器连接中...";
                // The reload path runs LoginLicense on a pool task, and LoginLicenseCallback1
                // handles its result.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    LoginLicense();
                });
            }
            else
            {
                // 首次加载授权
                txbLoadingInfo.Text = "本地服务器连接中...";
                // Spins on the calling thread, without pausing, until a client station with a
                // non-empty ClientGUID has been published.
                while (true)
                {
                    if (PublicVariables.CurrentClientStation != null && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }

                // RefreshLoadingState is queued so it begins polling after this method returns,
                // and BeginGetLicense sends the first license request.
                this.Dispatcher.BeginInvoke(new Action(RefreshLoadingState), null);
                Mouse.OverrideCursor = null;
                AsyncCallback callback = new AsyncCallback(LoginLicenseCallback);
                LogHelper.WriteErrorLog(typeof(GuestRoomLogin), "RefreshLicenseInfo", null);
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callback, null);
            }
        }

        /// <summary>
        /// 等待授权加载完成，并刷新加载提示
        /// </summary>
        private async void RefreshLoadingState()
        {
            // Runs on the UI thread as an async loop that pauses between checks. It ends when
            // IsLoading is cleared or a connection failure is flagged, and each pass adds a dot to
            // the loading text or strips "&nbsp;" from it.
            string loadingInfo = "";
            int waitCount = 0;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // LoginLicenseCallback clears IsLoading for a final status; the form is then
                    // shown, the counters are reset and the account box gets focus.
                    if (!PublicVariables.IsLoading)
                    {
                        loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                        loginPanel.Visibility = System.Windows.Visibility.Visible;
                        buttonLogin.Visibility = System.Windows.Visibility.Visible;
                        txbLoadingInfo.Text = "服务器连接完成";
                        _RefreshLincesCount = 0;
                        _ConnectionCount = 0;
                        textBoxAccount.Focus();
                        textBoxAccount.SelectAll();
                        return;
                    }
                    loadingInfo = txbLoadingInfo.Text;
                    if (loadingInfo.Contains("&nbsp;"))
                    {
                        loadingInfo = loadingInfo.Replace("&nbsp;", "");
                    }
                    else
                    {
                        loadingInfo += ".";
                    }
                    txbLoadingInfo.Text = loadingInfo;
                }
                catch { }

                // Skipping here also skips the second delay, so this mode checks about once a
                // second instead of about every two seconds.
                if (!AutoConnectionServer)
                {
                    continue;
                }

                // Set by LoginLicenseCallback after more than 10 failed requests; the form is
                // shown so the operator can change settings.
                if (_Has_Connection_Fail)
                {
                    loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                    loginPanel.Visibility = System.Windows.Visibility.Visible;
                    buttonLogin.Visibility = System.Windows.Visibility.Visible;
                    txbLoadingInfo.Text = "服务器连接完成";
                    _RefreshLincesCount = 0;
                    _ConnectionCount = 0;
                    textBoxAccount.Focus();
                    textBoxAccount.SelectAll();
                    return;
                }

                // 每隔几秒重新请求授权
                if (waitCount == 2)
                {
                    waitCount = 0;
                    AsyncCallback callback = new AsyncCallback(LoginLicenseCallback);
                    DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callback, null);
                    callback = null;
                }

                // Only successful callbacks raise _ConnectionCount. Declining the prompt keeps the
                // loop running, and because the counter isn't reset the question returns on later
                // passes.
                if (_ConnectionCount > 20)
                {
                    bool isExit = MessageBoxHelper.ShowConfirmMessage("服务器连接超时，是否退出系统？", "温馨提示");
                    if (isExit)
                    {
                        Environment.Exit(0);
                    }
                }

                await Task.Delay(1000);
                waitCount++;
            }
        }

        /// <summary>
        /// 加载授权文件回调（首次加载）
        /// </summary>
        /// <param name="asyncResult"></param>
        private void LoginLicenseCallback(IAsyncResult asyncResult)
        {
            // The callback arrives off the UI thread, so all its work is posted to the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
           {
               LicenseData license = null;
               try
               {
                   license = DataServerHelper.IServer.EndGetLicense(asyncResult);
                   PublicVariables.CurrentLicenseData = license;
                   PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                   // For None, the license's own message is shown without "&nbsp;" and IsLoading
                   // stays set, so polling and retries continue.
                   if (license.LicenseStatus == ELicenseStatus.None) //没有授权文件
                   {
                       txbLoadingInfo.Text = license.LicenseInfo.Replace("&nbsp;", "");
                       PublicVariables.LoadingWindow.ToolTipStr = license.LicenseInfo.Replace("&nbsp;", "");
                   }
                   else
                   {
                       // Each listed status ends loading. Exceptioned ends it only once
                       // _ConnectionCount has reached 10, and then it is rewritten to None. For
                       // example, with a count of 9 loading continues and the count becomes 10;
                       // the next Exceptioned ends it.
                       switch (license.LicenseStatus)
                       {
                           case ELicenseStatus.None:
                           case ELicenseStatus.Expired:
                           case ELicenseStatus.Deactivated:
                           case ELicenseStatus.Normal:
                           case ELicenseStatus.WaitForActive:
                           case ELicenseStatus.TrialOut:
                           case ELicenseStatus.HardwareInvalid:
                           case ELicenseStatus.Invalid:
                           case ELicenseStatus.SiteOver: //大于2个酒店授权相同
                               PublicVariables.IsLoading = false;
                               break;
                           case ELicenseStatus.Exceptioned:
                               if (_ConnectionCount >= 10)
                               {
                                   license.LicenseStatus = ELicenseStatus.None;
                                   PublicVariables.IsLoading = false;
                               }

                               break;
                       }

                       LogHelper.WriteInfoLog(typeof(GuestRoomLogin), "end load LicenseCallback");
                   }

                   _ConnectionCount += 1;
               }
               catch (Exception exp)
               {
                   try
                   {
                       // The 11th failure raises the flag; _Has_Connection_Fail makes sure the
                       // warning is shown only once.
                       _RefreshLincesCount += 1;
                       if (_RefreshLincesCount > 10 && !this._Has_Connection_Fail)
                       {
                           PublicVariables.IsLoading = false;
                           this._Has_Connection_Fail = true;
                           string host = EfConstantHelper.GetServerHost();
                           // If the newest owned window is named ChangeServerHostWindow, the flags
                           // are already set and the method returns without a message or a log
                           // entry.
                           if (this.OwnedWindows != null && this.OwnedWindows.Count > 0)
                           {
                               int index = this.OwnedWindows.Count;
                               Window ownerWin = this.OwnedWindows[index - 1];
                               if (!string.IsNullOrEmpty(ownerWin.Name))
                               {
                                   if (ownerWin.Name == "ChangeServerHostWindow")
                                   {
                                       return;
                                   }
                               }
                           }
                           // When the host points at this machine, the local database message is
                           // chosen; otherwise the network message is.
                           if (host == "localhost" || host == PublicVariables.CurrentClientStation.IpAddress || host == "." || host == "127.0.0.1")
                           {
                               MessageBoxHelper.ShowWarningMessage("本地数据库服务连接失败，请检查数据库服务是否已经启动。", "温馨提示");
                           }
                           else
                           {
                               MessageBoxHelper.ShowWarningMessage("服务器连接失败，请检查服务器地址或网络是否正常。", "温馨提示");
                           }

                           LogHelper.WriteErrorLog(typeof(GuestRoomLogin), "获取授权文件超时失败RefreshLicenseInfo:" + exp.Message, exp);
                       }
                   }
                   catch { }
               }
               finally
               {
                   // The loading window is closed only when a license object was actually
                   // received.
                   if (license != null)
                   {
                       PublicVariables.CloseLoadingWindow();
                   }
               }
           }));
        }
        /// <summary>
        /// 登陆授权服务器，用于直接从服务器使用授权文件
        /// </summary>
        private void LoginLicense()
        {
            AsyncCallback callback = new AsyncCallback(LoginLicenseCallback1);
            // The station is sent to BeginLoginServer, and LoginLicenseCallback1 receives the
            // result on a pool thread.
            DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, callback, null);
        }

        /// <summary>
        /// Set at most once, by LoginLicenseCallback, and it tells RefreshLoadingState to stop
        /// waiting.
        /// </summary>
        private bool _Has_Connection_Fail = false;
        /// <summary>
        /// 直接从服务端加载授权文件回调（重新加载）
        /// </summary>
        /// <param name="asyncResult"></param>
        private void LoginLicenseCallback1(IAsyncResult asyncResult)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // isconfig records that a message has already been shown, and issucess is set only
                // for a Normal license.
                bool isconfig = false, issucess = false;
                try
                {
                    LicenseData license = DataServerHelper.IServer.EndLoginServer(asyncResult);
                    PublicVariables.CurrentLicenseData = license;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    if (license != null && license.LicenseStatus == ELicenseStatus.Normal) //授权正常
                    {
                        issucess = true;
                    }
                    else  //授权异常时提示
                    {
                        // A null license also reaches this branch, where reading its status throws
                        // and control passes to the catch.
                        PublicVariables.CurrentLicenseData = license;
                        LogHelper.WriteErrorLog(typeof(GuestRoomLogin), "ELicenseStatus:" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        MessageTipView tip = new MessageTipView() { Owner = this };
                        tip.ShowDialog();
                        this.Activate();
                        isconfig = true;
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception exp)
                {
                    try
                    {
                        string host = EfConstantHelper.GetServerHost();
                        // For a local host, the database message appears only when
                        // Upload\sys_Parameter.xml is missing under the base directory. If that
                        // file exists, isconfig stays false and finally shows the generic network
                        // message.
                        if (host == "localhost" || host == Computer.IpAddress)
                        {
                            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upload\\sys_Parameter.xml");
                            if (!File.Exists(path))
                            {
                                Mouse.OverrideCursor = null;
                                MessageBoxHelper.LoadingFormatBusyHide("数据库查询失败或信息为空,请启动数据库或配置正确的数据库连接。", "温馨提示");
                                isconfig = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.LoadingFormatBusyHide("服务器IP端口或网络不通，请检查服务器是否已经启动。", "温馨提示");
                            isconfig = true;
                        }

                        LogHelper.WriteErrorLog(typeof(GuestRoomLogin), "RefreshLicenseInfo1:" + exp.Message, exp);
                    }
                    catch
                    {
                    }
                    issucess = false;
                }
                finally
                {
                    // On failure, the main window is hidden, the background login window is shown
                    // and activated, and this form is restored; both static window references must
                    // already be set.
                    if (!issucess)
                    {
                        if (!isconfig)
                        {
                            MessageBoxHelper.LoadingFormatBusyHide("服务器IP端口或网络不通，请检查服务器是否已经启动。", "温馨提示");
                        }
                        PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentBackgroundLoginWindow.Visibility = Visibility.Visible;
                        this.loginPanel.Visibility = System.Windows.Visibility.Visible;
                        this.loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                        this.buttonLogin.Visibility = System.Windows.Visibility.Visible;
                        PublicVariables.CurrentBackgroundLoginWindow.Activate();
                    }
                    else
                    {
                        //启动心跳线程
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        private void ButtonExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The logout is started without a callback and its errors are ignored; the process
                // exits regardless.
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        private void SettingButton1_Click(object sender, RoutedEventArgs e)
        {
            LoginSettings loginSetting = new LoginSettings();
            // The settings dialog is shown modally with the linkage-mode option hidden.
            loginSetting.rdbLinkageMode.Visibility = Visibility.Collapsed;
            loginSetting.Owner = this;
            loginSetting.ShowDialog();
            SetCurrentLoginView();
        }
        #endregion
        #region main event

        /// <summary>
        /// 退出登录
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing this window always ends the whole process, after attempting the same
                // logout as the exit button.
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }

            //退出整个应用程序
            Environment.Exit(0);
        }
        /// <summary>
        /// 获取最后打开的子窗口
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        private Window GetLastWindow(Window window)
        {
            // Follows the last entry of OwnedWindows at each level until a window owns nothing.
            // For example, main window → dialog A → dialog B returns dialog B, and a window with
            // no owned windows returns itself.
            WindowCollection windows = window.OwnedWindows;

            if (windows == null || windows.Count == 0)
            {
                return window;
            }

            int last = windows.Count - 1;
            Window subWindow = windows[last];

            return GetLastWindow(subWindow);
        }
        #endregion
    }
}
