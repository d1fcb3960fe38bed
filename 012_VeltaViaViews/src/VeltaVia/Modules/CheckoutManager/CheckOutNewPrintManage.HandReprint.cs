/*
 * Builds a BillCheckPrintModel for printing a checkout bill from an order, its checkout record and
 * a list of numbers, or returns null when it cannot or should not print. Payments and order items
 * are loaded through BillsManager, with each path filtering them differently. Items are then
 * grouped by v_sp_no into per-group goods, service and package sections, each carrying staff
 * commission text and paid-only subtotals. Items named with "抹零" become extra zero-amount payment
 * lines. Member, credit, room, equipment, shop and print-size data are then copied onto the model,
 * with the totals block chosen from either the checkout record or the per-payment order data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ParameterSetting;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.ResourceManager;
using ElmeVia.Modules.ItemsManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckOutNewPrintManage
    {
        /// <summary>
        /// 获取账单打印实体
        /// </summary>
        /// <param name="order_data"></param>
        /// <param name="checkInfo"></param>
        /// <param name="m_handNoList"></param>
        /// <param name="checkoutType"></param>
        /// 第几次打印 0为最后一次打印或第一次打印
        /// <returns></returns>
        public static BillCheckPrintModel GetReprintHandCheckPrintModel(bill_order_data order_data, bill_checkout_info checkInfo, List<string> m_handNoList, CheckoutType checkoutType, int batch = 0)
        {

            // Only used in the positive-amount comparison inside the item loop.
            int number = 1;
            //结账单主订单
            if (order_data == null)
            {
                // Callers get null when either input is missing, so they must check the result
                // before printing.
                return null;
            }

            if (checkInfo == null)
            {
                return null;
            }
            
            // Both lists start null; on the now-payment path the item list is never loaded and is
            // replaced with an empty list below, so that path prints no item rows.
            List<bill_order_item> tempOrderItemList = null;
            List<bill_payment> payMentList = null;
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                // The now-payment path continues only when the i_KeepHand_Print general setting is
                // exactly "1"; any other value, including an unset one, makes the method return
                // null.
                string value = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_KeepHand_Print);
                #region 结账及查看当前管理仅打印最终统一结账后的账单
                if(value != "1")
                {
                    return null;
                }
                #endregion
                // Later, payMentList[0] is used to look up the per-payment order data, so this
                // path needs at least one payment.
                payMentList = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);
            }
            else
            {
                payMentList = BillsManager.Instance.GetBillPaymentModelList(order_data.v_no);
                #region 退菜不打印
                // The last payment is dropped when both its realized and should-income amounts are
                // 0 and its i_type is not 6. Last() throws on an empty list, so this path expects
                // the bill to have at least one payment.
                var payment = payMentList.Last();
                if(payment != null && payment.f_realized_income_money == 0 && payment.f_should_income_money == 0 && payment.i_type != 6)
                {
                    payMentList.Remove(payment);
                }
                #endregion
                // When the i_bill_print_returnItem setting is on, all items are printed; otherwise
                // items with i_status 3 are excluded before grouping.
                bool isReturn = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");
                #region 是否打印退菜 项目
                if (isReturn)
                {
                    tempOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
                }
                else
                {
                    tempOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(p => p.i_status != 3).ToList();
                }
                #endregion
            }
            if (tempOrderItemList == null)
            {
                tempOrderItemList = new List<bill_order_item>();
            }
            // The merged list replaces the loaded one, and every later step, including the
            // grouping by v_sp_no, works on this result.
            tempOrderItemList = ItemsComManager.mergeAddTuiDishes(tempOrderItemList);
            List<BillHandItemInfoModel> billHandItemList = new List<BillHandItemInfoModel>();
            //总服务
            List<BillItemInfoModel> modelList = new List<BillItemInfoModel>();
            //按钟打印的多个钟台项目
            var gp = tempOrderItemList.GroupBy(p => new { p.v_sp_no }).Select(g => g.Key).ToList();
            // tempTui and tempPaymentList collect across all groups: items whose name contains
            // "抹零" are gathered here, and after the loop they are turned into pseudo payments.
            List<bill_order_item> tempTui = new List<bill_order_item>();
            List<bill_payment> tempPaymentList = new List<bill_payment>();
            // One BillHandItemInfoModel is built for each distinct v_sp_no value, in the order the
            // keys first appear in the item list.
            foreach (var g in gp)
            {
                BillHandItemInfoModel handInfo = new BillHandItemInfoModel();
                List<BillItemInfoModel> goodsList = new List<BillItemInfoModel>();
                List<BillItemInfoModel> serverList = new List<BillItemInfoModel>();
                List<BillItemInfoModel> packageList = new List<BillItemInfoModel>();
                // Commission records are fetched for the whole bill, not per group, and are
                // matched to items by i_goods_pk further down.
                List<emp_commission_record> empbillItemList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
                handInfo.handNo = g.v_sp_no;
                List<bill_order_item> tempItemList = tempOrderItemList.Where(p => p.v_sp_no == g.v_sp_no).ToList();
                if (tempItemList == null)
                {
                    tempItemList = new List<bill_order_item>();
                }
                // These three settings drive the item rows: whether staff text is built (either
                // staff setting on), which staff text format is used, and whether the item's
                // v_mark is shown as a remark.
                bool enableStaffDeptSalary = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");
                string serverShopSetting = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");
                bool enabItemRemark = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");
                foreach (var item in tempItemList)
                {
                    #region 判断是否结账时立即付款打印
                    // The now-payment branch adds nothing, so on that path no item rows, subtotals
                    // or "抹零" entries are produced.
                    if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
                    {

                    }
                    else
                    {
                        #region bllitem
                        BillItemInfoModel removeModel = new BillItemInfoModel();
                        // The name prefixes are written onto the loaded item entity itself, so the
                        // changed v_goods_name is what later checks, such as the "抹零" test, see.
                        if (item.i_status == 2)
                        {
                            item.v_goods_name = "[赠]" + item.v_goods_name;
                        }
                        if (item.i_status == 1 && item.f_amount > number)
                        {
                            item.v_goods_name = item.v_goods_name;
                        }
                        else if (item.i_status == 1 && item.f_amount < 0)
                        {
                            // The "[退]" prefix is added only to i_status 1 items with a negative
                            // amount, and only when the name does not already contain it.
                            if (!item.v_goods_name.Contains("[退]"))
                            {
                                item.v_goods_name = "[退]" + item.v_goods_name;
                            }
                        }
                        removeModel.ItemName = item.v_goods_name;
                        // These .Value reads require f_amount, f_modify_price and f_total_money to
                        // be set on every printed item.
                        removeModel.ItemNumber = item.f_amount.Value;
                        removeModel.ItemPrice = item.f_modify_price.Value;
                        removeModel.ItemTotalMoney = item.f_total_money.Value;
                        removeModel.BillItemInfo = item;
                        removeModel.ItemRemark = "";
                        if (enabItemRemark)
                        {
                            removeModel.ItemRemark = "  备注:" + item.v_mark;
                        }
                        // Staff text is built only when at least one staff setting is enabled and
                        // the item has a v_commission_staff_name; otherwise ItemStaffInfoList,
                        // GuestNames and EmpServerSalesmanInfo keep their model defaults.
                        if (enableStaffDeptSalary || serverShopSetting=="1")
                        {
                            // Commission records are matched by goods key only, so every record in
                            // the bill for the same i_goods_pk is attached to this item.
                            var deptItem = empbillItemList.Where(p => p.i_goods_pk == item.i_goods_pk).ToList();
                            if (deptItem != null && !string.IsNullOrEmpty(item.v_commission_staff_name))
                            {
                                List<BillItemStaffInfoModel> staffItemList = new List<BillItemStaffInfoModel>();
                                removeModel.GuestNames = "";
                                string serverName = "";
                                string serverNo = "";
                                string serverInfo = "";
                                foreach (var staff in deptItem)
                                {
                                    BillItemStaffInfoModel staffItem = new BillItemStaffInfoModel();
                                    staffItem.StaffNo = staff.v_staff_no;
                                    staffItem.StaffName = staff.v_staff_name;
                                    staffItem.ClockType = staff.i_commission_type.Value;
                                    staffItemList.Add(staffItem);
                                    // For i_goods_type 1, a staff record with name N and number 08
                                    // adds "N," to serverName, "08," to serverNo, "N(08)," to
                                    // serverInfo and "08;" to GuestNames.
                                    if(item.i_goods_type == 1)//项目
                                    {
                                        serverName += staff.v_staff_name + ",";
                                        serverNo += staff.v_staff_no + ",";
                                        serverInfo += staff.v_staff_name+"("+ staff.v_staff_no+")"+",";
                                        removeModel.GuestNames += staff.v_staff_no + ";";
                                    }
                                    else
                                    {
                                        // For other goods types, the label depends on
                                        // i_commission_type 0 to 5. In this branch serverName
                                        // collects staff numbers and serverNo collects staff
                                        // names, each followed by the label; types 0 and 1 take
                                        // their label text from LanauageManager with a fallback.
                                        if (staff.i_commission_type == 0)
                                        {
                                            string clockTypeString =  "(" +LanauageManager.GetStringByKey("S1521", "点钟") + ")";
                                            serverName += staff.v_staff_no + clockTypeString + ",";
                                            serverNo += staff.v_staff_name + clockTypeString + ",";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + clockTypeString + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(" + LanauageManager.GetStringByKey("S1521", "点钟") + ");";
                                        }
                                        else if (staff.i_commission_type == 1)
                                        {
                                            string clockTypeString = "(" + LanauageManager.GetStringByKey("S1413", "普通") + ")";
                                            serverName += staff.v_staff_no + clockTypeString + ",";
                                            serverNo += staff.v_staff_name + clockTypeString + ",";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + clockTypeString + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(" + LanauageManager.GetStringByKey("S1413", "普通") + ");";
                                        }
                                        else if (staff.i_commission_type == 2)
                                        {
                                            // Entries for commission types 2 to 5 end in ";"
                                            // rather than ",", and the TrimEnd(',') calls below
                                            // leave that ";" in place.
                                            serverName += staff.v_staff_no + "(佣金);";
                                            serverNo += staff.v_staff_name + "(佣金);";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + "佣金" + ")" + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(佣金);";
                                        }
                                        else if (staff.i_commission_type == 3)
                                        {
                                            serverName += staff.v_staff_no + "(社奖);";
                                            serverNo += staff.v_staff_name + "(社奖);";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + "社奖" + ")" + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(社奖);";
                                        }
                                        else if (staff.i_commission_type == 4)
                                        {
                                            serverName += staff.v_staff_no + "(反钟);";
                                            serverNo += staff.v_staff_name + "(反钟);";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + "反钟" + ")" + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(反钟);";
                                        }
                                        else if (staff.i_commission_type == 5)
                                        {
                                            serverName += staff.v_staff_no + "(工资);";
                                            serverNo += staff.v_staff_name + "(工资);";
                                            serverInfo += staff.v_staff_name + "(" + staff.v_staff_no + "·" + "工资" + ")" + ",";
                                            removeModel.GuestNames += staff.v_staff_no + "(工资);";
                                        }
                                    }
                                }
                                removeModel.ItemStaffInfoList = staffItemList;
                                // Only trailing separators are stripped, so "08;09;" becomes
                                // "08;09"; an empty result becomes "-" so the column is never
                                // blank.
                                removeModel.GuestNames = removeModel.GuestNames.TrimEnd(';');
                                serverNo = serverNo.TrimEnd(',');
                                serverName = serverName.TrimEnd(',');
                                serverInfo = serverInfo.TrimEnd(',');
                                if (string.IsNullOrEmpty(removeModel.GuestNames))
                                {
                                    removeModel.GuestNames = "-";
                                }
                                // Looks up an extra record by bill number, item guid and goods
                                // key; i_goods_pk must be non-null because .Value is read.
                                var empPointer = EmployeeManager.Instance.GetEmpRecordModel(item.v_bill_no, item.v_guid, item.i_goods_pk.Value);
                                // When any staff text exists, a label prefix is chosen by goods
                                // type: "项目员工:" for type 1 and "服务员工:" otherwise.
                                if (!string.IsNullOrEmpty(serverName))
                                {
                                    if (empPointer!=null)
                                    {
                                        serverName += "  指钟：" + empPointer.v_staff_no;
                                        serverNo += "  指钟：" + empPointer.v_staff_name;
                                        serverInfo += empPointer.v_staff_name + "(" + empPointer.v_staff_no + "·";
                                    }
                                    if(item.i_goods_type == 1)
                                    {
                                        // The format is chosen from the two settings. With both
                                        // on, serverInfo is used; with only the first on,
                                        // serverName; with only serverShopSetting "1", serverNo.
                                        // For example, with only the first setting on and one
                                        // type-1 staff, this gives "项目员工:N".
                                        if(enableStaffDeptSalary && serverShopSetting == "1")
                                        {
                                            removeModel.EmpServerSalesmanInfo = "项目员工:" + serverInfo;
                                        }
                                        else
                                        {
                                            if (enableStaffDeptSalary)
                                            {
                                                removeModel.EmpServerSalesmanInfo = "项目员工:" + serverName;
                                            }
                                            else if (serverShopSetting == "1")
                                            {
                                                removeModel.EmpServerSalesmanInfo = "项目员工:" + serverNo;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (enableStaffDeptSalary && serverShopSetting == "1")
                                        {
                                            removeModel.EmpServerSalesmanInfo = "服务员工:" + serverInfo;
                                        }
                                        else
                                        {
                                            if (enableStaffDeptSalary)
                                            {
                                                removeModel.EmpServerSalesmanInfo = "服务员工:" + serverName;
                                            }
                                            else if (serverShopSetting == "1")
                                            {
                                                removeModel.EmpServerSalesmanInfo = "服务员工:" + serverNo;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // When no staff text was built but an extra record exists,
                                    // only the "  指钟：" text is shown, chosen by the same setting
                                    // rules but without a label prefix.
                                    if (empPointer!=null)
                                    {
                                        serverName += "  指钟：" + empPointer.v_staff_no;
                                        serverNo += "  指钟：" + empPointer.v_staff_name;
                                        serverInfo += empPointer.v_staff_name + "(" + empPointer.v_staff_no + "·";
                                        if (enableStaffDeptSalary && serverShopSetting == "1")
                                        {
                                            removeModel.EmpServerSalesmanInfo = serverInfo;
                                        }
                                        else
                                        {
                                            if (enableStaffDeptSalary)
                                            {
                                                removeModel.EmpServerSalesmanInfo = serverName;
                                            }
                                            else if (serverShopSetting == "1")
                                            {
                                                removeModel.EmpServerSalesmanInfo = serverNo;
                                            }
                                        }
                                    }

                                }
                                removeModel.ItemStaffInfoList = staffItemList;
                            }
                        }

                        // Items are sorted into sections. Goods type 0 goes to services and also
                        // to the bill-wide modelList, type 1 goes to goods, and type 2 or list
                        // type 2 goes to packages. Any other combination is not printed in any
                        // section.
                        if (item.i_goods_type == 0 && item.i_item_list_type != 2)
                        {
                            modelList.Add(removeModel);
                            serverList.Add(removeModel);
                        }
                        else if (item.i_goods_type == 1 && item.i_item_list_type != 2)
                        {
                            goodsList.Add(removeModel);
                        }
                        else if (item.i_goods_type == 2 || item.i_item_list_type == 2)
                        {
                            packageList.Add(removeModel);
                        }
                        // This test sees the name after any prefix was added, so prefixed "抹零"
                        // items are still collected.
                        if (item.v_goods_name.Contains("抹零"))
                        {
                            tempTui.Add(item);
                        }
                        #endregion
                    }
                    #endregion
                }
                
                handInfo.BillHandItemGoodInfoList = goodsList;
                // Each section is shown only when it has at least one row; the lists are never
                // null here, so the null checks always pass.
                if (goodsList != null && goodsList.Count > 0)
                {
                    handInfo.GoodVisible = System.Windows.Visibility.Visible;
                }
                else
                {
                    handInfo.GoodVisible = System.Windows.Visibility.Collapsed;
                }
                handInfo.BillHandItemServeInfoList = serverList;
                if (serverList != null && serverList.Count > 0)
                {
                    handInfo.ServeVisble = System.Windows.Visibility.Visible;
                }
                else
                {
                    handInfo.ServeVisble = System.Windows.Visibility.Collapsed;
                }
                handInfo.BillHandItemPackageInfoList = packageList;
                if (packageList != null && packageList.Count > 0)
                {
                    handInfo.PackageVisble = System.Windows.Visibility.Visible;
                }
                else
                {
                    handInfo.PackageVisble = System.Windows.Visibility.Collapsed;
                }
               
                ///仅计算已付款的项目
                #region 计算付款项目
                decimal totalMoney = 0;
                // Subtotals count only rows whose item has i_is_fk equal to 1. For example, goods
                // rows of 30 (paid) and 20 (unpaid) give GoodsMoney 30.
                goodsList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalMoney += p.ItemTotalMoney);
                handInfo.GoodsMoney = totalMoney;
                totalMoney = 0;
                serverList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalMoney += p.ItemTotalMoney);
                handInfo.ServerMoney = totalMoney;
                totalMoney = 0;
                packageList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalMoney += p.ItemTotalMoney);
                handInfo.PackageMoeny = totalMoney;
                #endregion
                #region 计算项目数量
                decimal totalNumber = 0;
                // Quantities follow the same paid-only rule, summing ItemNumber, so a returned row
                // with a negative amount reduces the count.
                goodsList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalNumber += p.ItemNumber);
                handInfo.GoodsNumber = totalNumber;
                totalNumber = 0;
                serverList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalNumber += p.ItemNumber);
                handInfo.ServerNumber = totalNumber;
                totalNumber = 0;
                packageList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalNumber += p.ItemNumber);
                handInfo.PackageNumber = totalNumber;
                totalNumber = 0;

                #endregion
                ///计算付款项目
                decimal totalMoney2 = 0;
                packageList.Where(p => p.BillItemInfo.i_is_fk == 1).ToList().ForEach(p => totalMoney2 += p.ItemTotalMoney);
                // The group total is the sum of the three paid-only subtotals computed above.
                handInfo.TotalMoney = handInfo.GoodsMoney + handInfo.ServerMoney + handInfo.PackageMoeny;
                // TotalMoneyVisble is set only when all three sections are hidden; otherwise it
                // keeps the model's default.
                if (handInfo.GoodVisible == System.Windows.Visibility.Collapsed && handInfo.ServeVisble == System.Windows.Visibility.Collapsed && handInfo.PackageVisble == System.Windows.Visibility.Collapsed)
                {
                    handInfo.TotalMoneyVisble = System.Windows.Visibility.Collapsed;
                }
                billHandItemList.Add(handInfo);
            }
            if (tempTui != null && tempTui.Count > 0)
            {
                // The "抹零" items are grouped by f_chufa_pk, and one representative is taken per
                // key; its name supplies the remark text for that key.
                List<bill_order_item> tempMoLingItemList = tempTui.GroupBy(g => g.f_chufa_pk).Select(s => s.First()).ToList();
                if (tempMoLingItemList != null && tempMoLingItemList.Count > 0)
                {
                    foreach (var item in tempMoLingItemList)
                    {
                        List<bill_order_item> tempItemList = tempTui.Where(p => p.f_chufa_pk == item.f_chufa_pk).ToList();
                        if (item.v_goods_name.Contains("抹零"))
                        {
                            // The key's total is negated. For example, items of -3.4 and -1.2 give
                            // money 4.6, and Math.Round(4.6, 0) prints "5". Decimal rounding
                            // defaults to round-half-to-even, so 2.5 prints "2".
                            decimal money = 0 - tempItemList.Sum(i => i.f_total_money.Value);

                            string goodsRemark = item.v_goods_name.Replace("抹零", "");

                            //billpayment类型为临时类型，部分打印模板使用billpayment数据，将抹零金额在此处创建抹零打印实体
                            //添加抹零打印信息
                            bill_payment tempPayment = new bill_payment();
                            // The amount appears only inside the payment name; the realized amount
                            // is 0, so the line adds nothing to printed payment sums.
                            tempPayment.v_cashierway_name = "POS[刷卡]" + goodsRemark + "【抹零】" + Math.Round(money, 0).ToString();
                            tempPayment.f_realized_income_money = (decimal?)0.00m;
                            tempPaymentList.Add(tempPayment);
                        }
                    }
                }
            }
            #region  创建账单总比实体
            BillCheckPrintModel printModel = new BillCheckPrintModel();
            printModel.BillCheckOutInfo = checkInfo;//结账信息
            printModel.BillHandItemInfoList = billHandItemList;//总台项目
            printModel.BillServesInfoList = modelList;//总服务
            // i_jfsc is a count of seconds and must be set. Hours come from integer division, not
            // TimeSpan.Hours, so durations over a day do not wrap.
            TimeSpan jiufeiTime = new TimeSpan(0, 0, order_data.i_jfsc.Value);
            string jiufeiDurtion = "";
            int hour = order_data.i_jfsc.Value / 3600;
            if (hour > 0)
            {
                // For example, 3725 seconds gives "01:02:05", 125 gives "00:02:05", and 45 gives
                // "00:00:45".
                jiufeiDurtion = String.Format("{0:D2}", hour) + ":" + String.Format("{0:D2}", jiufeiTime.Minutes) + ":" + String.Format("{0:D2}", jiufeiTime.Seconds);
            }
            else if (hour == 0 && jiufeiTime.Minutes > 0)
            {
                jiufeiDurtion = "00:" + String.Format("{0:D2}", jiufeiTime.Minutes) + ":" + String.Format("{0:D2}", jiufeiTime.Seconds);
            }
            else if (hour == 0 && jiufeiTime.Minutes == 0)
            {
                jiufeiDurtion = "00:00:" + String.Format("{0:D2}", jiufeiTime.Seconds);
            }
            printModel.BillingTime = jiufeiDurtion;//急费时长
            printModel.BillMemInfo = null;//会员信息
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                // Member data is printed only when the checkout record names a member and a
                // consumption record exists for this bill; otherwise BillMemInfo stays null.
                mem_consumption memModel = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);//会员信息
                if (memModel != null)
                {
                    BillMemInfoModel memInfoModel = new BillMemInfoModel();
                    string cardNo = memModel.v_card_no;
                    string sensitiveInfo = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                    if (sensitiveInfo == "1")
                    {
                        if (!string.IsNullOrEmpty(cardNo))
                        {
                            // With masking enabled, only the first and last characters are kept,
                            // so "123456" becomes "1*****6". A one-character number shows that
                            // character twice.
                            cardNo = cardNo.FirstOrDefault().ToString() + "*****" + cardNo.LastOrDefault().ToString();
                        }
                    }
                    memInfoModel.MemName = memModel.v_hy_name + "(" + cardNo + ")";
                    memInfoModel.MemPoint = memModel.f_jifen != null ? memModel.f_jifen.ToString() : " ";
                    memInfoModel.MemTotalPoint = memModel.f_sum_jifen != null ? memModel.f_sum_jifen.ToString() : " ";
                    // A missing previous total counts as 0, while f_total_money must be set; for
                    // example, 100 previous plus 50 gives 150.
                    memInfoModel.MemLastMoney = (memModel.f_last_total_money != null ? memModel.f_last_total_money.Value : 0) + memModel.f_total_money.Value;
                    mem_type memLevelModel = MemberProfileManager.Instance.getLxModel(memModel.v_hy_lx_no);
                    // Only member types with i_youhui_type 2 print their fixed discount number
                    // followed by "折"; every other type, or a missing type record, prints the
                    // fixed "折扣会员" text.
                    if (memLevelModel != null && memLevelModel.i_youhui_type == 2)//折扣会员折扣
                    {
                        int discount = memLevelModel.i_guding_zhekou.Value;
                        string discountString = discount.ToString();
                        memInfoModel.MemDiscount = discountString + "折";
                    }
                    else
                    {
                        
                        memInfoModel.MemDiscount = "折扣会员";
                    }
                    memInfoModel.MemTotalMoney = memModel.f_last_total_money != null ? memModel.f_last_total_money.Value : 0;
                    memInfoModel.MemTypeName = memModel.v_hy_lx_name;
                    printModel.BillMemInfo = memInfoModel;
                }
            }
            printModel.BillOrder = order_data;//账单信息
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                // The now-payment order data is looked up from the first payment's bill number and
                // i_fkpc, which must be set; the totals block below reads from this record.
                bill_order_data_jfzd orderItem = BillsManager.Instance.getOrderDataItemModel(payMentList[0].v_bill_no, payMentList[0].i_fkpc.Value);
                printModel.BillOrderDataInfo = orderItem;
                printModel.CheckoutTypeNowPayment = true;
            }
            if (tempPaymentList != null && tempPaymentList.Count > 0)
            {
                // The pseudo "抹零" payments are appended after the loaded payments, so they appear
                // in both BillPayments and BillPayMentInfoList.
                payMentList.AddRange(tempPaymentList);
            }
            printModel.BillPayments = payMentList;//付款项目
            printModel.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            foreach (var item in payMentList)
            {
                BillPayMentInfoModel paymentInfo = new BillPayMentInfoModel();
                paymentInfo.PayMentName = item.v_cashierway_name;
                // Every payment must have f_realized_income_money set; the pseudo payments are
                // given 0 for this reason.
                paymentInfo.PayMentMoney = item.f_realized_income_money.Value;
                printModel.BillPayMentInfoList.Add(paymentInfo);
            }
            printModel.BillRemainTimesInfoList = null;//项目时钟余额信息
            //项目时钟余额
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                printModel.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                // Only time balances with a positive i_total_time are listed; a member with none
                // still gets an empty list rather than null.
                List<mem_items_time_data> itemsTimeDataList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(p => p.i_total_time > 0).ToList();//会员钟数
                foreach (var item in itemsTimeDataList)
                {
                    BillRemainTimesInfoModel timeItem = new BillRemainTimesInfoModel();
                    timeItem.ItemName = item.v_good_name;
                    timeItem.ItemTotalTime = item.i_total_time.Value;
                    printModel.BillRemainTimesInfoList.Add(timeItem);
                }
            }
            printModel.BuyerBuyingCreditInfo = null;//挂账信息
            // Credit information is attached only when a credit record exists for this order
            // number.
            var pm = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (pm != null)
            {
                printModel.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                printModel.BuyerBuyingCreditInfo.BuyerBuyingCreditName = pm.v_gzuname;
                printModel.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = pm.f_xy_money.Value;
            }
            printModel.CashierName = order_data.v_checkout_name;//收银员姓名
            printModel.ddno = order_data.v_no;//订单编号
            printModel.HandNo = order_data.v_hand_no;//指定钟号
            printModel.HandName = order_data.v_hand_name;//指定钟名
            // Both checkout amounts must be non-null, because .Value is read on each.
            printModel.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;//低消超总金额
            printModel.GroupNo = "";//开牌类型
            // m_handNoList must be non-null. Its entries are joined with commas, so ["A1","B2"]
            // becomes "A1,B2"; an empty list leaves GroupNo as "".
            if (m_handNoList.Count > 0)
            {
                string m_handString = "";
                foreach (var item in m_handNoList)
                {
                    m_handString = m_handString + item + ",";
                }
                printModel.GroupNo = m_handString.TrimEnd(',');
            }
            // The "F" pattern gives the full date and long time in the current culture.
            printModel.OpenTime = order_data.t_open_room_time.ToString("F");//开台时间
            printModel.OperatorName = order_data.v_operator_name;//操作员姓名
            printModel.PLTotalMoney = 0;//低消总金额
            if (checkInfo == null)//未结账账单
            {
                List<bill_order_emp_time_rules> empTimeList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
                if (empTimeList != null && empTimeList.Count > 0)
                {
                    printModel.PLTotalMoney = empTimeList.Sum(p => p.f_checkout_money.Value);
                }
            }
            else//结账账单
            {
                // PLTotalMoney is the sum of the checkout record's f_sprring_money and
                // f_sprring_yh_money.
                printModel.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;
            }
            printModel.PrintTime = DateTime.Now.ToString("F");//打印时间
            string remark = order_data.v_mark;
            if (!string.IsNullOrEmpty(remark) && remark.Contains("动账记录"))
            {
                // Everything from the first "动账记录" onward is cut off, so "note动账记录..." prints as
                // "note".
                remark = remark.Substring(0, remark.IndexOf("动账记录"));
            }
            printModel.Remark = remark;//备注
            printModel.RoomName = order_data.v_room_name;//房间名
            printModel.RoomTotalMoney = order_data.f_room_money.Value;//房费金额
            // The room total adds the three room amounts on the order, and all three must be set.
            printModel.RoomTotalMoney = printModel.RoomTotalMoney + (order_data.f_kt_room_money.Value + order_data.f_guest_room_money.Value);//房费金额
            printModel.QCTotalMoeny = 0;//器材租赁总金额
            List<base_equipment_record> equipList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (equipList != null && equipList.Count > 0)
            {
                // Equipment rental totals sum f_price across every equipment record for the order;
                // each price must be set.
                printModel.QCTotalMoeny = equipList.Sum(p => p.f_price.Value);
            }
            printModel.ServerTotalMoney = order_data.f_fwf_money.Value;//服务费总金额 
            printModel.XiaoFeiTotalMoney = order_data.f_items_money.Value;//消费总金额
            // Settled orders (i_status 2) outside the now-payment path take their totals from the
            // checkout record. Because && binds tighter than ||, the second branch runs on the
            // now-payment path, or when a left order with batch above 0 has per-payment data. In
            // any other case the five totals keep their defaults.
            if (printModel.BillOrder != null && printModel.BillOrder.i_status == 2 && !printModel.CheckoutTypeNowPayment)//结算账单
            {
                printModel.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;//实收总金额
                printModel.YinShouTotalMoney = checkInfo.f_receivable_money.Value;//应收总金额
                printModel.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;//优惠总金额
                printModel.MoLinTotalMoney = checkInfo.f_moling_money.Value;//抹零总金额
                printModel.ZhaoLinTotalMoney = checkInfo.f_change_money ?? 0;//找零总金额

            }
            else if (printModel.BillOrder.i_leave_order == 1 && batch > 0 && printModel.BillOrderDataInfo != null || printModel.CheckoutTypeNowPayment)//未结账账单收银
            {
                printModel.ShiShouTotalMoney = printModel.BillOrderDataInfo.f_actual_income_money.Value;//实收总金额
                printModel.YinShouTotalMoney = printModel.BillOrderDataInfo.f_receivable_money.Value;//应收总金额
                printModel.YouHuiTotalMoney = printModel.BillOrderDataInfo.f_concessions_money.Value;//优惠总金额
                printModel.MoLinTotalMoney = printModel.BillOrderDataInfo.f_moling_money.Value;//抹零总金额
                printModel.ZhaoLinTotalMoney = printModel.BillOrderDataInfo.f_change_money ?? 0;//找零总金额
            }
            printModel.ShopAddress = null;//店铺地址
            printModel.ShopTelphone = null;//店铺联系方式
            printModel.ShopName = null;//店铺名称
            // Shop name, phone and address stay null when no shop record is found.
            sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopInfo != null)
            {
                printModel.ShopName = shopInfo.v_shop_name;
                printModel.ShopTelphone = shopInfo.v_shop_telphone;
                printModel.ShopAddress = shopInfo.v_shop_address;
            }
            // The welcome text and the four font-size values come straight from settings, and the
            // print template reads them from the model.
            printModel.ShopWelcome = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");//欢迎语
            //标题
            printModel.printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            printModel.printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            printModel.printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            printModel.printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            #endregion
            // The finished model is returned for the caller to print; nothing is printed or saved
            // in this method.
            return printModel;
        }
    }
}
