/*
 * Prints member time-recharge receipts on a configured printer. PrintPayment reads per-site
 * parameters keyed by the site number, which is resolved once from this machine's MAC address. It
 * picks a narrow or wide layout and calls PrintRechargeTime once per configured copy.
 * PrintRechargeTime builds a one-page FixedDocument from a XAML template filled with
 * RechargeTimeModel values, sizes the print ticket, and queues PrintDocumentToQueue on the UI
 * dispatcher. That callback finds the print queue by the printer name in the static PrintEventFlag
 * field, so the field must still hold the right name when the dispatcher runs it.
 */
namespace VallaNia.Modules.MemRechageTimePrintManager.MemRechageTimePrint
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Documents;
    using System.Printing;
    using GarviTro;
    using GarviTro.BLL.MemberManagement;
    using VallaNia.Common;
    using VallaNia.Models.Model;
    using static VallaNia.Models.Model.EnumManager;
    using GarviTro.BLL.SystemManagement;
    using GarviTro.BLL.BaseDataManagement;
    using QuaviNex.Common;

    /// <summary>
    /// 会员充值打印
    /// </summary>
    public class MemberPrintTimeManager
    {
        #region 属性

        /// <summary>
        /// 站点编号
        /// </summary>
        private static string siteNo;

        /// <summary>
        /// 打印机名称
        /// </summary>
        private static string PrintEventFlag;

        #endregion
        #region 构造

        /// <summary>
        /// 单一
        /// </summary>
        private static MemberPrintTimeManager instance;
        /// <summary>
        /// 单一
        /// </summary>
        public static MemberPrintTimeManager Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Runs once, before Instance or any other static member is first used, so the site number
        /// stays fixed for the life of the process.
        /// </summary>
        static MemberPrintTimeManager()
        {
            instance = new MemberPrintTimeManager();
            siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            PrintEventFlag = "";
        }

        public MemberPrintTimeManager()
        {
        }

        #endregion

        #region 公司方法

        /// <summary>
        /// 打印
        /// </summary>
        public void PrintPayment(RechargeTimeModel m_RechargeTimeModel)
        {
            if (m_RechargeTimeModel == null) return;

            // The value under this key works as the on/off switch: null skips printing, only 1
            // enables it, and int.Parse throws on a non-numeric value.
            string site = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(GarviTro.CommonFunction.JCC_ShopNo, siteNo);
            if (site == null) return;

            int isPrint = int.Parse(site);
            // This value is used as the printer name and passed to PrintRechargeTime; an empty or
            // null value disables printing even when the switch is 1.
            string printType = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(GarviTro.CommonFunction.JCP_Member_PrintRechargeReport, siteNo);

            if (isPrint == 1 && !string.IsNullOrEmpty(printType))
            {
                VallaNia.Models.Model.EnumManager.EPrintType printWidth;

                // Narrow layout is the default. Only a parsed 1 under the next key selects the
                // wide one, so "1" gives Report_80, while "2" or "abc" (TryParse leaves 0) keeps
                // Report_58.
                printWidth = VallaNia.Models.Model.EnumManager.EPrintType.Report_58;

                string num = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(GarviTro.CommonFunction.JCP_Member_PrintRechargeNum, siteNo);
                if (num != null)
                {
                    int printWidthType = 0;
                    int.TryParse(num, out printWidthType);
                    if (printWidthType == 1)
                    {
                        printWidth = VallaNia.Models.Model.EnumManager.EPrintType.Report_80;
                    }
                }

                //开始打印
                string memcardInfo = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(GarviTro.CommonFunction.JCP_MemberFun_ShowMemcard, siteNo);
                if (memcardInfo != null)
                {
                    int i = 0;
                    // This value is the number of receipts: "2" queues two separate jobs, and "0"
                    // or a negative number prints nothing. It is parsed again on every pass, so a
                    // non-numeric value throws here.
                    while (i < int.Parse(memcardInfo))
                    {
                        MemberPrintTimeManager.PrintRechargeTime(m_RechargeTimeModel, printType, 1, printWidth);
                        i++;
                    }
                }
            }
        }

        private static void PrintRechargeTime(object model, object printerName, int copies, VallaNia.Models.Model.EnumManager.EPrintType printWidth)
        {
            // Set before the null check because FileTypeByPrintRechargeInfo reads it for margins
            // and PrintDocumentToQueue reads it later to pick the printer.
            PrintEventFlag = (string)printerName;

            if (model == null) return;

            DocumentViewer view;
            FixedDocument document;

            document = new FixedDocument();
            view = new DocumentViewer();

            // Fills the document before sizing. If the XAML template cannot be loaded as a
            // FixedPage, the document stays without pages and is still queued.
            FileTypeByPrintRechargeInfo(ref document, printWidth, model);
            //新建预览文件
            if (printWidth == VallaNia.Models.Model.EnumManager.EPrintType.Report_58)
            {
                view.Width = 219.21259842519686;
            }
            else
            {
                view.Width = 302.3622047244095;
            }
            // The very tall page lets a receipt of any length fit on one page of roll paper; only
            // the width depends on the layout.
            view.Height = 5000;

            //设置打印机纸张
            PrintDialog pdlg = new PrintDialog();
            if (printWidth == VallaNia.Models.Model.EnumManager.EPrintType.Report_58)
            {
                // The paper size and the paginator page size must match, or the printed output is
                // scaled or clipped against the ticket.
                pdlg.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
            }
            else
            {
                pdlg.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
            }
            view.Document = document;

            // Printing is deferred to the UI dispatcher at Normal priority; pdlg and the paginator
            // become the two handler arguments. PrintDocumentToQueue reads PrintEventFlag when it
            // runs, not when it is queued.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(PrintDocumentToQueue), pdlg, new object[] { view.Document.DocumentPaginator });
        }

        private static void PrintDocumentToQueue(object dialog, object paginator)
        {
            PrintJob printJob = new PrintJob();
            printJob.Dialog = (PrintDialog)dialog;
            printJob.Paginator = (DocumentPaginator)paginator;

            // If no queue matches the stored printer name, the job is dropped without any message.
            System.Printing.PrintQueue printQueue = VallaNia.Common.PublicInfoManager.GetPrintQueue(PrintEventFlag);

            if (printQueue != null)
            {
                //打印指定打印机
                printJob.Dialog.PrintQueue = printQueue;

                // A second dispatcher hop runs the actual print only after the target queue has
                // been assigned to the dialog.
                Application.Current.Dispatcher.BeginInvoke(new Action(printJob.Print), new object[0]);
            }
        }

        /// <summary>
        /// 打印文件类型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="printWidth"></param>
        /// <param name="model"></param>
        private static void FileTypeByPrintRechargeInfo(ref FixedDocument document, VallaNia.Models.Model.EnumManager.EPrintType printWidth, object model)
        {
            Uri flagU;

            // The narrow template is the default; the wide one replaces it only for Report_80.
            flagU = new Uri("Modules/MemRechageTimePrintManager/MemberPrintTimeReport_SmallAndTxt40.xaml", UriKind.Relative);
            if (printWidth == VallaNia.Models.Model.EnumManager.EPrintType.Report_80)
            {
                flagU = new Uri("Modules/MemRechageTimePrintManager/MemberPrintTimeReport_48.xaml", UriKind.Relative);
            }

            PageContent pageContent2 = new PageContent();
            FixedPage page = Application.LoadComponent(flagU) as FixedPage;
            if (page == null) return;
            // Margins come from per-printer settings looked up by PrintEventFlag, so the field
            // must be set before this method is called.
            page.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(PrintEventFlag, 0);

            RechargeTimeModel t = (RechargeTimeModel)model;

            TextBlock text_messageTitle;
            TextBlock text_messageTime;
            Grid grid_Title;
            TextBlock text_messageName;
            TextBlock text_messageCard;
            decimal value;
            TextBlock text_messageType;
            TextBlock text_messageMoney;
            TextBlock text_messagePay;
            TextBlock text_messageOperator;
            TextBlock text_messageRemark;
            ListBox listbox_RTList;

            //总标题
            text_messageTitle = page.FindName("text_messageTitle") as TextBlock;
            if (text_messageTitle != null)
            {
                sys_shop_reg_info modelShop = SoftShopManagement.Instance.GetShopInfoModel();
                if (modelShop != null)
                {
                    // The shop name is prefixed to the title text already in the template;
                    // reprints (IsPatchwork) also get a reprint marker appended.
                    text_messageTitle.Text = modelShop.v_shop_name + " " + text_messageTitle.Text;
                }
                if (t.IsPatchwork)
                {
                    text_messageTitle.Text = text_messageTitle.Text + "【补打】";
                }
            }

            text_messageCard = page.FindName("text_messageCard") as TextBlock;
            if (text_messageCard != null)
            {
                text_messageCard.Text = t.MemCardNo.ToString();
            }
            text_messageName = page.FindName("text_messageName") as TextBlock;
            if (text_messageName != null)
            {
                text_messageName.Text = t.MemName.ToString();
            }
            text_messageType = page.FindName("text_messageType") as TextBlock;
            if (text_messageType != null)
            {
                text_messageType.Text = t.MemTypeName;
            }
            text_messagePay = page.FindName("text_messagePay") as TextBlock;
            if (text_messagePay != null)
            {
                text_messagePay.Text = t.PayName;
            }
            text_messageMoney = page.FindName("text_messageMoney") as TextBlock;
            if (text_messageMoney != null)
            {
                value = t.Money;
                // "C2" formats as currency with two decimals in the current culture, so 50 becomes
                // 50.00 with the local currency symbol.
                text_messageMoney.Text = value.ToString("C2");
            }
            text_messageOperator = page.FindName("text_messageOperator") as TextBlock;
            if (text_messageOperator != null)
            {
                text_messageOperator.Text = t.Operator;
            }
            text_messageTime = page.FindName("text_messageTime") as TextBlock;
            if (text_messageTime != null)
            {
                // The receipt shows the time of printing, not a time taken from the model, so a
                // reprint shows the reprint time.
                text_messageTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            text_messageRemark = page.FindName("text_messageRemark") as TextBlock;
            if (text_messageRemark != null)
            {
                text_messageRemark.Text = t.Remark;
            }

            grid_Title = page.FindName("grid_Title") as Grid;
            listbox_RTList = page.FindName("listbox_RTList") as ListBox;
            // With no item lines, the list header grid is hidden; otherwise the ListBox is bound
            // directly to the model's item list.
            if (t.RechargeTimeItemModelList == null || t.RechargeTimeItemModelList.Count == 0)
            {
                grid_Title.Visibility = Visibility.Collapsed;
            }
            else if (listbox_RTList != null)
            {
                listbox_RTList.ItemsSource = t.RechargeTimeItemModelList;
            }

            pageContent2.Child = page;
            document.Pages.Add(pageContent2);
        }

        #endregion

        /// <summary>
        /// Bundles the dialog and paginator so the print call can be dispatched as a parameterless
        /// Action.
        /// </summary>
        private sealed class PrintJob
        {
            public PrintDialog Dialog;
            public DocumentPaginator Paginator;

            internal void Print()
            {
                // The string is the job description shown in the print spooler.
                Dialog.PrintDocument(Paginator, "Test");
            }
        }

        /// <summary>
        /// Its signature matches the arguments that PrintRechargeTime passes to
        /// Dispatcher.BeginInvoke for PrintDocumentToQueue.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
