/*
 * Prints a service receipt for a list of prestore items on the printer set up for the room's area
 * at this site. UpClockPrint returns at once and queues its work on the WPF dispatcher. There it
 * looks up the printer parameters for the room and the site number, which the static constructor
 * resolves once from the machine's MAC address. When printing is enabled, TryPrint sizes a
 * FixedDocument for a 58 mm or 80 mm roll and filters the items through SelectPaPrestoreItem.
 * BillPrintManage then fills one page from a XAML template, and TryPrint queues one DoPrint per
 * copy. DoPrint resolves the print queue from the static PrintName, which TryPrint and each queued
 * copy write before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Common;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.BellSendClockPrintManager.BellUpClockPrint
{
    /// <summary>
    /// 服务商联打印模块
    /// </summary>
    public partial class BellUpClockPrintManage
    {

        #region 单例实现
        /// <summary>
        /// Created once by the static constructor and returned by Instance; since PrintName and
        /// siteNo are static, every instance, including ones made through the public constructor,
        /// shares them.
        /// </summary>
        private static readonly BellUpClockPrintManage _BellUpClockPrintManage;
        /// <summary>
        /// 获取单实例对象
        /// </summary>
        public static BellUpClockPrintManage Instance
        {
            get { return _BellUpClockPrintManage; }
        }
        #endregion
        /// <summary>
        /// Printer name shared by all calls: BillPrintManage reads it for page margins and DoPrint
        /// for the print queue, so overlapping print requests see whichever name was written last.
        /// </summary>
        static string PrintName = "";
        /// <summary>
        /// Site number for this machine, used as the site key in every parameter lookup below; it
        /// is set once and kept for the life of the process.
        /// </summary>
        static string siteNo;
        /// <summary>
        /// 构造方法
        /// </summary>
        public BellUpClockPrintManage()
        {
        }
        /// <summary>
        /// Runs once before the class is first used, so the MAC lookup and site resolution happen a
        /// single time and a later change of network card or site mapping is not picked up until
        /// restart.
        /// </summary>
        static BellUpClockPrintManage()
        {
            _BellUpClockPrintManage = new BellUpClockPrintManage();
            siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        }

        /// <summary>
        /// The body runs later on the UI dispatcher, so the FixedPage, DocumentViewer and
        /// PrintDialog built further down are created on the UI thread. Nothing is printed when
        /// roomModel is null or no parameter row is found, and the caller gets no result either
        /// way.
        /// </summary>
        public void UpClockPrint(string ddNo, List<bill_prestore_item> prestoreList, base_room_Info roomModel, base_hand_info handModel)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    base_hand_type_parameter zhuguanTaiParam = null;
                    if (roomModel == null)
                    {
                        return;
                    }
                    // Looks up parameters by the room's i_czqy_pk and this site's number; if
                    // i_czqy_pk has no value, .Value throws and the catch below logs it instead of
                    // printing.
                    zhuguanTaiParam = HandManager.Instance.GetMACHandTypeParameterModel(roomModel.i_czqy_pk.Value, BellUpClockPrintManage.siteNo, 1);
                    if (zhuguanTaiParam == null)
                    {
                        return;
                    }
                    // All three conditions must hold: printer type 1, a non-empty printer name and
                    // a copy count above zero. A null i_printer_amount makes the lifted comparison
                    // false, so the .Value passed on below always has a value.
                    if (zhuguanTaiParam.i_printer_type == 1 && !(string.IsNullOrEmpty(zhuguanTaiParam.v_printer_name)) && zhuguanTaiParam.i_printer_amount > 0)
                    {
                        // 58 mm is the default; only i_printer_selsect_page equal to 1 switches to
                        // 80 mm, and any other value, including null, keeps 58 mm.
                        EPrintType type = EPrintType.Report_58;
                        ////打印模式（1：80mm；2：58mm）
                        if (zhuguanTaiParam.i_printer_selsect_page == 1)
                        {
                            type = EPrintType.Report_80;
                        }
                        TryPrint(ddNo, prestoreList, roomModel, handModel, zhuguanTaiParam.v_printer_name, zhuguanTaiParam.i_printer_amount.Value, type);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup or from queuing the print is logged with the
                    // method name, and nothing is rethrown to the dispatcher.
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), "服务商联打印UpClockPrint" + ex.Message);
                }
            }));
        }
        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="ddNo"></param>
        /// <param name="prestoreList"></param>
        /// <param name="roomModel"></param>
        /// <param name="handModel"></param>
        /// <param name="printerName"></param>
        /// <param name="printAmount"></param>
        /// <param name="type"></param>
        private static void TryPrint(string ddNo, List<bill_prestore_item> prestoreList, base_room_Info roomModel, base_hand_info handModel, string printerName, int printAmount, EPrintType type)
        {
            try
            {
                // Set before BillPrintManage runs, because that method reads PrintName to pick the
                // page margins.
                PrintName = printerName;

                FixedDocument fixedDoc = new FixedDocument();
                DocumentViewer viewerShow = new DocumentViewer();
                PrintDialog pdlg = new PrintDialog();

                // Widths convert millimetres to WPF units at 96 per inch: 58 / 25.4 * 96 ≈ 219.2
                // and 80 / 25.4 * 96 ≈ 302.4. The fixed height of 5000 units gives one long page,
                // so a roll receipt never splits.
                if (type == EPrintType.Report_58)
                {
                    fixedDoc.DocumentPaginator.PageSize = new Size(58 / 25.4 * 96, 5000);
                    viewerShow.Width = 58 / 25.4 * 96;
                    viewerShow.Height = 5000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(58 / 25.4 * 96, 5000);
                }
                else
                {
                    fixedDoc.DocumentPaginator.PageSize = new Size(80 / 25.4 * 96, 5000);
                    viewerShow.Width = 80 / 25.4 * 96;
                    viewerShow.Height = 5000;
                    pdlg.PrintTicket.PageMediaSize = new PageMediaSize(80 / 25.4 * 96, 5000);
                }

                // The document, viewer and dialog are already built, but with no items the method
                // returns without printing anything.
                if (prestoreList == null || prestoreList.Count == 0)
                {
                    return;
                }

                // Only items that pass the filter are printed; if none pass, no page is built and
                // no job is queued.
                List<bill_prestore_item> prestoreListy = SelectPaPrestoreItem(prestoreList);
                if (prestoreListy != null && prestoreListy.Count > 0)
                {
                    // Adds at most one page to fixedDoc. If the template fails to load or an
                    // exception is logged inside, the document keeps no page.
                    BillPrintManage(ddNo, prestoreListy, roomModel, handModel, ref fixedDoc, type);

                    // The viewer holds the document, and the paginator for each copy is taken from
                    // it below.
                    viewerShow.Document = fixedDoc;

                    for (int i = 0; i < printAmount; i++)
                    {
                        // One print call is queued per copy, so printAmount 3 queues three jobs of
                        // the same paginator. They run after this method returns, and each one
                        // sets the static PrintName back to this call's printer before DoPrint.
                        DocumentPaginator paginator = viewerShow.Document.DocumentPaginator;
                        Application.Current.Dispatcher.BeginInvoke((Action)(() => { PrintName = printerName; DoPrint(pdlg, paginator); }));
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs failures from sizing, filtering or page building; queued copies that
                // already started are not affected.
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), "服务商联打印TryPrint" + ex.Message);
            }

        }

        private delegate void FuncCall(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// Runs as a queued dispatcher callback, so it reads PrintName at that moment. If no queue
        /// matches that name, this copy is dropped without a log entry.
        /// </summary>
        private static void DoPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            PrintQueue printQueue = VallaNia.Common.PublicInfoManager.GetPrintQueue(PrintName);
            if (printQueue == null)
            {
                return;
            }
            // All copies from one TryPrint call share this PrintDialog, so each DoPrint sets its
            // queue again just before its own print call.
            pdlg.PrintQueue = printQueue;
            // The actual PrintDocument call is queued once more, so it runs after the work already
            // waiting on the dispatcher. It uses the dialog and paginator captured here.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    // The string is the job description that the print queue shows for this job.
                    pdlg.PrintDocument(paginator, "打印小票");
                }
                catch (TargetInvocationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), "消费小票TryPrint" + ex.Message);
                }
                catch (AccessViolationException ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), "消费小票TryPrint" + ex.Message);
                }
                catch (Exception ex)
                {
                    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), "消费小票TryPrint" + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Keeps, in their original order, only the items whose i_item_classify and i_ydc both
        /// equal 0. For example, items with values (0,0), (1,0) and (0,1) leave just the first.
        /// Null or empty input gives an empty list, never null.
        /// </summary>
        private static List<bill_prestore_item> SelectPaPrestoreItem(List<bill_prestore_item> prestoreList)
        {
            List<bill_prestore_item> prestoreListy = new List<bill_prestore_item>();
            if (prestoreList == null || prestoreList.Count == 0)
            {
                return prestoreListy;
            }
            foreach (bill_prestore_item item in prestoreList)
            {
                if (item.i_item_classify == 0 && item.i_ydc == 0)
                {
                    prestoreListy.Add(item);
                }
            }
            return prestoreListy;
        }

        /// <summary>
        /// Loads the receipt template and fills its header, item list and footer from the arguments
        /// and the site's settings. It then appends the page to fixedDoc. Exceptions are logged,
        /// and in that case no page is added.
        /// </summary>
        private static void BillPrintManage(string ddNo, List<bill_prestore_item> prestoreList, base_room_Info roomModel, base_hand_info handModel, ref FixedDocument fixedDoc, EPrintType type)
        {
            try
            {
                //小票模板                              
                Uri uri = null;
                // Starts with the 58 mm template; only Report_80 swaps in the 80 mm one, matching
                // the page size TryPrint chose.
                uri = new Uri("/VallaNia;component/Modules/BellSendClockPrintManager/BellSendClockBillsReceipt_58.xaml", UriKind.Relative);

                if (type == EPrintType.Report_80)
                {
                    uri = new Uri("/VallaNia;component/Modules/BellSendClockPrintManager/BellSendClockBillsReceipt_80.xaml", UriKind.Relative);
                }

                // LoadComponent builds a new element tree on each call, so every receipt gets its
                // own page. If the resource's root isn't a FixedPage, the cast yields null and
                // nothing is added.
                FixedPage fixedPage = Application.LoadComponent(uri) as FixedPage;

                if (fixedPage != null)
                {
                    //边距设置
                    fixedPage.Margin = VallaNia.Common.PublicInfoManager.GetPrintThickNess(PrintName, 0);

                    #region （0）小票头
                    // Declared here so the footer section can reuse it. It stays null when the
                    // template has no txt_title1, and then the footer hides address and phone even
                    // if shop info exists.
                    sys_shop_reg_info sys_shop_reg_info = null;
                    TextBlock txt_title1 = fixedPage.FindName("txt_title1") as TextBlock;
                    if (txt_title1 != null)
                    {
                        sys_shop_reg_info = SoftShopManagement.Instance.GetShopInfoModel();
                        if (sys_shop_reg_info != null)
                        {
                            // The title is the shop name with the receipt suffix appended; without
                            // shop info only the suffix is shown.
                            txt_title1.Text = sys_shop_reg_info.v_shop_name + "打印小票";
                        }
                        else
                        {
                            txt_title1.Text = "打印小票";
                        }
                    }

                    #endregion

                    #region (0)房间信息
                    if (roomModel != null)
                    {
                        // The room name is shown only when the ShuiWu_RoomIsOpen setting is on for
                        // this site; otherwise the panel keeps the visibility set in the template.
                        bool xianshi = PublicInfoManager.GetParamSettingDefault("ShuiWu_RoomIsOpen", siteNo);
                        if (xianshi)
                        {
                            WrapPanel pnlShowdeskNo = fixedPage.FindName("pnlShowdeskNo") as WrapPanel;
                            if (pnlShowdeskNo != null)
                            {
                                pnlShowdeskNo.Visibility = Visibility.Visible;
                                TextBlock txtActualDinner = fixedPage.FindName("txtActualDinner") as TextBlock;
                                if (txtActualDinner != null)
                                {
                                    txtActualDinner.Text = roomModel.v_name;
                                }
                            }
                        }
                    }
                    #endregion

                    #region （2）手牌信息

                    if (handModel != null)
                    {
                        // Same rule for the hand number, switched by ShuiWu_HandIsOpen.
                        bool xianshi = PublicInfoManager.GetParamSettingDefault("ShuiWu_HandIsOpen", siteNo);
                        if (xianshi)
                        {
                            WrapPanel pnlShowHandNo = fixedPage.FindName("pnlShowHandNo") as WrapPanel;
                            if (pnlShowHandNo != null)
                            {
                                pnlShowHandNo.Visibility = Visibility.Visible;
                                TextBlock txt_no = fixedPage.FindName("txt_no") as TextBlock;
                                if (txt_no != null)
                                {
                                    txt_no.Text = handModel.v_no;
                                }
                            }
                        }
                    }

                    #endregion

                    #region （3）账单头-单号
                    // When ShowDDNo is off, the whole bill-number row is collapsed rather than
                    // left empty.
                    bool isShowBillNo = VallaNia.Common.PublicInfoManager.GetParamSetting("ShowDDNo", siteNo);
                    if (isShowBillNo)
                    {
                        TextBlock txt_vNo = fixedPage.FindName("txt_vNo") as TextBlock;
                        if (txt_vNo != null) txt_vNo.Text = ddNo;
                    }
                    else
                    {
                        WrapPanel wrpBillNo = fixedPage.FindName("Wrap_showdeno") as WrapPanel;
                        if (wrpBillNo != null)
                        {
                            wrpBillNo.Visibility = Visibility.Collapsed;
                        }
                    }
                    #endregion

                    #region （3）账单头-开单员
                    bool isShowBillKDY = VallaNia.Common.PublicInfoManager.GetParamSetting("ShowKDY", siteNo);
                    if (isShowBillKDY)
                    {
                        TextBlock txt_staff_nick_pk = fixedPage.FindName("txt_staff_nick_pk") as TextBlock;
                        // Index 0 is always present here, because TryPrint only calls this method
                        // with a non-empty filtered list; the operator name comes from the first
                        // item only.
                        if (txt_staff_nick_pk != null) txt_staff_nick_pk.Text = prestoreList[0].v_operator_name;
                    }
                    else
                    {
                        WrapPanel txtNowStaffName = fixedPage.FindName("txtNowStaffName") as WrapPanel;
                        if (txtNowStaffName != null)
                        {
                            txtNowStaffName.Visibility = Visibility.Collapsed;
                        }
                    }
                    #endregion

                    #region （3）账单头-账单时间

                    // The time printed is the moment the page is built, not a time stored on the
                    // items.
                    bool isShowBillTime = VallaNia.Common.PublicInfoManager.GetParamSetting("ShowTime", siteNo);
                    if (isShowBillTime)
                    {
                        TextBlock txtSaleTime = fixedPage.FindName("txt_v_biil_time") as TextBlock;
                        if (txtSaleTime != null) txtSaleTime.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    }
                    else
                    {
                        WrapPanel txtIpadName = fixedPage.FindName("txtIpadName") as WrapPanel;
                        if (txtIpadName != null)
                        {
                            txtIpadName.Visibility = Visibility.Collapsed;
                        }
                    }
                    #endregion

                    #region （5）账单内容



                    // One receipt row model is built per filtered item, in list order, and these
                    // rows feed both the totals and the list control.
                    List<BillsReceiptItemModel> billItemList = new List<BillsReceiptItemModel>();

                    if (prestoreList != null && prestoreList.Count > 0)
                    {
                        foreach (bill_prestore_item item in prestoreList)
                        {
                            BillsReceiptItemModel cmcmc = new BillsReceiptItemModel();
                            // Status 2 and 1 add a prefix; GetValueOrDefault turns null into 0,
                            // which adds none. The name is changed on the item object itself, so
                            // the caller's items keep the prefix; printing the same item again
                            // would show it twice.
                            if (item.i_status.GetValueOrDefault() == 2)
                            {

                                item.v_item_name = "(赠" + item.v_item_name;
                            }
                            if (item.i_status.GetValueOrDefault() == 1)
                            {
                                item.v_item_name = "(免" + item.v_item_name;
                            }
                            cmcmc.PrestoreItem = item;
                            cmcmc.GuestNames = "";
                            cmcmc.EmpServiceStatusList = new List<EmpServiceStatus>();
                            EmpServiceStatus cc = null;

                            // Numbers and names are paired by position, and empty numbers are
                            // skipped without breaking the pairing. For example, "01,,03" with
                            // "A,B,C" gives 01/A and 03/C. If names has fewer entries than nos,
                            // the index error reaches the outer catch and no page is built.
                            if (item.v_no_specify_guest_no != null && item.v_no_specify_guest_name != null)
                            {
                                string[] nos = item.v_no_specify_guest_no.Split(',');
                                string[] names = item.v_no_specify_guest_name.Split(',');
                                string[] status = item.v_no_specify_guest_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }
                                    // Every person on the item gets the same status, the item's
                                    // v_waiter_status.
                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }
                            // The specified, overtime, call, select and add-bell groups follow the
                            // same pairing, appended after the previous group in this order.
                            if (item.v_specify_guest_no != null && item.v_specify_guest_name != null)
                            {
                                string[] nos = item.v_specify_guest_no.Split(',');
                                string[] names = item.v_specify_guest_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }
                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }
                            if (item.v_overtime_no != null && item.v_overtime_name != null)
                            {
                                string[] nos = item.v_overtime_no.Split(',');
                                string[] names = item.v_overtime_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }

                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }
                            if (item.v_call_clock_no != null && item.v_call_clock_name != null)
                            {
                                string[] nos = item.v_call_clock_no.Split(',');
                                string[] names = item.v_call_clock_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }

                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }
                            if (item.v_select_clock_no != null && item.v_select_clock_name != null)
                            {
                                string[] nos = item.v_select_clock_no.Split(',');
                                string[] names = item.v_select_clock_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }

                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }
                            if (item.v_addbell_clock_no != null && item.v_addbell_clock_name != null)
                            {
                                string[] nos = item.v_addbell_clock_no.Split(',');
                                string[] names = item.v_addbell_clock_name.Split(',');
                                for (int i = 0; i < nos.Length; i++)
                                {
                                    if (string.IsNullOrEmpty(nos[i]))
                                    {
                                        continue;
                                    }

                                    cc = new EmpServiceStatus();
                                    cc.EmpNo = nos[i];
                                    cc.EmpName = names[i];
                                    cc.EmpStatus = item.v_waiter_status;
                                    cmcmc.EmpServiceStatusList.Add(cc);
                                }
                            }

                            // GuestNames joins each group's raw comma-separated names, the status
                            // and two spaces; for example, "A,B" with status "S" adds "A,BS  ".
                            // Unlike the groups below, this one has no length check, so an empty
                            // string still adds the status.
                            if (item.v_no_specify_guest_name != null)
                            {
                                cmcmc.GuestNames += item.v_no_specify_guest_name + item.v_waiter_status + "  ";
                            }

                            if (item.v_specify_guest_name != null && item.v_specify_guest_name.Length > 0)
                            {
                                cmcmc.GuestNames += item.v_specify_guest_name + item.v_waiter_status + "  ";
                            }

                            if (item.v_overtime_name != null && item.v_overtime_name.Length > 0)
                            {
                                cmcmc.GuestNames += item.v_overtime_name + item.v_waiter_status + "  ";
                            }
                            if (item.v_call_clock_name != null && item.v_call_clock_name.Length > 0)
                            {
                                cmcmc.GuestNames += item.v_call_clock_name + item.v_waiter_status + "  ";
                            }

                            if (item.v_select_clock_name != null && item.v_select_clock_name.Length > 0)
                            {
                                cmcmc.GuestNames += item.v_select_clock_name + item.v_waiter_status + "  ";
                            }

                            if (item.v_addbell_clock_name != null && item.v_addbell_clock_name.Length > 0)
                            {
                                cmcmc.GuestNames += item.v_addbell_clock_name + item.v_waiter_status + "  ";
                            }

                            billItemList.Add(cmcmc);
                        }
                    }

                    //合计数量
                    TextBlock txtTotalAmount = fixedPage.FindName("txtTotalAmount") as TextBlock;
                    if (txtTotalAmount != null)
                    {
                        // Totals cover only the filtered items. A null f_amount or f_total_money
                        // makes .Value throw, and the outer catch then discards the whole page.
                        txtTotalAmount.Text = "数量：" + billItemList.Sum(p => p.PrestoreItem.f_amount.Value).ToString();
                    }
                    //合计金额
                    TextBlock txtTotalMoney = fixedPage.FindName("txtTotalMoney") as TextBlock;
                    if (txtTotalMoney != null)
                    {
                        txtTotalMoney.Text = "金额：" + billItemList.Sum(p => p.PrestoreItem.f_total_money.Value).ToString();
                    }

                    //赠送
                    StackPanel pnlGiveAwayRoot = fixedPage.FindName("pnlGiveAwayRoot") as StackPanel;
                    // The give-away panel, the price grid and the empty-list grid are always
                    // hidden on this receipt.
                    if (pnlGiveAwayRoot != null)
                        pnlGiveAwayRoot.Visibility = Visibility.Collapsed;
                    //菜品的价格
                    Grid grvShow = fixedPage.FindName("grvShow") as Grid;
                    if (grvShow != null)
                        grvShow.Visibility = Visibility.Collapsed;

                    //账单上有商品的列表
                    Grid I_KRows_GridL = fixedPage.FindName("I_KRows_GridL") as Grid;
                    //账单上没有商品的列表
                    Grid I_KRows_Grid = fixedPage.FindName("I_KRows_Grid") as Grid;
                    if (I_KRows_Grid != null)
                        I_KRows_Grid.Visibility = Visibility.Collapsed;
                    //商品的列表

                    ListBox itItemList = fixedPage.FindName("itItemList") as ListBox;
                    // Through TryPrint the list is never empty here, so the item list is bound;
                    // the collapse branch applies only to other callers.
                    if (prestoreList == null || prestoreList.Count == 0)
                    {
                        if (I_KRows_GridL != null)
                            I_KRows_GridL.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (itItemList != null) itItemList.ItemsSource = billItemList;
                    }
                    #endregion


                    #region （9）账单尾-底部小票二维码、地址、店铺电话
                    WrapPanel wrapCompanyAdress = fixedPage.FindName("wrapCompanyAdress") as WrapPanel;
                    WrapPanel wrapPhoneInfo = fixedPage.FindName("wrapPhoneInfo") as WrapPanel;
                    // The footer depends on the shop info read for the title: without it both the
                    // address and phone rows are collapsed.
                    if (sys_shop_reg_info == null)
                    {
                        if (wrapCompanyAdress != null) wrapCompanyAdress.Visibility = Visibility.Collapsed;
                        if (wrapPhoneInfo != null) wrapPhoneInfo.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Each row is shown only when its setting is on and the shop field is
                        // non-empty; otherwise that row is collapsed.
                        bool showAddress = PublicInfoManager.GetParamSetting("ShuiWu_IsShowAdress", siteNo);
                        if (string.IsNullOrEmpty(sys_shop_reg_info.v_shop_address) || !showAddress)
                        {
                            wrapCompanyAdress.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            TextBlock txtCompanyAddress = fixedPage.FindName("txtCompanyAddress") as TextBlock;
                            if (txtCompanyAddress != null)
                            {
                                txtCompanyAddress.Text = sys_shop_reg_info.v_shop_address;
                            }
                        }
                        bool showTel = PublicInfoManager.GetParamSetting("ShuiWu_IsShowPhone", siteNo);
                        if (string.IsNullOrEmpty(sys_shop_reg_info.v_shop_telphone) || !showTel)
                        {
                            wrapPhoneInfo.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            TextBlock txtShopTelphone = fixedPage.FindName("txtShopTelphone") as TextBlock;
                            if (txtShopTelphone != null)
                            {
                                txtShopTelphone.Text = sys_shop_reg_info.v_shop_telphone;
                            }
                        }
                    }
                    // The code image comes from a shared property and is shown only while it is
                    // set; otherwise the image keeps the visibility set in the template.
                    if (PublicInfoManager.CurrentBillsORCodeImage != null)
                    {
                        Image imgBillsPhysics = fixedPage.FindName("imgBillsPhysics") as Image;
                        if (imgBillsPhysics != null)
                        {
                            imgBillsPhysics.Visibility = Visibility.Visible;
                            imgBillsPhysics.Source = PublicInfoManager.CurrentBillsORCodeImage;
                        }
                    }
                    #endregion

                    //将账单小票组合成文档
                    PageContent page = new PageContent();
                    // TryPrint passes a new FixedDocument, so this page becomes its only page.
                    page.Child = fixedPage;
                    fixedDoc.Pages.Add(page);
                }
            }
            catch (Exception ex)
            {
                // The stack trace is logged as well as the message. fixedDoc is returned without a
                // page, and TryPrint still continues to its print loop.
                QuaviNex.Log.LogHelper.WriteInfoLog(typeof(BellUpClockPrintManage), ex.Message + "," + "  " + ex.StackTrace);
            }

        }


    }
}
