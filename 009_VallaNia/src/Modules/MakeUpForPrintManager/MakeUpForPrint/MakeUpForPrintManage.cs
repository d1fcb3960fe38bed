/*
 * Builds a checkout receipt as a WPF FixedDocument and sends it to a receipt printer one or more
 * times. MakeUpforPrint reads this client site's printer name and paper width, sizes the document,
 * and has NewCustomPrintMethod fill one page from a XAML template. It then queues
 * PrintDocumentMethod on the UI dispatcher once per copy. The printer name sits in the static
 * PrintName field, which must be set before the page margin is looked up and is read again only
 * when each queued job runs. Printing failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using QuaviNex.Common;
using QuaviNex.Log;

namespace VallaNia.Modules.MakeUpForPrintManager.MakeUpForPrint
{
    /// <summary>
    /// 结账单打印管理
    /// </summary>
    public class MakeUpForPrintManage
    {
        /// <summary>
        /// Shared instance. The class holds no per-instance state, so every instance works through
        /// the same static fields.
        /// </summary>
        public static MakeUpForPrintManage Instance { get; } = new MakeUpForPrintManage();
        /// <summary>
        /// Written by MakeUpforPrint and read later by NewCustomPrintMethod and by each dispatched
        /// PrintDocumentMethod, so a queued job uses whichever name was stored last.
        /// </summary>
        static string PrintName = "";//打印机名称
        /// <summary>
        /// Resolved once, when the class is first initialized, from this machine's MAC address. The
        /// resulting site number selects the per-site printer settings for every call.
        /// </summary>
        static string Site_No = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
        /// <summary>
        /// 构造方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MakeUpForPrintManage()
        {
        }
        /// <summary>
        /// 打印结账单
        /// </summary>
        /// <param name="handModel">房间信息</param>
        /// <param name="roomInforModel">客房对象</param>
        /// <param name="printNum">打印数</param>
        /// <param name="complanyInfo">公司对象</param>
        /// <param name="orderModel">结账单对象</param>
        /// <param name="depositList">押金对象</param>
        /// <param name="isReprint">是否补打</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MakeUpforPrint(base_hand_info handModel,
             base_room_Info roomInforModel,
             int printNum, sys_shop_reg_info complanyInfo,
             bill_order_data orderModel, List<DepositdataModel> depositList, int isReprint = 0)
        {


            #region 打印设置
            // With no receipt printer configured, the method returns before any document is built,
            // so nothing prints and no error is raised.
            string printName = PublicInfoManager.GetParamSettingValue("printname_Receipt", Site_No);
            //纸张宽度
            if (string.IsNullOrEmpty(printName))
            {
                return;
            }
            // 58 mm is the default, and only a width setting that parses to exactly 1 switches to
            // 80 mm. For example, "1" gives 80 mm, while "2" parses to 2 and "abc" leaves TryParse
            // at 0, so both keep 58 mm.
            EnumManager.EPrintType ePrintType = EnumManager.EPrintType.Report_58;
            string paperWidth = PublicInfoManager.GetParamSettingValue("Receipt_Width", Site_No);
            if (paperWidth != null)
            {
                int pagerWhid = 0;
                int.TryParse(paperWidth, out pagerWhid);
                if (pagerWhid == 1)
                {
                    ePrintType = EnumManager.EPrintType.Report_80;
                }
            }
            // Must be stored before NewCustomPrintMethod runs, because that method looks up the
            // page margin by this name.
            PrintName = printName;
            #endregion
            #region 打印
            FixedDocument fdoc = new FixedDocument();
            DocumentViewer doc_viewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            // Widths are in WPF device-independent units of 1/96 inch: 58 / 25.4 × 96 ≈ 219.21 and
            // 80 / 25.4 × 96 ≈ 302.36. The same size goes to the paginator, the viewer and the
            // print ticket, so the page layout and the printer media agree.
            if (ePrintType == EnumManager.EPrintType.Report_58)
            {
                fdoc.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);//219.212598425197:58MM 
                doc_viewer.Width = 219.21259842519686;
                doc_viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                fdoc.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);//302.362204724409:80;
                doc_viewer.Width = 302.3622047244095;
                doc_viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            //新增打印方法
            NewCustomPrintMethod(ref fdoc, ePrintType, handModel, roomInforModel, complanyInfo, orderModel, depositList, isReprint);
            // The viewer only wraps the filled document; its paginator is what each queued print
            // job receives.
            doc_viewer.Document = fdoc;
            // Each pass queues one separate print job with the same dialog and paginator, so a
            // printNum of 0 or less queues nothing. The jobs run later on the UI thread, after
            // this method has returned.
            for (int i = 0; i < printNum; i++)
            {
                // This BeginInvoke overload passes pdlg as the first delegate argument and the
                // array contents after it, which matches CustomPrintMethod's (pdlg, paginator)
                // signature.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new CustomPrintMethod(PrintDocumentMethod),
                    pdlg,
                    new object[] { doc_viewer.Document.DocumentPaginator });
            }
            #endregion
        }
        /// <summary>
        /// 自定义打印设置
        /// </summary>
        /// <param name="fdoc"></param>
        /// <param name="ePrintType"></param>
        /// <param name="handModel"></param>
        /// <param name="roomInforModel"></param>
        /// <param name="complanyInfo"></param>
        /// <param name="orderModel"></param>
        /// <param name="depositList"></param>
        /// <param name="isReprint"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NewCustomPrintMethod(ref FixedDocument fdoc,
                                          EnumManager.EPrintType ePrintType,
                                          base_hand_info handModel,
                                          base_room_Info roomInforModel,
                                          sys_shop_reg_info complanyInfo,
                                          bill_order_data orderModel, List<DepositdataModel> depositList, int isReprint)
        {
            Uri docUri = null;
            // The 58 mm template is the default and is replaced only for the 80 mm print type.
            docUri = new Uri("Modules/MakeUpForPrintManager/MakeUpForPrint/MakeUpForPrint.xaml", UriKind.Relative);
            if (ePrintType == EnumManager.EPrintType.Report_80)
            {
                docUri = new Uri("Modules/MakeUpForPrintManager/MakeUpForPrint/MakeUpForPrint80.xaml", UriKind.Relative);
            }
            // If the template does not load as a FixedPage, no page is added and the document
            // stays empty.
            FixedPage page = Application.LoadComponent(docUri) as FixedPage;
            if(page!=null)
            {
                #region 面边距设
                // The margin is looked up by the printer name stored earlier in PrintName.
                page.Margin = PublicInfoManager.GetPrintThickNess(PrintName, 0);
                #endregion
                #region 界面赋值
                //显示正常样本
                Grid grdfunction = page.FindName("grdfunction") as Grid;
                // Element lookups by name are mostly null-checked, so a template that lacks an
                // element skips that field instead of failing.
                if (grdfunction != null)
                    grdfunction.Visibility = Visibility.Collapsed;
                //是否补打
                TextBlock txtsamplefunction = page.FindName("txtsamplefunction") as TextBlock;
                if (txtsamplefunction != null)
                {
                    // A reprint (isReprint == 1) keeps the template's label text; any other value
                    // appends the normal marker.
                    if (isReprint == 1)
                    {
                        txtsamplefunction.Text = txtsamplefunction.Text;
                    }
                    else
                    {
                        txtsamplefunction.Text = txtsamplefunction.Text + "(正常)";
                    }
                }
                //结账单号
                TextBlock txtbillcode = page.FindName("txtbillcode") as TextBlock;
                if (txtbillcode != null)
                    txtbillcode.Text = orderModel.v_no;
                // Hand card data takes precedence. Room data is used only when handModel is null,
                // and when both are null neither section is filled.
                if (handModel != null)
                {
                    //手牌物理号
                    WrapPanel wrproom = page.FindName("wrproom") as WrapPanel;
                    if (wrproom != null)
                    {
                        if (!string.IsNullOrEmpty(handModel.v_room_name))
                        {
                            // The room row is made visible only when a name exists; otherwise it
                            // keeps the visibility set in the template.
                            wrproom.Visibility = Visibility.Visible;
                            TextBlock txtroomname = page.FindName("txtroomname") as TextBlock;
                            if (txtroomname != null)
                                txtroomname.Text = handModel.v_room_name;
                        }
                    }
                    //手牌号
                    TextBlock txtStoreybill = page.FindName("txtStoreybill") as TextBlock;
                    if (txtStoreybill != null)
                        txtStoreybill.Text = handModel.v_no;
                    //客户卡号
                    TextBlock txtbarcode = page.FindName("txtbarcode") as TextBlock;
                    // The hand card field and the customer card field are both filled from the
                    // same v_no value.
                    if (txtbarcode != null)
                        txtbarcode.Text = handModel.v_no;
                }
                else if (roomInforModel != null)
                {
                    //房号
                    WrapPanel wrproom = page.FindName("wrproom") as WrapPanel;
                    if (wrproom != null)
                    {
                        if (!string.IsNullOrEmpty(roomInforModel.v_name))
                        {
                            wrproom.Visibility = Visibility.Visible;
                            TextBlock txtroomname = page.FindName("txtroomname") as TextBlock;
                            if (txtroomname != null)
                                txtroomname.Text = roomInforModel.v_name;
                        }
                    }
                    //楼层
                    WrapPanel wrpFloorNo = page.FindName("wrpFloorNo") as WrapPanel;
                    // In the room branch, the floor row is always hidden.
                    if (wrpFloorNo != null)
                        wrpFloorNo.Visibility = Visibility.Collapsed;
                }
                //打印时间
                TextBlock txtprinttime = page.FindName("txtprinttime") as TextBlock;
                // Uses the current local time in the current culture's default format.
                if (txtprinttime != null)
                    txtprinttime.Text = DateTime.Now.ToString();
                //多笔押金
                Grid grdmorder = page.FindName("grdmorder") as Grid;
                Grid grddoneorder = page.FindName("grddoneorder") as Grid;
                // With more than one deposit, the list view shows every deposit row, and the
                // amount line comes from orderModel.f_deposit_money. With one deposit, no deposits
                // or a null list, the single-deposit view is shown instead. For example, two
                // deposits of 100 and 50 show both rows, while a single deposit of 100 shows only
                // its own method and amount.
                if (depositList != null && depositList.Count > 1)
                {
                    if (grdmorder != null)
                    {
                        grdmorder.Visibility = Visibility.Visible;
                        grddoneorder.Visibility = Visibility.Collapsed;
                        ListBox lbdeposits = page.FindName("lbdeposits") as ListBox;
                        if (lbdeposits != null)
                            lbdeposits.ItemsSource = depositList;
                        TextBlock txtdepositamt = page.FindName("txtdepositamt") as TextBlock;
                        if (txtdepositamt != null)
                            txtdepositamt.Text = orderModel.f_deposit_money.Value.ToString("0.00") + "元";//补充多笔押金退押金
                    }
                }
                else
                {
                    if (grddoneorder != null)
                    {
                        grdmorder.Visibility = Visibility.Collapsed;
                        grddoneorder.Visibility = Visibility.Visible;
                        // The null-conditional chain yields null for a null or empty list, which
                        // leaves the single-deposit fields as they are in the template.
                        bill_deposit_data deposits = depositList?.FirstOrDefault()?.depositModel;
                        if (deposits != null)
                        {
                            TextBlock txtcashiername = page.FindName("txtcashiername") as TextBlock;
                            TextBlock txtdepositmoney = page.FindName("txtdepositmoney") as TextBlock;
                            txtdepositmoney.Text = deposits.f_deposit_money.ToString() + "元";
                            txtcashiername.Text = deposits.v_cashier_way_name + ":";
                            // Formats the amount with two decimals, so 50 becomes "50.00元".
                            txtdepositmoney.Text = deposits.f_deposit_money.Value.ToString("0.00") + "元";//补充多笔押金退押金
                            TextBlock txtnamemoney = page.FindName("txtnamemoney") as TextBlock;
                            if (txtnamemoney != null)
                                txtnamemoney.Visibility = Visibility.Visible;
                            txtnamemoney.Text = orderModel.f_deposit_money.Value.ToString() + "元";
                        }
                    }
                }
                //广告词
                WrapPanel wt = page.FindName("ShopAdd") as WrapPanel;
                WrapPanel wr = page.FindName("ShopTel") as WrapPanel;
                // Without company data, both the address row and the telephone row are hidden.
                if (complanyInfo == null)
                {
                    if (wt != null)
                    {
                        wt.Visibility = Visibility.Collapsed;
                    }
                    if (wr != null)
                    {
                        wr.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Each row is shown only when the company has a value and its setting is
                    // enabled. Either an empty value or a false setting hides that row.
                    bool bL7 = PublicInfoManager.GetParamSetting("ShopAddress", "1");
                    if (string.IsNullOrEmpty(complanyInfo.v_shop_address) || !bL7)
                    {
                        if (wt != null)
                            wt.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        var txtShopAdd = page.FindName("txtShopAdd") as TextBlock;
                        if (txtShopAdd != null)
                        {
                            txtShopAdd.Text = complanyInfo.v_shop_address;
                        }
                    }
                    bool bL8 = PublicInfoManager.GetParamSetting("ShopSetTel", "1");
                    if (string.IsNullOrEmpty(complanyInfo.v_shop_telphone) || !bL8)
                    {
                        if (wr != null)
                            wr.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        var txt = page.FindName("txtShopTel") as TextBlock;
                        if (txt != null)
                        {
                            txt.Text = complanyInfo.v_shop_telphone;
                        }
                    }
                }
                #endregion
                //生成新的面
                PageContent pc = new PageContent();
                //将打印的面添加到PageContent
                ((System.Windows.Markup.IAddChild)pc).AddChild(page);
                //将打印的放入到FixedDocument队列中
                fdoc.Pages.Add(pc);
            }
        }
        /// <summary>
        /// 发送到打印机
        /// </summary>
        /// <param name="pdlg">打印对话框</param>
        /// <param name="paginator">分页器</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintDocumentMethod(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is looked up when the job runs, using the current PrintName. If it cannot
            // be found, this copy is dropped silently.
            PrintQueue pQueue = (PrintQueue)PublicInfoManager.GetPrintQueue(PrintName);
            if (pQueue == null) return;
            pdlg.PrintQueue = pQueue;
            // Printing itself is queued again on the dispatcher, so it runs in a later dispatcher
            // pass after the queue has been assigned.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any exception from printing is logged with its message and swallowed, so one
                // failed copy does not stop the remaining queued copies.
                try
                {
                    pdlg.PrintDocument(paginator, "aaa");
                }
                catch (TargetInvocationException ex)
                {
                    LogHelper.WriteInfoLog(typeof(MakeUpForPrintManage), "打印结账单失败：" + ex.Message);
                }
                catch (AccessViolationException ex)
                {
                    LogHelper.WriteInfoLog(typeof(MakeUpForPrintManage), "打印结账单失败：" + ex.Message);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(MakeUpForPrintManage), "打印结账单失败：" + ex.Message);
                }
            }), new object[0]);
        }
        /// <summary>
        /// 打印方法
        /// </summary>
        private delegate void CustomPrintMethod(PrintDialog pdlg, DocumentPaginator paginator);
    }
}
