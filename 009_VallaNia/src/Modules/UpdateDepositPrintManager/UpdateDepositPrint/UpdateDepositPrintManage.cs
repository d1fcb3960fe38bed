/*
 * Prints a deposit receipt for a booking or check-in on a WPF receipt printer. UpdateDepositPrint
 * reads this site's print settings and stops unless printing is on, a printer name is set and the
 * copy count is positive. PrintDepositDocument then sizes a one-page FixedDocument to the chosen
 * receipt width and has LoadDepositDocument fill a XAML template with the hand, room, deposit,
 * order and shop data. Each copy is queued as its own dispatcher call to PrintDocumentCallback.
 * The static printer name _SylName is written before the template is filled and read again when
 * each queued callback runs, so all three steps share it.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using System.Drawing;
using QuaviNex.Common;
using VallaNia.Common;
using static VallaNia.Models.Model.EnumManager;
using System.Windows.Threading;

namespace VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint
{
    /// <summary>
    /// Used through the static Instance. All state is static, so the empty public constructor
    /// creates instances that behave exactly like the shared one.
    /// </summary>
    public class UpdateDepositPrintManage
    {
        #region 单例引用
        /// <summary>
        /// 核心管理实体
        /// </summary>
        private static UpdateDepositPrintManage _Instance = new UpdateDepositPrintManage();
        /// <summary>
        /// 总店点
        /// </summary>
        private static string _TenantSiteNo = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
        /// <summary>
        /// 打印机名称
        /// </summary>
        private static string _SylName = "";
        /// <summary>
        /// 核心管理实体
        /// </summary>
        public static UpdateDepositPrintManage Instance
        {
            // The instance is created once by the static initializer. The site number used for
            // every setting lookup is resolved from this machine's MAC address during that same
            // type initialization.
            get { return UpdateDepositPrintManage._Instance; }
        }
        #endregion

        /// <summary>
        /// 预订打印
        /// </summary>
        /// <param name="handModel"></param>
        /// <param name="roomInforModel"></param>
        /// <param name="depositDataModel"></param>
        public void UpdateDepositPrint(base_hand_info handModel, base_room_Info roomInforModel, bill_deposit_data depositDataModel,
            sys_shop_reg_info ComplanyInfo, bill_order_data orderModel)
        {
            // The work is posted with BeginInvoke, so this method returns before any setting is
            // read or anything is printed, and callers get no result or error back from the print.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                int isPrint = 0;
                string sIsPrint = PublicInfoManager.GetParamSettingValue("ui_print_mode", _TenantSiteNo);
                if (sIsPrint != null)
                {
                    // int.TryParse writes 0 on failure, so a missing or non-numeric ui_print_mode
                    // leaves isPrint at 0 and printing is skipped; only the exact value 1 enables
                    // it.
                    int.TryParse(sIsPrint, out isPrint);
                }
                if (isPrint != 1)
                {
                    return;
                }
                // The receipt printer name is required; an empty or missing value ends the call
                // before any document is built.
                string PrintName = PublicInfoManager.GetParamSettingValue("ui_receipt_name", _TenantSiteNo);
                if (string.IsNullOrEmpty(PrintName))
                {
                    return;
                }
                int copies = 0;
                string sCopies = PublicInfoManager.GetParamSettingValue("ui_print_time", _TenantSiteNo);
                if (sCopies != null)
                {
                    // For example "2" prints two copies, while "0", a negative number, or text
                    // such as "abc" (parsed as 0) ends the call at the check below.
                    int.TryParse(sCopies, out copies);
                }
                if (copies <= 0)
                {
                    return;
                }
                // The 58 layout is the default; only ui_receipt_format equal to 1 switches to the
                // 80 layout, and any other value, including a missing or unparsable one, keeps
                // Report_58.
                EPrintType etype = EPrintType.Report_58;
                string sizeName = PublicInfoManager.GetParamSettingValue("ui_receipt_format", _TenantSiteNo);
                if (sizeName != null)
                {
                    int iSize = 0;
                    int.TryParse(sizeName, out iSize);
                    if (iSize == 1)
                    {
                        etype = EPrintType.Report_80;
                    }
                }
                PrintDepositDocument(handModel, roomInforModel, depositDataModel, PrintName, copies, etype, ComplanyInfo, orderModel);
            }));
        }

        /// <summary>
        /// 预订打印
        /// </summary>
        /// <param name="handModel"></param>
        /// <param name="roomInforModel"></param>
        /// <param name="depositDataModel"></param>
        private void PrintDepositDocument(base_hand_info handModel, base_room_Info roomInforModel, bill_deposit_data depositDataModel, string PrintName, int copies, EPrintType etype, sys_shop_reg_info ComplanyInfo, bill_order_data orderModel)
        {
            // Stored in the static field so that LoadDepositDocument can fetch the margin for this
            // printer and the queued callbacks can look up its queue. A later call overwrites it
            // for any callbacks still waiting to run.
            _SylName = PrintName;
            FixedDocument doc = new FixedDocument();
            System.Windows.Controls.DocumentViewer dv = new System.Windows.Controls.DocumentViewer();
            System.Windows.Controls.PrintDialog pDialog = new System.Windows.Controls.PrintDialog();

            // Page size, viewer size and the print ticket's media size all get the same width and
            // a fixed height of 5000, in WPF device-independent units (1/96 inch); only the width
            // differs between the two layouts.
            bool is58 = etype == EPrintType.Report_58;
            if (is58)
            {
                doc.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686, 5000);
                dv.Width = 219.21259842519686;
                dv.Height = 5000;
                (pDialog.PrintTicket as System.Printing.PrintTicket).PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                doc.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095, 5000);
                dv.Width = 302.3622047244095;
                dv.Height = 5000;
                (pDialog.PrintTicket as System.Printing.PrintTicket).PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }

            // The document is filled before it is given to the viewer. If the template does not
            // load, doc has no pages and the copies are still queued.
            LoadDepositDocument(ref doc, etype, handModel, roomInforModel, depositDataModel, ComplanyInfo, orderModel);
            dv.Document = doc;

            // Each copy is a separate dispatcher item, and all of them share the same PrintDialog
            // and paginator, so each callback prints the whole document once; with copies = 3,
            // three PrintDocumentCallback calls are queued.
            for (int i = 0; i < copies; i++)
            {
                // This BeginInvoke overload passes pDialog as the first argument and the array
                // contents as the rest, matching the PrintDocumentHandler signature. The
                // dispatcher takes a Delegate plus arguments, which is why that delegate type
                // exists.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new UpdateDepositPrintManage.PrintDocumentHandler(PrintDocumentCallback), pDialog, new object[] { dv.Document.DocumentPaginator });
            }
        }

        /// <summary>
        /// 打印文档
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private void PrintDocumentCallback(System.Windows.Controls.PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is resolved by name when the callback runs, using the current _SylName. If
            // no queue is found, the copy is dropped without a log entry.
            System.Printing.PrintQueue pq = (System.Printing.PrintQueue)PublicInfoManager.GetPrintQueue(_SylName);
            if (pq != null)
            {
                pdlg.PrintQueue = pq;
                // The print itself is posted to the dispatcher once more at the default Normal
                // priority, so it runs after this callback returns and after items already queued
                // at that priority.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    try
                    {
                        // Any exception from printing is caught and written to the info log with
                        // only its message. Nothing is rethrown, so a failed copy does not stop
                        // the remaining queued copies.
                        pdlg.PrintDocument(paginator, "分析数据");
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint.UpdateDepositPrintManage), "打印异常：" + e.Message);
                    }
                    catch (AccessViolationException e)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint.UpdateDepositPrintManage), "打印异常：" + e.Message);
                    }
                    catch (Exception e)
                    {
                        QuaviNex.Log.LogHelper.WriteInfoLog(typeof(VallaNia.Modules.UpdateDepositPrintManager.UpdateDepositPrint.UpdateDepositPrintManage), "打印异常：" + e.Message);
                    }
                }), new object[0]);
            }
        }

        /// <summary>
        /// 构造函数 初始化
        /// </summary>
        public UpdateDepositPrintManage()
            : base()
        {
        }

        /// <summary>
        /// 生成预订单
        /// </summary>
        /// <param name="document"></param>
        /// <param name="etype"></param>
        /// <param name="handModel"></param>
        /// <param name="roomInforModel"></param>
        /// <param name="depositDataModel"></param>
        private void LoadDepositDocument(ref FixedDocument document, EPrintType etype, base_hand_info handModel, base_room_Info roomInforModel, bill_deposit_data depositDataModel, sys_shop_reg_info ComplanyInfo, bill_order_data orderModel)
        {
            #region 预订单
            Uri uri = null;

            // Only Report_80 selects the 80 template; every other value falls back to the default
            // template.
            if (etype == EPrintType.Report_80)
            {
                uri = new Uri(@"PrintTemplate\RoomKeyPrint_80.xaml", UriKind.Relative);
            }
            else
            {
                uri = new Uri(@"PrintTemplate\RoomKeyPrint.xaml", UriKind.Relative);
            }
            // LoadComponent loads the relative XAML resource. If the result is not a FixedPage,
            // the cast yields null and the whole body is skipped, which leaves the document with
            // no pages.
            FixedPage fixedPage1 = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage1 != null)
            {
                // The margin comes from the per-printer setting keyed by _SylName, so
                // PrintDepositDocument must assign that field before calling this method.
                fixedPage1.Margin = PublicInfoManager.GetPrintThickNess(_SylName, 0);
                // The template also holds a room-key layout: the key grid is collapsed and the
                // text receipt grid is shown.
                System.Windows.Controls.Grid roomKeyPrint = fixedPage1.FindName("roomKeyPrint") as System.Windows.Controls.Grid;
                if (roomKeyPrint != null)
                {
                    roomKeyPrint.Visibility = System.Windows.Visibility.Collapsed;
                }
                System.Windows.Controls.Grid txtPrint = fixedPage1.FindName("txtPrint") as System.Windows.Controls.Grid;
                if (txtPrint != null)
                {
                    txtPrint.Visibility = System.Windows.Visibility.Visible;
                }

                System.Windows.Controls.TextBlock s_rm_sta = fixedPage1.FindName("s_rm_sta") as System.Windows.Controls.TextBlock;
                // Only i_type 1 changes the heading to "入住单"; any other type keeps the template's
                // own heading text.
                if (s_rm_sta != null && depositDataModel.i_type == 1)
                {
                    s_rm_sta.Text = "入住单";
                }

                System.Windows.Controls.TextBlock s_od_num = fixedPage1.FindName("s_od_num") as System.Windows.Controls.TextBlock;
                if (s_od_num != null)
                {
                    // orderModel is dereferenced here and again for the balance line, so it must
                    // not be null.
                    s_od_num.Text = orderModel.v_no;
                }

                // handModel takes precedence over roomInforModel. If both are null, the room box,
                // the numbers and the s_down_time_lay row all stay as the template has them.
                if (handModel != null)
                {
                    System.Windows.Controls.WrapPanel lbox_box = fixedPage1.FindName("lbox_box") as System.Windows.Controls.WrapPanel;
                    if (lbox_box != null)
                    {
                        // The room box is made visible only when a room name exists; otherwise it
                        // keeps the template's visibility.
                        if (!string.IsNullOrEmpty(handModel.v_room_name))
                        {
                            lbox_box.Visibility = System.Windows.Visibility.Visible;
                            System.Windows.Controls.TextBlock box_box = fixedPage1.FindName("box_box") as System.Windows.Controls.TextBlock;
                            if (box_box != null)
                            {
                                box_box.Text = handModel.v_room_name;
                            }
                        }
                    }
                    System.Windows.Controls.TextBlock s_lantus = fixedPage1.FindName("s_lantus") as System.Windows.Controls.TextBlock;
                    if (s_lantus != null)
                    {
                        // The same v_no is written into both s_lantus and s_checy.
                        s_lantus.Text = handModel.v_no;
                    }
                    System.Windows.Controls.TextBlock s_checy = fixedPage1.FindName("s_checy") as System.Windows.Controls.TextBlock;
                    if (s_checy != null)
                    {
                        s_checy.Text = handModel.v_no;
                    }
                }
                else if (roomInforModel != null)
                {
                    System.Windows.Controls.WrapPanel lbox_box = fixedPage1.FindName("lbox_box") as System.Windows.Controls.WrapPanel;
                    if (lbox_box != null)
                    {
                        if (!string.IsNullOrEmpty(roomInforModel.v_name))
                        {
                            lbox_box.Visibility = System.Windows.Visibility.Visible;
                            System.Windows.Controls.TextBlock box_box = fixedPage1.FindName("box_box") as System.Windows.Controls.TextBlock;
                            if (box_box != null)
                            {
                                box_box.Text = roomInforModel.v_name;
                            }
                        }
                    }
                    // This row is collapsed only in the room branch; with a handModel it keeps the
                    // template's visibility.
                    System.Windows.Controls.WrapPanel s_down_time_lay = fixedPage1.FindName("s_down_time_lay") as System.Windows.Controls.WrapPanel;
                    if (s_down_time_lay != null)
                    {
                        s_down_time_lay.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }

                System.Windows.Controls.WrapPanel s_deposit_remark_lay = fixedPage1.FindName("s_deposit_remark_lay") as System.Windows.Controls.WrapPanel;
                if (s_deposit_remark_lay != null)
                {
                    // The remark row is always shown when the template has it, even if v_remark is
                    // empty.
                    s_deposit_remark_lay.Visibility = System.Windows.Visibility.Visible;
                    System.Windows.Controls.TextBlock s_deposit_remark = fixedPage1.FindName("s_deposit_remark") as System.Windows.Controls.TextBlock;
                    s_deposit_remark.Text = depositDataModel.v_remark;
                }

                System.Windows.Controls.TextBlock s_date = fixedPage1.FindName("s_date") as System.Windows.Controls.TextBlock;
                if (s_date != null)
                {
                    s_date.Text = DateTime.Now.ToString();
                }

                System.Windows.Controls.TextBlock s_pay_type = fixedPage1.FindName("s_pay_type") as System.Windows.Controls.TextBlock;
                System.Windows.Controls.TextBlock s_deposit = fixedPage1.FindName("s_deposit") as System.Windows.Controls.TextBlock;
                // The amount is first written with Nullable ToString, which gives an empty string
                // before "元" when the value is null. The switch then rewrites the same text using
                // .Value for payment codes 0 to 4. For example, code 2 with an amount of 100 gives
                // "微信" and "100元", while code 5 or no code leaves the pay type as the template has
                // it.
                s_deposit.Text = depositDataModel.f_deposit_money.ToString() + "元";
                if (depositDataModel.i_deposit_payment_type.HasValue)
                {
                    switch (depositDataModel.i_deposit_payment_type.Value)
                    {
                        case 0:
                            s_pay_type.Text = "现金";
                            s_deposit.Text = depositDataModel.f_deposit_money.Value.ToString() + "元";
                            break;
                        case 1:
                            s_pay_type.Text = "信用卡";
                            s_deposit.Text = depositDataModel.f_deposit_money.Value.ToString() + "元";
                            break;
                        case 2:
                            s_pay_type.Text = "微信";
                            s_deposit.Text = depositDataModel.f_deposit_money.Value.ToString() + "元";
                            break;
                        case 3:
                            s_pay_type.Text = "支付宝";
                            s_deposit.Text = depositDataModel.f_deposit_money.Value.ToString() + "元";
                            break;
                        case 4:
                            s_pay_type.Text = "其他";
                            s_deposit.Text = depositDataModel.f_deposit_money.Value.ToString() + "元";
                            break;
                        default:
                            break;
                    }
                }

                //剩余金额
                System.Windows.Controls.TextBlock s_balance = fixedPage1.FindName("s_balance") as System.Windows.Controls.TextBlock;
                if (s_balance != null)
                {
                    s_balance.Visibility = System.Windows.Visibility.Visible;
                }
                // The balance line shows the order's f_deposit_money, not the deposit record's
                // amount. It needs both the s_balance block and a value.
                s_balance.Text = orderModel.f_deposit_money.Value.ToString() + "元";

                System.Windows.Controls.WrapPanel lay_shopphone = fixedPage1.FindName("lay_shopphone") as System.Windows.Controls.WrapPanel;
                System.Windows.Controls.WrapPanel lay_shopaddress = fixedPage1.FindName("lay_shopaddress") as System.Windows.Controls.WrapPanel;
                // Without company info, both shop rows are hidden.
                if (ComplanyInfo == null)
                {
                    if (lay_shopphone != null)
                    {
                        lay_shopphone.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (lay_shopaddress != null)
                    {
                        lay_shopaddress.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    // The address row and the phone row each need a non-empty value and their own
                    // bill_cfg switch; if either is missing, that row collapses. So a shop with an
                    // address but the switch off prints no address.
                    bool isViewAddress = PublicInfoManager.GetParamSetting("bill_cfg", "ui_deposit_print_is_view_address");
                    if (string.IsNullOrEmpty(ComplanyInfo.v_shop_address) || !isViewAddress)
                    {
                        lay_shopaddress.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        System.Windows.Controls.TextBlock s_shopaddress = fixedPage1.FindName("s_shopaddress") as System.Windows.Controls.TextBlock;
                        if (s_shopaddress != null)
                        {
                            s_shopaddress.Text = ComplanyInfo.v_shop_address;
                        }
                    }

                    bool isViewPhone = PublicInfoManager.GetParamSetting("bill_cfg", "ui_deposit_print_is_view_phone");
                    if (string.IsNullOrEmpty(ComplanyInfo.v_shop_telphone) || !isViewPhone)
                    {
                        lay_shopphone.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        System.Windows.Controls.TextBlock s_shopphone = fixedPage1.FindName("s_shopphone") as System.Windows.Controls.TextBlock;
                        if (s_shopphone != null)
                        {
                            s_shopphone.Text = ComplanyInfo.v_shop_telphone;
                        }
                    }
                }

                // The filled page is wrapped in a PageContent and added as the document's only
                // page.
                PageContent page1 = new PageContent();
                page1.Child = fixedPage1;
                document.Pages.Add(page1);
            }

            #endregion
        }


        #region 委托
        /// <summary>
        /// 打印委托
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private delegate void PrintDocumentHandler(System.Windows.Controls.PrintDialog pdlg, DocumentPaginator paginator);
        #endregion
    }
}
