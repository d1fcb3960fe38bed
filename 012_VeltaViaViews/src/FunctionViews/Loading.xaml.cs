/*
 * Runs a loading window that waits for a license from the data server before unlocking the login
 * window's operating area. Window_Loaded disables that area, starts InitData in the background,
 * waits for the client station to have a GUID, and then asks for the license. Each license reply
 * goes to GetLicenseCallback on the UI dispatcher, which then starts InitDatabase in the
 * background. The loop in loadingWindowTask animates the text and requests the license again every
 * few seconds. It stops and hides the window once PublicVariables.IsLoading turns false. Both
 * counters are reset when that happens.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QuaviNex.Core;
using QuaviNex.Log;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using FenteTia.Controls.Loadings;
using GarviTro.BLL.App;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.StaticVariables;
namespace VeltaVia.Views.FunctionViews
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading : Window
    {
        /// <summary>
        /// Counts license callbacks. It is raised once on entry and again on failure, so a failed
        /// call adds 2. The sixth failure in a row brings it to 12, which shows a connection
        /// message and resets it to 0.
        /// </summary>
        private long flag = 0;
        /// <summary>
        /// Counts license replies that came back without an exception. Past 20, every loop pass
        /// asks whether to exit.
        /// </summary>
        private long isGetServerInfoCount = 0;
        /// <summary>
        /// Holds the license text shown while the license status is None.
        /// </summary>
        public string ToolTipStr = "";

        /// <summary>
        /// When false, the loop only animates the text and stops requesting the license.
        /// </summary>
        public bool AutoConnectionServer = true;

        public Loading()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wraps the task as a void method so that StartLoading can pass it to the dispatcher as an
        /// Action.
        /// </summary>
        public async void loadingWindow()
        {
            await loadingWindowTask();
        }
        public async Task loadingWindowTask()
        {
            var TempString = "";
            var i = 0;
            // Each full pass waits about 2 seconds, 1 second here and 1 second at the end. A pass
            // that skips the license request waits only 1 second.
            while (true)
            {
                try
                {
                    await Task.Delay(1000);
                    // Clearing IsLoading ends the loop. The text is reset so the next StartLoading
                    // begins from the initial message.
                    if (PublicVariables.IsLoading == false)
                    {
                        ShowInTaskbar = false;
                        Visibility = Visibility.Hidden;
                        PublicVariables.CurrentLoginWindow.GridOpeareteArea.IsEnabled = true;
                        this.loadingMask.TextBlockShowText.Text = "正在获取授权信息";
                        flag = 0;
                        isGetServerInfoCount = 0;
                        break;
                    }
                    else
                    {
                        TempString = this.loadingMask.TextBlockShowText.Text;

                        // Adds one dot per pass and drops them after four. For example "X" becomes
                        // "X。", then "X。。", then "X。。。", then "X。。。。", and then "X" again.
                        if (TempString.Contains("。。。。"))
                        {
                            TempString = TempString.Replace("。。。。", "");
                        }
                        else
                        {
                            TempString += "。";
                        }
                        this.loadingMask.TextBlockShowText.Text = TempString;

                    }
                }
                catch
                {

                }
                if (!AutoConnectionServer)
                {
                    continue;
                }
                i++;
                // With 2-second passes, this sends a new license request about every 10 seconds.
                if (i == 5)
                {
                    i = 0;
                    DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, new AsyncCallback(GetLicenseCallback), null);
                }

                // This check repeats on every pass until the user confirms. isGetServerInfoCount
                // is reset only when loading ends.
                if (isGetServerInfoCount > 20)
                {
                    var shutdownConfirm = MessageBoxHelper.ShowConfirm("授权异常，是否退出系统？", "授权提示");
                    if (shutdownConfirm)
                    {
                        Environment.Exit(0);
                    }
                }
                await Task.Delay(1000);
            }
        }
        /// <summary>
        /// Queues the polling loop on this window's dispatcher, then shows the window and brings it
        /// to the front.
        /// </summary>
        public void StartLoading()
        {
            this.Dispatcher.BeginInvoke(new Action(loadingWindow), null);
            Visibility = Visibility.Visible;
            this.Activate();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (PublicVariables.CurrentLoginWindow != null)
            {
                PublicVariables.CurrentLoginWindow.GridOpeareteArea.IsEnabled = false;
            }
            // Runs InitData asynchronously, so starting the local service or asking to exit does
            // not wait for this handler.
            var initDataInvoker = new System.Windows.Forms.MethodInvoker(InitData);
            initDataInvoker.BeginInvoke(null, null);
            // Spins until the client station exists and has a GUID, because the license request is
            // sent for that station.
            while (true)
            {
                if (PublicVariables.CurrentClientStation != null && !string.IsNullOrEmpty(PublicVariables.CurrentClientStation.ClientGUID))
                {
                    break;
                }
            }
            LogHelper.WriteErrorLog(GetType(), "开始获取授权信息", null);
            DataServerHelper.IServer.BeginGetLicense(PublicVariables.CurrentClientStation, new AsyncCallback(GetLicenseCallback), null);
        }

        private void GetLicenseCallback(IAsyncResult result)
        {
            // The callback can arrive off the UI thread, so all handling is marshalled to the
            // dispatcher at Background priority.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    flag++;
                    var license = DataServerHelper.IServer.EndGetLicense(result);
                    //是否已经授权
                    PublicVariables.CurrentLicenseData = license;
                    //代理信息
                    PublicVariables.CurrentAgentInfo = DataServerHelper.IServer.GetShopAgentInfo();
                    // With status None the window stays up and shows the license info, with its
                    // trailing clause removed. Any other status unlocks the login area and clears
                    // IsLoading, which also ends the polling loop.
                    if (license.LicenseStatus == ELicenseStatus.None)
                    {
                        this.loadingMask.TextBlockShowText.Text = license.LicenseInfo.Replace(",除非开启授权服务，否则无法进行后续操作", "");
                        PublicVariables.LoadingWindow.ToolTipStr = license.LicenseInfo.Replace(",除非开启授权服务，否则无法进行后续操作", "");
                    }
                    else
                    {
                        PublicVariables.CurrentLoginWindow.GridOpeareteArea.IsEnabled = true;
                        PublicVariables.IsLoading = false;
                        PublicVariables.LoadingWindow.Visibility = Visibility.Hidden;
                        LogHelper.WriteInfoLog(GetType(), "加载成功");
                    }
                    isGetServerInfoCount++;
                }
                catch (Exception ex)
                {
                    flag++;
                    if (flag > 10)
                    {
                        var serverHost = EfConstantHelper.GetServerHost();
                        // A host equal to the unset sentinel, this station's IP, or a loopback
                        // name counts as a local service. That choice selects which message is
                        // shown.
                        if (serverHost == "NotSettingValue" || serverHost == PublicVariables.CurrentClientStation.IpAddress ||
                            serverHost == "127.0.0.1" || serverHost == "localhost")
                        {
                            MessageBoxHelper.ShowMessage("无法连接本机授权服务，请确认授权服务已启动", "授权提示");
                        }
                        else
                        {
                            MessageBoxHelper.ShowMessage("无法连接授权服务器，请检查网络及服务器地址", "授权提示");
                        }
                        flag = 0;
                        LogHelper.WriteErrorLog(GetType(), "获取授权信息失败：" + ex.Message, ex);
                    }
                }
                finally
                {
                    // Runs after every callback, whether it succeeded or failed, so the database
                    // initialization is started again for each reply.
                    var initDatabaseInvoker = new System.Windows.Forms.MethodInvoker(InitDatabase);
                    initDatabaseInvoker.BeginInvoke(null, null);
                }
            }));
        }

        /// <summary>
        /// Writes each group of parameter settings to the database in a fixed sequence, starting
        /// with the MySQL initialization. It also stores the public IP in App.m_strPuIp.
        /// </summary>
        private void InitDatabase()
        {
            StartupMangerment.InitializeMySql();
            DeviceParamenterSetting.InitAllSystemParameterSettingToDatabase();
            MemberManagerParameterSetting.InitAllMemberManagerSettingToDatabase();
            EmployeeParameterSetting.InitAllStaffManagerSettingToDatabase();
            SystemParameterSetting.InitAllSystemParameterSettingToDatabase();
            FrontOfficeParameterSetting.m_formArgs = App.m_formArgs;
            FrontOfficeParameterSetting.InitAllSettingToDatabase();
            IPSoundParamenterManager.IPSoundSettingToDatabase();
            App.m_strPuIp = SoftShopManagement.Instance.getLocalPubIp();
            WorkParamenterSetting.InitAllSystemParameterSettingToDatabase();
            GuestRoomParameterSetting.InitAllSystemParameterSettingToDatabase();
        }

        private void InitData()
        {
            var serverHost = EfConstantHelper.GetServerHost();
            // An empty host is saved as the "NotSettingValue" sentinel, so later checks treat it
            // as the local case.
            if (string.IsNullOrEmpty(serverHost))
            {
                serverHost = "NotSettingValue";
                EfConstantHelper.SetServerHost(serverHost);
            }
            if (serverHost == "NotSettingValue" ||
           serverHost == PublicVariables.CurrentClientStation.IpAddress || serverHost == "127.0.0.1" || serverHost == "localhost")
            {
            var tzxCenterServerService = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TzxSaasCloudServers.exe");
            var tzxCenterServerChangeService = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TzxSaasCloudServersChange.exe");
            // Both executables must exist in the application folder. Only the first one is
            // started.
            if (File.Exists(tzxCenterServerService) && File.Exists(tzxCenterServerChangeService))
            {
                        System.Diagnostics.Process.Start(tzxCenterServerService);
            }
            else
            {
                // InitData runs off the UI thread, so the dialog is posted to the application
                // dispatcher. Confirming it ends the process.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                    var dialog = MessageBoxHelper.ShowConfirm("本机未启动授权服务!\r\n请选择:" +
                                                            "\r\n1、退出系统，重新在云端管理端启动服务" +
                                                              "\r\n2、至云端管理端,配置其他门店的授权信息为本机授权信息\r\n(注意：会覆盖当前门店的授权信息，请谨慎配置)", "授权提示");
                    if (dialog == true)
                    {
                        Environment.Exit(0);
                    }
                }), DispatcherPriority.Background);
            }
        }
        }
    }
}
