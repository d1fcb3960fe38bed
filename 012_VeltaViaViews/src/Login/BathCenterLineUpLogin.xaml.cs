/*
 * Runs a WPF login window for the line-up front desk. The constructor starts the local database
 * service and an asynchronous licence request, then starts a one-second loop that animates the
 * loading text. While AutoConnectionServer is set, that loop re-requests the licence and ends once
 * PublicVariables.IsLoading is cleared or the connection-error warning has been shown. After the
 * loop it restores the saved account and password and can trigger login by itself. Login goes
 * through buttonLogin_Click and then LoginSec, which checks the licence, authenticates, saves the
 * remembered settings, and either shows the existing main window or builds a new one and hides
 * this window. The callbacks, the loop and the handlers coordinate only through PublicVariables
 * (IsLoading above all), the panel visibilities and this window's connection counters.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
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
using ElmeVia.Modules.ParameterSetting;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// BathCenterLineUpLogin.xaml 的交互逻辑
    /// </summary>
    public partial class BathCenterLineUpLogin : Window
    {
        #region 属性

        /// <summary>
        /// 数据库在线程是否创建了
        /// </summary>
        private bool IsDataBaseOk = false;

        /// <summary>
        /// 错误连接服务器请求次数
        /// </summary>
        private long ErrorConnectionServerTimes = 0;

        /// <summary>
        /// 错误连接服务器请求是否提示了
        /// </summary>
        private bool ErrorConnectionServerIsTip = false;

        /// <summary>
        /// 连接服务器请求次数
        /// </summary>
        private long ConnetionServerTimes = 0;

        /// <summary>
        /// ServerInvoke writes the server's licence info here, with the "[00]" marker removed,
        /// through PublicVariables.LoadingWindow when the licence status is None.
        /// </summary>
        public string ToolTipStr = "";
        /// <summary>
        /// When true, the loading loop sends a new licence request on every third pass and stops
        /// once the connection-error warning has been shown. When false, the loop only animates the
        /// text and waits for IsLoading to be cleared.
        /// </summary>
        public bool AutoConnectionServer = true;

        /// <summary>
        /// Records which input box last had focus: 2 means the account box and 3 means the password
        /// box, as set by the GotFocus handlers. The starting value 1 matches neither case, so
        /// before any box is focused the soft keyboard does not refocus anything and Clear does
        /// nothing.
        /// </summary>
        private int CurrentEditBoxType = 1;

        /// <summary>
        /// 密码框是否为记住的密码自动填充
        /// </summary>
        private bool IsSavedPwdFilled = false;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public BathCenterLineUpLogin()
        {
            InitializeComponent();
            // Any change to the password box text drops the remembered-password flag. LoginSec
            // therefore reuses the stored value only while the box still holds exactly what the
            // auto-fill put there.
            textBoxPwd.TextChanged += (s, a) => IsSavedPwdFilled = false;
            if (SingleInstance.LoginProgramStarted != null)
            {
                // Each time the LoginProgramStarted handle is signalled, WaitForRegisterWindow
                // runs on a thread-pool thread. A timeout of -1 means the wait never expires, and
                // executeOnlyOnce set to false keeps the registration active for every later
                // signal.
                ThreadPool.RegisterWaitForSingleObject(SingleInstance.LoginProgramStarted, WaitForRegisterWindow, null, -1, false);
            }
            DataContext = this;
            // LoginSec's re-login branch checks this global reference together with
            // PublicVariables.CurrentWindow.
            PublicVariables.BathCenterLineUpLogin = this;

            // This runs inside the constructor on the UI thread. loadingWindow(false) loops until
            // CurrentClientStation has a non-empty ClientGUID, so construction does not finish
            // until that value is set.
            loadingWindow(false);
        }

        #endregion

        #region 程序再次启动时激活窗体

        /// <summary>
        /// 程序再次启动时激活窗体
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void WaitForRegisterWindow(object e, bool i)
        {
            // The wait callback arrives on a thread-pool thread, so all window access is moved
            // onto the UI dispatcher.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Window realWindow = null;
                Window winw = null;
                // The search starts from the window that is currently shown, or from this login
                // window when none is recorded.
                if (PublicVariables.CurrentShowWindow != null)
                {
                    winw = PublicVariables.CurrentShowWindow;
                }
                else
                {
                    winw = this;
                }

                // Walks down the owned-window chain so that a modal dialog open over the current
                // window is the one brought forward.
                realWindow = GetTopWindow(winw);

                if (realWindow == null)
                {
                    realWindow = winw;
                }

                if (realWindow != null)//所以弹出这个菜单的时候，需要激活弹出菜单所以的窗体
                {
                    // Only the login window's own minimized state is restored, even when
                    // realWindow is a different window.
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Normal;
                    }
                    // Setting Topmost to true and then back to false lifts the window above other
                    // applications' windows without leaving it pinned on top.
                    realWindow.Topmost = true;
                    realWindow.ShowInTaskbar = true;
                    realWindow.Visibility = Visibility.Visible;
                    realWindow.Activate();
                    realWindow.Topmost = false;
                }
            }));
        }

        #endregion

        #region 获取子对话框

        /// <summary>
        /// 获取子对话框
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private Window GetTopWindow(Window e)
        {
            // At each level this takes the last entry in OwnedWindows, and returns e itself once
            // it owns nothing. For example, if A owns B and C, with C opened last, and C owns D,
            // then GetTopWindow(A) returns D.
            WindowCollection list = e.OwnedWindows;
            if (list == null || list.Count == 0)
            {
                return e;
            }
            else
            {
                int count = list.Count - 1;
                Window subWindow = list[count];
                return GetTopWindow(subWindow);
            }
        }

        #endregion

        #region 软键盘插入数据

        /// <summary>
        /// 软键盘插入数据
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void keyButton_Click(object e, RoutedEventArgs i)
        {
            // Refocuses the box that last had focus before posting the key, because SendKey
            // targets whatever control currently holds keyboard focus.
            switch (CurrentEditBoxType)
            {
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
            }
            Button currentButton = (Button)e;
            // The button's content decides the key. Content other than a single digit from 0 to 9
            // posts nothing.
            string buttonNo = currentButton.Content.ToString();
            switch (buttonNo)
            {
                case "0":
                    // Digits map to consecutive key codes starting at 0x60: "0" gives 0x60, "7"
                    // gives 0x67 and "9" gives 0x69.
                    SendKey(0x60);
                    break;
                case "1":
                    SendKey(0x61);
                    break;
                case "2":
                    SendKey(0x62);
                    break;
                case "3":
                    SendKey(0x63);
                    break;
                case "4":
                    SendKey(0x64);
                    break;
                case "5":
                    SendKey(0x65);
                    break;
                case "6":
                    SendKey(0x66);
                    break;
                case "7":
                    SendKey(0x67);
                    break;
                case "8":
                    SendKey(0x68);
                    break;
                case "9":
                    SendKey(0x69);
                    break;
            }

        }

        /// <summary>
        /// These two GotFocus handlers are the only places that set CurrentEditBoxType, which
        /// keyButton_Click and buttonClear_Click read.
        /// </summary>
        private void TextBoxAccount_GotFocus(object e, RoutedEventArgs i)
        {
            CurrentEditBoxType = 2;
        }
        private void textBoxPwd_GotFocus(object e, RoutedEventArgs i)
        {
            CurrentEditBoxType = 3;
        }
        /// <summary>
        /// 清屏
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void buttonClear_Click(object e, RoutedEventArgs i)
        {
            // Clears only the box recorded in CurrentEditBoxType. The password box is emptied with
            // Clear() rather than by assigning its Text.
            switch (CurrentEditBoxType)
            {
                case 2:
                    textBoxAccount.Text = "";
                    break;
                case 3:
                    textBoxPwd.Clear();
                    break;
            }
        }
        /// <summary>
        /// 退格键
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void buttonBackSpace_Click(object e, RoutedEventArgs i)
        {
            // Backspace takes the same path as the digit keys: it is posted to the control that
            // has focus.
            SendKey(0x08);
        }

        /// <summary>
        /// Attaches to the foreground window's input so that GetFocus can report that thread's
        /// focused handle. PostMessage only queues the keyboard message and does not wait for it,
        /// and the input is detached again right afterwards.
        /// </summary>
        private void SendKey(byte keyValue)
        {
            AttachBlockInput(true);
            int focus = Win32API.GetFocus();
            //向当前窗体发送键盘消息
            Win32API.PostMessage(focus, 0x100, keyValue, 0);
            //暂停消息循环，以解决当点多个键盘按钮导致补发消息问题
            AttachBlockInput(false);
        }


        /// <summary>
        /// Attaches the current thread's input to the foreground window's thread when block is true
        /// and detaches it when false. Convert.ToInt32 turns the bool into 1 or 0 for the native
        /// call.
        /// </summary>
        private void AttachBlockInput(bool block)
        {
            int ProcessID = Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0);
            Win32API.AttachThreadInput(ProcessID, Win32API.GetCurrentThreadId(), System.Convert.ToInt32(block));
        }

        #endregion
        #region 登录按钮点击事件

        /// <summary>
        /// 登录按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void buttonLogin_Click(object e, RoutedEventArgs i)
        {
            // Shows the loading panel before any work starts. Every path below except process exit
            // restores the login panels.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Hidden;
            loginPanelKey.Visibility = Visibility.Hidden;
            loadingPanel.Visibility = Visibility.Visible;

            // Null licence data means no licence callback has stored a result yet. The message is
            // shown and then the process exits.
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.ShowError("正在连接服务器中，请等待...!", "提示");
                textBoxPwd.SelectAll();
                textBoxPwd.Focus();
                Environment.Exit(0);
            }
            else
            {
                // When the station fails to register, the login panels come back and IsLoading is
                // cleared so the user can try again.
                if (!VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, true))
                {
                    loginPanel.Visibility = Visibility.Visible;
                    loginPanelKey.Visibility = Visibility.Visible;
                    loadingPanel.Visibility = Visibility.Hidden;
                    PublicVariables.IsLoading = false;
                }
                else
                {
                    // The disk check runs on every login attempt. If it reports any entries, a
                    // modal dialog blocks until it is closed, and only then does login continue.
                    PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                    if (PublicVariables.CurrentDiskTipCheck.DiskTipModels != null && PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                    {
                        SystemDiskTipView e1 = new SystemDiskTipView();
                        e1.Owner = this;
                        e1.ShowDialog();
                    }

                    // The task only posts back to the dispatcher at Background priority. LoginSec
                    // therefore runs on the UI thread after pending rendering, which lets the
                    // loading panel appear first.
                    Task.Factory.StartNew(() =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            LoginSec();
                            // Writes a system-login log entry whenever PublicVariables.CurrentUser
                            // is set after LoginSec returns.
                            if (PublicVariables.CurrentUser != null)
                            {
                                SystemLogger.InsertLoggerToSystem("系统登录", PublicVariables.CurrentUser.v_name + "登录系统", 0);
                            }
                            // These lines run after LoginSec returns normally, whether or not
                            // login succeeded.
                            loginPanel.Visibility = Visibility.Visible;
                            loginPanelKey.Visibility = Visibility.Visible;
                            loadingPanel.Visibility = Visibility.Hidden;
                            PublicVariables.IsLoading = false;
                        }));
                    });
                }
            }
        }

        /// <summary>
        /// 登录函数
        /// </summary>
        private void LoginSec()
        {
            try
            {
                // The stored password is the value SetXYPDLoginInfoPwd saved below, which is the
                // MD5 string computed here. If the user types 1234, pwd becomes
                // MD5ToString("1234") and that digest is saved. On the next start the box is
                // auto-filled with the digest and IsSavedPwdFilled is true. Because the box still
                // equals the stored value, the digest is sent as it is, instead of being hashed a
                // second time.
                string account = textBoxAccount.Text;
                string defaultPwd = EfConstantHelper.GetXYPDLoginInfoPwd();
                string pwd = MD5Helper.MD5ToString(textBoxPwd.Password);
                if (IsSavedPwdFilled && defaultPwd.Equals(textBoxPwd.Password.Trim()))
                {
                    pwd = defaultPwd;
                }
                // A null result means the account and password pair was not found, and login stops
                // here.
                var userModel = LoginManager.Instance.GetLoginModel(account, pwd);
                if (userModel == null)
                {
                    MessageBoxHelper.ShowError("用户名或密码错误，请检查后再次尝试!", "提示");
                    return;
                }
                // For an expired licence the register window is shown. Login continues only if
                // registration produced a normal licence; otherwise the licence is fetched again
                // and login stops.
                if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                {
                    MessageBoxHelper.ShowError("软件授权已过期，请重新注册使用!", "提示");
                    SoftRegisterWindow reg = new SoftRegisterWindow();
                    reg.ShowDialog();
                    this.Activate();
                    bool hasLicense = reg.HasNormalLicense ? true : false;
                    if (!hasLicense)
                    {
                        MessageBoxHelper.ShowError("软件授权已过期!", "提示");
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }
                else if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                {
                    // Any other status that is not Normal is logged, explained through
                    // MessageTipView, and refreshed from the server, and then login stops.
                    LogHelper.WriteErrorLog(typeof(App), "登录错误" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString());
                    MessageTipView messageTipView = new MessageTipView();
                    messageTipView.ShowDialog();
                    this.Activate();
                    PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    return;
                }

                // Shows the loading panel and starts the login-server check in the background. Its
                // result comes later through LoginServerInvoke, while the rest of this method
                // keeps running synchronously.
                loadingWindow(true);
                // IsDataBaseOk starts out false, so the first login starts CreateDataBase on a
                // thread-pool thread through the delegate's BeginInvoke. Its completion is not
                // waited for.
                if (!IsDataBaseOk)
                {
                    System.Windows.Forms.MethodInvoker methodInvoker = new System.Windows.Forms.MethodInvoker(CreateDataBase);
                    IAsyncResult iA = methodInvoker.BeginInvoke(null, null);
                }

                // The maximize flag is read before the main window is constructed further down.
                LoadShowMaxMainWindowSetting();
                PublicVariables.CurrentUser = userModel;
                // The operator record is looked up by the user's operator key. .Value throws
                // InvalidOperationException if i_operator_pk has no value.
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(userModel.i_operator_pk.Value);
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(userModel.i_operator_pk.Value);

                // Copies the user and operator into the ElmeVia module's PublicVariables so that
                // module sees the same login.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = userModel;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;

                // When both globals are set, a main window already exists from an earlier login.
                // It is shown again instead of a new one being built.
                if (PublicVariables.BathCenterLineUpLogin != null && PublicVariables.CurrentWindow != null)//重新登录的情况
                {
                    // Flags are saved as "1" or "0". The saved password is pwd, meaning the digest
                    // or the reused stored value, and that string is what the next auto-fill puts
                    // in the box.
                    EfConstantHelper.SetXYPDLoginInfoRemberPwd(tzxCheckRemberPwd.IsChecked.GetValueOrDefault() == true ? "1" : "0");
                    EfConstantHelper.SetXYPDLoginInfoAutomaticLoead(tzxCheckAutomaticLoead.IsChecked.GetValueOrDefault() == true ? "1" : "0");
                    EfConstantHelper.SetXYPDLoginInfoAccount(account);
                    EfConstantHelper.SetXYPDLoginInfoPwd(pwd);

                    // The login window is hidden, not closed, so it can be shown again for the
                    // next re-login.
                    PublicVariables.BathCenterLineUpLogin.Visibility = Visibility.Hidden;
                    loginPanel.Visibility = Visibility.Visible;
                    loadingPanel.Visibility = Visibility.Hidden;
                    buttonLogin.Visibility = Visibility.Visible;
                    PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                    PublicVariables.CurrentWindow.Activate();
                    textBoxAccount.Text = "";
                    textBoxPwd.Text = "";
                    textBoxAccount.Focus();
                }
                else
                {
                    // First-login branch: it saves the settings, prepares the parameters and
                    // builds the main window.
                    string currentClientVersion = PublicVariables.CurrentVersionNumberStr;
                    EfConstantHelper.SetXYPDLoginInfoRemberPwd(tzxCheckRemberPwd.IsChecked.GetValueOrDefault() == true ? "1" : "0");
                    EfConstantHelper.SetXYPDLoginInfoAutomaticLoead(tzxCheckAutomaticLoead.IsChecked.GetValueOrDefault() == true ? "1" : "0");
                    EfConstantHelper.SetXYPDLoginInfoAccount(account);
                    EfConstantHelper.SetXYPDLoginInfoPwd(pwd);
                    // Sets the AutomaticConnectedCloudServer setting to "0" before the cloud
                    // connection task below starts.
                    ConfigManager.Instance.SetSettingValue("AutomaticConnectedCloudServer", "0");
                    // This fixed value is passed to ConnctionToZenrarenCloud together with the
                    // shop number and the version values.
                    int loginStationNumber = 10;
                    FrontOfficeParameterSetting.InitAllSettingToDatabase();
                    IPSoundParamenterManager.IPSoundSettingToDatabase();
                    App.m_strPuIp = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.getLocalPubIp();
                    PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.BathCenterLineUp;
                    //检查进程是否存在
                    if (!SingleInstance.IsLoginContinue())
                    {
                        // When SingleInstance reports that login should not continue, the process
                        // ends before any main window is built.
                        Environment.Exit(0);
                        return;
                    }

                    // The new main window becomes PublicVariables.CurrentWindow, which the
                    // re-login branch and LoginServerInvoke's failure path later use.
                    BathCenterLineUpMainWindow win = new BathCenterLineUpMainWindow();
                    PublicVariables.CurrentWindow = win;
                    win.txtCommoditySearch.GetFocus();
                    win.Show();
                    // The shop lookup and the cloud connection run on a thread-pool task so they
                    // do not block the UI. currentClientVersion and loginStationNumber are
                    // captured from this method.
                    Task.Factory.StartNew(() =>
                    {
                        var shopModel = SoftShopManagement.Instance.GetShopInfoModel();
                        string shopNo = shopModel != null ? shopModel.v_shop_no : "";
                        ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, shopNo, (int)PublicVariables.CurrentVersion.CurrentSoftVersion, loginStationNumber, currentClientVersion);
                    });

                    #region 关闭登录窗体
                    // The login window is hidden instead of closed. The global reference set below
                    // and the second-launch wait registered in the constructor can then still use
                    // it.
                    this.Visibility = Visibility.Hidden;
                    loginPanel.Visibility = Visibility.Visible;
                    loadingPanel.Visibility = Visibility.Hidden;
                    loginPanelKey.Visibility = loginPanelKey.Visibility;
                    buttonLogin.Visibility = Visibility.Visible;

                    this.textBoxAccount.Focus();
                    this.textBoxPwd.Text = "";
                    this.textBoxAccount.Text = "";
                    PublicVariables.BathCenterLineUpLogin = this;
                    #endregion

                    ElmeVia.Modules.ParameterSetting.IPSoundParamenterManager.IPSoundSettingToDatabase();
                    GC.Collect();
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the dispatcher action in buttonLogin_Click. The finally block below
                // runs before the exception leaves this method.
                throw ex;
            }
            finally
            {
                // finally runs on every exit, including the early returns for a wrong password or
                // a licence failure. As a result, every login attempt starts the member-overdue
                // update on a thread-pool thread.
                System.Windows.Forms.MethodInvoker methodInvoker = new System.Windows.Forms.MethodInvoker(UpdateMemberOverdueType);
                IAsyncResult iA = methodInvoker.BeginInvoke(null, null);
            }

        }

        /// <summary>
        /// 读取主窗体是否最大化参数
        /// </summary>
        private void LoadShowMaxMainWindowSetting()
        {
            // Reads the front-window-maximize parameter, passing an empty default. The result is
            // stored globally for the main window built later in LoginSec.
            bool showMax = FrontOfficeParameterSetting.GetBaseParamSetting(FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = showMax;
        }

        /// <summary>
        /// Runs on a thread-pool thread. IsDataBaseOk becomes true only if InitializeMySql returns
        /// without throwing. Any exception leaves it false, so the next login starts this again.
        /// </summary>
        private void CreateDataBase()
        {
            try
            {
                VeltaVia.Bootstrap.StartupHelper.InitializeMySql();
                this.IsDataBaseOk = true;
            }
            catch
            {
                this.IsDataBaseOk = false;
            }

        }
        /// <summary>
        /// 加载动画窗体
        /// </summary>

        private void loadingWindow(bool tip = false)
        {
            // Both modes set IsLoading and show the loading panel. The animation loop and the
            // licence callbacks then decide when the login panels return.
            PublicVariables.IsLoading = true;
            loginPanel.Visibility = Visibility.Hidden;
            loginPanelKey.Visibility = Visibility.Hidden;
            loadingPanel.Visibility = Visibility.Visible;
            if (tip)
            {
                // tip = true is the path called from LoginSec. BeginLoginServer is started from a
                // thread-pool task, and LoginServerInvoke handles its result.
                txbLoadingInfo.Text = "正在验证注册状态中,请稍后再试...[00]";
                Task.Factory.StartNew(() =>
                {
                    AsyncCallback asyncCallbackTran = new AsyncCallback(LoginServerInvoke);
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, asyncCallbackTran, null);
                });
            }
            else
            {
                txbLoadingInfo.Text = "正在连接服务器中,请稍后再试...[00]";
                // This is the constructor path. The loop rechecks on the calling thread with no
                // pause until another thread sets CurrentClientStation with a non-empty
                // ClientGUID.
                while (true)
                {
                    if (PublicVariables.CurrentClientStation != null && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                    {
                        break;
                    }
                }
                // new Action(loadingWindow) binds to the overload with no parameters, because
                // Action takes none. That queues the animation loop to start after the current
                // dispatcher work finishes, which here is the constructor.
                this.Dispatcher.BeginInvoke(new Action(loadingWindow), null);
                // Starts the local MySQL service before the first licence request goes out.
                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();

                AsyncCallback asyncCallback = new AsyncCallback(ServerInvoke);
                LogHelper.WriteErrorLog(typeof(App), "开始验证授权数据");
                // This is the first licence request. Later requests come from the animation loop
                // on every third pass while AutoConnectionServer is set.
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, asyncCallback, null);
            }
        }

        /// <summary>
        /// async void lets this be queued as a plain Action. Because it starts on the UI thread,
        /// each await in loadingWindowTask resumes there, so its UI updates stay on the dispatcher
        /// thread.
        /// </summary>
        public async void loadingWindow()
        {
            await loadingWindowTask();
        }

        /// <summary>
        /// Loops until IsLoading is cleared or the connection-error warning is set, and then
        /// applies the saved remember-password and auto-login settings. The counter i counts passes
        /// in order to pace the licence re-requests.
        /// </summary>
        public async Task loadingWindowTask()
        {
            string msg = "";
            int i = 0;
            while (true)
            {
                try
                {
                    await Task.Delay(1000);

                    // The licence callback or the error handling has cleared IsLoading. The loop
                    // resets the text and counters, brings back the login panels and leaves.
                    if (!PublicVariables.IsLoading)
                    {

                        this.loadingPanel.Visibility = Visibility.Hidden;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loginPanelKey.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "正在连接服务器中,请稍后再试...[00]";
                        this.ErrorConnectionServerTimes = 0;
                        this.ConnetionServerTimes = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();
                        break;
                    }
                    // Animates the loading text. The starting text ends with the marker, so
                    // "X[00]" becomes "X" on the first pass, then "X[..]", then "X[..][..]", and
                    // so on.
                    msg = this.txbLoadingInfo.Text;
                    if (msg.Contains("[00]"))
                    {
                        msg = msg.Replace("[00]", "");
                    }
                    else
                    {
                        msg += "[..]";
                    }
                    this.txbLoadingInfo.Text = msg;
                }
                catch
                {

                }
                // This block sits outside the try, so it still runs on a pass where the animation
                // step threw and the exception was swallowed.
                if (this.AutoConnectionServer)
                {
                    // ServerInvoke sets this flag after more than 10 failed licence callbacks. The
                    // loop then gives up waiting and shows the login panels.
                    if (this.ErrorConnectionServerIsTip == true)
                    {
                        this.loadingPanel.Visibility = Visibility.Hidden;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loginPanelKey.Visibility = Visibility.Visible;
                        this.txbLoadingInfo.Text = "正在连接服务器中,请稍后再试...[00]";
                        this.ErrorConnectionServerTimes = 0;
                        this.ConnetionServerTimes = 0;
                        this.textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();
                        break;
                    }
                    // Each pass with retries waits about 2 s in total (1000 ms at the start and
                    // 1000 ms at the end). A new licence request therefore goes out roughly every
                    // 6 s, on passes 3, 6, 9 and so on.
                    i++;
                    if (i == 3)
                    {
                        i = 0;
                        AsyncCallback asyncCallback = new AsyncCallback(ServerInvoke);
                        DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, asyncCallback, null);
                    }
                    // ConnetionServerTimes is increased in ServerInvoke after each callback that
                    // returned data. Above 20, the question is asked on every pass, because
                    // answering no does not reset the counter.
                    if (this.ConnetionServerTimes > 20)
                    {
                        bool _flag = MessageBoxHelper.ShowQuestion("已经尝试连接服务器20次，是否退出软件?", "提示");
                        if (_flag)
                        {
                            Environment.Exit(0);
                        }
                    }
                    await Task.Delay(1000);
                }
            }

            //读取记住密码与自动登录设置
            this.tzxCheckRemberPwd.IsChecked = false;
            // Both boxes are reset first, so only the saved "1" values turn them back on.
            this.tzxCheckAutomaticLoead.IsChecked = false;
            string remberPwd = EfConstantHelper.GetXYPDLoginInfoRemberPwd();
            string automaticLoead = EfConstantHelper.GeXYPDLoginInfoAutomaticLoead();
            // Remember-password fills in the saved account and the stored password string.
            if (remberPwd == "1")
            {
                this.tzxCheckRemberPwd.IsChecked = true;
                string account = EfConstantHelper.GetXYPDLoginInfoAccount();
                string pwd = EfConstantHelper.GetXYPDLoginInfoPwd();
                this.textBoxAccount.Text = account;
                this.textBoxPwd.Text = pwd;
                // The flag is set after the Text assignment, so a TextChanged raised by that
                // assignment cannot clear it again.
                IsSavedPwdFilled = true;
            }
            // Auto-login also fills in the fields and ticks remember-password, then raises Click
            // on the login button exactly as a user click would. If the loop ended through the
            // error warning and no licence data was stored, buttonLogin_Click takes its no-licence
            // branch.
            if (automaticLoead == "1")
            {
                this.tzxCheckRemberPwd.IsChecked = true;
                string account = EfConstantHelper.GetXYPDLoginInfoAccount();
                string pwd = EfConstantHelper.GetXYPDLoginInfoPwd();
                this.textBoxAccount.Text = account;
                this.textBoxPwd.Text = pwd;
                IsSavedPwdFilled = true;
                this.tzxCheckAutomaticLoead.IsChecked = true;
                this.buttonLogin.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }
        /// <summary>
        /// The async result arrives on a thread-pool thread and is handled on the dispatcher.
        /// Connection errors surface from EndGetLicense and are handled in the catch block below.
        /// </summary>
        private void ServerInvoke(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LicenseData currentLicense = null;
                try
                {
                    currentLicense = DataServerHelper.IServer.EndGetLicense(ar);
                    PublicVariables.CurrentLicenseData = currentLicense;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    // A None status only shows the server's text in the loading label and leaves
                    // IsLoading set, so the loop keeps re-requesting.
                    if (currentLicense.LicenseStatus == ELicenseStatus.None)
                    {
                        txbLoadingInfo.Text = currentLicense.LicenseInfo.Replace("[00]", "");
                        PublicVariables.LoadingWindow.ToolTipStr = currentLicense.LicenseInfo.Replace("[00]", "");
                    }
                    else
                    {
                        // Every listed status clears IsLoading, which ends the loading loop on its
                        // next pass. A status that is not listed leaves IsLoading set.
                        switch (currentLicense.LicenseStatus)
                        {
                            case ELicenseStatus.None://在线但服务端异常
                            case ELicenseStatus.WaitForActive://已经注册状态
                            case ELicenseStatus.Invalid://未查询到商户
                            case ELicenseStatus.Expired://过去情况
                            case ELicenseStatus.Normal://正常情况
                            case ELicenseStatus.Exceptioned://商户未初始化状态
                            case ELicenseStatus.HardwareInvalid://比较的客户端异常
                            case ELicenseStatus.Deactivated:
                                PublicVariables.IsLoading = false;
                                break;
                            // The service's licence states hold no connecting or offline state (an unreachable service throws, handled below), so no retry count turns a state into a login here.
                        }
                        // The info log is written for every status that is not None, including
                        // Normal.
                        LogHelper.WriteInfoLog(typeof(App), "验证授权回调数据错误!");
                    }
                    // Counted only when both EndGetLicense and GetShopAgentInfo succeeded. The
                    // loop compares this against 20.
                    this.ConnetionServerTimes++;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Failed callbacks are counted. The eleventh failure triggers the one-time
                        // warning: IsLoading is cleared and ErrorConnectionServerIsTip is set,
                        // which stops the loop.
                        ErrorConnectionServerTimes++;
                        if (ErrorConnectionServerTimes > 10 && !this.ErrorConnectionServerIsTip)
                        {
                            PublicVariables.IsLoading = false;
                            this.ErrorConnectionServerIsTip = true;
                            string ServerHost = EfConstantHelper.GetServerHost();
                            // If the last owned window is named "closingWindow", the action
                            // returns without a message. Both flags are already set by then, and
                            // the finally block still runs.
                            WindowCollection list = this.OwnedWindows;
                            if (list != null && list.Count > 0)
                            {
                                int count = list.Count - 1;
                                Window subWindow = list[count];
                                if (!string.IsNullOrEmpty(subWindow.Name) && subWindow.Name == "closingWindow")
                                {
                                    return;
                                }
                            }
                            // If the configured host is the loopback address, this station's IP,
                            // "localhost" or ".", the local-server warning is shown; otherwise the
                            // remote-network warning is shown.
                            if (ServerHost == "127.0.0.1" || ServerHost == PublicVariables.CurrentClientStation.IpAddress || ServerHost == "localhost" || ServerHost == ".")
                            {
                                MessageBoxHelper.ShowWarning("连接本地服务器失败，请检查服务器配置参数...!", "提示");
                            }
                            else
                            {
                                MessageBoxHelper.ShowWarning("连接远程服务器失败，请检查连接网络服务是否正常...!", "提示");
                            }
                            LogHelper.WriteErrorLog(typeof(Window), "连接远程服务器失败，请检查连接网络服务是否正常...!" + ex.Message, ex);
                        }
                    }
                    catch
                    {

                    }
                }
                finally
                {
                    // The MySQL initialization task starts whenever EndGetLicense returned data,
                    // even if GetShopAgentInfo then threw.
                    if (currentLicense != null)
                    {
                        CreateInitializeMySqlTask();
                    }
                }
            }));
        }

        /// <summary>
        /// 初始化数据库任务处理
        /// </summary>
        private void CreateInitializeMySqlTask()
        {
            // InitializeMySql runs on a thread-pool thread. Because it starts once per callback
            // that returned data, repeated None responses start it again on each retry.
            Task.Factory.StartNew(() =>
            {
                StartupMangerment.InitializeMySql();
            });
        }

        /// <summary>
        /// 更新会员过期状态
        /// </summary>
        private void UpdateMemberOverdueType()
        {
            // Called only through the delegate BeginInvoke in LoginSec's finally block, so it runs
            // on a thread-pool thread.
            MemberProfileManager.Instance.updataMemberOverdueType();
        }

        #endregion
        #region 服务器授权登录

        /// <summary>
        /// 服务器授权登录
        /// </summary>
        /// <param name="ar"></param>

        private void LoginServerInvoke(IAsyncResult ar)
        {
            // isTip records whether the user has already been shown a message, and isRegistered is
            // true only for a Normal licence. The finally block uses both to choose the outcome.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                bool isTip = false;
                bool isRegistered = false;
                try
                {
                    LicenseData currentLicense = DataServerHelper.IServer.EndLoginServer(ar);
                    PublicVariables.CurrentLicenseData = currentLicense;
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    // Only a non-null licence with Normal status counts as registered. Any other
                    // result shows MessageTipView and fetches the licence again.
                    if (currentLicense != null && currentLicense.LicenseStatus == ELicenseStatus.Normal)
                    {
                        //已经注册了，需要启动服务和客服端
                        isRegistered = true;
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(typeof(App), "验证授权回调数据错误" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString());
                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.Owner = this;
                        messageTipView.ShowDialog();
                        this.Activate();
                        isTip = true;
                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {

                        string ServerHost = EfConstantHelper.GetServerHost();
                        // For a local host (loopback or this computer's IP), a missing SQLite file
                        // leads to an attempt to start the local MySQL service and an error
                        // message. If the file exists, no message is shown here, so the generic
                        // message in finally appears instead.
                        if (ServerHost == "127.0.0.1" || ServerHost == Computer.IpAddress)
                        {
                            string dbFilePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SQLiteDatabase.db");
                            if (!File.Exists(dbFilePath))
                            {
                                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
                                MessageBoxHelper.ShowError("客户端服务未开启，请重新尝试开启数据库服务...!", "提示");
                                isTip = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.ShowError("连接远程服务器失败，请检查连接网络服务是否正常...!", "提示");
                            isTip = true;
                        }

                        LogHelper.WriteErrorLog(typeof(Window), "连接远程服务器失败，请检查连接网络服务是否正常...!" + ex.Message, ex);

                    }
                    catch
                    {

                    }
                    isRegistered = false;
                }
                finally
                {
                    // On failure the generic message appears unless one was already shown, the
                    // main window is hidden and the login window returns. This action is queued to
                    // the UI thread, which is busy in LoginSec until it returns, so CurrentWindow
                    // already holds the main window LoginSec created or reused. On success the
                    // keep-alive thread start is queued to the dispatcher.
                    if (!isRegistered)
                    {
                        if (!isTip)
                        {
                            //验证授权失败了
                            MessageBoxHelper.ShowError("客户端服务未开启，请重新尝试开启服务!", "提示");
                        }

                        PublicVariables.CurrentWindow.Visibility = Visibility.Hidden;
                        PublicVariables.CurrentLoginWindow.Visibility = Visibility.Visible;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loginPanelKey.Visibility = Visibility.Visible;
                        this.loadingPanel.Visibility = Visibility.Hidden;
                        PublicVariables.CurrentLoginWindow.Activate();
                        textBoxAccount.Focus();
                    }
                    else
                    {
                        //启动服务进程
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        #endregion

        #region 系统参数设置按钮

        /// <summary>
        /// 系统参数设置按钮
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>

        private void buttonSZ_Click(object e, RoutedEventArgs i)
        {
            // Opens the settings dialog modally, owned by the login window, so it stays in front
            // and blocks input to the login window.
            LoginSettings reg = new LoginSettings();
            reg.Owner = this;
            reg.ShowDialog();
        }

        #endregion

        #region 记住密码勾选框反选

        /// <summary>
        /// 记住密码勾选框反选
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>

        private void tzxCheckAutomaticLoead_TzxUnChecked(object e, RoutedEventArgs i)
        {
            tzxCheckAutomaticLoead.IsChecked = false;
        }
        #endregion
        #region 自动登录勾选框选中

        /// <summary>
        /// 自动登录勾选框选中
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void tzxCheckRemberPwd_TzxChecked(object e, RoutedEventArgs i)
        {
            tzxCheckRemberPwd.IsChecked = true;
        }

        #endregion

        #region 异常退出按钮

        /// <summary>
        /// 异常退出按钮
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>

        private void TzxButtonEx_Click(object e, RoutedEventArgs i)
        {

            // Sends BeginLoginServer with no callback and ignores any error, then ends the process
            // without waiting for the request to complete.
            try
            {
                DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        #endregion
        #region 只能输入数字

        /// <summary>
        /// 只能输入数字
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void TextBoxAccount_PreviewTextInput(object e, TextCompositionEventArgs i)
        {
            // Input is cancelled when the composed text contains any non-digit. "5" passes, while
            // "12a" is rejected as a whole.
            Regex regex = new Regex("[^0-9]+");
            i.Handled = regex.IsMatch(i.Text);
        }

        #endregion

        #region 键盘按键处理

        /// <summary>
        /// 键盘按键处理
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void textBoxAccount_KeyDown(object e, KeyEventArgs i)
        {
            // Enter moves focus to the next element in tab order and selects all text if that
            // element is a TextBox. The key is marked as handled.
            if (i.Key == Key.Return)//回车切换焦点
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(tRequest);
                    keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus is TextBox)
                    {
                        ((TextBox)keyboardFocus).SelectAll();
                    }
                }
                i.Handled = true;
            }
            base.OnKeyDown(i);
        }

        /// <summary>
        /// 键盘按键处理
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void textPwd_KeyDown(object e, KeyEventArgs i)
        {
            // Enter in the password box logs in only when both the account and the password are
            // non-empty. It calls the click handler directly with null arguments, which that
            // handler does not read.
            if (i.Key == Key.Return && textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0)
            {
                buttonLogin_Click(null, null);
            }
        }

        #endregion
    }
}
