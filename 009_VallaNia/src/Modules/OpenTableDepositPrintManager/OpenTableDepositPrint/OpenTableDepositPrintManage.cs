/*
 * Prints a deposit slip when a table is opened, on a 58 mm or 80 mm receipt printer.
 * OpenDepositPrint queues its work on the WPF dispatcher, reads settings for this site and stops
 * early unless printing is enabled, a printer is named and the copy count is positive.
 * PrintOpenTableDeposit sizes a FixedDocument for the chosen width, CreateFixedDocument loads the
 * matching XAML FixedPage and fills its named fields, and each copy is queued as its own
 * PrintPaginator call. The static PrintQueueName is set before the page is built, and both the
 * margin lookup and PrintPaginator read it later.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VallaNia.Common;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex.Common;
using QuaviNex.Log;
using XamlReader = System.Windows.Markup.XamlReader;

namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrint
{
    public class OpenTableDepositPrintManage
    {
        /// <summary>
        /// The single shared instance, created once in the static constructor.
        /// </summary>
        private static OpenTableDepositPrintManage instance;

        public static OpenTableDepositPrintManage Instance
        {
            get { return instance; }
        }


        /// <summary>
        /// Resolved once, from this machine's MAC address, and used as the scope for every setting
        /// lookup below.
        /// </summary>
        private static string SiteNo;
        private static string PrintQueueName;
        public OpenTableDepositPrintManage()
        {
        }
        /// <summary>
        /// Runs once, on first use of the type, so the site lookup happens then and not per print.
        /// </summary>
        static OpenTableDepositPrintManage()
        {
            instance = new OpenTableDepositPrintManage();
            SiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            PrintQueueName = "";
        }
        /// <summary>
        /// Entry point. It returns at once, and the settings checks and printing run later on the
        /// dispatcher thread, where the WPF elements built below must live.
        /// </summary>
        public void OpenDepositPrint(base_room_Info m_roomModel, sys_shop_reg_info shop, decimal inputValue,
            int selectedIndex, string handNo)
        {

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                string printType;
                int recordNum;
                bool isSuccess;
                EPrintType GetePrintType;
                // Only the value 1 enables printing. Any other value returns silently.
                var isOpen = (string)PublicInfoManager.GetParamSettingValue("OPENTABLEANDDEPOSITPRINT", SiteNo);
                if (isOpen.ConvertStringToInt() != 1)
                    return;

                var printerName = (string)PublicInfoManager.GetParamSettingValue("OPENTABLEANDDEPOSITPRINTER", SiteNo);
                if (string.IsNullOrEmpty(printerName))
                    return;

                // The copy count must be positive. For example, "2" gives recordNum 2 and two
                // queued prints, while "0" ends the call with nothing printed.
                var number = (string)PublicInfoManager.GetParamSettingValue("PRINTCOPIES", SiteNo);
                recordNum = number.ConvertStringToInt();
                if (recordNum > 0)
                    isSuccess = true;
                else
                {
                    isSuccess = false;
                }
                if (!isSuccess)
                    return;

                // The 58 mm layout is the default. Only PRINTTYPE "1" switches to 80 mm, and a
                // null setting keeps 58.
                GetePrintType = EPrintType.Report_58;
                printType = (string)PublicInfoManager.GetParamSettingValue("PRINTTYPE", SiteNo);
                if (printType != null && printType.ConvertStringToInt() == 1)
                    GetePrintType = EPrintType.Report_80;

                PrintOpenTableDeposit(m_roomModel, shop, inputValue, selectedIndex, printerName, recordNum, GetePrintType,
                    handNo);
            }));


        }
        /// <summary>
        /// Builds the document once and queues one print per copy. All copies share the same dialog
        /// and paginator.
        /// </summary>
        private void PrintOpenTableDeposit(base_room_Info roomModel, sys_shop_reg_info shop, decimal inputValue, int selectedIndex, string printerName, int copies, EPrintType printType, string handNo)
        {


            // Stored in a static field because CreateFixedDocument reads it for margins and
            // PrintPaginator reads it for the queue.
            PrintQueueName = printerName;


            FixedDocument myFixedDocument2 = new FixedDocument();
            DocumentViewer myDocument2 = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();

            {
                // Widths are in WPF units of 1/96 inch: 80 mm × 96 / 25.4 ≈ 302.36 and 58 mm × 96
                // / 25.4 ≈ 219.21. The 5000-unit height, about 1.3 m, gives one long roll page.
                bool IsSmall = printType == EPrintType.Report_58;
                if (!IsSmall)
                {
                    myFixedDocument2.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                    myDocument2.Width = 302.3622047244095;
                    myDocument2.Height = 5000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
                }
                else
                {
                    myFixedDocument2.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                    myDocument2.Width = 219.21259842519686;
                    myDocument2.Height = 5000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);

                }
                LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "开始生成打印文档");
                CreateFixedDocument(ref myFixedDocument2, printType, roomModel, shop, inputValue, selectedIndex, handNo);
                myDocument2.Document = myFixedDocument2;
                LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "打印文档生成完成");
                // Each copy is a separate dispatcher item, so copies print one after another once
                // the current work finishes.
                int j = 0;
                while (j < copies)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new PrintDocumentHandler(PrintPaginator), pdlg,
                        ((IDocumentPaginatorSource)myDocument2.Document).DocumentPaginator);

                    j++;
                }

            }

        }
        /// <summary>
        /// Runs from the dispatcher queue. It resolves the printer by the name stored at the time
        /// it runs, not at the time it was queued.
        /// </summary>
        private void PrintPaginator(PrintDialog pdlg, DocumentPaginator paginator)
        {
            var printQueue = (PrintQueue)PublicInfoManager.GetPrintQueue(PrintQueueName);
            LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "获取打印机");
            // If the named queue can't be found, this copy is dropped, and only the log line above
            // records it.
            if (printQueue == null)
                return;

            LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "设置打印机");
            pdlg.PrintQueue = printQueue;
            LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "打印机设置完成");
            // Printing is deferred once more. Every exception is caught and logged, so a printer
            // failure doesn't escape into the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    try
                    {
                        LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "开始打印");
                        // "My Document" is the job name shown in the print spooler.
                        pdlg.PrintDocument(paginator, "My Document");
                        LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "打印完成");
                    }
                    catch (System.Reflection.TargetInvocationException exp)
                    {
                        LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "错误信息：" + exp.Message);
                    }
                    catch (AccessViolationException de)
                    {
                        LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "错误信息：" + de.Message);
                    }
                    catch (Exception exp)
                    {
                        LogHelper.WriteInfoLog(typeof(OpenTableDepositPrintManage), "错误信息：" + exp.Message);
                    }
                }), new object[0]);
        }
        /// <summary>
        /// Fills one FixedPage from the room, shop, amount and hand number, then appends it as the
        /// document's only page.
        /// </summary>
        private void CreateFixedDocument(ref FixedDocument fixedDocument, EPrintType printType, base_room_Info roomModel, sys_shop_reg_info shop, decimal inputValue, int selectedIndex, string handNo)
        {
            Uri uri = null;
            // The 58 mm layout is loaded unless the 80 mm type was chosen.
            uri = new Uri("/VallaNia;component/Modules/OpenTableDepositPrintManager/OpenTableDepositPrint/OpenTableDepositPrint.xaml", UriKind.Relative);
            if (printType == EPrintType.Report_80)
            {
                uri = new Uri("/VallaNia;component/Modules/OpenTableDepositPrintManager/OpenTableDepositPrint/OpenTableDepositPrint80.xaml", UriKind.Relative);
            }
            // If the loaded root isn't a FixedPage, nothing is added and the document has no
            // pages.
            FixedPage m_fixpage = System.Windows.Application.LoadComponent(uri) as FixedPage;

            if (m_fixpage != null)
            {
                // Margins are looked up per printer name, so each printer can have its own offset.
                m_fixpage.Margin = PublicInfoManager.GetPrintThickNess(PrintQueueName, 0);

                var tbx9 = m_fixpage.FindName("tbx9") as TextBlock;
                if (tbx9 != null)
                    tbx9.Text = roomModel.v_dd_no;
                var warp6 = m_fixpage.FindName("warp6") as WrapPanel;
                if (warp6 != null && !string.IsNullOrEmpty(roomModel.v_name))
                {
                    warp6.Visibility = Visibility.Visible;
                    var tbx6 = m_fixpage.FindName("tbx6") as TextBlock;
                    if (tbx6 != null)
                        tbx6.Text = roomModel.v_name;
                }

                // The hand number is shown when non-empty. Otherwise its whole panel is collapsed,
                // but only when the text field exists.
                var warpHand = m_fixpage.FindName("warpHand") as WrapPanel;
                var tbxHand =
                    m_fixpage.FindName("tbxHand") as TextBlock;
                if (tbxHand != null)
                {
                    if (string.IsNullOrEmpty(handNo) == false)
                        tbxHand.Text = handNo;
                    else if (warpHand != null)
                        warpHand.Visibility = Visibility.Collapsed;
                }

                var tbxKaitai = m_fixpage.FindName("tbxKaitai") as TextBlock;
                if (tbxKaitai != null)
                    tbxKaitai.Text = roomModel.t_kaitai_time.ToString();
                // This second field takes handNo even when it is empty, with no panel hiding.
                var tbxHand2 = m_fixpage.FindName("tbxHand2") as TextBlock;
                if (tbxHand2 != null)
                    tbxHand2.Text = handNo;

                // Starts as the amount alone, e.g. 200.00 gives "200.00元". If a cashier way is
                // found for selectedIndex, it becomes "<way>收入200.00元". Decimal keeps its scale,
                // so 200.00 doesn't print as 200.
                var tbx15 = m_fixpage.FindName("tbx15") as TextBlock;
                tbx15.Text = inputValue.ToString() + "元";
                {
                    CashierWayManager wayManager = CashierWayManager.Instance;
                    base_cashier_way wayModel = wayManager.GetCashierWayModel(selectedIndex);
                    if (wayModel != null)
                    {
                        tbx15.Text =
                            wayModel.v_payment_way + "收入" + inputValue.ToString() + "元";
                    }
                }

                var warp2 = m_fixpage.FindName("warp2") as WrapPanel;
                var warpWord = m_fixpage.FindName("warpWord") as WrapPanel;
                // With no shop, both the address panel and the phone panel are hidden.
                if (shop == null)
                {
                    if (warp2 != null)
                        warp2.Visibility = Visibility.Collapsed;
                    if (warpWord != null)
                        warpWord.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The address shows only when it is non-empty and the OPENTABLEPRINTTYPE flag
                    // is on.
                    bool isOpenTableShow =
                        PublicInfoManager.GetParamSetting("OPENTABLEPRINTTYPE", "OPENTABLEANDDEPOSITPRINT");
                    if (string.IsNullOrEmpty(shop.v_shop_address) || isOpenTableShow == false)
                    {
                        warpWord.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        var textBlock = m_fixpage.FindName("tbxWord") as TextBlock;
                        if (textBlock != null)
                            textBlock.Text = shop.v_shop_address;
                    }

                    // The phone shows only when it is non-empty and the DEPOSITSHOW flag is on.
                    bool isDepositShow =
                        PublicInfoManager.GetParamSetting("DEPOSITSHOW", "OPENTABLEANDDEPOSITPRINT");
                    if (string.IsNullOrEmpty(shop.v_shop_telphone) || isDepositShow == false)
                    {
                        warp2.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        var tbx2 = m_fixpage.FindName("tbx2") as TextBlock;
                        if (tbx2 != null)
                            tbx2.Text = shop.v_shop_telphone;
                    }
                }

                {
                    // FixedDocument.Pages holds PageContent, so the FixedPage is wrapped through
                    // IAddChild before it is added.
                    var pagecontent = new PageContent();
                    var c = (IAddChild)pagecontent;
                    c.AddChild(m_fixpage);
                    fixedDocument.Pages.Add(pagecontent);

                }
            }

        }

        /// <summary>
        /// Matches PrintPaginator, so BeginInvoke can pass the dialog and paginator as its
        /// arguments.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
