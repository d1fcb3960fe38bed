/*
 * Lists protocol bills for a date range as grid rows, one row per order item, and shows the count
 * and total of unconfirmed bills. Loading the window sets a default range and starts a search. The
 * search queues its work on the UI dispatcher, fetches bills through ProtocolAccountManager,
 * matches them to order items by bill number and fills the bound collection. The constructor used
 * decides the bills fetched: one member's, one unit customer's, or all of them. Buttons export the
 * grid, print it as an A4 report, open a separate bill window or close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ElmeVia.Models.Model;
using ElmeVia.Modules.MarketingTimeHelper;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BusinessManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    /// <summary>
    /// Interaction logic for ProtocolDetialsForm.xaml
    /// </summary>
    public partial class ProtocolDetialsForm : WindowBase
    {
        /// <summary>
        /// Each overloaded constructor calls this() first, which nulls both fields, and then sets
        /// only one of them; SearchProtocolModel reads them to pick the query.
        /// </summary>
        private mem_protocol_info info;
        private mem_data mData;
        /// <summary>
        /// The grid is bound to this collection; each search clears it and refills it in place
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<ProtocolItemDetials> protocolDataSource = new ObservableCollection<ProtocolItemDetials>();
        /// <summary>
        /// 协议详情允许数据源修改
        /// </summary>
        public ObservableCollection<ProtocolItemDetials> ProtocolDataSource
        {
            get { return protocolDataSource; }
            set { protocolDataSource = value; OnPropertyChanged("ProtocolDataSource"); }
        }
        public ProtocolDetialsForm()
        {
            info = null;
            mData = null;
            InitializeComponent();
        }
        /// <summary>
        /// Chaining to this() makes InitializeComponent run before the unit record is stored.
        /// </summary>
        public ProtocolDetialsForm(mem_protocol_info info):this()
        {
            this.info = info;
        }
        public ProtocolDetialsForm(mem_data info):this()
        {
            this.mData = info;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current rows with headers, using LoadingMask as the progress
            // control, and then writes a log entry under the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(withHeaders: true,grid: this.zenrarenDataGrid,loadControl: this.LoadingMask);
            SystemLogger.InsertLoggerToSystem("会员卡协议", PublicVariables.CurrentUser.v_name + "推出了会员协议详情的excel报表", 0);

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The bill window is modal and owned by the current window; it takes no data from this
            // form.
            ProtocolBillInfo window = new ProtocolBillInfo();
            window.Owner = PublicVariables.CurrentShowWindow;
            window.ShowDialog();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            //会员协议搜索
            ProtocolSearchMethod();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
  
        /// <summary>
        /// 会员协议查询
        /// </summary>
        private void ProtocolSearchMethod()
        {
            // The busy indicator is shown here and is collapsed only at the end of the dispatcher
            // work queued by SearchProtocolGridWay.
            this.IsNowBusyVisibility = Visibility.Visible;
            // The task only posts work to the dispatcher, so the query and the row building run on
            // the UI thread.
            Task.Factory.StartNew(new Action(() => 
            {
                SearchProtocolGridWay();
            }));

        }

        /// <summary>
        /// 会员协议账单查询方式
        /// </summary>
        /// <param name="selectedIndex">4个查询状态</param>
        private List<mem_protocol_bill> SearchProtocolModel(int selectedIndex,DateTime _from,DateTime _to)
        {
            List<mem_protocol_bill> mList = new List<mem_protocol_bill>();
            //查询指定会员的信息
            if (mData != null)
            {
                mList = ProtocolAccountManager.Instance.GetXYDDModelListByProtocolPK(selectedIndex, mData.pk, _from, _to);
                return mList;
            }
            //查询指定单位客户的信息
            if (info != null)
            {
                mList = ProtocolAccountManager.Instance.GetXYDDModelListByProtocolPK(selectedIndex, info.pk, _from, _to);
                return mList;
            }
            mList = ProtocolAccountManager.Instance.GetXYDDModelList(selectedIndex, _from, _to);
            return mList;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range is the last seven days; each end is then adjusted by
            // GetMarketingTime, with true for the start and false for the end.
            this.dtpStartDate.SelectedDateTime = DateTime.Now.AddDays(-7);
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            ProtocolSearchMethod();
        }

        /// <summary>
        /// 会员协议账单查询方式
        /// </summary>
        private void SearchProtocolGridWay()
        { 
            // The work runs at Background priority on the UI dispatcher because it reads the
            // filter controls and changes the bound collection.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,new Action(() => 
            {
                ProtocolDataSource.Clear();
                DateTime _from = this.dtpStartDate.SelectedDateTime;
                DateTime _to = this.dtpEndDate.SelectedDateTime;
                // The combo index is shifted down by one, so item 0 becomes -1 and item 1 becomes
                // 0; this value goes to the query as the status.
                int sIndex = this.cbxProtocolStatus.SelectedIndex - 1;
                List<mem_protocol_bill> mList = null;
                mList = SearchProtocolModel(sIndex, _from, _to);
                string searchString = this.zenrarenTbxSearh.Text.Trim();
                if (!string.IsNullOrEmpty(searchString))
                {
                    // The name filter is a case-sensitive substring match on v_gzuname, applied
                    // after the bills are fetched.
                    mList = mList.Where(e => e.v_gzuname.Contains(searchString)).ToList();
                }
                // Order items for the whole range are fetched in one call and matched to each bill
                // in memory.
                List<bill_order_item> billList = ProtocolAccountManager.Instance.GetOrderListByDate(_from, _to);
                foreach (var item in mList)
                {
                    // A bill whose v_ddno matches no v_bill_no produces no rows.
                    List<bill_order_item> _itemList = billList.Where(e => e.v_bill_no == item.v_ddno).ToList();
                    int _add = 0;
                    foreach (var bill_item in _itemList)
                    {
                        ProtocolItemDetials item2 = new ProtocolItemDetials();
                        item2.ItemName = bill_item.v_goods_name;
                        item2.ItemNum = bill_item.f_amount.Value;
                        item2.ItemMoney = bill_item.f_total_money.Value;
                        // Only the first row of a bill gets its status, type, name, time and
                        // ProtocolBill. A bill with 3 items gives 3 rows, and only the first
                        // carries these fields.
                        if (_add == 0)
                        {
                            item2.SettleStatus = item.i_status == 0 ? "未确认" : "已核销";
                            if (item.i_gztype == 0)
                            {
                                item2.ProtocolType = "单位客户";
                                // The unit's name comes from its record when one is found,
                                // otherwise from v_gzuname. Member bills get no name.
                                mem_protocol_info minfo = ProtocolAccountManager.Instance.GetDWModel(item.f_pk.Value);
                                if (minfo != null)
                                    item2.ProtocolUname = minfo.v_name;
                                else
                                    item2.ProtocolUname = item.v_gzuname;
                            }
                            else
                            {
                                item2.ProtocolType = "会员客户";
                            }
                            // t_create.Value, like f_amount.Value and f_total_money.Value above,
                            // throws InvalidOperationException when the value is null.
                            item2.ProtocolTime = item.t_create.Value.ToString("yyyy-MM-dd HH:mm");
                            item2.ProtocolBill = item;
                        }
                        ProtocolDataSource.Add(item2);
                        _add++;
                    }
                }
                NotSettleDataCount();
                IsNowBusyVisibility = Visibility.Collapsed;

            }));
        }

        /// <summary>
        /// 统计未结算数据详情
        /// </summary>
        private void NotSettleDataCount()
        {
            // Only first rows hold ProtocolBill, so each unconfirmed bill is counted once. For
            // example, two such bills with 3 and 2 items give a count of 2 and the sum of their
            // two f_xy_money values.
            var mList = ProtocolDataSource.Where(e => e.ProtocolBill != null && e.ProtocolBill.i_status == 0).ToList();
            if (mList != null)
            {
                this.lbNotSettleMoney.Content = mList.Sum(e => e.ProtocolBill.f_xy_money).ToString() ?? "";
                this.lbNotSettleNum.Content = mList.Count;
            }
            else
            {
                this.lbNotSettleMoney.Content = "0.00";
                this.lbNotSettleNum.Content = "0";
            }
        }

        private void btnExport_Click_1(object sender, RoutedEventArgs e)
        {
            //导出数据
            string title = this.Title;
            // A message is shown and nothing is printed when the grid has no rows.
            if (this.ProtocolDataSource == null || this.ProtocolDataSource.Count == 0)
            {
                MessageBoxHelper.ShowDialog("没有数据可以被打印", "系统提示");
                return;
            }
            DateTime _from = this.dtpStartDate.SelectedDateTime;
            DateTime _to = this.dtpEndDate.SelectedDateTime;
            string ExportName = "";
            // The report subtitle gives the selected range as start and end dates in yyyy-MM-dd
            // form, and the window title becomes the report title.
            ExportName = "从 " + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            ExportName += " 到 " + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            PrintReportManager.PrintDataTableForA4(this.zenrarenDataGrid, title, ExportName, "", false, true);
        }
    }
}
