/*
 * Shows a customer-facing checkout window, placed on a chosen monitor, that mirrors the current
 * bill's amounts, items, member data and fee rule while a slogan scrolls across the bottom. On
 * load, the window positions itself first and then loads the shop name and slogans. It then
 * assigns AsyncLoadDeviceInfoStatus to UnionPayView.doubleScreenCheckOutDelegate, which is how
 * checkout data reaches the screen. A DispatcherTimer and roll_Tick share the slogan list, index
 * and label position with SlideBroadcast to run the ticker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.CheckoutManager;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.DoubleScreen
{
    /// <summary>
    /// CheckOutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckOutWindow : Window
    {

        public static System.Collections.ObjectModel.ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> SellProductInfoLists = new System.Collections.ObjectModel.ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>();
        /// <summary>
        /// Set this before the window loads. When true on a two-monitor setup, ShowOnSecondScreen
        /// picks the other monitor and keeps the window in Normal state instead of maximizing it.
        /// </summary>
        public bool isShowToHomeScreen = false;

        #region 广告推荐语滚动显示
        /// <summary>
        /// Filled from DoubleScreenManager by SlideBroadcast. currentShowSpotting indexes it and
        /// wraps to 0. timerDown is created once and restarted on later calls.
        /// </summary>
        List<base_gl_double_screen> lstSpottingBroadcast = null;
        private int currentShowSpotting = 0;
        private System.Windows.Threading.DispatcherTimer timerDown = null;
        #endregion

        #region 构造函数 
        public CheckOutWindow()
        {
            InitializeComponent();
        }
        #endregion


        #region 页面加载
        /// <summary>
        /// Positioning runs before loading, so the ticker starts only after the window has its size
        /// and placement.
        /// </summary>
        public void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //判断版本
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.GuangdongKaraok)
            {
                // These two amount rows appear only for that software version and stay hidden
                // otherwise.
                wpPl.Visibility = Visibility.Visible;
                wpZl.Visibility = Visibility.Visible;
            }

            // 展示到副屏
            ShowOnSecondScreen();

            // 加载页面信息
            loeadViewInfo();
        }
        #endregion

        #region 加载页面信息
        /// <summary>
        /// 加载页面信息
        /// </summary>
        public void loeadViewInfo()
        {
            //保证获取广告推荐语
            DoubleScreenManager.loeadDoubleScreenSetting();

            //门店名称
            txtShopName.Text = DoubleScreenManager.ShopName;

            // 订阅消息
            UnionPayView.doubleScreenCheckOutDelegate = AsyncLoadDeviceInfoStatus;

            // 轮播语
            SlideBroadcast();
        }
        #endregion

        #region 订阅消息
        /// <summary>
        /// 订阅消息
        /// </summary>
        /// <param name="e"></param>
        private void AsyncLoadDeviceInfoStatus(CheckInfoModel e)
        {
            // A null payload leaves everything already on screen unchanged.
            if (e == null) return;

            if (!DoubleScreenManager.IsOpenDoubleScreen)
                return;

            System.Windows.Forms.Screen[] screen = System.Windows.Forms.Screen.AllScreens;
            // With a single monitor, updates still go through if IsOpenNoDoubleScreen is set.
            // Otherwise this checkout data is ignored.
            if (screen.Length <= 1 && !DoubleScreenManager.IsOpenNoDoubleScreen)
            {
                return;
            }

            // The grid is cleared first so the previous order's items don't linger when the new
            // payload carries an empty or null item list.
            dataGridSelectItemList.ItemsSource = null;

            // Every amount shows two decimals; for example, 12.5 is displayed as 12.50.
            labItemMoney.Content = e.ItemMoney.ToString("0.00");
            labTimeMoney.Content = e.TimeMoney.ToString("0.00");
            labPlMoney.Content = e.PlMoney.ToString("0.00");
            labRoomMoney.Content = e.RoomMoney.ToString("0.00");
            labServeMoney.Content = e.ServeMoney.ToString("0.00");
            labLeaseMoney.Content = e.LeaseMoney.ToString("0.00");
            labZsMoney.Content = e.ZsMoney.ToString("0.00");
            labZkMoney.Content = e.ZkMoney.ToString("0.00");
            labJmRoomMoney.Content = e.JmRoomMoney.ToString("0.00");
            labYhMoney.Content = e.YhMoney.ToString("0.00");
            labMlMoney.Content = e.MlMoney.ToString("0.00");
            // Member labels are reset so the previous member isn't shown when MemData is null.
            labMemName.Content = "";
            labMemMoney.Content = "";
            labMemNo.Content = "";
            if (e.MemData != null)
            {
                labMemName.Content = e.MemData.v_name;
                labMemMoney.Content = e.MemData.f_total_money;
                labMemNo.Content = e.MemData.v_no;
            }

            txtYsMoney.Text = e.YsMoney.ToString("0.00");
            txtSyMoney.Text = e.SyMoney.ToString("0.00");
            txtCheckMoney.Text = e.CheckMoney.ToString("0.00");
            txtTotalMoney.Text = e.TotalMoney.ToString("0.00");

            if (e.CurrentCommodityList != null && e.CurrentCommodityList.Count > 0)
            {
                // The order number comes from the first item. txtddno isn't cleared when the list
                // is empty, so it keeps the last order number.
                var commodityList = new System.Collections.ObjectModel.ObservableCollection<SellProductInfoModel>(e.CurrentCommodityList);
                txtddno.Text = commodityList[0].vDdNo;
                dataGridSelectItemList.ItemsSource = commodityList;
            }

            // Bill details come from OrderBillManager.CurrentBillsNo rather than from the payload,
            // and the end time shown is the current clock time.
            var currentBillOrderData = BillsManager.Instance.GetBillOrderDataModel(OrderBillManager.CurrentBillsNo);
            if (currentBillOrderData != null)
            {
                labStartTime.Content = currentBillOrderData.t_open_room_time.ToString("yyyy-MM-dd HH:mm:ss");
                labEndTime.Content = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                // No rule is looked up when the bill has no accounting rule key; missing
                // i_ztjfsc and i_jfsc values below are shown as empty.
                base_time_rules rule = currentBillOrderData.i_accounting_rules_pk.HasValue
                    ? TimeRulesManager.Instance.GetTimeRulesModel(currentBillOrderData.i_accounting_rules_pk.Value)
                    : null;

                txtMarke.Text = currentBillOrderData.v_mark;
                labRuleName.Content = currentBillOrderData.v_accounting_rules_name;
                // Null durations become 0, which GetTimeString renders as an empty string.
                labZTSC.Content = GetTimeString(currentBillOrderData.i_ztjfsc.GetValueOrDefault());
                labJFSC.Content = GetTimeString(currentBillOrderData.i_jfsc.GetValueOrDefault());

                if (rule != null && rule.i_xs_fwf == 1)
                {
                    // The rule's fee row is shown only when the rule enables the service fee
                    // display.
                    base_time_rules_fee fee = TimeRulesManager.Instance.getFwfModel(rule.pk, rule.i_jfgz_type.GetValueOrDefault(), rule.i_fsdjf_type.GetValueOrDefault());
                    if (fee != null)
                    {
                        // A segment from 0 to 60, for example, shows as 0—60段.
                        labFWSD.Content = fee.i_fwf_start + "—" + fee.i_fwf_end + "段";
                        // Type 1 shows a per-amount rule. Any other value shows a per-minutes
                        // rule; for example, 30 minutes at 5 displays 每30分钟5元.
                        if (fee.i_fwf_lx == 1)
                        {
                            labFWRule.Content = "每满" + fee.f_fwf_mxs_money + "元";
                        }
                        else
                        {
                            labFWRule.Content = "每" + fee.i_fwf_mmfz + "分钟" + fee.f_fwf_mmfz_money + "元";
                        }
                    }
                }
            }
        }
        #endregion

        #region 时间转换
        /// <summary>
        /// Splits a count of seconds into hours, minutes and seconds, and leaves out zero units
        /// except in the cases the conditions keep. For example, 3725 gives 1小时2分钟5秒, 3605 gives
        /// 1小时0分钟5秒, 3660 gives 1小时1分钟0秒, 3600 gives 1小时, and 0 gives an empty string.
        /// </summary>
        private string GetTimeString(int aa)
        {
            int hour = aa / 3600;
            int minute = aa % 3600 / 60;
            int second = aa % 60;
            string content = "";
            if (hour > 0)
            {
                content += string.Format("{0}小时", hour);
            }
            if (minute > 0 || (hour > 0 && second > 0))
            {
                content += string.Format("{0}分钟", minute);
            }
            if (second > 0 || (hour > 0 && minute > 0))
            {
                content += string.Format("{0}秒", second);
            }
            return content;
        }
        #endregion

        #region 广告轮播语
        /// <summary>
        /// Shows the slogan at the current index and starts the ticker. With no slogans, the label
        /// and timer are left untouched.
        /// </summary>
        private void SlideBroadcast()
        {
            lstSpottingBroadcast = DoubleScreenManager.glDoubleScreensSloganList;

            if (lstSpottingBroadcast == null || lstSpottingBroadcast.Count == 0)
            {
                return;
            }

            labSloganInfo.Content = lstSpottingBroadcast[currentShowSpotting].v_name;

            // The label starts just past the right edge. Canvas Right is set to the container
            // width plus the label width, and each tick subtracts 10 from both offsets. With a
            // container 800 wide and a label 200 wide, Right starts at 1000, so a pass takes 100
            // ticks, or about 10 seconds at 100 ms per tick.
            Canvas.SetLeft(labSloganInfo, this.canvasContainer.ActualWidth);
            Canvas.SetRight(labSloganInfo, this.canvasContainer.ActualWidth + labSloganInfo.ActualWidth);
            if (timerDown == null)
            {
                timerDown = new System.Windows.Threading.DispatcherTimer();
                //设置时间间隔
                timerDown.Interval = TimeSpan.FromMilliseconds(100);
                timerDown.Tick += new EventHandler(roll_Tick);
                timerDown.Start();
            }
            else
            {
                timerDown.Start();
            }

        }
        /// <summary>
        /// 滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roll_Tick(object sender, EventArgs e)
        {
            // While Right is above 0 the current slogan is still crossing the screen, so it moves
            // 10 units to the left.
            if (Canvas.GetRight(labSloganInfo) > 0)
            {
                double left = Canvas.GetLeft(labSloganInfo);
                left -= 10;
                double right = Canvas.GetRight(labSloganInfo);
                right -= 10;
                Canvas.SetLeft(labSloganInfo, left);
                Canvas.SetRight(labSloganInfo, right);

            }
            else
            {
                // The pass is finished, so the index moves to the next slogan, wraps to 0 after
                // the last one, and the label is put back at the right edge.
                currentShowSpotting++;
                if (currentShowSpotting == lstSpottingBroadcast.Count)
                {
                    currentShowSpotting = 0;
                }
                labSloganInfo.Content = lstSpottingBroadcast[currentShowSpotting].v_name;
                Canvas.SetLeft(labSloganInfo, this.canvasContainer.ActualWidth);
                Canvas.SetRight(labSloganInfo, this.canvasContainer.ActualWidth + labSloganInfo.ActualWidth);
            }
        }
        #endregion

        #region 副屏展示
        /// <summary>
        /// 展示到副屏
        /// </summary>
        private void ShowOnSecondScreen()
        {
            // kk is the index into AllScreens of the monitor the window will sit on. It stays 0
            // for a single monitor and for more than two monitors.
            int kk = 0;
            System.Windows.Forms.Screen[] xx = System.Windows.Forms.Screen.AllScreens;

            if (xx.Length == 0)
                return;


            //单屏
            if (xx.Length == 1)
            {
                kk = 0;
            }
            //双屏
            else if (xx.Length == 2)
            {
                // With two monitors, the non-primary one is chosen by default. isShowToHomeScreen
                // flips the choice to the other monitor.
                if (xx[0].Primary)
                {
                    kk = 1;
                }
                else if (!xx[0].Primary)
                {
                    kk = 0;
                }
                if (isShowToHomeScreen)
                {
                    if (kk == 1)
                    {
                        kk = 0;
                    }
                    else if (kk == 0)
                    {
                        kk = 1;
                    }
                }
            }

            // The window is made borderless and placed manually at the top-left corner of the
            // chosen monitor's bounds.
            this.WindowStyle = WindowStyle.None;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left = xx[kk].Bounds.Left;
            this.Top = xx[kk].Bounds.Top;

            // On the customer monitor the window is maximized to fill it. When shown on the home
            // screen it stays in Normal state at the position set above.
            if (!isShowToHomeScreen)
            {
                WindowState = WindowState.Maximized;
                WindowStyle = System.Windows.WindowStyle.None;
            }
            else
            {
                WindowState = WindowState.Normal;
            }
        }
        #endregion
    }
}
