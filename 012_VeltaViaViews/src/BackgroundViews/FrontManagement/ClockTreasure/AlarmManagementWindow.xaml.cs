/*
 * Runs a WPF window that lists the stored alarm devices, shows how many are online, and pushes
 * data to them. On load, RuleJudge reads settings to choose between the default BZQ type and the
 * ADDRESSER type. The grid is then filled by a background task that hands the work back to the UI
 * dispatcher. If the device-count check passes, a one-minute timer starts that probes every device
 * on a worker thread. Each sync button follows one pattern: collect device ids with GetRoomArray,
 * ask DataServerHelper.IServer to download a numbered data set, then show a modal progress window.
 * For ADDRESSER devices, loading and closing send a text message to every stored device, and
 * per-device IP and port values are read from the current user's registry.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using QuaviNex.Core;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.ConfigManagment;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.ClockRowRulesManager;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// AlarmManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmManagementWindow : WindowBase
    {
        /// <summary>
        /// 报警器类型：钟表报警器（默认），老鼠报警器（串口，按设备地址）
        /// </summary>
        private enum BellDeviceType
        {
            /// <summary>
            /// Default type: GetRoomArray includes only devices that answer a connection probe, and
            /// UdpListener sends nothing.
            /// </summary>
            BZQ,
            /// <summary>
            /// Set only by RuleJudge. Sync arrays then include every device without probing, rows
            /// get IP and port from the registry, and load and close send text messages.
            /// </summary>
            ADDRESSER
        }

        /// <summary>
        /// Same parameter shape as NotifyInfo. It is not raised or subscribed anywhere in this
        /// class.
        /// </summary>
        public delegate void InfoEventHandler(string Msg, string send);

        /// <summary>
        /// Same parameter list as OnNotifyMsg.
        /// </summary>
        public delegate void PGEventHandler(int id, int port, int equport, string ip);
        /// <summary>
        /// 钟表管理列表
        /// </summary>
        private ObservableCollection<ClockTelegraphData> _gridDataList = new ObservableCollection<ClockTelegraphData>();

        /// <summary>
        /// Bound from XAML through DataContext = this. RefreshCashingList clears and refills the
        /// existing instance rather than assigning a new one, so the setter's change notification
        /// is not needed on a refresh.
        /// </summary>
        public ObservableCollection<ClockTelegraphData> GridDataList
        {
            get { return _gridDataList; }
            set
            {
                _gridDataList = value;
                this.OnPropertyChanged("GridDataList");
            }
        }


        /// <summary>
        /// 钟表管理列表 Model
        /// </summary>
        private ClockTelegraphData _selectDataModel = new ClockTelegraphData();

        /// <summary>
        /// btnDel_Click reads DataSource.pk, v_id and v_ip_address from this model. The null check
        /// there guards only the model itself.
        /// </summary>
        public ClockTelegraphData SelectDataModel
        {
            get { return _selectDataModel; }
            set
            {
                _selectDataModel = value;
                this.OnPropertyChanged("SelectDataModel");
            }
        }

        /// <summary>
        /// 主机端口号
        /// </summary>
        private int hostPortNumber = 8900;

        /// <summary>
        /// 是否启用UDP端口
        /// </summary>
        private string str_isPortUdp = "0";
        /// <summary>
        /// 报警设备类型
        /// </summary>
        BellDeviceType device_type = BellDeviceType.BZQ;

        /// <summary>
        /// Running online count shared across threads. UpdateStatus seeds it from the online label,
        /// then the IfConnect worker subtracts one per unreachable device and writes it back to the
        /// label.
        /// </summary>
        int number = 0;
        /// <summary>
        /// 报警管理页面构造函数
        /// </summary>
        public AlarmManagementWindow()
        {
            InitializeComponent();
            // Bindings in the XAML, such as GridDataList, resolve against the window itself.
            this.DataContext = this;
        }

        /// <summary>
        /// 窗口加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must run first: it sets device_type and str_isPortUdp, which the ADDRESSER check
                // below, UpdateStatus and the timer refresh all read.
                RuleJudge();
                var server_host = DatabaseConfig.STR_DB_HOST;
                var ip = QuaviNex.Common.Computer.IpAddress;
                // Print settings are offered only on the machine hosting the database, meaning the
                // configured host is loopback or equals this computer's IP.
                if (server_host == "127.0.0.1" || server_host == ip)
                {
                    this.btnPrintSettings.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnPrintSettings.Visibility = Visibility.Collapsed;
                }

                // Starts the grid reload, which finishes later on the dispatcher, so the count
                // check below runs before the rows exist.
                RefreshCashingList();

                EchoLocalIpAddress();
                string msg = "";
                // If the device-count check fails, configuration and sync controls are disabled
                // and the method returns early. In that case neither the ADDRESSER welcome message
                // nor the one-minute timer starts for this window.
                var result = ClockRowRulesManagment.VerificationCurrentBellDevcieCount(ref msg);
                if (result == false)
                {
                    MessageBoxHelper.ShowMessageBoxInfo(msg, Constants.WarningDialog);
                    this.btnParameterConfig.IsEnabled = false;
                    this.wpSynchData.IsEnabled = false;
                    return;
                }
                if (device_type == BellDeviceType.ADDRESSER)//老鼠报警器
                {
                    StartUdpListener(true);
                }
                start();
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when there is one.
                var msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载窗口报错：" + msg, ex);
            }
        }

        /// <summary>
        /// 参数配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParameterConfig_Click(object sender, RoutedEventArgs e)
        {
            ParameterConfigWindow win = new ParameterConfigWindow();
            win.Owner = PublicVariables.CurrentWindow;
            // The config dialog gets the same id array the sync buttons use. For the BZQ type it
            // therefore holds only devices that answered a connection probe just now.
            win.roomArray = GetRoomArray();
            win.ShowDialog();
            // Logged after the modal dialog closes, whatever the dialog's result.
            string logMessage = string.Format("{0}[{1}]修改了钟表手环管理参数设置。",
                PublicVariables.CurrentUser.v_name,
                PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
        }

        /// <summary>
        /// 删除报警信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataModel != null)
            {
                var messageBoxResult = MessageBoxHelper.ShowMessageBoxQuestion("确定删除当前选中的报警呼叫信息吗？", Constants.QuestionDialog);
                if (messageBoxResult)
                {
                    // Deletes by primary key. Only on success are the server's device list
                    // reloaded, the grid rebuilt and the count check rerun.
                    bool is_ok = ClockTelegraphManager.Instance.DeleteClockTreasure(SelectDataModel.DataSource.pk);
                    if (is_ok)
                    {
                        DataServerHelper.IServer.UpdateBellDeviceList();
                        MessageBoxHelper.ShowMessageBoxInfo("删除成功！", Constants.INFODialog);
                        string logMessage = string.Format("{0}[{1}]删除了钟表手环管理中的报警按钮,报警按钮ID号[{2}],报警按钮IP[{3}]。",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no,
                            SelectDataModel.DataSource.v_id,
                            SelectDataModel.DataSource.v_ip_address);
                        SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
                        RefreshCashingList();

                        string msg = "";
                        // Deleting can bring the device count back within the check, so controls
                        // disabled at load are re-enabled when it now passes. A failing check
                        // leaves them as they are.
                        var result = ClockRowRulesManagment.VerificationCurrentBellDevcieCount(ref msg);
                        if (result)
                        {
                            this.btnParameterConfig.IsEnabled = true;
                            this.wpSynchData.IsEnabled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 修改报警管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Edits only the grid's current selection. With no selection, the grid is still
            // rebuilt below.
            ClockTelegraphData model = this.DataGridMemInfo.SelectedItem as ClockTelegraphData;
            if (model != null)
            {
                AddClockTelegraphWindow win = new AddClockTelegraphWindow();
                win.Owner = PublicVariables.CurrentWindow;
                win.clockTelegraphDataModel = model;
                win.ShowDialog();
                // The server's device list is reloaded after the dialog closes, whatever the
                // dialog's result.
                DataServerHelper.IServer.UpdateBellDeviceList();

                // The log text takes the ID and IP from SelectDataModel, the bound selection,
                // after the dialog has closed.
                string logMessage = string.Format("{0}[{1}]修改了钟表手环管理中的报警按钮,报警按钮ID号[{2}],报警按钮IP[{3}]。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no,
                         SelectDataModel.DataSource.v_id,
                         SelectDataModel.DataSource.v_ip_address);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
            RefreshCashingList();
        }
        /// <summary>
        /// 添加报警按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string msg = "";
            // Passes true as the second argument, unlike the load and delete calls. On failure
            // only the warning is shown and no dialog opens.
            var result = ClockRowRulesManagment.VerificationCurrentBellDevcieCount(ref msg, true);
            if (result == false)
            {
                MessageBoxHelper.ShowMessageBoxInfo(msg, Constants.WarningDialog);
            }
            else
            {
                AddClockTelegraphWindow win = new AddClockTelegraphWindow();
                win.Owner = PublicVariables.CurrentWindow;
                win.ShowDialog();
                // The server list is reloaded and the grid rebuilt after the dialog closes, even
                // if nothing was added.
                DataServerHelper.IServer.UpdateBellDeviceList();
                RefreshCashingList();
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads the port setting and re-checks whether it is in use before rebuilding the
            // grid.
            EchoLocalIpAddress();
            RefreshCashingList();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSynchronization_Click(object sender, RoutedEventArgs e)
        {
            // All sync handlers share this shape. They differ in the number passed to DownloadData
            // (0 here; 1, 2, 4, 3 and 5 in the others) and in their log text.
            string[] strarray = GetRoomArray();
            // Length is 0 only when the grid is empty, because GetRoomArray sizes its array by
            // GridDataList.Count.
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                // The download is requested before the modal progress window opens.
                DataServerHelper.IServer.DownloadData(0, strarray);

                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();

                // Written once the progress window has been closed.
                string logMessage = string.Format("{0}[{1}]下发了钟表手环管理中的服务信息到钟表手环。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
        }

        /// <summary>
        /// 同步服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSynchronizationService_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                // Same flow as btnSynchronization_Click, with data set 1.
                DataServerHelper.IServer.DownloadData(1, strarray);
                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();

                string logMessage = string.Format("{0}[{1}]下发了钟表手环管理中的服务设置到钟表手环。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
        }

        /// <summary>
        /// Same flow as the other sync handlers, with data set 2.
        /// </summary>
        private void btnSynchronizationGood_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                DataServerHelper.IServer.DownloadData(2, strarray);

                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();


                string logMessage = string.Format("{0}[{1}]下发了钟表手环管理中的好评设置到钟表手环。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
        }

        /// <summary>
        /// 同步房间服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_synchronizationRoomName_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                // Data set 4 is sent here, and 3 in the next handler.
                DataServerHelper.IServer.DownloadData(4, strarray);
                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();



                string logMessage = string.Format("{0}[{1}]下发了钟表手环管理中的房间信息到钟表手环。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
        }

        /// <summary>
        /// 同步技师信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_synchronizationService_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                DataServerHelper.IServer.DownloadData(3, strarray);
                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();


                string logMessage = string.Format("{0}[{1}]下发了钟表手环管理中的技师信息到钟表手环。",
                         PublicVariables.CurrentUser.v_name,
                         PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("信息", logMessage, 0);
            }
        }


        #region  同步闹钟时间
        /// <summary>
        /// 同步闹钟时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_synchronizationErloo_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                // Unlike the handlers above, no system log entry is written.
                DataServerHelper.IServer.DownloadData(5, strarray);
                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();
            }
        }
        #endregion

        #region  推送欢迎信息
        /// <summary>
        /// 推送欢迎信息到设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSynchronizationWelcom_Click(object sender, RoutedEventArgs e)
        {
            string[] strarray = GetRoomArray();
            if (strarray == null || strarray.Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxInfo("您未添加任何钟表报警设备！", Constants.INFODialog);
            }
            else
            {
                // Uses DownWelcom instead of DownloadData and writes no log entry.
                DataServerHelper.IServer.DownWelcom(strarray);
                var progressBarWindow = new SynchronizationProgressBarWindow();
                progressBarWindow.Owner = this;
                progressBarWindow.ShowDialog();
            }
        }
        #endregion
        /// <summary>
        /// 获得房间字符数组
        /// </summary>
        /// <returns></returns>
        private string[] GetRoomArray()
        {
            // The array always has GridDataList.Count slots. Ids fill it from index 0 in grid
            // order.
            var arrylist = new string[GridDataList.Count];
            int i = 0;
            if (device_type == BellDeviceType.BZQ)
            {
                foreach (var u in GridDataList)
                {
                    // For BZQ, a device is included only if it answers a connection probe at this
                    // moment. From the button handlers, each probe runs on the UI thread.
                    var isConn = DataServerHelper.IServer.ConnectionBellDevice(u.DataSource.v_ip_address);
                    if (isConn)
                    {
                        arrylist[i] = u.DataSource.v_id;
                        i++;
                    }
                }
            }
            else
            {
                // ADDRESSER devices are all included without probing.
                foreach (var u in GridDataList)
                {
                    arrylist[i] = u.DataSource.v_id;
                    i++;
                }
            }
            return arrylist;
        }

        /// <summary>
        /// 初始化定时器
        /// </summary>
        private void start()
        {
            // Each call creates and starts a new timer. start is called only from
            // WindowBase_Loaded, after the count check has passed.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            // 60000 ms, so one probe pass per minute. The first probe after loading comes from
            // UpdateStatus through IfConnect, not from this timer.
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(60000);
            dispatcherTimer.Tick += new EventHandler(Timer_Tick);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// 定时器方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Each tick starts a new thread so the probes and 50 ms pauses in RefreshDeviceStatus
            // do not hold the UI dispatcher.
            Thread th = new Thread(Test);
            th.Start();
        }
        /// <summary>
        /// Thread entry point. Exceptions inside RefreshDeviceStatus are caught there.
        /// </summary>
        private async void Test()
        {
             
           await  RefreshDeviceStatus();
        }
        /// <summary>
        /// 刷新缓冲列表
        /// </summary>
        private void RefreshCashingList()
        {
            // Clears on the UI thread first, so when UpdateStatus runs it normally finds an empty
            // list and reloads from ClockTelegraphManager.
            GridDataList.Clear();
            // The task only queues RefreshCashingListByRunnableDelegate on the UI dispatcher. The
            // reload itself happens later on the UI thread.
            Task.Factory.StartNew(RefreshCashingListByRunnable);
        }

        /// <summary>
        /// 定时检测设备在线状态
        /// </summary>
        private async Task RefreshDeviceStatus()
        {
            try
            {
                if (GridDataList != null && GridDataList.Count > 0)
                {
                    int onlineCount = 0;
                    foreach (var clockTelegrapt in GridDataList)
                    {
                        // Probes each device by its stored IP and sets the row's status text to
                        // online or offline.
                        var isConn = DataServerHelper.IServer.ConnectionBellDevice(clockTelegrapt.DataSource.v_ip_address);
                        if (isConn)
                        {
                            clockTelegrapt.StrStatus = "正常";
                            onlineCount++;
                        }
                        else
                        {
                            clockTelegrapt.StrStatus = "离线";
                        }
                        if (device_type == BellDeviceType.ADDRESSER)//老鼠报警器
                        {
                            // The registry value named by the device id holds its IP. An empty
                            // value leaves the current DeviceIp unchanged.
                            var ip = GetcurrHost_Ip(clockTelegrapt.DataSource.v_id);
                            if (!string.IsNullOrEmpty(ip))
                            {
                                clockTelegrapt.DeviceIp = GetcurrHost_Ip(clockTelegrapt.DataSource.v_id);
                            }
                            // The port is filled only once per row, so an existing DevicePort is
                            // kept. The value name is the id plus "Port"; for example, id "12"
                            // reads "12Port".
                            if (str_isPortUdp == "true" && string.IsNullOrEmpty(clockTelegrapt.DevicePort))
                            {
                                clockTelegrapt.DevicePort = GetcurrHost_Ip(clockTelegrapt.DataSource.v_id + "Port");
                            }
                        }
                        // A 50 ms pause between devices, so with 20 devices one pass takes at
                        // least one second plus probe time.
                        await Task.Delay(50);
                    }
                    // Labels belong to the UI thread, and this method runs on the timer's worker
                    // thread, so the counts go through their dispatcher.
                    lblOnlineQuantity.Dispatcher.Invoke(() => lblOnlineQuantity.Content = onlineCount);
                    lblNumberEquipment.Dispatcher.Invoke(() => lblNumberEquipment.Content = GridDataList.Count);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 刷新操作方法
        /// </summary>
        private void UpdateStatus()
        {
            try
            {
                // Non-empty list: rows are kept, and every status is reset to online with a fresh
                // timestamp. The real probe follows in IfConnect.
                if (GridDataList != null && GridDataList.Count > 0)
                {
                    foreach (var clockTelegrapt in GridDataList)
                    {
                        clockTelegrapt.StrStatus = "正常";
                        clockTelegrapt.UpData = System.DateTime.Now;
                    }
                }
                else
                {
                    // Empty list, the usual case after RefreshCashingList: rows are rebuilt from
                    // the stored device records and all start as online.
                    var clockTelegraptList = ClockTelegraphManager.Instance.GetClockTreasureModelList();
                    if (clockTelegraptList != null && clockTelegraptList.Count > 0)
                    {
                        ClockTelegraphData clockTeleData = null;
                        foreach (var clockTelegrapt in clockTelegraptList)
                        {
                            clockTeleData = new ClockTelegraphData();
                            clockTeleData.DataSource = clockTelegrapt;
                            clockTeleData.StrStatus = "正常";
                            if (device_type == BellDeviceType.ADDRESSER)//老鼠报警器
                            {
                                var ip = GetcurrHost_Ip(clockTelegrapt.v_id);
                                if (!string.IsNullOrEmpty(ip))
                                {
                                    clockTeleData.DeviceIp = GetcurrHost_Ip(clockTelegrapt.v_id);
                                }
                                // Here the port is set whenever UDP is enabled, because every row
                                // is new.
                                if (str_isPortUdp == "true")
                                {
                                    clockTeleData.DevicePort = GetcurrHost_Ip(clockTelegrapt.v_id + "Port");
                                }
                            }
                            clockTeleData.UpData = System.DateTime.Now;
                            GridDataList.Add(clockTeleData);
                        }
                    }
                }
                // Every row is marked online at this point, so both labels show the full device
                // count.
                InsertDataStatistics();
                // Seeds number from that label, and IfConnect counts down from it. Example: with 5
                // devices of which 2 are unreachable, the label ends at 3.
                number = int.Parse(lblOnlineQuantity.Content.ToString());
                // Probing runs on a separate thread so connection attempts do not hold the
                // dispatcher that is running this method.
                Thread th = new Thread(IfConnect);
                th.Start();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs on its own thread. StrStatus is set directly on the grid rows, and only the label
        /// update is marshalled to the UI thread.
        /// </summary>
        private void IfConnect()
        {
            try
            {
                if (GridDataList != null && GridDataList.Count > 0)
                {

                    foreach (var clockTelegrapt in GridDataList)
                    {
                        var isConn = DataServerHelper.IServer.ConnectionBellDevice(clockTelegrapt.DataSource.v_ip_address);
                        if (isConn)
                        {
                            clockTelegrapt.StrStatus = "正常";
                        }
                        else
                        {
                            clockTelegrapt.StrStatus = "离线";
                            // Counts down from the seeded total, one per offline device. The timer
                            // path in RefreshDeviceStatus instead counts online devices up from
                            // zero.
                            number = number - 1;
                        }

                        // The label is refreshed after every device, so the count drops step by
                        // step as offline devices are found.
                        lblOnlineQuantity.Dispatcher.Invoke(() =>
                        {
                            lblOnlineQuantity.Content = number;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at info level only. Rows already probed keep their new
                // status.
                LogHelper.WriteInfoLog(this.GetType(), "判断报警器是否在线方法出现异常：" + ex.Message);
            }

        }

        /// <summary>
        /// 插入报警管理设备状态统计
        /// </summary>
        private void InsertDataStatistics()
        {
            //数量统计
            lblNumberEquipment.Content = GridDataList.Count;
            // Counts rows whose status text equals the online value. It runs on the UI thread from
            // UpdateStatus.
            lblOnlineQuantity.Content = GridDataList.Where(e => e.StrStatus == "正常").ToList().Count;
        }

        private void CallBack()
        {

        }

        /// <summary>
        /// 启动实施刷新回调方法
        /// </summary>
        private void RefreshCashingListByRunnable()
        {
            // Runs on the pool thread started by RefreshCashingList. BeginInvoke returns at once
            // and queues the reload on the application dispatcher at Background priority.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(RefreshCashingListByRunnableDelegate));
        }

        private void RefreshCashingListByRunnableDelegate()
        {
            UpdateStatus();
        }

        /// <summary>
        /// 回显本地IP地址
        /// </summary>
        private string EchoLocalIpAddress()
        {
            // Returned unchanged. The method's effect is on lblHostIP and lblPortNumber.
            string currentIP = "";
            // Shows the configured database host, not an address read from the network adapters.
            this.lblHostIP.Content = DatabaseConfig.STR_DB_HOST;

            // A missing i_bzq_port setting keeps the default 8900. A non-numeric value makes
            // int.Parse throw a FormatException.
            string temp = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_bzq_port");
            if (temp != null)
            {
                this.hostPortNumber = int.Parse(temp);
            }
            if (int.TryParse(hostPortNumber.ToString(), out this.hostPortNumber))
            {
                // If anything on this machine already listens on the port over UDP or TCP, the
                // label shows a warning text instead of the number.
                if (PortInUse(hostPortNumber))
                {
                    this.lblPortNumber.Content = "监听默认端口出现问题";
                }
                else
                {
                    this.lblPortNumber.Content = this.hostPortNumber;
                }
            }
            else
            {
                this.lblPortNumber.Content = "获取端口号失败";
            }
            return currentIP;
        }

        /// <summary>
        /// Scans this machine's active UDP listeners first and checks TCP listeners only when no
        /// UDP match is found. It opens no socket itself.
        /// </summary>
        public static bool PortInUse(int port)
        {
            bool inUse = false;
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipProperties.GetActiveUdpListeners();
            foreach (IPEndPoint endPoint in ipEndPoints)
            {
                if (endPoint.Port == port)
                {
                    inUse = true;
                    break;
                }
            }
            if (!inUse)
            {
                ipEndPoints = ipProperties.GetActiveTcpListeners();
                foreach (IPEndPoint endPoint in ipEndPoints)
                {
                    if (endPoint.Port == port)
                    {
                        inUse = true;
                        break;
                    }
                }
            }
            return inUse;
        }

        /// <summary>
        /// 创建bin文件，规避服务端ip地址出现乱码
        /// </summary>
        private void CreateBinTosolveTheIpAddressGarbled()
        {
            byte[] bytes = new byte[35];
            string filePath = null;
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                fs.Write(bytes, 0, bytes.Length);
            }
        }
        #region 消息通知和活动检测

        public void OnNotifyMsg(int id, int port, int equport, string ip)
        {
        }

        /// <summary>
        /// 消息通知方法
        /// </summary>
        /// <param name="msg">显示信息</param>
        /// <param name="sendmsg">要发送的确认信息</param>
        private void NotifyInfo(string msg, string sendmsg)
        {
        }
        #endregion

        /// <summary>
        /// 打开报警盒设置页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_printSettings_Click(object sender, RoutedEventArgs e)
        {
            ClockPrintSettingsWindow win = new ClockPrintSettingsWindow();
            // Owned by this window, unlike the add and edit dialogs, which are owned by
            // PublicVariables.CurrentWindow.
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// Same edit path as btnUpdate_Click, but it neither reloads the server's device list nor
        /// writes a log entry.
        /// </summary>
        private void DataGridMemInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ClockTelegraphData model = this.DataGridMemInfo.SelectedItem as ClockTelegraphData;
            if (model != null)
            {
                AddClockTelegraphWindow win = new AddClockTelegraphWindow();
                win.Owner = PublicVariables.CurrentWindow;
                win.clockTelegraphDataModel = model;
                win.ShowDialog();
            }
            RefreshCashingList();
        }

        /// <summary>
        /// 判断是否为串口
        /// </summary>
        private void RuleJudge()
        {
            // ADDRESSER mode needs two settings to be the string "true": this feature switch and
            // i_conn_type. Otherwise device_type stays BZQ.
            string str_clockoption = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.i_start_clock_treasure_function);
            if (str_clockoption != null && str_clockoption == "true")
            {
                string str_ischuankou = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_conn_type");
                if (str_ischuankou == "true")
                {
                    this.DeviceIp.Header = "设置端口";
                    this.device_type = BellDeviceType.ADDRESSER;
                    this.DeviceIp.Visibility = Visibility.Collapsed;
                    // str_isPortUdp is reassigned only here. Outside ADDRESSER mode it keeps its
                    // initial "0", so the UDP port branches elsewhere stay off.
                    this.str_isPortUdp = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey("i_bzqruleconn_type");
                    if (str_isPortUdp == "true")
                    {
                        this.DevicePort.Visibility = Visibility.Visible;
                    }
                    this.DeviceNumber.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 启动udp报警服务
        /// </summary>
        /// <param name="isLoad">true 为启动，false 为关闭</param>
        private async Task UdpListener(bool isLoad = true)
        {
            string DeviceMessage = "";
            // Only the ADDRESSER type sends anything. For BZQ the task completes at once.
            switch (device_type)
            {
                case BellDeviceType.BZQ://钟表报警器
                    break;
                case BellDeviceType.ADDRESSER://老鼠报警器
                    DeviceMessage = "Welcome 服务器：示例公司连接服务器成功，请配置服务器ip地址！";
                    // When isLoad is false, the startup text is replaced by the shutdown notice
                    // used on window closing.
                    if (isLoad == false)
                    {
                        DeviceMessage = "Welcome 服务器：示例公司已关闭老鼠报警器服务！";
                    }
                    // Targets come from the stored device records, not the grid, so this works
                    // before the grid has been filled.
                    List<base_bzq_info> clockTelegraptList = ClockTelegraphManager.Instance.GetClockTreasureModelList();
                    if (clockTelegraptList != null && clockTelegraptList.Count > 0)
                    {
                        foreach (var clockTelegrapt in clockTelegraptList)
                        {
                            // Addresses each device by its v_id. The two null arguments are passed
                            // straight to BeginSendText.
                            DataServerHelper.IServer.BeginSendText(clockTelegrapt.v_id, DeviceMessage, null, null);

                            // 500 ms between devices; for example, 10 devices take about 5 seconds
                            // to notify.
                            await Task.Delay(500);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 启动或关闭udp报警服务
        /// </summary>
        /// <param name="isLoad">true 为启动，false 为关闭</param>
        private async void StartUdpListener(bool isLoad = true)
        {
            // Wrapper that lets Loaded and Closing start the notification without waiting for it.
            await UdpListener(isLoad);
        }


        /// <summary>
        /// 主机服务关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlarmManagementWindow_Closing(object sender, CancelEventArgs e)
        {
            // After the first message is sent, this handler returns and the window goes on
            // closing. The remaining messages follow after 500 ms delays.
            StartUdpListener(false);
        }
        /// <summary>
        /// 读取主机ip
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetcurrHost_Ip(string fileName)
        {
            string str = "";
            // Opens HKCU\Software\clockRule read-only. A missing key leaves the result empty.
            using (RegistryKey currUserKey = Registry.CurrentUser.OpenSubKey(@"Software\clockRule", false))
            {
                if (currUserKey != null)
                {
                    str = (string)currUserKey.GetValue(fileName);
                }
                try
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        str = "";
                    }
                    if (str.IndexOf('\0') > 0)
                    {
                        str = str.Substring(0, str.IndexOf('\0'));
                    }
                    // Keeps only the first dotted group of four 1–3 digit numbers. If none
                    // matches, as with the "Port" values, the trimmed text is returned as it is.
                    System.Text.RegularExpressions.Match ip = System.Text.RegularExpressions.Regex.Match(str, @"[\d]{1,3}\.[\d]{1,3}\.[\d]{1,3}\.[\d]{1,3}");
                    if (ip.Success)
                    {
                        str = ip.Value;
                    }
                }
                catch
                {

                }
            }
            // Never null: a missing key or value yields an empty string.
            return str;
        }

    }
}
