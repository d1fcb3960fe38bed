/*
 * Runs a bill search, prints a sales summary on narrow roll paper, and fills the start and end
 * date pickers from a preset range choice. Printing starts at PrintSaleReport, which queues
 * SaleReportNew on the dispatcher. SaleReportNew sizes a FixedDocument, has
 * SendFixedPageToFixedDoc fill one loaded FixedPage template, and queues PrintPaginator once per
 * copy. The static salePrinterName, written in SaleReportNew, is shared state read later for page
 * margins and the print queue. Date presets set both pickers and then pass both values through
 * MarketingTime.GetMarketingTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using FenteTia.Template;
using VeltaVia.Models;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.PrintHelper;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    public partial class ReceptionBillsSearch : WindowBase
    {
        #region SearchBtn
        /// <summary>
        /// Runs one of two queries, then queues HideBusy at Background priority so the busy
        /// indicator clears only after pending higher-priority dispatcher work, such as rendering,
        /// has run.
        /// </summary>
        private void SearchData()
        {
            // Only a SearchType of exactly 1 takes the parameter query; every other value,
            // including 0, goes to QueryBills.
            if (_receptionSearch.SearchType == 1)
            {
                GetDatasByParam();
            }
            else
            {
                QueryBills();
            }
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate()
            {
               HideBusy();
            });
        }
        private void HideBusy()
        {
            IsBusyVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// SaleReportNew writes this name; SendFixedPageToFixedDoc reads it for margins and
        /// PrintPaginator reads it for the queue. Because it is static and read by steps queued for
        /// later, those steps see whatever value was written last.
        /// </summary>
        private static string salePrinterName;
        /// <summary>
        /// Calls the runtime initializer before any other static use of the type and starts the
        /// printer name as empty rather than null.
        /// </summary>
        static ReceptionBillsSearch()
        {
            RuntimeSupport.RuntimeInitializer.Initialize();
            salePrinterName = "";
        }
        #endregion

        #region PrintBtn
        /// <summary>
        /// Here the int printType is the paper format, cast to EPrintType, while the copy count
        /// passed on is fixed at 1. The work is queued at Background priority, so it runs after
        /// this method returns.
        /// </summary>
        private void PrintSaleReport(DateTime startTime, DateTime endTime, string time_phase, string printerName, int printType, List<ItemSalesModel> ItemSalesData)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action) delegate
            {
                SaleReportNew(startTime, endTime, time_phase, printerName, ItemSalesData, 1, (EPrintType)printType);
            });
        }
        /// <summary>
        /// Here printType is the number of copies and printFormat picks the paper width. Widths
        /// convert millimetres to WPF's 1/96-inch units: 58 / 25.4 * 96 ≈ 219.2 and 80 / 25.4 * 96
        /// ≈ 302.4. The 5000-unit height is about 52 inches, a long single strip.
        /// </summary>
        private void SaleReportNew(DateTime startTime, DateTime endTime, string time_phase, string printerName, List<ItemSalesModel> ItemSalesData, int printType, EPrintType printFormat)
        {
            salePrinterName = printerName;
            FixedDocument fixedDocument = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            PrintDialog printDialog = new PrintDialog();
            // Only Report_58 gets the narrow width; every other format value takes the 80 mm
            // branch.
            if (printFormat == EPrintType.Report_58)
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(58.0 / 25.4 * 96.0, 5000.0);
                documentViewer.Width = 58.0 / 25.4 * 96.0;
                documentViewer.Height = 5000.0;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(58.0 / 25.4 * 96.0, 5000.0);
            }
            else
            {
                fixedDocument.DocumentPaginator.PageSize = new Size(80.0 / 25.4 * 96.0, 5000.0);
                documentViewer.Width = 80.0 / 25.4 * 96.0;
                documentViewer.Height = 5000.0;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(80.0 / 25.4 * 96.0, 5000.0);
            }
            // Sizing has already run by this point, but with a null or empty list the method
            // returns without building a page or queuing any print.
            if (ItemSalesData == null || ItemSalesData.Count == 0)
            {
                return;
            }
            SendFixedPageToFixedDoc(startTime, endTime, time_phase, ItemSalesData, ref fixedDocument, printFormat);
            documentViewer.Document = fixedDocument;
            // Each pass queues a separate PrintPaginator call with the same dialog and paginator,
            // so N copies become N print jobs. With the count of 1 from PrintSaleReport, a single
            // job is sent.
            for (int i = 0; i < printType; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action<PrintDialog, DocumentPaginator>)PrintPaginator, printDialog, documentViewer.Document.DocumentPaginator);
            }
        }
        /// <summary>
        /// Builds the single page by loading a XAML FixedPage template, filling its named fields,
        /// and appending the page to doc. If the resource does not load as a FixedPage, doc is left
        /// with no pages.
        /// </summary>
        private void SendFixedPageToFixedDoc(DateTime startTime, DateTime endTime, string time_phase, List<ItemSalesModel> ItemSalesData, ref FixedDocument doc, EPrintType printFormat)
        {
            Uri uri = null;
            uri = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232800), UriKind.Relative);
            // The first template is the default, and only Report_80 switches to the second. A
            // format that got the 80 mm width in SaleReportNew without being Report_80 still uses
            // the default template.
            if (printFormat == EPrintType.Report_80)
            {
                uri = new Uri(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232994), UriKind.Relative);
            }
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                // The margin depends on the chosen printer, which is why SaleReportNew sets
                // salePrinterName before building the page.
                fixedPage.Margin = PrintHelper.GetPrintThickNess(salePrinterName);
                TextBlock textBlock = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(81708)) as TextBlock; //开始时间
                // Each text field is filled only if the template contains an element by that name,
                // so a template can leave any of these out.
                if (textBlock != null)
                {
                    textBlock.Text = startTime.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
                }
                TextBlock textBlock2 = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(81736)) as TextBlock; //结束时间
                if (textBlock2 != null)
                {
                    textBlock2.Text = endTime.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
                }
                TextBlock textBlock3 = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51486)) as TextBlock; //班次
                if (textBlock3 != null)
                {
                    textBlock3.Text = time_phase;
                }
                // Setting the list as ItemsSource lets the template's item layout render one row
                // per ItemSalesModel. The totals below are computed from the same list.
                ListBox listBox = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(51722)) as ListBox;
                listBox.ItemsSource = ItemSalesData;
                TextBlock textBlock4 = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233188)) as TextBlock; //数量总计
                if (textBlock4 != null)
                {
                    // The quantity total adds two separate per-item counts, YjAmount and
                    // WjAmount. An item that has both contributes both to the total.
                    textBlock4.Text = (ItemSalesData.Sum((ItemSalesModel d) => d.YjAmount) + ItemSalesData.Sum((ItemSalesModel d) => d.WjAmount)).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226));
                }
                // The money total and the discount total each sum one field over all items. Both
                // use the same format string as the quantity total.
                TextBlock textBlock5 = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233230)) as TextBlock; //金额总计
                if (textBlock5 != null)
                {
                    textBlock5.Text = ItemSalesData.Sum((ItemSalesModel d) => d.YsMoney).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226));
                }
                TextBlock textBlock6 = fixedPage.FindName(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233264)) as TextBlock; //优惠总计
                if (textBlock6 != null)
                {
                    textBlock6.Text = ItemSalesData.Sum((ItemSalesModel d) => d.YmMoney).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226));
                }
                // A FixedPage enters a FixedDocument only through a PageContent, so IAddChild
                // attaches the page to it before the PageContent is added to doc.Pages.
                PageContent pageContent = new PageContent();
                IAddChild childPage = pageContent;
                childPage.AddChild(fixedPage);
                doc.Pages.Add(pageContent);
            }
        }
        /// <summary>
        /// Looks up the print queue from the shared printer name when this queued call runs, and
        /// drops this copy silently if no queue is found. Otherwise PrintDocument is queued once
        /// more at default priority, with a fixed job description string.
        /// </summary>
        private void PrintPaginator(PrintDialog printDialog, DocumentPaginator p)
        {
            PrintQueue printQueue = PrintHelper.GetPrintQueue(salePrinterName);
            if (printQueue != null)
            {
                printDialog.PrintQueue = printQueue;
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    printDialog.PrintDocument(p, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(28085));
                });
            }
        }
        #endregion

        #region TimeADD
        /// <summary>
        /// Maps the selected preset text to a start and end date by comparing it with fixed
        /// strings, and treats a null selection as the first preset. Each date is formatted to text
        /// and parsed back under the current culture, which keeps only the parts the format string
        /// retains.
        /// </summary>
        private void ZenrarenComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string text = ((ZenrarenComboBoxSelectData.SelectedItem == null) ? rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38322) : ZenrarenComboBoxSelectData.SelectedItem.ToString());
            // For the first preset the start is today at midnight. The end is today's date text
            // with a suffix string appended, then parsed.
            if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38322))
            {
                dtpStartDate.SelectedDateTime = DateTime.Today;
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)) + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(91054));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38330))
            {
                // Start and end both come from one day before now, rendered with two different
                // format strings, so each string decides its own boundary within that day.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)));
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1.0).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38420)));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38338))
            {
                // Same as the previous preset, but two days back.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2.0).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)));
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2.0).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38420)));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38346))
            {
                // DayOfWeek counts Sunday as 0. For example, on Wednesday (3) the offset is 1 - 3
                // = -2, which gives Monday. Sunday is counted as day 7, so the offset is -6 and
                // the start is the Monday before it.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays((double)(1 - ((Convert.ToInt32(DateTime.Now.DayOfWeek.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230296))) + 6) % 7 + 1))).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)));
                // The end is built as in the first preset, so the range runs from this week's
                // Monday to that end.
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)) + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(91054));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38354))
            {
                // The start offset is this week's Monday minus 7, and the end offset is one day
                // before this week's Monday. On Wednesday the day index is 3, so the start is 1 -
                // 3 - 7 = -9 days and the end is 0 - 3 = -3 days, the previous Sunday. On Sunday
                // the index is 7, giving -13 and -7.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(1 - ((Convert.ToInt16((object)DateTime.Now.DayOfWeek) + 6) % 7 + 1)) - 7.0).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)));
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(0 - ((Convert.ToInt16((object)DateTime.Now.DayOfWeek) + 6) % 7 + 1))).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38420)));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38362))
            {
                // The start comes from the current time rendered with its own format string, so
                // that string alone decides where the range opens. The end is built as in the
                // first preset.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38514)));
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)) + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(91054));
            }
            else if (text == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38370))
            {
                // Same shape as the previous preset, with a different format string for the start.
                dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(38538)));
                dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)) + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(91054));
            }
            // Runs after every branch, including when the text matches no preset and the pickers
            // keep their earlier values. isStart tells GetMarketingTime which end of the range
            // each value is.
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, isStart: true);
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, isStart: false);
        }
        #endregion
    }
}
