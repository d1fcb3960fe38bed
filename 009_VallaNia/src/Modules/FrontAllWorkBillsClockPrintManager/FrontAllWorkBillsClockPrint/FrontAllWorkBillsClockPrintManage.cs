/*
 * Prints a receipt summarizing staff commission records for a time range, using receipt-printer
 * settings looked up for the current site. The public entry point posts its work to the UI
 * dispatcher, where it reads the printer name, copy count and printer type for the site, and stops
 * early when no printer is set or the copy count is not positive. It then builds a single-page
 * FixedDocument from a XAML template sized for the printer type and fills it with per-goods rows,
 * optional per-staff summary rows and grand totals. One print call is queued per copy. The static
 * printerInfo field carries the printer name from the copy method to the margin lookup and to
 * PrintToQueue, so it must be assigned before the page is built.
 */
namespace VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using GarviTro;
    using VallaNia.Models.Model;
    using static VallaNia.Models.Model.EnumManager;

    public class FrontAllWorkBillsClockPrintManage
    {
        /// <summary>
        /// Eagerly created single shared instance, reached through Instance.
        /// </summary>
        private static FrontAllWorkBillsClockPrintManage _instance = new FrontAllWorkBillsClockPrintManage();

        /// <summary>
        /// Printer name shared by the static methods below; set at the start of each print run and
        /// read when the margin is computed and when each queued copy runs.
        /// </summary>
        private static string printerInfo = "";

        private static string siteCode = (string)GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

        /// <summary>
        /// Matches PrintToQueue's signature so it can be passed with arguments to
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private delegate void printDelegate(System.Windows.Controls.PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator);

        public static FrontAllWorkBillsClockPrintManage Instance
        {
            get { return _instance; }
        }

        public void FrontAllWorkBillsClockPrint(DateTime startTime, DateTime endTime, 
            emp_staff_info staffInfo, mem_data memData)
        {
            // BeginInvoke returns at once, so settings are read and printing happens later on the
            // UI thread, and the caller never sees a result or an exception.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new Action(delegate
                {
                    string siteName = (string)GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
                    // Settings are looked up per site, where the site number comes from this
                    // machine's MAC address.
                    string printerName = (string)VallaNia.Common.PublicInfoManager.GetParamSettingValue("v_work_bills_printer", siteName);
                    if (string.IsNullOrEmpty(printerName))
                    {
                        return;
                    }
                    // A missing, non-numeric or non-positive copy count leaves copiesToNum at 0 or
                    // below, and nothing is printed. For example, "2" gives two copies and "abc"
                    // gives none.
                    int copiesToNum = 0;
                    string copiesValue = (string)VallaNia.Common.PublicInfoManager.GetParamSettingValue("i_work_bills_print_copies", siteName);
                    if (copiesValue != null)
                    {
                        int.TryParse(copiesValue, out copiesToNum);
                    }
                    if (copiesToNum <= 0)
                    {
                        return;
                    }
                    // The 58 layout is the default; only a printer type value of exactly 1 selects
                    // the 80 layout, so "0", "2" or unparsable text all stay at 58.
                    EPrintType ePrintType = EPrintType.Report_58;
                    string printerType = (string)VallaNia.Common.PublicInfoManager.GetParamSettingValue("i_printer_type", siteName);
                    if (printerType != null)
                    {
                        int printerTypeValue = 0;
                        int.TryParse(printerType, out printerTypeValue);
                        if (printerTypeValue == 1)
                        {
                            ePrintType = EPrintType.Report_80;
                        }
                    }
                    FrontAllWorkBillsClockPrintCopies(startTime, endTime, staffInfo, printerName, copiesToNum, ePrintType, memData);
                })
             );
        }

        private static void FrontAllWorkBillsClockPrintCopies(DateTime startTime, DateTime endTime, emp_staff_info staffInfo, string printerName,
            int copiesToNum, EPrintType ePrintType, mem_data memData)
        {
            // Must happen before the document is built, because the margin lookup and PrintToQueue
            // both read printerInfo.
            printerInfo = printerName;
            FixedDocument fixedDoc = new FixedDocument();
            System.Windows.Controls.DocumentViewer docViewer = new System.Windows.Controls.DocumentViewer();
            System.Windows.Controls.PrintDialog pdlg = new System.Windows.Controls.PrintDialog();
            // Width is in WPF device-independent units of 1/96 inch: 58 mm × 96 / 25.4 ≈ 219.21,
            // and 80 mm gives ≈ 302.36. The page, viewer and print ticket all get the same size.
            if (ePrintType == EPrintType.Report_58)
            {
                fixedDoc.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                docViewer.Width = 219.21259842519686;
                docViewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fixedDoc.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                docViewer.Width = 302.3622047244095;
                docViewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }
            // If the template does not load as a FixedPage, the document has no pages, but the
            // copies below are still queued.
            FrontAllWorkBillsClockPrintSaveOrPrint(startTime, endTime, staffInfo, memData, ref fixedDoc, ePrintType);
            docViewer.Document = fixedDoc;
            // Each copy is a separate dispatcher call and a separate print job that reuses the
            // same dialog and paginator.
            for (int i = 0; i < copiesToNum; i++)
            {
                // In this BeginInvoke overload, pdlg is the first delegate argument and the array
                // supplies the paginator as the second.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new printDelegate(PrintToQueue), pdlg,
                    new object[] { docViewer.Document.DocumentPaginator });
            }
        }

        private static void PrintToQueue(System.Windows.Controls.PrintDialog pdlg, System.Windows.Documents.DocumentPaginator paginator)
        {
            // If no queue is found for the stored printer name, this copy is silently skipped.
            PrintQueue printQueue = (PrintQueue)VallaNia.Common.PublicInfoManager.GetPrintQueue(printerInfo);
            if (printQueue == null)
                return;
            pdlg.PrintQueue = printQueue;
            // The print call is deferred by one more dispatcher turn. Any exception it throws is
            // logged as info and swallowed, so a failed copy does not stop the others.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    // "Receipt" is the job description shown in the print queue.
                    pdlg.PrintDocument(paginator, "Receipt");
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // All three handlers log the same message. The more specific types have to
                    // come before System.Exception for them to be reachable.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint.FrontAllWorkBillsClockPrintManage), "pdlg.PrintDocument error" + ex.Message);
                }
                catch (System.AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint.FrontAllWorkBillsClockPrintManage), "pdlg.PrintDocument error" + ex.Message);
                }
                catch (System.Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint.FrontAllWorkBillsClockPrintManage), "pdlg.PrintDocument error" + ex.Message);
                }
            }), new object[0]);
        }

        private static void FrontAllWorkBillsClockPrintSaveOrPrint(DateTime startTime, DateTime endTime, emp_staff_info staffInfo, mem_data memData, ref FixedDocument fixedDoc, EPrintType ePrintType)
        {
            // The template path follows the printer type: the plain template for 58 and the "80"
            // variant for 80.
            string tmlUrl = "/VallaNia;component/Modules/VIPManager/VIPMessageManagerWindow/Print/FrontAllWorkBillsClockPrint.xaml";
            if (ePrintType == VallaNia.Models.Model.EnumManager.EPrintType.Report_80)
            {
                tmlUrl = "/VallaNia;component/Modules/VIPManager/VIPMessageManagerWindow/Print/FrontAllWorkBillsClockPrint80.xaml";
            }
            Uri uri = new Uri(tmlUrl, UriKind.Relative);
            // A resource that does not load as a FixedPage ends the build with no page added to
            // the document.
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage == null)
                return;
            // The margin comes from a per-printer lookup keyed by the name stored in printerInfo.
            fixedPage.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(printerInfo, 0);

            // When no staff member is given, the cashier panel is hidden. This happens only if the
            // CashierNo text block exists in the template.
            TextBlock catererNo = fixedPage.FindName("CashierNo") as TextBlock;
            if (catererNo != null)
            {
                if (staffInfo != null)
                {
                    catererNo.Text = staffInfo.v_no;
                }
                else
                {
                    WrapPanel catererNoPan = fixedPage.FindName("CashierNoPanel") as WrapPanel;
                    if (catererNoPan != null)
                        catererNoPan.Visibility = Visibility.Collapsed;
                }
            }

            // The caterer panel is collapsed only when both the panel and its CatererName text
            // block are found.
            WrapPanel catererPan = fixedPage.FindName("CatererPanel") as WrapPanel;
            if (catererPan != null)
            {
                TextBlock catererName = fixedPage.FindName("CatererName") as TextBlock;
                if (catererName != null)
                {
                    if (staffInfo == null)
                        catererPan.Visibility = Visibility.Collapsed;
                    else
                        catererName.Text = staffInfo.v_name;
                }
            }

            // RevenueTime shows the range start and PrintTime shows the range end, both formatted
            // like 2024-01-31 18:05:00.
            TextBlock revenueTime = fixedPage.FindName("RevenueTime") as TextBlock;
            if (revenueTime != null)
                revenueTime.Text = startTime.ToString("yyyy-MM-dd HH:mm:ss");
            TextBlock printTime = fixedPage.FindName("PrintTime") as TextBlock;
            if (printTime != null)
                printTime.Text = endTime.ToString("yyyy-MM-dd HH:mm:ss");

            List<BillsReceiptItemModel> itemModelLst = new List<BillsReceiptItemModel>();
            decimal totalWorkAmount = 0;
            decimal totalNotWorkAmount = 0;
            decimal totalComMoney = 0;

            // A staffPk of 0 (no staff given) asks for records of all staff and switches on the
            // per-staff grouping below.
            int staffPk = 0;
            if (staffInfo != null)
                staffPk = staffInfo.pk;

            // A null result leaves the list empty and all totals at zero.
            List<emp_commission_record> empComsLst = VallaNia.Common.EmpComsRecordManager.GetPlaceOrderEmpComsRecord(startTime, endTime, staffPk, memData);
            if (empComsLst != null)
            {
                if (staffPk == 0)
                {
                    // Takes the first record of each staff group only to get that staff member's
                    // key and name.
                    List<emp_commission_record> placeLst = empComsLst.GroupBy(r => r.i_staff_pk).Select(g => g.FirstOrDefault()).ToList();
                    foreach (var placeModel in placeLst)
                    {
                        decimal staffWorkAmount = 0;
                        decimal staffNotWorkAmount = 0;
                        decimal staffComMoney = 0;
                        List<emp_commission_record> staffComsLst = empComsLst.Where(r => r.i_staff_pk == placeModel.i_staff_pk).ToList();
                        // One entry per distinct goods item for this staff member; each becomes
                        // one row with amounts summed over all of its records.
                        List<emp_commission_record> workOrderLst = staffComsLst.GroupBy(r => r.i_goods_pk).Select(g => g.FirstOrDefault()).ToList();
                        if (workOrderLst == null || workOrderLst.Count == 0)
                            continue;

                        foreach (var orderWorkModel in workOrderLst)
                        {
                            decimal workAmount;
                            decimal notWorkAmount;
                            decimal comMoney;
                            BillsReceiptItemModel itemModel = CreateGoodsItemModel(staffComsLst, orderWorkModel, out workAmount, out notWorkAmount, out comMoney);
                            totalWorkAmount = totalWorkAmount + workAmount;
                            totalNotWorkAmount = totalNotWorkAmount + notWorkAmount;
                            totalComMoney = totalComMoney + comMoney;
                            staffWorkAmount = staffWorkAmount + workAmount;
                            staffNotWorkAmount = staffNotWorkAmount + notWorkAmount;
                            staffComMoney = staffComMoney + comMoney;
                            itemModelLst.Add(itemModel);
                        }

                        // Summary row appended after the staff member's goods rows. It reuses the
                        // item columns: GuestStatus is the worked amount, GuestComMoney is the
                        // commission to two decimals, and Remark is the absence amount.
                        BillsReceiptItemModel staffItemModel = new BillsReceiptItemModel();
                        // The separator around the name is shorter for the narrower 58 layout.
                        staffItemModel.GuestNames = ePrintType == VallaNia.Models.Model.EnumManager.EPrintType.Report_58 ? "--" + placeModel.v_staff_name + "--" : "----" + placeModel.v_staff_name + "----";
                        staffItemModel.GuestStatus = GarviTro.Common.DataExtensions.ConvertObjectToInt(staffWorkAmount).ToString();
                        staffItemModel.GuestComMoney = staffComMoney.ToString("f2");
                        staffItemModel.Remark = GarviTro.Common.DataExtensions.ConvertObjectToInt(staffNotWorkAmount).ToString();
                        itemModelLst.Add(staffItemModel);
                    }
                }
                else
                {
                    // For a single staff member, goods rows are listed without any staff summary
                    // row.
                    List<emp_commission_record> workOrderLst = empComsLst.GroupBy(r => r.i_goods_pk).Select(g => g.FirstOrDefault()).ToList();
                    foreach (var orderWorkModel in workOrderLst)
                    {
                        decimal workAmount;
                        decimal notWorkAmount;
                        decimal comMoney;
                        BillsReceiptItemModel itemModel = CreateGoodsItemModel(empComsLst, orderWorkModel, out workAmount, out notWorkAmount, out comMoney);
                        totalWorkAmount = totalWorkAmount + workAmount;
                        totalNotWorkAmount = totalNotWorkAmount + notWorkAmount;
                        totalComMoney = totalComMoney + comMoney;
                        itemModelLst.Add(itemModel);
                    }
                }
            }

            // Grand totals are summed over the goods rows only, so staff summary rows are not
            // counted twice.
            TextBlock totalStatus = fixedPage.FindName("TotalStatus") as TextBlock;
            if (totalStatus != null)
                totalStatus.Text = GarviTro.Common.DataExtensions.ConvertObjectToInt(totalWorkAmount).ToString();
            TextBlock totalRemark = fixedPage.FindName("TotalRemark") as TextBlock;
            if (totalRemark != null)
                totalRemark.Text = GarviTro.Common.DataExtensions.ConvertObjectToInt(totalNotWorkAmount).ToString();
            TextBlock totalComMoneyText = fixedPage.FindName("TotalComMoney") as TextBlock;
            if (totalComMoneyText != null)
                totalComMoneyText.Text = totalComMoney.ToString("f2");

            // Row order is each staff member's goods rows followed by that staff member's summary
            // row, in the order the records were returned.
            ListBox custListBox = fixedPage.FindName("billItemListBox") as ListBox;
            if (custListBox != null)
                custListBox.ItemsSource = itemModelLst;

            // FixedDocument.Pages holds PageContent objects, so the page has to be wrapped before
            // it is added.
            PageContent pageContent = new PageContent();
            ((System.Windows.Markup.IAddChild)pageContent).AddChild((object)fixedPage);
            fixedDoc.Pages.Add(pageContent);
        }

        /// <summary>
        /// Builds one row for a goods item from every record in comsLst with the same goods key.
        /// For example, records with amounts 3 (remark "absence") and 5 give a total of 8, a
        /// not-worked amount of 3 and a worked amount of 5. The commission is the sum of f_money.
        /// </summary>
        private static BillsReceiptItemModel CreateGoodsItemModel(List<emp_commission_record> comsLst, emp_commission_record goodsModel,
            out decimal workAmount, out decimal notWorkAmount, out decimal comMoney)
        {
            BillsReceiptItemModel itemModel = new BillsReceiptItemModel();
            itemModel.GuestNames = goodsModel.v_goods_name;
            // Summing nullable decimals skips nulls and yields 0 when none have a value, so .Value
            // always has a value here.
            decimal goodsAmount = comsLst.Where(r => r.i_goods_pk == goodsModel.i_goods_pk).Sum(r => r.f_goods_amount).Value;
            // Only a remark of exactly "absence" counts an amount as not worked.
            notWorkAmount = comsLst.Where(r => r.i_goods_pk == goodsModel.i_goods_pk && r.v_remark == "absence").Sum(r => r.f_goods_amount).Value;
            workAmount = goodsAmount - notWorkAmount;
            comMoney = comsLst.Where(r => r.i_goods_pk == goodsModel.i_goods_pk).Sum(r => r.f_money).Value;
            itemModel.GuestStatus = GarviTro.Common.DataExtensions.ConvertObjectToInt(workAmount).ToString();
            itemModel.GuestComMoney = comMoney.ToString("f2");
            itemModel.Remark = GarviTro.Common.DataExtensions.ConvertObjectToInt(notWorkAmount).ToString();
            return itemModel;
        }
    }
}
