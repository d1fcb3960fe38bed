/*
 * Prints a receipt for a member's recharge on a receipt printer, using settings stored per site.
 * PrintPayment reads those settings, keyed by the site number in MAC, and calls Print once per
 * configured copy. Print stores the printer name in mWindowPrinterName and has PrintMethod fill a
 * FixedPage from a XAML template into a FixedDocument. It then sizes the page for the paper type
 * and queues DoPrint on the UI dispatcher. DoPrint resolves the print queue from the same shared
 * name and queues the actual PrintDocument call, so output is produced after PrintPayment has
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Printing;
using System.Windows;
using VallaNia.Common;
using VallaNia.Models.Model;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using System.Windows.Threading;

namespace VallaNia.Modules.MemRechagePrintManager.MemRechagePrint
{
    public class MemberPrintManager
    {
        #region 属性
        /// <summary>
        /// Holds the value ClientSiteManager returns for this machine's MAC address, not the
        /// address itself; every parameter lookup in this class passes it as the site key.
        /// </summary>
        private static string MAC = "";
        /// <summary>
        /// The printer name for the current job, shared across methods; Print must set it before
        /// PrintMethod reads margins from it and before DoPrint reads the queue from it.
        /// </summary>
        private static string mWindowPrinterName = "";
        #endregion

        #region 静态构造函数
        /// <summary>
        /// 静态构造函数，获取站点编号,初始化属性
        /// </summary>
        static MemberPrintManager()
        {
            // Runs once, on first use of the class, so a site change after that is not picked up
            // until the process restarts.
            MAC = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            mWindowPrinterName = "";
        }
        #endregion

        #region 打印会员充值
        /// <summary>
        /// 打印会员充值
        /// </summary>
        /// <param name="czjlModel">会员充值记录Model</param>
        /// <param name="currentMemberModel">当前会员资料</param>
        /// <param name="cMemQiankuanMoney">会员欠款金额</param>
        /// <param name="isPatchwork">是否拼接</param>
        public static void PrintPayment(mem_recharge_record czjlModel, mem_data currentMemberModel, decimal cMemQiankuanMoney, bool isPatchwork)
        {
            try
            {
                // A null record is dropped before any setting is read, so nothing is printed and
                // nothing is thrown.
                if (czjlModel == null)
                {
                    return;
                }

                string printMoudel = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("AdmissionTicketPrint", MAC); //会员充值小票模式
                // A missing setting means this site has no receipt configured, so the call ends
                // quietly; a non-numeric value makes int.Parse throw, and the catch below absorbs
                // it.
                if (printMoudel == null)
                {
                    return;
                }

                int model = int.Parse(printMoudel); //会员充值小票模式
                //获取打印机名称
                string printerName = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("AdmissionTicketModel", MAC); //会员充值小票打印机
                // Printing happens only when the mode setting is exactly 1 and a printer name is
                // set; any other mode value skips the receipt.
                if (model != 1 || string.IsNullOrEmpty(printerName))
                {
                    return;
                }

                // Narrow paper is the default; only a size setting that parses to 1 selects the
                // wide layout, and a missing or unparsable value leaves pageSize at 0 and keeps
                // the narrow one.
                EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
                //获取纸张大小 58或者80. 
                string strPageSize = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("AdmissionTicketSize", MAC); //纸张大小
                if (strPageSize != null)
                {
                    int pageSize = 0;
                    int.TryParse(strPageSize, out pageSize);
                    if (pageSize == 1)
                    {
                        printType = EnumManager.EPrintType.Report_80;
                    }
                }

                string copies = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("AdmissionTicketQuantity", MAC); //会员充值小票张数
                if (copies == null)
                {
                    return;
                }

                // Example: a quantity setting of "2" runs the loop twice. Each pass builds a new
                // document and queues its own job with a copy count of 1, and a value of 0 or less
                // prints nothing.
                int printQuantity = int.Parse(copies); //打印次数
                for (int i = 0; i < printQuantity; i++)
                {
                    // The catch around this loop only covers building and queuing the jobs;
                    // DoPrint and PrintDocument run later on the dispatcher, so their exceptions
                    // do not reach it.
                    Print(czjlModel, currentMemberModel, printerName, 1, printType, cMemQiankuanMoney, isPatchwork);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region FixedDocument 用于设置打印的配置。
        /// <summary>
        /// FixedDocument 用于设置打印的配置。
        /// </summary>
        /// <param name="sourceModel">会员充值记录</param>
        /// <param name="currentMemberModel">当前会员资料</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="copies"></param>
        /// <param name="printType">纸张类型</param>
        /// <param name="cMemQiankuanMoney">会员欠款金额</param>
        /// <param name="isPatchwork">是否拼接</param>
        private static void Print(object sourceModel, object currentMemberModel, object printerName, int copies, EnumManager.EPrintType printType, decimal cMemQiankuanMoney, bool isPatchwork)
        {
            // This field is shared with DoPrint and PrintMethod, which both read it by printer
            // name for the queue and the margins.
            mWindowPrinterName = (string)printerName;
            // The printer name is stored before this check, so the shared field changes even when
            // the record is null.
            if (sourceModel == null)
            {
                return;
            }

            FixedDocument fixDoc = new FixedDocument();
            DocumentViewer doc_view = new DocumentViewer();
            // Must run before the page size is set, because it adds the page whose margins depend
            // on mWindowPrinterName; if the template fails to load, the document has no pages.
            PrintMethod(ref fixDoc, printType, sourceModel, currentMemberModel, cMemQiankuanMoney, isPatchwork);
            PrintDialog printDlg = new PrintDialog();//打印
            if (printType == EnumManager.EPrintType.Report_58)
            {
                // Both widths are in WPF device-independent units, as Size and PageMediaSize take.
                // The same width goes to the paginator, the viewer and the print ticket so the
                // layout and the paper agree, and the height is fixed at 5000 for every receipt
                // length.
                fixDoc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                //纸张大小--预览
                doc_view.Width = 219.21259842519686;
                doc_view.Height = 5000;
                printDlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fixDoc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                //纸张大小--预览
                doc_view.Width = 302.3622047244095;
                doc_view.Height = 5000;
                printDlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            // The paginator handed to DoPrint is read through the viewer's Document, which is the
            // fixDoc just built.
            doc_view.Document = fixDoc;
            // The print is queued on the UI dispatcher rather than run here, so it happens after
            // this method returns; DoPrint reads mWindowPrinterName when it runs, not when it is
            // queued.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new PrintDocumentHandler(DoPrint), printDlg, new object[] { doc_view.Document.DocumentPaginator });
        }
        #endregion

        #region PrintDocumentHandler 根据打印机名设置打印机与打印内容大小。

        /// <summary>
        /// PrintDocumentHandler 根据打印机名设置打印机与打印内容大小。
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private static void DoPrint(object pdlg, object paginator)
        {
            // These casts hold because PrintDocumentHandler fixes the argument types to
            // PrintDialog and DocumentPaginator when Print queues this method.
            PrintDialog printDialog = (PrintDialog)pdlg;
            DocumentPaginator documentPaginator = (DocumentPaginator)paginator;
            // Looked up when this runs, not when it was queued; if no queue matches the name, the
            // job is dropped without any message.
            PrintQueue printQueue1 = PublicInfoManager.GetPrintQueue(mWindowPrinterName);
            if (printQueue1 == null)
            {
                return;
            }
            printDialog.PrintQueue = printQueue1;
            // Queued a second time, so the actual print happens in a later dispatcher pass, after
            // the queue has been assigned to the dialog.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                printDialog.PrintDocument(documentPaginator, "会员充值小票");
            }), new object[0]);
        }
        #endregion

        #region PrintMethod 填充要打印的内容，动态加载FixedPage
        /// <summary>
        /// PrintMethod 填充要打印的内容，动态加载FixedPage
        /// </summary>
        /// <param name="fixDoc"></param>
        /// <param name="printType">纸张类型</param>
        /// <param name="sourceModel">会员充值记录</param>
        /// <param name="currentMemberModel">当前会员资料</param>
        /// <param name="cMemQiankuanMoney">会员欠款金额</param>
        /// <param name="isPatchwork">是否拼接</param>
        private static void PrintMethod(ref FixedDocument fixDoc, EnumManager.EPrintType printType, object sourceModel, object currentMemberModel, decimal cMemQiankuanMoney, bool isPatchwork)
        {
            // Print passes the mem_recharge_record from PrintPayment, so this cast matches; any
            // other type would throw here.
            mem_recharge_record czjlModel = (mem_recharge_record)sourceModel;

            //动态加载 58:ReportPrintTemplate.xaml 80:ReportPrintTemplate_80.xaml
            Uri pageUri = new Uri("Modules/MemRechagePrintManager/MemRechagePrint/ReportPrintTemplate.xaml", UriKind.Relative);
            // The 80 template replaces the default; every other print type uses the 58 layout.
            if (printType == EnumManager.EPrintType.Report_80)
            {
                pageUri = new Uri("Modules/MemRechagePrintManager/MemRechagePrint/ReportPrintTemplate_80.xaml", UriKind.Relative);
            }

            // Returns null if the template's root is not a FixedPage, in which case no page is
            // added and the document stays empty.
            FixedPage page = Application.LoadComponent(pageUri) as FixedPage;//加载定义好的页面布局
            if (page == null)
            {
                return;
            }

            // Margins are looked up by the printer name Print stored just before calling here, so
            // this call depends on that order.
            page.Margin = PublicInfoManager.GetPrintThickNess(mWindowPrinterName, 0);//设置磅数

            // 店名
            TextBlock 打印门店 = page.FindName("dpmdName") as TextBlock;
            if (打印门店 != null)
            {
                sys_shop_reg_info shopModel = SoftShopManagement.Instance.GetShopInfoModel();
                if (shopModel != null)
                {
                    // The shop name is put in front of the template's own text, giving "shop
                    // name-" followed by that text; without a shop record the template text stays
                    // as it is.
                    打印门店.Text = shopModel.v_shop_name + "-" + 打印门店.Text;
                }
                if (isPatchwork)
                {
                    // Applied after the shop prefix, so the marker always ends up at the end of
                    // the line.
                    打印门店.Text = 打印门店.Text + "(拼接)";
                }
            }

            //获取卡号TextBlock
            TextBlock 卡号 = page.FindName("KaHao") as TextBlock;
            if (卡号 != null)
            {
                卡号.Text = czjlModel.v_card_no.ToString();
            }

            //获取客户名称TextBlock
            TextBlock 客户名称 = page.FindName("CustomerName") as TextBlock;
            if (客户名称 != null)
            {
                客户名称.Text = czjlModel.v_hy_name.ToString();
            }

            //设置是否显示卡欠款
            if (cMemQiankuanMoney > 0)
            {
                // The debt panel is made visible only when the amount is positive; at zero or
                // below its visibility is left as the template defines it.
                WrapPanel wrpKQK = page.FindName("wrpKQK") as WrapPanel;
                if (wrpKQK != null)
                {
                    wrpKQK.Visibility = Visibility.Visible;
                    TextBlock tboxKQK = page.FindName("tboxKQK") as TextBlock;
                    if (tboxKQK != null)
                    {
                        // The "0.00" format always gives two decimals, for example 12.5 becomes
                        // "12.50".
                        tboxKQK.Text = cMemQiankuanMoney.ToString("0.00");
                    }
                }
            }

            //会员类型
            TextBlock 会员类型 = page.FindName("hylx") as TextBlock;
            if (会员类型 != null)
            {
                会员类型.Text = czjlModel.v_hy_lx_name;
            }

            //付款方式
            TextBlock 付款方式 = page.FindName("mem_czlx") as TextBlock;
            if (付款方式 != null)
            {
                付款方式.Text = czjlModel.v_pay_kind_name;
            }

            //TextBlock 付款金额TextBlock
            TextBlock 付款金额TextBlock = page.FindName("FuKuanTextBlock") as TextBlock;
            // When an amount is null, the template's placeholder text is left in place; the same
            // rule holds for the gift, current and total amounts below.
            if (付款金额TextBlock != null && czjlModel.f_pay_money.HasValue)
            {
                付款金额TextBlock.Text = czjlModel.f_pay_money.Value.ToString("0.00");
            }

            //赠送金额
            TextBlock 赠送金额TextBlock = page.FindName("ZengSongTextBlock") as TextBlock;
            if (赠送金额TextBlock != null && czjlModel.f_donate_money.HasValue)
            {
                赠送金额TextBlock.Text = czjlModel.f_donate_money.Value.ToString("0.00");
            }

            //本次金额
            TextBlock 本次金额TextBlock = page.FindName("BenCiTextBlock") as TextBlock;
            if (本次金额TextBlock != null && czjlModel.f_benci_money.HasValue)
            {
                本次金额TextBlock.Text = czjlModel.f_benci_money.Value.ToString("0.00");
            }

            //TextBlock 总计TextBlock
            TextBlock ZongJiTextBlock = page.FindName("ZongJiTextBlock") as TextBlock;
            if (ZongJiTextBlock != null && czjlModel.f_total_money.HasValue)
            {
                ZongJiTextBlock.Text = czjlModel.f_total_money.Value.ToString("0.00");
            }

            //获取积分TextBlock
            if (currentMemberModel != null)
            {
                // Points come from the member's current data, not from the recharge record, and
                // are skipped when no member was passed.
                TextBlock YUEbuju = page.FindName("YUEbuju") as TextBlock;
                if (YUEbuju != null && ((mem_data)currentMemberModel).f_total_jifen.HasValue)
                {
                    YUEbuju.Text = ((mem_data)currentMemberModel).f_total_jifen.Value.ToString("0.00");
                }
            }

            //操作员
            TextBlock 操作员 = page.FindName("czy") as TextBlock;
            if (操作员 != null)
            {
                操作员.Text = czjlModel.v_operator_name;
            }

            //获取员工业绩
            WrapPanel svPanel = page.FindName("svPanel") as WrapPanel;
            TextBlock 服务专员 = page.FindName("Member") as TextBlock;
            // The staff line is shown only when this site's setting is exactly "1".
            string showService = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("RechargePrintShowStaff", MAC);
            if (服务专员 != null)
            {
                // Commission records are matched to the recharge through its order number.
                List<emp_commission_record> a = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(czjlModel.v_dd_no);
                // If the setting is off or no commission records exist, the panel is collapsed;
                // when the Member text block is missing, the panel is left as the template defines
                // it.
                if (showService == "1" && a != null && a.Count > 0)
                {
                    if (svPanel != null)
                    {
                        svPanel.Visibility = Visibility.Visible;
                    }
                    string textSerrvice = "";
                    foreach (emp_commission_record itemModel in a)
                    {
                        if (!string.IsNullOrEmpty(itemModel.v_staff_name))
                        {
                            textSerrvice += itemModel.v_staff_name + ",";
                        }
                    }
                    // Blank names are skipped and the trailing comma is removed; for example,
                    // names "A", "" and "B" give "A,B".
                    textSerrvice = textSerrvice.TrimEnd(',');
                    服务专员.Text = textSerrvice;
                }
                else if (svPanel != null)
                {
                    svPanel.Visibility = Visibility.Collapsed;
                }
            }

            //打印时间
            TextBlock 打印时间 = page.FindName("dayin") as TextBlock;
            if (打印时间 != null)
            {
                // Stamped when the page is built; the print itself runs later through the
                // dispatcher.
                打印时间.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            //设置备注
            TextBlock 备注 = page.FindName("BeiZhu") as TextBlock;
            if (备注 != null)
            {
                备注.Text = czjlModel.v_mark;
            }

            //会员优惠券与计次明细
            List<mem_rechage_discount_coupon_record> couponList = MemberProfileManager.Instance.GetMemRechageDiscountCouponRecordList(czjlModel.pk);
            List<mem_recharge_time_detail_record> timeList = MemberProfileManager.Instance.GetTimeRechargeModelByRecordPk(czjlModel.pk);

            //本次充值次数
            TextBlock 已倒计时次数 = page.FindName("cum_times") as TextBlock;
            if (已倒计时次数 != null)
            {
                // Example: detail rows with i_good_time 3 and 5 show "8"; a null list shows "0",
                // and an empty list also sums to 0.
                已倒计时次数.Text = timeList != null ? timeList.Sum(m => m.i_good_time).ToString() : "0";
            }

            //设置会员总次数
            TextBlock mem_birthday = page.FindName("mem_birthday") as TextBlock;
            if (mem_birthday != null && currentMemberModel != null)
            {
                // Shows the member's total count from the member data, even though the field name
                // refers to a birthday.
                mem_birthday.Text = ((mem_data)currentMemberModel).i_total_time.ToString();
            }

            //计次明细
            Grid grdTimeDetail = page.FindName("grdTimeDetail") as Grid;
            // The time-detail grid is collapsed when there are no rows, so an empty list does not
            // print as an empty table.
            if (timeList == null || timeList.Count == 0)
            {
                grdTimeDetail.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdTimeDetail.Visibility = Visibility.Visible;
                ListBox 计次明细listBox = page.FindName("TimeDetailView1") as ListBox;
                if (计次明细listBox != null)
                {
                    计次明细listBox.ItemsSource = timeList;
                }
            }

            //获取会员优惠券
            Grid grdYouHuiQ = page.FindName("grdYouHuiQ") as Grid;
            // The coupon grid follows the same rule: it is collapsed when there are no coupons and
            // bound to the list otherwise.
            if (couponList == null || couponList.Count == 0)
            {
                grdYouHuiQ.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdYouHuiQ.Visibility = Visibility.Visible;
                //获取会员优惠券LIST
                ListBox 会员优惠券listBox = page.FindName("HuiYuanYouHuiQView1") as ListBox;
                if (会员优惠券listBox != null)
                {
                    会员优惠券listBox.ItemsSource = couponList;
                }
            }

            //创建PageContent，得到FixedPage
            PageContent page_content = new PageContent();
            ((IAddChild)page_content).AddChild(page);//添加页面
            // Exactly one page is added per call. It is first wrapped in a PageContent through
            // IAddChild, and fixDoc is only changed here, never replaced.
            fixDoc.Pages.Add(page_content);//添加打印内容
        }
        #endregion

        #region PrintDocumentHandler 执行打印方法

        /// <summary>
        /// PrintDocumentHandler 执行打印方法
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);

        #endregion
    }
}
