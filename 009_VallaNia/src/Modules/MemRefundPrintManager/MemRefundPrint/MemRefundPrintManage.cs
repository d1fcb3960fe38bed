/*
 * Prints a member refund receipt as a fixed-layout WPF page on a receipt printer. PrintMemRefund
 * reads per-site parameters to decide whether to print, which printer to use and which paper width
 * to use, then hands off to ClassifyPrint. ClassifyPrint fills one page from a XAML template
 * through PrintPassenger, sizes it for 58 or 80 width paper and queues performPrint on the UI
 * dispatcher. Printing runs later and asynchronously. The static printer name set by ClassifyPrint
 * is read by both the page margin lookup and performPrint's print-queue lookup.
 */
using GarviTro.BLL;
using VallaNia.Common;
using VallaNia.Models.Model;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using System;
using System.Windows.Controls;
using static VallaNia.Models.Model.EnumManager;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Printing;

namespace VallaNia.Modules.MemRefundPrintManager.MemRefundPrint
{
    /// <summary>
    /// 会员退款小票打印管理
    /// </summary>
   public  class MemRefundPrintManage
    {
        /// <summary>
        /// 当前会员储值类单例
        /// </summary>
        private static MemRefundPrintManage _instance;

        /// <summary>
        /// 当前站点编号
        /// </summary>
        private static string base_siteno;

        /// <summary>
        /// 当前打印机名称
        /// </summary>
        private static string currentTicketType;

        /// <summary>
        /// Set once by the static constructor, so every caller shares one instance and the same
        /// site number.
        /// </summary>
        public static MemRefundPrintManage Instance
        {
            get { return _instance; }
        }


        /// <summary>
        /// Runs before the first member access. It resolves the site number from this machine's MAC
        /// address, which later keys every parameter lookup.
        /// </summary>
        static MemRefundPrintManage()
        {
            //当前站点编号
          
            base_siteno = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            currentTicketType = "";
            _instance = new MemRefundPrintManage();
        }
        /// <summary>
        /// 会员储值
        /// </summary>
        /// <param name="CurrentType"></param>
        public void PrintMemRefund(decimal money, GarviTro.mem_data m_memberModel, string CurrentUserName, int CurrentType)
        {
            // A missing parameter ends the call silently with nothing printed.
            string varValue = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("SYDXZDYKF", base_siteno) as string;
            if (varValue == null)
            {
                return;
            }
            // Parse throws on a non-numeric value. Only a value of exactly 1 lets printing
            // continue.
            int printCode = Int32.Parse(varValue);
            string varValue1 = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("XPTS", base_siteno) as string;//打印机名称
            // Printing also needs a non-empty printer name, which is later used to look up the
            // margin and the print queue.
            if (printCode != 1 || string.IsNullOrEmpty(varValue1))
            {
                return;
            }
            // The 58 layout is the default. It is used when the paper parameter is absent,
            // unparsable (TryParse leaves 0) or any value other than 1; for example "1" gives 80
            // and "2" gives 58.
            EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
            string varValue2 = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("XPKD", base_siteno) as string;//打印纸张大小
            if (varValue2 != null)
            {
                int paperSize = 0;
                Int32.TryParse(varValue2, out paperSize);
                if (paperSize == 1)
                {
                    printType = EnumManager.EPrintType.Report_80;
                }
            }
            ClassifyPrint(money, m_memberModel, CurrentUserName, CurrentType, varValue1, 1, printType);
        }


