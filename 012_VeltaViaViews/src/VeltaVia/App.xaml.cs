/*
 * Runs the client's startup sequence and holds state shared across the app. OnStartup first starts
 * logging, applies the theme and default port for the configured product version, and checks the
 * date format, a decoded status value and the installed .NET release. It then pings the server
 * host, offering a settings dialog if that fails, and connects. After that it either hands off to
 * an external updater and exits, or opens a login window chosen by product version and first
 * command-line argument. Global exception handlers log errors and show a report window, and a
 * background loop calls a database keep-alive every three minutes. The static m_formArgs carries
 * the launch argument that getLoginTypeName reads after startup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using QuaviNex.Common;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Common;
using GarviTro.BLL.App;
using GarviTro.Common;
using GarviTro.ConfigManagment;
using GarviTro.VersionManager;
using VeltaVia.Models.Model;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.UpdateManager;
using VeltaVia.Views.BackgroundViews.BugReports;
using VeltaVia.Views.BackgroundViews.MainView;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Views.Login;

namespace VeltaVia
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// First command-line argument of this launch, or empty when there is none. OpenStartForm
        /// lowercases it in place, so getLoginTypeName and any later reader see the lowercase form.
        /// </summary>
        public static string m_formArgs = string.Empty;

        /// <summary>
        /// Launch switches compared with m_formArgs by exact string. m_formArgs is lowercased
        /// before any comparison, so these values must stay lowercase to ever match.
        /// </summary>
        public const string ARGS_PC_XY_DTLD = "-dtld";
        public const string ARGS_PC_ZY_ZFGL = "-zfgl";
        public const string ARGS_PC_ZY_KFYTH = "-xykf";
        public const string ARGS_PC_XY_PD = "-xypd";
        public static GeneralModelFrontMainWindow m_GeneralModelFrontMainWindow = null;
        public static TouchScreenModelFrontMainWindow m_TouchScreenModelFrontMainWindow = null;
        public static RoomTableModelFrontMainWindow m_RoomTableModelFrontMainWindow = null;
        public static HandManagementFrontMainWindow m_HandManagementFrontMainWindow = null;
        public static Views.FrontDeskViews.GuestRoomManagerWinodw m_GuestRoomManagerWinodw = null;
        public static VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation.BathHallAloneWindow m_bathHallAloneWindow = null;
        public static bool m_isHandPattern = false;

        public static MainWindow m_MainWindow = null;

        static bool m_IsLoadLayout = false;

        public static string m_strPuIp = "";

        protected override void OnStartup(StartupEventArgs e)
        {
            // Logging starts first so every later step, including the checks that can end the
            // process, can write to the client log.
            LogHelper.InitLogger(QuaviNex.Common.SoftVersion.LoggerType.ClientLog);
            //禁止睡眠模式
            WindowsControlUtil.WinSleepCtr();
            LogHelper.WriteInfoLog(typeof(App), "软件启动");
            EfConstantHelper.InitConfigByVersion();
            // The entry assembly name and process name are used only in the log lines below.
            string exeName = Assembly.GetEntryAssembly().GetName().Name;
            Process app = System.Diagnostics.Process.GetCurrentProcess();
            string appName = app.ProcessName;
            // Only the constructor runs, on a thread-pool thread. Startup neither waits for it nor
            // keeps the instance.
            Task.Run(() =>
            {
                SystemDeviceInfo info = new SystemDeviceInfo();
            });

            string currentVersionStr = "程序版本：" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            LogHelper.WriteInfoLog(typeof(App), (exeName + "进程开始运行" + appName + "," + currentVersionStr));
            // Order matters here. InitLoadLayout and InitData both read
            // PublicVariables.CurrentVersion. InitData also sets HostPort and
            // CurrentVersionNumberStr, which the connection string and the update check below
            // depend on.
            InitLoadLayout();
            InitData();
            //初始化客户端站点信息
            Task.Factory.StartNew(new System.Action(StartInitClientStationInfo));
            //捕获全局异常
            Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //多线程异常
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // The host is read once here. The settings dialogs further down may change the stored
            // value, which is why it is read again after them.
            string hostName = EfConstantHelper.GetServerHost();
            // PRO is the default. The matches below ignore case, so "Test" or "RELEASE" also
            // count, and any other value leaves PRO in place.
            EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            var hostEnv = EfConstantHelper.GetHostEnvirment();
            if (hostEnv.ToLower() == "test")
            {
                EnvironmentHelper.CurrentEnvironment = EnvironmentType.TEST;
            }
            else if (hostEnv.ToLower() == "release")
            {
                EnvironmentHelper.CurrentEnvironment = EnvironmentType.PRO;
            }
            else if (hostEnv.ToLower() == "debug")
            {
                EnvironmentHelper.CurrentEnvironment = EnvironmentType.DEV;
            }
            // Both checks can end the process before any contact with the server.
            CheckBugTimeRegister();
            CheckOperatingSystemLifeCycle();
            bool isTrue = true;
            // Starts the date format helper on a thread-pool thread through delegate BeginInvoke;
            // startup does not wait for it to finish.
            new System.Windows.Forms.MethodInvoker(DateTimeFormatHelper.CheckDateTimeFormatAndSetDefaut).BeginInvoke(null, null);
            //检测.net版本是否合适
            bool isSuport = IsDotNethigher("461808");
            if (!isSuport)
            {
                MessageBoxHelper.Show("您的操作系统太老了，不支持该软件的运行需要安装 .Net 4.7 或者以上版本！", "安装升级补丁即可！");
                // Every failed startup check ends the process with exit code 0, the same code as a
                // normal exit.
                Environment.Exit(0);
            }

            //首先输入ip
            if (string.IsNullOrEmpty(hostName))
            {
                // This dialog is shown only when no host is configured. hostName is not re-read
                // after it, so the ping below still tests the empty value and fails, which leads
                // to the second prompt.
                MessageBoxHelper.Show("还没有配置服务器地址，请你先配置！", "请你设置服务器地址！");
                LoginSettings w = new LoginSettings();
                w.ShowDialog();
            }
            // First reachability check: a single ping with a one-second timeout. On failure the
            // user can open the settings dialog; declining exits at once.
            isTrue = ServerIpIsAlive(hostName);
            if (!isTrue)
            {
                string ipTip = "服务器地址（[" + hostName + "]）无法访问！您确定要现在修改数据库服务器地址吗？";
                bool selectFlag = MessageBoxHelper.ShowAskOkMessageBox(ipTip, "请你设置服务器地址！");
                if (selectFlag)
                {
                    LoginSettings w2 = new LoginSettings();
                    w2.ShowDialog();
                }
                else
                {
                    Environment.Exit(0);
                }
            }

            // The host is re-read so a value saved by either settings dialog is used. If this
            // second ping fails the process ends with no further chance to edit.
            hostName = EfConstantHelper.GetServerHost();
            isTrue = ServerIpIsAlive(hostName);
            if (!isTrue)
            {
                MessageBoxHelper.Show("服务器地址（[" + hostName + "]）无法访问！请你联系软件提供商，功能无法正常使用！", "服务器地址无法访问！");
                Environment.Exit(0);
            }
            // Only the first argument is kept; any further arguments are ignored.
            if (e.Args.Length > 0)
            {
                m_formArgs = e.Args[0];
            }
            if (!string.IsNullOrEmpty(m_formArgs))
            {
                // StartExeParams keeps the argument as typed; only m_formArgs is lowercased later.
                PublicVariables.StartExeParams = m_formArgs;
            }
            if (string.IsNullOrEmpty(hostName))
            {
                hostName = "127.0.0.1";
            }
            // Joins the host with the port chosen in InitData. For example, a host "server" with
            // the bath-center default gives "server:8061".
            string constr = string.Format("{0}:{1}", hostName, PublicVariables.HostPort);
            string errMsg = "";
            // On failure errMsg is filled by reference and logged before the process exits.
            if (!DataServerHelper.Connect(constr, false, ref errMsg))
            {
                LogHelper.WriteInfoLog(typeof(App), (exeName + "进程开始运行" + appName + "," + "服务器连接错误不能运行:" + errMsg));
                MessageBoxHelper.ShowError("连接服务器发生异常！请你联系软件提供商解决，功能无法正常使用！", "发生异常！");
                Environment.Exit(0);
            }
            else
            {
                // True means the update path was taken. The process exits here even when the
                // updater file was missing, because OpenNewVersionAutoUpdateExe exits by itself
                // only when it can start the updater.
                isTrue = AutoUpdateSoftVersionThenOpen();
                if (isTrue)
                {
                    Environment.Exit(0);

                }
                else
                {
                    //打开界面
                    OpenStartForm();
                    //禁告电脑睡眠
                    QuaviNex.Core.Win32API.PreventForCurrentThread(true);
                    // The keep-alive loop runs for the life of the process; nothing awaits or
                    // cancels it.
                    Task.Factory.StartNew(new System.Action(() => { autokeepByTimer(); }));
                }

            }
        }

        /// <summary>
        /// Formats the current date with the system short date pattern and with a fixed
        /// year-month-day pattern using dashes. Any difference, such as slashes or missing leading
        /// zeros, asks the user whether to change the system format, and refusing exits the
        /// process.
        /// </summary>
        private void CheckBugTimeRegister()
        {
            DateTime time = DateTime.Now;
            string time1 = time.ToShortDateString();
            string time2 = time.ToString("yyyy-MM-dd");
            if (!time2.Equals(time1))
            {
                bool isTrue = MessageBoxHelper.ShowAskOkMessageBox("操作系统的日期格式不合适,是否重新设置！", "操作系统的日期格式不合适！");
                if (!isTrue)
                {
                    Environment.Exit(0);
                }
                else
                {
                    // Changes the operating system's date format setting through the helper. The
                    // check is not run again afterwards.
                    VeltaVia.Modules.Common.Win32API.SetDateTimeFormat();

                }
            }
        }
        /// <summary>
        /// Reads a stored status string, decodes it, and exits when the decoded text parses to 1.
        /// An empty stored value or an empty decoded result skips the check.
        /// </summary>
        private void CheckOperatingSystemLifeCycle()
        {
            string aboutCpu = EfConstantHelper.GetAboutStatus();
           
            // Logged before decoding, so the raw stored value appears in the debug log.
            LogHelper.WriteDebugLog(typeof(App), "aboutCpu" + aboutCpu);
            if (!string.IsNullOrEmpty(aboutCpu))
            {
                string enStr = CEncoder.Decode(aboutCpu);
                if (!string.IsNullOrEmpty(enStr))
                {
                    if (ToolsFunction.stringToInt(enStr) == 1)
                    {
                        MessageBoxHelper.Show("操作系统环境不支持,请重新安装！", "操作系统环境不支持！");
                        Environment.Exit(0);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses and shows the first window from the product version and the first argument.
        /// Every branch shows its window and activates it so it takes focus, and every branch
        /// except the default sets BillSiteOperateLock.
        /// </summary>
        private void OpenStartForm()
        {
            //处理启动参数
            m_formArgs = m_formArgs.ToLower();

            // m_formArgs was lowercased just above, so "-SW" and "-sw" pick the same window, and
            // the lowercase constants rely on this.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.SoftVersionTypeBathCenter:
                case SoftVersionType.KTV:
                case SoftVersionType.SoftVersionTypeBeautySalons:
                    {
                        PublicVariables.BillSiteOperateLock = true;
                        Views.Login.Login login = null;
                        // "-sw" only selects which Login constructor is used. Any other argument,
                        // including the launch switches, gets the parameterless one.
                        if (m_formArgs == "-sw")
                        {
                            login = new Views.Login.Login(true);
                        }
                        else
                        {
                            login = new Views.Login.Login();
                        }
                        login.Show();
                        login.Activate();
                        break;
                    }
                case SoftVersionType.Front:
                    {
                        PublicVariables.BillSiteOperateLock = true;
                        string loginFlag = m_formArgs;
                        // For Front, only "-xypd" and "-dtld" open dedicated login windows. Every
                        // other value, including "-zfgl" and "-xykf", falls through to the general
                        // Login.
                        switch (loginFlag)
                        {
                            case ARGS_PC_XY_PD:
                                ClockRoomLogin info = new ClockRoomLogin();
                                info.Show();
                                info.Activate();
                                break;
                            case ARGS_PC_XY_DTLD:
                                LoginBathLobbyAlone bathLobbyLogin = new LoginBathLobbyAlone();
                                bathLobbyLogin.Show();
                                bathLobbyLogin.Activate();
                                break;
                            default:
                                Views.Login.Login login1 = null;
                                if (m_formArgs == "-sw")
                                {
                                    login1 = new Views.Login.Login(true);
                                }
                                else
                                {
                                    login1 = new Views.Login.Login();
                                }
                                login1.Show();
                                login1.Activate();
                                break;
                        }

                        break;
                    }

                case SoftVersionType.ClockRoom:
                    {
                        PublicVariables.BillSiteOperateLock = true;
                        string loginFlag = m_formArgs;
                        // ClockRoom accepts all four launch switches. Other values open
                        // BackgroundLogin, with "-sw" choosing its constructor the same way as
                        // above.
                        switch (loginFlag)
                        {
                            case ARGS_PC_XY_DTLD:
                                LoginBathLobbyAlone bathLobbyLogin = new LoginBathLobbyAlone();
                                bathLobbyLogin.Show();
                                bathLobbyLogin.Activate();
                                break;
                            case ARGS_PC_XY_PD:
                                ClockRoomLogin info = new ClockRoomLogin();
                                info.Show();
                                info.Activate();
                                break;
                            case ARGS_PC_ZY_ZFGL:
                                ShoeBarLogin lobby = new ShoeBarLogin();
                                lobby.Show();
                                lobby.Activate();
                                break;
                            case ARGS_PC_ZY_KFYTH:
                                BathCenterLineUpLogin lineup = new BathCenterLineUpLogin();
                                lineup.Show();
                                lineup.Activate();
                                break;
                            default:
                                BackgroundLogin login = null;
                                if (m_formArgs == "-sw")
                                {
                                    login = new BackgroundLogin(true);
                                }
                                else
                                {
                                    login = new BackgroundLogin();
                                }
                                login.Show();
                                login.Activate();
                                break;

                        }
                        break;
                    }
                case SoftVersionType.SoftVersionGuestRoom:
                    {
                        PublicVariables.BillSiteOperateLock = true;
                        string loginFlag = m_formArgs;
                        // GuestRoom also accepts "-lg", "-zd" and "-bg". With no argument it opens
                        // the same GuestRoomBackGroundLogin as "-bg".
                        switch (loginFlag)
                        {
                            case ARGS_PC_XY_DTLD://大厅老版
                                LoginBathLobbyAlone bathLobbyLogin1 = new LoginBathLobbyAlone();
                                bathLobbyLogin1.Show();
                                bathLobbyLogin1.Activate();
                                break;
                            case ARGS_PC_XY_PD://叫号器
                                ClockRoomLogin info = new ClockRoomLogin();
                                info.Show();
                                info.Activate();
                                break;
                            case "-lg"://登录后台
                                GuestRoomLogin loginGuestRoomLogin = new GuestRoomLogin();
                                loginGuestRoomLogin.Show();
                                loginGuestRoomLogin.Activate();
                                break;

                            case "-zd"://客房前台启动
                                GuestRoomReceptionLogin bathLobbyLogin = new GuestRoomReceptionLogin();
                                bathLobbyLogin.Show();
                                bathLobbyLogin.Activate();
                                break;
                            case "-bg"://客房PC启动
                                GuestRoomBackGroundLogin LoginBackGroundWPF = new GuestRoomBackGroundLogin();
                                LoginBackGroundWPF.Show();
                                LoginBackGroundWPF.Activate();
                                break;
                            case ARGS_PC_ZY_ZFGL:
                                ShoeBarLogin lobby = new ShoeBarLogin();
                                lobby.Show();
                                lobby.Activate();
                                break;
                            case ARGS_PC_ZY_KFYTH:
                                BathCenterLineUpLogin lineup = new BathCenterLineUpLogin();
                                lineup.Show();
                                lineup.Activate();
                                break;
                            default:
                                GuestRoomBackGroundLogin login = new GuestRoomBackGroundLogin();
                                login.Show();
                                login.Activate();
                                break;

                        }
                        break;
                    }
                // Any other version ignores the argument, opens the parameterless Login and leaves
                // BillSiteOperateLock unset.
                default:
                    {
                        Views.Login.Login login = new Views.Login.Login();
                        login.Show();
                        login.Activate();
                        break;
                    }
            }

        }

        #region 换肤功能
        /// <summary>
        /// 换肤
        /// </summary>
        public void ChangeSkin(string skinDictionaryUri)
        {
            // Runs on the UI dispatcher, so it can be called from any thread. The method returns
            // before the skin actually changes, and callers cannot await it.
            Task skinChange = Dispatcher.InvokeAsync(delegate
            {
                try
                {
                    // The URI is relative, for example a "/Assembly;component/..." path like those
                    // in InitLoadLayout. If loading throws, the catch runs before anything is
                    // cleared, so the current skin stays.
                    ResourceDictionary skinDictionary = Application.LoadComponent(new Uri(skinDictionaryUri, UriKind.Relative)) as ResourceDictionary;
                    Collection<ResourceDictionary> mds = Application.Current.Resources.MergedDictionaries;
                    //合并资源
                    if (mds.Count > 0)
                        mds.Clear();
                    // Unlike InitLoadLayout, which replaces only index 0, this removes every
                    // merged dictionary and leaves the loaded skin as the only one.
                    mds.Add(skinDictionary);

                }
                catch (Exception ex)
                {
                    LogHelper.WriteWarningLog(typeof(App), "更换皮肤异常:" + ex.ToString(), ex);
                }
            }).Task;
        }
        #endregion

        /// <summary>
        /// 全局异常
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The inner exception's message is preferred, so a wrapped error is classified by its
            // cause. Every path ends with Handled set to true, so no UI-thread exception that
            // reaches here closes the application.
            try
            {
                string errMsg = "";
                if (e.Exception != null)
                {
                    if (e.Exception.InnerException != null)
                    {
                        errMsg = e.Exception.InnerException.Message;
                    }
                    else
                    {
                        errMsg = e.Exception.Message;
                    }
                }
                // Logged with the full exception before classification, so even errors ignored
                // silently below leave a log entry.
                LogHelper.WriteErrorLog(typeof(App), errMsg, e.Exception);

                // Lowercased so an English message starting "Object reference" matches the
                // lowercase text below.
                errMsg = errMsg.ToLower();
                // Null-reference and empty-dataset messages, checked in Chinese and English, are
                // marked handled without showing any window.
                if (errMsg.Contains("指向对象的引用") || errMsg.Contains("object reference") || errMsg.Contains("数据集中没有行"))
                {
                    e.Handled = true;
                    return;
                }
                // A message mentioning mysql closes all connections through MySqlHelper instead of
                // showing a report; any error while closing is ignored.
                if (errMsg.Contains("mysql"))
                {
                    try
                    {
                        MySqlHelper sqlDal = new MySqlHelper();
                        sqlDal.CloseAllConection();
                        LogHelper.WriteDebugLog(typeof(App), "Mysql数据出现异常需要重启客户端!");
                    }
                    catch
                    {

                    }
                }
                else
                {
                    try
                    {
                        // The report text uses the outer exception's message and stack trace, even
                        // when the inner message was used for classification.
                        BugReportWin info = new BugReportWin(e.Exception.Message + "; 错误详细: " + e.Exception.StackTrace);
                        info.Show();
                    }
                    catch
                    {
                    }
                }

                e.Handled = true;
                return;
            }
            catch (Exception ex)
            {
                // Reached only if the classification above throws. A report is still shown and the
                // exception is still marked handled.
                try
                {
                    BugReportWin info = new BugReportWin(ex.Message + "; 错误详细: " + ex.StackTrace);
                    info.Show();
                }
                catch
                {
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles exceptions from non-UI threads. ExceptionObject.ToString() includes the type
        /// name and stack trace, so the text tests below can match a type or namespace name as well
        /// as the message. Nothing is marked handled here; the matches only decide whether a report
        /// window appears.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                if (e.ExceptionObject != null)
                {

                    string errMsg = e.ExceptionObject.ToString();
                    // Logged at info level, while the dispatcher handler uses the error log.
                    LogHelper.WriteInfoLog(typeof(App), errMsg);
                    errMsg = errMsg.ToLower();
                    if (errMsg.Contains("指向对象的引用") || errMsg.Contains("object reference") || errMsg.Contains("数据集中没有行"))
                    {
                        return;
                    }
                    if (errMsg.Contains("mysql"))
                    {
                        try
                        {
                            MySqlHelper sqlDal = new MySqlHelper();
                            sqlDal.CloseAllConection();
                            LogHelper.WriteDebugLog(typeof(App), "Mysql数据出现异常需要重启客户端!");
                        }
                        catch
                        {

                        }
                        // The mysql case returns after closing connections, so no report window is
                        // shown.
                        return;
                    }

                }
                BugReportWin request = new BugReportWin(e.ExceptionObject.ToString());
                request.Show();
            }
            catch (Exception eErr)
            {
                BugReportWin info = new BugReportWin(eErr.Message + "; 错误详细: " + e.ExceptionObject.ToString());
                info.Show();
            }
        }

        /// <summary>
        /// Reachability is decided by one ICMP ping with a 1000 ms timeout. Any status other than
        /// Success, or an exception such as an empty or unresolvable host, gives false. A host that
        /// does not answer ping counts as unreachable even if its service port is open.
        /// </summary>
        private bool ServerIpIsAlive(string ip)
        {
            bool isTrue = false;
            try
            {
                Ping ping = new Ping();
                //PingReply  为Ping返回信息的类
                //ping.Send解释：Ping指定的计算机，ip 和timeout
                PingReply reply = ping.Send(ip, 1000);
                if (reply.Status != IPStatus.Success)//对Ping请求的响应
                {
                    isTrue = false;
                }
                else
                {
                    isTrue = true;
                }
            }
            catch
            {
                isTrue = false;
            }
            return isTrue;
        }

        /// <summary>
        /// Called from a task started in OnStartup, it starts InitClientStationInfo again on the
        /// thread pool through delegate BeginInvoke. Station details are therefore filled in
        /// asynchronously and may not be set yet when the first window opens.
        /// </summary>
        private void StartInitClientStationInfo()
        {
            System.Windows.Forms.MethodInvoker invoker = new System.Windows.Forms.MethodInvoker(InitClientStationInfo);
            invoker.BeginInvoke(null, null);
        }

        /// <summary>
        /// Replaces CurrentClientStation with a new object. The GUID is new on every launch, and
        /// the login time and last-live time both start at the current time.
        /// </summary>
        private void InitClientStationInfo()
        {
            PublicVariables.CurrentClientStation = new ClientStation();
            PublicVariables.CurrentClientStation.ClientMAC = Computer.MacAddress;
            PublicVariables.CurrentClientStation.IpAddress = Computer.IpAddress;
            PublicVariables.CurrentClientStation.LastLiveTime = DateTime.Now;
            PublicVariables.CurrentClientStation.LoginTime = DateTime.Now;
            PublicVariables.CurrentClientStation.MachineName = Computer.ComputerName;
            PublicVariables.CurrentClientStation.ClientGUID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// An async void wrapper, so the caller cannot observe when the loop completes or whether
        /// it throws.
        /// </summary>
        private async void autokeepByTimer()
        {
            await DoTaskResource();
        }
        /// <summary>
        /// Waits 180000 ms (three minutes) before each call, so the first keep-alive runs three
        /// minutes after startup; the loop never exits.
        /// </summary>
        async Task DoTaskResource()
        {
            while (true)
            {
                await Task.Delay(180000);
                GarviTro.BLL.App.StartupMangerment.KeepConnMySql();
            }
        }

        #region 检测.net版本
        /// <summary>
        /// 方法：检测.net版本是否合适
        /// </summary>
        private bool IsDotNethigher(string version)
        {
            // Returns false when the v4 Full key or its Release value is missing. Otherwise the
            // numeric comparison in IsInstalledDotNetVersionHigher decides.
            bool isTrue = false;
            // An empty machine name makes OpenRemoteBaseKey open the local machine's registry.
            using (RegistryKey key = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (key != null && key.GetValue("Release") != null)
                {
                    isTrue = true;
                }
            }
            if (isTrue)
            {
                isTrue = IsInstalledDotNetVersionHigher(version);
            }
            return isTrue;
        }

        /// <summary>
        /// 方法：已安装的最高.net版本是否比指定版本高
        /// </summary>
        private bool IsInstalledDotNetVersionHigher(string version)
        {
            string maxVersion = "\"\"";
            using (RegistryKey ndpKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    if (versionKeyName.StartsWith("v"))
                    {
                        RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                        string name = (string)versionKey.GetValue("Version", "");
                        if (string.Compare(name, maxVersion) > 0)
                        {
                            maxVersion = name;
                        }
                        if (name != "")
                        {
                            continue;
                        }
                        foreach (string subKeyName in versionKey.GetSubKeyNames())
                        {
                            RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                            name = (string)subKey.GetValue("Version", "");
                            if (string.Compare(name, maxVersion) > 0)
                            {
                                maxVersion = name;
                            }
                        }
                    }
                }
            }
            using (RegistryKey fullKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // The result depends only on this comparison: the Release value must be at least
                // the numeric argument. For example, a Release of 461000 against "461808" gives
                // false, and a missing value defaults to 0.
                return fullKey != null && Convert.ToInt32(fullKey.GetValue("Release", 0)) >= Convert.ToInt32(version);
            }
        }
        #endregion

        #region 数据初始化-
        /// <summary>
        /// Chooses the server port. A stored value wins; otherwise each listed version has its own
        /// default. Also sets the database name and the version string that OnStartup uses later.
        /// </summary>
        private void InitData()
        {
            string serverPort = EfConstantHelper.GetServerPort();
            // The two-character literal of double quotes counts as no value; the KTV branch below
            // writes the same literal to its panel setting.
            if (serverPort == "\"\"")
            {
                serverPort = "";
            }
            PublicVariables.SoftClientName = PublicVariables.CurrentVersion.CurrentSoftTitle;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.SoftVersionTypeBathCenter:
                    {
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8061";
                        }
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.KTV:
                    {
                        // KTV writes the double-quote literal to the "－panel" setting, while the
                        // other listed versions write an empty string. The key begins with a
                        // full-width dash and must match it exactly.
                        ConfigManager.Instance.SetSettingValue("－panel", "\"\"");
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8062";
                        }
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.SoftVersionTypeBeautySalons:
                    {
                        ConfigManager.Instance.SetSettingValue("－panel", "");
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8063";
                        }
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.Front:
                    {
                        ConfigManager.Instance.SetSettingValue("－panel", "");
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8064";
                        }
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.ClockRoom:
                    {
                        ConfigManager.Instance.SetSettingValue("－panel", "");
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8065";
                        }
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.SoftVersionGuestRoom:
                    {
                        ConfigManager.Instance.SetSettingValue("－panel", "");
                        if (string.IsNullOrEmpty(serverPort))
                        {
                            serverPort = "8067";
                        }
                        break;
                    }
                // For an unlisted version, any configured port is overwritten with 8064.
                default:
                    {
                        serverPort = "8064";
                        break;
                    }
            }
            // HostPort must be set before OnStartup builds the connection string and before
            // OpenNewVersionAutoUpdateExe builds the updater URL.
            PublicVariables.HostPort = serverPort;
            DatabaseConfig.STR_DB_NAME = PublicVariables.CurrentVersion.CurrentDBName;
            // Set here so AutoUpdateSoftVersionThenOpen can compare it with the server's client
            // version.
            PublicVariables.CurrentVersionNumberStr = GetSoftMyCurrentVersionNumberStr();
        }
        #endregion

        #region 样式初始化-
        /// <summary>
        /// 方法：版本布局初始化
        /// </summary>
        private void InitLoadLayout()
        {
            // Replaces the first merged resource dictionary with the theme for the version. This
            // needs App.xaml to declare at least one merged dictionary, or the index 0 assignment
            // throws. BathCenter and unlisted versions keep the default theme.
            string loadXamlPath = "";
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.SoftVersionTypeBathCenter:
                    {
                        break;
                    }
                case SoftVersionType.KTV:
                    {
                        loadXamlPath = "/CalneZa;component/Skin/MainViewUI/Themes/StylePurpleSoft.xaml";
                        // Assigning by index keeps any other merged dictionaries in place.
                        Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                        {
                            Source = new Uri(loadXamlPath, UriKind.RelativeOrAbsolute)
                        };
                        break;
                    }
                case SoftVersionType.SoftVersionTypeBeautySalons:
                    {
                        loadXamlPath = "/CalneZa;component/Skin/MainViewUI/Themes/StylePinkSoft.xaml";
                        Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                        {
                            Source = new Uri(loadXamlPath, UriKind.RelativeOrAbsolute)
                        };
                        break;
                    }
                case SoftVersionType.Front:
                    {
                        loadXamlPath = "/CalneZa;component/Skin/MainViewUI/Themes/StyleGreenSoft.xaml";

                        Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                        {
                            Source = new Uri(loadXamlPath, UriKind.RelativeOrAbsolute)
                        };
                        break;
                    }
                case SoftVersionType.ClockRoom:
                    {
                        loadXamlPath = "/CalneZa;component/Skin/MainViewUI/Themes/StyleYellowSoft.xaml";
                        Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                        {
                            Source = new Uri(loadXamlPath, UriKind.RelativeOrAbsolute)
                        };
                        break;
                    }
                case SoftVersionType.SoftVersionGuestRoom:
                    {
                        loadXamlPath = "/CalneZa;component/Skin/MainViewUI/Themes/StyleWhiteSoft.xaml";
                        Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                        {
                            Source = new Uri(loadXamlPath, UriKind.RelativeOrAbsolute)
                        };
                        break;
                    }
            }
        }
        #endregion

        #region 获取版本号-
        /// <summary>
        /// 方法：获取软件版本号
        /// </summary>
        string GetSoftMyCurrentVersionNumberStr()
        {
            // Prefers the version from VersionHelper's client model. It falls back to the
            // executing assembly's version when the model is null or its ver is empty.
            string retStr = "";
            ClientVersionModel model = VersionHelper.GetClientVersionModel();
            if (model != null && !string.IsNullOrEmpty(model.ver))
            {
                retStr = model.ver;
            }
            else
            {
                retStr = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            return retStr;
        }
        #endregion

        #region 检查获取服务器版本是否比客户端版本高-
        /// <summary>
        /// 方法：检查获取服务器版本是否比客户端版本高
        /// </summary>
        bool AutoUpdateSoftVersionThenOpen()
        {
            // Returns true only after taking the update path, otherwise false. Any exception from
            // the server calls or from setting the time is swallowed, so startup continues with
            // the current version.
            bool isOpen = false;
            try
            {
                string newVersionStr = DataServerHelper.IServer.GetSvrClientVersion();
                string updatePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updater.exe");
                IniFileManager helper = new IniFileManager(updatePath);
                string currentVerStr = PublicVariables.CurrentVersionNumberStr;
                if (!string.IsNullOrEmpty(newVersionStr))
                {
                    // This is plain string inequality, not an ordering: a server version lower
                    // than the client's, or one differing only in format, also triggers the
                    // update.
                    if (newVersionStr != currentVerStr)
                    {
                        MessageBoxHelper.Show("发现新版本，即将自动更新！", "版本更新");
                        OpenNewVersionAutoUpdateExe();
                        return true;
                    }
                }
                // Reached only when no update is needed. The local clock is set to server time
                // when the two differ by more than 5 seconds either way. For example, local 8 s
                // ahead gives 8 > 5 and is reset, while 3 s apart is left alone.
                DateTime serverTime = DataServerHelper.IServer.GetServerDateTime();
                DateTime localTime = DateTime.Now;
                double timeSpan = (localTime - serverTime).TotalSeconds;
                if (Math.Abs(timeSpan) > 5)
                {
                    // Server time is passed as its ToString() text, so the helper must parse the
                    // current culture's date format.
                    SystemTimeHelper.SetLocalTimeByStr(serverTime.ToString());
                }
            }
            catch
            {

            }
            return isOpen;
        }

        void OpenNewVersionAutoUpdateExe()
        {
            // Re-reads the host from configuration and pairs it with HostPort to build the
            // DataService URL passed to the updater.
            string hostPort = string.Format("{0}:{1}", GarviTro.Common.EfConstantHelper.GetServerHost(), PublicVariables.HostPort);
            string relUpdateExePath = "updater.exe";
            string absUpdateExePath = AppDomain.CurrentDomain.BaseDirectory + relUpdateExePath;
            // When updater.exe is absent nothing happens here, and the caller in OnStartup ends
            // the process anyway.
            if (System.IO.File.Exists(absUpdateExePath))
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = "updater.exe";
                string arg = "-url::http://" + hostPort + "/DataService -updatetype::1 -from::ixdevia";
                info.Arguments = arg;
                
                Process.Start(info);
                // The client exits right after starting the updater, without waiting for it.
                System.Environment.Exit(0);
            }
        }
        #endregion

        void OpenAutoupdateExe(string isHttps)
        {
            List<string> paramsList = new List<string>();
            string isHttpsParam = "--isHttps=";
            paramsList.Add(isHttpsParam);
        }



        void UpdateUpdaterConfig(string filename, string oldKey, string newKey)
        {
            if (System.IO.File.Exists(filename))
            {
                if (oldKey != newKey)
                {
                    bool flag = false;
                    string[] lines = System.IO.File.ReadAllLines(filename, System.Text.Encoding.Default);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Contains(oldKey))
                        {
                            flag = true;
                            lines[i] = lines[i].Replace(oldKey, newKey);
                        }
                    }
                    if (flag)
                    {
                        System.IO.File.WriteAllLines(filename, lines, System.Text.Encoding.Default);
                    }
                }
            }
        }
        /// <summary>
        /// 获得窗体标记
        /// </summary>
        public static string getLoginTypeName(bool frontFlag)
        {
            // Maps m_formArgs to a login window title and expects the lowercase value stored by
            // OpenStartForm. "-dtld" gives one title for Front and another for other versions.
            // Empty or unknown arguments use frontFlag to choose between the front-desk and
            // back-office titles.
            string type = "";
            string loginFlag = m_formArgs;
            switch (loginFlag)
            {
                case ARGS_PC_XY_DTLD:
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Front)
                    {
                        type = "系统登录";
                    }
                    else
                    {
                        type = "叫钟登录";
                    }
                    break;
                case ARGS_PC_ZY_ZFGL:
                    type = "总服管理";
                    break;
                case ARGS_PC_XY_PD:
                    type = "叫钟登录";
                    break;

                case ARGS_PC_ZY_KFYTH:
                    type = "客房叫钟";
                    break;
                case "-lg":
                    type = "前台管理";
                    break;
                case "-zd":
                    type = "前台登录";
                    break;
                case "-bg":
                    type = "后台登录";
                    break;
                default:
                    if (frontFlag)
                    {
                        type = "前台登录";
                    }
                    else
                    {
                        type = "后台登录";
                    }
                    break;
            }
            return type;
        }
    }
}
