/*
 * Shows the progress of a device-data download from a server and lets the user close the window
 * when it ends. On load, a polling loop on the UI dispatcher calls
 * BeginGetBellDrviceDataDownloadRes every 3 seconds. Each reply goes back to the dispatcher in
 * AnalyseCallbackClientEvent, which updates the progress bar, the status text and the log. The
 * submit button, if rooms were given, waits 3 seconds and then calls BeginDownloadData with 5 and
 * the rooms. The shared flag bl keeps polling alive and is cleared on completion with content,
 * after more than 100 zero-progress replies, on an exception, or when the window closes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure
{
    /// <summary>
    /// 多进度条窗体
    /// </summary>
    public partial class SynchronizationProgressBarWindow : Window
    {
        /// <summary>
        /// 需要同步的设备对象集合
        /// </summary>
        private string[] rooms;

        /// <summary>
        /// Counts replies that report zero progress; it is reset when polling starts. Once it
        /// passes 100, polling stops and a failure is shown, which takes at least about five
        /// minutes at 3 seconds per poll.
        /// </summary>
        int logNullCount = 0;

        //下载完成之后不在继续请求
        bool bl = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SynchronizationProgressBarWindow()
        {
            rooms = null;
            logNullCount = 0;
            bl = true;
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so InitializeComponent runs before rooms is
        /// set. Loaded fires later, so rooms is already set by then.
        /// </summary>
        public SynchronizationProgressBarWindow(string[] rooms):this()
        {
            this.rooms = rooms;
        }

        /// <summary>
        /// 加载完成初始化参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinPrograssBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Polling starts whether or not rooms is set. It is queued with BeginInvoke, so it
            // begins after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => SetMaxValue()));
            if (rooms != null)
            {
                if (string.IsNullOrEmpty(txtLog.Text)&&rooms!=null)
                {
                    // The request timestamp is written only while the log is still empty.
                    txtLog.Text = "请求设备数据时间："+DateTime.Now.ToString("G")+"\r\n";
                }
            }
        }

        /// <summary>
        /// 开始轮询下载结果
        /// </summary>
        async void SetMaxValue()
        {
            await AnalyseCallbackTask();
        }

        //向设备端下载设备配置信息
        /// <summary>
        /// 请求下载设备配置.[分段形式]
        /// </summary>
        public async void DownloadConfig()
        {
            await DownloadConfigTask();
        }

        /// <summary>
        /// 延时后发送下载请求[分段形式]
        /// </summary>
        public async Task DownloadConfigTask()
        {
            await Task.Delay(3000);
            AsyncCallback callback = new AsyncCallback(AnalyseCallback);
            // This request's result is only ended in AnalyseCallback. The progress shown comes
            // from the separate polling loop.
            QuaviNex.Core.DataServerHelper.IServer.BeginDownloadData(5, rooms, callback, null);
        }

        void AnalyseCallback(IAsyncResult ar)
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Runs at Background priority on the UI thread, so EndDownloadData is called after
                // pending UI work has been handled.
                QuaviNex.Core.DataServerHelper.IServer.EndDownloadData(ar);
            }
            ));
        }

        private void AnalyseCallbackClientEvent(IAsyncResult ar)
        {
            // The reply may arrive on a worker thread, so all control updates are moved onto the
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                var request = QuaviNex.Core.DataServerHelper.IServer.EndGetBellDrviceDataDownloadRes(ar);

                if (request != null)
                {
                    if (!request.DownloadCompleted)
                    {
                        // Progress is rounded to two decimals, for example 37.456 becomes 37.46
                        // and shows as "37.46%".
                        double round = Math.Round((double)(request.DownloadProcess), 2);
                        progressBar.Value = round;
                        txtLog.Focus();
                        txtLog.Text = request.DownloadContent;
                        tbProcessValue.Text = progressBar.Value.ToString() + "%  拉取设备数据中...";
                        txtLog.CaretIndex = txtLog.Text.Length;
                        txtLog.ScrollToEnd();
                    }
                    else
                    {
                        progressBar.Value = 100;
                        tbProcessValue.Text = "拉取数据已完成！";
                        txtLog.Focus();
                        txtLog.Text = request.DownloadContent;
                        txtLog.SelectionStart = txtLog.Text.Length;
                        txtLog.CaretIndex = txtLog.Text.Length;
                        txtLog.ScrollToEnd();
                        // A completed download with empty content does not clear bl, so polling
                        // goes on.
                        if (!string.IsNullOrEmpty(request.DownloadContent))
                        {
                            bl = false;
                            btnSave.IsEnabled = true;
                        }
                    }

                    // Also runs after the completed branch, so a completed reply that reports 0
                    // progress still counts toward the failure limit.
                    if (request.DownloadProcess == 0)
                    {
                        ++logNullCount;
                        if (logNullCount > 100)
                        {
                            tbProcessValue.Text = "拉取设备信息失败";
                            txtLog.Text = "拉取设备信息失败，请重试~";
                            btnSave.IsEnabled = true;
                            bl = false;
                        }
                        else
                        {
                            tbProcessValue.Text = "拉取设备信息失败";
                            txtLog.Text = "正在重新请求数据...";
                        }
                    }
                }

                if (request == null || string.IsNullOrEmpty(request.DownloadContent))
                {
                    // Adds a marker on every poll that brings no content, so the log grows while
                    // waiting.
                    txtLog.Text += "->";
                }

                if (txtLog != null)
                {
                    txtLog.Focus();
                    txtLog.CaretIndex = txtLog.Text.Length;
                    txtLog.ScrollToEnd();
                }
                }
                catch (Exception)
                {
                    // Any failure while reading the reply ends polling and enables the button so
                    // the window can be closed.
                    tbProcessValue.Text = "拉取设备信息失败";
                    txtLog.Text = "拉取设备信息失败，请重试~";
                    btnSave.IsEnabled = true;
                    bl = false;
                }
            }));
        }

        /// <summary>
        /// 异步回调结果
        /// </summary>
        async Task AnalyseCallbackTask()
        {
            try
            {
                logNullCount = 0;
                // bl is checked only after each delay, so a request already sent can still update
                // the window after bl is cleared.
                while (bl == true)
                {
                    AsyncCallback callback = new AsyncCallback(AnalyseCallbackClientEvent);
                    QuaviNex.Core.DataServerHelper.IServer.BeginGetBellDrviceDataDownloadRes(callback, null);

                    await Task.Delay(3000);
                }
            }
            catch (Exception ex)
            {
                tbProcessValue.Text = "拉取设备信息失败";
                txtLog.Text = "拉取设备信息失败，请重试~";
                btnSave.IsEnabled = true;
                bl = false;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The save button only closes the window. Closing clears bl through OnClosed.
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stops the polling loop once its current delay ends.
            bl = false;
            base.OnClosed(e);
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Without rooms, submitting does nothing.
            if (rooms!=null)
            {
                DownloadConfig();
            }
        }
    }
}
