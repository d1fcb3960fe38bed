/*
 * Builds and prints a payment receipt for a ticket as a WPF FixedDocument on a 58 mm or 80 mm
 * roll. PrintTicketBill runs on the UI dispatcher, reads the print-number and print-size settings
 * for this client's site, and hands off to int_Print. int_Print sizes the page, fills it from a
 * XAML template through IndividualPrintTicket, and posts one PageQueueCallback per copy. Each
 * callback resolves the queue from the static _PrintQueueName and posts the actual PrintDocument
 * call, so printing always happens on later dispatcher turns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Windows;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Printing;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Windows.Markup;
using VallaNia.Common;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex.Common;
using QuaviNex.Log;
using System.Reflection;

namespace VallaNia.Modules.TicketInfoPrintManager.TicketInfoPrint
{
    /// <summary>
    /// 牌货小票管理类
    /// </summary>
    public class TicketInfoPrintManage
    {
        /// <summary>
        /// Created by the static constructor, so Instance is never null once the type is touched.
        /// </summary>
        private static TicketInfoPrintManage _instance;

        public static TicketInfoPrintManage Instance
        {
            get
            {
                return _instance;
            }
        }

        public TicketInfoPrintManage()
        {
        }

        /// <summary>
        /// Written by int_Print and read later by PageQueueCallback, so a queued callback uses
        /// whatever name the most recent int_Print stored.
        /// </summary>
        private static string _PrintQueueName = "";   //打印机队列名

        private static string _SettingsPage;
        /// <summary>
        /// Looked up once per process from the machine's MAC address and used as the site key for
        /// every settings read.
        /// </summary>
        private static string _SiteNo;


        static TicketInfoPrintManage()
        {
            _instance = new TicketInfoPrintManage();
            // Runs before the first use of the type, so the settings lookups in PrintTicketBill
            // always see this site number.
            _SiteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// 打印牌货小票
        /// </summary>
        public void PrintTicketBill(ticket_infor_surface ticketInfoModel, List<ticket_record_surface> TicketRecordSurfaceList, bool fillPrint = false)
        {
            //打印小票              
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                //读取参数配置
                string printNumStr = "";
                //读参数配置
                printNumStr = PublicInfoManager.GetParamSettingValue(ParamItemInfo.ITEM_MAIN_TICKET_INFO_PRINT_NUMBER, _SiteNo);

                // With no setting for this site, nothing is printed and no page is built.
                if (string.IsNullOrEmpty(printNumStr))                    
                {
                    return;
                }
                // The copy count is fixed at 1 here, so the check below always passes and exactly
                // one print job is queued.
                int printNumber = 1;
                if (printNumber > 0)
                {
                    // Defaults to 58 mm; only a size setting that parses to exactly 1 selects 80
                    // mm. A missing, empty or non-numeric value leaves TryParse at 0, so it stays
                    // 58 mm.
                    EPrintType printType = EPrintType.Report_58;
                    string printSizeStr = PublicInfoManager.GetParamSettingValue(ParamItemInfo.ITEM_MAIN_TICKET_INFO_PRINT_SIZE, _SiteNo);
                    if (printSizeStr != null)
                    {
                        int printSize = 0;
                        int.TryParse(printSizeStr, out printSize);
                        if (printSize == 1)
                        {
                            printType = EPrintType.Report_80;
                        }
                    }
                    // The setting string read above is passed as the first argument, which
                    // int_Print stores as the print queue name.
                    int_Print(printNumStr, printNumber, printType, ticketInfoModel, TicketRecordSurfaceList, fillPrint);
                }
            }));
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="o">打印机队列名</param>
        /// <param name="s">打印份数</param>
        /// <param name="t">纸张类型</param>
        /// <param name="u">牌货信息</param>
        /// <param name="v">牌货记录</param>
        /// <param name="w">是否补打</param>
        private static void int_Print(object o, int s, EPrintType t, object u, List<ticket_record_surface> v, bool w)
        {
            // Stored in a static so the deferred callback can find the queue without it being
            // passed through the dispatcher.
            _PrintQueueName = (string)o;
            FixedDocument Document = new System.Windows.Documents.FixedDocument();
            DocumentViewer documentViewer1 = new DocumentViewer();

            System.Windows.Controls.PrintDialog pd = new PrintDialog();
            // Widths are in WPF units of 1/96 inch: 58 / 25.4 × 96 ≈ 219.21 and 80 / 25.4 × 96 ≈
            // 302.36. The height of 5000 units (about 1323 mm) gives a tall enough page for a
            // continuous roll.
            if (t == EPrintType.Report_58)  //大票（58mm）
            {
                Document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);  //58mm
                documentViewer1.Width = 219.21259842519686;
                documentViewer1.Height = 5000;

                pd.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);            //设定纸张大小 58mm
            }
            else  //小票（80mm）
            {
                Document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000); //80mm
                documentViewer1.Width = 302.3622047244095;
                documentViewer1.Height = 5000;

                pd.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);             //设定纸张大小 80mm
            }

            // Fills the template and appends its page to Document. If the template fails to load
            // as a FixedPage, the document stays empty but is still queued.
            IndividualPrintTicket(ref Document, t, u, v, w);
            documentViewer1.Document = Document;

            int ii = 0;
            while (ii < s)
            {
                // Every copy shares the same PrintDialog and paginator. The dialog is passed as
                // the first callback argument and the paginator in the params array, matching
                // PageQueueCallback's two parameters.
                Application.Current.Dispatcher.BeginInvoke(
                      DispatcherPriority.Normal,
                      new PageQueue(PageQueueCallback), pd, new object[] { documentViewer1.Document.DocumentPaginator });    //打印
                ii++;
            }
        }

        /// <summary>
        /// 打印单票
        /// </summary>
        /// <param name="fixedDoc"></param>
        /// <param name="printSize"></param>
        /// <param name="ticketInfoModel"></param>
        /// <param name="TicketRecordSurfaceList"></param>
        /// <param name="fillPrint"></param>
        private static void IndividualPrintTicket(ref FixedDocument fixedDoc, EPrintType printSize
            , object ticketInfoModel, List<ticket_record_surface> TicketRecordSurfaceList, bool fillPrint)
        {
            Uri uri = null;
            // The 58 mm template is the default and is replaced only for the 80 mm type.
            uri = new Uri(@"Modules/TicketInfoPrintManager/TicketInfoPrint/SettlementTicket.xaml", UriKind.Relative);
            if (printSize == EPrintType.Report_80)   //如果是结算小票
            {
                uri = new Uri(@"Modules/TicketInfoPrintManager/TicketInfoPrint/SettlementTicket_80.xaml", UriKind.Relative);
            }

            // Every field below is looked up by name, and any element the template lacks is
            // skipped rather than causing an error.
            FixedPage fp = Application.LoadComponent(uri) as FixedPage;
            if (fp != null)
            {
                // Appends the reprint marker to whatever text the template already holds, so the
                // base caption is kept.
                if (fillPrint)
                {
                    TextBlock fillTxtBlk = fp.FindName("TxtBlkFill") as TextBlock;
                    if (fillTxtBlk != null)
                        fillTxtBlk.Text += "（补打）";
                }

                TextBlock TxtBlkv_no = fp.FindName("TxtBlkv_no") as TextBlock;
                if (TxtBlkv_no != null) TxtBlkv_no.Text = ((ticket_infor_surface)ticketInfoModel).v_no;

                TextBlock BtkvName = fp.FindName("BtkvName") as TextBlock;
                if (BtkvName != null) BtkvName.Text = ((ticket_infor_surface)ticketInfoModel).v_name;

                TextBlock BtkPhone = fp.FindName("BtkPhone") as TextBlock;
                if (BtkPhone != null) BtkPhone.Text = ((ticket_infor_surface)ticketInfoModel).v_telephone;

                TextBlock GoodsNameTxt = fp.FindName("GoodsNameTxt") as TextBlock;
                if (GoodsNameTxt != null) GoodsNameTxt.Text = ((ticket_infor_surface)ticketInfoModel).v_goods_name;

                TextBlock OperatorNameTxt = fp.FindName("OperatorNameTxt") as TextBlock;
                if (OperatorNameTxt != null) OperatorNameTxt.Text = ((ticket_infor_surface)ticketInfoModel).v_operator_name;

                TextBlock BtkvPrintDate = fp.FindName("BtkvPrintDate") as TextBlock;
                // Stamps the time the receipt is built, not the time of the ticket.
                if (BtkvPrintDate != null) BtkvPrintDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                TextBlock BtkMark = fp.FindName("BtkMark") as TextBlock;
                if (BtkMark != null) BtkMark.Text = ((ticket_infor_surface)ticketInfoModel).v_mark;

                ListBox lb = fp.FindName("TicketRecordSurfaceList") as ListBox;
                if (lb != null)
                {
                    lb.ItemsSource = TicketRecordSurfaceList;
                }

                TextBlock TxtTicketRecordFAmountSum = fp.FindName("TxtTicketRecordFAmountSum") as TextBlock;
                // An empty record list sums to 0, while a null list would throw here once the
                // element exists.
                if (TxtTicketRecordFAmountSum != null) { TxtTicketRecordFAmountSum.Text = TicketRecordSurfaceList.Sum(o => o.f_amount).ToString(); }

                TextBlock TxtTicketRecordFMoneySum = fp.FindName("TxtTicketRecordFMoneySum") as TextBlock;
                if (TxtTicketRecordFMoneySum != null) { TxtTicketRecordFMoneySum.Text = TicketRecordSurfaceList.Sum(o => o.f_money).ToString(); }

                TextBlock BtkFMoney = fp.FindName("BtkFMoney") as TextBlock;
                if (BtkFMoney != null) { BtkFMoney.Text = ((ticket_infor_surface)ticketInfoModel).f_money.ToString(); }

                TextBlock BtkTotalCharge = fp.FindName("BtkTotalCharge") as TextBlock;
                // Record money minus the ticket's own f_money. For example, records of 30 and 20
                // with f_money 10 show 40.
                if (BtkTotalCharge != null) { BtkTotalCharge.Text = (TicketRecordSurfaceList.Sum(o => o.f_money) - ((ticket_infor_surface)ticketInfoModel).f_money).ToString(); }

                TextBlock BtkvPaymentType = fp.FindName("BtkvPaymentType") as TextBlock;  //确认支付方式
                if (BtkvPaymentType != null)
                {
                    // A payment type matching none of these cases leaves the template's text
                    // unchanged.
                    switch (((ticket_infor_surface)ticketInfoModel).i_payment_type)
                    {
                        case (int)EPaymentType.Cash:        //现金
                            BtkvPaymentType.Text = "现金支付";
                            break;
                        case (int)EPaymentType.WechatPay:      //微信支付
                            BtkvPaymentType.Text = "微信支付";
                            break;
                        case (int)EPaymentType.Alipay:      //支付宝
                            BtkvPaymentType.Text = "支付宝支付";
                            break;
                        case (int)EPaymentType.UnionPay:    //银联
                            BtkvPaymentType.Text = "银联";
                            break;
                        case (int)EPaymentType.collect:     //记账
                            BtkvPaymentType.Text = "记账";
                            break;
                    }
                }

                // A FixedPage has to be wrapped in a PageContent before FixedDocument.Pages
                // accepts it.
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fp);
                fixedDoc.Pages.Add(pageContent);
            }
            return;
        }

        /// <summary>
        /// The signature expected by the dispatcher call in int_Print. The callback takes object
        /// parameters and casts them back.
        /// </summary>
        private delegate void PageQueue(System.Windows.Controls.PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Assigns the resolved queue to the dialog, then defers the print to another dispatcher
        /// turn. If no queue is found under _PrintQueueName, that copy is dropped without logging.
        /// </summary>
        private static void PageQueueCallback(object pdlg, object paginator)     //打印
        {
            PrintQueue printQueue = (PrintQueue)PublicInfoManager.GetPrintQueue(_PrintQueueName);   //获取打印队列
            if (printQueue == null)
            {
                return;
            }
            ((PrintDialog)pdlg).PrintQueue = printQueue;

            // Failures inside this action are caught and only logged, so a failed copy never stops
            // the other queued copies.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TicketInfoPrintManage), "开始打印小票");
                    ((PrintDialog)pdlg).PrintDocument((DocumentPaginator)paginator, "TZXPRINT");
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TicketInfoPrintManage), "打印小票完成");
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // Each exception type is logged the same way at info level, and none are
                    // rethrown to the caller.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TicketInfoPrintManage), "错误：" + ex.Message);
                }
                catch (AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TicketInfoPrintManage), "错误：" + ex.Message);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(TicketInfoPrintManage), "错误：" + ex.Message);
                }
            }));
        }
    }
}
