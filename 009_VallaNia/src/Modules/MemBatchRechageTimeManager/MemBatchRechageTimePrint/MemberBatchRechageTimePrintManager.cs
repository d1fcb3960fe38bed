/*
 * Prints batch recharge-time receipts. PrintPayment reads this station's print settings and calls
 * New once per copy. New builds a one-page FixedDocument through CreateDocument from a XAML
 * template for the chosen paper layout, then queues DoPrint on the application dispatcher to send
 * it to a print queue. The static PRINT_ID set in New is shared state: CreateDocument reads it for
 * page margins and DoPrint reads it when its queued callback runs, so New must set it before both.
 */
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using QuaviNex.Common;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Printing;
using System.Collections.Generic;
using System.Linq;

namespace VallaNia.Modules.MemBatchRechageTimeManager.MemBatchRechageTimePrint
{
    /// <summary>
    /// 充值批量充值时长管理
    /// </summary>
    public class MemberBatchRechageTimePrintManager
    {
        //本机站点编号
        private static string PRINT_MAC_ADDRESS;
        //打印机
        private static string PRINT_ID; 

        /// <summary>
        /// Matches DoPrint's signature so it can be queued through Dispatcher.BeginInvoke with the
        /// dialog and paginator as arguments.
        /// </summary>
        private delegate void PrintDelegate(PrintDialog pdlg, DocumentPaginator paginator);

        static MemberBatchRechageTimePrintManager()
        {
            // Runs once before the class is first used; the site number found for this machine's
            // MAC address is the key for all four parameter lookups in PrintPayment.
            PRINT_MAC_ADDRESS = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());

