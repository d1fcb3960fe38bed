/*
 * Prints deposit receipts for hand orders on a configured receipt printer. A public call is queued
 * onto the WPF dispatcher, where per-site settings decide whether to print, which printer to use,
 * how many copies and which paper width. A one-page FixedDocument is then built from a XAML
 * template and filled from the order, amount, payment method and shop details. Each copy is queued
 * as a separate dispatcher call. The static printQueueName is shared state: it is set before the
 * document is built and read again when each copy is actually sent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using static VallaNia.Models.Model.EnumManager;
using System.Printing;
using VallaNia.Common;
using GarviTro.BLL.BaseDataManagement;

namespace VallaNia.Modules.OpenTableDepositPrintManager.OpenTableDepositPrint
{
    /// <summary>
    /// 微信订金小票打印类
    /// </summary>
    public class SendHandDepositPrintManage
    {
        #region Creater

        public SendHandDepositPrintManage()
        {
        }

        /// <summary>
        /// Single shared instance, created once in the static constructor and exposed through
        /// Instance.
        /// </summary>
        private static SendHandDepositPrintManage _Instance = null;
        /// <summary>
        /// Despite its name, this holds the site number returned by getSiteNoByMac, and it is the
        /// key used for every per-site setting lookup.
        /// </summary>
        private static string macAddress;
        /// <summary>
        /// Printer name from the most recent print call, read later by CreatePrintDocument for
        /// margins and by SendToPrinter for the queue.
        /// </summary>
        private static string printQueueName;

        public static SendHandDepositPrintManage Instance
        {
            get { return SendHandDepositPrintManage._Instance; }
        }

        /// <summary>
        /// Runs once, on the first use of any static member such as Instance, so the site number is
        /// resolved before any settings are read.
        /// </summary>
        static SendHandDepositPrintManage()
        {
            printQueueName = String.Empty;
            macAddress = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            _Instance = new SendHandDepositPrintManage();
        }

        #endregion


        #region 执行打印

        /// <summary>
        /// Typed delegate that lets Dispatcher.BeginInvoke call SendToPrinter with a dialog and a
        /// paginator as its two arguments.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// 订金小票打印
        /// </summary>
        /// <param name="handModel">订单信息</param>
        /// <param name="money">收银金额</param>
        /// <param name="ComplanyInfo">门店信息</param>
        /// <param name="CashierWayPK">收银方式编号</param>
        public void SendHandDepositPrint(base_hand_info handModel, decimal money, sys_shop_reg_info ComplanyInfo, int CashierWayPK)
        {
            // All work runs later on the UI dispatcher, so this returns at once; WPF print objects
            // must be created on that thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                EPrintType ePrintType = EPrintType.Report_58;
                string paperSize;

                int printEnable;
                // A missing or non-numeric value parses to 0, which counts as disabled.
                int.TryParse(PublicInfoManager.GetParamSettingValue("IsPrintHandDeposit", macAddress), out printEnable);
                if (printEnable != 1)
                    return;

                string printerName = PublicInfoManager.GetParamSettingValue("HandDepositPrinterName", macAddress);
                if (string.IsNullOrEmpty(printerName))
                    return;

                int printCount;
                // The same parse-to-0 rule means an unreadable copy count skips printing.
                int.TryParse(PublicInfoManager.GetParamSettingValue("PrintReceiptNum", macAddress), out printCount);
                if (printCount <= 0)
                    return;

                paperSize = PublicInfoManager.GetParamSettingValue("PrinterPaperWidth", macAddress);
                int NumSize;
                int.TryParse(paperSize, out NumSize);
                // Only the value 1 selects 80 mm paper; any other value, including unparsable
                // text, keeps the 58 mm default.
                if (NumSize == 1)
                {
                    ePrintType = EPrintType.Report_80;
                }

                PrintCashierWayDetail(handModel, money, printerName, printCount, ePrintType, ComplanyInfo, CashierWayPK);
            }));
        }


        /// <summary>
        /// 打印订金小票内容
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printCount">打印份数</param>
        /// <param name="cPrintType">小票规格（80mm,58mm）</param>
        private void PrintCashierWayDetail(base_hand_info handModel, decimal money, string printerName, int printCount,
           EPrintType cPrintType, sys_shop_reg_info ComplanyInfo, int CashierWayPK)
        {
            // Must be set before CreatePrintDocument, because the page margin is looked up by this
            // printer name.
            printQueueName = printerName;
            FixedDocument document = new FixedDocument();
            DocumentViewer viewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();

            if (cPrintType == EPrintType.Report_58)
            {
                // Widths are in device-independent units of 1/96 inch: 58 mm / 25.4 × 96 = 219.21.
                // The page, the viewer and the print ticket all get the same size.
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000.0);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000.0;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000.0);
            }
            else
            {
                // 80 mm / 25.4 × 96 = 302.36.
                document.DocumentPaginator.PageSize = new Size(302.36220472440945, 5000.0);
                viewer.Width = 302.36220472440945;
                viewer.Height = 5000.0;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.36220472440945, 5000.0);
            }

            CreatePrintDocument(ref document, cPrintType, handModel, money, ComplanyInfo, CashierWayPK);
            viewer.Document = document;

            for (int i = 0; i < printCount; i++)
            {
                // Each iteration queues one dispatcher call, so printCount 2 sends the same dialog
                // and paginator twice. BeginInvoke passes pdlg as the first argument and the
                // array's paginator as the second.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(SendToPrinter), pdlg, new object[] { viewer.Document.DocumentPaginator });
            }
        }

        private void SendToPrinter(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is resolved when the call runs, using whatever printQueueName holds at
            // that moment. If no queue is found, nothing is printed and nothing is logged.
            PrintQueue queue = (PrintQueue)PublicInfoManager.GetPrintQueue(printQueueName);
            if (queue != null)
            {
                pdlg.PrintQueue = queue;
                // The print itself is queued once more; any failure is logged and swallowed, so a
                // faulty printer does not stop the caller or the other copies.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        pdlg.PrintDocument(paginator, "打印发送小票");
                    }
                    catch (System.Reflection.TargetInvocationException tie)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SendHandDepositPrintManage), "打印发送小票异常" + tie.Message);
                    }
                    catch (System.AccessViolationException exa)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SendHandDepositPrintManage), "打印发送小票异常" + exa.Message);
                    }
                    catch (Exception ex)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(SendHandDepositPrintManage), "打印发送小票异常" + ex.Message);
                    }
                }), new object[0]);
            }
        }

        #endregion

        #region 打印文档生成
        /// <summary>
        /// 打印文档生成
        /// </summary>
        /// <param name="document">打印文档</param>
        /// <param name="cPrintType">小票规格（80mm,58mm）</param>
        private void CreatePrintDocument(ref FixedDocument document, EPrintType cPrintType, base_hand_info handModel, decimal money, sys_shop_reg_info ComplanyInfo, int CashierWayPK)
        {
            Uri fontUri;

            // Any type other than Report_80 falls back to the 58 mm template.
            if (cPrintType == EPrintType.Report_80)
                fontUri = new Uri("VallaNia;component/Resource/PrintTemplates/BaseWeiXinSendHandDepositPrintConfig_80.xaml", UriKind.Relative);
            else
                fontUri = new Uri("VallaNia;component/Resource/PrintTemplates/BaseWeiXinSendHandDepositPrintConfig_58.xaml", UriKind.Relative);

            FixedPage root = Application.LoadComponent(fontUri) as FixedPage;
            // If the template cannot be loaded as a FixedPage, the document is left with no pages.
            if (root == null)
                return;

            // The margin comes from the settings for the chosen printer, so it must already be in
            // printQueueName.
            root.Margin = PublicInfoManager.GetPrintThickNess(printQueueName, 0);

            // Every named element is looked up and set only if the template defines it, so a
            // template may leave fields out.
            TextBlock Txt_TitleC = root.FindName("Txt_TitleC") as TextBlock;
            if (Txt_TitleC != null)
                Txt_TitleC.Text = handModel.v_dd_no;

            WrapPanel Pan_TableName = root.FindName("Pan_TableName") as WrapPanel;
            // The table panel is made visible only when the order has a room name; otherwise its
            // visibility stays as the template declares it.
            if (Pan_TableName != null && !string.IsNullOrEmpty(handModel.v_room_name))
            {
                Pan_TableName.Visibility = System.Windows.Visibility.Visible;
                TextBlock Txt_Table = root.FindName("Txt_Table") as TextBlock;
                if (Txt_Table != null)
                    Txt_Table.Text = handModel.v_room_name;
            }

            TextBlock Txt_OrderID = root.FindName("Txt_OrderID") as TextBlock;
            if (Txt_OrderID != null)
                Txt_OrderID.Text = handModel.v_no;

            TextBlock Txt_Date = root.FindName("Txt_Date") as TextBlock;
            if (Txt_Date != null)
                Txt_Date.Text = handModel.t_deal_time.ToString();

            // Both order-number fields show v_no.
            TextBlock Txt_POrderID = root.FindName("Txt_POrderID") as TextBlock;
            if (Txt_POrderID != null)
                Txt_POrderID.Text = handModel.v_no;

            TextBlock Txt_Title = root.FindName("Txt_Title") as TextBlock;
            // Defaults to the amount plus the yuan sign; e.g. money 50.00 gives "50.00元".
            Txt_Title.Text = money.ToString() + "元";

            /**********************收银方式*****************************/
            base_cashier_way model = CashierWayManager.Instance.GetCashierWayModel(CashierWayPK);
            // When the payment method is found, the title is replaced with the method name, the
            // fixed text and the amount.
            if (model != null)
                Txt_Title.Text = model.v_payment_way + "方式预点单(客户结单)" + money.ToString() + "元";

            WrapPanel Pan_CompanyPhone = root.FindName("Pan_CompanyPhone") as WrapPanel;
            WrapPanel Pan_CompanyAddr = root.FindName("Pan_CompanyAddr") as WrapPanel;
            // With no shop info, both the phone and address panels are collapsed.
            if (ComplanyInfo == null)
            {
                if (Pan_CompanyPhone != null)
                    Pan_CompanyPhone.Visibility = System.Windows.Visibility.Collapsed;
                if (Pan_CompanyAddr != null)
                    Pan_CompanyAddr.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // 门店地址
                bool printAddress = PublicInfoManager.GetParamSetting("PrintShopAddress", "PrintParamConfigration");
                // The address is shown only when it is non-empty and the PrintShopAddress setting
                // is on; otherwise its panel is collapsed.
                if (string.IsNullOrEmpty(ComplanyInfo.v_shop_address) || !printAddress)
                {
                    Pan_CompanyAddr.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    TextBlock Txt_CompanyAddr = root.FindName("Txt_CompanyAddr") as TextBlock;
                    if (Txt_CompanyAddr != null)
                        Txt_CompanyAddr.Text = ComplanyInfo.v_shop_address;
                }
                //门店电话
                bool printPhone = PublicInfoManager.GetParamSetting("PrintShopTelphone", "PrintParamConfigration");
                // The phone follows the same rule under the PrintShopTelphone setting.
                if (string.IsNullOrEmpty(ComplanyInfo.v_shop_telphone) || !printPhone)
                {
                    Pan_CompanyPhone.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    TextBlock Txt_CompanyPhone = root.FindName("Txt_CompanyPhone") as TextBlock;
                    if (Txt_CompanyPhone != null)
                        Txt_CompanyPhone.Text = ComplanyInfo.v_shop_telphone;
                }
            }

            // The filled page is wrapped in a PageContent and added as the document's only page.
            PageContent content = new PageContent();
            ((System.Windows.Markup.IAddChild)content).AddChild(root);
            document.Pages.Add(content);
        }

        #endregion
    }
}
