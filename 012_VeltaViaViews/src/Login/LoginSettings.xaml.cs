/*
 * A WPF settings window where the user picks a mode, a server IP and a site number, connects to a
 * data service on that server, and saves a client site record keyed by this machine's MAC address.
 * On load, the window switches to software rendering, fills its fields from config and loads the
 * site list on a background task. The refresh link repeats the connection checks on the UI thread
 * and reloads the site list. The save handler does its work in a thread-pool task and routes every
 * UI change through the Dispatcher. The modelSystemSetType field is read in InitPageDate and
 * compared in the save handler, so the mode setting is rewritten only when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using QuaviNex.Common;
using GarviTro.BLL.App;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using System.Threading.Tasks;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using QuaviNex.Core;

namespace VeltaVia.Views.Login
{
    /// <summary>
    /// LoginSettings.xaml 的交互逻辑
    /// </summary>
    public partial class LoginSettings : Window
    {
        #region 全局变量
        /// <summary>
        /// Holds the "Modle" config value as read by InitPageDate. The save handler compares the
        /// chosen mode with it to decide whether to write the setting. If config returns null, the
        /// comparison always differs, so the setting gets written.
        /// </summary>
        private string modelSystemSetType = "0";
        /// <summary>
        /// Set to the server host that InitPageDate reads at load time; the save and refresh
        /// handlers read the textbox instead.
        /// </summary>
        private string ipAddress = "";
        #endregion

        public LoginSettings()
        {
            InitializeComponent();
        }

        #region 控件事件
        /// <summary>
        /// 页面鼠标移动事件
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            //系统菜单栏 - 移动窗体鼠标事件
            if (e.LeftButton == MouseButtonState.Pressed) DragMove();
        }
        /// <summary>
        /// 保存按钮事件
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // The mask is shown at once, so every exit path below must hide it again, either
            // directly or through the Dispatcher, or it stays over the window.
            LoadingMask.Visibility = Visibility.Visible;
            // A null IsChecked counts as unchecked, so anything other than a checked linkage
            // button maps to "0".
            string modelSystemSetTypes = rdbLinkageMode.IsChecked.GetValueOrDefault() ? "1" : "0";
            string serverIP = textIPaddress.Text.Trim();
            string macAddress = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            string siteNo = TzxComboBoxSiteNo.Text.Trim();
            int value = 0;
            // The site number must parse as an int before any background work starts; for example,
            // " 12 " trims to "12" and passes, while "A1" is rejected here.
            bool isS = int.TryParse(siteNo, out value);

            if (!isS)
            {
                MessageBoxHelper.ShowWarning("请输入站点编号", "提示");
                TzxComboBoxSiteNo.Focus();
                LoadingMask.Visibility = Visibility.Hidden;
                return;
            }
            // All control values are captured on the UI thread before the task starts, because WPF
            // controls cannot be read from the worker thread.
            string siteName = textSiteName.Text;
            Task.Factory.StartNew(() =>
            {
                // The mode is written before the IP checks, so a changed mode is saved even when a
                // later check stops the save.
                if (this.modelSystemSetType != modelSystemSetTypes)
                {
                    ConfigManager.Instance.SetSettingValue("Modle", modelSystemSetTypes);
                }
                if (string.IsNullOrEmpty(serverIP))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowWarning("请输入服务器IP地址。", "提示");
                    }));
                    return;
                }
                if (!VeltaVia.Modules.Common.CommonFunction.ValidateIPAddress(serverIP))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowWarning("IP地址格式不正确。", "提示");
                    }));
                    return;
                }
                if (string.IsNullOrEmpty(siteNo))
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowWarning("请输入站点编号！", "提示");
                    }));
                    return;
                }
                MySqlHelper mySql = new MySqlHelper();
                try
                {
                    // The host is stored before the data service connection is made, and
                    // ResetConnection follows it, so the database checks below run only after both
                    // steps.
                    EfConstantHelper.SetServerHost(serverIP);
                    var _strUrl = string.Format("http://{0}:{1}/DataService", serverIP, VeltaVia.Modules.StaticVariables.PublicVariables.HostPort);
                    var _strMsg = "";
                    bool connetcR = DataServerHelper.Connect(_strUrl, false, ref _strMsg);
                    EfConstantHelper.ResetConnection();
                    bool result = mySql.HasLogTableExits();
                    // Only this result picks the branch. A false value skips the site save and
                    // shows the "not connected" question instead.
                    bool isInit = ElmeVia.Modules.DataService.DataServerManager.InitDataServiceHepler(_strUrl, out _strMsg);
                    if (isInit)
                    {
                        string logStr = string.Format("成功连接数据库服务,当前连接模式:{0} - 服务地址:{1}", modelSystemSetTypes, serverIP);
                        SystemLogger.InsertLoggerToSystem("系统设置", logStr, 0);
                        // If the first check is false, dbState stays false and the save stops. If
                        // it is true, the check runs again; when that second check is false, a
                        // non-null GetConnDate result still sets dbState to true.
                        bool dbState = mySql.IsHasVipDataBaseExits(serverIP);
                        if (dbState)
                        {
                            dbState = mySql.IsHasVipDataBaseExits(serverIP);
                            if (!dbState)
                            {
                                var connD = StartupMangerment.GetConnDate();
                                if (connD != null)
                                {
                                    dbState = true;
                                }
                            }
                        }
                        if (dbState == false)
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                            {
                                LoadingMask.Visibility = Visibility.Hidden;
                                MessageBoxHelper.ShowError("请先配置数据库连接。", "提示");
                            }));
                            return;
                        }
                        try
                        {
                            // Any exception from this call is swallowed so the site lookup and
                            // save still go ahead.
                            ClientSiteManager.Instance.ModifyMacTransformationZhanDian();
                        }
                        catch
                        {

                        }
                        // The record is looked up by MAC. If none exists, a new one gets its
                        // creation time set, and its pk decides below whether it is updated or
                        // inserted.
                        var clientSite = ClientSiteManager.Instance.GetSiteInfoModelByMac(macAddress);
                        if (clientSite == null)
                        {
                            clientSite = new GarviTro.base_client_site_info();
                            clientSite.t_create_time = DateTime.Now;
                        }
                        clientSite.v_no = siteNo;
                        clientSite.v_mac = macAddress;
                        clientSite.v_name = siteName;
                        var blResult = false;
                        if (clientSite.pk > 0)
                        {
                            blResult = ClientSiteManager.Instance.UpdateSiteInfo(clientSite);
                        }
                        else
                        {
                            // The limit applies only to inserts. For example, "120" is rejected
                            // for a new MAC, but the same number on an existing record (pk > 0)
                            // goes straight to UpdateSiteInfo.
                            int codeNumber = 0;
                            int.TryParse(siteNo, out codeNumber);
                            if (codeNumber > 99)
                            {
                                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                {
                                    LoadingMask.Visibility = Visibility.Hidden;
                                    MessageBoxHelper.ShowError("网吧编号不能超过 99 ,请重试", "提示");
                                }));
                                return;
                            }
                            blResult = ClientSiteManager.Instance.AddSiteInfo(clientSite);
                        }
                        // There is no return here, so after the error the name update and the
                        // local site number still run, and the close is still queued.
                        if (blResult == false)
                        {
                            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                            {
                                LoadingMask.Visibility = Visibility.Hidden;
                                MessageBoxHelper.ShowError("保存站点信息失败。", "提示");
                            }));
                        }
                        // SetClientSiteNum stores the number that InitPageDate reads back through
                        // GetClientSiteNum the next time the window opens.
                        ClientSiteManager.Instance.modifySiteNameValue(clientSite.v_no, clientSite.v_name);
                        EfConstantHelper.SetClientSiteNum(siteNo);
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            LoadingMask.Visibility = Visibility.Hidden;
                            MessageBoxHelper.ShowQuestion("数据库未连接。", "提示");
                        }));
                    }

                }
                catch (Exception ex)
                {
                    // The exception is logged before the error message is queued, and the return
                    // keeps the window open.
                    LogHelper.WriteErrorLog(typeof(LoginSettings), "保存站点信息异常", ex);
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowError("保存站点信息失败。", "提示");
                    }));
                    return;
                }
                // This is reached after success and after the "not connected" branch, so the
                // window closes in both cases. Only the early returns above and a thrown save
                // error leave it open so the user can correct input.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    LoadingMask.Visibility = Visibility.Hidden;
                    this.Close();
                }));
                return;
            });
        }

        /// <summary>
        /// 当前本机选择事件
        /// </summary>
        private void CheckRadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (ckbLocal.IsChecked.GetValueOrDefault())
            {
                textIPaddress.Text = "127.0.0.1";
                textIPaddress.IsEnabled = false;
            }
            else
            {
                textIPaddress.IsEnabled = true;
            }

        }

        /// <summary>
        /// 选择站点信息
        /// </summary>
        private void TzxComboBoxSite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo items are the site records added by load and refresh, whose v_name was
            // changed to the "number(name)" display form.
            var DateItem = TzxComboBoxSite.SelectedItem as GarviTro.base_client_site_info;
            if (DateItem == null)
            {
                return;
            }
            // The record is fetched again by v_no rather than using the item's v_name, which is in
            // display form.
            var newData = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.GetSiteInfoModelSelectNo(DateItem.v_no);

            if (newData != null)
            {
                textSiteName.Text = newData.v_name;
                TzxComboBoxSiteNo.Text = newData.v_no;

            }
            else
            {
                // When no record matches, both fields are cleared so stale values are not saved.
                textSiteName.Text = "";
                TzxComboBoxSiteNo.Text = "";
            }

        }
        /// <summary>
        /// 读取服务器
        /// </summary>
        private void hlbtnRefreshWebAddress_Click(object sender, RoutedEventArgs e)
        {

            // Unlike the save handler, this work all runs on the UI thread, so the mask and the
            // messages are set directly.
            LoadingMask.Visibility = Visibility.Visible;
            string modelSystemSetTypes = rdbLinkageMode.IsChecked.GetValueOrDefault() ? "1" : "0";
            string serverIP = textIPaddress.Text.Trim();
            string macAddress = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            string siteNo = TzxComboBoxSiteNo.Text.Trim();
            // The list is cleared before validation, so a failed check leaves the combo box empty.
            TzxComboBoxSite.Items.Clear();

            if (string.IsNullOrEmpty(serverIP))
            {
                LoadingMask.Visibility = Visibility.Hidden;
                MessageBoxHelper.ShowWarning("请输入服务器IP地址。", "提示");
                return;
            }
            if (!VeltaVia.Modules.Common.CommonFunction.ValidateIPAddress(serverIP))
            {
                LoadingMask.Visibility = Visibility.Hidden;
                MessageBoxHelper.ShowWarning("IP地址格式不正确。", "提示");
                return;
            }
            try
            {
                EfConstantHelper.SetServerHost(serverIP);
                var _strUrl = string.Format("http://{0}:{1}/DataService", serverIP, VeltaVia.Modules.StaticVariables.PublicVariables.HostPort);
                var _strMsg = "";
                DataServerHelper.Connect(_strUrl, false, ref _strMsg);
                EfConstantHelper.ResetConnection();
                bool isInit = ElmeVia.Modules.DataService.DataServerManager.InitDataServiceHepler(_strUrl, out _strMsg);
                if (isInit)
                {
                    MySqlHelper mySql = new MySqlHelper();
                    bool dbState = mySql.IsHasVipDataBaseExits(serverIP);
                    // The same two-step check as in the save handler: false on the first call ends
                    // with false, and a false second call can be rescued by a non-null
                    // GetConnDate.
                    if (dbState)
                    {
                        dbState = mySql.IsHasVipDataBaseExits(serverIP);
                        if (!dbState)
                        {
                            var connD = StartupMangerment.GetConnDate();
                            if (connD != null)
                            {
                                dbState = true;
                            }
                        }
                    }
                    if (dbState == false)
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowWarning("请先配置数据库连接。", "提示");
                        return;
                    }
                    else
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                        MessageBoxHelper.ShowWarning("读取服务器。", "提示");
                        // setIndo keeps the first record for each v_no. For example, records
                        // "5"/"A" and "5"/"B" add only one item, shown as "5(A)". The item's
                        // v_name is overwritten in place with that display text.
                        List<string> setIndo = new List<string>();
                        var list = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.GetSiteInfoModelList();
                        if (list != null && list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                if (!setIndo.Contains(item.v_no))
                                {
                                    item.v_name = String.Format("{0}({1})", item.v_no, item.v_name);
                                    setIndo.Add(item.v_no);
                                    TzxComboBoxSite.Items.Add(item);

                                }
                            }
                            // This runs only when the list is non-empty. It overwrites whatever
                            // number and name the user typed with the record stored for this MAC.
                            var clientSite = ClientSiteManager.Instance.GetSiteInfoModelByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                            if (clientSite != null)
                            {
                                TzxComboBoxSiteNo.Text = clientSite.v_no;
                                textSiteName.Text = clientSite.v_name;
                            }
                        }
                    }
                }
                else
                {
                    LoadingMask.Visibility = Visibility.Hidden;
                    MessageBoxHelper.ShowWarning("请先配置数据库连接。", "提示");
                    return;
                }

            }
            catch (Exception ex)
            {
                // Any exception gets the same warning as an unconfigured database, so the log
                // entry is the only place the cause is kept.
                LoadingMask.Visibility = Visibility.Hidden;
                MessageBoxHelper.ShowWarning("请先配置数据库连接。", "提示");
                LogHelper.WriteErrorLog(typeof(LoginSettings), "读取服务器信息异常", ex);
                return;
            }
        }

        /// <summary>
        /// 获取网咖名字信息
        /// </summary>
        private void TzxComboBoxSiteNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the site number box fills in the name only when a record matches. An empty
            // box or an unknown number leaves the name as it is.
            var cNo = TzxComboBoxSiteNo.Text;
            if (string.IsNullOrEmpty(cNo))
            {
                return;
            }
            var newData = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.GetSiteInfoModelSelectNo(cNo);

            if (newData != null)
            {
                textSiteName.Text = newData.v_name;

            }
        }
        #endregion


        #region 函数方法
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void InitPageDate()
        {
            // When config returns null, neither radio button is set and the XAML state stands. Any
            // value other than "0" selects linkage mode.
            modelSystemSetType = ConfigManager.Instance.GetSettingValueByKey("Modle");
            if (modelSystemSetType != null)
            {
                if (modelSystemSetType == "0")
                {
                    rdbRevenueModel.IsChecked = true;
                }
                else
                { rdbLinkageMode.IsChecked = true; }
            }
            this.ipAddress = EfConstantHelper.GetServerHost();
            textIPaddress.Text = ipAddress;
            // The mask is hidden here but shown again below with the loading text, so it stays up
            // until the background task queues its hide.
            LoadingMask.Visibility = Visibility.Hidden;
            //获取站点编号
            string siteNo = EfConstantHelper.GetClientSiteNum();
            if (!string.IsNullOrEmpty(siteNo))
            {
                TzxComboBoxSiteNo.Text = siteNo;
            }
            //获取本机IP
            textBJIPaddress.Text = QuaviNex.Common.GetSystemInfo.GetIPAddress();
            LoadingMask.Visibility = Visibility.Visible;

            LoadingMask.TextBlockShowText.Text = "正在加载";

            // The list is queried on the thread pool and each item is added through its own
            // BeginInvoke. The mask-hiding call is queued after them at the same priority, so it
            // runs once the items are in.
            Task.Run(() =>
            {
                try
                {
                    List<string> setIndo = new List<string>();
                    var list = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.GetSiteInfoModelList();
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Duplicate v_no values are dropped the same way as in refresh, and
                            // the kept item's v_name becomes "number(name)".
                            if (!setIndo.Contains(item.v_no))
                            {
                                item.v_name = String.Format("{0}({1})", item.v_no, item.v_name);
                                setIndo.Add(item.v_no);
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    TzxComboBoxSite.Items.Add(item);
                                }));

                            }
                        }
                        // The MAC lookup runs inside the dispatched action, so it executes on the
                        // UI thread. It is skipped when the list is empty.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var clientSite = ClientSiteManager.Instance.GetSiteInfoModelByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                            if (clientSite != null)
                            {
                                TzxComboBoxSiteNo.Text = clientSite.v_no;
                                textSiteName.Text = clientSite.v_name;
                            }
                        }));

                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                    }));
                }
                catch
                {
                    // Any failure while loading only hides the mask, leaving the combo box with
                    // whatever items were already queued.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadingMask.Visibility = Visibility.Hidden;
                    }));
                }

            });


        }
        #endregion


        #region 页面加载
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window is switched to software rendering. Any failure here, such as no
                // HwndSource yet, is ignored so that InitPageDate still runs.
                var hwndSource = (HwndSource)PresentationSource.FromVisual(this);
                var target = hwndSource.CompositionTarget;
                target.RenderMode = RenderMode.SoftwareOnly;

            }
            catch { }
            // Called from Loaded, so all named controls, including LoadingMask, exist before they
            // are filled.
            InitPageDate();
        }
        #endregion

    }
}
