/*
 * Lists cashier shifts whose i_status is 0, builds a receipt-style handover preview for the
 * selected one, and lets the user print it or finish the handover. Window_Loaded and the refresh
 * button reload the shift list, select the first row, read print settings, and call LoadShiftBill.
 * LoadShiftBill gathers orders, payments, member records, hand data and coupons for SelectEmpModel
 * and turns them into shiftModel through ShiftManager.GetShiftData. FixedDocumentEx then fills a
 * FixedPage template that becomes the viewer's document. The display flags and print settings must
 * be loaded before LoadShiftBill, because the template, the margins and the section visibility all
 * depend on them, and the handover button reuses the shiftModel and paymentList that the last
 * LoadShiftBill left in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BossManagerment;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using System.Printing;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// 未交班-收银员-交班查询
    /// </summary>
    public partial class BtnNoShiftHandoverDataQueryWindow : WindowBase
    {
        /// <summary>
        /// 属性：职员交班记录列表
        /// </summary>
        private List<GarviTro.emp_shift> _EmpShiftList;
        /// <summary>
        /// Bound list of the shifts shown in the grid; the setter raises a change notification so
        /// the view picks up a newly assigned list.
        /// </summary>
        public List<GarviTro.emp_shift> EmpShiftList
        {
            get { return _EmpShiftList; }
            set
            {
                _EmpShiftList = value;
                // The string must match the property name exactly, or listeners bound to
                // EmpShiftList will not refresh.
                OnPropertyChanged("EmpShiftList");
            }
        }

        /// <summary>
        /// 属性：选择的职员交班小票信息
        /// </summary>
        private GarviTro.emp_shift _SelectEmpModel;
        /// <summary>
        /// The shift record every loading, printing and handover step works from; when it is null,
        /// LoadShiftBill and btnShiftHandover_Click return without doing anything.
        /// </summary>
        public GarviTro.emp_shift SelectEmpModel
        {
            get { return _SelectEmpModel; }
            set
            {
                _SelectEmpModel = value;
                // Raises the notification under the exact property name so bindings on
                // SelectEmpModel update.
                OnPropertyChanged("SelectEmpModel");
            }
        }

        /// <summary>
        /// 公用变量：版面大小
        /// </summary>
        private int StrShiftOverOutFormatType;

        /// <summary>
        /// 公用变量：默认打印机名称
        /// </summary>
        private string StrShiftOverPrintName;

        /// <summary>
        /// 公用变量：打印次数
        /// </summary>
        private int StrShiftOverAutoPrintCount;

        /// <summary>
        /// 公共变量：交班数据实体
        /// </summary>
        private GarviTro.BLL.EmployeeManagement.ShiftDataModel shiftModel;

        /// <summary>
        /// 公共变量：订单集合
        /// </summary>
        private List<GarviTro.bill_order_data> billOrderList;

        /// <summary>
        /// 公共变量：订单结账信息集合
        /// </summary>
        private List<GarviTro.bill_checkout_info> checkoutList;

        /// <summary>
        /// 公共变量：订单支付信息集合
        /// </summary>
        private List<GarviTro.bill_payment> paymentList;

        /// <summary>
        /// 公共变量：订单单品集合
        /// </summary>
        private List<GarviTro.bill_order_item> goodOrderList;

        /// <summary>
        /// 公共变量：会员充值记录集合
        /// </summary>
        private List<GarviTro.mem_recharge_record> Rechargelist;

        /// <summary>
        /// 公共变量：会员计时充值记录集合
        /// </summary>
        private List<GarviTro.mem_recharge_time_record> timeRechargelist;

        /// <summary>
        /// 公共变量：会员计时记录集合
        /// </summary>
        private List<GarviTro.mem_recharge_time_record> timeRecordlist;

        /// <summary>
        /// 公共变量：会员消费记录集合
        /// </summary>
        private List<GarviTro.mem_consumption> huiyuanxiaofeiList;

        /// <summary>
        /// 公共变量：会员卡支付记录集合
        /// </summary>
        private List<GarviTro.mem_handlecard_pay_record> cardPayList;

        /// <summary>
        /// 公共变量：会员功能未启用不显示会员充值数据
        /// </summary>
        private string gy_chongzhi;

        /// <summary>
        /// 公共变量：不显示交班收银员-》收、收小
        /// </summary>
        private string gy_ss_xs;

        /// <summary>
        /// 公共变量：是否显示付款方式合计
        /// </summary>
        private string gy_dkfs;

        /// <summary>
        /// 公共变量：不显示交班收银员-》消费项目
        /// </summary>
        private string gy_xfxm;

        /// <summary>
        /// 公共变量：交班班次
        /// </summary>
        private string gy_jbbc;

        /// <summary>
        /// 公共变量：挂账消费
        /// </summary>
        private string gy_gzxf;

        /// <summary>
        /// 公共变量：消费定时退款
        /// </summary>
        private string gy_xfdstk;

        /// <summary>
        /// 公共变量：计时账单统计
        /// </summary>
        private string gy_kf;

        /// <summary>
        /// 公共变量：开房统计
        /// </summary>
        private string gy_hx;

        /// <summary>
        /// 初始化
        /// </summary>
        public BtnNoShiftHandoverDataQueryWindow()
        {
            // These assignments equal the C# defaults for int, string and reference fields; the
            // real values arrive later through Window_Loaded, loadPrintSetting and LoadShiftBill.
            StrShiftOverOutFormatType = 0;
            StrShiftOverPrintName = null;
            StrShiftOverAutoPrintCount = 0;

            billOrderList = null;
            checkoutList = null;
            paymentList = null;
            goodOrderList = null;
            Rechargelist = null;
            timeRechargelist = null;
            timeRecordlist = null;
            huiyuanxiaofeiList = null;
            cardPayList = null;
            gy_chongzhi = null;
            gy_ss_xs = null;
            gy_dkfs = null;
            gy_xfxm = null;
            gy_jbbc = null;
            gy_gzxf = null;
            gy_xfdstk = null;
            gy_kf = null;
            gy_hx = null;
            // Creates the XAML-defined controls such as dataGrid and dvHandOverWorkBills, which
            // every handler below touches, so it has to run before any of them.
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keeps only shift records with i_status equal to 0. The filtered copy replaces the
            // whole list, so the grid shows a fresh set on every load.
            EmpShiftList = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelList().Where(u => u.i_status == 0).ToList();
            // Selects the first row. When the list is empty there is no row to select, and
            // LoadShiftBill then returns early if SelectEmpModel is null.
            dataGrid.SelectedIndex = 0;

            // Each flag is kept as the raw setting string. FixedDocumentEx compares each one to
            // "0" to decide whether a report section is shown or hidden. These flags are read only
            // here, so btnRefresh_Click does not reread them.
            gy_chongzhi = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_member_by_memberType);
            gy_gzxf = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_yj_total_money);
            gy_xfxm = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_item_type);
            gy_dkfs = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_pay_combined);
            gy_jbbc = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_chage_time);
            gy_xfdstk = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_reChage_time);
            gy_kf = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_KC_time);
            gy_hx = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_handStatistical);
            gy_ss_xs = FrontOfficeParameterSetting.GetCheckForSuccessionSettingForKey(FrontOfficeParameterSetting.i_jiaoban_show_shift_ss_xs);
            //加载打印机设置

            loadPrintSetting();
            LoadShiftBill(null, null);
        }

        /// <summary>
        /// Reads three general settings. The copy count becomes the upper bound of both print
        /// loops, so a count of 0 prints nothing. The printer name is later resolved to a print
        /// queue. A format type of 1 selects the Report_80 template and media width; any other
        /// value selects the 58 variant.
        /// </summary>
        private void loadPrintSetting()
        {
            //打印份数
            string strShiftOverPrintCount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_ShiftOver_print_count);
            StrShiftOverAutoPrintCount = DataExtensions.ConvertStringToInt(strShiftOverPrintCount);
            //默认打印机
            StrShiftOverPrintName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strShiftOverPrintName);
            //版面设置
            string strShiftOverFormatType = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_ShiftOver_PrintformatType);
            StrShiftOverOutFormatType = DataExtensions.ConvertStringToInt(strShiftOverFormatType);
        }
        
        /// <summary>
        /// Repeats the loading steps of Window_Loaded except the display flags. After a handover,
        /// this rebuilds the list without handed-over shifts and previews whichever shift becomes
        /// first.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            EmpShiftList = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.GetShiftModelList().Where(u => u.i_status == 0).ToList();
            dataGrid.SelectedIndex = 0;
            loadPrintSetting();
            LoadShiftBill(null, null);
        }

        /// <summary>
        /// ShowDialog blocks until the settings window closes. Only after that are the print
        /// settings reread and the preview rebuilt, so a changed format or printer takes effect at
        /// once.
        /// </summary>
        private void btnPrintSettings_Click(object sender, RoutedEventArgs e)
        {
            HandOverPrintSetWindow hs = new HandOverPrintSetWindow();
            hs.Owner = this;
            hs.ShowDialog();

            loadPrintSetting();
            LoadShiftBill(null, null);
        }
        /// <summary>
        /// Prints the current preview without showing the dialog to the user. The PrintDialog only
        /// carries the media size and, later, the print queue.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog pDialog = new PrintDialog();
            // Format 1 takes the same width that FixedDocumentEx uses for the Report_80 page; any
            // other value takes the narrower Report_58 width. This path uses a media height of
            // 5000, while the handover path uses 10000.
            if (StrShiftOverOutFormatType == 1)
            {
                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            else
            {
                pDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            // Queues one print job per configured copy, and every job shares the same dialog and
            // paginator. For example, a count of 3 gives three BeginInvoke calls and three
            // PrintDocument calls.
            for (int i = 0; i < StrShiftOverAutoPrintCount; i++)
            {
                // BeginInvoke returns at once and runs printHandlerEvent later at Background
                // priority. Its arguments, including the paginator of the document shown now, are
                // evaluated at this call.
                Dispatcher.BeginInvoke(new Action<PrintDialog, DocumentPaginator>(printHandlerEvent), DispatcherPriority.Background, pDialog, dvHandOverWorkBills.Document.DocumentPaginator);
            }
        }

        /// <summary>
        /// Completes the selected shift using shiftModel and paymentList from the most recent
        /// LoadShiftBill. Those fields describe SelectEmpModel only because every selection change
        /// and refresh rebuilds them. If finishedJBOperation returns false, the boss push and the
        /// printing are skipped, but the list is still refreshed.
        /// </summary>
        private void btnShiftHandover_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpModel == null) return;
            bool handFinish = GarviTro.BLL.EmployeeManagement.ShiftManager.Instance.finishedJBOperation(SelectEmpModel, shiftModel, paymentList);
            if (handFinish == true)
            {
                // The boss-side push is sent only when isBossAllowUpload is true. The JSON carries
                // a new message id, the shift record's pk under emp_code, and the handover name.
                if (WebServiceManager.Instance.isBossAllowUpload() == true)
                {
                    Dictionary<string, object> httpParmMessage = new Dictionary<string, object>();
                    //工号交班成功老板端推送消息
                    httpParmMessage.Add("message_id", BossManager.Instance.getMessageID());
                    httpParmMessage.Add("emp_code", SelectEmpModel.pk);
                    httpParmMessage.Add("emp_name", SelectEmpModel.v_jiaoban_name);
                    WebServiceManager.Instance.BossShift(JsonHelper.ToJson(httpParmMessage));
                }

                // Prints the report built before the handover. The paginator passed to BeginInvoke
                // is taken from the current document now, so the queued jobs still print it after
                // btnRefresh_Click below replaces the viewer's document.
                PrintDialog pDialog = new PrintDialog();
                if (StrShiftOverOutFormatType == 1)
                {
                    pDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 10000);
                }
                else
                {
                    pDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 10000);
                }
                for (int i = 0; i < StrShiftOverAutoPrintCount; i++)
                {
                    Dispatcher.BeginInvoke(new Action<PrintDialog, DocumentPaginator>(printHandlerEvent), DispatcherPriority.Background, pDialog, dvHandOverWorkBills.Document.DocumentPaginator);
                }
            }
            // Runs whether or not the handover succeeded. It reloads the list and the preview so
            // the grid matches the current data.
            btnRefresh_Click(null, null);
        }

        /// <summary>
        /// 打印处理
        /// </summary>
        /// <param name="pDialog">打印窗口</param>
        /// <param name="dp">打印内容</param>
        private void printHandlerEvent(PrintDialog pDialog, DocumentPaginator dp)
        {
            // Prints only when a printer name is configured and PrintHelper finds a queue for it.
            // Otherwise the call quietly does nothing, so no dialog is ever shown and no default
            // printer is used.
            if (StrShiftOverPrintName != null)
            {
                System.Printing.PrintQueue pDefaultQueue = PrintHelper.GetPrintQueue(StrShiftOverPrintName);
                if (pDefaultQueue != null)
                {
                    pDialog.PrintQueue = pDefaultQueue;
                    // Sends the paginated preview to the chosen queue; the second argument is the
                    // description given to the print job.
                    pDialog.PrintDocument(dp, "小票打印");
                }
            }
        }

        /// <summary>
        /// 加载交班工具方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadShiftBill(object sender, RoutedEventArgs e)
        {
            // Without a selected shift the fields keep the previous shift's data and the viewer
            // keeps its previous document.
            if (SelectEmpModel == null) return;
            //查出职员交班订单
            billOrderList = BillsManager.Instance.GetBillOrderDataModelListByJBPk(SelectEmpModel.pk);

            //订单结账信息集合
            checkoutList = BillsManager.Instance.GetBillCheckoutInfoListByBillsList(billOrderList.Select(uu => uu.v_no).ToList());

            //订单支付信息
            paymentList = BillsManager.Instance.GetBillPaymentListByBillsList(billOrderList.Select(uu => uu.v_no).ToList());

            //订单单品信息
            goodOrderList = BillsManager.Instance.GetBillOrderGoodItemModelListByJBPk(billOrderList.Select(uu => uu.v_no).ToList());

            //会员获取信息
            //业务班次中会员充值记录
            Rechargelist = MemberProfileManager.Instance.GetRechargeModelListByShiftPk(SelectEmpModel.pk);

            //业务班次中会员计时充值记录
            timeRechargelist = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(SelectEmpModel.pk);

            //消费列表集合
            huiyuanxiaofeiList = MemberProfileManager.Instance.getHyxfList(billOrderList.Select(uu => uu.v_no).ToList());

            //收银员会员卡支付集合
            cardPayList = MemberProfileManager.Instance.GetCardPayRecordModelList(SelectEmpModel.pk);

            //计时退款记录集合 查询统计中交班报表显示用
            timeRecordlist = MemberProfileManager.Instance.GetTimeRechargeModelListByShiftPk(SelectEmpModel.pk);

            //手牌及手牌类型集合
            List<GarviTro.base_hand_info> handInfoList = HandManager.Instance.GetHandModelList();
            // The hand info and hand type lists are fetched in full, without any shift filter, and
            // passed as they are to GetShiftData.
            List<GarviTro.base_hand_type> handTypeList = HandManager.Instance.GetHandTypeModelList();
            //卡券核销集合
            List<GarviTro.bill_coupon_verification_record> couponList = BillsManager.Instance.GetBillCoupon_verificationListByBillsList(billOrderList.Select(uu => uu.v_no).ToList());

            //交班数据集合
            shiftModel = ShiftManager.Instance.GetShiftData(SelectEmpModel, billOrderList, checkoutList, paymentList, goodOrderList, Rechargelist, timeRechargelist, huiyuanxiaofeiList, cardPayList, timeRecordlist, DataExtensions.ConvertStringToInt(gy_jbbc), handInfoList, handTypeList, couponList);

            // A new document is built on every call. Format type 1 chooses the Report_80 template,
            // and every other value chooses Report_58.
            FixedDocument newFixedDocument = new FixedDocument();
            if (StrShiftOverOutFormatType == 1)
            {
                FixedDocumentEx(ref newFixedDocument, EPrintType.Report_80, shiftModel, SelectEmpModel);
            }
            else
            {
                FixedDocumentEx(ref newFixedDocument, EPrintType.Report_58, shiftModel, SelectEmpModel);
            }
            // Replacing the viewer's document swaps the preview, and both print paths read this
            // document's paginator.
            dvHandOverWorkBills.Document = newFixedDocument;
        }

        /// <summary>
        /// 设置小票模板中文本块的内容
        /// </summary>
        /// <param name="page">小票模板</param>
        /// <param name="name">文本块名称</param>
        /// <param name="text">显示内容</param>
        private static void SetBillText(FixedPage page, string name, string text)
        {
            // FindName looks up the element by its x:Name in the page's name scope. If no element
            // has that name, or it is not a TextBlock, the value is dropped without error, so a
            // template may leave out any field.
            TextBlock textBlock = page.FindName(name) as TextBlock;
            if (textBlock != null) textBlock.Text = text;
        }

        /// <summary>
        /// 根据版面大小获取版面信息
        /// </summary>
        /// <param name="newFixedDoc"></param>
        /// <param name="type"></param>
        /// <param name="shiftModel"></param>
        /// <param name="SelectEmpModel"></param>
        private void FixedDocumentEx(ref FixedDocument newFixedDoc, EPrintType type, GarviTro.BLL.EmployeeManagement.ShiftDataModel shiftModel, GarviTro.emp_shift SelectEmpModel)
        {
            //加载模板小票
            Uri uri5 = new Uri("/Views/BackgroundViews/ReportsCenter/CashierAndShift/BtnNoShiftHandoverBillView.xaml", UriKind.Relative);
            // The 80-width template and page size are the defaults. Only Report_58 switches to the
            // 58 template and its narrower width, so every other EPrintType value gets the 80
            // layout. The height is fixed at 10000, so the report is one tall page.
            newFixedDoc.DocumentPaginator.PageSize = new Size(302.3622047244095, 10000);
            if (type == EPrintType.Report_58)
            {
                uri5 = new Uri("/Views/BackgroundViews/ReportsCenter/CashierAndShift/BtnNoShiftHandoverBill58View.xaml", UriKind.Relative);
                newFixedDoc.DocumentPaginator.PageSize = new Size(219.21259842519686, 10000);
            }

            // LoadComponent parses the relative XAML resource. The as-cast yields null when the
            // root is not a FixedPage, and then the whole body is skipped and the document gets no
            // page.
            FixedPage shiftOverBillsView = System.Windows.Application.LoadComponent(uri5) as FixedPage;
            if (shiftOverBillsView != null)
            {
                // The page margin comes from a thickness PrintHelper looks up for the configured
                // printer name, so changing the printer can shift the layout.
                shiftOverBillsView.Margin = PrintHelper.GetPrintThickNess(StrShiftOverPrintName);
                SetBillText(shiftOverBillsView, "shiftOverEmpName", SelectEmpModel.v_jiaoban_name);
                // The start time comes from the shift record, but the end time is the clock at
                // build time. Each refresh or selection change therefore stamps a new end time on
                // the preview and on any print taken from it.
                SetBillText(shiftOverBillsView, "shiftOverStartTime", SelectEmpModel.t_start_time.ToString("yyyy-MM-dd HH:mm:ss"));
                SetBillText(shiftOverBillsView, "shiftOverEndTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                SetBillText(shiftOverBillsView, "shiftOverBbmc", "");
                // Counts use the plain ToString, and money values use "F2" with two decimals in
                // the current culture; for example, 12.5 becomes "12.50".
                SetBillText(shiftOverBillsView, "shiftOverBillsCount", shiftModel.i_consumption_count.ToString());//账单数
                SetBillText(shiftOverBillsView, "shiftOverPerPersonMoney", shiftModel.f_consumption_per_person.ToString("F2"));//人均
                SetBillText(shiftOverBillsView, "shiftOverPerBillMoney", shiftModel.f_consumption_per_bill.ToString("F2"));//账单均价
                SetBillText(shiftOverBillsView, "shiftOverPersonsCount", shiftModel.i_consumption_person.ToString());//人数
                SetBillText(shiftOverBillsView, "shiftOverShouldMoney", shiftModel.i_should_income_money.ToString("F2"));//应收金额
                SetBillText(shiftOverBillsView, "shiftOverReceivableMoney", shiftModel.f_shishou_money.ToString("F2"));//实收金额
                SetBillText(shiftOverBillsView, "shiftOverDiscountReceivables", shiftModel.f_discounts_sum_money.ToString("F2"));//优惠金额
                SetBillText(shiftOverBillsView, "shiftOverDixiaoMoney", shiftModel.f_dixiao_money.ToString("F2"));//抵消金额
                SetBillText(shiftOverBillsView, "shiftOverDiscountMoony", shiftModel.f_zhekou_money.ToString("F2"));//折扣金额
                SetBillText(shiftOverBillsView, "shiftOverYouhuiMoney", shiftModel.f_youhui_money.ToString("F2"));//优惠金额
                SetBillText(shiftOverBillsView, "shiftOverMianDanMoney", shiftModel.f_miandan_money.ToString("F2"));//免单金额
                SetBillText(shiftOverBillsView, "shiftOverMoLingMoney", shiftModel.f_moling_money.ToString("F2"));//抹零金额
                SetBillText(shiftOverBillsView, "shiftOverGiveMoney", shiftModel.f_zengsong_money.ToString("F2"));//赠送金额
                SetBillText(shiftOverBillsView, "shiftOverChargeBackMoney", shiftModel.f_tuicai_money.ToString("F2"));//退菜金额
                SetBillText(shiftOverBillsView, "shiftOverJikaMoney", shiftModel.f_jm_kt_room_money.ToString("F2"));//计次计费金额
                SetBillText(shiftOverBillsView, "shiftOverYaJinMoney", shiftModel.f_deposit_money.ToString("F2"));//押金

                // Only in the WuGuan soft version is the ladder amount filled, and only when an
                // element by that name can be cast to WrapPanel.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.WuGuan)
                {
                    WrapPanel shiftOverLadderPanel = shiftOverBillsView.FindName("shiftOverBillsCount") as WrapPanel;
                    if (shiftOverLadderPanel != null)
                    {
                        shiftOverLadderPanel.Visibility = Visibility.Visible;
                        TextBlock shiftOverLadderMoney = shiftOverBillsView.FindName("shiftOverLadderMoney") as TextBlock;
                        if (shiftOverLadderMoney != null) shiftOverLadderMoney.Text = shiftModel.f_ladder_money.ToString("F2");//阶梯账单均价
                    }
                }


                // Each list section follows the same pattern. When the source list is null or
                // empty, the outer Grid is collapsed; otherwise the ListBox is bound to the list.
                Grid shiftCashierWayGrd = shiftOverBillsView.FindName("shiftCashierWayGrd") as Grid;
                ListBox shiftCashierWay = shiftOverBillsView.FindName("shiftCashierWay") as ListBox;
                if (shiftModel.shiftCashierWayList == null || shiftModel.shiftCashierWayList.Count == 0)
                {
                    shiftCashierWayGrd.Visibility = Visibility.Collapsed;
                }
                else if (shiftCashierWay != null) shiftCashierWay.ItemsSource = shiftModel.shiftCashierWayList;

                //实收小票收银员
                if (gy_ss_xs == "0")
                {
                    // The paid and sales cashier-way blocks are shown only when gy_ss_xs is "0"
                    // and the template has the grids. An empty list collapses that block's list
                    // and total rows.
                    Grid shiftAmbulatoryCashierWayGrd = shiftOverBillsView.FindName("shiftAmbulatoryCashierWayGrd") as Grid;
                    if (shiftAmbulatoryCashierWayGrd != null)
                    {
                        shiftAmbulatoryCashierWayGrd.Visibility = Visibility.Visible;
                        Grid shiftAmbulatoryCashierWayListGrd = shiftOverBillsView.FindName("shiftAmbulatoryCashierWayListGrd") as Grid;
                        ListBox shiftAmbulatoryCashierWay = shiftOverBillsView.FindName("shiftAmbulatoryCashierWay") as ListBox;
                        Grid shiftAmbulatoryCashierWayTotalGrd = shiftOverBillsView.FindName("shiftAmbulatoryCashierWayTotalGrd") as Grid;
                        if (shiftModel.shiftSSCashierWayList == null || shiftModel.shiftSSCashierWayList.Count == 0)
                        {
                            shiftAmbulatoryCashierWayListGrd.Visibility = Visibility.Collapsed;
                            shiftAmbulatoryCashierWayTotalGrd.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (shiftAmbulatoryCashierWay != null) shiftAmbulatoryCashierWay.ItemsSource = shiftModel.shiftSSCashierWayList;
                            TextBlock shiftAmbulatoryCashierWayTotal = shiftOverBillsView.FindName("shiftAmbulatoryCashierWayTotal") as TextBlock;
                            // The total is the sum of f_money over the bound entries; for example,
                            // 30 and 20.5 give "50.50".
                            if (shiftAmbulatoryCashierWayTotal != null) shiftAmbulatoryCashierWayTotal.Text = shiftModel.shiftSSCashierWayList.Sum(u => u.f_money).ToString("F2");
                        }
                    }

                    // This block follows the same rules as the paid block above, but uses
                    // shiftXSCashierWayList for its rows and its summed total.
                    Grid shiftCashierConsumptionCashierWayGrd = shiftOverBillsView.FindName("shiftCashierConsumptionCashierWayGrd") as Grid;
                    if (shiftCashierConsumptionCashierWayGrd != null)
                    {
                        shiftCashierConsumptionCashierWayGrd.Visibility = Visibility.Visible;
                        Grid shiftCashierConsumptionCashierWayListGrd = shiftOverBillsView.FindName("shiftCashierConsumptionCashierWayListGrd") as Grid;
                        ListBox shiftCashierConsumptionCashierWay = shiftOverBillsView.FindName("shiftCashierConsumptionCashierWay") as ListBox;
                        Grid shiftCashierConsumptionCashierWayTotalGrd = shiftOverBillsView.FindName("shiftCashierConsumptionCashierWayTotalGrd") as Grid;
                        if (shiftModel.shiftXSCashierWayList == null || shiftModel.shiftXSCashierWayList.Count == 0)
                        {
                            shiftCashierConsumptionCashierWayListGrd.Visibility = Visibility.Collapsed;
                            shiftCashierConsumptionCashierWayTotalGrd.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (shiftCashierConsumptionCashierWay != null) shiftCashierConsumptionCashierWay.ItemsSource = shiftModel.shiftXSCashierWayList;
                            TextBlock shiftCashierConsumptionCashierWayTotal = shiftOverBillsView.FindName("shiftCashierConsumptionCashierWayTotal") as TextBlock;
                            if (shiftCashierConsumptionCashierWayTotal != null) shiftCashierConsumptionCashierWayTotal.Text = shiftModel.shiftXSCashierWayList.Sum(u => u.f_money).ToString("F2");
                        }
                    }
                }

                // The member recharge figures are written whatever gy_chongzhi holds; that flag
                // controls only the member consumption section below.
                SetBillText(shiftOverBillsView, "shiftRechargeMoney", shiftModel.f_chongzhi_money.ToString("F2"));//充值金额
                SetBillText(shiftOverBillsView, "shiftRealAvailableMoney", shiftModel.f_shichong_money.ToString("F2"));//实冲金额
                SetBillText(shiftOverBillsView, "shiftGiveMoney", shiftModel.f_cz_zengsong_money.ToString("F2"));//赠送金额
                SetBillText(shiftOverBillsView, "shiftRechargeCount", shiftModel.i_mem_charge_times.ToString());//充值次数

                // The recharge-method list collapses its Grid when there are no entries.
                Grid shiftMemberWayGrd = shiftOverBillsView.FindName("shiftMemberWayGrd") as Grid;
                ListBox shiftMemberWay = shiftOverBillsView.FindName("shiftMemberWay") as ListBox;
                if (shiftModel.memRechangeWayList == null || shiftModel.memRechangeWayList.Count == 0)
                {
                    shiftMemberWayGrd.Visibility = Visibility.Collapsed;
                }
                else if (shiftMemberWay != null) shiftMemberWay.ItemsSource = shiftModel.memRechangeWayList;

                Grid shiftMemberConsumeGrd = shiftOverBillsView.FindName("shiftMemberConsumeGrd") as Grid;
                Grid shiftMemberConsumeListGrd = shiftOverBillsView.FindName("shiftMemberConsumeListGrd") as Grid;
                // A value of "0" makes the member consumption section visible. Any other value
                // leaves its visibility as the template sets it, because there is no else branch
                // here.
                if (gy_chongzhi == "0")
                {
                    if (shiftMemberConsumeGrd != null && shiftMemberConsumeListGrd != null)
                    {
                        shiftMemberConsumeGrd.Visibility = Visibility.Visible;
                        shiftMemberConsumeListGrd.Visibility = Visibility.Visible;
                        Grid shiftMemberConsumeListStypeGrd = shiftOverBillsView.FindName("shiftMemberConsumeListStypeGrd") as Grid;
                        ListBox shiftMemberConsume = shiftOverBillsView.FindName("shiftMemberConsume") as ListBox;

                        shiftMemberConsumeListStypeGrd.Visibility = Visibility.Visible;
                        if (shiftMemberConsume != null)
                        {
                            shiftMemberConsume.ItemsSource = shiftModel.memXfList;
                        }
                    }
                }

                //挂账消费
                Grid shiftCreditConsumeGrd = shiftOverBillsView.FindName("shiftCreditConsumeGrd") as Grid;
                Grid shiftCreditConsumeListGrd = shiftOverBillsView.FindName("shiftCreditConsumeListGrd") as Grid;
                // Unlike the other flags, "0" here hides the credit consumption section, and any
                // other value leaves the template's own visibility.
                if (gy_gzxf == "0")
                {
                    shiftCreditConsumeGrd.Visibility = Visibility.Collapsed;
                    shiftCreditConsumeListGrd.Visibility = Visibility.Collapsed;
                }

                Grid shiftPayWayGrd = shiftOverBillsView.FindName("shiftPayWayGrd") as Grid;
                Grid shiftPayMoneyGrd = shiftOverBillsView.FindName("shiftPayMoneyGrd") as Grid;
                // A value of "0" shows the payment-total section and binds payTotalList,
                // collapsing only the item grid when that list is empty. Any other value collapses
                // both grids explicitly.
                if (gy_dkfs == "0")
                {
                    if (shiftPayWayGrd != null && shiftPayMoneyGrd != null)
                    {
                        shiftPayWayGrd.Visibility = Visibility.Visible;
                        shiftPayMoneyGrd.Visibility = Visibility.Visible;
                        Grid payModelItemGrd = shiftOverBillsView.FindName("payModelItemGrd") as Grid;
                        ListBox payModelItem = shiftOverBillsView.FindName("payModelItem") as ListBox;
                        if (shiftModel.payTotalList == null || shiftModel.payTotalList.Count == 0)
                        {
                            payModelItemGrd.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            payModelItemGrd.Visibility = Visibility.Visible;
                            payModelItem.Visibility = Visibility.Visible;
                            if (payModelItem != null)
                            {
                                payModelItem.ItemsSource = shiftModel.payTotalList;
                            }
                        }
                    }
                }
                else
                {
                    shiftPayWayGrd.Visibility = Visibility.Collapsed;
                    shiftPayMoneyGrd.Visibility = Visibility.Collapsed;
                }
                Grid shiftConsumptionItemGrd = shiftOverBillsView.FindName("shiftConsumptionItemGrd") as Grid;
                Grid shiftConsumptionItemListGrd = shiftOverBillsView.FindName("shiftConsumptionItemListGrd") as Grid;
                // Consumption items are shown on "0" and explicitly collapsed otherwise. Within
                // the section, an empty itemTypeModelList collapses only the inner item grid.
                if (gy_xfxm == "0")
                {
                    if (shiftConsumptionItemGrd != null && shiftConsumptionItemListGrd != null)
                    {
                        shiftConsumptionItemGrd.Visibility = Visibility.Visible;
                        shiftConsumptionItemListGrd.Visibility = Visibility.Visible;
                        Grid shiftConsumptionItem = shiftOverBillsView.FindName("shiftConsumptionItem") as Grid;
                        ListBox shiftConsumptionItemModelList = shiftOverBillsView.FindName("shiftConsumptionItemModelList") as ListBox;
                        if (shiftModel.itemTypeModelList == null || shiftModel.itemTypeModelList.Count == 0)
                        {
                            shiftConsumptionItem.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (shiftConsumptionItemModelList != null)
                            {
                                shiftConsumptionItemModelList.ItemsSource = shiftModel.itemTypeModelList;
                            }
                        }
                    }
                }
                else
                {
                    shiftConsumptionItemGrd.Visibility = Visibility.Collapsed;
                    shiftConsumptionItemListGrd.Visibility = Visibility.Collapsed;
                }

                Grid billChargeGrd = shiftOverBillsView.FindName("billChargeGrd") as Grid;
                Grid billChargeListGrd = shiftOverBillsView.FindName("billChargeListGrd") as Grid;
                // gy_jbbc decides whether memChargeTimeRecordList is shown. The same flag was also
                // passed as an int to GetShiftData when shiftModel was built.
                if (gy_jbbc == "0")
                {
                    if (billChargeGrd != null && billChargeListGrd != null)
                    {
                        billChargeGrd.Visibility = Visibility.Visible;
                        billChargeListGrd.Visibility = Visibility.Visible;
                        Grid shiftChangeClass = shiftOverBillsView.FindName("shiftChangeClass") as Grid;
                        ListBox shiftChangeClassTimeModelList = shiftOverBillsView.FindName("shiftChangeClassTimeModelList") as ListBox;
                        if (shiftModel.memChargeTimeRecordList == null || shiftModel.memChargeTimeRecordList.Count == 0)
                        {
                            shiftChangeClass.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (shiftChangeClassTimeModelList != null)
                            {
                                shiftChangeClassTimeModelList.ItemsSource = shiftModel.memChargeTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    billChargeGrd.Visibility = Visibility.Collapsed;
                    billChargeListGrd.Visibility = Visibility.Collapsed;
                }

                Grid shiftRechargeTimeGrd = shiftOverBillsView.FindName("shiftRechargeTimeGrd") as Grid;
                Grid shiftRechargeTimeRecordGrd = shiftOverBillsView.FindName("shiftRechargeTimeRecordGrd") as Grid;
                // The timed-refund section is shown on "0" and lists memTimeRecordList; an empty
                // list collapses the inner grid only.
                if (gy_xfdstk == "0")
                {
                    if (shiftRechargeTimeGrd != null && shiftRechargeTimeRecordGrd != null)
                    {
                        shiftRechargeTimeGrd.Visibility = Visibility.Visible;
                        shiftRechargeTimeRecordGrd.Visibility = Visibility.Visible;
                        Grid shiftConsumptionRefundGrd = shiftOverBillsView.FindName("shiftConsumptionRefundGrd") as Grid;
                        ListBox shiftConsumptionRefund = shiftOverBillsView.FindName("shiftConsumptionRefund") as ListBox;
                        if (shiftModel.memTimeRecordList == null || shiftModel.memTimeRecordList.Count == 0)
                        {
                            shiftConsumptionRefundGrd.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (shiftConsumptionRefund != null)
                            {
                                shiftConsumptionRefund.ItemsSource = shiftModel.memTimeRecordList;
                            }
                        }
                    }
                }
                else
                {
                    shiftRechargeTimeGrd.Visibility = Visibility.Collapsed;
                    shiftRechargeTimeRecordGrd.Visibility = Visibility.Collapsed;
                }

                Grid shiftBillTimingGrd = shiftOverBillsView.FindName("shiftBillTimingGrd") as Grid;
                Grid shiftBillTimingListGrd = shiftOverBillsView.FindName("shiftBillTimingListGrd") as Grid;
                // The timed-bill section is shown on "0" and lists memTimeInfoRecordList. Any
                // other flag value collapses both outer grids.
                if (gy_kf == "0")
                {
                    if (shiftBillTimingGrd != null && shiftBillTimingListGrd != null)
                    {
                        shiftBillTimingGrd.Visibility = Visibility.Visible;
                        shiftBillTimingListGrd.Visibility = Visibility.Visible;
                        Grid shiftTimeBillingGrd = shiftOverBillsView.FindName("shiftTimeBillingGrd") as Grid;
                        ListBox huiyuanjimeiBillingModelListGrd = shiftOverBillsView.FindName("huiyuanjimeiBillingModelListGrd") as ListBox;
                        if (shiftModel.memTimeInfoRecordList == null || shiftModel.memTimeInfoRecordList.Count == 0)
                        {
                            shiftTimeBillingGrd.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            if (huiyuanjimeiBillingModelListGrd != null)
                            {
                                huiyuanjimeiBillingModelListGrd.ItemsSource = shiftModel.memTimeInfoRecordList;
                            }
                        }
                    }
                }
                else
                {
                    shiftBillTimingGrd.Visibility = Visibility.Collapsed;
                    shiftBillTimingListGrd.Visibility = Visibility.Collapsed;
                }

                // Deposit payment methods and member card payments below are not controlled by any
                // flag; they are hidden only when their lists are empty.
                Grid shiftDepositPaymentGrd = shiftOverBillsView.FindName("shiftDepositPaymentGrd") as Grid;
                ListBox shiftDepositPayment = shiftOverBillsView.FindName("shiftDepositPayment") as ListBox;
                if (shiftModel.depositPaymentMethod == null || shiftModel.depositPaymentMethod.Count == 0)
                {
                    shiftDepositPaymentGrd.Visibility = Visibility.Collapsed;
                }
                else if (shiftDepositPayment != null) shiftDepositPayment.ItemsSource = shiftModel.depositPaymentMethod;

                Grid shiftMemberPaymentGrd = shiftOverBillsView.FindName("shiftMemberPaymentGrd") as Grid;
                ListBox shiftMemberPayment = shiftOverBillsView.FindName("shiftMemberPayment") as ListBox;
                if (shiftModel.memCardPayList == null || shiftModel.memCardPayList.Count == 0)
                {
                    shiftMemberPaymentGrd.Visibility = Visibility.Collapsed;
                }
                else if (shiftMemberPayment != null) shiftMemberPayment.ItemsSource = shiftModel.memCardPayList;

                //门票金额
                SetBillText(shiftOverBillsView, "shiftTicketMonry", shiftModel.f_ticket_monry.ToString("F2"));

                //统计开房账单
                Grid shiftOpeningRoomGrd = shiftOverBillsView.FindName("shiftOpeningRoomGrd") as Grid;
                Grid shiftOpeningRoomListGrd = shiftOverBillsView.FindName("shiftOpeningRoomListGrd") as Grid;
                // A value of "0" shows the opening statistics with their total, the per-hand list,
                // and the checked and unchecked other totals. Any other value leaves the
                // template's own visibility.
                if (gy_hx == "0")
                {
                    shiftOpeningRoomGrd.Visibility = Visibility.Visible;
                    shiftOpeningRoomListGrd.Visibility = Visibility.Visible;
                    SetBillText(shiftOverBillsView, "shiftOpeningRoomTotal", shiftModel.openHandTotal.ToString("F2"));
                    ListBox shiftOpeningRoomList = shiftOverBillsView.FindName("shiftOpeningRoomList") as ListBox;
                    if (shiftOpeningRoomList != null)
                    {
                        shiftOpeningRoomList.ItemsSource = shiftModel.shiftHandInfoList;
                    }

                    //其他框
                    SetBillText(shiftOverBillsView, "other_hand_info_total", shiftModel.otherCheckTotal.ToString("F2"));
                    //未结账
                    SetBillText(shiftOverBillsView, "other_hand_info_total_is_not", shiftModel.otherNoCheckTotal.ToString("F2"));
                }

                //卡券核销记录
                Grid ticketVerificationGrd = shiftOverBillsView.FindName("ticketVerificationGrd") as Grid;
                Grid ticketVerificationListGrd = shiftOverBillsView.FindName("ticketVerificationListGrd") as Grid;
                // Coupon verification is shown only when both grids exist and
                // couponVerificationList has entries. The count sums i_time and the amount sums
                // f_money, and the amount uses plain ToString, so 12.5 prints as "12.5" rather
                // than "12.50".
                if (ticketVerificationGrd != null && ticketVerificationListGrd != null)
                {
                    ticketVerificationGrd.Visibility = Visibility.Visible;
                    ticketVerificationListGrd.Visibility = Visibility.Visible;
                    ListBox ticketVerificationList = shiftOverBillsView.FindName("ticketVerificationList") as ListBox;
                    if (shiftModel.couponVerificationList == null || shiftModel.couponVerificationList.Count == 0)
                    {
                        ticketVerificationGrd.Visibility = Visibility.Collapsed;
                        ticketVerificationListGrd.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (ticketVerificationList != null)
                        {
                            ticketVerificationList.ItemsSource = shiftModel.couponVerificationList;
                            SetBillText(shiftOverBillsView, "couponCountTotal", shiftModel.couponVerificationList.Sum(u => u.i_time).ToString());//优惠券核销统计数量
                            SetBillText(shiftOverBillsView, "couponMoneyTotal", shiftModel.couponVerificationList.Sum(u => u.f_money).ToString());//优惠券核销统计金额
                        }
                    }
                }
                else
                {
                    if (ticketVerificationGrd != null) ticketVerificationGrd.Visibility = Visibility.Collapsed;
                    if (ticketVerificationListGrd != null) ticketVerificationListGrd.Visibility = Visibility.Collapsed;
                }

                // The cash total is always written, after every optional section has been decided.
                SetBillText(shiftOverBillsView, "shiftCashMoney", shiftModel.f_cash_money.ToString("F2"));//现金冲显示影响现金计算的相关收款记录
                // A FixedPage can enter a FixedDocument only through a PageContent. IAddChild
                // attaches it, and the document ends up with exactly this one page.
                PageContent oldPageContent = new PageContent();
                ((IAddChild)oldPageContent).AddChild(shiftOverBillsView);
                newFixedDoc.Pages.Add(oldPageContent);//设置显示
            }
        }

        /// <summary>
        /// 选择变更方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every selection change rebuilds the full data set and the preview for the shift that
            // is now selected, including every query in LoadShiftBill.
            LoadShiftBill(null, null);
        }
    }
}
