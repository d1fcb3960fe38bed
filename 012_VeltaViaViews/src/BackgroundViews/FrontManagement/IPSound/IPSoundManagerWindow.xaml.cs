/*
 * Lists the stored IP sound devices in a grid and lets the user add, edit, delete, configure and
 * refresh them. Init reloads GridDataList from IPSoundManager and wraps each record in an
 * IPSoundModel that holds its enable text and online text. It then starts a thread that asks the
 * data server whether each device is online. A DispatcherTimer repeats that check every 60 seconds
 * until the window closes. The add, edit and double-click handlers open ADDIPSoundWindow modally
 * and call Init once it closes. A row reads "在线" only when the server reports the device online
 * and its i_flag is 1.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.AudioDevice;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.IPSound
{
    /// <summary>
    /// IPSoundManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IPSoundManagerWindow : WindowBase
    {
        /// <summary>
        /// 提示框：只给确定按钮时为提示，给了取消按钮时为询问；返回 true 表示按了确定
        /// </summary>
        private bool? ShowCustomerMessageDialog(string message, string okText, string cancelText = null)
        {
            // Only whether cancelText is null chooses the dialog: null gives a plain message box,
            // anything else a question box. Neither okText nor cancelText is passed on to
            // MessageBoxHelper.
            if (cancelText == null)
            {
                return MessageBoxHelper.Show(message);
            }
            return MessageBoxHelper.ShowQuestion(message);
        }

        /// <summary>
        /// 列表数据
        /// </summary>
        public ObservableCollection<IPSoundModel> GridDataList
        {
            get { return _GridDataList; }
            // The setter raises a change notification when the whole collection is replaced, but
            // Init never replaces it; it clears and refills the same instance.
            set { _GridDataList = value; this.OnPropertyChanged("GridDataList"); }
        }

        private ObservableCollection<IPSoundModel> _GridDataList = new ObservableCollection<IPSoundModel>();

        /// <summary>
        /// 选择的数据实体
        /// </summary>
        public IPSoundModel SelectDataModel
        {
            get { return selectDataModel; }
            set { selectDataModel = value; this.OnPropertyChanged("SelectDataModel"); }
        }

        private IPSoundModel selectDataModel = null;


        public IPSoundManagerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化
            Task.Factory.StartNew(new System.Action(() => System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() => Init()))));

            // The timer starts right away, so the first recheck runs about 60 s after load. The
            // timer is a local that is stopped when the window closes.
            InitRefushStatus();
        }


        /// <summary>
        /// 初始化刷新
        /// </summary>
        private void InitRefushStatus()
        {
            // The timer lives only in this local; it stays reachable through its Tick
            // subscription, and the Closed handler below is what stops it.
            DispatcherTimer timer = new DispatcherTimer();
            // 60 * 1000 ms gives one tick every 60 seconds.
            timer.Interval = System.TimeSpan.FromMilliseconds(60 * 1000);
            timer.Tick += new System.EventHandler(TimerTick);
            // Stopping and unhooking on Closed keeps ticks from starting device checks after the
            // window is gone.
            this.Closed += (s, args) => { timer.Stop(); timer.Tick -= TimerTick; };
            timer.Start();
        }

        /// <summary>
        /// 定时器到点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerTick(object sender, System.EventArgs e)
        {
            // Each tick starts a fresh thread, and ticks do not wait for an earlier check to
            // finish. Because Thread takes a void delegate, the async lambda returns at its first
            // await, and the rest of ReCheckDevice continues on the thread pool.
            Thread thread = new Thread(async () => await ReCheckDevice());
            thread.Start();
        }

        /// <summary>
        /// 重新检查设备
        /// </summary>
        private async Task ReCheckDevice()
        {
            // Any exception ends the pass without a trace, and devices not yet reached keep their
            // previous Status until the next tick.
            try
            {
                if (GridDataList != null && GridDataList.Count > 0)
                {
                    foreach (var item in GridDataList)
                    {
                        // The query is built from the stored record's call-out number, address,
                        // name and password.
                        QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice = new QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice();
                        audioDevice.DeviceCallNo = item.IpSoundDeviceModel.v_callout_no;
                        audioDevice.DeviceIP = item.IpSoundDeviceModel.v_terminal_address;
                        audioDevice.DeviceName = item.IpSoundDeviceModel.v_terminal_name;
                        audioDevice.DevicePwd = item.IpSoundDeviceModel.v_terminal_pwd;

                        bool weixinStatus = QuaviNex.Core.DataServerHelper.IServer.GetAudioDeviceOnLineState(audioDevice);
                        // Both conditions must hold. A null i_flag counts as 0, so a device the
                        // server reports online but whose flag is null or not 1 still shows "已离线".
                        if (weixinStatus && item.IpSoundDeviceModel.i_flag.GetValueOrDefault() == 1)
                        {
                            item.Status = "在线";
                        }
                        else
                        {
                            item.Status = "已离线";
                        }

                        // Devices are checked one after another with a 50 ms pause in between. Ten
                        // devices take at least 0.5 s plus the server call time.
                        await Task.Delay(50);
                    }
                }
            }
            catch
            {
                
            }        
        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        private void Init()
        {
            // Init runs on the UI thread, both at load through the dispatcher and from the button
            // handlers, so the collection is cleared and filled there.
            GridDataList.Clear();

            var ipSoundList = IPSoundManager.Instance.GetIPSoundModelList();
            if (ipSoundList != null && ipSoundList.Count > 0)
            {
                IPSoundModel ipSoundModel = null;
                foreach (var item in ipSoundList)
                {
                    ipSoundModel = new IPSoundModel();
                    ipSoundModel.IpSoundDeviceModel = item;
                    // A missing i_flag reads as 0 here, the same as in the online checks.
                    ipSoundModel.FlagStatus = item.i_flag.GetValueOrDefault()==1?"启用":"禁用";
                    // Every row starts as "在线" until the background check below overwrites its
                    // Status.
                    ipSoundModel.Status = "在线";
                    GridDataList.Add(ipSoundModel);
                }
            }

            // The per-device server calls run off the UI thread so loading the grid does not wait
            // on them. The thread walks the collection that was just filled.
            var thread = new Thread(() => UpdateGridThreadTask());
            thread.Start();
        }

        /// <summary>
        /// 这波刷新设备，线程执行
        /// </summary>
        private void UpdateGridThreadTask()
        {
            // This is the same check as ReCheckDevice, without the 50 ms pause, and it logs the
            // exception message instead of discarding it.
            try
            {
                if (GridDataList != null && GridDataList.Count > 0)
                {
                    foreach (var item in GridDataList)
                    {
                        QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice audioDevice = new QuaviNex.ZenrarenMemLocalServiceProxy.AudioDevice();
                        audioDevice.DeviceCallNo = item.IpSoundDeviceModel.v_callout_no;
                        audioDevice.DeviceIP = item.IpSoundDeviceModel.v_terminal_address;
                        audioDevice.DeviceName = item.IpSoundDeviceModel.v_terminal_name;
                        audioDevice.DevicePwd = item.IpSoundDeviceModel.v_terminal_pwd;

                        bool weixinStatus = QuaviNex.Core.DataServerHelper.IServer.GetAudioDeviceOnLineState(audioDevice);
                        if (weixinStatus && item.IpSoundDeviceModel.i_flag.GetValueOrDefault() == 1)
                        {
                            item.Status = "在线";
                        }
                        else
                        {
                            item.Status = "已离线";
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The log entry carries only the message, typed to the declaring class.
                QuaviNex.Log.LogHelper.WriteInfoLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, "" + ex.Message);
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            //判断是否可以创建服务，不创建服务，不能添加，显示
            string outErrorMesage = "";
            // Adding is allowed only when this count check passes. When it fails, the text it
            // wrote into outErrorMesage is shown and no window opens.
            bool bellCoundStatus = AudioDeviceManager.VerificationCurrentBellDevcieCount(ref outErrorMesage, false);
            if (!bellCoundStatus)
            {
                ShowCustomerMessageDialog(outErrorMesage, "确认");
                return;
            }

            ADDIPSoundWindow iPSoundWindow = new ADDIPSoundWindow();
            iPSoundWindow.Owner = PublicVariables.CurrentWindow;
            iPSoundWindow.ShowDialog();

            // The grid is reloaded after the dialog closes whether or not anything was saved.
            Init();
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataModel == null)
            {
                ShowCustomerMessageDialog("请先选择需要修改的设备", "确认");
                return;
            }

            ADDIPSoundWindow iPSoundWindow = new ADDIPSoundWindow();
            // Editing reuses the add window and hands it the selected row's stored record through
            // selectModel.
            iPSoundWindow.selectModel = SelectDataModel.IpSoundDeviceModel;
            iPSoundWindow.Owner = PublicVariables.CurrentWindow;
            iPSoundWindow.ShowDialog();

            Init();
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (SelectDataModel == null)
            {
                ShowCustomerMessageDialog("请先选择需要修改的设备", "确认");
                return;
            }

            //询问客户
            var clickStatus = ShowCustomerMessageDialog("确认删除选中的设备吗？", "确认", "取消");
            // A null result counts as cancel, so only an explicit confirm goes on to delete.
            if (!clickStatus.GetValueOrDefault())
            {
                return;
            }


            // Deletion is by the record's pk.
            bool deleteStatus = IPSoundManager.Instance.DeleteIPSound(SelectDataModel.IpSoundDeviceModel.pk);
            if (deleteStatus)
            {
                ShowCustomerMessageDialog("删除设备成功", "确认");

                string outErrorMesage = "";
                bool bellCoundStatus = AudioDeviceManager.VerificationCurrentBellDevcieCount(ref outErrorMesage, false);
                // The grid is reloaded and the parameter button enabled only if the count check
                // passes after the delete. Otherwise the deleted row stays listed until the next
                // refresh.
                if (bellCoundStatus)
                {
                    btnParameterConfig.IsEnabled = true;
                    Init();
                }
            }
            else
            {
                ShowCustomerMessageDialog("删除设备失败", "确认");
            }
        }

        /// <summary>
        /// 参数配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParameterConfig_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, the parameter window still opens, with an empty call-out number.
            string callOutNo = "";
            if (SelectDataModel != null)
            {
                callOutNo = SelectDataModel.IpSoundDeviceModel.v_callout_no;
            }

            IPSoundParameterConfigWindow iPSoundParameterConfigWindow = new IPSoundParameterConfigWindow();
            iPSoundParameterConfigWindow.Owner = PublicVariables.CurrentWindow;
            iPSoundParameterConfigWindow.calloutNo = callOutNo;
            iPSoundParameterConfigWindow.ShowDialog();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // A manual refresh rebuilds the rows, which show "在线" again until the new background
            // check finishes.
            Init();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, which stops the status timer.
            Close();
        }

        /// <summary>
        /// 双击打开设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridDevice_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectDataModel == null)
            {
                ShowCustomerMessageDialog("请先选择需要修改的设备", "确认");
                return;
            }

            // A double-click behaves exactly like the edit button.
            ADDIPSoundWindow iPSoundWindow = new ADDIPSoundWindow();
            iPSoundWindow.selectModel = SelectDataModel.IpSoundDeviceModel;
            iPSoundWindow.Owner = PublicVariables.CurrentWindow;
            iPSoundWindow.ShowDialog();

            Init();
        }
    }

    /// <summary>
    /// IP声呗实体
    /// </summary>
    public class IPSoundModel : VeltaVia.ViewModel.ViewModelBase
    {
        /// <summary>
        /// This is one grid row: the stored device record plus two display strings. Each setter
        /// raises OnPropertyChanged, so Status values written by the check threads are announced to
        /// observers.
        /// </summary>
        private GarviTro.base_ip_sound_device ipSoundDeviceModel;
        private string status;
        private string flagStatus;

        /// <summary>
        /// IP声呗实体
        /// </summary>
        public GarviTro.base_ip_sound_device IpSoundDeviceModel
        {
            get { return ipSoundDeviceModel; }
            set { ipSoundDeviceModel = value; OnPropertyChanged("IpSoundDeviceModel"); }
        }

        /// <summary>
        /// 刷新，是否在线
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; OnPropertyChanged("Status"); }
        }
        /// <summary>
        /// 启用状态
        /// </summary>
        public string FlagStatus
        {
            get { return flagStatus; }
            set { flagStatus = value; OnPropertyChanged("FlagStatus"); }
        }
    }
}
