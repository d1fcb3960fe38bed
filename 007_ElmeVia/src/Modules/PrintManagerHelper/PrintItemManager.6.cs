/*
 * Builds receipt models for one bill, one model per item type number, from the items passed in.
 * The bill's order record is fetched first, and if it is missing the method returns null. Items
 * are then filtered in stages: unprinted-only for non-checkout prints when the settings allow it,
 * the configured type list when type-split printing is on, and removal of classify-10 items. The
 * remaining items are grouped by v_item_type_no. Each group becomes a BillsReceiptModel with
 * technician, goods and package sections, totals, company or shop header, protocol data and member
 * balances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Models.Model;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Common;
using ElmeVia.Modules.ParameterSetting;
using ObleTra.Common;

namespace ElmeVia.Modules.PrintManagerHelper
{
    public partial class PrintItemManager
    {
        /// <summary>
        /// 生成打印单据模型 按物品类型号分组 每组一张单据
        /// 配置了区分类型打印时 只保留配置中的物品类型
        /// </summary>
        /// <param name="billModFollowing">单号</param>
        /// <param name="list">单据项目</param>
        /// <param name="isPaymentPrint">是否结账打印</param>
        /// <returns></returns>
        private List<BillsReceiptModel> CreatePrintBillModel(string billModFollowing, List<bill_prestore_item> list, bool isPaymentPrint)
        {
			List<bill_prestore_item> listItems = null;  
			// The bill number goes into this instance field before either early return, so the
			// field is updated even when the method returns null.
			FXS6zyKOCa = billModFollowing;
			// A bill with no order record yields null, not an empty list, even when items were
			// passed in.
			bill_order_data billModel = BillsManager.Instance.GetBillOrderDataModel(billModFollowing); 
			listItems = list;  
            if (billModel == null) 
                return null;

            if (!isPaymentPrint)//结账单 强制打印全部项目----
            {
                int totalCount = 0;
                // totalCount stays 0 when the setting is missing, is not a number, or is "0"; each
                // of these cases leads to the unprinted-only filter below.
                string totalCountSet = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint);
                if (totalCountSet != null)
                {
                    int.TryParse(totalCountSet, out totalCount);
                }

                if (totalCount == 0)
                {
                    // Only items with i_item_status 0 are kept here; with a non-zero setting, a
                    // non-checkout print keeps every item.
                    listItems = listItems.Where(i => i.i_item_status == 0).ToList();
                }
            }

            // Returning null here means nothing is printed; for example, a reprint where every
            // item already has a non-zero status ends here when the setting is 0.
            if (listItems == null || listItems.Count == 0)
            { return null; }

            //是否区分两类
            bool IsProjectTypePrint = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_project_type_print, "");
            // The device setting is a comma-separated list of type numbers, where the entry "-1"
            // stands for item list types "1" and "1814". It only takes effect when the type-split
            // parameter is also on.
            string v_order_print_item_type_show = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_order_print_item_type_show);
            if (!string.IsNullOrEmpty(v_order_print_item_type_show))
            {

               if (IsProjectTypePrint)
                {
					// Entries are compared as exact strings after splitting on commas, so a space
					// around a comma makes that entry match nothing.
					string[] lists = v_order_print_item_type_show.Split(',');  
					List<bill_prestore_item> tempList = new List<bill_prestore_item>();
					//包含物品 小费  茶水
					for (int i = 0; i < lists.Length; i++)
					{
                        // An item that matches more than one entry, or the same entry listed
                        // twice, is added only once.
                        foreach (var item in listItems)
                        {
                            if (lists[i] == "-1")
                            {
                                // The continue skips only the type-number check against "-1"
                                // itself; a later entry that matches its type number does not
                                // add it again.
                                if (item.i_item_list_type == "1" || item.i_item_list_type == "1814")
                                {
                                    if (!tempList.Contains(item))
                                        tempList.Add(item);
                                    continue;
                                }
                            }

                            if (item.v_item_type_no == lists[i] && !tempList.Contains(item))
                            {
                                tempList.Add(item);
                            }
                        }
				     }
					// The filtered list is ordered by configuration entry first and original item
					// order second; an item matching no entry is dropped.
					listItems = tempList;
				}
			}

            //匹配一个过滤--下单时过滤一下
            listItems = listItems.Where(i => i.i_item_classify != 10).ToList();
            // After the type filter and the classify-10 removal, an empty result again gives null.
            if (listItems == null || listItems.Count == 0)
            { return null; }



            // Groups items by type number so that each type gets its own receipt; for example,
            // items with type numbers "A","B","A" give two groups, "A" with two items and "B" with
            // one.
            Dictionary<string, List<bill_prestore_item>> dict = new Dictionary<string, List<bill_prestore_item>>();
            foreach (var item in listItems)
            {
                // Items without a type number are left out of every receipt. If every item lacks
                // one, the method returns an empty list rather than null.
                if (string.IsNullOrEmpty(item.v_item_type_no))
                    continue;

                List<bill_prestore_item> value;
                if (!dict.ContainsKey(item.v_item_type_no))
                {
                    value = new List<bill_prestore_item>();
                    value.Add(item);
                    dict.Add(item.v_item_type_no, value);
                }
                else
                {
                    value = dict[item.v_item_type_no];
                    value.Add(item);
                    dict[item.v_item_type_no] = value;
                }
            }

            // The system parameter is read once for all groups. Only the value "1" turns on the
            // salesman line for each item.
            string v_salesman_name_no_print = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_salesman_name_no_print);

            List<BillsReceiptModel> models = new List<BillsReceiptModel>();
            foreach (var item in dict)
            {
                if (item.Value != null && item.Value.Count > 0)
                {
                    decimal Money1 = 0;
                    BillsReceiptModel model = new BillsReceiptModel();
                    List<BillsReceiptItemModel> temp_item = new List<BillsReceiptItemModel>();//物品
                    List<BillsReceiptItemModel> temp_server = new List<BillsReceiptItemModel>();//技师
                    List<BillsReceiptItemModel> temp_package = new List<BillsReceiptItemModel>();//组合物品
                    foreach (var prestore in item.Value)
                    {
                        var model2 = new BillsReceiptItemModel();
                        // These prefixes are written into the item objects themselves, so the
                        // caller's list also sees the changed names after this method runs.
                        if (prestore.i_status == 2) prestore.v_item_name = "(赠送)" + prestore.v_item_name;
                        if (prestore.i_status == 1) prestore.v_item_name = "(退单)" + prestore.v_item_name;
                        // A tip item (list type "1814") gets the tip prefix only when its name
                        // does not already contain it, so a name that already carries the word is
                        // left as is.
                        if (prestore.i_item_list_type == "1814" && !prestore.v_item_name.Contains("小费"))
                            prestore.v_item_name = "小费" + prestore.v_item_name;
                        model2.PrestoreItem = prestore;
                        model2.GuestNames = "";
                        model2.EmpServiceStatusList = new List<EmpServiceStatus>();
                        EmpServiceStatus emp = null;
                        // Each of the six number/name field pairs is a pair of parallel comma
                        // lists: the name at index i belongs to the number at index i, so the name
                        // list must have at least as many entries as the number list. A pair is
                        // read only when both fields are non-null.
                        if (prestore.v_no_specify_guest_no != null && prestore.v_no_specify_guest_name != null)
                        {
                            string[] no = prestore.v_no_specify_guest_no.Split(',');
                            string[] name = prestore.v_no_specify_guest_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                // Empty number slots are skipped. For example, numbers "E1,,E3"
                                // with names "X,,Z" give two entries, E1/X and E3/Z.
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    // Unspecified and specified technicians both get the same
                                    // status label. Overtime, call-clock, select-clock and
                                    // add-bell each get their own label below.
                                    emp.EmpStatus = "自然";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }
                        if (prestore.v_specify_guest_no != null && prestore.v_specify_guest_name != null)
                        {
                            string[] no = prestore.v_specify_guest_no.Split(',');
                            string[] name = prestore.v_specify_guest_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    emp.EmpStatus = "自然";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }
                        if (prestore.v_overtime_no != null && prestore.v_overtime_name != null)
                        {
                            string[] no = prestore.v_overtime_no.Split(',');
                            string[] name = prestore.v_overtime_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    emp.EmpStatus = "小加";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }
                        if (prestore.v_call_clock_no != null && prestore.v_call_clock_name != null)
                        {
                            string[] no = prestore.v_call_clock_no.Split(',');
                            string[] name = prestore.v_call_clock_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    emp.EmpStatus = "钟点";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }
                        if (prestore.v_select_clock_no != null && prestore.v_select_clock_name != null)
                        {
                            string[] no = prestore.v_select_clock_no.Split(',');
                            string[] name = prestore.v_select_clock_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    emp.EmpStatus = "选钟";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }
                        if (prestore.v_addbell_clock_no != null && prestore.v_addbell_clock_name != null)
                        {
                            string[] no = prestore.v_addbell_clock_no.Split(',');
                            string[] name = prestore.v_addbell_clock_name.Split(',');
                            for (int i = 0; i < no.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(no[i]))
                                {
                                    emp = new EmpServiceStatus();
                                    emp.EmpNo = no[i];
                                    emp.EmpName = name[i];
                                    emp.EmpStatus = "加钟";
                                    model2.EmpServiceStatusList.Add(emp);
                                }
                            }
                        }


                        // GuestNames joins the raw name fields, commas included, with a trailing
                        // space after each. The unspecified name is only null-checked, so an empty
                        // value still adds a single space.
                        if (prestore.v_no_specify_guest_name != null)
                        {
                            model2.GuestNames += prestore.v_no_specify_guest_name + " ";
                        }
                        if (!string.IsNullOrEmpty(prestore.v_specify_guest_name) && prestore.v_specify_guest_name.Length > 0)
                        {
                            model2.GuestNames += prestore.v_specify_guest_name + " ";
                        }
                        if (!string.IsNullOrEmpty(prestore.v_overtime_name) && prestore.v_overtime_name.Length > 0)
                        {
                            model2.GuestNames += prestore.v_overtime_name + " ";
                        }
                        if (!string.IsNullOrEmpty(prestore.v_call_clock_name) && prestore.v_call_clock_name.Length > 0)
                        {
                            model2.GuestNames += prestore.v_call_clock_name + " ";
                        }
                        if (!string.IsNullOrEmpty(prestore.v_select_clock_name) && prestore.v_select_clock_name.Length > 0)
                        {
                            model2.GuestNames += prestore.v_select_clock_name + " ";
                        }
                        if (!string.IsNullOrEmpty(prestore.v_addbell_clock_name) && prestore.v_addbell_clock_name.Length > 0)
                        {
                            model2.GuestNames += prestore.v_addbell_clock_name + " ";
                        }
                        // The "无" fallback applies only when nothing was appended. A non-null but
                        // empty unspecified name leaves " ", so the fallback is not used.
                        if (string.IsNullOrEmpty(model2.GuestNames))
                        {
                            model2.GuestNames = "无";
                        }



                        model2.EmpServerSalesmanInfo = "";
                        // With the setting on, the line reads "销售:" plus the name followed by
                        // "[number]" when both are set, for example "销售:N[07]". With only a number
                        // it reads "销售:07", and with neither it stays empty.
                        if (v_salesman_name_no_print == "1")
                        {
                            if (!string.IsNullOrEmpty(prestore.v_salesman_name))
                            {
                                model2.EmpServerSalesmanInfo = "销售:" + prestore.v_salesman_name;
                                if (!string.IsNullOrEmpty(prestore.v_salesman_no))
                                {
                                    model2.EmpServerSalesmanInfo += "[" + prestore.v_salesman_no + "]";
                                }
                            }
                            else if (!string.IsNullOrEmpty(prestore.v_salesman_no))
                            {
                                model2.EmpServerSalesmanInfo = "销售:" + prestore.v_salesman_no;
                            }
                        }
                        // Tip items always go to the package section, whatever their classify
                        // value. Non-tip items with a classify other than 0, 1 or 2 are put in no
                        // section and do not appear on the receipt.
                        if (prestore.i_item_classify == 0 && prestore.i_item_list_type != "1814")
                        {
                            temp_server.Add(model2);

                        }
                        else if (prestore.i_item_classify == 1 && prestore.i_item_list_type != "1814")
                        {
                            temp_item.Add(model2);

                        }
                        else if (prestore.i_item_classify == 2 || prestore.i_item_list_type == "1814")
                        {
                            temp_package.Add(model2);

                        }
                    }
                    // Package items are attached to the model but are not counted in any of the
                    // money or quantity totals below.
                    model.BillGoodsOrderItems = temp_item;//物品
                    model.BillServerOrderItems = temp_server;// 技师
                    model.BillPackageOrderItems = temp_package;
                    // The goods total sums i_total_money over the goods section, with null counted
                    // as 0; for example, two goods items of 30 and null give 30.
                    Money1 = 0;
                    temp_item.Where(x => true).ToList().ForEach(m => 
                    {
                        Money1 += m.PrestoreItem.i_total_money ?? 0;
                    });
                    model.GoodsMoney = Money1;

                    Money1 = 0;
                    temp_server.Where(x => true).ToList().ForEach(m =>
                    {
                        Money1 += m.PrestoreItem.i_total_money ?? 0;
                    });
                    model.ServerMoney = Money1;

                    // The quantity totals sum i_amount the same way, so items of 2 and 1.5 give
                    // 3.5.
                    decimal temp = 0;
                    temp_item.Where(x => true).ToList().ForEach(m =>
                    {
                        temp += m.PrestoreItem.i_amount??0;
                    });
                    model.GoodsNumber = temp;

                    temp = 0;
                    temp_server.Where(x => true).ToList().ForEach(m =>
                    {
                        temp += m.PrestoreItem.i_amount ?? 0;
                    });
                    model.ServerNumber = temp;


                    // The company record is looked up again for every group, and the first entry
                    // of the list is used as the receipt header.
                    var gsxxLB = CompanyManager.Instance.getGsxxLBList();  //结账单打印的公司信息
                    if (gsxxLB != null)
                    {
                        var company = gsxxLB.FirstOrDefault();
                        model.ComplanyInfo = company;
                    }
                    //添加一下门店信息
                    var shopModel = SoftShopManagement.Instance.GetShopInfoModel();
                    if (shopModel != null)
                    {
                        // When the shop record exists, its name, telephone and address replace the
                        // company values, and an empty company record is created first if none was
                        // found.
                        if (model.ComplanyInfo == null)
                            model.ComplanyInfo = new sys_comp_info();

                        model.ComplanyInfo.v_company = shopModel.v_shop_name;
                        model.ComplanyInfo.v_company_tel = shopModel.v_shop_telphone;
                        model.ComplanyInfo.v_company_address = shopModel.v_shop_address;
                    }



                    model.BillOrder = billModel;
                    //处理二维码
                    if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
                    {
                        // The QR code image is cached in a static setting and is loaded from the
                        // configured path only while it is still null. After the first successful
                        // load, every later receipt reuses that image.
                        string billQRCodeImage = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                        if (!string.IsNullOrEmpty(billQRCodeImage))
                        {
                            FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelperManager.BitmapToBitmapImage(billQRCodeImage);
                        }
                    }

                    #region 处理协议账务相关信息协议账订单
                    // The protocol-account data is looked up by bill number once per group, so
                    // every receipt of the same bill gets the same protocol information.
                    model.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(billModFollowing);
                    #endregion  


                    //打印会员余额
                    if (model.MemConsumption != null)
                    {
                        // Member balances are filled only when MemConsumption is already set on
                        // the model. Only time records with i_type 0 are listed.
                        model.MemRemainingModelList = new List<RechargeTimeItemModel>();
                        List<mem_items_time_data> lists = MemberProfileManager.Instance.GetMemModelListItemsTimeData(model.MemConsumption.v_hy_no).ToList().Where(x => x.i_type == 0).ToList();
                        foreach (var item1 in lists)
                        {
                            var memItemQuery = new RechargeTimeItemModel();
                            memItemQuery.ItemName = item1.v_good_name;
                            // i_total_time is read with .Value, so each listed time record needs a
                            // total time.
                            memItemQuery.ItemTotalTime = item1.i_total_time.Value;
                            model.MemRemainingModelList.Add(memItemQuery);
                        }
                    }
                    // The group's type number is stored on the model so that each receipt can be
                    // matched to its item type.
                    model.goodTypeNo = item.Key;
                    models.Add(model);
                }
            }
            // The result has one model per non-empty type-number group.
            return models;
        }
	}
}
