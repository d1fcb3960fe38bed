/*
 * Prints a receipt for a transfer between two member cards on a configured receipt printer. The
 * client's site number, read once from the machine's MAC address, is the key for looking up four
 * settings: auto-print on or off, printer name, paper type and copy count. For each copy, a
 * receipt template is loaded and filled with both cards' data and current balances. The result is
 * wrapped in a FixedDocument and queued on the WPF dispatcher, where PrintOnQueue picks the print
 * queue by the printer name stored in the shared static _macAddress field.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Drawing;
using System.Drawing.Printing;
using GarviTro;
using System.Printing;
using System.Windows.Markup;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BaseDataManagement;
using VallaNia.Common;
using VallaNia.Models.Model;

namespace VallaNia.Modules.MemCardTransferPrintManager.MemCardTransferPrint
{
    public class MemCardTransferPrintManage
    {
        /// <summary>
        /// Singleton created in the static constructor, after the site number is resolved, so
        /// Instance is never null once the type is loaded.
        /// </summary>
        private static MemCardTransferPrintManage _instance;
        public static MemCardTransferPrintManage Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Site number for this client; every parameter lookup in PrintMemCardTransfer uses it as
        /// the key.
        /// </summary>
        static string _clientSiteNo;
        /// <summary>
        /// Despite its name, this holds the printer name from the last DirectPrintMemCardTransfer
        /// call. PrintOnQueue and GetMemberTransferReport read it to find the queue and the
        /// margins.
        /// </summary>
        static string _macAddress;

        static MemCardTransferPrintManage()
        {
            _clientSiteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            _macAddress = "";
            _instance = new MemCardTransferPrintManage();
        }

        /// <summary>
        /// Prints only when isAutoPrintTkt parses to 1 and a printer name is set. Any exception
        /// from parsing, lookups or building the report is swallowed, so the caller never sees a
        /// failure and the remaining copies are skipped.
        /// </summary>
        public void PrintMemCardTransfer(mem_data memberTransferOutData, mem_data memberTransferInData, decimal decTransferOutMoney, decimal decTransferOutDonateMoney, string currentUserName)
        {
            try
            {
                //获取是否自动打印小票
                string isautoprintTkt = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("isAutoPrintTkt", _clientSiteNo);

                if (!string.IsNullOrEmpty(isautoprintTkt))
                {
                    // int.Parse throws on non-numeric text; the catch below then ends the call
                    // without printing.
                    int slvalue = int.Parse(isautoprintTkt);

                    //获取打印机名称
                    string strPeinterName = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("printTktDevice", _clientSiteNo);

                    if (slvalue == 1 && !string.IsNullOrEmpty(strPeinterName))
                    {
                        //自动打印 获取打印类型

                        EnumManager.EPrintType ePrintType = EnumManager.EPrintType.Report_58; ;//小票纸所用打印类型

                        string printType = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("printTktType", _clientSiteNo);

                        // An empty type setting keeps Report_58. A non-numeric one makes TryParse
                        // yield 0, which also selects Report_58; only 1 selects Report_80.
                        if (!string.IsNullOrEmpty(printType))
                        {
                            int iPrintType = 0;
                            int.TryParse(printType, out iPrintType);
                            if (iPrintType == 1)
                            {
                                ePrintType = EnumManager.EPrintType.Report_80;
                            }
                            else
                            {
                                ePrintType = EnumManager.EPrintType.Report_58;
                            }

                        }

                        //获取打印份数

                        string strPrintCount = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("printTktCount", _clientSiteNo);

                        if (!string.IsNullOrEmpty(strPrintCount))
                        {
                            // The count string is re-parsed on every pass. "2" prints two
                            // receipts, while "0" or a negative value prints none.
                            for (int i = 0; i < int.Parse(strPrintCount); i++)
                            {
                                DirectPrintMemCardTransfer(memberTransferOutData, memberTransferInData, decTransferOutMoney, decTransferOutDonateMoney, strPeinterName, currentUserName, 1, ePrintType);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Builds the receipt synchronously and only queues the actual printing. The static
        /// _macAddress is overwritten here, so the queued PrintOnQueue uses whatever printer name
        /// is current when it runs.
        /// </summary>
        private void DirectPrintMemCardTransfer(mem_data memberTransferOutData, mem_data memberTransferInData,decimal decTransferOutMoney, decimal decTransferOutDonateMoney, object nameStr,object currentUserName, int printCount, EnumManager.EPrintType ePrintType)
        {
            _macAddress = (string)nameStr;

            FixedDocument fd = new FixedDocument();
            
            //将XML中的内容读取出来 

            DocumentViewer dv1 = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();

            // Report_58 and Report_80 differ only in the viewer, page and media width set below.
            // The template choice is made inside GetMemberTransferReport.
            bool isReport58 = ePrintType == EnumManager.EPrintType.Report_58;

            if (isReport58)
            {
                dv1.Width = 219.21259842519686;

                GetMemberTransferReport(ref fd, ePrintType, memberTransferOutData, memberTransferInData, decTransferOutMoney, decTransferOutDonateMoney, currentUserName);
                // The 5000-unit page height lets a long receipt fit on one continuous page instead
                // of being split.
                fd.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                dv1.Width = 302.3622047244095;
                GetMemberTransferReport(ref fd, ePrintType, memberTransferOutData, memberTransferInData, decTransferOutMoney, decTransferOutDonateMoney, currentUserName);
                fd.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            dv1.Height = 5000;

            dv1.Document = fd;

            // Printing is deferred to the application dispatcher at Normal priority, so it runs
            // after the current work on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(PrintOnQueue), pdlg, dv1.Document.DocumentPaginator);
        }

        /// <summary>
        /// When no queue matches the stored printer name, the document is silently dropped.
        /// Otherwise the print call itself is queued on the dispatcher again.
        /// </summary>
        private static void PrintOnQueue(PrintDialog pdlg, DocumentPaginator paginator)
        {
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(_macAddress);

            if (printQueue != null)
            {
                pdlg.PrintQueue = printQueue;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { pdlg.PrintDocument(paginator, "小票打印"); }), new object[0]);
            }
        }

        /// <summary>
        /// Signature used by the first BeginInvoke; the pdlg and paginator arguments are passed
        /// through to PrintOnQueue in this order.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);


        /// <summary>
        /// 小票打印
        /// </summary>
        /// <param name="fd"></param>
        private void GetMemberTransferReport(ref FixedDocument fd, EnumManager.EPrintType ePrintType, mem_data memberTransferOutData, mem_data memberTransferInData,decimal decTransferOutMoney, decimal decTransferOutDonateMoney, object currUserName)
        {
            // Defaults to the 58 template and switches to the other template only for Report_80.
            Uri uriFactory = new Uri("/Print/Language/Chinese/Report/MemCardTransferReport/MemcardTransferRep58.xaml", (UriKind)UriKind.Relative);
            if (ePrintType == EnumManager.EPrintType.Report_80)
            {
                uriFactory = new Uri("/Print/Language/Chinese/Report/MemCardTransferReport/MemcardTransferRep.xaml", (UriKind)UriKind.Relative);
            }
            // If the resource is not a FixedPage, no page is added and the document stays empty.
            FixedPage fixedPage = Application.LoadComponent(uriFactory) as FixedPage;

            if (fixedPage != null)
            {
                // Margins are looked up by the same printer name used for the queue.
                fixedPage.Margin = PublicInfoManager.GetPrintThickNess(_macAddress, 0);

                TextBlock shopName = fixedPage.FindName("a_shop_namesdf") as TextBlock;
                TextBlock memberCard = fixedPage.FindName("a_card_no") as TextBlock;
                TextBlock memberName = fixedPage.FindName("a_v_name") as TextBlock;
                TextBlock cardType = fixedPage.FindName("a_card_type") as TextBlock;
                TextBlock transferDate = fixedPage.FindName("a_transfer_date") as TextBlock;
                TextBlock zhuanchujine = fixedPage.FindName("a_zhuanchujine") as TextBlock;
                TextBlock yecunkuan = fixedPage.FindName("a_yecunkuan") as TextBlock;

                //转出账号信息
                TextBlock zcCardNo = fixedPage.FindName("a_zccardNo") as TextBlock;
                TextBlock zcCardName = fixedPage.FindName("a_zcname") as TextBlock;
                TextBlock zcCardType = fixedPage.FindName("a_zccardtype") as TextBlock;
                TextBlock zcYuEcunKuan = fixedPage.FindName("a_zcyuecunkuan") as TextBlock;

                TextBlock shenhefy = fixedPage.FindName("a_shenhefy") as TextBlock;

                TextBlock jsyuecunkuan = fixedPage.FindName("a_jsyuecunkuan") as TextBlock;

                // Each field is filled only if the template defines an element with that name, so
                // templates may omit fields.
                if (shopName != null)
                {
                    SoftShopManagement softMnt = SoftShopManagement.Instance;
                    sys_shop_reg_info shopinfo = softMnt.GetShopInfoModel();
                    if (shopinfo != null)
                    {
                        // Prepends the shop name and an opening parenthesis to the text already in
                        // the template's element.
                        shopName.Text = shopinfo.v_shop_name + "(" + shopName.Text;
                    }
                }

                // The zc fields receive the transfer-out card; the unprefixed card fields receive
                // the transfer-in card.
                if (zcCardNo != null)
                {
                    zcCardNo.Text = memberTransferOutData.v_card_no;
                }
                if (zcCardName != null)
                {
                    zcCardName.Text = memberTransferOutData.v_name;
                }
                if (zcCardType != null)
                {
                    zcCardType.Text = memberTransferOutData.v_hy_lx_name;
                }
                if (memberCard != null)
                {
                    memberCard.Text = memberTransferInData.v_card_no;
                }
                if (memberName != null)
                {
                    memberName.Text = memberTransferInData.v_name;
                }
                if (cardType != null)
                {
                    cardType.Text = memberTransferInData.v_hy_lx_name;
                }
                if (zhuanchujine != null)
                {
                    // Both amounts use the "0.00" format; for example, 12.5 prints as 12.50.
                    zhuanchujine.Text = decTransferOutMoney.ToString("0.00");
                }
                if (yecunkuan != null)
                {
                    yecunkuan.Text = decTransferOutDonateMoney.ToString("0.00");
                }

                //-----------------------------------------------------------------------------

                if (zcYuEcunKuan != null)
                {
                    //获得转出账户信息
                    mem_data zcmem = MemberProfileManager.Instance.getZLModelByCardNoModel(memberTransferOutData.v_card_no);
                    if (zcmem != null)
                    {
                        zcYuEcunKuan.Text = zcmem.f_total_money.Value.ToString("0.00");
                    }
                }

                if (jsyuecunkuan != null)
                {
                    //获得转入账号信息
                    mem_data RCmem = MemberProfileManager.Instance.getZLModelByCardNoModel(memberTransferInData.v_card_no);
                    if (RCmem != null)
                    {
                        jsyuecunkuan.Text = RCmem.f_total_money.Value.ToString("0.00");
                    }
                }

                if (shenhefy != null)
                {
                    shenhefy.Text = (string)currUserName;
                }
                if (transferDate != null)
                {
                    // Shows the time of printing in the current culture's default format, not a
                    // time carried by the transfer data.
                    transferDate.Text = DateTime.Now.ToString();
                }
                //----------------------------------------------------------------------------

                PageContent pageContentFactory = new PageContent();
                ((IAddChild)pageContentFactory).AddChild((object)fixedPage);
                // Wraps the filled page in a PageContent so the FixedDocument has exactly one
                // page.
                fd.Pages.Add(pageContentFactory);
            }
        }
    }
}
