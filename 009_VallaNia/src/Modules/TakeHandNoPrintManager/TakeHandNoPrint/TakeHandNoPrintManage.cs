/*
 * Prints a hand-number slip when this site's settings allow it. PrintTakeHandNo reads the site's
 * switch, printer, copy count and clarity settings on the WPF dispatcher, then calls
 * PrintDocument_80_Clear. That method sizes a FixedDocument for 58 mm or 80 mm paper and fills it
 * through AddTakeHandNoPage, which loads a XAML page and writes the hand number, box number and
 * area into it. It then queues one DoPrint call per copy, and each call finds the print queue from
 * the shared tmpPrinterName field and logs any print error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Printing;
using GarviTro.BLL.BaseDataManagement;
using VallaNia.Common;
using System.Windows.Documents;
using QuaviNex.Common;
using QuaviNex.Log;
using VallaNia.Models.Model;

namespace VallaNia.Modules.TakeHandNoPrintManager.TakeHandNoPrint
{
    /// <summary>
    /// 打印取手单管理类
    /// </summary>
    public class TakeHandNoPrintManage
    {
        /// <summary>
        /// Set by PrintDocument_80_Clear and read later by AddTakeHandNoPage and by each queued
        /// DoPrint, so a DoPrint uses whatever value the field holds when its dispatcher item runs.
        /// </summary>
        private static string tmpPrinterName = "";
        /// <summary>
        /// Resolved once, when the class is first used, from this machine's MAC address; every
        /// parameter lookup below is scoped to this site number.
        /// </summary>
        private static string tmpSiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

        /// <summary>
        /// Matches DoPrint so it can go to Dispatcher.BeginInvoke with the dialog, paginator and a
        /// null printer name as arguments.
        /// </summary>
        private delegate void PrintDelegate(PrintDialog pdlg, DocumentPaginator paginator, string printName);

        /// <summary>
        /// 开始打印取手单
        /// </summary>
        public static void PrintTakeHandNo(string handNo)
        {
            // Queued on the dispatcher so the settings reads and the WPF objects are created on
            // the UI thread, and the caller returns at once.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                string printSwitch = PublicInfoManager.GetParamSettingValue("IsPrintTakeHandNo", tmpSiteNo);
                string printerName = PublicInfoManager.GetParamSettingValue("TakeHandNoPrinter", tmpSiteNo);
                // Printing happens only when the switch is exactly "1" and a printer name is set;
                // otherwise nothing is printed or logged.
                if (printSwitch == "1" && !string.IsNullOrEmpty(printerName))
                {
                    // One copy by default; a non-empty count setting replaces it, and a count of
                    // zero or less makes the copy loop run no times.
                    int number = 1;
                    string numberValue = PublicInfoManager.GetParamSettingValue("TakeHandNoPrintCount", tmpSiteNo);
                    if (!string.IsNullOrEmpty(numberValue))
                    {
                        number = GarviTro.Common.DataExtensions.ConvertObjectToInt(numberValue);
                    }
                    EnumManager.EPrintType paperType = EnumManager.EPrintType.Report_58;

                    #region 设置清晰度
                    // Example: "1" selects the 80 mm layout, while null, "0" or text that fails to
                    // parse leaves thickNess at 0 and keeps 58 mm.
                    string clarity = PublicInfoManager.GetParamSettingValue("StandardClarity", tmpSiteNo);
                    if (clarity != null)
                    {
                        int thickNess = 0;
                        int.TryParse(clarity, out thickNess);
                        if (thickNess == 1)
                        {
                            paperType = EnumManager.EPrintType.Report_80;
                        }
                    }
                    #endregion

                    PrintDocument_80_Clear(handNo, printerName, number, paperType);
                }
            }));
        }

        /// <summary>
        /// 极简打印
        /// </summary>
        /// <param name="item">手牌号</param>
        /// <param name="ScriptName">打印机名</param>
        /// <param name="Number">数量</param>
        /// <param name="paperType">纸张类型</param>
        private static void PrintDocument_80_Clear(object item, object ScriptName, int Number, EnumManager.EPrintType paperType)
        {
            // Stored before any copy is queued because AddTakeHandNoPage and DoPrint read the
            // printer from this field, not from a parameter.
            tmpPrinterName = (string)ScriptName;
            FixedDocument doc = new FixedDocument();

            DocumentViewer dv = new DocumentViewer();//构造新的打印空间
            PrintDialog printDialog = new PrintDialog();
            if (paperType == EnumManager.EPrintType.Report_58)
            {
                // Millimetres converted to WPF units at 96 per inch: 58 / 25.4 × 96 ≈ 219.21 and
                // 80 / 25.4 × 96 ≈ 302.36. Page, viewer and ticket media sizes all get the same
                // width.
                doc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                dv.Width = 219.21259842519686;//58mm
                dv.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);//设置FixedDocument的纸张大小;
            }
            else
            {
                doc.DocumentPaginator.PageSize = new Size(302.36220472440950, 5000);
                dv.Width = 302.36220472440950;//80mm
                dv.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.36220472440950, 5000);//设置FixedDocument的纸张大小;
            }

            // The page is added before the document is attached to the viewer, so the paginator
            // taken below already holds it.
            AddTakeHandNoPage(ref doc, paperType, item);

            dv.Document = doc;

            // Each copy is its own dispatcher item sharing one dialog and paginator; the items run
            // after this method returns, in queue order.
            for (int x = 0; x < Number; x++)
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new PrintDelegate(DoPrint), printDialog, new object[] { ((IDocumentPaginatorSource)dv.Document).DocumentPaginator, null });
            }
        }

        /// <summary>
        /// 发送到打印机
        /// </summary>
        private static void DoPrint(PrintDialog pdlg, DocumentPaginator paginator, string printName)
        {
            // If no queue is found for the name, this copy is dropped without a log entry.
            PrintQueue queue = (PrintQueue)PublicInfoManager.GetPrintQueue(tmpPrinterName);
            if (queue != null)
            {
                pdlg.PrintQueue = queue;
                // The PrintDocument call is queued once more as its own item; failures are caught
                // and only logged, so one failed copy does not stop later ones.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        pdlg.PrintDocument(paginator, "打印取手单");
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        LogHelper.WriteInfoLog(typeof(TakeHandNoPrintManage), "打印出错：" + ex.Message);
                    }
                    catch (AccessViolationException ex)
                    {
                        LogHelper.WriteInfoLog(typeof(TakeHandNoPrintManage), "打印出错：" + ex.Message);
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(TakeHandNoPrintManage), "打印出错：" + ex.Message);
                    }
                }), new object[0]);
            }
        }

        /// <summary>
        /// 生成取手单页面
        /// </summary>
        /// <param name="doc">打印文档</param>
        /// <param name="paperType">纸张类型</param>
        /// <param name="item">手牌号</param>
        private static void AddTakeHandNoPage(ref FixedDocument doc, EnumManager.EPrintType paperType, object item)
        {
            // The 58 mm layout is the default; only Report_80 switches to the wider XAML page.
            Uri url = new Uri("Modules/TakeHandNoPrintManager/TakeHandNoPrint/TakeHandNoPage.xaml", UriKind.Relative);
            if (paperType == EnumManager.EPrintType.Report_80)
            {
                url = new Uri("Modules/TakeHandNoPrintManager/TakeHandNoPrint/TakeHandNo.xaml", UriKind.Relative);
            }

            // If the resource does not load as a FixedPage, the method returns and the document
            // has no pages.
            FixedPage page = Application.LoadComponent(url) as FixedPage;
            if (page == null)
            {
                return;
            }
            // The margin comes from a per-printer setting looked up by the name stored in
            // tmpPrinterName.
            page.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(tmpPrinterName, 0);

            TextBlock tbHandNoTime = page.FindName("Time") as TextBlock;
            if (tbHandNoTime != null)
            {
                tbHandNoTime.Text = (string)item;
            }

            // When a lock record exists for this hand number, its shoe box number is shown;
            // otherwise the hand number itself.
            GarviTro.base_hand_lock_info lockInfo = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandLockInfo((string)item);
            TextBlock tbHandNo = page.FindName("KuaiZu") as TextBlock;
            if (tbHandNoTime != null)
            {
                if (lockInfo != null)
                {
                    tbHandNo.Text = lockInfo.v_shoe_box_no;
                }
                else
                {
                    tbHandNo.Text = (string)item;
                }
            }

            TextBlock tbHandNoDes = page.FindName("KuaiZuDes") as TextBlock;
            GarviTro.base_hand_info info = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo((string)item);
            // The area name is filled only when both the hand record and the text block exist;
            // otherwise the XAML's own text stays.
            if (info != null && tbHandNoDes != null)
            {
                tbHandNoDes.Text = info.v_room_area_name;
            }

            // A FixedDocument takes pages only through a PageContent wrapper, so the page is
            // attached through IAddChild before it is added.
            PageContent content = new PageContent();
            ((IAddChild)content).AddChild(page);
            doc.Pages.Add(content);
        }
    }
}
