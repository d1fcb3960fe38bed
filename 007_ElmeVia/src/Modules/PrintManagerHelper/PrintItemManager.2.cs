/*
 * Builds the data model for one bill's receipt and sends a paginated document to a named print
 * queue. GetBillsReceiptModel loads the bill order and filters the supplied prestore items by
 * print settings. It then turns each item into a receipt line with staff and guest text, sorts the
 * lines into goods, service and package groups with totals, and attaches company, shop, protocol
 * and member data. BeginPrint then prints the document. The two methods share FXS6zyKOCa: the
 * builder stores the order number there and BeginPrint uses it in the print job description, so
 * the builder must run first for the job to name the right order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        #region 根据账单编号返回小票数据模型
        /// <summary>
        /// 根据账单编号返回小票数据模型
        /// </summary>
        private BillsReceiptModel GetBillsReceiptModel(string orderNo, List<bill_prestore_item> bill_prestore_item_list, bool is_all_print)
        {
            // Stored before any early return, so even a bill that yields no model leaves its order
            // number here for a later BeginPrint call.
            FXS6zyKOCa = orderNo;
            BillsReceiptModel billsReceiptModel = new BillsReceiptModel();
            // If no bill order exists for this number, nothing else is built and the caller gets
            // null.
            var billsReceipt = BillsManager.Instance.GetBillOrderDataModel(orderNo);
            // This list is reassigned by the filters below, but its item objects are shared with
            // the caller's list, so the name changes made later alter the caller's items too.
            var prestore_item_list = bill_prestore_item_list;
            if (billsReceipt == null)
            {
                return null;
            }

            // The status filter applies only to a partial print. With is_all_print true, every
            // supplied item is kept whatever its status.
            if (!is_all_print)
            {
                int totalDocs = 0;
                // The total-documents setting is read as text. A missing value, an unparsable
                // value or "0" all leave totalDocs at 0, which turns the status filter on.
                string config = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint);
                if (config != null)
                {
                    int.TryParse(config, out totalDocs);
                }
                if (totalDocs == 0)
                {
                    // Keeps only items with i_status above 3. For example, items with statuses 1,
                    // 2, 4 and 5 reduce to the 4 and 5 items. When this filter runs, the status 1
                    // and 2 name prefixes below never apply.
                    prestore_item_list = prestore_item_list.Where(x => x.i_status > 3).ToList();
                }
            }
            // Returns null when nothing is left to print, including when a null list is passed
            // with is_all_print true.
            if (prestore_item_list == null || prestore_item_list.Count == 0)
            {
                return null;
            }
            // The project-type flag and a non-empty type list must both be set before the list is
            // narrowed to the configured item types.
            var project_is_owner = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_project_type_print, "");
            //优先打印某项菜品
            var pritem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_item_type_show);
            if (!String.IsNullOrEmpty(pritem))
            {
                if (project_is_owner)
                {
                    // The setting is a comma-separated list of type numbers. The output follows
                    // the list's order, so "A1,B2" puts all A1 items before all B2 items, each
                    // group keeping its original relative order.
                    string[] type = pritem.Split(new char[] { ',' });
                    List<bill_prestore_item> new_prestore_item_list = new List<bill_prestore_item>();
                    // Items that match no listed type are dropped. A type listed twice, such as
                    // "A1,A1", adds its items twice.
                    for (int j = 0; j < type.Length; j++)
                    {
                        foreach (var pre_item in prestore_item_list)
                        {
                            // The entry "I9" also accepts items whose list type equals either of
                            // two fixed markers. The continue keeps such an item from being added
                            // a second time by the type-number check for the same entry.
                            if (type[j] == "I9")
                            {
                                if (pre_item.i_item_list_type == HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1808) || pre_item.i_item_list_type == HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1814))
                                {
                                    new_prestore_item_list.Add(pre_item);
                                    continue;
                                }
                            }
                            if (pre_item.v_item_type_no == type[j])
                            {
                                new_prestore_item_list.Add(pre_item);
                            }
                        }
                    }
                    // The narrowed list can be empty, for example when no item matches any listed
                    // type. That case is caught by the next check.
                    prestore_item_list = new_prestore_item_list;
                }
            }
            if (prestore_item_list == null || prestore_item_list.Count == 0)
            {
                return null;
            }
            // These three groups become the goods, service and package sections of the receipt,
            // and each has its own totals below.
            List<BillsReceiptItemModel> billGoodsOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> billServerOrderItems = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> billPackageOrderItems = new List<BillsReceiptItemModel>();
            if (prestore_item_list != null && prestore_item_list.Count > 0)
            {
                foreach (var item in prestore_item_list)
                {
                    BillsReceiptItemModel billsReceiptItemModel = new BillsReceiptItemModel();
                    // Status 1 and 2 items get different fixed prefixes on their names. Both
                    // checks can run in sequence, but a single status matches at most one of them.
                    if (item.i_status == 2)
                    {
                        item.v_item_name = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12670) + item.v_item_name;
                    }
                    if (item.i_status == 1)
                    {
                        item.v_item_name = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12680) + item.v_item_name;
                    }
                    // Items of the package list type get a marker prefix. The Contains check keeps
                    // the marker from being added twice when the same item object is processed
                    // again.
                    if (item.i_item_list_type == HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1814))
                    {
                        if (!item.v_item_name.Contains(HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12690)))
                        {
                            item.v_item_name = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12690) + item.v_item_name;
                        }
                    }
                    billsReceiptItemModel.PrestoreItem = item;
                    billsReceiptItemModel.GuestNames = "";
                    billsReceiptItemModel.ItemRemark = item.v_mark;
                    billsReceiptItemModel.EmpServiceStatusList = new List<EmpServiceStatus>();
                    EmpServiceStatus empServiceStatus = null;
                    // Collects one text entry per assigned staff member across all six staff
                    // categories below. It later becomes EmpServerSalesmanInfo.
                    string str_emp_and_status = "";

                    // Each staff category stores parallel comma-separated number and name lists.
                    // The name at index i belongs to the number at index i, and the category is
                    // skipped unless both lists are non-null.
                    if (item.v_no_specify_guest_no != null && item.v_no_specify_guest_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_no_specify_guest_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_no_specify_guest_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            // Empty number slots are skipped. For example, numbers "E1,,E3" with
                            // names "A,,C" give two entries, E1/A and E3/C.
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12700);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }

                    // Same pairing as the block above, with a different fixed status text. The
                    // reused array names here hold the specified-staff lists.
                    if (item.v_specify_guest_no != null && item.v_specify_guest_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_specify_guest_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_specify_guest_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {

                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12708);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }

                    // Same pairing again for the overtime lists, each entry tagged with its own
                    // status text.
                    if (item.v_overtime_no != null && item.v_overtime_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_overtime_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_overtime_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12716);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }
                    // Same pairing for the call-clock lists.
                    if (item.v_call_clock_no != null && item.v_call_clock_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_call_clock_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_call_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12724);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }

                    // Same pairing for the select-clock lists.
                    if (item.v_select_clock_no != null && item.v_select_clock_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_select_clock_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_select_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12738);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }

                    // Same pairing for the add-bell lists, the last of the six categories feeding
                    // the staff text.
                    if (item.v_addbell_clock_no != null && item.v_addbell_clock_name != null)
                    {
                        string[] v_no_specify_guest_nos = item.v_addbell_clock_no.Split(new char[] { ',' });
                        string[] v_no_specify_guest_names = item.v_addbell_clock_name.Split(new char[] { ',' });
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            if (!String.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                empServiceStatus = new EmpServiceStatus();
                                empServiceStatus.EmpNo = v_no_specify_guest_nos[i];
                                empServiceStatus.EmpName = v_no_specify_guest_names[i];
                                empServiceStatus.EmpStatus = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12746);
                                billsReceiptItemModel.EmpServiceStatusList.Add(empServiceStatus);
                                str_emp_and_status += empServiceStatus.EmpName + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(10738) + empServiceStatus.EmpStatus + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12508);
                            }
                        }
                    }

                    // When staff entries exist, the salesman is appended after a separator.
                    // Without a salesman, trailing commas are trimmed instead. Either way the
                    // result gets a fixed leading label.
                    if (!String.IsNullOrEmpty(str_emp_and_status))
                    {
                        if (!String.IsNullOrEmpty(item.v_salesman_name))
                        {
                            str_emp_and_status = str_emp_and_status + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12754) + item.v_salesman_name;
                        }
                        else
                        {
                            str_emp_and_status = str_emp_and_status.TrimEnd(new char[] { ',' });
                        }
                        billsReceiptItemModel.EmpServerSalesmanInfo = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12766) + str_emp_and_status;
                    }
                    else
                    {
                        // With no staff entries, the text is the separator plus the salesman name
                        // with no leading label, or stays empty when there is no salesman either.
                        if (!String.IsNullOrEmpty(item.v_salesman_name))
                        {
                            str_emp_and_status = str_emp_and_status + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12754) + item.v_salesman_name;
                        }
                        billsReceiptItemModel.EmpServerSalesmanInfo = str_emp_and_status;
                    }

                    // Only this first name field is checked for null alone, so an empty string
                    // still appends its suffix. The later fields also require a non-zero length.
                    if (item.v_no_specify_guest_name != null)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_no_specify_guest_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12776);
                    }
                    // Each non-empty name list is appended with its own fixed suffix, in a set
                    // order: unspecified, specified, overtime, call clock, select clock, add bell.
                    if (item.v_specify_guest_name != null && item.v_specify_guest_name.Length > 0)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_specify_guest_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12786);
                    }
                    if (item.v_overtime_name != null && item.v_overtime_name.Length > 0)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_overtime_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12796);
                    }
                    if (item.v_call_clock_name != null && item.v_call_clock_name.Length > 0)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_call_clock_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12810);
                    }
                    if (item.v_select_clock_name != null && item.v_select_clock_name.Length > 0)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_select_clock_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12830);
                    }
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_name.Length > 0)
                    {
                        billsReceiptItemModel.GuestNames = billsReceiptItemModel.GuestNames + item.v_addbell_clock_name + HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12844);
                    }
                    // When no name list contributed anything, GuestNames gets a fixed fallback
                    // text, so a line never prints an empty guest field.
                    if (String.IsNullOrEmpty(billsReceiptItemModel.GuestNames))
                    {
                        billsReceiptItemModel.GuestNames = HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12858);
                    }

                    // Routing rule: classify 0 goes to service and 1 goes to goods, unless the
                    // item has the package list type. Classify 2 or the package list type goes to
                    // package. An item with any other classify value and a different list type
                    // joins no group, so it is neither printed nor counted.
                    if (item.i_item_classify == 0 && item.i_item_list_type != HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1814))
                    {
                        billServerOrderItems.Add(billsReceiptItemModel);
                    }
                    else if (item.i_item_classify == 1 && item.i_item_list_type != HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1814))
                    {
                        billGoodsOrderItems.Add(billsReceiptItemModel);
                    }
                    else if (item.i_item_classify == 2 || item.i_item_list_type == HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(1814))
                    {
                        billPackageOrderItems.Add(billsReceiptItemModel);
                    }
                }
            }
            // The groups are stored before they are totalled. The totals below read the same
            // lists, so the model's lists and amounts always agree.
            billsReceiptModel.BillGoodsOrderItems = billGoodsOrderItems;
            billsReceiptModel.BillServerOrderItems = billServerOrderItems;
            billsReceiptModel.BillPackageOrderItems = billPackageOrderItems;

            // Each group total sums quantity times price over all items in the group, computed as
            // decimal and rounded to two places.
            decimal total = 0;
            // As a worked example, goods lines of 3 at 12.5 and 1 at 0.125 sum to 37.625.
            // Math.Round on a decimal rounds half to even by default, so GoodsMoney becomes 37.62.
            billGoodsOrderItems.ForEach(i => total += (decimal)i.PrestoreItem.i_num * (decimal)i.PrestoreItem.n_price);
            billsReceiptModel.GoodsMoney = Math.Round(total, 2);

            total = 0;
            billServerOrderItems.ForEach(i => total += (decimal)i.PrestoreItem.i_num * (decimal)i.PrestoreItem.n_price);
            billsReceiptModel.ServerMoney = Math.Round(total, 2);

            total = 0;
            billPackageOrderItems.ForEach(i => total += (decimal)i.PrestoreItem.i_num * (decimal)i.PrestoreItem.n_price);
            billsReceiptModel.PackageMoney = Math.Round(total, 2);

            // The number fields sum the item quantities of each group.
            decimal num = 0;
            // Unlike the money totals, the quantity sums are not rounded.
            billGoodsOrderItems.ForEach(i => num += (decimal)i.PrestoreItem.i_num);
            billsReceiptModel.GoodsNumber = num;

            num = 0;
            billServerOrderItems.ForEach(i => num += (decimal)i.PrestoreItem.i_num);
            billsReceiptModel.ServerNumber = num;

            num = 0;
            billPackageOrderItems.ForEach(i => num += (decimal)i.PrestoreItem.i_num);
            billsReceiptModel.PackageNumber = num;

            // The first record from the company list, if any, is the starting company info.
            var gsxxLBList = CompanyManager.Instance.getGsxxLBList();
            if (gsxxLBList != null)
            {
                var comp = gsxxLBList.FirstOrDefault();
                billsReceiptModel.ComplanyInfo = comp;
            }
            // Registered shop details take priority. Name, phone and address overwrite the company
            // values, and a blank company record is created when the company list gave none.
            var shop_reg_info = SoftShopManagement.Instance.GetShopInfoModel();
            if (shop_reg_info != null)
            {
                if (billsReceiptModel.ComplanyInfo == null)
                {
                    billsReceiptModel.ComplanyInfo = new GarviTro.sys_comp_info();
                }
                billsReceiptModel.ComplanyInfo.v_company = shop_reg_info.v_shop_name;
                billsReceiptModel.ComplanyInfo.v_company_tel = shop_reg_info.v_shop_telphone;
                billsReceiptModel.ComplanyInfo.v_company_address = shop_reg_info.v_shop_address;
            }
            // The bill order loaded at the start is attached only now, after all item processing
            // has succeeded.
            billsReceiptModel.BillOrder = billsReceipt;
            // The QR code image is cached in a static on FrontOfficeParameterSetting. It is loaded
            // from the configured device path only while the cache is still null, so later
            // receipts reuse the first loaded image. No path leaves it null.
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
            {
                var orcode_path = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                if (!String.IsNullOrEmpty(orcode_path))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ElmeVia.Common.ImageSourceHelperManager.BitmapToBitmapImage(orcode_path);
                }
            }
            // Attaches the protocol account bill looked up by the same order number.
            billsReceiptModel.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(orderNo);
            // This block runs only when MemConsumption has already been set on the model. It lists
            // the member's remaining items that still have a positive deposit balance.
            if (billsReceiptModel.MemConsumption != null)
            {
                billsReceiptModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                var surplus_item = MemberProfileManager.Instance.GetMemModelListItemsTimeData(billsReceiptModel.MemConsumption.v_hy_no).Where(x => x.i_deposit_balance > 0).ToList();

                foreach (var item in surplus_item)
                {
                    RechargeTimeItemModel model2 = new RechargeTimeItemModel();
                    model2.ItemName = item.v_good_name;
                    // Value requires i_total_time to be set on every remaining item. A null there
                    // throws InvalidOperationException and the whole model build fails.
                    model2.ItemTotalTime = item.i_total_time.Value;
                    billsReceiptModel.MemRemainingModelList.Add(model2);
                }
            }
            return billsReceiptModel;
        }
        #endregion

        #region 打印
        /// <summary>
        /// 打印
        /// </summary>
        private void BeginPrint(PrintDialog pDialog, DocumentPaginator docP)
        {
            // The queue is looked up by the name held in KqI6pfNiZv. If no queue is found, the
            // user sees a message that includes that name, and nothing is printed.
            PrintQueue pq = GetPrintQueue(KqI6pfNiZv);
            if (pq == null)
            {
                MessageBox.Show(HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12642), String.Format(HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12864), KqI6pfNiZv), MessageBoxButton.OK);
                return;
            }
            // The queue must be assigned to the dialog before PrintDocument, so the job goes to
            // this printer and not to the dialog's default.
            pDialog.PrintQueue = pq;
            // Printing runs through the application dispatcher with Invoke, which blocks the
            // caller until PrintDocument returns. The job description is formatted with the order
            // number stored by GetBillsReceiptModel.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                pDialog.PrintDocument(docP, String.Format(HKlDfRhDGHFCVaNDffQ.aR4hKZhYIYgnvtGEXQS.qunGSl2bIl(12863), FXS6zyKOCa));
            }));
        }
        #endregion
    }
}
