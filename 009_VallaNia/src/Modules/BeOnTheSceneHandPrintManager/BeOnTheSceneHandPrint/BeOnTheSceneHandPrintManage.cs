/*
 * Prints a list of handover records on a thermal receipt printer. PrintHandInfo queues the work on
 * the UI dispatcher and reads the printer name and paper type from the site's settings.
 * PrintThermallyReport then sizes a FixedDocument for 58 or 80 width, and GeneratePrintview fills
 * the matching XAML page with the user, the time and the list. PrintView sends each copy to the
 * printer's queue. The static printName is shared: PrintThermallyReport sets it, and
 * GeneratePrintview and PrintView read it, so it must be set before either runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Printing;
using VallaNia.Common;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex.Common;
using QuaviNex.Log;
using GarviTro.BLL.BaseDataManagement;
using VallaNia.Models.Model;

namespace VallaNia.Modules.BeOnTheSceneHandPrintManager.BeOnTheSceneHandPrint
{
    public class BeOnTheSceneHandPrintManage
    {
        /// <summary>
        /// Matches PrintView's signature so PrintView can be passed to Dispatcher.BeginInvoke along
        /// with its arguments.
        /// </summary>
        private delegate void ReportPaperSizeChangedDelegate(PrintDialog pdlg, DocumentPaginator paginator, string printName);
        private static BeOnTheSceneHandPrintManage instance = new BeOnTheSceneHandPrintManage();
        /// <summary>
        /// Evaluated once, when the type is initialised, from this machine's MAC address; every
        /// later settings lookup uses this site number.
        /// </summary>
        private static string siteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());    //当前网点
        private static string printName = string.Empty;

        /// <summary>
        /// Single shared instance; all state lives in static fields, so separate callers share
        /// printName.
        /// </summary>
        public static BeOnTheSceneHandPrintManage Instance => instance;

        /// <summary>
        /// 打印交接单
        /// </summary>
        /// <param name="handInfoList">交接单单号集合</param>
        /// <param name="CurrentUserName">当前用户名称</param>
        public void PrintHandInfo(List<HandInfoModelClass> handInfoList, string CurrentUserName)
        {
            // Runs asynchronously on the UI thread, because WPF controls and pages must be created
            // there; the method returns before anything prints.
            Application.Current.Dispatcher.BeginInvoke(
                     DispatcherPriority.Normal, new System.Action(delegate
                     {
                         // Fixed at 1, so in practice only the printer name decides whether
                         // anything prints.
                         int hxdIsprintNum = 1;
                         //获取打印机名称
                         string printerName = PublicInfoManager.GetParamSettingValue("HXD_PRINT_NAME", siteNo);

                         // With no configured printer name for the site, nothing is printed and no
                         // message is shown.
                         if (hxdIsprintNum == 1 && !string.IsNullOrEmpty(printerName))
                         {
                             //获取单据类型
                             int hxdCount = 1;
                             // hxdCount is fixed at 1, so exactly one copy is printed.
                             bool hxdIsprint = hxdCount > 0;

                             if (hxdIsprint == true)
                             {
                                 //创建纸张类型
                                 EPrintType mEPrintType = EPrintType.Report_58;
                                 //获取系统属性
                                 string hxdReport = PublicInfoManager.GetParamSettingValue("HXD_PAPER_TYPE", siteNo);

                                 if (hxdReport != null)
                                 {
                                     int jyIsnum = 0;
                                     // TryParse leaves 0 on failure, so a setting of "1" selects
                                     // 80 width, while "2", "abc" or an empty value keep 58.
                                     int.TryParse(hxdReport, out jyIsnum);

                                     if (jyIsnum == 1)
                                     {
                                         mEPrintType = EPrintType.Report_80;
                                     }
                                 }

                                 PrintThermallyReport(handInfoList, CurrentUserName, printerName, hxdCount, mEPrintType);
                             }
                         }
                     }));
        }


        /// <summary>
        /// 异步调用 热敏打印交接单报表
        /// </summary>
        /// <param name="handInfoList">交接单List</param>
        /// <param name="currentUserName">登陆人名称</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printCount">打印张数</param>
        /// <param name="mEPrintType">打印类型</param>
        private void PrintThermallyReport(List<HandInfoModelClass> handInfoList, string currentUserName, string printerName, int printCount, EPrintType mEPrintType)
        {
            // Stored in the shared static so that GeneratePrintview (margins) and PrintView (queue
            // lookup) use the same printer.
            printName = printerName;
            FixedDocument document = new FixedDocument();
            #region 网络打印
            var documentViewer = new DocumentViewer();
            var pd = new PrintDialog();
            //设置纸张大小
            if (mEPrintType == EPrintType.Report_58)
            {
                // 58 mm at 96 device-independent units per inch: 58 / 25.4 × 96 ≈ 219.21. The same
                // width goes to the paginator, the viewer and the print ticket so that they agree.
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // 80 mm: 80 / 25.4 × 96 ≈ 302.36.
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000;
                pd.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            // Adds at most one page; if the layout cannot be loaded, the document stays empty and
            // an empty job is sent.
            GeneratePrintview(ref document, mEPrintType, handInfoList, currentUserName);
            #endregion

            documentViewer.Document = document;
            for (int i = 0; i < printCount; i++)
            {
                // Each copy is its own dispatcher operation, and all of them share one PrintDialog
                // and paginator. The null printer argument is not used, because PrintView reads
                // the static field.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new ReportPaperSizeChangedDelegate(PrintView), pd, documentViewer.Document.DocumentPaginator, null);
            }
        }

        /// <summary>
        /// 生成打印页
        /// </summary>
        /// <param name="document">打印文档</param>
        /// <param name="printType">打印类型</param>
        /// <param name="handInfoList">交接单List</param>
        /// <param name="currentUserName">登陆人名称</param>
        private void GeneratePrintview(ref FixedDocument document, EPrintType printType, List<HandInfoModelClass> handInfoList, string currentUserName)
        {
            System.Uri toOpen = null;
            // The 58 layout is the default; only Report_80 switches to the other file.
            toOpen = new System.Uri("Modules/BeOnTheSceneHandPrintManager/BeOnTheSceneHandPrintView/BeOnTheSceneHand_58.xaml", System.UriKind.Relative);
            if (printType == EPrintType.Report_80)
            {
                toOpen = new System.Uri("Modules/BeOnTheSceneHandPrintManager/BeOnTheSceneHandPrintView/BeOnTheSceneHand_80.xaml", System.UriKind.Relative);
            }
            // If the loaded root is not a FixedPage, the cast yields null and no page is added.
            FixedPage page = Application.LoadComponent(toOpen) as FixedPage;

            if (page != null)
            {
                // Margin is looked up per printer, so each device can have its own offsets.
                page.Margin = PublicInfoManager.GetPrintThickNess(printName, 0);

                //打印操作人
                var lbl_Title = page.FindName("lbl_siteName") as TextBlock;
                if (null != lbl_Title)
                {
                    lbl_Title.Text = currentUserName;
                }

                //打印时间
                var lbl_printTime = page.FindName("lbl_printTime") as TextBlock;
                if (null != lbl_printTime)
                {
                    lbl_printTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }

                var lis_box = page.FindName("lis_box") as ListBox;

                if (null != lis_box)
                {
                    // Binds the caller's list directly, so its items are what the page shows when
                    // it renders.
                    lis_box.ItemsSource = handInfoList;
                }

                PageContent content = new PageContent();
                (content as IAddChild).AddChild(page);
                document.Pages.Add(content);
            }
        }

        /// <summary>
        /// 打印报表 参数重载（打印报表 打印机名称 页数量 页大小 指定打印任务）
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        /// <param name="printName"></param>
        private void PrintView(PrintDialog pdlg, DocumentPaginator paginator, string printName)
        {
            // Uses the static printer name, not the parameter, so the value set by the latest
            // PrintThermallyReport call wins.
            PrintQueue pq = PublicInfoManager.GetPrintQueue(BeOnTheSceneHandPrintManage.printName);

            // If no queue matches the name, the copy is dropped without logging.
            if (pq != null)
            {
                pdlg.PrintQueue = pq;

                // A further dispatcher hop, so the actual printing runs after other work already
                // queued.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(delegate
                {
                    try
                    {
                        pdlg.PrintDocument(paginator, "");
                    }
                    catch (System.Reflection.TargetInvocationException targetInvocationEx)
                    {
                        // Print errors are only written to the log; none reaches the caller, who
                        // cannot tell whether printing succeeded.
                        LogHelper.WriteInfoLog(typeof(BeOnTheSceneHandPrintManage), "打印失败:" + targetInvocationEx.Message);
                    }
                    catch (System.AccessViolationException accessViolationEx)
                    {
                        LogHelper.WriteInfoLog(typeof(BeOnTheSceneHandPrintManage), "打印失败:" + accessViolationEx.Message);
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(BeOnTheSceneHandPrintManage), "打印失败:" + ex.Message);
                    }
                }), new object[0]);
            }
        }
    }
}
