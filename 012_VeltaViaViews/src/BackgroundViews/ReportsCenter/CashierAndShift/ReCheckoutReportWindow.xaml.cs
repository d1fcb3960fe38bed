/*
 * Shows a report of re-checkout bills for a chosen time span and cashier, with totals, export to
 * file and A4 printing. Every query runs through GetData, which clears the shared row collection,
 * refills it synchronously in GetAllData, and then hands off through a background task to
 * bindDataToUI on the UI thread. bindDataToUI computes the count and money totals and hides the
 * busy indicator. The date pickers and the cashier combo box supply the query arguments, and most
 * triggers first pass both dates through MarketingTime.GetMarketingTime. ReCheckoutDataGrid is the
 * row type, pairing a bill with its re-checkout record and room number.
 */
using NPOI.HSSF.Record;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// ReCheckoutReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReCheckoutReportWindow : WindowBase
    {
        public ReCheckoutReportWindow()
        {
            InitializeComponent();
            // The window is its own binding source, so XAML bindings resolve against
            // IsBusyVisibility, UserModelList and ReCheckoutDataGridList.
            this.DataContext = this;
        }

        /// <summary>
        /// Starts Visible so the busy indicator shows until the first query has been bound;
        /// bindDataToUI sets it back to Collapsed.
        /// </summary>
        private Visibility _IsBusyVisibility = Visibility.Visible;
        /// <summary>
        /// 是否繁忙显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _IsBusyVisibility; }
            set
            {
                _IsBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }


        /// <summary>
        /// 账目信息
        /// </summary>
        List<bill_order_data> billOrderDataModelList = new List<bill_order_data>();
        /// <summary>
        /// 用户信息
        /// </summary>
        List<base_user_account> _UserModelList = new List<base_user_account>();
        /// <summary>
        /// 用户信息
        /// </summary>
        public List<base_user_account> UserModelList
        {
            get { return _UserModelList; }
            set
            {
                _UserModelList = value;
                OnPropertyChanged("UserModelList");
            }
        }

        /// <summary>
        /// 修改过数据的gride
        /// </summary>
        ObservableCollection<ReCheckoutDataGrid> _ReCheckoutDataGridList = new ObservableCollection<ReCheckoutDataGrid>();
        /// <summary>
        /// 修改过数据的gride
        /// </summary>
        public ObservableCollection<ReCheckoutDataGrid> ReCheckoutDataGridList
        {
            get { return _ReCheckoutDataGridList; }
            set
            {
                _ReCheckoutDataGridList = value;
                OnPropertyChanged("ReCheckoutDataGridList");
            }
        }

        /// <summary>
        /// 窗口 Loaded 事件
        /// 配置显示内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void winCashierDetails_Loaded(object sender, RoutedEventArgs e)
        {
            // Column visibility is set before any data is loaded, so hidden columns never show a
            // first frame.
            ConfigColumnVisiblity();

            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;

            #region 收银员
            // A sentinel account with pk -1 named 全部 is placed first and selected, so the first
            // query runs with the key of this entry rather than a real cashier.
            base_user_account UserModel = new base_user_account();
            UserModel.pk = -1;
            UserModel.v_name = "全部";
            UserModelList.Add(UserModel);
            cmbCashier.SelectedIndex = 0;

            // The real accounts are appended after the sentinel, which keeps index 0 as the 全部
            // choice.
            List<base_user_account> temList = LoginManager.Instance.GetAccountModelList();
            UserModelList.AddRange(temList);
            #endregion
            // The start date is adjusted with true and the end date with false; the same pairing
            // is repeated before the queries in the Enter handler and the refresh button.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);


            // The cashier key is read by parsing the combo box's selected value as an int, the
            // same way in every query path.
            GetData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        /// <summary>
        /// 给 gride 赋值
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="CashierPK"></param>
        private void GetData(DateTime StartTime, DateTime EndTime, int CashierPK)
        {
            // The busy indicator is raised and the old rows are cleared before the new query, so
            // totals from a previous span are never shown against new rows.
            IsBusyVisibility = Visibility.Visible;
            ReCheckoutDataGridList.Clear();


            // GetAllData runs on the calling UI thread and fills ReCheckoutDataGridList before the
            // task below is started, so bindDataToUI always sees the complete list.
            GetAllData(StartTime, EndTime, CashierPK);
            Task.Factory.StartNew(BangDingData);//绑定数据
        }

        /// <summary>
        /// 获取 全部数据
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="CashierPK"></param>
        private void GetAllData(DateTime StartTime, DateTime EndTime, int CashierPK)
        {
            // The room list is loaded once per query and searched in memory for each bill.
            List<base_room_Info> RoomModelList = RoomInfoManager.Instance.getCzzlLBListByLXPK(0);
            base_room_Info roommodel = null;

            // The result replaces billOrderDataModelList, so the field holds only the bills of the
            // latest query.
            billOrderDataModelList = BillsManager.Instance.getReCheckoutBills(StartTime, EndTime, CashierPK);

            ReCheckoutDataGrid ModelGrid = null;
            foreach (bill_order_data orderdata in billOrderDataModelList)
            {
                // The object initializer replaces the empty bill_recheckout_info made by the
                // constructor with the record looked up by the bill's v_no.
                ModelGrid = new ReCheckoutDataGrid
                {
                    OrderDataModel = orderdata,
                    RecheckoutDataModel = ReCheckOutManager.Instance.getXfzdModel(orderdata.v_no)
                };

                // A bill whose i_room_pk matches no room keeps StrRoomNo as null and shows an
                // empty room cell.
                roommodel = RoomModelList.FirstOrDefault(r => r.pk == orderdata.i_room_pk);
                if (roommodel != null) { ModelGrid.StrRoomNo = roommodel.v_no; }

                ReCheckoutDataGridList.Add(ModelGrid);
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export works from the data grid as displayed, so columns collapsed by
            // ConfigColumnVisiblity are handled by the export helper, not filtered here.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);

            // After export a system log entry is written naming the current user.
            SystemLogger.InsertLoggerToSystem("导出财务账目详情", PublicVariables.CurrentUser.v_name + "导出财务账目详情", 0);
        }


        /// <summary>
        /// 查询按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Unlike refresh and Enter, the search button queries the dates exactly as they stand
            // in the pickers, without the GetMarketingTime adjustment.
            GetData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }


        /// <summary>
        /// 时间 Enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Time_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key triggers the query; other keys pass through to the date picker
            // unchanged.
            if (e.Key == Key.Return)
            {
                dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
                dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
                GetData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
            }
        }


        /// <summary>
        /// 时间选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading, before the date pickers
            // exist; the guard skips that call.
            if (dtpStartDate == null || dtpEndDate == null)
            {
                return;
            }
            // Index 0 is today from midnight to 23:59:59, 1 is yesterday, and 2 to 4 run from
            // midnight one month, six months or one year back to the end of today; for example,
            // index 3 chosen on the 15th of a month starts at midnight on the 15th six months
            // earlier.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = DateTime.Today;
                    // The end time is built by formatting the date and appending 23:59:59, then
                    // parsing it back, which gives the last whole second of the day.
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case 2:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                default:
                    break;
            }

            // Picking a span only sets and adjusts the dates; the query still needs search,
            // refresh or Enter.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            GetData(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime,
               int.Parse(cmbCashier.SelectedValue.ToString()));
        }


        /// <summary>
        /// 配置控件的显示
        /// </summary>
        void ConfigColumnVisiblity()
        {
            // Only ZENRAREN_Steady changes anything, collapsing the room number and order number
            // columns; all other versions keep the columns as declared in XAML.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.None:
                    break;
                case SoftVersionType.ZENRAREN_Stable:
                    break;
                case SoftVersionType.ZENRAREN_New:
                    break;
                case SoftVersionType.ZENRAREN_Steady:
                    colRoomNo.Visibility =  Visibility.Collapsed  ; colOrderNo.Visibility = Visibility.Collapsed; break;
                case SoftVersionType.OrderSystem:
                    break;
                default:
                    break;
            }
        }
        #region 绑定数据到gride 后更新信息
        /// <summary>
        /// 线程上执行给数据 UI 赋值
        /// </summary>
        private void BangDingData()
        {

            try
            {
                // This runs on a thread-pool thread and only posts bindDataToUI to the dispatcher
                // at Background priority, so it runs after pending higher-priority work such as
                // layout of the refilled grid.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
       new Action(bindDataToUI));
            }
            catch (Exception ex)
            {
                // The catch covers only the posting itself; an exception thrown inside
                // bindDataToUI is raised later on the UI thread, not here.
                string temp_Error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "添加数据源到UI异常：" + temp_Error, ex);
            }
        }

        /// <summary>
        /// 在UI线程上执行给数据 UI 
        /// </summary>
        private void bindDataToUI()
        {
            // Row count, bill total and re-checkout total are computed from the same collection
            // GetAllData filled.
            lbOperationCount.Content = ReCheckoutDataGridList.Count().ToString();//总数
            // Sum over nullable values skips nulls and gives zero for an empty list, so .Value
            // yields 0.00 when the query returns no rows.
            lbJZTotalMoney.Content = ReCheckoutDataGridList.Sum(e => e.OrderDataModel.f_money).Value.ToString("f2");//合计金额
            lbFJZTotalMoney.Content = ReCheckoutDataGridList.Sum(e => e.RecheckoutDataModel.f_yingshou_money).Value.ToString("f2");//冲账金额

            // Hiding the busy indicator last keeps it visible until all three totals are written.
            IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion

        #region 打印
        /// <summary>
        /// 打印按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string printTitle = this.Title;
            // An empty result stops printing with a message instead of sending an empty page.
            if(this.ReCheckoutDataGridList==null || this.ReCheckoutDataGridList.Count==0)
            {
                MessageBoxHelper.ShowInformationMessage("没有可以打印的数据！", "提示");
                return;
            }
            string printDate = "";
            // The header shows the queried span; for a start of 08:00 and an end of 23:59 on the
            // same day it reads 打印时间:yyyy-MM-dd 08:00 ~ yyyy-MM-dd 23:59 with the day filled in.
            printDate = "打印时间:" + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
            printDate += " ~ " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd HH:mm");
           
            PrintReportManager.PrintDataTableForA4(dataGrid, printTitle, printDate, "",false,true);
        }
        #endregion
    }


    /// <summary>
    /// One report row: the bill, its re-checkout record and the room number resolved by GetAllData,
    /// each raising change notification for the grid.
    /// </summary>
    public class ReCheckoutDataGrid : ViewModelBase
    {
        public ReCheckoutDataGrid()
        {

            // A non-null empty record is set up front, so a row built without a lookup still has a
            // RecheckoutDataModel to bind to.
            RecheckoutDataModel = new bill_recheckout_info();
        }
        private string strRoomNo;
        /// <summary>
        /// 房间号
        /// </summary>
        public string StrRoomNo
        {
            get
            {
                return strRoomNo;
            }

            set
            {
                strRoomNo = value;
                OnPropertyChanged("StrRoomNo");
            }
        }


        private bill_order_data orderDataModel;
        /// <summary>
        /// 账单信息model
        /// </summary>
        public bill_order_data OrderDataModel
        {
            get
            {
                return orderDataModel;
            }

            set
            {
                orderDataModel = value;
                OnPropertyChanged("OrderDataModel");
            }
        }

        private bill_recheckout_info recheckoutDataModel;
        /// <summary>
        /// 冲账信息model
        /// </summary>
        public bill_recheckout_info RecheckoutDataModel
        {
            get
            {
                return recheckoutDataModel;
            }

            set
            {
                recheckoutDataModel = value;
                OnPropertyChanged("RecheckoutDataModel");
            }
        }
    }
}
