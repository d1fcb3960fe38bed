/*
 * Builds a room check-in detail report for a window. A search, started by the button, by Enter in
 * the keyword box or once when the window loads, shows a busy indicator and queues loadDataGrid on
 * the UI dispatcher. loadDataGrid reads check-in records for the chosen period, filters them by
 * guest source, check-in type and keyword, and groups them by order number. It then joins each
 * order to its bill, its checkout data or its room data to work out amounts and co-residents. The
 * resulting rows replace CheckInfoList in one assignment, and the grid can be exported to a file
 * with a log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenteTia.Controls.Loadings;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.GuestRoomRecord
{
    /// <summary>
    /// GuestRoomStatisticsDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomStatisticsDetailWindow : WindowBase
    {
        #region 字段
        /// <summary>
        /// Backing list for the grid rows; the constructor fills it directly, and every later
        /// change goes through CheckInfoList so that bindings are notified.
        /// </summary>
        private List<RoomCheckInfoModelClass> checkInfoList;

        public List<RoomCheckInfoModelClass> CheckInfoList
        {
            get {
                return checkInfoList;
            }
            set {
                checkInfoList = value;
                OnPropertyChanged("CheckInfoList");
            }
        }

        /// <summary>
        /// Bound visibility of the busy indicator, set to Visible when a search starts and to
        /// Collapsed when it ends.
        /// </summary>
        private Visibility isBusyVisibility;          //状态

        public Visibility IsBusyVisibility
        {
            get
            {
                return isBusyVisibility;
            }
            set
            {
                isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public GuestRoomStatisticsDetailWindow()
        {
            // The list is created before InitializeComponent so that bindings made during XAML
            // loading find a non-null list.
            checkInfoList = new List<RoomCheckInfoModelClass>();
            InitializeComponent();
        }
        #endregion

        #region IsBusy加载
        /// <summary>
        /// IsBusy加载
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusyVisibility = Visibility.Visible;
            // The task does no loading itself and only posts the work back to the dispatcher, so
            // loadDataGrid still runs on the UI thread and can read the date pickers and combo
            // boxes; Background priority lets the visible busy indicator render before the load
            // runs.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
                {
                    this.loadDataGrid();
                    this.IsBusyVisibility = Visibility.Collapsed;
                }));
            });
        }
        #endregion

        #region 加载数据 -- loadDataGrid
        /// <summary>
        /// 加载数据
        /// </summary>
        public void loadDataGrid()
        {
            // This assigns an empty list first, so the grid shows no rows if the load ends early.
            CheckInfoList = new List<RoomCheckInfoModelClass>();

            var checkInfoList1 = new List<RoomCheckInfoModelClass>();

            DateTime dtStartTime = this.dtpStartDate.SelectedDateTime;//开始时间
            DateTime dtEndTime = this.dtpEndDate.SelectedDateTime;//结束时间

            // Reads all check-in records between the two picker times; the filters below work on
            // this in-memory list.
            var guestRoomCheckingInfo = GuestRoomManager.Instance.GetGuestRoomInfoModelList(0, dtStartTime, dtEndTime);
            if (guestRoomCheckingInfo == null || guestRoomCheckingInfo.Count == 0)
            {
                return;
            }
            //宾客来源:
            int nTouristSource = this.cmbTouristSource.SelectedIndex;//宾客来源,0.全部 1.不是工友证件 2.工友证件 

            if (nTouristSource > 0)
            {
                // The combo index is one above the stored type, so index 1 keeps records with
                // i_Individual_type 0 and index 2 keeps those with type 1; index 0 keeps
                // everything.
                guestRoomCheckingInfo = guestRoomCheckingInfo.Where(e => e.i_Individual_type == nTouristSource - 1).ToList();
            }

            int nOccupancyType = this.cmbOccupancyType.SelectedIndex;//入住类型 ,0.全部 1.普通 2.免费
            if (nOccupancyType > 0)
            {
                // Same one-step offset: index 1 keeps i_in_type 0 and index 2 keeps i_in_type 1.
                guestRoomCheckingInfo = guestRoomCheckingInfo.Where(e => e.i_in_type == nOccupancyType - 1).ToList();
            }

            var VipGuestRoomInfo = guestRoomCheckingInfo;

            string keyWord = this.ZenrarenTextBoxExCertificateNo.Text;//关键信息
            if (!string.IsNullOrEmpty(keyWord))
            {
                // The keyword must equal a name, mobile number or room number exactly; partial
                // text matches nothing.
                VipGuestRoomInfo = VipGuestRoomInfo.Where(e => e.v_name == keyWord || e.v_mobile_phone == keyWord || e.v_room_no == keyWord).ToList();
            }
            //分组
            var groupInfo = VipGuestRoomInfo.GroupBy(e => new { e.v_dd_no }).Select(e => new { e.Key.v_dd_no });
            if (groupInfo == null)
            {
                return;
            }
            var roomInfoModelList = RoomInfoManager.Instance.GetRoomInfoModelList();
            var billModelList = BillsManager.Instance.GetKTTimeBillOrderDataModelList(dtStartTime, dtEndTime);
            bill_order_data billOrderData = null;
            // A local list of raw check-in records for one order, separate from the field of the
            // same name.
            List<guest_room_checking_in_info> checkInfoList = null;
            base_room_Info roomInfo = null;
            foreach (var item in groupInfo)
            {
                // Looks first in the bills fetched for the period and falls back to a single
                // lookup by order number; orders with no bill from either source are skipped.
                billOrderData = billModelList.FirstOrDefault(e => e.v_no == item.v_dd_no);

                if (billOrderData == null)
                {
                    billOrderData = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                }
                if (billOrderData == null)
                {
                    continue;
                }
                checkInfoList = VipGuestRoomInfo.Where(e => e.v_dd_no == item.v_dd_no).ToList();
                if (checkInfoList == null || checkInfoList.Count == 0)
                {
                    return;
                }
                RoomCheckInfoModelClass data = new RoomCheckInfoModelClass();
                // The first record of the order supplies the row's main guest, check-in type and
                // source.
                data.CheckModel = checkInfoList[0];

                data.OrderDataModel = billOrderData;

                // For status 2 the end time is the bill's payment time.
                if (billOrderData.i_status == 2)
                {
                    data.TEndTime = billOrderData.t_pay_time.ToString();

                    var billCheckOutInfoModel = BillsManager.Instance.GetBillCheckoutInfoModel(billOrderData.v_no);

                    if (billCheckOutInfoModel != null)
                    {
                        data.TotalMoney = billCheckOutInfoModel.f_actual_income_money.Value;
                        // Room amount is guest room plus room plus fwf money minus the room yh
                        // amount at checkout, and items are whatever of the actual income is left;
                        // for example 200 + 50 + 10 − 20 = 240 room against an income of 300 gives
                        // 60 for items.
                        data.RoomMoney = billOrderData.f_guest_room_money.Value + billOrderData.f_room_money.Value + billOrderData.f_fwf_money.Value - billCheckOutInfoModel.f_room_yh_money.Value;
                        data.ItemMoney = data.TotalMoney - data.RoomMoney;
                    } else {
                        data.TotalMoney = decimal.Zero;
                        data.RoomMoney = decimal.Zero;
                        // Without checkout data, the total and room amount both fall back to the
                        // room's guest room money, or stay zero when no room carries this order
                        // number.
                        roomInfo = roomInfoModelList.FirstOrDefault(e => e.v_dd_no == billOrderData.v_no);
                        if (roomInfo != null) {
                            data.TotalMoney = roomInfo.f_guest_room_money.Value;
                            data.RoomMoney = roomInfo.f_guest_room_money.Value;
                        }
                        data.ItemMoney = decimal.Zero;
                    }
                }
                else
                {
                    // For other statuses the end time comes from the check-in record, and amounts
                    // come from the room currently holding the order.
                    data.TEndTime = data.CheckModel.t_end_time.ToString();

                    roomInfo = roomInfoModelList.FirstOrDefault(e => e.v_dd_no == billOrderData.v_no);
                    if (roomInfo == null) {
                        data.TotalMoney = decimal.Zero;
                        data.ItemMoney = decimal.Zero;
                        data.RoomMoney = decimal.Zero;
                    } else {
                        data.TotalMoney = roomInfo.f_dd_money.Value;
                        data.ItemMoney = roomInfo.f_sp_money.Value;
                        // Room amount is the order total minus the item amount, for example 500 −
                        // 120 = 380.
                        data.RoomMoney = roomInfo.f_dd_money.Value - roomInfo.f_sp_money.Value;
                    }
                }

                // The head count is the number of check-in records in the order; the second and
                // third records, when present, give the two co-resident names, and further guests
                // are counted but not named.
                int nCheckInCount = checkInfoList.Count();
                data.People = nCheckInCount;
                if (nCheckInCount > 1)
                {
                    data.TongZhu1 = checkInfoList[1].v_name;
                }
                if (nCheckInCount > 2)
                {
                    data.TongZhu2 = checkInfoList[2].v_name;
                }
                // Both labels are looked up in GuestRoomParameterSetting tables using the first
                // record's stored values.
                data.InType = GuestRoomParameterSetting.m_InType[data.CheckModel.i_in_type.Value];
                data.CertificatesType = GuestRoomParameterSetting.m_SourceType[data.CheckModel.i_Individual_type.Value];

                checkInfoList1.Add(data);
            }
            // Assigning through the property raises one change notification, so the grid switches
            // to the finished rows at once.
            CheckInfoList = checkInfoList1;
        }
        #endregion

        #region 加载默认信息(InitData)
        /// <summary>
        /// 加载默认信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //默认日期为今天
            dtpStartDate.SelectedDateTime = DateTime.Today;
            // The range defaults from midnight today to now, and then both ends are passed through
            // MarketingTime, start with true and end with false.
            dtpEndDate.SelectedDateTime = DateTime.Now;

            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            // Runs the first search as soon as the window opens, with the default range.
            this.BtnSearch_Click(null, null);
        }
        #endregion

        #region 回车查询
        /// <summary>
        /// 回车查询
        /// </summary>
        private void ZenrarenTextBoxExKeyWord_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the keyword box runs the same search as the button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.BtnSearch_Click(null, null);
            }
        }
        #endregion

        #region 导出
        /// <summary>
        /// 导出
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the rows currently shown in the grid, using LoadingMask while the export
            // runs.
            ExportDataHelper.ExportDataGridSaveAs(true, ZenrarenDataGrid, LoadingMask);
            // Records the export in the system log under the current user's name.
            SystemLogger.InsertLoggerToSystem("导出入住明细报表", PublicVariables.CurrentUser.v_name + "在导出入住明细报表界面进行了导出操作", 0);
        }
        #endregion

    }
}