        /// <summary>
        /// 分类打印入口
        /// </summary>
        /// <param name="money">退款金额</param>
        /// <param name="member">会员</param>
        /// <param name="userName">收银员名称</param>
        /// <param name="currentType">退款类型</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printCode">打印标识</param>
        /// <param name="printType">打印纸张类型</param>
        private static void ClassifyPrint(decimal money, object member, object userName, int currentType, object printerName, int printCode, EnumManager.EPrintType printType)
        {
            // Stored statically because PrintPassenger and the deferred performPrint both read it.
            // performPrint uses whatever value is current when the dispatcher runs it.
            currentTicketType = (string)printerName;
            FixedDocument document = new FixedDocument();
            // The viewer only holds the document here; its paginator is what gets printed.
            DocumentViewer passengerTicket = new DocumentViewer();
            PrintPassenger(ref document, printType, money, member, userName, currentType);
            //打印
            PrintDialog pdlg = new PrintDialog();
            if (printType == EnumManager.EPrintType.Report_58)
            {
                // 219.2126 equals 58 mm in WPF's 1/96-inch units (58 / 25.4 × 96). The 5000 height
                // gives a long page, so the receipt fits on one page. Document, viewer and print
                // ticket must all use the same size.
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                passengerTicket.Width = 219.21259842519686;
                passengerTicket.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // 302.3622 equals 80 mm in the same units (80 / 25.4 × 96).
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                passengerTicket.Width = 302.3622047244095;
                passengerTicket.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            passengerTicket.Document = document;
            // BeginInvoke passes pdlg and the paginator as the two Print delegate arguments. The
            // method returns before anything is sent to the printer.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Print(performPrint), pdlg, new object[] { passengerTicket.Document.DocumentPaginator });
        }

        /// <summary>
        /// 按预定参数输出打印内容
        /// </summary>
        /// <param name="document">打印文档</param>
        /// <param name="printType">打印类型</param>
        /// <param name="money">退款金额</param>
        /// <param name="member">会员</param>
        /// <param name="userName">收银员名称</param>
        /// <param name="currentType">退款类型</param>
        private static void PrintPassenger(ref FixedDocument document, EnumManager.EPrintType printType, decimal money, object member, object userName, int currentType)
        {
            // The template is a compiled XAML resource in this assembly, chosen by paper type. The
            // 58 template is used for every type except Report_80.
            Uri pageUri = new Uri("/VallaNia;component/Modules/MemRefundPrintManager/MemRefundPrint/MemRefundTicket58.xaml", UriKind.Relative);
            if (printType == EPrintType.Report_80)
            {
                pageUri = new Uri("/VallaNia;component/Modules/MemRefundPrintManager/MemRefundPrint/MemRefundTicket80.xaml", UriKind.Relative);
            }
            // If the resource is not a FixedPage, the method returns and the document is left with
            // no pages.
            FixedPage fixedPage1 = Application.LoadComponent(pageUri) as FixedPage;
            if (fixedPage1 == null)
            {
                return;
            }
            // The margin comes from a lookup keyed by the printer name stored in ClassifyPrint, so
            // ClassifyPrint must set it before this call.
            fixedPage1.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(currentTicketType, 0);
            // member must be a mem_data; card number and name are read through ToString without
            // null checks.
            GarviTro.mem_data member_model = member as GarviTro.mem_data;

            // Each field is filled only if the template has an element with that name, so the 58
            // and 80 templates may omit fields independently.
            TextBlock textBlock4 = fixedPage1.FindName("textBlock4") as TextBlock;
            if (textBlock4 != null)
            {
                textBlock4.Text = member_model.v_card_no.ToString();
            }
            TextBlock textBlock3 = fixedPage1.FindName("textBlock3") as TextBlock;
            if (textBlock3 != null)
            {
                textBlock3.Text = member_model.v_name.ToString();
            }
            TextBlock textBlock5 = fixedPage1.FindName("textBlock5") as TextBlock;
            if (textBlock5 != null)
            {
                textBlock5.Text = member_model.v_hy_lx_name;
            }
            TextBlock textBlock6 = fixedPage1.FindName("textBlock6") as TextBlock;
            if (textBlock6 != null)
            {
                // Maps the refund type code to its label. Codes outside 0 to 14 leave the
                // template's own text unchanged.
                switch (currentType)
                {
                    case 0:
                        textBlock6.Text = "TYPE_0";
                        break;
                    case 1:
                        textBlock6.Text = "TYPE_1";
                        break;
                    case 2:
                        textBlock6.Text = "TYPE_2";
                        break;
                    case 3:
                        textBlock6.Text = "TYPE_3";
                        break;
                    case 4:
                        textBlock6.Text = "TYPE_4";
                        break;
                    case 5:
                        textBlock6.Text = "TYPE_5";
                        break;
                    case 6:
                        textBlock6.Text = "TYPE_6";
                        break;
                    case 7:
                        textBlock6.Text = "TYPE_7";
                        break;
                    case 8:
                        textBlock6.Text = "TYPE_8";
                        break;
                    case 9:
                        textBlock6.Text = "TYPE_0";
                        break;
                    case 10:
                        textBlock6.Text = "TYPE_10";
                        break;
                    case 11:
                        textBlock6.Text = "TYPE_11";
                        break;
                    case 12:
                        textBlock6.Text = "TYPE_12";
                        break;
                    case 13:
                        textBlock6.Text = "TYPE_13";
                        break;
                    case 14:
                        textBlock6.Text = "TYPE_14";
                        break;
                }
            }
            TextBlock textBlock10 = fixedPage1.FindName("textBlock10") as TextBlock;
            if (textBlock10 != null)
            {
                // Two fixed decimals using the current culture's separator; for example 12.5
                // becomes "12.50" and 3.456 becomes "3.46".
                textBlock10.Text = money.ToString("0.00");
            }
            TextBlock textBlock1 = fixedPage1.FindName("textBlock1") as TextBlock;
            if (textBlock1 != null)
            {
                textBlock1.Text = (string)userName;
            }
            TextBlock textBlock8 = fixedPage1.FindName("textBlock8") as TextBlock;
            if (textBlock8 != null)
            {
                // The time printed is when the page is built, not when the printer outputs it.
                textBlock8.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(fixedPage1);
            document.Pages.Add(pageContent);
        }
        /// <summary>
        /// 异步打印
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        static void performPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is found by the stored printer name. If no queue is found, the job is
            // dropped with no error.
            PrintQueue printQueue = VallaNia.Common.PublicInfoManager.GetPrintQueue(currentTicketType) as PrintQueue;
            if (printQueue == null)
            {
                return;
            }
            pdlg.PrintQueue = printQueue;
            // The actual print is deferred again on the dispatcher. "MemRefundPrint" is the job
            // name shown in the print queue.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => pdlg.PrintDocument(paginator, "MemRefundPrint")), new object[0]);
        }

        /// <summary>
        /// Signature for the dispatcher call in ClassifyPrint, which needs a concrete delegate type
        /// for performPrint.
        /// </summary>
        delegate void Print(PrintDialog pdlg, DocumentPaginator paginator);

    }
}
