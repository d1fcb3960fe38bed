/*
 * Prints goods receipts for a room on a receipt printer chosen per site and room.
 * GoodsPrintSetting queues work on the WPF dispatcher and looks up the printer settings. It then
 * calls PrintGoodsReceipt, which builds one FixedDocument page from a XAML template filled by
 * PrintReceiptDataTemplate. It then queues one PrintToQueue call per copy. The static
 * currentprinter field carries the printer name between these steps, so it must be set before the
 * template is filled and again before each copy prints. The static mac value keys the per-site
 * parameter lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;
using QuaviNex.Common;
using QuaviNex.Log;

namespace VallaNia.Modules.BellSendClockPrintManager.BellGoodsPrint {
    /// <summary>
    /// Stateless apart from the static fields, so every caller shares the single instance and the
    /// same currentprinter and mac values.
    /// </summary>
    public class BellGoodsPrintManager {
        /// <summary>
        /// Created eagerly when the type is first used, which also runs the mac lookup below.
        /// </summary>
        private static BellGoodsPrintManager _instance = new BellGoodsPrintManager();
        public static BellGoodsPrintManager Instance {
            get {
                return _instance;
            }
        }


        /// <summary>
        /// Shared by every queued copy: PrintToQueue reads this when the callback runs, not when it
        /// is queued. Each queued copy sets it to its own printer just before PrintToQueue runs.
        /// </summary>
        private static string currentprinter = "";
        /// <summary>
        /// Computed once at type initialization from the local MAC address; it is passed as the
        /// site key to every handset-type and parameter lookup in this file, so a change of site
        /// needs an application restart.
        /// </summary>
        private static string mac = ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
        /// <summary>
        /// 打印账单
        /// </summary>
        /// <param name="roomModel"></param>
        /// <param name="PrestoreList"></param>
        public void GoodsPrintSetting(base_room_Info roomModel, List<bill_prestore_item> PrestoreList)
        {
            // The whole lookup and print is posted to the UI dispatcher, so this method returns at
            // once and any exception, for example from a null i_czqy_pk, is raised later on the
            // dispatcher rather than to the caller.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(delegate ()
                {
                    if (roomModel != null)
                    {
                        // The literal 4 is passed through unchanged to the handset-type lookup;
                        // the result holds the printer type, name, copy count and paper choice
                        // used below.
                        base_hand_type_parameter handType = HandManager.Instance.GetMACHandTypeParameterModel(roomModel.i_czqy_pk.Value, mac, 4);//找不到返回null
                        // Printing happens only when a parameter row exists, its printer type is 1
                        // and it names a printer; otherwise the call does nothing.
                        if (handType != null && handType.i_printer_type == 1 && !string.IsNullOrEmpty(handType.v_printer_name))
                        {
                            // A copy count of zero or less prints nothing; Value is read only
                            // after this check has passed.
                            if (handType.i_printer_amount > 0)
                            {
                                EPrintType prinType = EPrintType.Report_58;
                                // Paper choice: i_printer_selsect_page 1 selects the wide
                                // Report_80 layout, and any other value keeps Report_58.
                                if (handType.i_printer_selsect_page == 1)
                                {
                                    prinType = EPrintType.Report_80;
                                }
                                PrintGoodsReceipt(roomModel, handType.v_printer_name, handType.i_printer_amount.Value, prinType, PrestoreList);
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Builds the document once and prints it printCount times, so all copies share one
        /// paginator, one PrintDialog and one page.
        /// </summary>
        private static void PrintGoodsReceipt(base_room_Info roomModel, string printerName, int printCount, EPrintType ePrinType, List<bill_prestore_item> PrestoreList)
        {
            // Must be set before PrintReceiptDataTemplate runs, because that method reads
            // currentprinter to pick the page margins.
            currentprinter = printerName;
            FixedDocument o = new FixedDocument();
            DocumentViewer viewer = new DocumentViewer();
            PrintDialog pdlg = new PrintDialog();
            if (ePrinType == EPrintType.Report_58)
            {
                // The width is in WPF device-independent units of 1/96 inch, and 5000 gives a long
                // roll-style page; the paginator, viewer and print ticket all get the same size so
                // the layout and the printed media agree.
                o.DocumentPaginator.PageSize = new System.Windows.Size(219.21259842519686 - 0, 5000);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // Same sizing as above for the wider Report_80 layout, 302.36 units across.
                o.DocumentPaginator.PageSize = new System.Windows.Size(302.3622047244095 - 0, 5000);
                viewer.Width = 302.3622047244095;
                viewer.Height = 5000;
                pdlg.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);

            }
            // The viewer is attached before the page is added; because it holds the same
            // FixedDocument object, the page added later by the template method is what the queued
            // copies print.
            viewer.Document = o;
            // Fills o with at most one page; if the template fails to load or PrestoreList is
            // empty, o stays without pages and the copies below print an empty document.
            PrintReceiptDataTemplate(ref o, ePrinType, PrestoreList);

            // With printCount 3, three separate dispatcher items are queued, each resetting
            // currentprinter and calling PrintToQueue with the same paginator.
            for (int i = 0; i < printCount; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(delegate ()
                    {
                        // Reset just before each copy runs, because another receipt queued in
                        // between may have changed the shared field.
                        currentprinter = printerName;
                        PrintToQueue(pdlg, viewer.Document.DocumentPaginator);
                    }));
            }
        }

        /// <summary>
        /// Resolves the printer from currentprinter at call time, not from an argument, then posts
        /// the actual PrintDocument call as a further dispatcher item.
        /// </summary>
        private static void PrintToQueue(PrintDialog pdlg1, DocumentPaginator paginator)
        {
            DocumentPaginator paginator1 = paginator;
            string printerName = currentprinter;
            // When no queue is found for the name, the copy is skipped without logging.
            PrintQueue queue = PublicInfoManager.GetPrintQueue(printerName);
            if (queue != null)
            {
                // Assigned on the dialog that all copies share; each copy sets it again before its
                // own print.
                pdlg1.PrintQueue = queue;
                // Posted with the default priority, so this print runs after the dispatcher items
                // already waiting, including the remaining copy requests.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        // The printer name is passed as the job description shown in the print
                        // spooler.
                        pdlg1.PrintDocument(paginator1, printerName);//打印给打印对象  
                    }
                    catch (System.Reflection.TargetInvocationException tex)
                    {
                        // All three handlers write the same log line and swallow the error, so a
                        // failed copy does not stop later copies or reach the caller.
                        LogHelper.WriteInfoLog(typeof(BellGoodsPrintManager), "PrintPageSettings-pdlg1.PrintDocument异常：" + tex.Message);

                    }
                    catch (System.AccessViolationException aex)
                    {
                        LogHelper.WriteInfoLog(typeof(BellGoodsPrintManager), "PrintPageSettings-pdlg1.PrintDocument异常：" + aex.Message);

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfoLog(typeof(BellGoodsPrintManager), "PrintPageSettings-pdlg1.PrintDocument异常：" + ex.Message);

                    }
                }));
            }
        }

        /// <summary>
        /// Its signature matches PrintToQueue.
        /// </summary>
        private delegate void PrintQueueCallBack(PrintDialog pdlg, DocumentPaginator paginator);
        /// <summary>
        /// 打印流水
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        static void PrintReceiptDataTemplate(ref FixedDocument o, EPrintType ePrinType, List<bill_prestore_item> PrestoreList)
        {
            Uri uri = null;
            #region 初始化对象模板
            // Report_58 uses this template by default; only Report_80 switches to the other file
            // below.
            uri = new Uri("Default_Example/Default_Example_80_80_15mm.xaml", UriKind.Relative);
            if (ePrinType == EPrintType.Report_80)
            {
                uri = new Uri("Default_Example/Default_Example.xaml", UriKind.Relative);

            }
            #endregion
            // Loads the template from the application's resources by relative URI; if the root is
            // not a FixedPage, nothing is added to o.
            FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;
            if (fixedPage != null)
            {
                // Margins depend on the printer chosen in currentprinter, and 0 selects the
                // receipt margins per the existing note.
                fixedPage.Margin = PublicInfoManager.GetPrintThickNess(currentprinter, 0);//0代表打印小票
                // An empty or null list returns before any page is added, leaving the document
                // empty.
                if (PrestoreList == null || PrestoreList.Count == 0)//为空则返回
                    return;
                //3  绑定数据
                #region 数据模型赋值
                BillsReceiptModel billsReceiptModel = new BillsReceiptModel();//声明账单打印模型
                #region      账单订单数据
                // The bill is taken from the first item's bill number, so all items in
                // PrestoreList are treated as belonging to that one bill.
                bill_order_data billOrderData = BillsManager.Instance.GetBillOrderDataModel(PrestoreList[0].v_bills_no);//获取账单订单信息
                billsReceiptModel.BillOrder = billOrderData;//把订单信息赋值到对象里面
                #endregion
                #region 账单商品下单数据
                /*账单明细*/
                List<BillsReceiptItemModel> BillGoodsOrderItems = new List<BillsReceiptItemModel>();//账单商品集合
                #region 第一次商品记录集合

                if (PrestoreList != null && PrestoreList.Count > 0)
                {
                    foreach (bill_prestore_item item in PrestoreList)
                    {
                        BillsReceiptItemModel billReceiptItemmodel = new BillsReceiptItemModel();//这里声明实体类

                        // Status 2 gets a gift prefix and status 1 a return prefix; the prefix is
                        // written into the caller's item objects, so those objects keep the
                        // changed name after printing.
                        if (item.i_status == 2)//1 退货  2 赠送 
                        {
                            item.v_item_name = "(赠)" + item.v_item_name;
                        }
                        if (item.i_status == 1)//1 退货  2 赠送 
                        {
                            item.v_item_name = "(退)" + item.v_item_name;
                        }

                        billReceiptItemmodel.PrestoreItem = item;
                        // GuestNames is set empty and the check below replaces it, so every item
                        // shows the placeholder 无; no employee service entries are attached.
                        billReceiptItemmodel.GuestNames = "";
                        billReceiptItemmodel.EmpServiceStatusList = new List<EmpServiceStatus>();
                        if (string.IsNullOrEmpty(billReceiptItemmodel.GuestNames))
                            billReceiptItemmodel.GuestNames = "无";
                        BillGoodsOrderItems.Add(billReceiptItemmodel);//把实体 添加到集合里面
                    }
                }



                billsReceiptModel.BillGoodsOrderItems = BillGoodsOrderItems;//把商品赋值到大对象里面

                /*账单明细*/


                #endregion
                #endregion
                #region     合计商品金额,
                decimal gMoney = 0;
                // Money total skips returned items (status 1) but counts gifts and normal items.
                // For example, items worth 10 (status 0), 5 (status 1) and 0 (status 2) give 10;
                // each counted item must have f_total_money, because Value on null throws.
                BillGoodsOrderItems.Where(x => ((bill_prestore_item)x.PrestoreItem).i_status != 1).ToList().ForEach(item => gMoney = gMoney + ((bill_prestore_item)item.PrestoreItem).f_total_money.Value);//合计金额

                billsReceiptModel.GoodsMoney = gMoney;

                decimal gNumber = 0;
                // Same filter for quantity: amounts 2, 1 and 1 for the items above give 3, since
                // the returned item's 1 is left out; f_amount must be set on each counted item.
                BillGoodsOrderItems.Where(x => ((bill_prestore_item)x.PrestoreItem).i_status != 1).ToList().ForEach(item => gNumber = gNumber + ((bill_prestore_item)item.PrestoreItem).f_amount.Value);//合计账单商品数量
                billsReceiptModel.GoodsNumber = gNumber;
                #endregion

                #endregion
                #region  UI ELEMENT KEY VALUE
                TextBlock tbTitle = fixedPage.FindName("tbTitle") as TextBlock;//标题
                if (tbTitle != null)
                {
                    // The company name is placed before the title when company info with a name is
                    // present; otherwise only the fixed title text is shown.
                    if (billsReceiptModel.ComplanyInfo != null && !string.IsNullOrEmpty(billsReceiptModel.ComplanyInfo.v_company))
                    {
                        tbTitle.Text = billsReceiptModel.ComplanyInfo.v_company + "  宾客消费小票";
                    }
                    else
                    {
                        tbTitle.Text = "  宾客消费小票";
                    }
                }
                #region 房号
                // BillOrder is used without a null check from here on, so the order lookup above
                // must find the bill.
                if (!string.IsNullOrEmpty(billsReceiptModel.BillOrder.v_room_name))
                {
                    // The room row is shown only when the room name is non-empty and this setting,
                    // read with fallback "1", is on.
                    bool allowPrintRoomName = PublicInfoManager.GetParamSettingDefault("bill_print_room_is_allow", "1");
                    if (allowPrintRoomName)
                    {
                        WrapPanel wp_room = fixedPage.FindName("wp_room") as WrapPanel;
                        if (wp_room != null)
                        {
                            wp_room.Visibility = Visibility.Visible;
                            TextBlock tb_roomName = fixedPage.FindName("tb_roomName") as TextBlock;
                            if (tb_roomName != null)
                            {
                                tb_roomName.Text = billsReceiptModel.BillOrder.v_room_name;
                            }
                        }
                    }
                }
                #endregion
                #region 号
                if (!string.IsNullOrEmpty(billsReceiptModel.BillOrder.v_hand_no))
                {
                    // Same rule as the room row, for the hand number and its own setting.
                    bool allowPrintNo = PublicInfoManager.GetParamSettingDefault("bill_print_hand_no_is_allow", "1");
                    if (allowPrintNo)
                    {
                        WrapPanel wp_no = fixedPage.FindName("wp_no") as WrapPanel;
                        if (wp_no != null)
                        {
                            wp_no.Visibility = Visibility.Visible;
                            TextBlock tb_no = fixedPage.FindName("tb_no") as TextBlock;
                            if (tb_no != null)
                            {
                                tb_no.Text = billsReceiptModel.BillOrder.v_hand_no;
                            }
                        }
                    }
                }
                #endregion
                #region 订单号


                TextBlock tbbillID = fixedPage.FindName("tbbillID") as TextBlock;//账单号
                if (tbbillID != null) tbbillID.Text = billsReceiptModel.BillOrder.v_no;

                TextBlock tboperator = fixedPage.FindName("tboperator") as TextBlock;//操作员
                if (tboperator != null)
                {
                    tboperator.Text = billsReceiptModel.BillOrder.v_operator_name;
                }
                TextBlock ptime = fixedPage.FindName("ptime") as TextBlock;//打印时间
                // The print time is the moment the template is filled, not when the queued copies
                // reach the printer.
                if (ptime != null) ptime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                TextBlock tbMark = fixedPage.FindName("tbMark") as TextBlock;//账单备注
                if (tbMark != null) tbMark.Text = billsReceiptModel.BillOrder.v_mark;
                //支付方式
                StackPanel billPayments = fixedPage.FindName("billPayments") as StackPanel;//支付方式容器，支付方式容器，如果为空，为打印小票的时候那么也就不需要打印支付方式
                // The template must contain billPayments, because it is hidden without a null
                // check; the payments list is still bound below even though its container is
                // hidden.
                billPayments.Visibility = Visibility.Collapsed;
                ListBox billPaymentsListbox = fixedPage.FindName("billPaymentsListbox") as ListBox;
                if (billPaymentsListbox != null)
                    billPaymentsListbox.ItemsSource = billsReceiptModel.BillPayments;//绑定账单支付方式
                #endregion
                #region 商品
                Grid gdGoodsOrder = fixedPage.FindName("gdGoodsOrder") as Grid;
                ListBox lblBillItemGoodsOrder = fixedPage.FindName("lblBillItemGoodsOrder") as ListBox;
                // The package section is collapsed when there are no package items, and bound
                // otherwise.
                if (billsReceiptModel.BillPackageOrderItems == null || billsReceiptModel.BillPackageOrderItems.Count == 0)
                {
                    if (gdGoodsOrder != null)
                    {
                        gdGoodsOrder.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lblBillItemGoodsOrder != null) lblBillItemGoodsOrder.ItemsSource = billsReceiptModel.BillPackageOrderItems;
                }
                bool isVoid = false;Grid gdGoods = fixedPage.FindName("gdGoods") as Grid;
                ListBox lblBillItemGoods = fixedPage.FindName("lblBillItemGoods") as ListBox;
                // After the early return above, BillGoodsOrderItems holds one entry per prestore
                // item and is never empty here, so the goods list is bound.
                if (billsReceiptModel.BillGoodsOrderItems == null || billsReceiptModel.BillGoodsOrderItems.Count == 0)
                {
                    if (gdGoods != null)
                    {
                        gdGoods.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lblBillItemGoods != null) lblBillItemGoods.ItemsSource = billsReceiptModel.BillGoodsOrderItems;
                }
                Grid gdServer = fixedPage.FindName("gdServer") as Grid;
                ListBox lblBillItemServer = fixedPage.FindName("lblBillItemServer") as ListBox;
                // The service section follows the same collapse-or-bind rule as packages.
                if (billsReceiptModel.BillServerOrderItems == null || billsReceiptModel.BillServerOrderItems.Count == 0)
                {
                    if (gdServer != null)
                    {
                        gdServer.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (lblBillItemServer != null) lblBillItemServer.ItemsSource = billsReceiptModel.BillServerOrderItems;
                }





                /*合计*/
                #endregion
                #region 账单总金额
                TextBlock tbGoodTotal = fixedPage.FindName("tbGoodTotal") as TextBlock;//总共数量
                if (tbGoodTotal != null)
                {
                    // Shows the quantity total computed above, with returned items excluded.
                    tbGoodTotal.Text = "合计:" + billsReceiptModel.GoodsNumber.ToString();
                }
                TextBlock tbGoodMoney = fixedPage.FindName("tbGoodMoney") as TextBlock;
                if (tbGoodMoney != null)
                {
                    tbGoodMoney.Text = "金额:" + billsReceiptModel.GoodsMoney.ToString();//总金额

                }
                TextBlock tbServerTotal = fixedPage.FindName("tbServerTotal") as TextBlock;
                if (tbServerTotal != null)
                {
                    // Service totals come from the receipt model as it stands; this method does
                    // not compute them.
                    tbServerTotal.Text = "合计:" + billsReceiptModel.ServerNumber.ToString();

                }
                TextBlock tbServerMoney = fixedPage.FindName("tbServerMoney") as TextBlock;
                if (tbServerMoney != null)
                {
                    tbServerMoney.Text = "金额:" + billsReceiptModel.ServerMoney.ToString();

                }
                #endregion

                #region 会员信息
                // With no member consumption data the whole member block is collapsed; otherwise
                // each row below is shown or hidden by its own site setting.
                if (billsReceiptModel.MemConsumption == null)
                {
                    Grid gd_HYXX = fixedPage.FindName("gd_HYXX") as Grid;
                    if (gd_HYXX != null)
                    {
                        gd_HYXX.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    //会员卡号
                    TextBlock tb_hykh = fixedPage.FindName("tb_hykh") as TextBlock;
                    if (tb_hykh != null)
                    {

                        string hyno = billsReceiptModel.MemConsumption.v_hy_no;
                        string isOpen = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue(ParameterValue.member_no_ishide_key, mac);
                        // When masking is on, only the first and last characters are kept:
                        // "AB1234" prints as "A**4", and a one-character number "A" prints as
                        // "A**A".
                        if (isOpen == "1")
                        {
                            if (!string.IsNullOrEmpty(hyno))
                            {
                                hyno = hyno.FirstOrDefault().ToString() + "**" + hyno.LastOrDefault().ToString();
                            }
                        }
                        tb_hykh.Text = billsReceiptModel.MemConsumption.v_hy_name + "  卡号:" + hyno + "  特约";
                    }
                    //积分
                    bool isAllowPrint = PublicInfoManager.GetParamSetting(ParameterValue.bill_jifen_is_print_key, mac); ;
                    // Points row: hidden when the setting is off; otherwise a null f_jifen prints
                    // as "0".
                    if (!isAllowPrint)
                    {
                        WrapPanel wp_jf = fixedPage.FindName("wp_jf") as WrapPanel;
                        if (wp_jf != null)
                        {
                            wp_jf.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tb_jf = fixedPage.FindName("tb_jf") as TextBlock;
                        if (tb_jf != null)
                        {
                            tb_jf.Text = billsReceiptModel.MemConsumption.f_jifen == null ? "0" : billsReceiptModel.MemConsumption.f_jifen.ToString();
                        }
                    }
                    //累计余额
                    bool isAllowPrintLeave = PublicInfoManager.GetParamSetting(ParameterValue.bill_yue_leiji_is_print_key, mac);
                    // The cumulative row prints f_sum_jifen, or "0" when it is null.
                    if (!isAllowPrintLeave)
                    {
                        WrapPanel wp_yeleiji = fixedPage.FindName("wp_yeleiji") as WrapPanel;
                        if (wp_yeleiji != null)
                        {
                            wp_yeleiji.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tb_yeleiji = fixedPage.FindName("tb_yeleiji") as TextBlock;
                        if (tb_yeleiji != null)
                        {
                            tb_yeleiji.Text = billsReceiptModel.MemConsumption.f_sum_jifen == null ? "0" : billsReceiptModel.MemConsumption.f_sum_jifen.ToString();
                        }
                    }
                    //当前余额
                    bool isAllowPrintCurrent = PublicInfoManager.GetParamSetting(ParameterValue.bill_yue_xianshn_is_print_key, mac);
                    if (!isAllowPrintCurrent)
                    {
                        WrapPanel wp_yexianhsi = fixedPage.FindName("wp_yexianhsi") as WrapPanel;
                        if (wp_yexianhsi != null)
                        {
                            wp_yexianhsi.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tb_yeXianshi = fixedPage.FindName("tb_yeXianshi") as TextBlock;
                        if (tb_yeXianshi != null)
                        {
                            // Nullable addition gives null if either value is null, so last 50 and
                            // total 30 print 80, but last 50 and a null total print 0.
                            decimal currentMoney = (billsReceiptModel.MemConsumption.f_last_total_money + billsReceiptModel.MemConsumption.f_total_money) == null ? 0 : (decimal)(billsReceiptModel.MemConsumption.f_last_total_money + billsReceiptModel.MemConsumption.f_total_money);
                            tb_yeXianshi.Text = currentMoney.ToString();
                        }
                    }
                    //锁定积分
                    bool isAllowPrintLockIntegeal = PublicInfoManager.GetParamSetting(ParameterValue.bill_suodingjf_is_print_key, mac);
                    // This row prints f_last_total_money alone, with null shown as 0.
                    if (!isAllowPrintLockIntegeal)
                    {
                        WrapPanel wp_suodingjifen = fixedPage.FindName("wp_suodingjifen") as WrapPanel;
                        if (wp_suodingjifen != null)
                        {
                            wp_suodingjifen.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        TextBlock tb_suodingjifen = fixedPage.FindName("tb_suodingjifen") as TextBlock;
                        if (tb_suodingjifen != null)
                        {
                            decimal lastMoney = billsReceiptModel.MemConsumption.f_last_total_money == null ? 0 : (decimal)billsReceiptModel.MemConsumption.f_last_total_money;
                            tb_suodingjifen.Text = lastMoney.ToString();
                        }
                    }
                }
                //余额
                bool yeVisible = PublicInfoManager.GetParamSettingDefault("bill_xianshi_yehj_key", "1");
                // The balance list is shown when its setting, read with fallback "1", is on and
                // the list has entries; lb_Balance must exist in the template once gd_Balance is
                // found.
                if ((yeVisible && billsReceiptModel.MemRemainingModelList != null && billsReceiptModel.MemRemainingModelList.Count > 0) || isVoid)
                {
                    Grid gd_Balance = fixedPage.FindName("gd_Balance") as Grid;
                    if (gd_Balance != null)
                    {
                        gd_Balance.Visibility = Visibility.Visible;
                        ListBox lb_Balance = fixedPage.FindName("lb_Balance") as ListBox;
                        lb_Balance.ItemsSource = billsReceiptModel.MemRemainingModelList;
                    }
                }
                #endregion

                #region 公司信息
                WrapPanel wp_companyTel = fixedPage.FindName("wp_companyTel") as WrapPanel;//公司电话
                WrapPanel wp_companyaddress = fixedPage.FindName("wp_companyaddress") as WrapPanel;//公司地址
                // With no company info, both the phone and address rows are collapsed.
                if (billsReceiptModel.ComplanyInfo == null)
                {
                    if (wp_companyTel != null)
                    {
                        wp_companyTel.Visibility = Visibility.Collapsed;
                    }
                    if (wp_companyaddress != null)
                    {
                        wp_companyaddress.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    bool isAllowPrintComanyaddr = PublicInfoManager.GetParamSetting(ParameterValue.bill_print_company_addr_is_allow, mac);
                    // The address row is hidden when the address is empty or its setting is off;
                    // wp_companyaddress is used here without a null check, so the template must
                    // contain it.
                    if (string.IsNullOrEmpty(billsReceiptModel.ComplanyInfo.v_company_address) || !isAllowPrintComanyaddr)
                    {
                        wp_companyaddress.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        TextBlock tb_companyAddr = fixedPage.FindName("tb_companyAddr") as TextBlock;
                        if (tb_companyAddr != null)
                        {
                            tb_companyAddr.Text = billsReceiptModel.ComplanyInfo.v_company_address;
                        }
                    }


                    //公司电话
                    bool isAllowprintCompanyphone = PublicInfoManager.GetParamSetting(ParameterValue.bill_print_company_phone_is_allow, mac);
                    // Same rule for the phone row, which also relies on wp_companyTel existing in
                    // the template.
                    if (string.IsNullOrEmpty(billsReceiptModel.ComplanyInfo.v_company_tel) || !isAllowprintCompanyphone)
                    {
                        wp_companyTel.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        TextBlock tb_companyTel = fixedPage.FindName("tb_companyTel") as TextBlock;
                        if (tb_companyTel != null)
                        {
                            tb_companyTel.Text = billsReceiptModel.ComplanyInfo.v_company_tel;
                        }
                    }
                }
                #endregion

                #region 公众号二维码

                // The QR image comes from a value held by PublicInfoManager rather than from the
                // bill, so every receipt shows the same image while it is set.
                if (PublicInfoManager.CurrentBillsORCodeImage != null)
                {
                    System.Windows.Controls.Image img_orcode = fixedPage.FindName("img_orcode") as System.Windows.Controls.Image;//前台二维码图片
                    if (img_orcode != null)
                    {
                        img_orcode.Visibility = Visibility.Visible;
                        img_orcode.Source = PublicInfoManager.CurrentBillsORCodeImage;
                    }
                }

                #endregion
                // Matches the 5000-unit page height set on the paginator and print ticket in
                // PrintGoodsReceipt.
                fixedPage.Height = 5000;
                #region 协议单位信息
                if (billsReceiptModel.ProtocolModel != null)
                {
                    Grid gd_xydw = fixedPage.FindName("gd_xydw") as Grid;
                    if (gd_xydw != null)
                    {
                        gd_xydw.Visibility = Visibility.Visible;
                    }
                    //协议单位名称
                    TextBlock tb_xydwmc = fixedPage.FindName("tb_xydwmc") as TextBlock;
                    if (tb_xydwmc != null)
                    {
                        tb_xydwmc.Text = billsReceiptModel.ProtocolModel.v_gzuname;
                    }
                    //余额
                    TextBlock tb_xydwye = fixedPage.FindName("tb_xydwye") as TextBlock;
                    if (tb_xydwye != null)
                    {
                        // When protocol-unit data is present, f_xy_money must have a value,
                        // because Value on null throws.
                        tb_xydwye.Text = billsReceiptModel.ProtocolModel.f_xy_money.Value.ToString();
                    }
                }
                #endregion
                #endregion
                // This is the only place a page is added to o, so every early exit above leaves
                // the document without pages.
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(fixedPage);
                o.Pages.Add(pageContent);

            }
        }
    }
    
}
