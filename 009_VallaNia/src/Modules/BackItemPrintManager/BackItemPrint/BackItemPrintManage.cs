/*
 * Prints a return slip for a batch of prestore bill items, then passes the same batch to
 * GoodTypeReturnPrintManager. BackItemPrint runs on the WPF dispatcher and reads per-site
 * settings: enabled flag, device, copy count and paper width. When printing is on,
 * PrintBackItemReceipt builds a BillsReceiptModel through BuildReceiptModel, fills a XAML
 * FixedPage template in BuildReceiptPage and queues one PrintPaginator call per copy. The static
 * fields are shared by every call, and PrintBackItemReceipt sets _printerName before
 * BuildReceiptPage and PrintPaginator read it.
 */
using System;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Linq;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.FrontSettingManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BillsManagement;
using System.Reflection;
using VallaNia.Models.Model;
using VallaNia.Modules.BackItemPrintManager.GoodTypeReturnPrint;
using VallaNia.Common;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using EPrintType = VallaNia.Models.Model.EnumManager.EPrintType;
using GarviTro.BLL.BusinessManager;
using QuaviNex.Log;

namespace VallaNia.Modules.BackItemPrintManager.BackItemPrint
{
    /// <summary>
    /// Holds only static members, so all state lives in the static fields below and is shared
    /// across every print request in the process.
    /// </summary>
    public class BackItemPrintManage
    {
        /// <summary>
        /// Passed as the default argument to each BackItemPrint* display-option lookup in
        /// BuildReceiptPage, which decides whether a receipt section is shown.
        /// </summary>
        private const string PrintParamDefault = "1";

        /// <summary>
        /// Resolved once, on first use of the type, from this machine's MAC address; every
        /// parameter lookup in this class is keyed by this site number.
        /// </summary>
        private static string _siteNo = ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
        /// <summary>
        /// Printer of the current job. PrintBackItemReceipt writes it; BuildReceiptPage reads it
        /// for the page margin, and each queued PrintPaginator call reads it to find the print
        /// queue. PrintPaginator reads the value when it runs, not when it was queued.
        /// </summary>
        private static string _printerName = "";
        /// <summary>
        /// Bill number of the receipt most recently built by BuildReceiptModel.
        /// </summary>
        private static string _billNo = "";

