/*
 * Builds a printable receipt model for one bill from its list of prestore items, returning null
 * when the list is empty or the bill number from the first item has no order record. Each item's
 * display name is prefixed in place according to its status and room type. Its comma-separated
 * employee number and name fields are expanded into status entries plus a summary string. Each row
 * is then sorted into goods, service or package groups, and totals are computed from the goods and
 * service rows. Shop details, the bill QR image, the protocol account record and member time
 * balances are then attached, and the bill number is stored in the static member FXS6zyKOCa.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;

namespace ElmeVia.Modules.PrintManagerHelper
{
    /// <summary>
    /// 打印流水信息管理
    /// </summary>
    public partial class PrintItemManager
    {
        /// <summary>
        /// 根据流水集合生成流水打印对象
        /// </summary>
        /// <param name="itemsList"> 流水集合</param>
        private static BillsReceiptModel GetPrintModelByItemsList(List<bill_prestore_item> itemsList)
        {

            // A null or empty list yields no receipt, which the caller sees as null. The
            // receipt takes its bill number from the first item, so every item is expected to
            // belong to the same bill.
            if (itemsList == null || itemsList.Count == 0)
                return null;
            // The list is known to be non-empty here, so FirstOrDefault returns a real item and
            // the first item's bill number stands for the whole list.
            string curr_v_bills_no = itemsList.FirstOrDefault().v_bills_no;
            // The current bill number is kept in FXS6zyKOCa, static shared state of this partial
            // class, before any validation, so it is updated even when the method later returns
            // null.
            FXS6zyKOCa = curr_v_bills_no;
            BillsReceiptModel mainModel = new BillsReceiptModel();
            //验证单号合法性
            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(curr_v_bills_no);
            // The item list alone is not enough: without a matching order record for the bill
            // number there is nothing to print and the caller gets null.
            if (orderData == null)
                return null;
            //验证是否存在流水信息
            if (itemsList == null || itemsList.Count == 0)
                return null;

            //验证流水数据
            List<BillsReceiptItemModel> goodRows = new List<BillsReceiptItemModel>();
            // Each converted row lands in at most one of these three lists; see the classification
            // at the end of the loop body.
            List<BillsReceiptItemModel> serverRows = new List<BillsReceiptItemModel>();
            List<BillsReceiptItemModel> packageRows = new List<BillsReceiptItemModel>();
            if (itemsList != null && itemsList.Count > 0)
            {
                // The loop changes each bill_prestore_item in place (its v_item_name), so callers
                // still holding the list see the prefixed names after this returns.
                foreach (bill_prestore_item item in itemsList)
                {

                    BillsReceiptItemModel curItem = new BillsReceiptItemModel();
                    // Status 2 gets the refund marker and status 1 the added marker; any other
                    // status leaves the name unchanged.
                    if (item.i_status == 2)
                        item.v_item_name = "【退】" + item.v_item_name;
                    if (item.i_status == 1)
                        item.v_item_name = "【加】" + item.v_item_name;
                    //宾客包厢
                    if (item.i_item_list_type == ((int)ItemListType.GuestRoom).ToString() && !item.v_item_name.Contains("进包厢"))
                        item.v_item_name ="进包厢" + item.v_item_name;
                    // The row keeps a reference to the source item, and the totals below read real
                    // money and quantity back through PrestoreItem.
                    curItem.PrestoreItem = item;
                    curItem.GuestNames = "";
                    curItem.EmpServiceStatusList = new List<EmpServiceStatus>();
                    // One variable is reused for every employee entry; each addition creates a new
                    // EmpServiceStatus, so entries added earlier are not overwritten.
                    EmpServiceStatus curEmpServiceState = null;

                    //员工服务
                    //不定员工
                    if (item.v_no_specify_guest_no != null && item.v_no_specify_guest_name != null)
                    {
                        // Numbers and names are parallel comma lists matched by index, e.g.
                        // "A01,A02" with "Li,Wang" gives A01/Li and A02/Wang. The name list must
                        // have at least as many entries as the number list.
                        string[] v_no_specify_guest_nos = item.v_no_specify_guest_no.Split(',');
                        string[] v_no_specify_guest_names = item.v_no_specify_guest_name.Split(',');
                        for (int i = 0; i < v_no_specify_guest_nos.Length; i++)
                        {
                            // Empty number slots, such as those from "A01,,A02" or a trailing
                            // comma, are skipped, but their index still lines up with the name at
                            // the same position.
                            if (!string.IsNullOrEmpty(v_no_specify_guest_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_no_specify_guest_nos[i];
                                curEmpServiceState.EmpName = v_no_specify_guest_names[i];
                                curEmpServiceState.EmpStatus = "不定";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }

                    //点钟员工
                    if (item.v_specify_guest_no != null && item.v_specify_guest_name != null)
                    {
                        // Same parallel-list expansion as above, for appointed employees, tagged
                        // with the appointed-clock status.
                        string[] v_specify_guest_nos = item.v_specify_guest_no.Split(',');
                        string[] v_specify_guest_names = item.v_specify_guest_name.Split(',');
                        for (int i = 0; i < v_specify_guest_nos.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(v_specify_guest_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_specify_guest_nos[i];
                                curEmpServiceState.EmpName = v_specify_guest_names[i];
                                curEmpServiceState.EmpStatus = "点钟";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }

                    //加班员工
                    if (item.v_overtime_no != null && item.v_overtime_name != null)
                    {
                        // Same expansion for overtime employees; the status text sets which group
                        // the entry shows under on the receipt.
                        string[] v_overtime_nos = item.v_overtime_no.Split(',');
                        string[] v_overtime_names = item.v_overtime_name.Split(',');
                        for (int i = 0; i < v_overtime_nos.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(v_overtime_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_overtime_nos[i];
                                curEmpServiceState.EmpName = v_overtime_names[i];
                                curEmpServiceState.EmpStatus = "加班";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }

                    //叫钟员工
                    if (item.v_call_clock_no != null && item.v_call_clock_name != null)
                    {
                        // Same expansion for called-clock employees.
                        string[] v_call_clock_nos = item.v_call_clock_no.Split(',');
                        string[] v_call_clock_names = item.v_call_clock_name.Split(',');
                        for (int i = 0; i < v_call_clock_nos.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(v_call_clock_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_call_clock_nos[i];
                                curEmpServiceState.EmpName = v_call_clock_names[i];
                                curEmpServiceState.EmpStatus = "叫钟";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }


                    //选钟员工
                    if (item.v_select_clock_no != null && item.v_select_clock_name != null)
                    {
                        // Same expansion for selected-clock employees.
                        string[] v_select_clock_nos = item.v_select_clock_no.Split(',');
                        string[] v_select_clock_names = item.v_select_clock_name.Split(',');
                        for (int i = 0; i < v_select_clock_nos.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(v_select_clock_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_select_clock_nos[i];
                                curEmpServiceState.EmpName = v_select_clock_names[i];
                                curEmpServiceState.EmpStatus = "选钟";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }

                    //搭钟员工
                    if (item.v_addbell_clock_no != null && item.v_addbell_clock_name != null)
                    {
                        // Same expansion for add-on-clock employees; the order of these six blocks
                        // is the order entries appear in EmpServiceStatusList.
                        string[] v_addbell_clock_nos = item.v_addbell_clock_no.Split(',');
                        string[] v_addbell_clock_names = item.v_addbell_clock_name.Split(',');
                        for (int i = 0; i < v_addbell_clock_nos.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(v_addbell_clock_nos[i]))
                            {
                                curEmpServiceState = new EmpServiceStatus();
                                curEmpServiceState.EmpNo = v_addbell_clock_nos[i];
                                curEmpServiceState.EmpName = v_addbell_clock_names[i];
                                curEmpServiceState.EmpStatus = "搭钟";
                                curItem.EmpServiceStatusList.Add(curEmpServiceState);
                            }
                        }

                    }

                    //姓名汇总
                    //不定员工姓名集合
                    if (item.v_no_specify_guest_name != null)
                        curItem.GuestNames += item.v_no_specify_guest_name + "[不定],";

                    //点钟员工姓名集合
                    if (item.v_specify_guest_name != null && item.v_specify_guest_name.Length > 0)
                        curItem.GuestNames += item.v_specify_guest_name + "[点钟],";

                    //加班员工姓名
                    if (item.v_overtime_name != null && item.v_overtime_name.Length > 0)
                        curItem.GuestNames += item.v_overtime_name + "[加班],";

                    //叫钟员工姓名
                    if (item.v_call_clock_name != null && item.v_call_clock_name.Length > 0)
                        curItem.GuestNames += item.v_call_clock_name + "[叫钟],";

                    //选钟员工姓名
                    if (item.v_select_clock_name != null && item.v_select_clock_name.Length > 0)
                        curItem.GuestNames += item.v_select_clock_name + "[选钟],";

                    //搭钟员工姓名
                    if (item.v_addbell_clock_name != null && item.v_addbell_clock_name.Length > 0)
                        curItem.GuestNames += item.v_addbell_clock_name + "[搭钟],";
                    // GuestNames is built as name lists with a tag and trailing comma, e.g.
                    // "Li,Wang[点钟],". The unassigned-employee part is added whenever its name is
                    // non-null, even if empty, and in that case this fallback text is not used.
                    if (string.IsNullOrEmpty(curItem.GuestNames))
                        curItem.GuestNames = "[无人服务]";
                    // Guest-room rows always go to the package list whatever their classify value.
                    // Non-room rows go to service for 0, goods for 1 and package for 2. A non-room
                    // row with any other classify value is placed in none of the lists.
                    if (item.i_item_classify == 0 && item.i_item_list_type != ((int)ItemListType.GuestRoom).ToString())
                    {
                        serverRows.Add(curItem);
                    }
                    else if (item.i_item_classify == 1 && item.i_item_list_type != ((int)ItemListType.GuestRoom).ToString())
                    {
                        goodRows.Add(curItem);
                    }
                    else if (item.i_item_classify == 2 ||item.i_item_list_type == ((int)ItemListType.GuestRoom).ToString())
                    {
                        packageRows.Add(curItem);
                    }
                }
            }
            // The lists are assigned by reference.
            mainModel.BillGoodsOrderItems = goodRows;
      
            mainModel.BillServerOrderItems = serverRows;
            mainModel.BillPackageOrderItems = packageRows;
            //实收商品
            decimal GoodsMoney = 0m;
            // Rows whose easy_pay_type is "1" are left out of the total, and a null real money
            // counts as 0. E.g. goods rows of 10, null and 5 (the 5 with easy_pay_type "1") give
            // GoodsMoney 10.
            goodRows.Where(c => c.PrestoreItem.easy_pay_type != "1").ToList().ForEach(c => GoodsMoney += c.PrestoreItem.d_real_money ?? 0);
            mainModel.GoodsMoney = GoodsMoney;
            //实收服务费
            decimal ServerMoney = 0m;
            // Service revenue uses the same exclusion and null handling as the goods total.
            serverRows.Where(c => c.PrestoreItem.easy_pay_type != "1").ToList().ForEach(c => ServerMoney += c.PrestoreItem.d_real_money ?? 0);
            mainModel.ServerMoney = ServerMoney;
            //商品数量
            decimal GoodsNumber = 0m;
            // Quantities use the same easy_pay_type filter as the money totals, so excluded rows
            // count toward neither sum.
            goodRows.Where(c => c.PrestoreItem.easy_pay_type != "1").ToList().ForEach(c => GoodsNumber += c.PrestoreItem.d_item_number);
            mainModel.GoodsNumber = GoodsNumber;
            //服务钟数
            decimal ServerNumber = 0m;
            // For service rows the quantity summed is the number of clocks served.
            serverRows.Where(c => c.PrestoreItem.easy_pay_type != "1").ToList().ForEach(c => ServerNumber += c.PrestoreItem.d_item_number);
            mainModel.ServerNumber = ServerNumber;


            //读取店铺信息
            List<sys_comp_info> sys_comp_infos = CompanyManager.Instance.getGsxxLBList();
            if (sys_comp_infos != null)
            {
                // Only the first company record is used; an empty list leaves ComplanyInfo null
                // here.
                sys_comp_info curInfo = sys_comp_infos.FirstOrDefault();
                mainModel.ComplanyInfo = curInfo;
            }

            // Shop registration details take priority over the company record for name, phone and
            // address; other company fields are left as they are.
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                if (mainModel.ComplanyInfo == null)
                {
                    // An empty company record is created so the shop fields have somewhere to go
                    // when no company record was found.
                    mainModel.ComplanyInfo = new sys_comp_info();

                }
                mainModel.ComplanyInfo.v_company = shopInfo.v_shop_name;
                mainModel.ComplanyInfo.v_company_tel = shopInfo.v_shop_telphone;
                mainModel.ComplanyInfo.v_company_address = shopInfo.v_shop_address;
            }
            mainModel.BillOrder = orderData;

            // The bill QR image is cached in a static setting and loaded only once. If the device
            // setting is empty, the cache stays null and the next call tries again.
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
            {
                //读取默认账单二维码缓存数据
                string imageCache = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                if (!string.IsNullOrEmpty(imageCache))
                {
                    // The setting value is passed to the image helper as it is stored, and the
                    // result becomes the shared image for later receipts.
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelperManager.BitmapToBitmapImage(imageCache);
                }
            }
            // Protocol (on-account) data is looked up by the same bill number as the order record.
            mainModel.ProtocolModel = ProtocolAccountManager.Instance.GetGuaZhangBill(curr_v_bills_no);
            //获取续期记录
            if (mainModel.MemConsumption != null)
            {
                mainModel.MemRemainingModelList = new List<RechargeTimeItemModel>();
                // Records with i_is_refund equal to 1 are dropped, so refunded recharges do not
                // appear among the member's remaining times.
                var MemRemainingList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(mainModel.MemConsumption.v_hy_no).Where(c => c.i_is_refund != 1).ToList();
                foreach (var item in MemRemainingList)
                {
                    RechargeTimeItemModel curItem = new RechargeTimeItemModel();
                    curItem.ItemName = item.v_good_name;
                    // i_total_time is read with .Value, so every non-refunded record must carry a
                    // total time or this throws.
                    curItem.ItemTotalTime = item.i_total_time.Value;

                    mainModel.MemRemainingModelList.Add(curItem);
                }

            }
            // A non-null result always carries BillOrder and the three row lists, which may be
            // empty; company info and the protocol model may still be null.
            return mainModel;
        }
    }
}
