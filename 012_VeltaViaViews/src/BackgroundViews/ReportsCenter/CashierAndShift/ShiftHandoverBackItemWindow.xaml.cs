/*
 * A report window for looking back over past cashier shifts and reprinting a shift's handover
 * ticket. On load it fills the date range and cashier list, caches the active shifts, and filters
 * them on a background task into the shift grid. Selecting a row in that grid loads that shift's
 * settled order items and totals. The reprint button gathers the selected shift's returned goods
 * and builds a FixedDocument from a 58 or 80 ticket page. It then hands the document to the
 * printer named in the device settings, and that printer name is shared through a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using FenteTia.Template;



using GarviTro;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using GarviTro.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.Login;
using VeltaVia.Modules.PrintHelper;
using System.Printing;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.LogManager;
using ElmeVia.Modules.MarketingTimeHelper;
using QuaviNex;
using ElmeVia.Modules.ParameterSetting;
namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// ShiftHandoverBackItemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftHandoverBackItemWindow : WindowBase
    {

        #region 实体数据

        /// <summary>
        /// Backing field for the busy indicator. It is shown when a background query starts and
        /// collapsed again on the dispatcher once the results are ready.
        /// </summary>
        private Visibility _IsBusyVisibility;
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
        /// Shifts currently shown in the grid. SearchShiftOrderBills reassigns it from a background
        /// task, so change notification for it is raised off the UI thread.
        /// </summary>
        private List<emp_shift> _ShiftModelList;//班次模型列表

        public List<emp_shift> ShiftModelList
        {
            get { return _ShiftModelList; }
            set
            {
                _ShiftModelList = value;
                OnPropertyChanged("ShiftModelList");
            }
        }

        /// <summary>
        /// Every shift with i_status 1, loaded once on window load. Each search filters this cached
        /// list, and the shift data is not read again afterwards.
        /// </summary>
        private List<emp_shift> allShiftModelList;//班次列表

        /// <summary>
        /// Order items of the selected shift. It is set to null when that shift has no bills, so
        /// readers must check for null.
        /// </summary>
        private List<bill_order_item> _OrderItemModelList;
        public List<bill_order_item> OrderItemModelList
        {
            get { return _OrderItemModelList; }
            set
            {
                _OrderItemModelList = value;
                OnPropertyChanged("OrderItemModelList");

            }
        }

        /// <summary>
        /// Cashier choices. The first entry is a synthetic "all" account with pk -1, followed by
        /// the real accounts.
        /// </summary>
        private List<base_user_account> _UserModelList;
        public List<base_user_account> UserModelList
        {
            get { return _UserModelList; }
            set
            {
                _UserModelList = value;
                OnPropertyChanged("UserModelList");
            }
        }

        #endregion
        /// <summary>
        /// Static, so every instance of this window shares the last printer name read from the
        /// device settings.
        /// </summary>
        private static string currentPrintName = "";
        /// <summary>
        /// All list properties start empty rather than null, so the Loaded handler can Add to
        /// UserModelList and filter allShiftModelList without null checks.
        /// </summary>
        public ShiftHandoverBackItemWindow()
        {
            InitializeComponent();
            ShiftModelList = new List<emp_shift>();
            allShiftModelList = new List<emp_shift>();
            OrderItemModelList = new List<bill_order_item>();
            UserModelList = new List<base_user_account>();
        }


        #region 控件事件

       
        /// <summary>
        /// The dates are first set to today and now, and are then passed through MarketingTime so
        /// the range follows its cut of the business day. The start uses true and the end uses
        /// false.
        /// </summary>
        private void ContentGrid_Loaded(object sender, RoutedEventArgs e)
        {
            dtpStartDate.SelectedDateTime = System.DateTime.Today;
      
            dtpEndDate.SelectedDateTime = System.DateTime.Now;
        
            //截取日期范围
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);

            //添加收银员
            UserModelList.Add(new base_user_account() { pk=-1,v_name=VeltaVia.Modules.StaticVariables.Language.strAll });
            // Index 0 is chosen right after the "all" entry is added and before the real accounts,
            // so the initial search covers every cashier.
            cmbCashier.SelectedIndex = 0;
            List<base_user_account> useraccountModelList = LoginManager.Instance.GetAccountModelList();
            UserModelList.AddRange(useraccountModelList);
            //打印机名称
            currentPrintName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
            //获取 登录员工所登录的班次列表，这里是所有的班次列表，只提供员工换班
            allShiftModelList = ShiftManager.Instance.GetShiftModelList().Where(s => s.i_status == 1).ToList();
            // The cashier filter is the combo's selected value parsed as an int. When it is the
            // "all" entry's -1, SearchShiftOrderBills skips the cashier filter.
            SearchShiftOrderBills(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        /// <summary>
        /// Filters the cached shifts by time and optionally by handover cashier, all on a worker
        /// thread. It then selects the first row on the dispatcher, and that selection triggers
        /// dataGridShiftUser_SelectionChanged and the item query.
        /// </summary>
        private void SearchShiftOrderBills(DateTime startDate, DateTime endDate, int passId)
        {
            this.IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Both bounds are exclusive, so a shift whose t_time equals the start or end
                    // exactly is left out.
                    ShiftModelList = allShiftModelList.Where(e => e.t_time > startDate && e.t_time < endDate).ToList();
                    // Any negative id, such as the -1 "all" entry, means no cashier filter. Any
                    // other value keeps only shifts whose i_jiaoban_pk matches it.
                    if (passId >= 0)
                    {
                        ShiftModelList = ShiftModelList.Where(e => e.i_jiaoban_pk == passId).ToList();
                    }
                    // Grid selection and the busy indicator are UI objects, so they are only
                    // touched inside this dispatcher callback and not on the worker thread.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                        if (ShiftModelList.Count > 0)
                        {
                            dataGridShiftUser.SelectedIndex = 0;
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // The inner exception's message is logged when there is one, because it
                    // usually carries the underlying data error.
                    var exceptionInfo = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(typeof(ShiftHandoverBackItemWindow), "查找班次错误：" + exceptionInfo, ex);

                }

            });
        }

        /// <summary>
        /// Reruns the same search with the current date pickers and cashier. It does the same thing
        /// as BtnSearch_Click.
        /// </summary>
        private void ZenrarenButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            SearchShiftOrderBills(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        //导出
        private void ZenrarenButtonExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the items grid named dataGrid, not the shift list, using LoadingMask as the
            // progress overlay. A system log entry is then written with the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, dataGrid, LoadingMask);
           SystemLogger.InsertLoggerToSystem(VeltaVia.Modules.StaticVariables.Language.strExportShiftReportCenter, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name + VeltaVia.Modules.StaticVariables.Language.strExportShiftInfo, 0);
        }


        /// <summary>
        /// 补打交班小票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMakeUpjb_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is printed unless a shift row is selected. PreparePrintDoc also reads this
            // same selection again for the ticket header.
            var shiftmodel = dataGridShiftUser.SelectedItem as emp_shift;
            if (shiftmodel == null)
            {
                return;
            }
            // The shift's bills are looked up by shift pk, and their numbers are then used to
            // fetch the goods items. Those items, together with the shift and bills, feed
            // GetShiftReturnGoodModels to produce the returned-goods rows for the ticket.
            List<bill_order_data> modelList = BillsManager.Instance.GetBillOrderDataModelListByJBPk(shiftmodel.pk);
            List<bill_order_item> models = BillsManager.Instance.GetBillOrderGoodItemModelListByJBPk(modelList.Select(m => m.v_no).ToList());
            //退货单数据
            List<mem_recharge_time_record> mem_times = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel.pk);
            List<GarviTro.BLL.EmployeeManagement.ShiftReturnGoodModel> returnGoodsInfoList = ShiftManager.Instance.GetShiftReturnGoodModels(shiftmodel, modelList, models);

            //交班单问题只有58，80
            string i_shift_bills_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_shift_bills_type);

            //从配置文件中获取是哪种打印小票
            EPrintType printType = EPrintType.Report_58;
            // Only the value 1 selects the 80 layout. Any other value, including one that does not
            // parse, keeps the 58 default.
            int shiftPrintBillTypeValue = i_shift_bills_type.ConvertStringToInt();
            if (shiftPrintBillTypeValue == 1)
            {
                printType = EPrintType.Report_80;
            }
            // The DocumentViewer is never shown. It only carries the document, and its paginator
            // is what gets printed.
            FixedDocument doc = new FixedDocument();
            DocumentViewer preView = new DocumentViewer();

            PreparePrintDoc(ref doc, printType, returnGoodsInfoList);

            PrintDialog pDialog = new PrintDialog();
            // Widths are device-independent units at 96 per inch, so 58 / 25.4 × 96 = 219.21 and
            // 80 / 25.4 × 96 = 302.36. The 5000 height replaces the 1200 set by PreparePrintDoc,
            // giving a long page for roll paper.
            if (printType == EPrintType.Report_58)
            {
                doc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                preView.Width = 219.21259842519686;
                preView.Height = 5000;

                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                doc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                preView.Width = 302.3622047244095;
                preView.Height = 5000;
                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            preView.Document = doc;
            // Printing is queued at Background priority through the Action_PrintMethod delegate.
            // It therefore runs after this handler returns and pending UI work finishes.
            Application.Current.Dispatcher.BeginInvoke(new Action_PrintMethod(this.MyPrint), System.Windows.Threading.DispatcherPriority.Background, pDialog, preView.Document.DocumentPaginator);
        }

        private delegate void Action_PrintMethod(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Sends the paginator to the configured printer. If the name is null or no queue is found
        /// for it, nothing is printed and no message is shown.
        /// </summary>
        private void MyPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            if (currentPrintName == null)
            {
                return;
            }

            PrintQueue queue = PrintHelper.GetPrintQueue(currentPrintName);
            if (queue != null)
            {
                pdlg.PrintQueue = queue;
                pdlg.PrintDocument(paginator, "交班单");
            }
        }

          /// <summary>
        /// 准备打印数据
        /// </summary>
        /// <param name="doc">打印单据内容</param>
        /// <param name="type">小票打印样式</param>
        private void PreparePrintDoc(ref FixedDocument doc, EPrintType type, List<GarviTro.BLL.EmployeeManagement.ShiftReturnGoodModel> returnGoods)
        {
            // The 80 template and width are the defaults, and they are swapped for the 58 versions
            // only when type is Report_58.
            var uri = new Uri("Views/BackgroundViews/ReportsCenter/CashierAndShift/ShiftPrint_80.xaml", UriKind.Relative);
            //页面宽高需要根据纸张实际宽高调整
            doc.DocumentPaginator.PageSize = new Size(302.3622047244095, 1200
                );
            if (type == EPrintType.Report_58)
            {
                uri = new Uri("Views/BackgroundViews/ReportsCenter/CashierAndShift/ShiftPrint_58.xaml", UriKind.Relative);
                doc.DocumentPaginator.PageSize = new Size(219.21259842519686, 1200
                );
            }
            // Each named element below is filled only if the loaded template contains it, so one
            // method serves both layouts.
            var page = Application.LoadComponent(uri) as FixedPage;
            if (page != null)
            {
                //根据不同的纸张打印类型调整打印样式
                //头部是否打印LOGO及标题

                if (String.IsNullOrEmpty(currentPrintName))
                {
                    // The printer name is re-read here when it is empty, because the margin below
                    // depends on it.
                    currentPrintName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                }
                // The page margin comes from the printer's setting, so the ticket content is
                // offset to suit that device.
                page.Margin = PrintHelper.GetPrintThickNess(currentPrintName);

                // The localized shift-print caption is appended to whatever title the template
                // already holds.
                TextBlock billtitlelog = page.FindName("billtitlelog") as TextBlock;
                if (billtitlelog != null)
                    billtitlelog.Text = billtitlelog.Text + VeltaVia.Modules.StaticVariables.Language.strShiftPrint;
                // Taken from the grid again rather than passed in. BtnMakeUpjb has already
                // returned when this selection is null.
                var selectedShift = dataGridShiftUser.SelectedItem as emp_shift;
                TextBlock empname = page.FindName("empname") as TextBlock;
                if (empname != null)
                    empname.Text = selectedShift.v_jiaoban_name;
                TextBlock starttime = page.FindName("comeInTime") as TextBlock;
                // The header takes the cashier, start time and handed-over money from the
                // selected shift row.
                if (starttime != null)
                    starttime.Text = selectedShift.t_start_time.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock actualtime = page.FindName("actualtime") as TextBlock;
                if (actualtime != null)
                    actualtime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                TextBlock deliveryMoney = page.FindName("deliveryMoney") as TextBlock;
                // The handed-over amount is written only when f_shishou_money has a value.
                // Otherwise the template's own text stays.
                if (deliveryMoney != null && selectedShift.f_shishou_money!=null)
                    deliveryMoney.Text = selectedShift.f_shishou_money.Value.ToString();

                
                // The order code field is blanked, because a shift ticket covers many orders.
                TextBlock orderCode = page.FindName("orderCode") as TextBlock;
                if (orderCode != null)
                    orderCode.Text = "";
               

                // The ListBox template renders one line per returned-goods row.
                ListBox lstItem = page.FindName("lstItem") as ListBox;
                if (lstItem != null)
                    lstItem.ItemsSource = returnGoods;

                //退货单数量
                TextBlock shiftReturnQty = page.FindName("shiftReturnQty") as TextBlock;
                // Both totals use the "0.00" format. For example, return quantities 1 and 2.5
                // print as "3.50", and an empty list prints "0.00".
                if (shiftReturnQty != null)
                    shiftReturnQty.Text = returnGoods.Sum(m => m.Quantity).ToString("0.00");

                //退货单金额
                TextBlock shiftSaleTotalMoney = page.FindName("shiftSaleTotalMoney") as TextBlock;
                if (shiftSaleTotalMoney != null)
                    shiftSaleTotalMoney.Text = returnGoods.Sum(m => m.Money).ToString("0.00");
            }
            // The page is wrapped in a PageContent through IAddChild before it is added, because a
            // FixedDocument holds PageContent entries rather than pages.
            PageContent pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild(page);
            doc.Pages.Add(pageContent);

        }
        #endregion

        private void cmbSelectTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler can fire before the date pickers exist, for example while the XAML is
            // still initializing, so it exits until both are created.
            if (dtpStartDate == null || dtpEndDate == null)
            {
                return;
            }
            // Each preset runs from midnight on its first day to 23:59:59 today. The exception is
            // yesterday, which ends at 23:59:59 yesterday. For example, index 2 run on 15 March
            // gives 15 February 00:00 to 15 March 23:59:59. Changing the preset does not search
            // until the user clicks search.
            switch (cmbSelectTime.SelectedIndex)
            {
                case 0:
                    dtpStartDate.SelectedDateTime = System.DateTime.Today;
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 1:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse((DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 2:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse((DateTime.Now.AddMonths(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 3:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse((DateTime.Now.AddMonths(-6)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case 4:
                    dtpStartDate.SelectedDateTime = System.DateTime.Parse((DateTime.Now.AddYears(-1)).ToString("yyyy-MM-dd"));
                    dtpEndDate.SelectedDateTime = System.DateTime.Parse(System.DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
            }
        }

        /// <summary>
        /// Runs the same search as refresh, with the range and cashier currently chosen.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            SearchShiftOrderBills(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, int.Parse(cmbCashier.SelectedValue.ToString()));
        }

        /// <summary>
        /// Item totals use the date pickers' range, not the shift's own start and end. Items
        /// outside the searched range are therefore not counted, even when they belong to the
        /// shift.
        /// </summary>
        private void dataGridShiftUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = dataGridShiftUser.SelectedItem as emp_shift;
            if (model == null)
            {
                return;
            }

            DateTime startTime = dtpStartDate.SelectedDateTime;
            DateTime endTime = dtpEndDate.SelectedDateTime;
            GetShiftAccountInShiftMenus(model, startTime, endTime);
        }




        #region 私有方法



        /// <summary>
        /// 获取营业款
        /// </summary>
        /// <param name="model">班次模型</param>
        /// <param name="startTime">数据截取起始时间</param>
        /// <param name="endTime">数据截取结束时间</param>
        private void GetShiftAccountInShiftMenus(emp_shift model, DateTime startTime, DateTime endTime)
        {
            {
                // The shift's bill list is fetched on the UI thread first, so that a shift with no
                // bills can clear the grid and labels at once without starting a task.
                List<GarviTro.bill_order_data> dataList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModelListByJBPk(model.pk);
                if (dataList == null || dataList.Count == 0)
                {
                    OrderItemModelList = null;
                    lbOperationCount.Content = "";
                    lbSSTotalMoney.Content = "";

                    return;
                }
                else
                {
                    this.IsBusyVisibility = Visibility.Visible;
                    Task.Factory.StartNew(() =>
                    {


                        var vnoList = dataList.Select(o => o.v_no).ToList();
                        // Fetches every order item in the date range, using argument 0, and then
                        // narrows the result in memory to this shift's bills.
                        var itemModelList = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetTimeBillOrderItemModelList(startTime, endTime, 0);
                        // Keeps only items whose bill number is one of this shift's bills and
                        // whose i_status is 1.
                        OrderItemModelList = itemModelList.Where(o => vnoList.Contains(o.v_bill_no) && o.i_status == 1).ToList();

                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                        {
                            // The count and the money total are written only on the dispatcher. An
                            // empty result blanks both labels rather than showing zero.
                            if (OrderItemModelList != null && OrderItemModelList.Count > 0)
                            {
                                lbOperationCount.Content = OrderItemModelList.Count().ToString();
                                // The nullable Sum skips null amounts and returns a value, so
                                // .Value is read safely. For example, items of 12.5 and 7.5 show
                                // "20.00".
                                lbSSTotalMoney.Content = OrderItemModelList.Sum(m => m.f_total_money).Value.ToString("0.00");
                            }
                            else
                            {
                                lbOperationCount.Content = "";
                                lbSSTotalMoney.Content = "";
                            }

                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
                    });
                }
            }
        }






        #endregion


    }
}