        /// <summary>
        /// Entry point for a batch of returned or moved items of one bill. It returns at once, and
        /// the work runs later on the dispatcher thread. The optional receipt print comes first,
        /// and the goods-type return print always follows.
        /// </summary>
        public static void BackItemPrint(List<bill_prestore_item> prestoreList)
        {
            // An empty or null batch does nothing: no receipt and no goods-type print, since both
            // need the first item's bill number.
            if (prestoreList == null || prestoreList.Count == 0) return;

            // The work is queued on the application dispatcher because the FixedPage,
            // DocumentViewer and PrintDialog built below are WPF objects bound to the UI thread.
            // The caller does not wait for printing.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A missing or non-numeric setting leaves isStys at 0. Only the exact value 1
                // enables the receipt; for example "2" or "yes" both skip it.
                int isStys = 0;
                string isStysValue = PublicInfoManager.GetParamSettingValue(ParamNameConfig.BackItemIsStys, _siteNo);
                if (isStysValue != null)
                {
                    int.TryParse(isStysValue, out isStys);
                }
                if (isStys == 1)
                {
                    // The device name from settings becomes _printerName. An empty value means no
                    // printer is configured, and the receipt is skipped.
                    string backItemDevice = PublicInfoManager.GetParamSettingValue(ParamNameConfig.BackItemDevice, _siteNo);
                    if (!string.IsNullOrEmpty(backItemDevice))
                    {
                        int printQuantity = 0;
                        // Copy count. A missing, non-numeric, zero or negative value leaves
                        // printQuantity at 0 or below, so no receipt is printed.
                        string printCount = PublicInfoManager.GetParamSettingValue(ParamNameConfig.BackItemPrintCount, _siteNo);
                        if (printCount != null)
                        {
                            int.TryParse(printCount, out printQuantity);
                        }
                        if (printQuantity > 0)
                        {
                            // Defaults to the 58 mm layout. Only a paper-size setting of exactly 1
                            // selects 80 mm; any other value, including a missing one, stays at 58
                            // mm.
                            EPrintType eprintType = EPrintType.Report_58;
                            string printPaperSize = PublicInfoManager.GetParamSettingValue(ParamNameConfig.BackItemPrintPaperSize, _siteNo);
                            if (printPaperSize != null)
                            {
                                int paperSize = 0;
                                int.TryParse(printPaperSize, out paperSize);
                                if (paperSize == 1)
                                {
                                    eprintType = EPrintType.Report_80;
                                }
                            }
                            PrintBackItemReceipt(prestoreList, backItemDevice, printQuantity, eprintType);
                        }
                    }
                }
                // Runs whether or not a receipt was printed. It uses the first item's bill number
                // for the whole batch. If the receipt path ran, the item names already carry the
                // 【退】/【移】/【套】 prefixes written by BuildReceiptModel, because the same objects are
                // passed on.
                string item = Convert.ToString(prestoreList.FirstOrDefault().v_bills_no);
                GoodTypeReturnPrintManager.Instance.GoodTypeReturnPrint(item, prestoreList);
            }));
        }

        /// <summary>
        /// Builds the receipt once and queues `times` print jobs of that one document. It sets
        /// _printerName first, because BuildReceiptPage uses it for the margin.
        /// </summary>
        private static void PrintBackItemReceipt(List<bill_prestore_item> PrestoreList, string Name, int times, EPrintType type)
        {
            _printerName = Name;
            BillsReceiptModel BillReceipt = BuildReceiptModel(PrestoreList);
            // A null model means the bill header was not found, and nothing is printed.
            if (BillReceipt == null) return;

            FixedDocument document = new FixedDocument();
            DocumentViewer documentView = new DocumentViewer();
            PrintDialog PrintDialogue = new PrintDialog();

            if (type == EPrintType.Report_58)
            {
                // Page width for 58 mm paper in WPF device-independent units (1/96 inch): 58 /
                // 25.4 × 96 ≈ 219.21. The height of 5000 gives one tall page, so a roll receipt is
                // not split across pages.
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                documentView.Width = 219.21259842519686;
                documentView.Height = 5000;
                PrintDialogue.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                // 80 mm paper: 80 / 25.4 × 96 ≈ 302.36 units wide, with the same 5000-unit page
                // height as the 58 mm case.
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                documentView.Width = 302.3622047244095;
                documentView.Height = 5000;
                PrintDialogue.PrintTicket.PageMediaSize = new System.Printing.PageMediaSize(302.3622047244095, 5000);
            }
          

            // Adds exactly one FixedPage to the document. The template file is chosen by the same
            // print type that set the page width above.
            BuildReceiptPage(ref document, type, BillReceipt);
            documentView.Document = document;

            // Each copy is a separate dispatcher callback. All copies share the same PrintDialog
            // and paginator, so times = 3 queues three identical PrintPaginator calls.
            for (int i = 0; i < times; i++)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new PrintDocumentHandler(PrintPaginator), PrintDialogue, (object)documentView.Document.DocumentPaginator);
            }
        }

        /// <summary>
        /// Turns the raw items into a BillsReceiptModel. It splits items into service, goods and
        /// package lists and totals them. It also attaches company or shop contact details, the
        /// bill header and the protocol (挂账) record. It returns null when the bill header cannot be
        /// loaded.
        /// </summary>
        private static BillsReceiptModel BuildReceiptModel(List<bill_prestore_item> PrestoreList)
        {
            decimal GoodMoney = 0; decimal ServerMoney = 0; decimal GoodNumber = 0; decimal ServerNumber = 0;

            List<bill_prestore_item> prestoreList = PrestoreList;

            string billNo = PrestoreList.FirstOrDefault().v_bills_no;

            // Records the bill number in the shared static field; the first item decides it for
            // the whole list.
            _billNo = billNo;

            BillsReceiptModel billReceipt = new BillsReceiptModel();

            // The order header supplies room, hand number, bill number, operator and remark for
            // the page; without it there is nothing to print.
            bill_order_data objHeader = BillsManager.Instance.GetBillOrderDataModel(billNo);
            if (objHeader == null) return null;

            if (prestoreList == null || prestoreList.Count == 0) return null;

            List<BillsReceiptItemModel> BillGoodsOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> BillServerOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> BillPackageOrderItems = new List<BillsReceiptItemModel>();

            if (prestoreList != null && prestoreList.Count > 0)
            {
                foreach (bill_prestore_item resultObj in prestoreList)
                {
                    BillsReceiptItemModel billItem = new BillsReceiptItemModel();

                    // The status prefixes are written into the caller's item objects, not into a
                    // copy. Status 2 gets 【退】 and status 1 gets 【移】, and the two checks are
                    // independent.
                    if (resultObj.i_status == 2)
                    {
                        resultObj.v_item_name = "【退】" + resultObj.v_item_name;
                    }

                    if (resultObj.i_status == 1)
                    {
                        resultObj.v_item_name = "【移】" + resultObj.v_item_name;
                    }

                    // List type "9" marks a package item. The Contains check stops a second 【套】 if
                    // the name already has one.
                    if (resultObj.i_item_list_type == "9")
                    {
                        if (!resultObj.v_item_name.Contains("【套】"))
                        {
                            resultObj.v_item_name = "【套】" + resultObj.v_item_name;
                        }

                    }

                    billItem.PrestoreItem = resultObj;
                    billItem.GuestNames = "";
                    billItem.EmpServiceStatusList = new List<EmpServiceStatus>();
                    EmpServiceStatus item = null;

                    // Number and name lists are comma-separated and paired by position. For
                    // example, numbers "E1,,E3" with names "Ann,,Cy" give two entries: E1/Ann and
                    // E3/Cy. The empty middle number is skipped. The same pattern repeats for each
                    // of the six staff categories, and each category sets its own status label.
                    if (resultObj.v_no_specify_guest_no != null && resultObj.v_no_specify_guest_name != null)
                    {
                        string[] NoArray = resultObj.v_no_specify_guest_no.Split(',');
                        string[] NameArray = resultObj.v_no_specify_guest_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "不指定";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    if (resultObj.v_specify_guest_no != null && resultObj.v_specify_guest_name != null)
                    {
                        string[] NoArray = resultObj.v_specify_guest_no.Split(',');
                        string[] NameArray = resultObj.v_specify_guest_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "指定";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    if (resultObj.v_overtime_no != null && resultObj.v_overtime_name != null)
                    {
                        string[] NoArray = resultObj.v_overtime_no.Split(',');
                        string[] NameArray = resultObj.v_overtime_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "加时";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    if (resultObj.v_call_clock_no != null && resultObj.v_call_clock_name != null)
                    {
                        string[] NoArray = resultObj.v_call_clock_no.Split(',');
                        string[] NameArray = resultObj.v_call_clock_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "点钟";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    if (resultObj.v_select_clock_no != null && resultObj.v_select_clock_name != null)
                    {
                        string[] NoArray = resultObj.v_select_clock_no.Split(',');
                        string[] NameArray = resultObj.v_select_clock_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "选钟";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    if (resultObj.v_addbell_clock_no != null && resultObj.v_addbell_clock_name != null)
                    {
                        string[] NoArray = resultObj.v_addbell_clock_no.Split(',');
                        string[] NameArray = resultObj.v_addbell_clock_name.Split(',');
                        for (int y = 0; y < NoArray.Length; y++)
                        {
                            if (string.IsNullOrEmpty(NoArray[y])) continue;

                            item = new EmpServiceStatus();
                            item.EmpNo = NoArray[y];
                            item.EmpName = NameArray[y];
                            item.EmpStatus = "加钟";

                            billItem.EmpServiceStatusList.Add(item);
                        }
                    }

                    // GuestNames joins the staff name lists in category order, each followed by a
                    // comma. For example, specified "Ann" and overtime "Bo" give "Ann,Bo,". The
                    // unspecified list is appended when it is non-null; the others are appended
                    // only when non-empty.
                    if (resultObj.v_no_specify_guest_name != null)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_no_specify_guest_name + ",";
                    }

                    if (resultObj.v_specify_guest_name != null && resultObj.v_specify_guest_name.Length > 0)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_specify_guest_name + ",";
                    }

                    if (resultObj.v_overtime_name != null && resultObj.v_overtime_name.Length > 0)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_overtime_name + ",";
                    }

                    if (resultObj.v_call_clock_name != null && resultObj.v_call_clock_name.Length > 0)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_call_clock_name + ",";
                    }

                    if (resultObj.v_select_clock_name != null && resultObj.v_select_clock_name.Length > 0)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_select_clock_name + ",";
                    }

                    if (resultObj.v_addbell_clock_name != null && resultObj.v_addbell_clock_name.Length > 0)
                    {
                        billItem.GuestNames = billItem.GuestNames + resultObj.v_addbell_clock_name + ",";
                    }

                    // "无" is used only when nothing at all was appended above.
                    if (string.IsNullOrEmpty(billItem.GuestNames))
                    {
                        billItem.GuestNames = "无";
                    }
                    // Routing rules: list type "9" always goes to packages; otherwise classify 0
                    // goes to services, 1 to goods and 2 to packages. An item with any other
                    // classify value and a type other than "9" is added to no list and does not
                    // appear on the receipt.
                    if (resultObj.i_item_classify == 0 && resultObj.i_item_list_type != "9")
                    {
                        BillServerOrderItems.Add(billItem);
                    }
                    else if (resultObj.i_item_classify == 1 && resultObj.i_item_list_type != "9")
                    {
                        BillGoodsOrderItems.Add(billItem);
                    }
                    else if (resultObj.i_item_classify == 2 || resultObj.i_item_list_type == "9")
                    {
                        BillPackageOrderItems.Add(billItem);
                    }
                }

                // The order time comes from the first item only and requires t_place_order_time to
                // have a value.
                billReceipt.OrderItemTime = prestoreList.FirstOrDefault().t_place_order_time.Value;
            }

            billReceipt.BillGoodsOrderItems = BillGoodsOrderItems;
            billReceipt.BillServerOrderItems = BillServerOrderItems;
            billReceipt.BillPackageOrderItems = BillPackageOrderItems;

            GoodMoney = 0;

            // Totals skip moved items (status 1). Returned items (status 2) and items with a null
            // status count. For example, goods of 10 (status 2) and 5 (status 1) give GoodsMoney
            // 10. Package items are not totalled.
            BillGoodsOrderItems.Where(o => ((bill_prestore_item)o.PrestoreItem).i_status.GetValueOrDefault() != 1).ToList().ForEach(o => { GoodMoney = GoodMoney + ((bill_prestore_item)o.PrestoreItem).f_total_money.Value; });
            billReceipt.GoodsMoney = GoodMoney;

            ServerMoney = 0;

            BillServerOrderItems.Where(o => ((bill_prestore_item)o.PrestoreItem).i_status.GetValueOrDefault() != 1).ToList().ForEach(o => { ServerMoney = ServerMoney + ((bill_prestore_item)o.PrestoreItem).f_total_money.Value; });
            billReceipt.ServerMoney = ServerMoney;

            GoodNumber = 0;

            BillGoodsOrderItems.Where(o => ((bill_prestore_item)o.PrestoreItem).i_status.GetValueOrDefault() != 1).ToList().ForEach(o => { GoodNumber = GoodNumber + ((bill_prestore_item)o.PrestoreItem).f_amount.Value; });
            billReceipt.GoodsNumber = GoodNumber;

            ServerNumber = 0;

            BillServerOrderItems.Where(o => ((bill_prestore_item)o.PrestoreItem).i_status.GetValueOrDefault() != 1).ToList().ForEach(o => { ServerNumber = ServerNumber + ((bill_prestore_item)o.PrestoreItem).f_amount.Value; });
            billReceipt.ServerNumber = ServerNumber;

            //获取机构的信息

            List<sys_comp_info> list = CompanyManager.Instance.getGsxxLBList();
            // Takes the first company record when the list is non-null. If that list is empty,
            // ComplanyInfo stays null unless shop info fills it below.
            if (list != null)
            {
                sys_comp_info sys_Comp_Info = list.FirstOrDefault<sys_comp_info>();
                billReceipt.ComplanyInfo = sys_Comp_Info;
            }

            //获取门店信息
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            // Shop name, phone and address replace the company values. A blank company record is
            // created when none was found, so shop details are still printed.
            if (shopInfo != null)
            {
                if (billReceipt.ComplanyInfo == null)
                {
                    billReceipt.ComplanyInfo = new sys_comp_info();
                }
                billReceipt.ComplanyInfo.v_company = shopInfo.v_shop_name;
                billReceipt.ComplanyInfo.v_company_tel = shopInfo.v_shop_telphone;
                billReceipt.ComplanyInfo.v_company_address = shopInfo.v_shop_address;
            }


            billReceipt.BillOrder = objHeader;

            //获取二维码图片

            if (PublicInfoManager.CurrentBillsORCodeImage == null)
            {
                // The QR image is cached in PublicInfoManager.CurrentBillsORCodeImage. It is
                // loaded from the configured path only while that cache is empty, so later
                // receipts reuse the first image loaded.
                string codePath = FrontOfficeParameterSettingManager.Instance.GetParameterValueDataByKey(ParamSetNameConfig.WebBillsORCodePathName, _siteNo);
                if (!string.IsNullOrEmpty(codePath))
                {
                    PublicInfoManager.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(codePath);
                }
            }
       
            // The protocol (挂账) record for this bill. When it is present, BuildReceiptPage shows
            // the protocol section.
            billReceipt.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(billNo);
            // The remaining-times list is built only when a member consumption record is attached
            // to the model.
            if (billReceipt.MemConsumption != null)
            {
                billReceipt.MemRemainingModelList = new List<RechargeTimeItemModel>();
                // Entries whose i_total_time is 0 are dropped, so only items with time left are
                // listed.
                List<mem_items_time_data> mem_consume_items_times = MemberProfileManager.Instance.GetMemModelListItemsTimeData(billReceipt.MemConsumption.v_hy_no).Where(o => o.i_total_time != 0).ToList();
                foreach (mem_items_time_data times in mem_consume_items_times)
                {
                    RechargeTimeItemModel model = new RechargeTimeItemModel();
                    model.ItemName = times.v_good_name;
                    model.ItemTotalTime = (int)times.i_total_time;
                    billReceipt.MemRemainingModelList.Add(model);
                }
            }

            return billReceipt;
        }

        /// <summary>
        /// Loads the XAML receipt template and fills its named elements from the model, showing or
        /// collapsing sections by data and settings. It appends the filled page to the document.
        /// The model is passed as object and cast, so it must be a BillsReceiptModel.
        /// </summary>
        internal static void BuildReceiptPage(ref FixedDocument document, EPrintType printerType, object model)
        {
            BillsReceiptModel receiptModel = (BillsReceiptModel)model;

            Uri uriInit = null;
            FixedPage depevb = null;

            #region 初始化读取页面判断代码

            // BackItemPrint.xaml is the 58 mm template. Only Report_80 switches to
            // BackItemPrint80.xaml; any other print type uses the 58 mm file.
            uriInit = new Uri("BackItemPrintFRM/BackItemPrint.xaml", UriKind.Relative);

            bool isReHangStr = printerType == EPrintType.Report_80;

            if (isReHangStr)
            {
                //宽度情况判断是需要读取的模板文件
                uriInit = new Uri("BackItemPrintFRM/BackItemPrint80.xaml", UriKind.Relative);
            }

            // If the resource is not a FixedPage, the method returns without adding a page, and
            // the document printed by the caller is left empty.
            depevb = Application.LoadComponent(uriInit) as FixedPage;

            if (depevb == null) return;

            // The margin is looked up by printer name, so _printerName must already hold the
            // target device, as PrintBackItemReceipt ensures.
            depevb.Margin = PublicInfoManager.GetPrintThickNess(_printerName, 0);

            #endregion

            TextBlock lbShopName = depevb.FindName("lbShopName") as TextBlock;
            if (lbShopName != null)
            {
                if (receiptModel.ComplanyInfo != null && !string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company))
                {
                    // The title is the company or shop name followed by "退单". Without a name, the
                    // title is just "退单".
                    lbShopName.Text = receiptModel.ComplanyInfo.v_company + "退单";
                }
                else
                {
                    lbShopName.Text = "退单";
                }
            }

            //房间号
            if (!string.IsNullOrEmpty(receiptModel.BillOrder.v_room_name) && PublicInfoManager.GetParamSettingDefault("BackItemPrintRoomName", PrintParamDefault))
            {
                // The room panel is made visible only when the bill has a room name and the
                // BackItemPrintRoomName option lookup returns true; otherwise it keeps the
                // template's visibility.
                WrapPanel roomNameViewBox = depevb.FindName("roomNameViewBox") as WrapPanel;
                if (roomNameViewBox != null)
                {
                    roomNameViewBox.Visibility = Visibility.Visible;

                    TextBlock lbRoomName = depevb.FindName("lbRoomName") as TextBlock;
                    if (lbRoomName != null)
                    {
                        lbRoomName.Text = receiptModel.BillOrder.v_room_name;
                    }
                }
            }

            //手牌号
            if (!string.IsNullOrEmpty(receiptModel.BillOrder.v_hand_no) && PublicInfoManager.GetParamSettingDefault("BackItemPrintHandNo", PrintParamDefault))
            {
                // Same rule for the hand-number panel, using the bill's v_hand_no and the
                // BackItemPrintHandNo option.
                WrapPanel handNoViewBox = depevb.FindName("handNoViewBox") as WrapPanel;
                if (handNoViewBox != null)
                {
                    handNoViewBox.Visibility = Visibility.Visible;

                    TextBlock lbHandNo = depevb.FindName("lbHandNo") as TextBlock;
                    if (lbHandNo != null)
                    {
                        lbHandNo.Text = receiptModel.BillOrder.v_hand_no;
                    }
                }
            }

            //水单号
            TextBlock lbBillNo = depevb.FindName("lbBillNo") as TextBlock;
            if (lbBillNo != null)
            {
                lbBillNo.Text = receiptModel.BillOrder.v_no;
            }

            TextBlock lbOperater = depevb.FindName("lbOperater") as TextBlock;
            if (lbOperater != null)
            {
                lbOperater.Text = receiptModel.BillOrder.v_operator_name;
            }

            TextBlock lbCheckoutTime = depevb.FindName("lbCheckoutTime") as TextBlock;
            if (lbCheckoutTime != null)
            {
                // The printed time is the moment the page is built, not the bill's checkout time.
                // All copies queued from one build show the same value.
                lbCheckoutTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            TextBlock lbOrderTime = depevb.FindName("lbOrderTime") as TextBlock;
            if (lbOrderTime != null)
            {
                lbOrderTime.Text = receiptModel.OrderItemTime.ToString("yyyy-MM-dd HH:mm:ss");
            }

            //备注
            TextBlock lbRemark = depevb.FindName("lbRemark") as TextBlock;
            if (lbRemark != null)
            {
                lbRemark.Text = receiptModel.BillOrder.v_mark;
            }

            StackPanel GoodMessagePerent = depevb.FindName("GoodMessagePerent") as StackPanel;
            GoodMessagePerent.Visibility = Visibility.Collapsed;

            //获取支付信息
            ListBox payDiveLine1 = depevb.FindName("payDiveLine1") as ListBox;
            if (payDiveLine1 != null)
            {
                payDiveLine1.ItemsSource = receiptModel.BillPayments;
            }

            //判断套餐是否为空
            Grid ItemGridView = depevb.FindName("ItemGridView") as Grid;
            ListBox ItemListBox2 = depevb.FindName("ItemListBox2") as ListBox;
            // Each of the package, goods and service sections collapses when its list is empty;
            // otherwise its ListBox is bound to the list. The three blocks follow the same
            // pattern.
            if (receiptModel.BillPackageOrderItems == null || receiptModel.BillPackageOrderItems.Count == 0)
            {
                if (ItemGridView != null)
                {
                    ItemGridView.Visibility = Visibility.Collapsed;
                }
            }
            else if (ItemListBox2 != null)
            {
                ItemListBox2.ItemsSource = receiptModel.BillPackageOrderItems;
            }

            //判断商品是否为空
            Grid BillGoodsors = depevb.FindName("BillGoodsors") as Grid;
            ListBox GoodsListBox = depevb.FindName("GoodsListBox") as ListBox;
            if (receiptModel.BillGoodsOrderItems == null || receiptModel.BillGoodsOrderItems.Count == 0)
            {
                if (BillGoodsors != null)
                {
                    BillGoodsors.Visibility = Visibility.Collapsed;
                }
            }
            else if (GoodsListBox != null)
            {
                GoodsListBox.ItemsSource = receiptModel.BillGoodsOrderItems;
            }

            //判断项目是否为空
            Grid BillServerors = depevb.FindName("BillServerors") as Grid;
            ListBox ServerListBox = depevb.FindName("ServerListBox") as ListBox;
            if (receiptModel.BillServerOrderItems == null || receiptModel.BillServerOrderItems.Count == 0)
            {
                if (BillServerors != null)
                {
                    BillServerors.Visibility = Visibility.Collapsed;
                }
            }
            else if (ServerListBox != null)
            {
                ServerListBox.ItemsSource = receiptModel.BillServerOrderItems;
            }

            TextBlock lbGoodsNumber = depevb.FindName("lbGoodsNumber") as TextBlock;
            if (lbGoodsNumber != null)
            {
                // The goods and service totals come from BuildReceiptModel and exclude moved
                // items.
                lbGoodsNumber.Text = "数量：" + receiptModel.GoodsNumber.ToString();
            }

            TextBlock lbGoodsMoney = depevb.FindName("lbGoodsMoney") as TextBlock;
            if (lbGoodsMoney != null)
            {
                lbGoodsMoney.Text = "金额：" + receiptModel.GoodsMoney.ToString();
            }

            TextBlock lbServerNumber = depevb.FindName("lbServerNumber") as TextBlock;
            if (lbServerNumber != null)
            {
                lbServerNumber.Text = "数量：" + receiptModel.ServerNumber.ToString();
            }

            TextBlock lbServerMoney = depevb.FindName("lbServerMoney") as TextBlock;
            if (lbServerMoney != null)
            {
                lbServerMoney.Text = "金额：" + receiptModel.ServerMoney.ToString();
            }

            // With no member record, the whole member block is collapsed, and the option checks
            // inside the else branch are not evaluated.
            if (receiptModel.MemConsumption == null)
            {
                //会员信息
                Grid memInfoView = depevb.FindName("memInfoView") as Grid;
                if (memInfoView != null)
                {
                    memInfoView.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                mem_consumption memConsumption = receiptModel.MemConsumption;

                //会员名称
                TextBlock lbMemberName = depevb.FindName("lbMemberName") as TextBlock;
                if (lbMemberName != null)
                {
                    string memberNo = memConsumption.v_hy_no;
                    string hideMemberNo = MemberParameterSettingManager.Instance.jccsIsExistDataByKeyAndMacToValue("MemberNoHide", _siteNo);
                    // When the MemberNoHide setting is "1", only the first and last characters are
                    // kept. For example, "A12345" prints as "A****5", and a one-character number
                    // "7" prints as "7****7".
                    if (hideMemberNo == "1" && !string.IsNullOrEmpty(memberNo))
                    {
                        memberNo = memberNo.FirstOrDefault().ToString() + "****" + memberNo.LastOrDefault().ToString();
                    }

                    lbMemberName.Text = memConsumption.v_hy_name + "(" + memberNo + ")";
                }

                //会员积分
                if (!PublicInfoManager.GetParamSetting("BackItemPrintMemJifen", PrintParamDefault))
                {
                    WrapPanel memLastIntegrationView = depevb.FindName("memLastIntegrationView") as WrapPanel;
                    if (memLastIntegrationView != null)
                    {
                        memLastIntegrationView.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock memLastIntegration = depevb.FindName("memLastIntegration") as TextBlock;
                    if (memLastIntegration != null)
                    {
                        memLastIntegration.Text = memConsumption.f_jifen.HasValue ? memConsumption.f_jifen.ToString() : "0";
                    }
                }

                //累计积分
                if (!PublicInfoManager.GetParamSetting("BackItemPrintMemSumJifen", PrintParamDefault))
                {
                    WrapPanel memIntegrationView = depevb.FindName("memIntegrationView") as WrapPanel;
                    if (memIntegrationView != null)
                    {
                        memIntegrationView.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock memIntegration = depevb.FindName("memIntegration") as TextBlock;
                    if (memIntegration != null)
                    {
                        memIntegration.Text = memConsumption.f_sum_jifen.HasValue ? memConsumption.f_sum_jifen.ToString() : "0";
                    }
                }

                //消费前金额
                if (!PublicInfoManager.GetParamSetting("BackItemPrintMemBeforeMoney", PrintParamDefault))
                {
                    WrapPanel moneyRemainingView2 = depevb.FindName("moneyRemainingView2") as WrapPanel;
                    if (moneyRemainingView2 != null)
                    {
                        moneyRemainingView2.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock lbMoneyRemaining2 = depevb.FindName("lbMoneyRemaining2") as TextBlock;
                    if (lbMoneyRemaining2 != null)
                    {
                        // Balance before this consumption is the last total plus this
                        // consumption's total. For example, 80 + 20 gives 100. If either value is
                        // null, the nullable sum is null and prints as 0.
                        decimal allmemMoney = (memConsumption.f_last_total_money + memConsumption.f_total_money).GetValueOrDefault();
                        lbMoneyRemaining2.Text = allmemMoney.ToString();
                    }
                }

                //余额
                if (!PublicInfoManager.GetParamSetting("BackItemPrintMemMoney", PrintParamDefault))
                {
                    WrapPanel moneyRemainingView = depevb.FindName("moneyRemainingView") as WrapPanel;
                    if (moneyRemainingView != null)
                    {
                        moneyRemainingView.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    TextBlock lbMoneyRemaining = depevb.FindName("lbMoneyRemaining") as TextBlock;
                    if (lbMoneyRemaining != null)
                    {
                        // The printed balance is f_last_total_money, or 0 when it has no value.
                        decimal allMem = !memConsumption.f_last_total_money.HasValue ? decimal.Zero : memConsumption.f_last_total_money.Value;

                        lbMoneyRemaining.Text = allMem.ToString();
                    }
                }
            }

            //子项目剩余
            if (PublicInfoManager.GetParamSettingDefault("BackItemPrintMemRemaining", PrintParamDefault) && receiptModel.MemRemainingModelList != null && receiptModel.MemRemainingModelList.Count > 0)
            {
                // The remaining-times section is shown only when the option lookup returns true
                // and the model has at least one remaining entry.
                Grid memRemainingView = depevb.FindName("memRemainingView") as Grid;
                if (memRemainingView != null)
                {
                    memRemainingView.Visibility = Visibility.Visible;

                    ListBox lbMemRemaining = depevb.FindName("lbMemRemaining") as ListBox;
                    lbMemRemaining.ItemsSource = receiptModel.MemRemainingModelList;
                }
            }

            //门店电话与地址
            WrapPanel telViewBox = depevb.FindName("telViewBox") as WrapPanel;
            WrapPanel addressViewBox = depevb.FindName("addressViewBox") as WrapPanel;
            // Without any company or shop info, both the phone and address panels collapse.
            // Otherwise each collapses on its own when its value is empty or its option is off.
            if (receiptModel.ComplanyInfo == null)
            {
                if (telViewBox != null)
                {
                    telViewBox.Visibility = Visibility.Collapsed;
                }

                if (addressViewBox != null)
                {
                    addressViewBox.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                bool isShowAddress = PublicInfoManager.GetParamSetting("BackItemPrintAddress", PrintParamDefault);
                if (string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company_address) || !isShowAddress)
                {
                    addressViewBox.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock lbAddress = depevb.FindName("lbAddress") as TextBlock;
                    if (lbAddress != null)
                    {
                        lbAddress.Text = receiptModel.ComplanyInfo.v_company_address;
                    }
                }

                bool isShowTelphone = PublicInfoManager.GetParamSetting("BackItemPrintTelphone", PrintParamDefault);
                if (string.IsNullOrEmpty(receiptModel.ComplanyInfo.v_company_tel) || !isShowTelphone)
                {
                    telViewBox.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TextBlock lbTelphone = depevb.FindName("lbTelphone") as TextBlock;
                    if (lbTelphone != null)
                    {
                        lbTelphone.Text = receiptModel.ComplanyInfo.v_company_tel;
                    }
                }
            }

            //显示二维码
            if (PublicInfoManager.CurrentBillsORCodeImage != null)
            {
                // Uses the QR image cached by BuildReceiptModel; when none is cached, the image
                // keeps the template's visibility.
                Image imgBillsORCode = depevb.FindName("imgBillsORCode") as Image;
                if (imgBillsORCode != null)
                {
                    imgBillsORCode.Visibility = Visibility.Visible;
                    imgBillsORCode.Source = PublicInfoManager.CurrentBillsORCodeImage;
                }
            }

            // Matches the 5000-unit page height set in PrintBackItemReceipt, so the page fills the
            // tall page.
            depevb.Height = 5000;

            //协议挂账打印
            if (receiptModel.ProtocolModel != null)
            {
                // The protocol block is shown when a protocol record exists. It prints v_gzuname
                // in the xyTel field and the amount from f_xy_money, which must have a value.
                Grid xyMessagePerent = depevb.FindName("xyMessagePerent") as Grid;
                if (xyMessagePerent != null)
                {
                    xyMessagePerent.Visibility = Visibility.Visible;
                }

                TextBlock xyTel = depevb.FindName("xyTel") as TextBlock;
                if (xyTel != null)
                {
                    xyTel.Text = receiptModel.ProtocolModel.v_gzuname;
                }

                TextBlock xyMoney = depevb.FindName("xyMoney") as TextBlock;
                if (xyMoney != null)
                {
                    xyMoney.Text = receiptModel.ProtocolModel.f_xy_money.Value.ToString();
                }
            }

            // The FixedPage is wrapped in a PageContent, because FixedDocument.Pages holds
            // PageContent entries. Each call adds one more page to the document.
            PageContent pageContent = new PageContent();
            ((IAddChild)pageContent).AddChild(depevb);
            document.Pages.Add(pageContent);
        }

        /// <summary>
        /// Delegate type that lets Dispatcher.BeginInvoke pass the dialog and paginator as two
        /// arguments to PrintPaginator.
        /// </summary>
        private delegate void PrintDocumentHandler(PrintDialog pdlg, DocumentPaginator paginator);
        /// <summary>
        /// Dispatcher callback for one copy. It selects the queue for the current _printerName and
        /// then queues the actual PrintDocument call.
        /// </summary>
        private static void PrintPaginator(object obj, object paginatorObj)
        {
            PrintDialog pdlg = (PrintDialog)obj;

            DocumentPaginator paginator = (DocumentPaginator)paginatorObj;

            // The queue is resolved when this callback runs. If no queue is found for the name,
            // the copy is dropped without a log entry.
            System.Printing.PrintQueue printer = PublicInfoManager.GetPrintQueue(_printerName);

            if (printer != null)
            {
                pdlg.PrintQueue = printer;

                // The print is queued as a further dispatcher callback. Any exception from
                // PrintDocument is written to the info log, and the remaining copies still run.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // An empty job description is passed, so the spooler entry gets no
                        // descriptive name from this call.
                        pdlg.PrintDocument(paginator, "");
                    }
                    catch (TargetInvocationException e)
                    {
                        LogHelper.WriteInfoLog(typeof(BackItemPrintManage), "Exception error:" + e.Message);
                    }
                    catch (AccessViolationException e)
                    {
                        LogHelper.WriteInfoLog(typeof(BackItemPrintManage), "Exception error:" + e.Message);
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteInfoLog(typeof(BackItemPrintManage), "Exception error:" + e.Message);
                    }
                }));
            }
        }
    }
}
