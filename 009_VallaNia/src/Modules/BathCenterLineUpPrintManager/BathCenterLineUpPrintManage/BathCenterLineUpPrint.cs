/*
 * Prints a small ticket that shows a hand number, the print time and a number label, using the
 * values passed in from a hand keypad or scanner. PrintBathCenterLineUp reads settings for this
 * site on the UI dispatcher, picks the 58 or 80 layout and passes the printer name on to
 * PrintDocBathCenterLineUp. That method sizes a FixedDocument and the print ticket, has
 * LayoutDocumentLinked fill one XAML FixedPage, then queues printMacros once per copy. printMacros
 * resolves the print queue from the static CurPrintName and posts the actual PrintDocument call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZXing;
using System.Drawing.Printing;
using System.Windows.Xps;
using VallaNia.Common;
using EPrintType = VallaNia.Models.Model.EnumManager.EPrintType;
using System.Drawing;
using ZXing.Common;
using System.Windows.Threading;
using System.Printing;
using System.Reflection;
using System.Windows.Markup;
using QuaviNex.Log;

namespace VallaNia.Modules.BathCenterLineUpPrintManager.BathCenterLineUpPrintManage
{
    public class BathCenterLineUpPrint
    {
        /// <summary>
        /// Printer name set by PrintDocBathCenterLineUp and read later, from queued dispatcher
        /// work, for the page margin and the print queue.
        /// </summary>
        private static string CurPrintName = "";
        /// <summary>
        /// Resolved once, when the type is first used, from this machine's MAC address; every
        /// settings lookup below is keyed by this site number.
        /// </summary>
        private static string SiteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

        #region 手键盘或扫描枪打印
        /// <summary>
        /// 手键盘或扫描枪打印
        /// </summary>
        /// <param name="handNo"></param>
        /// <param name="totalNo"></param>
        public static void PrintBathCenterLineUp(string handNo,string totalNo)
        {
            #region 调用打印机打印排号

            // Posted to the dispatcher, so the caller returns at once and the WPF document objects
            // are built on the dispatcher's thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {

                #region 打印
                string isPrint = PublicInfoManager.GetParamSettingValue("", SiteNo);
                string printName = PublicInfoManager.GetParamSettingValue("", SiteNo);
                // Printing goes ahead only when the first setting is empty and the second one
                // holds a printer name.
                if (isPrint == "" && !string.IsNullOrEmpty(printName))
                {
                    int printCount = 1;
                    EPrintType type = EPrintType.Report_58;
                    // A null setting or one that does not parse keeps the 58 layout, because
                    // TryParse leaves 0. For example, "1" selects Report_80, while "2" or "abc"
                    // stays on Report_58.
                    string paperType = PublicInfoManager.GetParamSettingValue("", SiteNo);
                    if (paperType != null)
                    {
                        int paperValue = 0;
                        int.TryParse(paperType, out paperValue);
                        if (paperValue == 1)
                        {
                            type = EPrintType.Report_80;
                        }
                    }
                    // The printer name goes into the parameter named barCode.
                    PrintDocBathCenterLineUp(handNo, totalNo, printName, printCount, type);
                }

                #endregion
            }));

            #endregion
        }
        #endregion


        /// <summary>
        /// 开始打印fixDocument
        /// </summary>
        private static void PrintDocBathCenterLineUp(object handNo, object totalNo, object barCode, int printCount, EPrintType type)
        {
            // Stored statically because printMacros receives a null printer name and reads this
            // field instead, at the moment its queued call runs.
            CurPrintName = (string)barCode;

            #region PDF打印版

            FixedDocument fixDocumentTwo = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            System.Windows.Controls.PrintDialog pdlg = new System.Windows.Controls.PrintDialog();

            //创建区域 
            //页面的宽和高
            bool IsBarcode = type == EPrintType.Report_58;

            #region 打印不同尺寸纸张
            // Only Report_58 takes the narrow width. Every other type takes the wider one. The
            // height is fixed at 5000 however much the page holds.
            if (IsBarcode)
            {
                fixDocumentTwo.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000d);
                documentViewer.Width = 219.21259842519686;
                documentViewer.Height = 5000d;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000d);
            }
            else//80的尺寸
            {
                fixDocumentTwo.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000d);
                documentViewer.Width = 302.3622047244095;
                documentViewer.Height = 5000d;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000d);
            }
            #endregion

            //创建了固定页面便开始进行布局  
            LayoutDocumentLinked(ref fixDocumentTwo, type, handNo,totalNo);
            // The paginator handed to each print call comes from this viewer's document.
            documentViewer.Document = fixDocumentTwo;

            //记录需要打印的行数
            for (int i = 0; i < printCount; i++)
            {
                //增加打印机
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintProgress(printMacros), pdlg, new object[] { ((IDocumentPaginatorSource)documentViewer.Document).DocumentPaginator, null });
            }

            #endregion

        }

        /// <summary>
        /// 布局套号
        /// </summary>
        /// <param name="fixDocumentTwo"></param>
        /// <param name="type"></param>
        private static void LayoutDocumentLinked(ref FixedDocument fixDocumentTwo, EPrintType type, object handNo, object totalNo)
        {

            // The layout is chosen the opposite way round from the size above. Only Report_80
            // loads the wide XAML, and everything else loads the 58 one.
            FixedPage fixPage = null;
            Uri uri = null;
            //添加进入index
            if (type == EPrintType.Report_80)//80的尺寸
            {
                uri = new Uri(BathLineUpPrintMethod.PrintLayoutUrl80, UriKind.Relative);
            }
            else//58的尺寸
            {
                uri = new Uri(BathLineUpPrintMethod.PrintLayoutUrl58, UriKind.Relative);
            }

            #region 加载dll
            fixPage = Application.LoadComponent(uri) as FixedPage;
            // If the resource is not a FixedPage, no page is added, and the document that gets
            // printed is empty.
            if (fixPage == null)
            {
                return;
            }
            // The margin depends on the printer stored in CurPrintName, so that field must be set
            // before layout.
            fixPage.Margin = PublicInfoManager.GetPrintThickNess(CurPrintName, 0);
            //hand
            TextBlock tblEventName = fixPage.FindName("txtHand") as TextBlock;
            if (tblEventName != null)
            {
                // A missing named element is skipped silently. The casts expect string arguments.
                tblEventName.Text = (string)handNo;
            }
            //time
            TextBlock tblTime = fixPage.FindName("txtPrintTime") as TextBlock;
            if (tblTime != null)
            {
                tblTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            TextBlock tblTotalNo = fixPage.FindName("txtTotalNo") as TextBlock;
            if (tblTotalNo != null)
            {
                // For example, totalNo "12" shows as "号牌：12号".
                tblTotalNo.Text = string.Concat("号牌：", (string)totalNo, @"号");
            }
            #endregion

            // The filled page becomes the document's only page.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixPage);
            (fixDocumentTwo.Pages as PageContentCollection).Add(pageContent);
        }

        /// <summary>
        /// 打印进度
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        /// <param name="printName"></param>
        private delegate void PrintProgress(PrintDialog pdlg, DocumentPaginator paginator, string printName);
        /// <summary>
        /// The printName parameter is ignored. The queue comes from CurPrintName, and if no queue
        /// is found, the copy is dropped without logging.
        /// </summary>
        private static void printMacros(PrintDialog pdlg, DocumentPaginator paginator, string printName)
        {
            PrintQueue printQueue = VallaNia.Common.PublicInfoManager.GetPrintQueue(CurPrintName);
            if (printQueue == null)
            {
                return;
            }
            pdlg.PrintQueue = printQueue;
            // The print is posted once more, so that it runs after the work already queued ahead
            // of it.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
            {
                try
                {
                    // Every failure, whatever its type, is only written to the info log, and it
                    // does not reach the caller.
                    pdlg.PrintDocument(paginator, "");
                }
                catch (TargetInvocationException tie)
                {
                    LogHelper.WriteInfoLog(typeof(BathCenterLineUpPrint), "打印出错原因:" + tie.Message);
                }
                catch (AccessViolationException av)
                {
                    LogHelper.WriteInfoLog(typeof(BathCenterLineUpPrint), "打印出错原因:" + av.Message);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(BathCenterLineUpPrint), "打印出错原因:" + ex.Message);
                }
            }), new object[0]);
        }
    }
}
