/*
 * Runs the login window: it waits for a client station identity, asks the data server for a
 * license, and polls the shared PublicVariables.IsLoading flag once a second while the license
 * callbacks clear it, set hasAlert or count retries. When loading ends, saved login info is
 * restored and automatic login may start. LoginSystem checks the account and the hashed password
 * and the license status, then starts a server re-login through SetLincense(true), whose outcome
 * LoginResult handles. It then either shows the main window that already exists or creates one,
 * chosen by software version and reception pattern. The on-screen keypad posts Win32 key-down
 * messages to the focused box, using inputStatus to remember which box that is. Closing the window
 * starts a logout and ends the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using VeltaVia.Modules.StaticVariables;
using System.ComponentModel;
using FenteTia.Controls.TextBoxs;
using System.Text.RegularExpressions;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using QuaviNex.Core;
using QuaviNex.Log;
using GarviTro.BLL.App;
using GarviTro.BLL.Login;
using GarviTro.Common;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Modules.ServiceManager;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// 登陆窗体
    /// </summary>
    public partial class LoginBathLobbyAlone : System.Windows.Window
    {
        /// <summary>
        /// 按键按下消息
        /// </summary>
        private const int WmKeyDown = 0x0100;

        /// <summary>
        /// 用于数据绑定的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变更通知
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void OnPropertyChanged(string propertyName)
        {
            // The constructor sets DataContext to this window, so bindings in the markup read its
            // members; the null check skips raising the event when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 客户端操作区域面板
        /// <summary>
        /// 用于数据绑定的操作区域面板
        /// </summary>
        private Grid operateAreaGrid;
        /// <summary>
        /// 用于数据绑定的操作区域面板
        /// </summary>
        public Grid OperateAreaGrid
        {
            // A plain field-backed property: setting it raises no PropertyChanged, so a binding on
            // OperateAreaGrid sees a new grid only when it reads the property again.
            get { return operateAreaGrid; }
            set { operateAreaGrid = value; }
        }
        #endregion

        /// <summary>
        /// 是否已加载同步配置
        /// </summary>
        private bool isLoginResult = false;
        /// <summary>
        /// 当前正在加载的控件被选中
        /// 1 没有选中
        /// 2 账号选中
        /// 3 密码选中
        /// </summary>
        int inputStatus = 2;
        /// <summary>
        /// 启动窗体加载标识
        /// </summary>
        bool isKey = false;
        /// <summary>
        /// 获取授权失败计数
        /// </summary>
        long autoConnectionDataServerCount = 0;
        /// <summary>
        /// 是否已提示
        /// </summary>
        bool hasAlert = false;
        /// <summary>
        /// 是否已经登陆
        /// </summary>
        bool isLogIn = false;
        /// <summary>
        /// 获取授权回调计数
        /// </summary>
        long autoConnectionDataServerCountKeep = 0;
        /// <summary>
        /// 密码框是否为记住的密码自动填充
        /// </summary>
        bool isSavedPwdFilled = false;
        /// <summary>
        /// 可用连接总控字符串
        /// </summary>
        public string ToolTipStr = "";

        /// <summary>
        /// 自动连接数据库服务标识
        /// </summary>
        public bool AutoConnectionServer = true;

        /// <summary>
        /// /构造函数
        /// </summary>
        public LoginBathLobbyAlone()
        {
            InitializeComponent();
            // Any edit to the password box clears isSavedPwdFilled, so LoginSystem reuses the
            // stored password value only while the box still holds what was restored from the
            // saved login info.
            this.textBoxPwd.TextChanged += (s, a) => this.isSavedPwdFilled = false;
            this.DataContext = this;

            // The wait below is registered only when the shared LoginProgramStarted handle exists;
            // without it, signalling this window to come forward is not possible.
            if (VeltaVia.Modules.Common.SingleInstance.LoginProgramStarted != null)
            {
                // A timeout of -1 waits forever, and executeOnlyOnce false keeps the registration
                // alive, so the callback runs on a pool thread each time the handle is signalled.
                // The work is posted to the UI dispatcher because windows can only be touched on
                // that thread.
                ThreadPool.RegisterWaitForSingleObject(VeltaVia.Modules.Common.SingleInstance.LoginProgramStarted, delegate
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
                    {
                        Window ownerWindow = null;
                        Window lastShowWindow = null;

                        // The search starts from the application's current main window, and falls
                        // back to this login window when no main window has been recorded yet.
                        if (PublicVariables.CurrentShowWindow != null)
                        {
                            ownerWindow = PublicVariables.CurrentShowWindow;
                        }
                        else
                        {
                            ownerWindow = this;
                        }

                        // Walks down to the deepest owned window, so a dialog open over the main
                        // window is the one raised, not the owner underneath it.
                        lastShowWindow = this.GetLastShowingOwnedWindow(ownerWindow);
                        if (lastShowWindow == null)
                        {
                            lastShowWindow = ownerWindow;
                        }

                        if (lastShowWindow != null)
                        {
                            // Only this login window is restored from minimized; the window that
                            // gets raised keeps its own WindowState.
                            if (this.WindowState == System.Windows.WindowState.Minimized)
                                this.WindowState = System.Windows.WindowState.Normal;
                            // Topmost is switched on before Activate and off after it, so the
                            // window comes in front of other applications without staying pinned
                            // above them.
                            lastShowWindow.Topmost = true;
                            lastShowWindow.ShowInTaskbar = true;
                            lastShowWindow.Visibility = System.Windows.Visibility.Visible;
                            lastShowWindow.Activate();
                            lastShowWindow.Topmost = false;
                        }
                    }));
                }, null, -1, false);
            }

            // Registers this instance in the shared slot; LoginResult and LoginSystem reach the
            // login view through it to show or hide it.
            PublicVariables.CurrentBathLobbyAloneLoginView = this;
            // BeginInvoke defers the first license request until the constructor has returned and
            // the dispatcher is free, and keeps it on the UI thread, where SetLincense switches
            // the panels.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetLincense(false);
            }));
        }

        /// <summary>
        /// 获取当前最前面一个向日面
        /// </summary>
        /// <param name="lastWindow"></param>
        Window GetLastShowingOwnedWindow(System.Windows.Window lastWindow)
        {
            // Recursive: follows the last entry of OwnedWindows one level at a time until it
            // reaches a window that owns nothing, and returns that window. Example: the main
            // window owns A and B, and B owns C; the result is C. A window with no owned windows
            // is returned unchanged.
            if (lastWindow.OwnedWindows == null || lastWindow.OwnedWindows.Count <= 0)
            {
                return lastWindow;
            }
            else
            {
                int lastIndex = lastWindow.OwnedWindows.Count - 1;
                System.Windows.Window _Window = lastWindow.OwnedWindows[lastIndex];
                return GetLastShowingOwnedWindow(_Window);
            }
        }

        /// <summary>
        /// 当加载完成后窗体最大化并设置状态
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">时间</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 窗体最大化 置中
            this.WindowState = System.Windows.WindowState.Normal;
            // A borderless, non-resizable window pinned at the top-left corner and sized to the
            // primary screen fills the screen while WindowState stays Normal.
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Left = 0;
            this.Top = 0;
            // SystemParameters gives sizes in device-independent units, which are the units Width
            // and Height expect.
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            // The Windows Forms screen bounds are in physical pixels, so the check below uses the
            // real resolution whatever the DPI scaling is.
            int screenH = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int screenW = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            // Only a 1024-pixel-wide screen that is at most 768 pixels tall swaps buttonSet for
            // buttonSZ. At 1024x768 the swap happens; at 1024x800 or 1280x768 both buttons keep
            // their markup visibility.
            if (screenH <= 768 && screenW == 1024)
            {
                this.buttonSZ.Visibility = System.Windows.Visibility.Visible;
                this.buttonSet.Visibility = System.Windows.Visibility.Collapsed;
            }

            // 登陆初始化功能列表模版使用
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // Each software version sets its own background and logo. Only SteamBath also
                // widens the account and password borders to 2 and replaces the window icon.
                case GarviTro.VersionManager.SoftVersionType.SteamBath:
                    this.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.BathLobbyAloneBackGroud_jpg_Uri)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    this.wpLogo.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.Bath_logo_png)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    this.lbTitle.Content = ZenrarenSourceUri.VersionName.CommonVersionName.SteamBathVersionName;

                    this.borderAccount.BorderThickness = new Thickness(2);
                    this.borderPwd.BorderThickness = new Thickness(2);

                    // BeginInit and EndInit let UriSource be set before the image loads. The icon
                    // is set only in this branch, so the other versions keep the icon from the
                    // markup.
                    BitmapImage iconImage = new BitmapImage();
                    iconImage.BeginInit();
                    iconImage.UriSource = new Uri(ZenrarenSourceUri.Icon.CommonIconUri.SteamBathLogin);
                    iconImage.EndInit();
                    this.Icon = iconImage;

                    break;
                case GarviTro.VersionManager.SoftVersionType.SwimmingPool:
                    this.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.SwimingPoolLoginImageBg_jpg_Uri)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    // SwimmingPool sets the title and also the inner dialog background, which
                    // SteamBath leaves alone.
                    lbTitle.Content = ZenrarenSourceUri.VersionName.CommonVersionName.SwimmingPoolVersionName;

                    this.gridFootTechInner.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.Swimming_dialog)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    this.wpLogo.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.Swimming_logo_png)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    break;
                // FootTech and any version not listed share this branch. It uses the same logo
                // image as SwimmingPool and leaves lbTitle as the markup sets it.
                case GarviTro.VersionManager.SoftVersionType.FootTech:
                default:
                    this.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.FootTechLoginImageBg_jpg_Uri)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    this.gridFootTechInner.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.FootTech_dialog)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    this.wpLogo.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(ZenrarenSourceUri.Login.CommonLoginImage.Swimming_logo_png)),
                        Stretch = System.Windows.Media.Stretch.Fill
                    };

                    break;
            }

            // Focusing the account box also runs textBoxAccount_GotFocus, which sets inputStatus
            // to 2, so keypad input goes to the account first.
            this.textBoxAccount.Focus();
        }

        /// <summary>
        /// 授权许可
        /// </summary>
        void SetLincense(bool IsReautoConnection = false)
        {
            // loadingWindowTask keeps the loading panel up and the login panels hidden while this
            // shared flag stays true. The license callback, the login steps and the panel switches
            // in buttonLogin_Click set it back to false.
            PublicVariables.IsLoading = true;

            loginPanel.Visibility = System.Windows.Visibility.Collapsed;
            loginPanelKey.Visibility = System.Windows.Visibility.Collapsed;
            loadingPanel.Visibility = System.Windows.Visibility.Visible;

            // Reconnect path, used by LoginSystem after the credentials are accepted. The server
            // login is started from a pool task, and its completion goes to LoginResult, which
            // moves back to the dispatcher.
            if (IsReautoConnection)
            {
                txbLoadingInfo.Text = "连接数据库失败，重新连接总控...";

                Task.Factory.StartNew(new Action(delegate
                {
                    AsyncCallback reCallback = new AsyncCallback(LoginResult);
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, reCallback, null);
                }));
            }
            else
            {
                txbLoadingInfo.Text = "正在初始化数据...";
                // Initial path: spins without pausing until the shared client station exists and
                // has a non-empty ClientGUID. This runs on the dispatcher thread, so the window
                // handles no other messages until another thread fills in the station.
                while (true)
                {
                    // 身份不为空
                    if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation != null &&
                        !string.IsNullOrEmpty(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation.ClientGUID)
                        )
                    {
                        break;
                    }
                }

                // 启动连接服务器提示条
                this.Dispatcher.BeginInvoke(new System.Action(loadingWindow), null);

                // The local proxy configuration is prepared before the first license request.
                // LoginResult calls the same method again when the local server executable is
                // missing.
                LicenseHelper.Instance.SetLocalProxyConfigFile();

                // 获取授权资料
                AsyncCallback callback = new AsyncCallback(GetLicenseStateCallback);
                LogHelper.WriteErrorLog(typeof(LoginBathLobbyAlone), "开始授权许可证。", null);
                // The result goes to GetLicenseStateCallback. loadingWindowTask, queued just
                // above, repeats this same request every other pass until loading ends.
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, callback, null);
            }
        }

        /// <summary>
        /// 总控验证授权返回函数
        /// </summary>
        /// <param name="result">异步委托</param>
        private void LoginResult(IAsyncResult result)
        {
            // EndLoginServer and all later UI work run in a Background-priority dispatcher
            // callback, because the async completion arrives on a pool thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                bool alertFlag = false;
                bool hasError = false;

                try
                {
                    LicenseData licenseData = (LicenseData)DataServerHelper.IServer.EndLoginServer(result);
                    VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData = licenseData;

                    PublicVariables.CurrentAgentInfo = QuaviNex.Core.DataServerHelper.IServer.GetShopAgentInfo();

                    // Here hasError set to true means the status is Normal, and finally uses it to
                    // start the keep-alive thread. Any other status shows MessageTipView modally
                    // over this window and fetches the license again synchronously, and alertFlag
                    // stops finally from showing a second message.
                    if (licenseData != null && licenseData.LicenseStatus == ELicenseStatus.Normal)
                    {
                        // 验证通过
                        hasError = true;
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(typeof(LoginBathLobbyAlone), "授权出错：error:" + VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus.ToString());
                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.Owner = this;
                        messageTipView.ShowDialog();
                        this.Activate();
                        alertFlag = true;
                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string currentHost = GarviTro.Common.EfConstantHelper.GetServerHost();
                        // The configured server host counts as local when it is the word for this
                        // machine or this computer's IP address. In that case the server
                        // executable is looked for in the application folder; a remote host gets a
                        // database message instead.
                        if (currentHost == "本机" || currentHost == QuaviNex.Common.Computer.IpAddress) // 本机 
                        {
                            var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENRARENServer.exe");
                            // A message appears here only when the executable is missing. If the
                            // file exists, alertFlag stays false and finally shows the generic
                            // database message.
                            if (!File.Exists(path))
                            {
                                LicenseHelper.Instance.SetLocalProxyConfigFile();
                                MessageBoxHelper.MessageBoxShowError("软件运行异常！报告管理员[1101], 网站下载管理! ");
                                alertFlag = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.MessageBoxShowError("无法连接数据库");
                            alertFlag = true;
                        }
                        // The inner catch swallows errors from this check, so the failure path in
                        // finally always runs.
                        LogHelper.WriteErrorLog(typeof(LoginBathLobbyAlone), "出现获取授权失败异常：" + ex.Message, ex);
                    }
                    catch
                    {
                    }

                    hasError = false;
                }
                finally
                {
                    // Failure path: one generic message is shown unless an earlier branch already
                    // showed one. The main window is then hidden and this login view shown again
                    // with its login panels, so the user can retry.
                    if (!hasError)
                    {
                        if (!alertFlag)
                        {
                            MessageBoxHelper.MessageBoxShowError("无法连接数据库");
                        }

                        // LoginSystem runs to completion on the dispatcher before this queued
                        // delegate can run, so CurrentWindow already refers to the main window
                        // that LoginSystem created or showed.
                        PublicVariables.CurrentWindow.Visibility = System.Windows.Visibility.Collapsed;
                        PublicVariables.CurrentBathLobbyAloneLoginView.Visibility = System.Windows.Visibility.Visible;

                        this.loginPanel.Visibility = System.Windows.Visibility.Visible;
                        this.loginPanelKey.Visibility = System.Windows.Visibility.Visible;
                        this.loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                        PublicVariables.CurrentBathLobbyAloneLoginView.Activate();
                        this.textBoxAccount.Focus();
                    }
                    else
                    {
                        // Success path: the station keep-alive thread is started through another
                        // dispatcher post.
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread), null);
                    }
                }
            }));
        }

        /// <summary>
        /// 等待总控许可验证
        /// </summary>
        public async void loadingWindow()
        {
            // 等待登陆结果

            await loadingWindowTask();
        }

        /// <summary>
        /// 等待总控许可验证
        /// </summary>
        public async Task loadingWindowTask()
        {
            // 等待登陆结果

            string str = "";

            // reloadConnectionCount spaces out repeated license requests. Trace: passes one and
            // two raise it to 1 and then 2; pass three sees 2, resets it, sends a request and ends
            // at 1. After that a request goes out every second pass, about every four seconds.
            int reloadConnectionCount = 0;

            // Each pass waits about two seconds, one delay before the checks and one after. The
            // loop ends only when IsLoading is false, or when hasAlert is set while
            // AutoConnectionServer is on.
            while (true)
            {
                try
                {
                    await Task.Delay(1000);

                    if (PublicVariables.IsLoading == false)
                    {
                        loadingPanel.Visibility = Visibility.Collapsed;
                        loginPanel.Visibility = System.Windows.Visibility.Visible;
                        this.loginPanelKey.Visibility = System.Windows.Visibility.Visible;
                        this.txbLoadingInfo.Text = "正在验证授权码...";
                        // Both callback counters go back to zero and the loading text is reset, so
                        // a later loading phase starts counting fresh.
                        this.autoConnectionDataServerCount = 0;
                        this.autoConnectionDataServerCountKeep = 0;
                        textBoxAccount.Focus();
                        this.textBoxAccount.SelectAll();
                        break;
                    }

                    // Loading animation. The first tick finds the periods in the starting text and
                    // strips them. Later ticks each add one middle dot; a middle dot is not a
                    // period, so the strip branch does not match it and the trailing dots keep
                    // growing, one per second.
                    str = this.txbLoadingInfo.Text;
                    if (str.Contains("."))
                    {
                        str = str.Replace(".", "");
                    }
                    else
                    {
                        str += "·";
                    }

                    txbLoadingInfo.Text = str;
                }
                catch { }

                // With AutoConnectionServer off, the loop only animates and waits for IsLoading.
                // It sends no repeat request, never leaves on hasAlert, and never asks whether to
                // give up.
                if (!this.AutoConnectionServer)
                    continue;

                // GetLicenseStateCallback sets hasAlert after more than five failed callbacks.
                // Loading then ends with the login panel shown, even though no license may have
                // arrived.
                if (hasAlert)
                {
                    loadingPanel.Visibility = Visibility.Collapsed;
                    loginPanel.Visibility = System.Windows.Visibility.Visible;
                    this.loginPanelKey.Visibility = System.Windows.Visibility.Visible;
                    this.txbLoadingInfo.Text = "正在验证授权码...";
                    this.autoConnectionDataServerCount = 0;
                    this.autoConnectionDataServerCountKeep = 0;
                    textBoxAccount.Focus();
                    this.textBoxAccount.SelectAll();
                    break;
                }

                if (reloadConnectionCount == 2)
                {
                    reloadConnectionCount = 0;

                    AsyncCallback callback = new AsyncCallback(GetLicenseStateCallback);
                    QuaviNex.Core.DataServerHelper.IServer.BeginGetLicense(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation, callback, null);
                }

                // autoConnectionDataServerCountKeep counts completed license callbacks. Once it
                // passes 20, that is on the 21st callback, the user either ends the process or
                // keeps waiting, and waiting resets the counter to zero.
                if (this.autoConnectionDataServerCountKeep > 20)
                {
                    bool flag = false;
                    flag = MessageBoxHelper.ConfirmBoxQuestion("服务器无法连接, 确认是否继续？");

                    if (!flag)
                    {
                        System.Environment.Exit(0);
                    }
                    this.autoConnectionDataServerCountKeep = 0;
                }

                await Task.Delay(1000);

                reloadConnectionCount++;
            }

            // Both checkboxes are cleared first, so only the saved flags read below can check them
            // again.
            zenrarenCheckRemberPwd.IsChecked = false;
            zenrarenCheckAutomaticLoead.IsChecked = false;

            // 获取记住密码值
            string remberPwd = GarviTro.Common.EfConstantHelper.GetDtldLoginInfoRemberPwd();
            // 获取自动登陆标志
            string automaticPwd = GarviTro.Common.EfConstantHelper.GetDtldLoginInfoAutomaticLoead();

            // With remember-password saved as the true value, the stored account and stored
            // password value are filled in. isSavedPwdFilled is set after the Text assignment, so
            // the constructor's TextChanged handler cannot clear it if that assignment raises the
            // event.
            if (remberPwd == ZenrarenSourceUri.Status.CommonValue.TrueValueStr)
            {
                this.zenrarenCheckRemberPwd.IsChecked = true;
                string account = GarviTro.Common.EfConstantHelper.GetDtldLoginInfoAccount();
                string pwd = GarviTro.Common.EfConstantHelper.GetDtldLoginInfoPwd();

                this.textBoxAccount.Text = account;
                this.textBoxPwd.Text = pwd;
                this.isSavedPwdFilled = true;
            }

            // Automatic login calls the click handler directly with null arguments; that handler
            // reads neither of them. It logs in with whatever account and password were restored
            // above.
            if (automaticPwd == ZenrarenSourceUri.Status.CommonValue.TrueValueStr)
            {
                this.zenrarenCheckAutomaticLoead.IsChecked = true;
                this.buttonLogin_Click(null, null);
            }
        }

        #region 初始化

        /// <summary>
        /// 请求总控控授权回调函数
        /// </summary>
        /// <param name="e">异步委托</param>
        private void GetLicenseStateCallback(IAsyncResult e)
        {
            // The completion arrives on a pool thread, so EndGetLicense and every UI change run in
            // a Background-priority dispatcher callback.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                LicenseData license = null;
                try
                {
                    license = (LicenseData)DataServerHelper.IServer.EndGetLicense(e);
                    // The license and the agent info are stored in shared state that
                    // buttonLogin_Click and LoginSystem read later. The agent info is fetched
                    // synchronously on the UI thread.
                    PublicVariables.CurrentLicenseData = license;

                    PublicVariables.CurrentAgentInfo = QuaviNex.Core.DataServerHelper.IServer.GetShopAgentInfo();

                    // On None, the server's license info, with the initialization phrase removed,
                    // goes into both the loading text and ToolTipStr on
                    // PublicVariables.LoadingWindow. IsLoading stays set, so the loop keeps
                    // waiting. Example: info ending in the phrase followed by " ..." shows only
                    // the part before it.
                    if (license.LicenseStatus == ELicenseStatus.None)
                    {
                        this.txbLoadingInfo.Text = license.LicenseInfo.Replace("数据初始化 ...", "");
                        PublicVariables.LoadingWindow.ToolTipStr = license.LicenseInfo.Replace("数据初始化 ...", "");
                    }
                    else
                    {
                        // A definite status clears IsLoading, so loadingWindowTask ends on its
                        // next tick. What each status means for the user is decided later, in
                        // LoginSystem.
                        switch (license.LicenseStatus)
                        {
                            case ELicenseStatus.None:
                            case ELicenseStatus.Invalid:
                            case ELicenseStatus.SiteOver:
                            case ELicenseStatus.Expired:
                            case ELicenseStatus.Normal:
                            case ELicenseStatus.HardwareInvalid:
                            case ELicenseStatus.WaitForActive:
                            case ELicenseStatus.Deactivated:
                                PublicVariables.IsLoading = false;
                                break;
                            case ELicenseStatus.Exceptioned:
                            case ELicenseStatus.TrialOut:
                                // Exceptioned and TrialOut keep loading at first. The counter is
                                // raised only after this switch, so the first callback sees 0 and
                                // the eleventh sees 10; from then on the status is changed to None
                                // and loading ends.
                                if (this.autoConnectionDataServerCountKeep >= 10)
                                {
                                    license.LicenseStatus = ELicenseStatus.None;
                                    PublicVariables.IsLoading = false;
                                }
                                break;
                        }

                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(LoginBathLobbyAlone), "接到数据初始化。");
                    }
                    // 获取授权资料
                    this.autoConnectionDataServerCountKeep = this.autoConnectionDataServerCountKeep + 1;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Counts failed callbacks. The sixth failure raises the count to 6, above
                        // 5, and brings the one-time alert; hasAlert keeps it to one time and lets
                        // loadingWindowTask end.
                        this.autoConnectionDataServerCount++;

                        if (this.autoConnectionDataServerCount > 5 && !hasAlert)
                        {
                            PublicVariables.IsLoading = false;
                            hasAlert = true;
                            string currentHost = GarviTro.Common.EfConstantHelper.GetServerHost();

                            // If the last owned window is named MessageTipWindow, the delegate
                            // returns with no message and no log. The finally block below still
                            // runs.
                            var oWindows = this.OwnedWindows;
                            if (oWindows != null && oWindows.Count > 0)
                            {
                                int index = oWindows.Count;
                                System.Windows.Window alertWindow = oWindows[index - 1];
                                if (!string.IsNullOrEmpty(alertWindow.Name) && alertWindow.Name == "MessageTipWindow")
                                {
                                    return;
                                }
                            }

                            // Local means the word for this machine, this station's IP, localhost
                            // or 127.0.0.1. A local host gets the message that the service has not
                            // started; any other host gets the remote-database message.
                            if (currentHost == "本机" || currentHost == PublicVariables.CurrentClientStation.IpAddress || currentHost == "localhost" || currentHost == "127.0.0.1") // 本机 
                            {
                                MessageBoxHelper.MessageBoxShowInfo("服务未启动，请启动服务文件IxdeViaServer.exe，或个人日用品设置的授权码为当前机器名称！");
                            }
                            else
                            {
                                MessageBoxHelper.MessageBoxShowInfo("远程数据库不可访问！请联系服务器管理员确认授权码是否修改！");
                            }

                            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LoginBathLobbyAlone), "出现异常警报：" + ex.Message, ex);
                        }
                    }
                    catch (Exception exp)
                    {
                        throw exp;
                    }
                }
                finally
                {
                    // Database initialization starts after each callback that produced a license
                    // object, including the repeated ones, and also when a later step in the try
                    // block threw. No license object means no initialization.
                    if (license != null)
                        StartInitializeMySql();
                }
            }));
        }

        /// <summary>
        /// 后台初始化数据库
        /// </summary>
        private void StartInitializeMySql()
        {
            // InitializeMySql runs on a pool task so the dispatcher is not blocked. Nothing waits
            // for it, so any exception it throws stays inside the task.
            Task.Factory.StartNew(new Action(delegate ()
            {
                StartupMangerment.InitializeMySql();
            }));
        }

        #endregion

        /// <summary>
        /// 窗体初始化方法
        /// </summary>
        public void initialize()
        {
            // 获取加载事件标识
            string random = VeltaVia.Modules.Common.ConfigManager.Instance.GetSettingValueByKey("StartWindowLoad");
            // isKey is true only when the StartWindowLoad setting equals the shared true-value
            // string; any other value leaves it false and the account box gets focus with its text
            // selected.
            this.isKey = random == ZenrarenSourceUri.Status.CommonValue.TrueValueStr ? true : false;

            if (!this.isKey)
            {
                // 账号框获取焦点
                this.textBoxAccount.Focus();
                // 账号全选
                this.textBoxAccount.SelectAll();
            }
        }

        /// <summary>
        /// 返回上一个窗体
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void ReutrnLoginForm(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
		private void ShowSettingForm(object sender, RoutedEventArgs e)
        {
            // The settings dialog is modal. initialize runs after it closes, so a changed
            // StartWindowLoad value takes effect at once.
            LoginSettings loginSettings = new LoginSettings();
            loginSettings.Owner = this;
            loginSettings.ShowDialog();
            this.initialize();
        }

        /// <summary>
        /// 小键盘事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void numberButton_Click(object sender, RoutedEventArgs e)
        {
            // Focus goes back to the box last recorded by the GotFocus handlers, so the key posted
            // below reaches that box. Status 1 leaves focus where it is.
            switch (this.inputStatus)
            {
                case 1:
                    break;
                case 2:
                    this.textBoxAccount.Focus();
                    break;
                case 3:
                    this.textBoxPwd.Focus();
                    break;
            }

            // The cast needs the sender to be a Button; the button's Content text decides which
            // key is sent.
            Button button = (Button)sender;

            // 按钮内容标记
            switch (button.Content.ToString())
            {
                // The values 96 to 105 are the Win32 numeric-keypad virtual-key codes for 0 to 9,
                // so the button for one sends 97 and the button for zero sends 96.
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumOneValue:
                    SendKeys(97);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumTwoValue:
                    SendKeys(98);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumThreeValue:
                    SendKeys(99);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumFourValue:
                    SendKeys(100);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumFiveValue:
                    SendKeys(101);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumSixValue:
                    SendKeys(102);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumSevenValue:
                    SendKeys(103);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumeightValue:
                    SendKeys(104);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumNineValue:
                    SendKeys(105);
                    break;
                case ZenrarenSourceUri.Common.CommonText.NormalBtnNumZeroValue:
                    SendKeys(96);
                    break;
            }
        }

        /// <summary>
        /// 退格键事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void backSpaceButton_Click(object sender, RoutedEventArgs e)
        {
            // Virtual-key code 8 is Backspace. It goes through the same posting path as the
            // digits, so it edits whichever box has focus.
            SendKeys(8);
        }

        /// <summary>
        /// 清空键事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void clearButton_Click(object sender, RoutedEventArgs e)
        {
            // The account box is cleared by setting its Text and the password box by its Clear
            // method; status 1 clears nothing.
            switch (this.inputStatus)
            {
                case 1:
                    break;
                case 2:
                    this.textBoxAccount.Text = "";
                    break;
                case 3:
                    this.textBoxPwd.Clear();
                    break;
            }
        }

        /// <summary>
        /// 向当前焦点控件发送按键消息
        /// </summary>
        /// <param name="nChar">虚拟键码</param>
        private void SendKeys(byte nChar)
        {
            // 附加输入线程
            AttachInput(true);
            // 获取当前句柄
            int hWndCurrnetFocus = Win32API.GetFocus();

            // 发送文本消息
            Win32API.PostMessage(hWndCurrnetFocus, WmKeyDown, nChar, 0);

            // SendKeys attaches to the foreground window's input thread so that GetFocus, which
            // reports focus for the calling thread's input queue, returns the focused handle. It
            // posts WM_KEYDOWN with an lParam of 0, then detaches. PostMessage only queues the
            // message, so detaching can happen before the key is handled.
            AttachInput(false);
        }

        /// <summary>
        /// 附加或分离前台窗口的输入线程
        /// </summary>
        /// <param name="attach">是否附加</param>
        private void AttachInput(bool attach)
        {
            // The foreground window's thread id is attached to or detached from this thread;
            // Convert.ToInt32 turns true into 1 for attach and false into 0 for detach.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        /// <summary>
        /// 密码框选中事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            // Recording 3 makes the keypad and the clear button work on the password box.
            this.inputStatus = 3;
        }

        /// <summary>
        /// 账号框选中时间
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void textBoxAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            // Recording 2 makes the keypad and the clear button work on the account box.
            this.inputStatus = 2;
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The logout is only started and is not waited for; any error is ignored, and the
                // process ends right after.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }

            System.Environment.Exit(0);
        }

        /// <summary>
        /// 登陆按钮
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Shows the same loading state as SetLincense while the login is checked.
            PublicVariables.IsLoading = true;

            loginPanel.Visibility = System.Windows.Visibility.Collapsed;
            loginPanelKey.Visibility = System.Windows.Visibility.Collapsed;
            loadingPanel.Visibility = System.Windows.Visibility.Visible;

            // 未获取授权
            if (PublicVariables.CurrentLicenseData == null)
            {
                // Without license data the login stops here: an error message is shown and then
                // the process ends. The SelectAll and Focus calls run before Exit.
                MessageBoxHelper.MessageBoxShowError("没有连接上总控, 不可用！请联系管理员！");
                this.textBoxPwd.SelectAll();
                this.textBoxPwd.Focus();

                System.Environment.Exit(0);
            }
            // 验证连接数
            else if (!LicenseHelper.Instance.CheckDiskLicense(this, true))
            {
                // If the connection count check fails, IsLoading is cleared and the login panels
                // come back, so the user can try again.
                PublicVariables.IsLoading = false;
                loginPanel.Visibility = System.Windows.Visibility.Visible;
                this.loginPanelKey.Visibility = System.Windows.Visibility.Visible;
                this.loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // 初始化磁盘提示信息
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                // A new disk-tip check is built on every login attempt; the disk-tip dialog opens
                // modally only when the check returns at least one entry.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck.DiskTipModels != null && VeltaVia.Modules.StaticVariables.PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                {
                    VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView view = new VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement.SystemDiskTipView();
                    view.Owner = this;
                    view.ShowDialog();
                }

                // The pool task only posts LoginSystem back to the dispatcher at Background
                // priority, which is below rendering. The loading panel can therefore draw before
                // the login work blocks the UI thread.
                Task.Factory.StartNew(new Action(delegate
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        this.LoginSystem();

                        // These lines run after LoginSystem on every outcome, early returns
                        // included. They also undo the loading panel that SetLincense(true)
                        // showed; the reconnect result arrives later in LoginResult.
                        PublicVariables.IsLoading = false;
                        loginPanel.Visibility = System.Windows.Visibility.Visible;
                        this.loginPanelKey.Visibility = System.Windows.Visibility.Visible;
                        this.loadingPanel.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }));
            }
        }

        /// <summary>
        /// 登陆系统
        /// </summary>
		private void LoginSystem()
        {
            try
            {
                string account = "";

                account = this.textBoxAccount.Text;

                // 账号验证
                string pwd = "";
                // dtldPwd is the password value saved by an earlier successful login, which is the
                // same value that was sent to GetLoginModel then.
                string dtldPwd = GarviTro.Common.EfConstantHelper.GetDtldLoginInfoPwd();

                // A typed password is hashed with MD5. A password restored from saved login info
                // is already the stored value, so it is used as is. Example: a user first types
                // 1234 and its hash is saved; next start the box holds that hash, isSavedPwdFilled
                // is true, the two match, and the hash is sent instead of a hash of the hash.
                pwd = MD5Helper.MD5ToString(this.textBoxPwd.Password);
                if (this.isSavedPwdFilled && dtldPwd.Equals(this.textBoxPwd.Password.Trim()))
                {
                    pwd = dtldPwd;
                }

                var userModels = GarviTro.BLL.Login.LoginManager.Instance.GetLoginModel(account, pwd);

                // A null result means the account and password did not match; the password is
                // selected so it can be typed again, and the finally block still runs.
                if (userModels == null)
                {
                    MessageBoxHelper.MessageBoxShowError("账号或者密码不正确！");
                    this.textBoxPwd.SelectAll();
                    this.textBoxPwd.Focus();
                    return;
                }

                // A license that is not Normal blocks the login. The one exception is Expired,
                // where a registration that leaves the register window with a normal license lets
                // the login go on.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                {
                    // 授权到期警报
                    if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                    {
                        MessageBoxHelper.MessageBoxShowError("授权已到期， 软件使用已到期时间！");

                        // The register window has no owner. After it closes, HasNormalLicense
                        // decides whether the login goes on; if it does not, the license is
                        // fetched again so the next attempt sees the current status.
                        SoftRegisterWindow _win = new SoftRegisterWindow();
                        _win.ShowDialog();
                        this.Activate();
                        if (!_win.HasNormalLicense)
                        {
                            MessageBoxHelper.MessageBoxShowError("未授权！请注册！");
                            VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation);
                            return;
                        }
                    }
                    else
                    {
                        // Any other non-Normal status logs the status, shows MessageTipView,
                        // fetches the license again and stops this login attempt.
                        QuaviNex.Log.LogHelper.WriteErrorLog(typeof(LoginBathLobbyAlone), "授权异常信息：" + VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData.LicenseStatus.ToString());
                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.ShowDialog();
                        this.Activate();

                        VeltaVia.Modules.StaticVariables.PublicVariables.CurrentLicenseData = QuaviNex.Core.DataServerHelper.IServer.GetLicense(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation);
                        return;
                    }
                }

                // ClientType is set before SetLincense(true), so the server re-login started there
                // sends this station with the new type.
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation.ClientType = 2;

                // Returns at once; the reconnect result arrives later in LoginResult, which may
                // hide the main window again and show this login view.
                SetLincense(true);

                // The parameter settings are initialized only until one run succeeds. A failed run
                // leaves isLoginResult false, so the next login tries again.
                if (!isLoginResult)
                {
                    System.Windows.Forms.MethodInvoker mi = new System.Windows.Forms.MethodInvoker(delegate ()
                    {
                        try
                        {
                            VeltaVia.Bootstrap.StartupHelper.InitParameterSettings();
                            this.isLoginResult = true;
                        }
                        catch
                        {
                            this.isLoginResult = false;
                        }
                    });
                    // Calling BeginInvoke on the delegate runs it on a pool thread; nothing calls
                    // EndInvoke or waits for the result.
                    System.IAsyncResult ii = mi.BeginInvoke(null, null);
                }

                // Must run before _wState is worked out below, because it sets ShowMaxMainWindow.
                this.InitShopParameter();

                // 设置当前登陆用户及操作员
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser = userModels;
                // Needs the user model to have an operator key; a null i_operator_pk makes Value
                // throw InvalidOperationException, which the outer catch throws again.
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentOperator = GarviTro.BLL.SystemManagement.OperatorManager.Instance.GetUserZKByUserPK(userModels.i_operator_pk.Value);
                // The same user and operator are copied into the second module's PublicVariables,
                // which keeps its own current user and operator.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = userModels;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentOperator;

                // isLogIn makes textBoxAccount_KeyDown ignore Enter until ReloadView clears it.
                isLogIn = true;

                // 主窗体已存在时直接返回主窗体
                if (PublicVariables.CurrentBathLobbyAloneLoginView != null && PublicVariables.CurrentWindow != null)
                {
                    // Return path, taken when a main window already exists: the checkbox states,
                    // the account and the password value are saved, then the login view is hidden
                    // and the existing main window shown and activated. The finally block still
                    // runs.
                    GarviTro.Common.EfConstantHelper.SetDtldLoginInfoRemberPwd(this.zenrarenCheckRemberPwd.IsChecked == true ? ZenrarenSourceUri.Status.CommonValue.TrueValueStr : ZenrarenSourceUri.Status.CommonValue.FalseValueStr);
                    GarviTro.Common.EfConstantHelper.SetDtldLoginInfoAutomaticLoead(this.zenrarenCheckAutomaticLoead.IsChecked == true ? ZenrarenSourceUri.Status.CommonValue.TrueValueStr : ZenrarenSourceUri.Status.CommonValue.FalseValueStr);

                    GarviTro.Common.EfConstantHelper.SetDtldLoginInfoAccount(account);
                    // The password value saved is the same one sent to GetLoginModel, so
                    // remember-password can reuse it on the next start.
                    GarviTro.Common.EfConstantHelper.SetDtldLoginInfoPwd(pwd);

                    PublicVariables.CurrentBathLobbyAloneLoginView.Visibility = Visibility.Collapsed;
                    loginPanel.Visibility = System.Windows.Visibility.Visible;
                    loadingPanel.Visibility = Visibility.Collapsed;
                    this.buttonLogin.Visibility = System.Windows.Visibility.Visible;
                    PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                    PublicVariables.CurrentWindow.Activate();
                    // The fields are cleared after the login info is saved, so the next operator
                    // starts with empty boxes.
                    this.textBoxAccount.Text = "";
                    this.textBoxPwd.Text = "";
                    this.textBoxAccount.Focus();
                    return;
                }

                GarviTro.Common.EfConstantHelper.SetDtldLoginInfoRemberPwd(this.zenrarenCheckRemberPwd.IsChecked == true ? ZenrarenSourceUri.Status.CommonValue.TrueValueStr : ZenrarenSourceUri.Status.CommonValue.FalseValueStr);
                GarviTro.Common.EfConstantHelper.SetDtldLoginInfoAutomaticLoead(this.zenrarenCheckAutomaticLoead.IsChecked == true ? ZenrarenSourceUri.Status.CommonValue.TrueValueStr : ZenrarenSourceUri.Status.CommonValue.FalseValueStr);

                GarviTro.Common.EfConstantHelper.SetDtldLoginInfoAccount(account);
                GarviTro.Common.EfConstantHelper.SetDtldLoginInfoPwd(pwd);

                // The version string is read now so the cloud connection task below can use it.
                var _vpVersion = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersionNumberStr;

                // 登陆验证通过 保存设置
                VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue(ZenrarenSourceUri.Sql.SoftModuleDicEntity.KeyDicName, ZenrarenSourceUri.Status.CommonValue.FalseValueStr);

                // connectionType is changed to 7 before the cloud task starts, so the value set
                // here never reaches that call.
                int connectionType = 1;

                var _wState = WindowState.Normal;
                // ShowMaxMainWindow was set by InitShopParameter above; the new main window opens
                // maximized only when that setting is on.
                if (PublicVariables.ShowMaxMainWindow)
                {
                    _wState = WindowState.Maximized;
                }

                bool isRoomPattern = true;
                // SteamBath and SwimmingPool set up the client station type first. If the
                // reception pattern was RooomPattern at that point, the room-table window is used.
                // The pattern is read before it is overwritten with FootTechHelpPattern.
                if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.SteamBath)
                {
                    VeltaVia.Bootstrap.StartupHelper.InitClientStationType(true);

                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomPattern)
                    {
                        isRoomPattern = false;
                    }

                    PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.FootTechHelpPattern;
                }
                else if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.SwimmingPool)
                {
                    VeltaVia.Bootstrap.StartupHelper.InitClientStationType(true);

                    if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomPattern)
                    {
                        isRoomPattern = false;
                    }

                    PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.FootTechHelpPattern;
                }
                else
                {
                    // Every other version uses the hand-lobby pattern and keeps isRoomPattern
                    // true, which means the hand management window.
                    PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.HandLobbyPattern;
                }

                // If the single-instance check says the login must not continue, the process ends
                // before any main window is created.
                if (!VeltaVia.Modules.Common.SingleInstance.IsLoginContinue())
                {
                    System.Environment.Exit(0);
                    return;
                }

                if (isRoomPattern)
                {
                    // The new main window is stored both in the shared CurrentWindow and in the
                    // App field, so other code and the return path above can find it.
                    var window = new HandManagementFrontMainWindow();
                    PublicVariables.CurrentWindow = window;
                    App.m_HandManagementFrontMainWindow = window;
                    window.WindowState = _wState;
                    window.Show();
                }
                else
                {
                    var windows = new RoomTableModelFrontMainWindow();
                    PublicVariables.CurrentWindow = windows;
                    App.m_RoomTableModelFrontMainWindow = windows;
                    windows.WindowState = _wState;
                    windows.Show();
                }

                connectionType = 7;
                Task.Factory.StartNew(new Action(delegate ()
                {
                    var model = GarviTro.BLL.SystemManagement.SoftShopManagement.Instance.GetShopInfoModel();
                    // The task captures the connectionType variable itself, not a copy, and it is
                    // already 7 when the task starts. An empty shop number is sent when no shop
                    // model exists.
                    QuaviNex.Core.ZenrarenCloudConnectionManager.ConnctionToZenrarenCloud(true, (model != null ? model.v_shop_no : ""), (int)PublicVariables.CurrentVersion.CurrentSoftVersion, connectionType, _vpVersion);
                }));

                // Only the login window is hidden; its panels are put back to the login state, so
                // showing it again through ReloadView needs no further setup.
                this.Visibility = Visibility.Collapsed;
                loginPanel.Visibility = System.Windows.Visibility.Visible;
                loadingPanel.Visibility = Visibility.Collapsed;
                this.buttonLogin.Visibility = System.Windows.Visibility.Visible;

                this.textBoxAccount.Focus();
                this.textBoxPwd.Text = "";
                this.textBoxAccount.Text = "";
                // Stores the instance again so the main window can return to this login view
                // later.
                PublicVariables.CurrentBathLobbyAloneLoginView = this;

                VeltaVia.Bootstrap.StartupHelper.BeginUpdateMemberOverdueType();

                // A full garbage collection is forced after the main window is created.
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // finally runs on every exit from the try block, including a wrong password and
                // the license returns, so the member overdue update starts on a pool thread after
                // each login attempt.
                System.Windows.Forms.MethodInvoker overdueInvoker = new System.Windows.Forms.MethodInvoker(delegate ()
                {
                    GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.updataMemberOverdueType();
                });
                System.IAsyncResult overdueResult = overdueInvoker.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// 初始化前台窗口最大化参数
        /// </summary>
        private void InitShopParameter()
        {
            // The front-window maximize parameter is read with an empty string as its second
            // argument; the result decides whether the main window opens maximized.
            bool isMax = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetBaseParamSetting(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_front_window_max, "");
            PublicVariables.ShowMaxMainWindow = isMax;
        }

        /// <summary>
        /// 如果登陆界面的按键是回车键，那么判断输入的账号和密码是否为空
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">按键</param>
		private void textBoxAccount_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // After a successful login Enter does nothing here until ReloadView sets isLogIn back
            // to false.
            if (isLogIn)
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                var _textbox = this.textBoxAccount.Text.Trim();
                // Enter submits only when the trimmed account is not empty and the password has at
                // least one character; an account of only spaces does nothing.
                if (!string.IsNullOrEmpty(_textbox) && this.textBoxPwd.Password.Length > 0)
                {
                    // Raising Click runs buttonLogin's own click handler, just as a mouse click
                    // would.
                    this.buttonLogin.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                }
            }
        }

        /// <summary>
        /// 定位鼠标到下一个输入框
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void textBoxAccount_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // 先进行验证
                var _textbox = this.textBoxAccount.Text.Trim();

                // 下一个元素获取焦点
                System.Windows.Input.TraversalRequest tRequest = new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next);

                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    // Focus moves to the next element in tab order. The focused element is read
                    // again after the move, and a TextBox there gets its text selected for
                    // overtyping.
                    keyboardFocus.MoveFocus(tRequest);
                    keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus is TextBox)
                    {
                        (keyboardFocus as TextBox).SelectAll();
                    }
                }
                // Marking Enter handled stops later handlers that skip handled events from acting
                // on it again.
                e.Handled = true;
            }

            // Window's own OnKeyDown is called with the same arguments on every key press, not
            // only Enter.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 窗体关闭时注销并退出程序
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Closing the window starts a logout without waiting for it, ignores any error,
                // and ends the whole process.
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch
            {
            }

            System.Environment.Exit(0);
        }

        /// <summary>
        /// 重新加载界面
        /// </summary>
        public void ReloadView()
        {
            // Prepares the window for the next operator: both boxes are cleared, Enter is enabled
            // again through isLogIn, and the shared current login employee is cleared.
            this.textBoxAccount.Text = "";
            this.textBoxPwd.Text = "";
            this.textBoxAccount.Focus();
            isLogIn = false;
            PublicVariables.CurrentLoginEmp = null;
        }

        /// <summary>
        /// 输入账号的时候只能是数字和字母
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void textBoxAccount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern has no anchors, so input passes when it contains at least one ASCII
            // letter or digit. A single typed 'a' or '7' passes; a single '-' is marked handled
            // and never reaches the box.
            Regex re = new Regex("[A-Za-z0-9]");
            e.Handled = !re.IsMatch(e.Text);
        }

        /// <summary>
        /// 取消自动登陆
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void zenrarenCheckAutomaticLoead_Unchecked(object sender, RoutedEventArgs e)
        {
            this.zenrarenCheckAutomaticLoead.IsChecked = false;
        }

        /// <summary>
        /// 记住密码选中状态
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void zenrarenCheckAutomaticLoead_Checked(object sender, RoutedEventArgs e)
        {
            // Checking automatic login also checks remember-password, because automatic login at
            // startup uses the account and password that remember-password restores. Unchecking
            // automatic login leaves remember-password as it is.
            this.zenrarenCheckRemberPwd.IsChecked = true;
        }
    }
}