            // Starts empty and is set on each print in New.
            PRINT_ID = string.Empty;
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="m_RechargeTimeModel">充值内容</param>
        public static void PrintPayment(RechargeTimeModel m_RechargeTimeModel)
        {
            if (m_RechargeTimeModel == null)
                return;

            string value = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("PrintModel", PRINT_MAC_ADDRESS);
            // A missing PrintModel setting means nothing is printed.
            if (value == null)
                return;

            int printModel = int.Parse(value);
            string printName = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("ChargePrintName", PRINT_MAC_ADDRESS);
            // Only print model 1 with a configured printer name produces output; any other mode or
            // an empty name returns silently.
            if (printModel == 1 && !string.IsNullOrEmpty(printName))
            {
                // The 58 layout is the default; only a ChargePaperType of 1 switches to 80, while
                // a missing, unparseable or other value keeps 58 because TryParse leaves paperType
                // at 0.
                EnumManager.EPrintType printType = EnumManager.EPrintType.Report_58;
                string value2 = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("ChargePaperType", PRINT_MAC_ADDRESS);
                if (value2 != null)
                {
                    int paperType = 0;
                    int.TryParse(value2, out paperType);
                    if (paperType == 1)
                    {
                        printType = EnumManager.EPrintType.Report_80;
                    }
                }

                string value_copyTimes = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("PrintCopyTimes", PRINT_MAC_ADDRESS);
                if (value_copyTimes != null)
                {
                    // Each copy is a separate document and print job, so a value of "3" calls New
                    // three times with a count of 1, and "0" prints nothing.
                    for (int i = 0; i < int.Parse(value_copyTimes); i++)
                    {
                        New(m_RechargeTimeModel, printName, 1, printType);
                    }
                }
            }
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="o">打印内容</param>
        /// <param name="s">打印机名称</param>
        /// <param name="t">打印份数</param>
        /// <param name="u">打印机类型</param>
        private static void New(object o, object s, int t, EnumManager.EPrintType u)
        {
            FixedDocument document = null;
            DocumentViewer viewer;
            PrintDialog pdlg;

            // Set before CreateDocument because the margin lookup there uses it, and DoPrint reads
            // it again later when the dispatcher runs it.
            PRINT_ID = (string)s;
            if (o == null)
                return;

            document = new FixedDocument();
            viewer = new DocumentViewer();
            CreateDocument(ref document, u, o);

            pdlg = new PrintDialog();
            // Only the width differs between layouts; the height is 5000 for both, and the same
            // size goes to the paginator, the viewer and the print ticket so the page and the
            // media match.
            if (u == EnumManager.EPrintType.Report_58)
            {
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                viewer.Width = 302.3622047244095;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }

            viewer.Document = document;
            // Printing is deferred to the dispatcher at Normal priority, so New returns before the
            // job is sent; DoPrint receives this document's dialog and paginator.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDelegate(DoPrint), pdlg, viewer.Document.DocumentPaginator);
        }

        /// <summary>
        /// 发送到打印机
        /// </summary>
        /// <param name="pdlg">打印对话框</param>
        /// <param name="paginator">打印内容</param>
        private static void DoPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The printer is looked up by the name in PRINT_ID at the moment the callback runs; if
            // no queue is found the receipt is dropped without an error.
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(PRINT_ID);
            if (printQueue == null)
                return;

            pdlg.PrintQueue = printQueue;
            // The actual PrintDocument call is queued once more on the dispatcher, so its
            // exceptions surface from that callback, not to the caller of PrintPayment.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    // Prints directly to the assigned queue without showing the dialog, using an
                    // empty job description.
                    pdlg.PrintDocument(paginator, "");
                }
                catch (TargetInvocationException invocationException)
                {
                    throw invocationException;
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }), new object[0]);
        }

        /// <summary>
        /// 生成小票内容
        /// </summary>
        /// <param name="o">打印文档</param>
        /// <param name="s">打印机类型</param>
        /// <param name="t">打印内容</param>
        private static void CreateDocument(ref FixedDocument o, EnumManager.EPrintType s, object t)
        {
            Uri uri;
            
            // Report_80 selects the 80 template; any other type falls back to the 58 template.
            if (s == EnumManager.EPrintType.Report_80)
                uri = new Uri("VallaNia;component/Modules/MemBatchRechageTimeManager/MemBatchRechageTimePrint/Report_RechageTimeDetails_80.xaml", UriKind.Relative);
           
            else
                uri = new Uri("VallaNia;component/Modules/MemBatchRechageTimeManager/MemBatchRechageTimePrint/Report_RechageTimeDetails_58.xaml", UriKind.Relative);

            FixedPage p = Application.LoadComponent(uri) as FixedPage;
            // If the resource is not a FixedPage, the document is left with no pages, and New
            // still queues it for printing.
            if (p == null)
                return;

            // Margins come from the printer settings stored for PRINT_ID.
            p.Margin = PublicInfoManager.GetPrintThickNess(PRINT_ID, 0);
                
            TextBlock myTextBlock = null;
    
            // Each field is found by element name, and an element missing from a template is
            // skipped, so a template may hold only some of these fields.
            myTextBlock = p.FindName("ChargeShopName") as TextBlock;
           
            if (myTextBlock != null)
            {
                sys_shop_reg_info softShopParameterInfoModel = SoftShopManagement.Instance.GetShopInfoModel();

                if (softShopParameterInfoModel != null)
                {
                    // The shop name is put in front of the template's existing text with two
                    // spaces between, e.g. a shop name followed by "  " and the label.
                    myTextBlock.Text = softShopParameterInfoModel.v_shop_name + "  " + myTextBlock.Text;
                }
            }

            //日期
            myTextBlock = p.FindName("PrintDate") as TextBlock;
            if (myTextBlock != null)
            {myTextBlock.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");}

            // 充值数量
            myTextBlock = p.FindName("ChargeAmount") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).Amount.ToString();
            }

            // 充卡金额
            myTextBlock = p.FindName("ChargeTime") as TextBlock;
            if (myTextBlock != null)
            {
                // The amount is multiplied by Money and shown with two decimals; Money 12.5 and
                // Amount 3 give "37.50".
                myTextBlock.Text = (((RechargeTimeModel)t).Money * (decimal)((RechargeTimeModel)t).Amount).ToString("#0.00");
            }

            // 充值总时长
            myTextBlock = p.FindName("TotalTime") as TextBlock;
            // The item times are summed only when the list has entries; otherwise the template
            // text stays. Items with 60 and 30 give "90".
            if (myTextBlock != null && ((RechargeTimeModel)t).RechargeTimeItemModelList != null && ((RechargeTimeModel)t).RechargeTimeItemModelList.Count > 0)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).RechargeTimeItemModelList.Sum(item => item.ItemTotalTime).ToString();
            }
            // 操作员
            myTextBlock = p.FindName("ChargeOperator") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).Operator;
            }
            // 付款方式
            myTextBlock = p.FindName("PayName") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).PayName;
            }

            // 充值会员名
            myTextBlock = p.FindName("CardNos") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).MemName.ToString();
            }

            // 会员类型
            myTextBlock = p.FindName("MemTypes") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).MemTypeName;
            }
           
            // 备注
            myTextBlock = p.FindName("Remark") as TextBlock;
            if (myTextBlock != null)
            {
                myTextBlock.Text = ((RechargeTimeModel)t).Remark;
            }

            Grid p_bottompanel = p.FindName("bottoPanel") as Grid;
            ListBox listBox = p.FindName("PrintRowsfood") as ListBox;

            List<RechargeTimeItemModel> itemList = ((RechargeTimeModel)t).RechargeTimeItemModelList;
            // A null or empty item list hides the bottom panel; otherwise the items are bound to
            // the ListBox for display.
            if (itemList == null || itemList.Count == 0)
            {
                p_bottompanel.Visibility = Visibility.Collapsed;
            }
            else if (listBox != null)
            {
                listBox.ItemsSource = itemList;
            }

             // The page is wrapped in a PageContent through IAddChild and appended to the document
             // that New passed by ref.
             PageContent pageContent80 = new PageContent();
             ((IAddChild)pageContent80).AddChild(p);

             o.Pages.Add(pageContent80);
        }
    }
}
