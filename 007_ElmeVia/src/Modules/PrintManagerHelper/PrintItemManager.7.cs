/*
 * Turns a bill's prestored line items into receipt models and prints them through WPF document
 * printing. PrintReceipt builds one model, lays it out in a FixedDocument sized to the receipt
 * width it picks, and queues one dispatcher print call per copy. BackItemPrint feeds PrintReceipt
 * a returned-order list from the UI dispatcher. GetBillsReceiptModelList filters items by
 * configured item types and groups them by item type number, building one receipt model per group
 * with employee status lines, per-category totals, company and shop details, the bill order and
 * the GetGuaZhangBill record. The methods share static state across the partial class: the
 * bill-number fields and the cached bill QR image in FrontOfficeParameterSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Printing;
using System.Windows.Threading;
using ElmeVia.Models.Model;
using ElmeVia.Common;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.SystemManagement;


namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        /// <summary>
        /// 打印订单小票
        /// </summary>
        private static void PrintReceipt(List<bill_prestore_item> prestoreList,
            object billNo, int printCount, QrCodeInfoEnum qrCodeType)
        {
            // The bill number is kept in the static field KqI6pfNiZv before the model is built.
            // The cast throws InvalidCastException for a non-string object, while null passes
            // through as a null string.
            KqI6pfNiZv = (string)(billNo);
            // A null model from BuildBillsReceiptModel means nothing is laid out or queued for
            // printing.
            BillsReceiptModel receiptModel = BuildBillsReceiptModel(prestoreList);
            if (receiptModel == null)
            {
                return;
            }
            FixedDocument document = new FixedDocument();
            DocumentViewer viewer = new DocumentViewer();
            PrintDialog printDialog = new PrintDialog();
            // The zero (default) value of QrCodeInfoEnum selects the narrower width, and every
            // other value selects the wider one. The paginator page, the viewer and the print
            // ticket media get the same width, so the layout and the paper agree.
            if (qrCodeType == default(QrCodeInfoEnum))
            {
                // The height of 5000 is a fixed tall page, so a long receipt can stay on one page.
                // Both values are in WPF device-independent units.
                document.DocumentPaginator.PageSize = new Size(219.21259842519686, 5000);
                viewer.Width = 219.21259842519686;
                viewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(219.21259842519686, 5000);
            }
            else
            {
                document.DocumentPaginator.PageSize = new Size(302.3622047244095, 5000);
                viewer.Width = 302.3622047244095;
                viewer.Height = 5000;
                printDialog.PrintTicket.PageMediaSize = new PageMediaSize(302.3622047244095, 5000);
            }
            // The document goes in by ref, so CreateReceiptDocument may fill it or replace the
            // instance. That is why the viewer is given the document only after this call.
            CreateReceiptDocument(ref document, qrCodeType, receiptModel);
            viewer.Document = document;
            // Each copy is its own Background-priority dispatcher call to PrintPaginator, sharing
            // one dialog and one paginator. A printCount of 0 or less queues nothing, and the
            // method returns before any copy has printed.
            for (int i = 0; i < printCount; i++)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new PrintPaginatorHandler(PrintPaginator), printDialog, viewer.Document.DocumentPaginator);
            }
        }

        private static List<BillsReceiptModel> GetBillsReceiptModelList(object billNo, 
            List<bill_prestore_item> prestoreList)
        {
            List<bill_prestore_item> itemList = null;
            // The bill number is also stored in the static field FXS6zyKOCa. The same cast rule as
            // in PrintReceipt applies.
            FXS6zyKOCa = (string)billNo;
            bill_order_data billOrder = BillsManager.Instance.GetBillOrderDataModel((string)(billNo));
            itemList = prestoreList;
            // No order for the bill number means no receipts: null is returned before any item is
            // looked at.
            if (billOrder == null)
            {
                return null;
            }
            int totalDocumentsPrint = 0;
            string documentPrintSetting = FrontOfficeParameterSetting.GetGeneralSettingForKey(
                FrontOfficeParameterSetting.i_totalDocumentsPrint);
            if (documentPrintSetting != null)
            {
                // A missing or unparsable setting leaves totalDocumentsPrint at 0.
                int.TryParse(documentPrintSetting, out totalDocumentsPrint);
            }
            if (itemList == null || itemList.Count == 0)
            {
                return null;
            }
            // Type filtering happens only when the project-type-print flag is on and the device
            // setting lists at least one item type number.
            bool isItemTypePrint = FrontOfficeParameterSetting.GetParamSettingDefault(
                 FrontOfficeParameterSetting.i_project_type_print, "");
            string itemTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_item_type_show);
            if (!string.IsNullOrEmpty(itemTypeShow))
            {
                if (isItemTypePrint)
                {
                    // Each comma-separated token is a pass over all items. With the setting
                    // "n,03", the first pass keeps items whose i_item_list_type is "1" or "56",
                    // and the second keeps items whose v_item_type_no is "03". The result is
                    // ordered by token, then by original order. An item matching two tokens is
                    // added once per match.
                    string[] itemTypeNos = itemTypeShow.Split(',');
                    List<bill_prestore_item> filteredItems = new List<bill_prestore_item>();
                    for (int i = 0; i < itemTypeNos.Length; i++)
                    {
                        foreach (bill_prestore_item item in itemList)
                        {
                            if (itemTypeNos[i] == "n") 
                            {
                                if (item.i_item_list_type == "1" || item.i_item_list_type == "56")
                                {
                                    filteredItems.Add(item);
                                    // continue skips the type-number comparison, so an item taken
                                    // by the "n" token is not added a second time in the same
                                    // pass.
                                    continue;
                                }
                            }
                            if (item.v_item_type_no == itemTypeNos[i])
                            {
                                filteredItems.Add(item);
                            }
                        }
                    }
                    itemList = filteredItems;
                }
            }
            // Lines with a zero or negative buy quantity are dropped, so they neither print nor
            // count toward any total. ToList makes a new list, so the caller's list is never
            // shortened.
            itemList = itemList.Where(p => p.n_buy_num > 0).ToList();

            if (itemList == null || itemList.Count == 0)
            {
                return null;
            }
            // Items are grouped by v_item_type_no, and items with a null or empty type number are
            // left out. If every item lacks one, the method returns an empty list rather than
            // null.
            Dictionary<string, List<bill_prestore_item>> itemTypeGroups = new Dictionary<string, List<bill_prestore_item>>();
            foreach (bill_prestore_item item in itemList)
            {
                if (!string.IsNullOrEmpty(item.v_item_type_no))
                {
                    if (!itemTypeGroups.ContainsKey(item.v_item_type_no))
                    {
                        List<bill_prestore_item> groupItems = new List<bill_prestore_item>();
                        groupItems.Add(item);
                        itemTypeGroups.Add(item.v_item_type_no, groupItems);
                    }
                    else
                    {
                        List<bill_prestore_item> groupItems = itemTypeGroups[item.v_item_type_no] as List<bill_prestore_item>;
                        groupItems.Add(item);
                        itemTypeGroups[item.v_item_type_no] = groupItems;
                    }
                }
            }
            // The salesman setting is read once for all groups. Only the exact value "1" turns the
            // salesman line on.
            string salesmanPrint = WorkParamenterSetting.GetSystemParameterSettingForKey(
                 WorkParamenterSetting.i_salesman_name_no_print);
            List<BillsReceiptModel> receiptModelList =
                new List<BillsReceiptModel>();
            foreach (KeyValuePair<string, List<bill_prestore_item>> group in itemTypeGroups)
            {
                if (group.Value != null && group.Value.Count > 0)
            {
                    // Each type group gets its own receipt model, with separate goods, service and
                    // package line lists.
                    decimal totalMoney = 0;
                    decimal totalNumber = 0;
                    BillsReceiptModel receiptModel = new BillsReceiptModel();
                    List<BillsReceiptItemModel> goodsItems = new List<BillsReceiptItemModel>();
                    List<BillsReceiptItemModel> serverItems = new List<BillsReceiptItemModel>();
                    List<BillsReceiptItemModel> packageItems = new List<BillsReceiptItemModel>();
                    foreach (bill_prestore_item prestoreItem in group.Value)
                    {
                        // Status 1 lines get the "[退]" prefix. The Contains check keeps repeated
                        // calls from stacking it. The caller's item object is changed, so the
                        // renamed text stays after this method returns.
                        switch (prestoreItem.i_status)
                        {
                            case 1:
                                {
                                    if (!prestoreItem.v_item_name.Contains("[退]"))
                                    {
                                        prestoreItem.v_item_name = "[退]" + prestoreItem.v_item_name;
                                    }
                                }
                                break;
                        }
                        BillsReceiptItemModel receiptItem = new BillsReceiptItemModel();
                        receiptItem.PrestoreItem = prestoreItem;
                        receiptItem.GuestNames = "";
                        receiptItem.EmpServiceStatusList =
                                new List<EmpServiceStatus>();
                        // This block and the five after it share one pattern: comma-separated
                        // numbers and names are paired by index, and empty number tokens are
                        // skipped. For example, numbers "E1,,E3" with names "A,B,C" yield E1/A and
                        // E3/C. Each block adds a different status label.
                        if (prestoreItem.v_no_specify_guest_no != null && prestoreItem.v_no_specify_guest_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_no_specify_guest_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_no_specify_guest_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "无指客";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        // Specified-guest pairs follow the unspecified ones in
                        // EmpServiceStatusList, because block order sets list order.
                        if (prestoreItem.v_specify_guest_no != null && prestoreItem.v_specify_guest_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_specify_guest_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_specify_guest_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "点客";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        if (prestoreItem.v_overtime_no != null && prestoreItem.v_overtime_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_overtime_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_overtime_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "加时";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        if (prestoreItem.v_call_clock_no != null && prestoreItem.v_call_clock_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_call_clock_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_call_clock_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "搓灯";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        // Select-clock pairs are read the same way, labelled 选钟.
                        if (prestoreItem.v_select_clock_no != null && prestoreItem.v_select_clock_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_select_clock_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_select_clock_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "选钟";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        // Add-clock pairs come last, so their entries follow every earlier status
                        // entry.
                        if (prestoreItem.v_addbell_clock_no != null && prestoreItem.v_addbell_clock_name != null)
                        {
                            string[] empNos =
                                prestoreItem.v_addbell_clock_no.Split(',');
                            string[] empNames =
                                prestoreItem.v_addbell_clock_name.Split(',');
                            for (int i = 0; i < empNos.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(empNos[i]))
                                {
                                    EmpServiceStatus empStatus = new EmpServiceStatus();
                                    empStatus.EmpNo = empNos[i];
                                    empStatus.EmpName = empNames[i];
                                    empStatus.EmpStatus = "加钟";
                                    receiptItem.EmpServiceStatusList.Add(empStatus);
                                }
                            }
                        }
                        // GuestNames joins the whole name strings in the same order as the status
                        // blocks, each followed by a space. If nothing was added, it becomes "无".
                        if (prestoreItem.v_no_specify_guest_name != null)
                        {
                            receiptItem.GuestNames += prestoreItem.v_no_specify_guest_name + " ";
                        }
                        if (prestoreItem.v_specify_guest_name != null && prestoreItem.v_specify_guest_name.Length > 0)
                        {
                            receiptItem.GuestNames += prestoreItem.v_specify_guest_name + " ";
                        }
                        if (prestoreItem.v_overtime_name != null && prestoreItem.v_overtime_name.Length > 0)
                        {
                            receiptItem.GuestNames += prestoreItem.v_overtime_name + " ";
                        }
                        if (prestoreItem.v_call_clock_name != null && prestoreItem.v_call_clock_name.Length > 0)
                        {
                            receiptItem.GuestNames += prestoreItem.v_call_clock_name + " ";
                        }
                        if (prestoreItem.v_select_clock_name != null && prestoreItem.v_select_clock_name.Length > 0)
                        {
                            receiptItem.GuestNames += prestoreItem.v_select_clock_name + " ";
                        }

                        if (prestoreItem.v_addbell_clock_name != null && prestoreItem.v_addbell_clock_name.Length > 0)
                        {
                            receiptItem.GuestNames += prestoreItem.v_addbell_clock_name + " ";
                        }
                        if (string.IsNullOrEmpty(receiptItem.GuestNames))
                        {
                            receiptItem.GuestNames = "无";
                        }
                        receiptItem.EmpServerSalesmanInfo = "";
                        // When enabled, a name and a number give "业务员:A(007)", and a number alone
                        // gives "业务员:007". With neither, the info stays empty.
                        if (salesmanPrint == "1")
                        {
                            if (!string.IsNullOrEmpty(prestoreItem.v_salesman_name))
                            {
                                receiptItem.EmpServerSalesmanInfo = "业务员:" + prestoreItem.v_salesman_name;
                                if (!string.IsNullOrEmpty(prestoreItem.v_salesman_no))
                                {
                                    receiptItem.EmpServerSalesmanInfo +=
                                        "(" + prestoreItem.v_salesman_no + ")";
                                }
                            }
                            else if (!string.IsNullOrEmpty(prestoreItem.v_salesman_no))
                            {
                                receiptItem.EmpServerSalesmanInfo += "业务员:" + prestoreItem.v_salesman_no;
                            }
                        }
                        // List type "56" always goes to the package list, whatever its classify
                        // value. Classify 0 goes to service, 1 to goods and 2 to package. Any
                        // other classify with another list type is left off this receipt.
                        if (prestoreItem.i_item_classify == 0 && prestoreItem.i_item_list_type != "56")
                        {
                            serverItems.Add(receiptItem);
                        }
                        else if (prestoreItem.i_item_classify == 1 && prestoreItem.i_item_list_type != "56")
                        {
                            goodsItems.Add(receiptItem);
                        }
                        else if (prestoreItem.i_item_classify == 2 || prestoreItem.i_item_list_type == "56")
                        {
                            packageItems.Add(receiptItem);
                        }
                    }
                    receiptModel.BillGoodsOrderItems = goodsItems;
                    receiptModel.BillServerOrderItems = serverItems;
                    receiptModel.BillPackageOrderItems = packageItems;
                    totalMoney = 0;
                    // Only positive prices are summed: goods prices 10, -3 and 5 give a GoodsMoney
                    // of 15. Package lines get no money or quantity totals.
                    goodsItems.Where(p => p.PrestoreItem.i_total_price > 0).ToList().ForEach(p => totalMoney += Convert.ToDecimal(p.PrestoreItem.i_total_price));
                    receiptModel.GoodsMoney = totalMoney;
                    totalMoney = 0;
                    serverItems.Where(p => p.PrestoreItem.i_total_price > 0).ToList().ForEach(p => totalMoney += Convert.ToDecimal(p.PrestoreItem.i_total_price));
                    receiptModel.ServerMoney = totalMoney;
                    totalNumber = 0;
                  // The quantity filter keeps every line here, since non-positive quantities were
                  // already removed before grouping.
                  goodsItems.Where(p => p.PrestoreItem.n_buy_num > 0).ToList().ForEach(p => totalNumber += Convert.ToDecimal(p.PrestoreItem.n_buy_num));
                    receiptModel.GoodsNumber = totalNumber;
                    totalNumber = 0;
                    serverItems.Where(p => p.PrestoreItem.n_buy_num > 0).ToList().ForEach(
                        p => totalNumber += Convert.ToDecimal(p.PrestoreItem.n_buy_num));
                    receiptModel.ServerNumber = totalNumber;
                    // Company records are fetched again for each group, and the first record
                    // becomes the company info.
                    List<sys_comp_info> companyList = CompanyManager.Instance.getGsxxLBList();
                    if (companyList != null)
                    {
                        sys_comp_info company = companyList.FirstOrDefault();
                        receiptModel.ComplanyInfo = company;
                    }
                    // Shop name, phone and address overwrite those fields on the company object,
                    // creating one if there was none. When both lookups return nothing,
                    // ComplanyInfo stays null.
                    sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
                    if (shopInfo != null)
                    {
                        if (receiptModel.ComplanyInfo == null)
                        {
                            receiptModel.ComplanyInfo = new sys_comp_info();
                        }
                        receiptModel.ComplanyInfo.v_company = shopInfo.v_shop_name;
                        receiptModel.ComplanyInfo.v_company_tel = shopInfo.v_shop_telphone;
                        receiptModel.ComplanyInfo.v_company_address = shopInfo.v_shop_address;
                    }
                    receiptModel.BillOrder = billOrder;
                    // The QR image is loaded once into a static cache shared by later calls. If
                    // the configured path is empty, the cache stays null, and the load is tried
                    // again for the next group.
                    if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
                    {
                        string qrCodePath = FrontOfficeParameterSetting.GetDeviceSettingForKey(
                            FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                        if (!string.IsNullOrEmpty(qrCodePath))
                        {
                            FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelperManager.BitmapToBitmapImage(qrCodePath);
                        }
                    }
                    // The GetGuaZhangBill record for this bill is attached to every group's model.
                    receiptModel.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill((string)billNo);
                    // Remaining-time lines are built only when MemConsumption is set. Records with
                    // a null i_total_time are filtered out first, so reading .Value does not
                    // throw.
                    if (receiptModel.MemConsumption != null)
                    {
                        receiptModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                        List<mem_items_time_data> timeDataList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(receiptModel.MemConsumption.v_hy_no).Where(p => p.i_total_time != null).ToList();
                        foreach (mem_items_time_data timeData in timeDataList)
                        {
                            RechargeTimeItemModel timeItem =
                                new RechargeTimeItemModel();
                            timeItem.ItemName = timeData.v_good_name;
                            timeItem.ItemTotalTime = timeData.i_total_time.Value;
                            receiptModel.MemRemainingModelList.Add(timeItem);
                        }
                    }
                    // The group key is stored in goodTypeNo, so each receipt carries the item type
                    // it was built for.
                    receiptModel.goodTypeNo = group.Key;
                    receiptModelList.Add(receiptModel);
                }
            }
            // The list holds one model per item type group, in the dictionary's enumeration order.
            return receiptModelList;
        }

        /// <summary>
        /// 后台退单
        /// </summary>
        /// <param name="prestoreList"></param>
        public static void BackItemPrint(List<bill_prestore_item> prestoreList)
        {
            // A null or empty list queues nothing.
            if (prestoreList == null || prestoreList.Count == 0)
            {
                return;
            }
            // The print runs later on the UI dispatcher at Background priority. The list is
            // captured by reference, so changes made to it before the call runs are seen.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                var billNo = "";
                // Only the first item's v_djbh is used, as the bill number for the whole list.
                billNo = prestoreList.FirstOrDefault().v_djbh;
                // One copy is printed with Type88Mm. PrintReceipt picks the page width from
                // whether this value equals the enum's default.
                PrintReceipt(prestoreList, billNo, 1, QrCodeInfoEnum.Type88Mm);
            }));
        }
    }
}
