/*
 * Prints an add-clock slip for one prestored bill item on a receipt printer, and can mark it as a
 * reprint. The public entry checks a site-level switch and posts the work to the WPF dispatcher.
 * StartPrint reads the printer name, copy count and paper width from site settings. PrintBill then
 * collects order, company, shop, QR-code, protocol and member data into a BillsReceiptModel, fills
 * a XAML fixed page with it, and queues each copy back onto the dispatcher to go to the named
 * print queue. Static fields carry the site number, printer name and bill number between these
 * steps, so PrintBill must set the printer name before BuildPage and PrintDocument read it.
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
using VallaNia.Common;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using VallaNia.Models.Model;
using static VallaNia.Models.Model.EnumManager;

namespace VallaNia.Modules.AddClockPrintManager.AddClockPrint
{

    #region  单据 - 加钟单、加钟追打单
    /// <summary>
    /// Every method and field here is static, so all callers share the same printer name and bill
    /// number. The site number is computed once, from the machine's MAC address, when the class is
    /// first used, and it keys every settings lookup below.
    /// </summary>
    public class AddClockPrintManage
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        private static string printName = string.Empty;
        /// <summary>
        /// 当前单号
        /// </summary>
        private static string currentBillsNo;
        /// <summary>
        /// 站点编号
        /// </summary>
        private static string siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

        /// <summary>
        /// 单据打印加钟单
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="isReprint">是否补打</param>
        public static void AddClockPrint(bill_prestore_item prestoreItemModel, bool isReprint = false)
        {
            // The switch is read per site; a value that converts to 0 turns printing off and
            // nothing is queued.
            string printSwitch = PublicInfoManager.GetParamSettingValue("系统参数_业务编码", siteNo);
            if (GarviTro.Common.DataExtensions.ConvertStringToInt(printSwitch) == 0)
            {
                return;
            }
            // Printing is posted asynchronously at Normal priority, so this method returns before
            // any setting is read or any page is built, and the caller gets no result or error
            // back.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => StartPrint(prestoreItemModel, isReprint)));
        }

        /// <summary>
        /// 读取打印参数并开始打印
        /// </summary>
        private static void StartPrint(bill_prestore_item prestoreItemModel, bool isReprint)
        {
            // Nothing is printed without a configured printer name; the name goes on to PrintBill,
            // which stores it for margins and queue lookup.
            string printerName = PublicInfoManager.GetParamSettingValue("陪同单打印_机器名称", siteNo);
            if (string.IsNullOrEmpty(printerName))
            {
                return;
            }

            int printCount = 0;
            string printCountValue = PublicInfoManager.GetParamSettingValue("陪同单打印_打印份数", siteNo);
            // A missing or non-numeric copy count leaves printCount at 0, which stops printing
            // just as any negative value does.
            int.TryParse(printCountValue, out printCount);
            if (printCount <= 0)
            {
                return;
            }

            // Paper setting 1 selects the 80 layout; 0, any other number or an unparsable value
            // falls back to the 58 layout.
            EPrintType printType = EPrintType.Report_58;
            string paperValue = PublicInfoManager.GetParamSettingValue("陪同单打印_纸张规格", siteNo);
            int paper = 0;
            int.TryParse(paperValue, out paper);
            if (paper == 1)
            {
                printType = EPrintType.Report_80;
            }

            // At this point the printer name is set, the copy count is at least 1 and the layout
            // is chosen.
            PrintBill(prestoreItemModel, printerName, printCount, printType, isReprint);
        }

        /// <summary>
        /// 重新绘制布局 - 打印
        /// </summary>
        private static void PrintBill(bill_prestore_item prestoreItem, string printerName, int printCount, EPrintType printType, bool isReprint)
        {
            // Stored first because BuildPage looks up margins by this name and PrintDocument later
            // looks up the queue by it.
            printName = printerName;
            // A null model means no order exists for the item's bill number, so no page is built.
            BillsReceiptModel receiptModel = GetReceiptModel(prestoreItem, prestoreItem.v_bills_no);
            if (receiptModel == null)
            {
                return;
            }

            // The viewer only hosts the finished document so its paginator can be handed to the
            // print calls.
            FixedDocument fixedDocument = new FixedDocument();
            DocumentViewer documentViewer = new DocumentViewer();
            PrintDialog printDialog = new PrintDialog();

            // Width depends only on the paper type. Height is fixed at 5000 so a long slip fits on
            // one page, and the same size goes to the paginator, the viewer and the print ticket
            // so they agree.
            double pageWidth = printType == EPrintType.Report_58 ? 219.21259842519686 : 302.3622047244095;
            fixedDocument.DocumentPaginator.PageSize = new Size(pageWidth, 5000d);
            documentViewer.Width = pageWidth;
            documentViewer.Height = 5000d;
            printDialog.PrintTicket.PageMediaSize = new PageMediaSize(pageWidth, 5000d);

            // BuildPage adds exactly one page; if the template does not load as a FixedPage, the
            // document stays empty.
            BuildPage(ref fixedDocument, printType, receiptModel, isReprint, prestoreItem);
            documentViewer.Document = fixedDocument;

            // Each copy is a separate dispatcher call and so a separate print job, all sharing one
            // dialog and paginator; a copy count of 3 posts three PrintDocument calls.
            for (int i = 0; i < printCount; i++)
            {
                // The dialog is passed as the first argument and the array supplies the paginator,
                // so PrintDocument receives them as its two parameters in that order.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new PrintDocumentHandler(PrintDocument), printDialog, new object[] { documentViewer.Document.DocumentPaginator });
            }
        }

        /// <summary>
        /// 开始打印
        /// </summary>
        /// <param name="pdlg"></param>
        /// <param name="paginator"></param>
        private static void PrintDocument(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // The queue is resolved when the posted call runs; if no queue matches the stored
            // printer name, that copy is skipped without a log entry.
            PrintQueue printQueue = PublicInfoManager.GetPrintQueue(printName);
            if (printQueue == null)
            {
                return;
            }
            pdlg.PrintQueue = printQueue;
            // The actual print is posted once more, after the queue has been assigned. Exceptions
            // from printing are only logged, never rethrown, so one failed copy does not stop the
            // copies queued after it.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The second argument is the job description shown in the print queue.
                    pdlg.PrintDocument(paginator, "ZenrarenCZPrinter报表");
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    LogHelper.WriteInfoLog(typeof(AddClockPrintManage), "【陪同单】:" + e.Message);
                }
                catch (AccessViolationException ex)
                {
                    LogHelper.WriteInfoLog(typeof(AddClockPrintManage), "【陪同单】:" + ex.Message);
                }
                catch (System.Exception ex)
                {
                    LogHelper.WriteInfoLog(typeof(AddClockPrintManage), "【陪同单】:" + ex.Message);
                }
            }), new object[0]);
        }

        /// <summary>
        /// Matches PrintDocument's signature so it can be invoked through Dispatcher.BeginInvoke
        /// with typed arguments.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);

        /// <summary>
        /// 获取打印内容
        /// </summary>
        /// <param name="prestoreItem"></param>
        /// <param name="billsNo"></param>
        /// <returns></returns>
        private static BillsReceiptModel GetReceiptModel(bill_prestore_item prestoreItem, string billsNo)
        {
            // Stored in the shared static bill number before any lookup, even when the order turns
            // out to be missing.
            currentBillsNo = billsNo;
            var billsReceiptModel = new BillsReceiptModel();

            // 根据账单号获取开单数据
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(billsNo);
            var items = new List<bill_prestore_item>();
            if (order == null)
            {
                // With no order the whole print is dropped; the item is added only after this
                // check.
                return null;
            }
            // Only the single item passed in is printed, so each of the three lists below ends
            // with at most one entry.
            items.Add(prestoreItem);

            var goodsItems = new List<BillsReceiptItemModel>();
            var serverItems = new List<BillsReceiptItemModel>();
            var packageItems = new List<BillsReceiptItemModel>();

            foreach (var item in items)
            {
                var instance = new BillsReceiptItemModel();
                // Statuses 2 and 1 prefix the item name. This changes the caller's own object, so
                // building a model twice from the same item adds the prefix twice.
                if (item.i_status.GetValueOrDefault() == 2)
                {
                    item.v_item_name = "打印 - " + item.v_item_name;
                }
                if (item.i_status.GetValueOrDefault() == 1)
                {
                    item.v_item_name = "退 - " + item.v_item_name;
                }
                instance.PrestoreItem = item;
                instance.GuestNames = "";
                // The six staff roles below each pair a comma-separated number list with its name
                // list; the status text passed is always empty.
                instance.EmpServiceStatusList = new List<EmpServiceStatus>();

                // 非指定
                AddEmpServiceStatus(instance, item.v_no_specify_guest_no, item.v_no_specify_guest_name, "");
                // 指定
                AddEmpServiceStatus(instance, item.v_specify_guest_no, item.v_specify_guest_name, "");
                // 加时
                AddEmpServiceStatus(instance, item.v_overtime_no, item.v_overtime_name, "");
                // 点钟
                AddEmpServiceStatus(instance, item.v_call_clock_no, item.v_call_clock_name, "");
                // 点钟选择
                AddEmpServiceStatus(instance, item.v_select_clock_no, item.v_select_clock_name, "");
                // 加钟
                AddEmpServiceStatus(instance, item.v_addbell_clock_no, item.v_addbell_clock_name, "");

                // 服务人员姓名
                if (item.v_no_specify_guest_name != null)
                {
                    // Names are joined with a comma after each one, so non-specified "A" plus
                    // overtime "B" gives "A,B,". This first field is checked for null only; the
                    // others are checked for null or empty.
                    instance.GuestNames = instance.GuestNames + item.v_no_specify_guest_name + ",";
                }
                if (!string.IsNullOrEmpty(item.v_specify_guest_name))
                {
                    instance.GuestNames = instance.GuestNames + item.v_specify_guest_name + ",";
                }
                if (!string.IsNullOrEmpty(item.v_overtime_name))
                {
                    instance.GuestNames = instance.GuestNames + item.v_overtime_name + ",";
                }
                if (!string.IsNullOrEmpty(item.v_call_clock_name))
                {
                    instance.GuestNames = instance.GuestNames + item.v_call_clock_name + ",";
                }
                if (!string.IsNullOrEmpty(item.v_select_clock_name))
                {
                    instance.GuestNames = instance.GuestNames + item.v_select_clock_name + ",";
                }
                if (!string.IsNullOrEmpty(item.v_addbell_clock_name))
                {
                    instance.GuestNames = instance.GuestNames + item.v_addbell_clock_name + ",";
                }
                // When no role had a name, the slip shows "无" instead of a blank.
                if (string.IsNullOrEmpty(instance.GuestNames))
                {
                    instance.GuestNames = "无";
                }

                // 项目分类 0=钟房 1=商品 2=套餐
                if (item.i_item_classify == 0)
                {
                    // Classification 0 goes to the service list, 1 to goods and 2 to packages. Any
                    // other value, or a null classification, keeps the item out of all three lists
                    // and out of every total.
                    serverItems.Add(instance);
                }
                else if (item.i_item_classify.GetValueOrDefault() == 1)
                {
                    goodsItems.Add(instance);
                }
                else if (item.i_item_classify.GetValueOrDefault() == 2)
                {
                    packageItems.Add(instance);
                }
            }

            billsReceiptModel.BillGoodsOrderItems = goodsItems;
            billsReceiptModel.BillServerOrderItems = serverItems;
            billsReceiptModel.BillPackageOrderItems = packageItems;

            // Totals skip status-1 items, so a refunded line is listed but adds nothing. A service
            // item with amount 1 and money 88 gives ServerMoney 88 at status 0, and 0 at status 1.
            // Each counted item must have money and amount values.
            billsReceiptModel.GoodsMoney = goodsItems.Where(IsNotCancelled).Sum(o => o.PrestoreItem.f_total_money.Value);
            billsReceiptModel.ServerMoney = serverItems.Where(IsNotCancelled).Sum(o => o.PrestoreItem.f_total_money.Value);
            billsReceiptModel.GoodsNumber = goodsItems.Where(IsNotCancelled).Sum(o => o.PrestoreItem.f_amount.Value);
            billsReceiptModel.ServerNumber = serverItems.Where(IsNotCancelled).Sum(o => o.PrestoreItem.f_amount.Value);

            // 获取公司信息
            var companyList = CompanyManager.Instance.getGsxxLBList();
            if (companyList != null)
            {
                // Only the first company record is used; with an empty list the company info stays
                // null unless shop info follows.
                billsReceiptModel.ComplanyInfo = companyList.FirstOrDefault();
            }

            // 获取门店信息
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                // Shop name, phone and address override the company record, and an empty record is
                // created when none was found. So whenever shop info exists, BuildPage gets
                // non-null company info.
                if (billsReceiptModel.ComplanyInfo == null)
                {
                    billsReceiptModel.ComplanyInfo = new sys_comp_info();
                }
                billsReceiptModel.ComplanyInfo.v_company = shopInfo.v_shop_name;
                billsReceiptModel.ComplanyInfo.v_company_tel = shopInfo.v_shop_telphone;
                billsReceiptModel.ComplanyInfo.v_company_address = shopInfo.v_shop_address;
            }

            billsReceiptModel.BillOrder = order;

            // 单据二维码
            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                // The QR image is cached in a shared static on PublicInfoManager and loaded only
                // while it is still null; once set, it is reused for every later slip.
                string qrCodeValue = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey("酒批p11_s_06", siteNo);
                if (!string.IsNullOrEmpty(qrCodeValue))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(qrCodeValue);
                }
            }

            // 设置打印支付方式为协议支付方式
            billsReceiptModel.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(billsNo);

            // 会员系统查询者数据
            if (billsReceiptModel.MemConsumption != null)
            {
                // Only the member's timed items with a non-zero total time are listed, each with
                // its name and total time.
                billsReceiptModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                // 根据会员号，获取会员计时历史项目记录
                var memItemsDataList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(billsReceiptModel.MemConsumption.v_hy_no).Where(o => o.i_total_time != 0).ToList();
                foreach (var o in memItemsDataList)
                {
                    var remainingItem = new RechargeTimeItemModel();
                    remainingItem.ItemName = o.v_good_name;
                    remainingItem.ItemTotalTime = o.i_total_time.Value;
                    billsReceiptModel.MemRemainingModelList.Add(remainingItem);
                }
            }

            // The model is returned even when company, protocol or member data are absent;
            // BuildPage hides the matching sections.
            return billsReceiptModel;
        }

        /// <summary>
        /// 非退单项目
        /// </summary>
        private static bool IsNotCancelled(BillsReceiptItemModel item)
        {
            // Status 1 marks a refunded line, matching the "退 - " prefix; every other status,
            // including null, counts toward the totals.
            return item.PrestoreItem.i_status.GetValueOrDefault() != 1;
        }

        /// <summary>
        /// 按工号、姓名添加服务人员
        /// </summary>
        private static void AddEmpServiceStatus(BillsReceiptItemModel instance, string empNos, string empNames, string empStatus)
        {
            // If either list is null, no staff is added for that role.
            if (empNos == null || empNames == null)
            {
                return;
            }
            // Numbers and names are matched by position. Numbers "001,,003" with names "A,B,C" add
            // 001/A and 003/C and skip the empty middle number. The name list must have at least
            // as many entries as the number list.
            string[] noArray = empNos.Split(',');
            string[] nameArray = empNames.Split(',');
            for (int i = 0; i < noArray.Length; i++)
            {
                if (string.IsNullOrEmpty(noArray[i]))
                {
                    continue;
                }
                var empSelectModel = new EmpServiceStatus();
                // 工号
                empSelectModel.EmpNo = noArray[i];
                // 姓名
                empSelectModel.EmpName = nameArray[i];
                // 状态
                empSelectModel.EmpStatus = empStatus;
                // Entries keep the order of the number list, and roles are appended in the order
                // GetReceiptModel calls this method.
                instance.EmpServiceStatusList.Add(empSelectModel);
            }
        }

        /// <summary>
        /// 页面显示
        /// </summary>
        /// <param name="fixedDocument"></param>
        /// <param name="printType"></param>
        /// <param name="receiptModel"></param>
        /// <param name="isReprint"></param>
        /// <param name="prestoreItem"></param>
        private static void BuildPage(ref FixedDocument fixedDocument, EPrintType printType, BillsReceiptModel receiptModel, bool isReprint, bill_prestore_item prestoreItem)
        {
            // The 58 layout is the default; only Report_80 switches to the wider template.
            Uri pageUri = new Uri("/VallaNia;component/Modules/AddClockPrintManager/AddClockPrint/AddClockPrint58.xaml", UriKind.Relative);
            if (printType == EPrintType.Report_80)
            {
                pageUri = new Uri("/VallaNia;component/Modules/AddClockPrintManager/AddClockPrint/AddClockPrint80.xaml", UriKind.Relative);
            }
            // Each call loads a fresh page from the template, so the elements found below belong
            // to this slip only. If the result is not a FixedPage, no page is added.
            FixedPage x = Application.LoadComponent(pageUri) as FixedPage;
            if (x == null) { return; }
            // Margins come from per-printer settings, read through the static printer name set in
            // PrintBill.
            x.Margin = PublicInfoManager.GetPrintThickNess(printName, 0);

            #region 抬头
            // Elements below are looked up by their XAML names. Most lookups are null-checked, so
            // a template without an element just leaves that part out.
            TextBlock titleTextBlock = x.FindName("titleTxtb") as TextBlock;
            if (titleTextBlock != null)
            {
                if (receiptModel.ComplanyInfo != null && !string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company))
                {
                    titleTextBlock.Text = receiptModel.ComplanyInfo.v_company + "加钟单";
                }
                else
                {
                    titleTextBlock.Text = "加钟单";
                }
            }
            // A reprint appends "(补打)" to the title set above, so "加钟单" becomes "加钟单(补打)".
            if (isReprint)
            {
                titleTextBlock.Text = titleTextBlock.Text + "(补打)";
            }
            #endregion

            #region 单据信息
            // 房间名称
            if (!string.IsNullOrEmpty(receiptModel.BillOrder.v_room_name) && PublicInfoManager.GetParamSettingDefault("加钟单显示房间名称", "0.0"))
            {
                // Shown only when the order has a room name and the matching setting is on;
                // otherwise the row keeps the template's own visibility.
                WrapPanel headRoom = x.FindName("headRoom") as WrapPanel;
                if (headRoom != null)
                {
                    headRoom.Visibility = Visibility.Visible;
                    TextBlock roomTextBlock = x.FindName("roomTxtb") as TextBlock;
                    if (roomTextBlock != null)
                    {
                        roomTextBlock.Text = receiptModel.BillOrder.v_room_name;
                    }
                }
            }

            // 手牌号
            if (!string.IsNullOrEmpty(receiptModel.BillOrder.v_hand_no) && PublicInfoManager.GetParamSettingDefault("加钟单显示手牌号", "0.0"))
            {
                WrapPanel headHandNo = x.FindName("headHandNo") as WrapPanel;
                if (headHandNo != null)
                {
                    headHandNo.Visibility = Visibility.Visible;
                    TextBlock handNoTextBlock = x.FindName("handNoTxtb") as TextBlock;
                    if (handNoTextBlock != null)
                    {
                        handNoTextBlock.Text = receiptModel.BillOrder.v_hand_no;
                    }
                }
            }

            // 单号
            TextBlock txbNo = x.FindName("txbNo") as TextBlock;
            if (txbNo != null)
            {
                txbNo.Text = receiptModel.BillOrder.v_no;
            }

            // 操作员
            TextBlock operatorTextBlock = x.FindName("operatorTxtb") as TextBlock;
            if (operatorTextBlock != null)
            {
                operatorTextBlock.Text = receiptModel.BillOrder.v_operator_name;
            }

            // 打印时间
            TextBlock DateTextBlock = x.FindName("DateTxtb") as TextBlock;
            if (DateTextBlock != null)
            {
                // The printed time is when the page is built, not when the order was made.
                DateTextBlock.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // 备注
            TextBlock markTextBlock = x.FindName("markTxtb") as TextBlock;
            if (markTextBlock != null)
            {
                // The note comes from the printed item, not from the order.
                markTextBlock.Text = prestoreItem.v_mark;
            }

            // This date row is always hidden on this slip.
            StackPanel headrq = x.FindName("headrq") as StackPanel;
            headrq.Visibility = Visibility.Collapsed;

            // 支付信息
            ListBox lilhb = x.FindName("lilhb") as ListBox;
            if (lilhb != null)
            {
                lilhb.ItemsSource = receiptModel.BillPayments;
            }
            #endregion

            #region 项目明细
            // 套餐项目
            Grid headpackage = x.FindName("headpackage") as Grid;
            ListBox lit_headpackage = x.FindName("lit_headpackage") as ListBox;
            // Each item section is hidden when its list is empty; since only one item is printed,
            // at most one of the three sections can be filled.
            if (receiptModel.BillPackageOrderItems == null || receiptModel.BillPackageOrderItems.Count == 0)
            {
                if (headpackage != null)
                {
                    headpackage.Visibility = Visibility.Collapsed;
                }
            }
            else if (lit_headpackage != null)
            {
                lit_headpackage.ItemsSource = receiptModel.BillPackageOrderItems;
            }

            // 商品项目
            Grid headerclock = x.FindName("headerclock") as Grid;
            ListBox lit_headerclock = x.FindName("lit_headerclock") as ListBox;
            if (receiptModel.BillGoodsOrderItems == null || receiptModel.BillGoodsOrderItems.Count == 0)
            {
                if (headerclock != null)
                {
                    headerclock.Visibility = Visibility.Collapsed;
                }
            }
            else if (lit_headerclock != null)
            {
                lit_headerclock.ItemsSource = receiptModel.BillGoodsOrderItems;
            }

            // 钟房项目
            Grid headeremp = x.FindName("headeremp") as Grid;
            ListBox lit_headeremp = x.FindName("lit_headeremp") as ListBox;
            if (receiptModel.BillServerOrderItems == null || receiptModel.BillServerOrderItems.Count == 0)
            {
                if (headeremp != null)
                {
                    headeremp.Visibility = Visibility.Collapsed;
                }
            }
            else if (lit_headeremp != null)
            {
                lit_headeremp.ItemsSource = receiptModel.BillServerOrderItems;
            }

            // 合计
            TextBlock goodsNumTextBlock = x.FindName("goodsNumTxtb") as TextBlock;
            // These totals already exclude refunded lines, as computed in GetReceiptModel.
            if (goodsNumTextBlock != null)
            {
                goodsNumTextBlock.Text = "数量：" + receiptModel.GoodsNumber.ToString();
            }
            TextBlock goodsMoneyTextBlock = x.FindName("goodsMoneyTxtb") as TextBlock;
            if (goodsMoneyTextBlock != null)
            {
                goodsMoneyTextBlock.Text = "金额：" + receiptModel.GoodsMoney.ToString();
            }
            TextBlock serverNumTextBlock = x.FindName("serverNumTxtb") as TextBlock;
            if (serverNumTextBlock != null)
            {
                serverNumTextBlock.Text = "数量：" + receiptModel.ServerNumber.ToString();
            }
            TextBlock serverMoneyTextBlock = x.FindName("serverMoneyTxtb") as TextBlock;
            if (serverMoneyTextBlock != null)
            {
                serverMoneyTextBlock.Text = "金额：" + receiptModel.ServerMoney.ToString();
            }
            #endregion

            #region 会员信息
            // The member block depends only on MemConsumption; when it is null, the whole member
            // grid is hidden.
            mem_consumption memConsumption = receiptModel.MemConsumption;
            if (memConsumption == null)
            {
                Grid grid_member = x.FindName("grid_member") as Grid;
                if (grid_member != null)
                {
                    grid_member.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // 会员号、姓名
                TextBlock memberTextBlock = x.FindName("memberTxtb") as TextBlock;
                if (memberTextBlock != null)
                {
                    string memberNo = memConsumption.v_hy_no;
                    string encryptValue = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("会员号加密显示", siteNo);
                    if (encryptValue == "1" && !string.IsNullOrEmpty(memberNo))
                    {
                        // Masking keeps the first and last character: "12345678" becomes "1****8",
                        // and a one-character number "7" becomes "7****7".
                        memberNo = memberNo.FirstOrDefault().ToString() + "****" + memberNo.LastOrDefault().ToString();
                    }
                    memberTextBlock.Text = memConsumption.v_hy_name + "(" + memberNo + ")";
                }

                // 积分
                if (!PublicInfoManager.GetParamSetting("加钟单显示积分", "0.0"))
                {
                    WrapPanel headjf = x.FindName("headjf") as WrapPanel;
                    if (headjf != null)
                    {
                        headjf.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Points show 0 when the member has no value.
                    TextBlock jfNumTextBlock = x.FindName("NumTxtb") as TextBlock;
                    if (jfNumTextBlock != null)
                    {
                        jfNumTextBlock.Text = memConsumption.f_jifen.HasValue ? memConsumption.f_jifen.ToString() : "0";
                    }
                }

                // 累计积分
                if (!PublicInfoManager.GetParamSetting("加钟单显示累计积分", "0.0"))
                {
                    WrapPanel headjfye = x.FindName("headjfye") as WrapPanel;
                    if (headjfye != null)
                    {
                        headjfye.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock jfYeTextBlock = x.FindName("jfyeTxtb") as TextBlock;
                    if (jfYeTextBlock != null)
                    {
                        jfYeTextBlock.Text = memConsumption.f_sum_jifen.HasValue ? memConsumption.f_sum_jifen.ToString() : "0";
                    }
                }

                // 储值总额
                if (!PublicInfoManager.GetParamSetting("加钟单显示储值总额", "0.0"))
                {
                    WrapPanel headczje = x.FindName("headczje") as WrapPanel;
                    if (headczje != null)
                    {
                        headczje.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock czJeTextBlock = x.FindName("czjeTxtb") as TextBlock;
                    if (czJeTextBlock != null)
                    {
                        // Total stored value is the balance plus the total money. If either is
                        // null the sum is null and 0 is shown; 100 and 50 print 150.
                        decimal totalMoney = (memConsumption.f_last_total_money + memConsumption.f_total_money) ?? decimal.Zero;
                        czJeTextBlock.Text = totalMoney.ToString();
                    }
                }

                // 储值余额
                if (!PublicInfoManager.GetParamSetting("加钟单显示储值余额", "0.0"))
                {
                    WrapPanel headye = x.FindName("headye") as WrapPanel;
                    if (headye != null)
                    {
                        headye.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock yeTextBlock = x.FindName("yeTxtb") as TextBlock;
                    if (yeTextBlock != null)
                    {
                        // Balance alone, shown as 0 when null.
                        decimal lastMoney = memConsumption.f_last_total_money ?? decimal.Zero;
                        yeTextBlock.Text = lastMoney.ToString();
                    }
                }
            }

            // 会员计时项目剩余
            if (PublicInfoManager.GetParamSettingDefault("加钟单显示计时项目", "0.0") && receiptModel.MemRemainingModelList != null && receiptModel.MemRemainingModelList.Count > 0)
            {
                // The timed-item list is shown only when its setting is on and at least one item
                // remains.
                Grid grid_wq1 = x.FindName("grid_wq1") as Grid;
                if (grid_wq1 != null)
                {
                    grid_wq1.Visibility = Visibility.Visible;
                    ListBox lit_wq1 = x.FindName("lit_wq1") as ListBox;
                    lit_wq1.ItemsSource = receiptModel.MemRemainingModelList;
                }
            }
            #endregion

            #region 公司信息
            WrapPanel headtel = x.FindName("headtel") as WrapPanel;
            WrapPanel headaddress = x.FindName("headaddress") as WrapPanel;
            // Without company info both contact rows are hidden. With it, each row is hidden when
            // its value is empty or its setting is off.
            if (receiptModel.ComplanyInfo == null)
            {
                if (headtel != null)
                {
                    headtel.Visibility = Visibility.Collapsed;
                }
                if (headaddress != null)
                {
                    headaddress.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // 公司地址
                bool showAddress = PublicInfoManager.GetParamSetting("加钟单显示公司地址", "0.0");
                if (string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company_address) || !showAddress)
                {
                    headaddress.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock info6TextBlock = x.FindName("info6Txtb") as TextBlock;
                    if (info6TextBlock != null)
                    {
                        info6TextBlock.Text = receiptModel.ComplanyInfo.v_company_address;
                    }
                }

                // 公司电话
                bool showTel = PublicInfoManager.GetParamSetting("加钟单显示公司电话", "0.0");
                if (string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company_tel) || !showTel)
                {
                    headtel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock TelTextBlock = x.FindName("TelTxtb") as TextBlock;
                    if (TelTextBlock != null)
                    {
                        TelTextBlock.Text = receiptModel.ComplanyInfo.v_company_tel;
                    }
                }
            }

            // 单据二维码
            if (PublicInfoManager.CurrentBillsORCodeImage != null)
            {
                // Shown only when the cached QR image exists; otherwise the image keeps the
                // template's visibility.
                Image m_imgQrCodeWx = x.FindName("m_imgQrCodeWx") as Image;
                if (m_imgQrCodeWx != null)
                {
                    m_imgQrCodeWx.Visibility = Visibility.Visible;
                    m_imgQrCodeWx.Source = PublicInfoManager.CurrentBillsORCodeImage;
                }
            }
            #endregion

            // Page height matches the 5000 used for the document page size and the print ticket.
            x.Height = 5000d;

            #region 协议挂账
            // The protocol block appears only when a protocol record exists for the bill, and its
            // money value must be present.
            if (receiptModel.ProtocolModel != null)
            {
                Grid grid_protocol = x.FindName("grid_protocol") as Grid;
                if (grid_protocol != null)
                {
                    grid_protocol.Visibility = Visibility.Visible;
                }
                TextBlock t_gzuname = x.FindName("t_gzuname") as TextBlock;
                if (t_gzuname != null)
                {
                    t_gzuname.Text = receiptModel.ProtocolModel.v_gzuname;
                }
                TextBlock t_xyje = x.FindName("t_xyje") as TextBlock;
                if (t_xyje != null)
                {
                    t_xyje.Text = receiptModel.ProtocolModel.f_xy_money.Value.ToString();
                }
            }
            #endregion

            // The FixedPage is attached through IAddChild on a PageContent, which is how a page
            // joins a FixedDocument; the caller's document then holds this single page.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(x);
            fixedDocument.Pages.Add(pageContent);
        }

    }
    #endregion
}
