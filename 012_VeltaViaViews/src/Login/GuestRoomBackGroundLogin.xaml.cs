/*
 * Shows a loading panel at startup, waits until the client station has an identity, then asks the
 * data server for a license and polls until PublicVariables.IsLoading is cleared, at which point
 * the account and password panel appears. GetLicense starts the asynchronous request;
 * GetLicenseCallBack runs on the dispatcher, stores the shared license data and clears IsLoading
 * for a usable status, while WaitForLicense polls each second, re-requests the license every few
 * passes and switches to repair mode after repeated errors. A login (button, or Enter with both
 * fields filled) registers the station, then LoginInThread checks the credentials and the license,
 * logs into the server through GetLicense(true) whose callback is Login, stores the user, operator
 * and shift in shared static state and shows the main window. An on-screen keypad posts digit and
 * backspace key messages to the focused control, and closing or exiting sends a logout request and
 * ends the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.SystemManagement;
using OperatorManager = GarviTro.BLL.SystemManagement.OperatorManager;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using Win32API = VeltaVia.Modules.Common.Win32API;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.DBManagement;
using VeltaVia.Views.BackgroundViews.SystemManagement.SoftRegister;
using VeltaVia.Views.FunctionViews;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// GuestRoomBackGroundLogin.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomBackGroundLogin : Window
    {
        /// <summary>
        /// Tracks whether the keypad grid is currently scaled in; only ButtonKeypad_Click flips it,
        /// pairing each flip with the matching animation.
        /// </summary>
        private bool IsShowKeyBoard = false;
        /// <summary>
        /// 2 means the account box last had focus and 3 the password box, as set by the GotFocus
        /// handlers; the starting value 1 matches no case in ButtonLetters_Click or
        /// ButtonClear_Click, so until a box has been focused the keypad neither refocuses nor
        /// clears anything.
        /// </summary>
        private int SelectorText = 1; //键盘默认选中  登录名

        /// <summary>
        /// 是否登录成功
        /// </summary>
        private bool isLoginSuccess = false;

        /// <summary>
        /// 发卡引擎是否已启动
        /// </summary>
        private bool cardEngineIsShowed = false;

        /// <summary>
        /// Counts exceptions thrown while ending a license request in GetLicenseCallBack; once it
        /// passes 10 the window enters repair mode. WaitForLicense resets it to 0 when it reveals
        /// the login panel.
        /// </summary>
        private long errCount = 0L;
        //是否自动连接服务器
        public bool AutoConnectionServer = true;
        /// <summary>
        /// Set once by GetLicenseCallBack after more than 10 errors; it makes WaitForLicense reveal
        /// the login panel and stop, and keeps the repair warning from being shown again.
        /// </summary>
        private bool isTryToRepairDB = false;
        /// <summary>
        /// Counts license callbacks that completed without throwing; at 10 or more a
        /// HardwareInvalid or Exceptioned status is let through, and above 20 WaitForLicense asks
        /// whether to keep repairing.
        /// </summary>
        private long tryCount = 0L;

        public GuestRoomBackGroundLogin()
        {
            InitializeComponent();

            // Loading panel first: the login fields stay hidden until a license result clears
            // IsLoading.
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            // Uses the same arguments the keypad toggle uses for hiding, but with a duration
            // argument of 1 instead of 500, so the keypad starts collapsed, matching
            // IsShowKeyBoard being false.
            VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, new Point(0.5, 0.8), 1, 0, 1);

            // Registers this instance as the shared login view; LoginInThread checks this value to
            // decide whether to reuse an existing main window.
            PublicVariables.GuestRoomBackGroundLoginView = this;

            // Queued rather than called directly, so GetLicense runs on the dispatcher after the
            // constructor has returned and the window exists.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                GetLicense(false);
            }));
        }

        private void RegisterLoginView()
        {
            // Called after the settings dialog closes so the shared login view again points at
            // this window.
            PublicVariables.GuestRoomBackGroundLoginView = this;
        }

        /// <summary>
        /// 等待许可证获取完成
        /// </summary>
        private async void WaitForLicense()
        {
            // Holds the loading text between passes so a dot can be appended each second as a
            // progress indicator.
            string _waitInfo = "";
            // Counts polling passes between license re-requests; see the check further down for
            // the exact spacing.
            int serviceKeepAliveNum = 0;

            // Runs on the dispatcher thread, yielding at each await; the loop ends only when
            // IsLoading is cleared or repair mode is set. With AutoConnectionServer on, a full
            // pass waits about two seconds (one delay at the top, one at the bottom).
            while (true)
            {
                try
                {
                    await Task.Delay(1000);

                    // IsLoading is cleared by GetLicenseCallBack for a usable status, or by its
                    // error path when repair mode starts.
                    if (!PublicVariables.IsLoading)
                    {
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        // Resets the loading text so the next time the loading panel appears it
                        // does not carry the dots added here.
                        this.txbLoadingInfo.Text = "正在初始化数据库连接..";
                        // Both counters restart so a later loading phase gets the full allowance
                        // of errors and attempts again.
                        errCount = 0;
                        tryCount = 0;
                        textBoxAccount.Focus();
                        textBoxAccount.SelectAll();
                        break;
                    }

                    _waitInfo = txbLoadingInfo.Text;
                    // If a callback placed the zero-remaining-days marker in the text, this pass
                    // strips it instead of adding a dot; otherwise the text grows by one dot per
                    // pass, e.g. "..." becomes "....".
                    if (_waitInfo.Contains("(剩余天数:0)"))
                    {
                        _waitInfo = _waitInfo.Replace("(剩余天数:0)", "");
                    }
                    else
                    {
                        _waitInfo += ".";
                    }

                    txbLoadingInfo.Text = _waitInfo;
                }
                catch
                {

                }

                // With automatic connection off, the loop only animates and waits for IsLoading;
                // it makes no new requests, does no repair check and skips the second delay.
                if (!AutoConnectionServer)
                {
                    continue;
                }

                // In repair mode the login panel is shown even though no license arrived, and
                // polling stops.
                if (isTryToRepairDB)
                {
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.loginPanel.Visibility = Visibility.Visible;
                    this.buttonLogin.Visibility = Visibility.Visible;
                    this.txbLoadingInfo.Text = "正在初始化数据库连接..";
                    errCount = 0;
                    tryCount = 0;
                    textBoxAccount.Focus();
                    textBoxAccount.SelectAll();
                    break;
                }

                // The counter is checked before it is incremented, so it reads 0, 1, 2 on the
                // first three passes: the first re-request goes out on pass 3, then every second
                // pass (5, 7, 9 …), in addition to the request GetLicense already sent.
                if (serviceKeepAliveNum == 2)
                {
                    serviceKeepAliveNum = 0;
                    AsyncCallback getLicenseBack = new AsyncCallback(GetLicenseCallBack);
                    DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, getLicenseBack, null);
                }

                // tryCount rises only on callbacks that completed, so this fires after more than
                // 20 license answers without the window leaving the loading state; declining ends
                // the process, accepting restarts the count from 0.
                if (tryCount > 20)
                {
                    var result = MessageBoxHelper.ShowQuestion("正在尝试修复底层驱动程序，过程可能需要几分钟，是否继续修复?", Constants.SYSTEM_SERVICE_MODEL_CODE);
                    if (!result)
                    {
                        Environment.Exit(0);
                    }
                    tryCount = 0;
                }

                // Second delay of the pass; together with the one at the top it spaces out
                // requests by roughly two seconds per pass.
                await Task.Delay(1000);
                serviceKeepAliveNum++;
            }
        }

        /// <summary>
        /// isLogout true is the path used by LoginInThread after credentials are accepted: it logs
        /// this station into the server with Login as callback. false is the startup path: it waits
        /// for the station identity, starts polling and requests a license.
        /// </summary>
        private void GetLicense(bool isLogout = false)
        {
            // Set before any request so WaitForLicense keeps the loading panel until a callback
            // clears it.
            PublicVariables.IsLoading = true;
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;
            if (isLogout)
            {
                txbLoadingInfo.Text = "请求授权，如果网络通道异常，请修复网络!";
                // BeginLoginServer is started from a thread-pool thread; Login marshals its work
                // back to the dispatcher.
                Task.Factory.StartNew(() =>
                {
                    AsyncCallback loginCallBack = new AsyncCallback(Login);
                    DataServerHelper.IServer.BeginLoginServer(PublicVariables.CurrentClientStation, loginCallBack, null);
                });
            }
            else
            {
                txbLoadingInfo.Text = "获取许可证，如果网络通道异常，请修复网络!";
                // Spins until CurrentClientStation exists with a non-empty ClientGUID; there is no
                // delay or timeout, so the calling thread does nothing else until another thread
                // sets those values.
                while (true)
                {
                    if (PublicVariables.CurrentClientStation != null)
                    {
                        if (!string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                        {
                            break;
                        }
                    }
                }

                // WaitForLicense is queued, so it starts only after this method returns and the
                // first request has been sent.
                this.Dispatcher.BeginInvoke(new Action(WaitForLicense));

                // The local database service is started before the request so the server side can
                // answer.
                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();

                AsyncCallback getLicenseBack = new AsyncCallback(GetLicenseCallBack);
                LogHelper.WriteErrorLog(this.GetType(), "发起获取许可证请求.", null);
                DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, getLicenseBack, null);
            }
        }

        /// <summary>
        /// Invoked on whatever thread completes the request; all work is posted to the dispatcher
        /// at Background priority because it touches UI elements and shared state.
        /// </summary>
        private void GetLicenseCallBack(IAsyncResult ax)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                LicenseData result = null;
                try
                {
                    // EndGetLicense rethrows a failed request, which sends control to the error
                    // counting in the catch block.
                    result = DataServerHelper.IServer.EndGetLicense(ax);

                    PublicVariables.CurrentLicenseData = result;

                    // The shop agent information is refreshed together with each license answer.
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();

                    // A None status only updates the loading text and the loading window tooltip
                    // with the marker removed; IsLoading stays set, so polling continues.
                    if (result.LicenseStatus == ELicenseStatus.None)
                    {
                        this.txbLoadingInfo.Text = result.LicenseInfo.Replace("(剩余天数:0)", "");
                        PublicVariables.LoadingWindow.ToolTipStr = result.LicenseInfo.Replace("(剩余天数:0)", "");
                    }
                    else
                    {
                        switch (result.LicenseStatus)
                        {
                            // These statuses all end loading so the login panel can appear; an
                            // Expired or other non-Normal license is dealt with later in
                            // LoginInThread.
                            case ELicenseStatus.None:
                            case ELicenseStatus.TrialOut:
                            case ELicenseStatus.WaitForActive:
                            case ELicenseStatus.Expired:
                            case ELicenseStatus.Normal:
                                PublicVariables.IsLoading = false;
                                break;
                            case ELicenseStatus.HardwareInvalid:
                            // These statuses keep loading until tryCount reaches 10 before its
                            // increment: callbacks 1 to 10 see values 0 to 9 and wait, the 11th
                            // sees 10 and is let through.
                            case ELicenseStatus.Exceptioned:
                                //这里使用尝试次数进行赦免（因为发卡机上的授权报告）
                                if (tryCount >= 10)
                                {
                                    // LicenseData is a reference type here, so this also changes
                                    // PublicVariables.CurrentLicenseData; LoginInThread then sees
                                    // None, shows MessageTipView and refreshes the license instead
                                    // of logging in.
                                    result.LicenseStatus = ELicenseStatus.None;
                                    PublicVariables.IsLoading = false;
                                }
                                break;
                        }

                        LogHelper.WriteInfoLog(this.GetType(), "当前正在使用的许可证状态.");
                    }

                    // Only reached when no exception was thrown above.
                    tryCount++;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // The first ten failures are only counted; the 11th (errCount 11) starts
                        // repair mode, and isTryToRepairDB keeps it to once.
                        errCount++;

                        if (errCount > 10 && !isTryToRepairDB)
                        {
                            // Clearing IsLoading and setting the repair flag together let
                            // WaitForLicense show the login panel and exit its loop.
                            PublicVariables.IsLoading = false;
                            isTryToRepairDB = true;
                            string serverHost = EfConstantHelper.GetServerHost();
                            // If the most recently owned window is the one named DBRepairView, the
                            // method returns without a warning; the finally block still runs.
                            WindowCollection wcOpenWindows = this.OwnedWindows;
                            if (wcOpenWindows != null)
                            {
                                if (wcOpenWindows.Count > 0)
                                {
                                    int countForWindow = wcOpenWindows.Count;
                                    var wind = wcOpenWindows[countForWindow - 1];
                                    if (!string.IsNullOrEmpty(wind.Name))
                                    {
                                        if (wind.Name == "DBRepairView") //正在修复状态
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            // Loopback, "." and "localhost", or the station's own IP address,
                            // count as local mode and get the local repair message; any other host
                            // gets the remote explanation.
                            if (serverHost == "127.0.0.1" || serverHost == PublicVariables.CurrentClientStation.IpAddress || serverHost == "." || serverHost == "localhost")
                            {
                                MessageBoxHelper.ShowWarnning("本地模式下尝试修复底层驱动程序，过程可能需要几分钟，请耐心等待!", Constants.SYSTEM_SERVICE_MODEL_CODE);

                            }
                            else
                            {
                                MessageBoxHelper.ShowWarnning("数据载入异常，如下原因可能导致此问题：1-服务器IP变更，请参加客户端【修改本地模式为服务器调用模式】，2-硬件故障,3-系统处于修复模式，请耐心等待.", Constants.SYSTEM_SERVICE_MODEL_CODE);
                            }
                            LogHelper.WriteErrorLog(this.GetType(), "数据库修复，数据加载异常.ex:" + ex.Message, ex);
                        }
                    }
                    catch
                    {

                    }
                }
                finally
                {
                    // The loading window is closed only when a license result arrived; after an
                    // exception result is still null and it stays open.
                    if (result != null)
                    {
                        PublicVariables.CloseLoadingWindow();
                    }
                }
            }));
        }

        /// <summary>
        /// Callback of BeginLoginServer from GetLicense(true). Only a non-null Normal result counts
        /// as success and starts the station keep-alive; anything else shows a tip, refreshes the
        /// license and returns the user to the login panel.
        /// </summary>
        void Login(IAsyncResult loginAsyncResult)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                bool isTipShowed = false;
                bool isServerLoginSuccess = false;

                try
                {
                    LicenseData result = DataServerHelper.IServer.EndLoginServer(loginAsyncResult);

                    PublicVariables.CurrentLicenseData = result;

                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    //服务器返回成功节点信息
                    if (result != null && result.LicenseStatus == ELicenseStatus.Normal)
                    {
                        isServerLoginSuccess = true;
                    }
                    else
                    {
                        PublicVariables.CurrentLicenseData = result;

                        LogHelper.WriteErrorLog(this.GetType(), "当前状态：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);
                        // The tip is modal and owned by this window; Activate brings the window
                        // back afterwards, and the license is then fetched again synchronously.
                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.Owner = this;
                        messageTipView.ShowDialog();
                        this.Activate();

                        isTipShowed = true;

                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string serverHost = EfConstantHelper.GetServerHost();
                        // For a local server the only check is whether the service executable
                        // exists under BackServices; if it does, no tip is shown here and the
                        // generic warning in finally is used.
                        if (serverHost == "127.0.0.1" || serverHost == Computer.IpAddress)
                        {
                            //判断服务是否启动，如果未启动
                            string szServiceEX = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackServices\\TzxDataServiceForEx.exe");
                            if (!File.Exists(szServiceEX))
                            {
                                VeltaVia.Bootstrap.StartupHelper.StartLocalMySqlService();
                                MessageBoxHelper.ShowTableWarning("未安装服务，操作被终断，系统将退出!", Constants.SYSTEM_SERVICE_MODEL_CODE);
                                isTipShowed = true;
                            }
                        }
                        else
                        {
                            MessageBoxHelper.ShowTableWarning("服务器连接失败，可能的原因有：\n1.服务启动后连接配置异常\n2.本机IP信息发生变化，请进入设置修改服务器Ip.\n3.若问题持续出现，请联系技术.", Constants.SYSTEM_SERVICE_MODEL_CODE);
                            isTipShowed = true;
                        }
                        LogHelper.WriteErrorLog(this.GetType(), "发起连接时，系统发生异常，ex:" + ex.Message, ex);
                    }
                    catch
                    {

                    }
                    isServerLoginSuccess = false;
                }
                finally
                {
                    // isTipShowed keeps the user from getting two warnings for one failure; the
                    // main window is hidden and the background login window shown with its login
                    // panel.
                    if (!isServerLoginSuccess)
                    {
                        if (!isTipShowed)
                        {
                            MessageBoxHelper.ShowTableWarning("服务器连接失败，可能的原因有：\n1.服务启动后连接配置异常\n2.本机IP信息发生变化，请进入设置修改服务器Ip.\n3.若问题持续出现，请联系技术.", Constants.SYSTEM_SERVICE_MODEL_CODE);
                        }

                        PublicVariables.CurrentWindow.Visibility = Visibility.Collapsed;
                        PublicVariables.CurrentBackgroundLoginWindow.Visibility = Visibility.Visible;

                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentBackgroundLoginWindow.Activate();
                    }
                    else
                    {
                        // Keep-alive starts only after a successful server login.
                        this.Dispatcher.BeginInvoke(new Action(StationKeepAliveManager.StartKeepAliveThread));
                    }
                }
            }));

        }

        /// <summary>
        /// The logout request is fire-and-forget with no callback and its errors are ignored, so
        /// the process ends whether or not the server was reached.
        /// </summary>
        private void btn_Exit(object sender, RoutedEventArgs e)
        {
            try
            {
                DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
            }
            catch { }
            Environment.Exit(0);
        }

        /// <summary>
        /// Closing the window has the same effect as the exit button.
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

        private void btn_Setting(object sender, RoutedEventArgs e)
        {
            LoginSettings loginSettings = new LoginSettings();
            // The linkage mode option is hidden in this view; the dialog is modal, so
            // RegisterLoginView runs only after it closes.
            loginSettings.rdbLinkageMode.Visibility = Visibility.Collapsed;
            loginSettings.Owner = this;
            loginSettings.ShowDialog();

            RegisterLoginView();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (isLoginSuccess)
            {
                return;
            }
            else
            {
             
                // Enter starts a login only before a successful login and only when both fields
                // are non-empty; null sender and args are passed because Btn_Login_Click does not
                // use them.
                if (e.Key == Key.Return && (textBoxAccount.Text.Length > 0 && textBoxPwd.Password.Length > 0))
                {
                    Btn_Login_Click(null, null);
                }


            }
        }

        private void textBoxAccount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the account box moves focus to the next element and, if that is a
                // TextBox, selects its contents.
                TraversalRequest request =
                    new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                if (keyboardFocus != null)
                {
                    keyboardFocus.MoveFocus(request);
                    keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus is TextBox)
                    {
                        TextBox tb = keyboardFocus as TextBox;
                        if (tb != null)
                            tb.SelectAll();
                    }
                }
                // Marking the key handled keeps the bubbling event from reaching Window_KeyDown,
                // so Enter here moves focus instead of starting a login.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void ButtonKeypad_Click(object sender, RoutedEventArgs e)
        {
            if (!IsShowKeyBoard)
            {
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, new Point(0.5, 0.8), 0, 1, 500);
                IsShowKeyBoard = true;
            }
            else
            {
                IsShowKeyBoard = false;
                VeltaVia.Bootstrap.StartupHelper.PlayScaleAnimation(this.gridKeyBoard, new Point(0.5, 0.8), 1, 0, 500);
            }
        }

        private void ButtonLetters_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a keypad button can take focus away, so the last focused box is focused
            // again before the key is posted; with SelectorText 1 nothing is refocused.
            switch (SelectorText)
            {
                case 2:
                    textBoxAccount.Focus();
                    break;
                case 3:
                    textBoxPwd.Focus();
                    break;
            }
            Button button = (Button)sender;
            string str = button.Content.ToString();
            // Digit d is sent as key code 96 + d, the Win32 numeric keypad codes, e.g. "7" becomes
            // 103; button content other than a single digit sends nothing.
            switch (str)
            {
                case "0":
                    SendVKey(96);
                    break;
                case "1":
                    SendVKey(97);
                    break;
                case "2":
                    SendVKey(98);
                    break;
                case "3":
                    SendVKey(99);
                    break;
                case "4":
                    SendVKey(100);
                    break;
                case "5":
                    SendVKey(101);
                    break;
                case "6":
                    SendVKey(102);
                    break;
                case "7":
                    SendVKey(103);
                    break;
                case "8":
                    SendVKey(104);
                    break;
                case "9":
                    SendVKey(105);
                    break;
            }
        }

        void SendVKey(byte key)
        {
            // Attaching to the foreground window's input thread lets GetFocus return the handle
            // that holds keyboard focus there; the message is posted to that handle and the
            // threads are detached again.
            AttachForegroundThreadInput(true);
            int Hwind = Win32API.GetFocus();
            // 0x100 is WM_KEYDOWN and the key code goes in wParam; no key-up message is posted.
            Win32API.PostMessage(Hwind, 0X100, key, 0);//KeyDown
            AttachForegroundThreadInput(false);
        }

        private void AttachForegroundThreadInput(bool attach)
        {
            // The attach flag is passed as 1 or 0; the foreground window's thread is paired with
            // the current thread.
            Win32API.AttachThreadInput(Win32API.GetWindowThreadProcessId(Win32API.GetForegroundWindow(), 0), Win32API.GetCurrentThreadId(), Convert.ToInt32(attach));
        }

        private void FrameworkElement_OnClick(object sender, RoutedEventArgs e)
        {
            // Key code 8 is the Win32 backspace key, deleting one character in the focused box.
            SendVKey(8);
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the box that last had focus; with SelectorText 1 nothing is cleared.
            switch (SelectorText)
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

        private void TextBoxAccount_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectorText = 2;
        }

        private void textBoxPwd_GotFocus(object sender, RoutedEventArgs e)
        {
            SelectorText = 3;
        }
        private void textBoxAccount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed text fragment must consist of ASCII letters and digits; anything else is
            // marked handled and never reaches the account box.
            Regex regex = new Regex(@"^[A-Za-z0-9]*$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        private void Btn_Login_Click(object sender, RoutedEventArgs e)
        {
            // IsLoading and the loading panel are set before the checks; each failing branch below
            // puts the login panel back or ends the process.
            PublicVariables.IsLoading = true;
            this.loginPanel.Visibility = Visibility.Collapsed;
            this.loadingPanel.Visibility = Visibility.Visible;
            this.buttonLogin.Visibility = Visibility.Collapsed;
            // Without license data nothing can be checked, so after the warning the process exits.
            if (PublicVariables.CurrentLicenseData == null)
            {
                MessageBoxHelper.ShowTableWarning("服务器连接异常，请退出系统并联系管理员进行修复...", Constants.SYSTEM_SERVICE_MODEL_CODE);
                this.textBoxPwd.SelectAll();
                this.textBoxPwd.Focus();
                Environment.Exit(0);
            }
            else
            {
                // If station registration fails the login panel comes back and loading ends
                // without trying the credentials.
                if (!VeltaVia.Bootstrap.StartupHelper.RegisterServeStation(this, true))
                {
                    this.loginPanel.Visibility = Visibility.Visible;
                    this.loadingPanel.Visibility = Visibility.Collapsed;
                    this.buttonLogin.Visibility = Visibility.Visible;
                    PublicVariables.IsLoading = false;
                }
                else
                {
                    //客户端设备共享器
                    PublicVariables.CurrentDiskTipCheck = new DiskTipCheckHelper();
                    // The disk tip dialog is modal and appears only when DiskTipCheckHelper found
                    // at least one model.
                    if (PublicVariables.CurrentDiskTipCheck.DiskTipModels != null && PublicVariables.CurrentDiskTipCheck.DiskTipModels.Count > 0)
                    {
                        SystemDiskTipView diskTipView = new SystemDiskTipView();
                        diskTipView.Owner = this;
                        diskTipView.ShowDialog();
                    }
                    // The worker only posts back to the dispatcher at Background priority, below
                    // rendering, so the loading panel can be drawn before LoginInThread runs on
                    // the UI thread.
                    Task.Factory.StartNew(() =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                        {
                            LoginInThread();

                            // Panels are restored once LoginInThread returns, whether or not the
                            // login went through.
                            this.loginPanel.Visibility = Visibility.Visible;
                            this.loadingPanel.Visibility = Visibility.Collapsed;
                            this.buttonLogin.Visibility = Visibility.Visible;

                            PublicVariables.IsLoading = false;
                        }));

                    });
                }
            }

        }

        private void LoginInThread()
        {
            try
            {

                PublicVariables.CloseLoadingWindow();

                var accountData = textBoxAccount.Text;

                // The password is hashed with MD5Helper before lookup, so GetLoginModel receives
                // the hash, not the typed text.
                var pwd = MD5Helper.MD5ToString(textBoxPwd.Password);

                //登录账户
                var accountInfo = LoginManager.Instance.GetLoginModel(accountData, pwd);

                if (accountInfo == null)
                {
                    MessageBoxHelper.ShowTableWarning("账号或密码错误！", Constants.SYSTEM_SERVICE_MODEL_CODE);
                    return;
                }
                // Any status other than Normal stops the login, except Expired followed by a
                // successful registration in SoftRegisterWindow; each stopping branch refreshes
                // the shared license first.
                if (PublicVariables.CurrentLicenseData.LicenseStatus != ELicenseStatus.Normal)
                {
                    //许可过期
                    if (PublicVariables.CurrentLicenseData.LicenseStatus == ELicenseStatus.Expired)
                    {
                        MessageBoxHelper.ShowTableWarning("许可证授权已过期!", Constants.SYSTEM_SERVICE_MODEL_CODE);
                        SoftRegisterWindow softRegisterWindow = new SoftRegisterWindow();
                        softRegisterWindow.ShowDialog();
                        this.Activate();

                        if (!softRegisterWindow.HasNormalLicense)
                        {
                            MessageBoxHelper.ShowTableWarning("许可证注册失败!", Constants.SYSTEM_SERVICE_MODEL_CODE);

                            PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                            return;
                        }
                    }
                    else
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "当前状态：" + PublicVariables.CurrentLicenseData.LicenseStatus.ToString(), null);

                        MessageTipView messageTipView = new MessageTipView();
                        messageTipView.ShowDialog();
                        this.Activate();

                        PublicVariables.CurrentLicenseData = DataServerHelper.IServer.GetLicense(PublicVariables.CurrentClientStation);
                        return;
                    }
                }

                // A failed disk license check ends the login; the check receives this window and
                // handles its own messages.
                if (!LicenseHelper.Instance.CheckDiskLicense(this, true)) 
                {
                    return;
                }

                // Starts the server login; its result is handled later in Login, so the steps
                // below run before the server has answered.
                GetLicense(true);

                //防止发卡机发生启动
                if (!cardEngineIsShowed)
                {
                    System.Windows.Forms.MethodInvoker startCardEngine = new System.Windows.Forms.MethodInvoker(StartCardEngine);
                    // The delegate runs asynchronously and its result is never awaited, so the
                    // login does not wait for the card port to open.
                    IAsyncResult startCardEngineResult = startCardEngine.BeginInvoke(null, null);
                }

                VeltaVia.Bootstrap.StartupHelper.InitParameterSettings();

                PublicVariables.CurrentUser = accountInfo;
                // Needs i_operator_pk to have a value; Value throws if it is null.
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(accountInfo.i_operator_pk.Value);
                PublicVariables.CurrentOperator = OperatorManager.Instance.GetUserZKByUserPK(accountInfo.i_operator_pk.Value);
                // The same user, operator and shift are also stored in the second static
                // PublicVariables class so both module sets read the same login.
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser = accountInfo;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentOperator = PublicVariables.CurrentOperator;
                // Saves a shift record for this machine's MAC address and the logged-in account;
                // the returned entity becomes the current shift.
                emp_shift empShiftProEntity = ShiftManager.Instance.saveJiaoBanData(GetSystemInfo.GetMacAddress(), accountInfo);
                //交班信息
                PublicVariables.CurrentShiftModel = empShiftProEntity;
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel = empShiftProEntity;

                // From here Window_KeyDown ignores Enter, so the same login cannot be started
                // twice.
                isLoginSuccess = true;
                //当前窗体为已经创建过的显示窗体
                //当前主菜单已经实始化
                if (PublicVariables.GuestRoomBackGroundLoginView != null)
                {
                    // When a main window already exists (a later login), it is shown again and
                    // this view hidden instead of creating a new main window.
                    if (PublicVariables.CurrentWindow != null)
                    {
                        PublicVariables.GuestRoomBackGroundLoginView.Visibility = Visibility.Collapsed;
                        this.loginPanel.Visibility = Visibility.Visible;
                        this.loadingPanel.Visibility = Visibility.Collapsed;
                        this.buttonLogin.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Visibility = Visibility.Visible;
                        PublicVariables.CurrentWindow.Activate();

                        return;
                    }
                }

                var vserstionInfo = PublicVariables.CurrentVersionNumberStr;
                // First login: the main window is created with the current version string.
                VeltaVia.Bootstrap.StartupHelper.ShowMainWindow(false, vserstionInfo);

                this.Visibility = Visibility.Collapsed;
                this.loginPanel.Visibility = Visibility.Visible;
                this.loadingPanel.Visibility = Visibility.Collapsed;
                this.buttonLogin.Visibility = Visibility.Visible;
                // Fields are cleared so the hidden login view holds no credentials when it is
                // shown again.
                textBoxPwd.Text = "";
                textBoxAccount.Text = "";

                //内存回收
                GC.Collect();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success, on every early return and on an exception, so the loading
                // window does not stay open.
                PublicVariables.CloseLoadingWindow();
            }
        }

        private void StartCardEngine()
        {
            try
            {
                // The flag is set only after InitUSPort returns; an exception leaves it false so a
                // later login tries again.
                VeltaVia.Modules.SmartDoorCardLock.SmartDoorCardLockManagment.InitUSPort();
                cardEngineIsShowed = true;
            }
            catch
            {
                cardEngineIsShowed = false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the cursor in the account box as soon as the window is loaded.
            textBoxAccount.Focus();
        }
    }
}
