/*
 * Prints an up-clock commission report on the printer named in the front-office settings.
 * PrintUpClockReport reads the printer name, copy count and format on a background dispatcher pass
 * and passes them to PrintReport. PrintReport sizes a FixedDocument for the chosen width, has
 * BuildReportPage fill a XAML page template with staff details, the time range and per-item
 * commission rows, and queues one print job per copy. Each queued job runs PrintOnQueue, which
 * finds the print queue and prints on a later dispatcher pass. The static printerName field is
 * shared state that PrintReport sets before the other two methods read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Printing;
using QuaviNex.Log;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Models.Model;
using VeltaVia.Modules.EmpManage;
using VeltaVia.Modules.PrintHelper;
using GarviTro.Common;
using ClockTelegraph = VeltaVia.Modules.ClockTelegraph;

namespace VeltaVia.UpClockReport
{
    internal class UpClockReportPrinter
    {
        /// <summary>
        /// Runs once for each queued copy. It reads printerName when it runs, not when the job was
        /// queued. The dialog and paginator are the same instances for every copy of one report.
        /// </summary>
        private static void PrintOnQueue(PrintDialog printDialog, DocumentPaginator paginator)
        {
            PrintQueue printQueue = PrintHelper.GetPrintQueue(UpClockReportPrinter.printerName);
            // When no queue is found for the configured name, the copy is dropped without printing
            // or logging.
            if (printQueue != null)
            {
                printDialog.PrintQueue = printQueue;
                // The PrintDocument call is pushed onto one more dispatcher pass at the
                // dispatcher's default priority instead of printing inline.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Print failures are written to the info log and not rethrown, so one failed
                    // copy leaves later queued copies to try on their own.
                    try
                    {
                        printDialog.PrintDocument(paginator, "");
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        LogHelper.WriteInfoLog(typeof(UpClockReportPrinter), "_methodText:" + ex.Message);
                    }
                    catch (AccessViolationException ex2)
                    {
                        LogHelper.WriteInfoLog(typeof(UpClockReportPrinter), "_methodText:" + ex2.Message);
                    }
                    catch (Exception ex3)
                    {
                        LogHelper.WriteInfoLog(typeof(UpClockReportPrinter), "_methodText:" + ex3.Message);
                    }
                }), new object[0]);
            }
        }

        /// <summary>
        /// The whole lookup is deferred to Background priority, so the caller returns at once and
        /// the settings are read only once the dispatcher runs this work.
        /// </summary>
        public static void PrintUpClockReport(DateTime startTime, DateTime endTime, emp_staff_info staff)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                string siteNoByMac = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                int printEnabled = 1;
                string printerSetting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strUpClockPrintName);
                // An empty or missing printer setting ends the request with no print and no log
                // entry.
                if (printEnabled == 1 && !string.IsNullOrEmpty(printerSetting))
                {
                    int printCount = 0;
                    string countSetting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_Up_clock_print_count);
                    // A null, non-numeric or non-positive count leaves printCount at 0 or below,
                    // which skips printing. Example: "2" prints two copies and "abc" prints none.
                    if (countSetting != null)
                    {
                        int.TryParse(countSetting, out printCount);
                    }
                    if (printCount > 0)
                    {
                        ClockTelegraph.EPrintType printType = ClockTelegraph.EPrintType.Report_58;
                        string formatSetting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_UpClockPrintformatType);
                        // Only a parsed value of exactly 1 selects Report_80. A missing,
                        // unparseable or other value keeps Report_58.
                        if (formatSetting != null)
                        {
                            int formatType = 0;
                            int.TryParse(formatSetting, out formatType);
                            if (formatType == 1)
                            {
                                printType = ClockTelegraph.EPrintType.Report_80;
                            }
                        }
                        PrintReport(startTime, endTime, staff, printerSetting, printCount, printType);
                    }
                }
            }));
        }

        /// <summary>
        /// Sets the shared printer name first because BuildReportPage reads it to get the page
        /// margin.
        /// </summary>
        private static void PrintReport(DateTime startTime, DateTime endTime, emp_staff_info staff, string printer, int printCount, ClockTelegraph.EPrintType printType)
        {
            UpClockReportPrinter.printerName = printer;
            FixedDocument fixedDocument = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            PrintDialog printDialog = new PrintDialog();
            // The paginator page size, the viewer size and the print ticket media size are all
            // given the same width and height, so the layout and the printed page agree. The
            // narrower width goes with Report_58 and the wider one with every other type.
            if (printType == ClockTelegraph.EPrintType.Report_58)
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000.0);
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000.0;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000.0);
            }
            else
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000.0);
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000.0;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000.0);
            }
            // Passed by ref, but BuildReportPage only adds a page to this same document instance.
            BuildReportPage(startTime, endTime, staff, ref fixedDocument, printType);
            documentViewer.Document = fixedDocument;
            // Each copy becomes a separate Background dispatcher item. All of them share one
            // dialog and one paginator.
            for (int copy = 0; copy < printCount; copy++)
            {
                // This overload passes printDialog as the first argument and the paginator as the
                // element of the array, which matches the PrintDocumentHandler signature.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new UpClockReportPrinter.PrintDocumentHandler(PrintOnQueue), printDialog, new object[] { documentViewer.Document.DocumentPaginator });
            }
        }

        /// <summary>
        /// Loads the page template that matches the print type, fills its named elements, builds
        /// one list row per item plus staff subtotal rows, and appends the page to the document.
        /// Any named element missing from the template is skipped, not treated as an error.
        /// </summary>
        private static void BuildReportPage(DateTime startTime, DateTime endTime, emp_staff_info staff, ref FixedDocument document, ClockTelegraph.EPrintType printType)
        {
            Uri uri = null;
            uri = new Uri("Hn9RCfieDKFRqLQ7ASS/YKgGbWGgmPpyzaiUe9Y.xaml", UriKind.Relative);
            // Every type other than Report_80 keeps the first template.
            if (printType == ClockTelegraph.EPrintType.Report_80)
            {
                uri = new Uri("Hn9RCfieDKFRqLQ7ASS/4tEVg0Exd0dIoPecFiB.xaml", UriKind.Relative);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            // If the resource does not load as a FixedPage, no page is added and the document
            // stays empty.
            if (fixedPage != null)
            {
                fixedPage.Margin = PrintHelper.GetPrintThickNess(UpClockReportPrinter.printerName);
                TextBlock noText = fixedPage.FindName("v_no") as TextBlock;
                if (noText != null)
                {
                    // With no staff, the panel that holds the number is hidden. That happens only
                    // when the v_no text block exists in the template.
                    if (staff != null)
                    {
                        noText.Text = staff.v_no;
                    }
                    else
                    {
                        WrapPanel noPanel = fixedPage.FindName("cmloSourceKeyHolderString") as WrapPanel;
                        if (noPanel != null)
                        {
                            noPanel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                WrapPanel namePanel = fixedPage.FindName("wpName") as WrapPanel;
                if (namePanel != null)
                {
                    TextBlock nameText = fixedPage.FindName("v_name") as TextBlock;
                    if (nameText != null)
                    {
                        // The name panel is hidden only when both the panel and the v_name text
                        // block are found.
                        if (staff == null)
                        {
                            namePanel.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            nameText.Text = staff.v_name;
                        }
                    }
                }
                TextBlock startText = fixedPage.FindName("StartTime") as TextBlock;
                if (startText != null)
                {
                    startText.Text = startTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                TextBlock endText = fixedPage.FindName("EndTime") as TextBlock;
                if (endText != null)
                {
                    endText.Text = endTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                List<BillsReceiptItemModel> items = new List<BillsReceiptItemModel>();
                decimal totalCount;
                decimal totalGiftCount;
                decimal totalCommission;
                totalCount = (totalGiftCount = (totalCommission = 0m));
                // A null staff gives pk 0. The code below treats 0 as a request for every staff
                // member. A staff whose pk is 0 would take the same path.
                int staffPk = 0;
                if (staff != null)
                {
                    staffPk = staff.pk;
                }
                List<emp_commission_record> placeOrderEmpComsRecord = EmpComsRecordManager.GetPlaceOrderEmpComsRecord(startTime, endTime, staffPk);
                if (placeOrderEmpComsRecord != null)
                {
                    // Summary across staff: records are grouped by staff pk, and the first record
                    // of each group supplies the staff name for that staff's subtotal row.
                    if (staffPk == 0)
                    {
                        List<emp_commission_record> staffRecords = placeOrderEmpComsRecord.GroupBy((emp_commission_record r) => r.i_staff_pk).Select((IGrouping<int?, emp_commission_record> g) => g.FirstOrDefault<emp_commission_record>()).ToList<emp_commission_record>();
                        foreach (emp_commission_record record in staffRecords)
                        {
                            emp_commission_record model = record;
                            decimal staffCount = 0m;
                            decimal staffGiftCount = 0m;
                            decimal staffCommission = 0m;
                            // Lifted int? equality: a record with a null staff pk matches only a
                            // group whose key is also null.
                            List<emp_commission_record> goodsRecords = placeOrderEmpComsRecord.Where((emp_commission_record r) => (int?)r.i_staff_pk == model.i_staff_pk).ToList<emp_commission_record>();
                            // After this grouping each goods pk appears once in distinctGoods,
                            // while the sums below add up all of the staff's records for that
                            // item. Example: two records for one item with amounts 2 and 3
                            // report an amount of 5.
                            List<emp_commission_record> distinctGoods = (from r in goodsRecords
                            group r by r.i_goods_pk into g
                            select g.FirstOrDefault<emp_commission_record>()).ToList<emp_commission_record>();
                            if (goodsRecords != null)
                            {
                                if (goodsRecords.Count != 0)
                                {
                                    // Each staff gets one row per item, then a subtotal row. The
                                    // grand totals keep adding across all staff.
                                    foreach (emp_commission_record goodsRecord in distinctGoods)
                                    {
                                        emp_commission_record goods = goodsRecord;
                                        BillsReceiptItemModel itemModel = new BillsReceiptItemModel();
                                        itemModel.GuestNames = goods.v_goods_name;
                                        // The explicit HasValue check makes a null goods pk match
                                        // only other null goods pks. Sum over decimal? skips nulls
                                        // and returns 0 for no matches, so .Value does not throw
                                        // here.
                                        decimal amount = goodsRecords.Where(delegate(emp_commission_record r)
                                        {
                                            int? goodsPk = r.i_goods_pk;
                                            int? goodsPk2 = goods.i_goods_pk;
                                            return goodsPk.GetValueOrDefault() == goodsPk2.GetValueOrDefault() && goodsPk.HasValue == goodsPk2.HasValue;
                                        }).Sum((emp_commission_record r) => r.f_goods_amount).Value;
                                        // Only records whose v_remark equals the marker string in
                                        // this condition count toward the second figure.
                                        decimal giftAmount = goodsRecords.Where(delegate(emp_commission_record r)
                                        {
                                            int? goodsPk = r.i_goods_pk;
                                            int? goodsPk2 = goods.i_goods_pk;
                                            return goodsPk.GetValueOrDefault() == goodsPk2.GetValueOrDefault() && goodsPk.HasValue == goodsPk2.HasValue && r.v_remark == "赠送";
                                        }).Sum((emp_commission_record r) => r.f_goods_amount).Value;
                                        // Example: records for one item with amounts 5 and 3,
                                        // where only the 3 carries the remark marker, give amount
                                        // 8, giftAmount 3 and paidAmount 5.
                                        decimal paidAmount = amount - giftAmount;
                                        decimal commission = goodsRecords.Where(delegate(emp_commission_record r)
                                        {
                                            int? goodsPk = r.i_goods_pk;
                                            int? goodsPk2 = goods.i_goods_pk;
                                            return goodsPk.GetValueOrDefault() == goodsPk2.GetValueOrDefault() && goodsPk.HasValue == goodsPk2.HasValue;
                                        }).Sum((emp_commission_record r) => r.f_money).Value;
                                        // The count columns go through ConvertObjectToInt.
                                        // Commission keeps two decimals through F2.
                                        itemModel.GuestStatus = paidAmount.ConvertObjectToInt().ToString();
                                        itemModel.GuestComMoney = commission.ToString("F2");
                                        itemModel.Remark = giftAmount.ConvertObjectToInt().ToString();
                                        totalCount += paidAmount;
                                        totalGiftCount += giftAmount;
                                        totalCommission += commission;
                                        staffCount += paidAmount;
                                        staffGiftCount += giftAmount;
                                        staffCommission += commission;
                                        items.Add(itemModel);
                                    }
                                    BillsReceiptItemModel staffTotalModel = new BillsReceiptItemModel();
                                    // Only the width of the dash padding around the staff name
                                    // differs between the two formats.
                                    if (printType == ClockTelegraph.EPrintType.Report_58)
                                    {
                                        staffTotalModel.GuestNames = "--" + model.v_staff_name + "--";
                                    }
                                    else
                                    {
                                        staffTotalModel.GuestNames = "--------" + model.v_staff_name + "--------";
                                    }
                                    staffTotalModel.GuestStatus = staffCount.ConvertObjectToInt().ToString();
                                    staffTotalModel.GuestComMoney = staffCommission.ToString("F2");
                                    staffTotalModel.Remark = staffGiftCount.ConvertObjectToInt().ToString();
                                    items.Add(staffTotalModel);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single staff: the records are already limited to that staff, so they are
                        // grouped only by goods pk, and no subtotal row is added.
                        List<emp_commission_record> goodsRecords = placeOrderEmpComsRecord.GroupBy((emp_commission_record r) => r.i_goods_pk).Select((IGrouping<int?, emp_commission_record> g) => g.FirstOrDefault<emp_commission_record>()).ToList<emp_commission_record>();
                        foreach (emp_commission_record record in goodsRecords)
                        {
                            emp_commission_record goods = record;
                            BillsReceiptItemModel itemModel = new BillsReceiptItemModel();
                            itemModel.GuestNames = goods.v_goods_name;
                            // Lifted equality again: a null goods pk groups and matches with other
                            // nulls. Empty or all-null sums come back as 0.
                            decimal amount = placeOrderEmpComsRecord.Where((emp_commission_record r) => (int?)r.i_goods_pk == goods.i_goods_pk).Sum((emp_commission_record r) => r.f_goods_amount).Value;
                            decimal giftAmount = placeOrderEmpComsRecord.Where((emp_commission_record r) => (int?)r.i_goods_pk == goods.i_goods_pk && r.v_remark == "赠送").Sum((emp_commission_record r) => r.f_goods_amount).Value;
                            decimal paidAmount = amount - giftAmount;
                            decimal commission = placeOrderEmpComsRecord.Where((emp_commission_record r) => (int?)r.i_goods_pk == goods.i_goods_pk).Sum((emp_commission_record r) => r.f_money).Value;
                            itemModel.GuestStatus = paidAmount.ConvertObjectToInt().ToString();
                            itemModel.GuestComMoney = commission.ToString("F2");
                            itemModel.Remark = giftAmount.ConvertObjectToInt().ToString();
                            totalCount += paidAmount;
                            totalGiftCount += giftAmount;
                            totalCommission += commission;
                            items.Add(itemModel);
                        }
                    }
                }
                // The three totals cover every item row. They leave out the staff subtotal rows,
                // which are added to the list but never to the totals.
                TextBlock totalCountText = fixedPage.FindName("he") as TextBlock;
                if (totalCountText != null)
                {
                    totalCountText.Text = totalCount.ConvertObjectToInt().ToString();
                }
                TextBlock totalGiftText = fixedPage.FindName("ce") as TextBlock;
                if (totalGiftText != null)
                {
                    totalGiftText.Text = totalGiftCount.ConvertObjectToInt().ToString();
                }
                TextBlock totalCommissionText = fixedPage.FindName("de") as TextBlock;
                if (totalCommissionText != null)
                {
                    totalCommissionText.Text = totalCommission.ToString("F2");
                }
                // Item rows and staff subtotal rows appear in the list in the order they were
                // built.
                ListBox listBox = fixedPage.FindName("this_bill") as ListBox;
                if (listBox != null)
                {
                    listBox.ItemsSource = items;
                }
                // The FixedPage has to be wrapped in a PageContent before the FixedDocument will
                // accept it as a page.
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fixedPage);
                document.Pages.Add(pageContent);
            }
        }

        /// <summary>
        /// Set by PrintReport and read by BuildReportPage for the margin and by PrintOnQueue for
        /// the queue. Being static, it holds the most recent report's printer.
        /// </summary>
        private static string printerName = "";

        /// <summary>
        /// Matches PrintOnQueue's parameters, so that method can be queued through
        /// Dispatcher.BeginInvoke with its two arguments.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
