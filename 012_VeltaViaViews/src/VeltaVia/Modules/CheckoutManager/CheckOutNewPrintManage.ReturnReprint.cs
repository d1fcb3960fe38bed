/*
 * Builds the printable checkout model for a bill, marking returned lines and summarising returns
 * per ordering staff. The bill's lines are reloaded from BillsManager, the "[退]" prefix is added
 * to returned lines, and commission-staff text is attached when a staff-print setting is on. Lines
 * are then sorted into goods, service and package lists. Returned lines grouped by ordering staff
 * become zero-income payment entries, which are appended to the caller's payment list before it
 * feeds the payment display list and, for now-payment checkouts, the batch order-data lookup.
 * Member, credit, room, equipment, shop and settlement figures and print-size settings are filled
 * in last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckOutNewPrintManage
    {
        /// <summary>
        /// Returns null when the order, checkout info or payment list is null, and otherwise a
        /// filled BillCheckPrintModel. The attribute keeps the JIT from inlining this method into
        /// its callers. The billOrderItemList argument is always replaced by a fresh load, so its
        /// incoming value is never read. The billPayments list is extended in place, so the
        /// caller's list gains the generated return entries. The batch value only matters for leave
        /// orders in the settlement step near the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static BillCheckPrintModel GetReturnReprintPrintInfoModel(GarviTro.bill_order_data order_data, List<GarviTro.bill_order_item> billOrderItemList, List<GarviTro.bill_payment> billPayments, GarviTro.bill_checkout_info checkInfo, CheckoutType checkoutType, int batch = 0)
        {
            // Serves only as the quantity threshold in the status-1 naming check below; it is not
            // a print copy count anywhere in this method.
            int copyNumber = 1;

            // These guards run before any manager call, so a null input costs no database work. A
            // null billOrderItemList is not guarded because the list is reloaded anyway.
            if (null == order_data) { return null; }
            if (null == checkInfo) { return null; }
            if (null == billPayments) { return null; }

            // When this setting is off, lines with i_status 2 are dropped here, so they never
            // reach the "[退]" prefixing or the return summary further down.
            bool printReturnItem = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");
            if (printReturnItem)
            {
                // With the setting on, every line of the bill is kept, including status-2 lines.
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
            }
            else
            {
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(s => s.i_status != 2).ToList();
            }
            // Every later step reads the list that ItemsComManager.mergeAddTuiDishes returns, not
            // the list as loaded.
            billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);

            List<BillItemInfoModel> goodsList = new List<BillItemInfoModel>();
            List<BillItemInfoModel> serverList = new List<BillItemInfoModel>();
            List<BillItemInfoModel> packageList = new List<BillItemInfoModel>();
            List<bill_order_item> quickDishes = new List<bill_order_item>();

            // Commission records are loaded once for the whole bill and filtered per line by goods
            // pk inside the loop.
            List<emp_commission_record> commissionList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);

            //12.25新增
            List<bill_payment> billPaymentsTemp = new List<bill_payment>();


            #region 单据
            // The first part is true only when the status is 2 or 3, for example 3 passes while 1
            // fails. Status 1 passes only for CheckoutTypeNowPayment. For any other status the
            // goods, service and package lists stay empty, so every item total computed later is
            // 0.
            if (!(order_data.i_status != 2 && order_data.i_status != 3) || (order_data.i_status == 1 && checkoutType == CheckoutType.CheckoutTypeNowPayment))
            {
                // Guards against a null result from the merge step above.
                if (billOrderItemList == null)
                    billOrderItemList = new List<bill_order_item>();
                // The three settings are read once here, before the loop, and apply to every line.
                bool printBitStaff = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");
                string secWaiterPrintMode = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");
                bool printItemRemake = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");

                // Each pass builds one display model, adds it to at most one of the three lists,
                // and may add the source line to the return list.
                foreach (var item in billOrderItemList)
                {
                    BillItemInfoModel itemInfoModel = new BillItemInfoModel();
                    // The name is changed on the bill_order_item itself, so the prefix also shows
                    // in the BillItemInfo reference and drives the "[退]" check at the end of the
                    // loop.
                    if (item.i_status == 2)
                    {
                        item.v_goods_name = "[退]" + item.v_goods_name;
                    }

                    // For status 1, a quantity above 1 keeps the name. A quantity of 0 through 1
                    // also falls through unchanged. Only a negative quantity gets the prefix, and
                    // only if the name lacks it, so a prefix is never doubled.
                    if (item.i_status == 1)
                    {
                        if (item.f_amount > copyNumber)
                        {
                            item.v_goods_name = item.v_goods_name;
                        }
                        else if (item.f_amount < 0)
                        {
                            bool branches = item.v_goods_name.Contains("[退]");
                            if (!branches)
                            {
                                item.v_goods_name = "[退]" + item.v_goods_name;
                            }
                        }

                    }
                    // The nullable quantity, price and total are read with .Value, so each line
                    // needs all three set.
                    itemInfoModel.ItemName = item.v_goods_name;
                    itemInfoModel.ItemNumber = item.f_amount.Value;
                    itemInfoModel.ItemPrice = item.f_modify_price.Value;
                    itemInfoModel.ItemTotalMoney = item.f_total_money.Value;
                    itemInfoModel.BillItemInfo = item;
                    itemInfoModel.ItemRemark = "";

                    // With the setting on, the remark is "备注：" followed by v_mark. An empty mark
                    // still prints the bare label.
                    if (printItemRemake)
                    {
                        itemInfoModel.ItemRemark = "备注：" + item.v_mark;
                    }

                    //服务费员工
                    if (printBitStaff || secWaiterPrintMode == "1")
                    {
                        // This matches by goods pk across the whole bill, not by line guid. Two
                        // lines of the same goods therefore share the same commission staff.
                        var comitionEmps = commissionList.Where(y => y.i_goods_pk == item.i_goods_pk).ToList();
                        // A line without v_commission_staff_name gets no staff text at all, even
                        // if commission records exist for its goods.
                        if (comitionEmps != null && !string.IsNullOrEmpty(item.v_commission_staff_name))
                        {
                            List<BillItemStaffInfoModel> staffInfoModels = new List<BillItemStaffInfoModel>();
                            itemInfoModel.GuestNames = "";
                            string empNames = "";
                            string empNos = "";
                            string Nones = "";
                            // Four strings are built in parallel. empNos, empNames and Nones are
                            // space-separated; GuestNames is semicolon-separated. Example for a
                            // non-goods line with staff no 07, named E, type 3: empNos gets
                            // "07（经理钟） ", empNames "E（经理钟） ", Nones "E（07）（经理钟） " and GuestNames
                            // "07（经理钟）；".
                            foreach (var emp in comitionEmps)
                            {
                                BillItemStaffInfoModel staffInfoModel = new BillItemStaffInfoModel();
                                staffInfoModel.StaffNo = emp.v_staff_no;
                                staffInfoModel.StaffName = emp.v_staff_name;
                                // Every record adds a staff model, even when its commission type
                                // matches none of the labelled cases below.
                                staffInfoModel.ClockType = emp.i_commission_type.Value;
                                staffInfoModels.Add(staffInfoModel);

                                //拼接下
                                //员工名字用于服务员展示区分打印
                                if (item.i_goods_type == 1)
                                {
                                    empNos = empNos + emp.v_staff_name + " ";
                                }
                                //员工工号用于收银区分人-打印快速点菜不要备注員工
                                if (item.i_goods_type == 1)
                                {
                                    empNames = empNames + emp.v_staff_no + " ";
                                    Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + " ";
                                    itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + ";";
                                }
                                else
                                {
                                    // Types 0 and 1 take their labels from LanauageManager with a
                                    // built-in default, while types 2 to 5 use fixed labels. Any
                                    // other type adds nothing to the four strings.
                                    if (emp.i_commission_type == 0)
                                    {
                                        string left = "（" + LanauageManager.GetStringByKey("TZX-Common7259", "标准钟") + "）";
                                        empNos = empNos + emp.v_staff_no + left + " ";
                                        empNames = empNames + emp.v_staff_name + left + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + left + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + "（" + LanauageManager.GetStringByKey("TZX-Common7259", "标准钟") + "）；";
                                    }
                                    else if (emp.i_commission_type == 1)
                                    {
                                        string left = "（" + LanauageManager.GetStringByKey("TZX-Common7257", "中钟") + "）";
                                        empNos = empNos + emp.v_staff_no + left + " ";
                                        empNames = empNames + emp.v_staff_name + left + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + left + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + left + ";";
                                    }
                                    else if (emp.i_commission_type == 2)
                                    {
                                        empNos = empNos + emp.v_staff_no + "（求钟）" + " ";
                                        empNames = empNames + emp.v_staff_name + "（求钟）" + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + "（求钟）" + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + "（求钟）；";
                                    }
                                    else if (emp.i_commission_type == 3)
                                    {
                                        empNos = empNos + emp.v_staff_no + "（经理钟）" + " ";
                                        empNames = empNames + emp.v_staff_name + "（经理钟）" + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + "（经理钟）" + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + "（经理钟）；";
                                    }
                                    else if (emp.i_commission_type == 4)
                                    {
                                        empNos = empNos + emp.v_staff_no + "（对钟）" + " ";
                                        empNames = empNames + emp.v_staff_name + "（对钟）" + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + "（对钟）" + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + "（对钟）；";
                                    }
                                    else if (emp.i_commission_type == 5)
                                    {
                                        empNos = empNos + emp.v_staff_no + "（领牌）" + " ";
                                        empNames = empNames + emp.v_staff_name + "（领牌）" + " ";
                                        Nones = Nones + emp.v_staff_name + "（" + emp.v_staff_no + "）" + "（领牌）" + " ";
                                        itemInfoModel.GuestNames = itemInfoModel.GuestNames + emp.v_staff_no + "（领牌）；";
                                    }
                                }
                            }
                            itemInfoModel.ItemStaffInfoList = staffInfoModels;
                            // Only the ASCII ';' is trimmed, so a trailing full-width '；' from
                            // types 0 and 2 to 5 stays. If no record added text, GuestNames
                            // becomes "无".
                            itemInfoModel.GuestNames = itemInfoModel.GuestNames.TrimEnd(';');
                            empNos = empNos.TrimEnd(',');
                            empNames = empNames.TrimEnd(',');
                            Nones = Nones.TrimEnd(',');
                            if (string.IsNullOrEmpty(itemInfoModel.GuestNames))
                                itemInfoModel.GuestNames = "无";
                            //这里区分下常规的此时的员工的展示及工号的展示
                            //获取员工点菜业绩服务员员工的信息

                            emp_commission_record commissionRecord = EmployeeManager.Instance.GetEmpRecordModel(item.v_bill_no, item.v_guid, (int)item.i_goods_pk);
                            // A non-empty empNos means at least one labelled commission entry
                            // exists. The ordering staff from commissionRecord is then appended
                            // after ";点菜：", and the "【钟】" prefix marks the text.
                            if (!string.IsNullOrEmpty(empNos))
                            {
                                if (commissionRecord != null)
                                {
                                    empNos = empNos + ";点菜：" + commissionRecord.v_staff_no;
                                    empNames = empNames + ";点菜：" + commissionRecord.v_staff_name;
                                    Nones = Nones + commissionRecord.v_staff_name + "（" + commissionRecord.v_staff_no + "）";
                                }
                                if (item.i_goods_type == 1)
                                {
                                    // Both settings on selects Nones, which combines name and
                                    // number. Only i_bills_print_server selects empNos. Only mode
                                    // "1" selects empNames. Both goods-type branches choose the
                                    // same way.
                                    if (printBitStaff && secWaiterPrintMode == "1")
                                    {
                                        itemInfoModel.EmpServerSalesmanInfo = "【钟】" + Nones;
                                    }
                                    else
                                    {
                                        if (printBitStaff)
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = "【钟】" + empNos;
                                        }
                                        else if (secWaiterPrintMode == "1")
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = "【钟】" + empNames;
                                        }
                                    }
                                }
                                else
                                {
                                    if (printBitStaff && secWaiterPrintMode == "1")
                                    {
                                        itemInfoModel.EmpServerSalesmanInfo = "【钟】" + Nones;
                                    }
                                    else
                                    {
                                        if (printBitStaff)
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = "【钟】" + empNos;
                                        }
                                        else if (secWaiterPrintMode == "1")
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = "【钟】" + empNames;
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // With no commission labels, only the ordering staff can be shown.
                                // If commissionRecord is null, EmpServerSalesmanInfo is left
                                // unset.
                                if (commissionRecord != null)
                                {
                                    empNos = empNos + "点菜：" + commissionRecord.v_staff_no;
                                    empNames = empNames + "点菜：" + commissionRecord.v_staff_name;
                                    Nones = Nones + commissionRecord.v_staff_name + "（" + commissionRecord.v_staff_no + "）";
                                    // The selection matches the one above but without the "【钟】"
                                    // prefix.
                                    if (printBitStaff && secWaiterPrintMode == "1")
                                    {
                                        itemInfoModel.EmpServerSalesmanInfo = Nones;
                                    }
                                    else
                                    {
                                        if (printBitStaff)
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = empNos;
                                        }
                                        else if (secWaiterPrintMode == "1")
                                        {
                                            itemInfoModel.EmpServerSalesmanInfo = empNames;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Type 0 goes to the service list and type 1 to goods, unless i_item_list_type
                    // is 2. Type 2 or list type 2 goes to packages. Example: type 1 with list type
                    // 2 lands in packages. Any other type with another list type is dropped from
                    // all three lists.
                    if (item.i_goods_type == 0 && item.i_item_list_type != 2)
                    {
                        serverList.Add(itemInfoModel);
                    }
                    else if (item.i_goods_type == 1 && item.i_item_list_type != 2)
                    {
                        goodsList.Add(itemInfoModel);
                    }
                    else if (item.i_goods_type == 2 || item.i_item_list_type == 2)
                    {
                        packageList.Add(itemInfoModel);
                    }

                    // This catches status-2 lines, negative status-1 lines and any name already
                    // carrying the prefix. Such lines are collected even when they were also added
                    // to a display list.
                    if (item.v_goods_name.Contains("[退]"))
                    {
                        quickDishes.Add(item);
                    }
                }

                if (quickDishes != null && quickDishes.Count > 0)
                {
                    //退菜去掉 进行按照点菜分类
                    var dishOrders = quickDishes.GroupBy(s => s.v_commission_staff_pk).Select(n => n.FirstOrDefault()).ToList();

                    //定义支付方式
                    if (dishOrders != null && dishOrders.Count > 0)
                    {
                        foreach (var dishOrder in dishOrders)
                        {
                            //单独某个快餐点菜的退菜
                            var dishOrders1 = quickDishes.Where(s => s.v_commission_staff_pk == dishOrder.v_commission_staff_pk).ToList();

                            if (dishOrder.v_goods_name.Contains("[退]"))
                            {
                                //单类快餐点菜总金额
                                decimal money = -dishOrders1.Sum(s => s.f_total_money.Value);
                                //更换格式
                                string name = dishOrder.v_goods_name.Replace("[退]", "");
                                // The amount lives only in the name text. Income is 0, so the
                                // entry prints a line without adding to any payment amount.
                                bill_payment payment = new bill_payment();
                                payment.v_cashierway_name = "快餐点菜退菜-" + name + "：" + Math.Round(money, 0);
                                payment.f_realized_income_money = 0.00M;
                                billPaymentsTemp.Add(payment);
                            }
                        }
                    }
                }
            }
            #endregion

            BillCheckPrintModel info = new BillCheckPrintModel();
            info.ddno = order_data.v_no;
            info.BillGoodsInfoList = goodsList;
            info.BillPackageInfoList = packageList;
            info.BillServesInfoList = serverList;
            info.BillCheckOutInfo = checkInfo;
            info.BillOrder = order_data;
            info.HandNo = order_data.v_hand_no;
            info.HandName = order_data.v_hand_name;

            // i_jfsc is read as a number of seconds.
            TimeSpan time = new TimeSpan(0, 0, (int)order_data.i_jfsc);

            string prettyTime = "";
            // Hours come from dividing the total seconds, so a span over a day keeps its full
            // hours, which TimeSpan.Hours would wrap. Example: 90000 gives hour 25, 0 minutes, 0
            // seconds, printed "25小时0分钟0". 3725 gives "1小时2分钟5".
            int hour = ((int)order_data.i_jfsc) / 3600;
            if (hour > 0)
            {
                prettyTime = string.Format("{0}", hour) + "小时" + string.Format("{0}", time.Minutes) + "分钟" + string.Format("{0}", time.Seconds);
            }
            else if (hour == 0 && time.Minutes > 0)
            {
                prettyTime = "" + string.Format("{0}", time.Minutes) + "分钟" + string.Format("{0}", time.Seconds);

            }
            else if (hour == 0 && time.Minutes == 0)
            {
                // With under a minute, only the seconds digit is printed. A negative i_jfsc
                // matches no branch and leaves the text empty.
                prettyTime = "" + string.Format("{0}", time.Seconds);

            }
            info.BillingTime = prettyTime;

            // Member info stays null unless the checkout carries a member number and a consumption
            // record exists for this bill and member.
            info.BillMemInfo = null;
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                GarviTro.mem_consumption memConsumption = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);
                if (null != memConsumption)
                {
                    BillMemInfoModel memInfoModel = new BillMemInfoModel();
                    string cardnNo = memConsumption.v_card_no;
                    string hideMemberNo = ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.GetMemberManagerSettingForKey(ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting.i_enable_hide_member_number);
                    if (hideMemberNo == "1")
                    {
                        // Keeps only the first and last characters around "***": "123456" becomes
                        // "1***6", and a one-character number "7" becomes "7***7".
                        if (!string.IsNullOrEmpty(cardnNo))
                        {
                            //卡号加密逻辑
                            cardnNo = cardnNo.FirstOrDefault().ToString() + "***" + cardnNo.LastOrDefault().ToString();
                        }
                    }

                    memInfoModel.MemName = memConsumption.v_hy_name + "（" + cardnNo + "）";
                    // A missing point value prints as "-" rather than 0.
                    memInfoModel.MemPoint = memConsumption.f_jifen == null ? "-" : memConsumption.f_jifen.ToString();
                    memInfoModel.MemTotalPoint = memConsumption.f_sum_jifen == null ? "-" : memConsumption.f_sum_jifen.ToString();
                    // The remaining balance shown adds the balance before this consumption to this
                    // consumption's amount; a missing previous balance counts as 0.
                    memInfoModel.MemLastMoney = (memConsumption.f_last_total_money == null ? 0 : memConsumption.f_last_total_money.Value) + memConsumption.f_total_money.Value;
                    var mtype = MemberProfileManager.Instance.getLxModel(memConsumption.v_hy_lx_no);
                    if (null != mtype)
                    {
                        // Only discount type 2 shows the fixed discount value followed by
                        // "折（固定折扣）". Every other type, and an unknown member type, prints "不打折".
                        if (mtype.i_youhui_type == 2)
                        {
                            int disCount = mtype.i_guding_zhekou.Value;
                            memInfoModel.MemDiscount = disCount + "折（固定折扣）";
                        }
                        else
                        {
                            memInfoModel.MemDiscount = "不打折";
                        }
                    }
                    else
                    {
                        memInfoModel.MemDiscount = "不打折";
                    }

                    // Unlike MemLastMoney above, this shows the balance before this consumption
                    // alone, with a missing value counting as 0.
                    memInfoModel.MemTotalMoney = memConsumption.f_last_total_money == null ? 0 : memConsumption.f_last_total_money.Value;
                    memInfoModel.MemTypeName = memConsumption.v_hy_lx_name; ;
                    info.BillMemInfo = memInfoModel;
                }
            }


            info.BillPayMentInfoList = new List<BillPayMentInfoModel>();


            //12.25新增
            if (billPaymentsTemp != null && billPaymentsTemp.Count > 0)
            {
                // Appends to the caller's own list, so the generated return entries stay in
                // billPayments after this method returns.
                billPayments.AddRange(billPaymentsTemp);
            }

            // Each payment, including the generated return entries, becomes one display row. The
            // f_realized_income_money of each must be set.
            foreach (var item in billPayments)
            {
                BillPayMentInfoModel billPayMentInfo = new BillPayMentInfoModel();
                billPayMentInfo.PayMentName = item.v_cashierway_name;
                billPayMentInfo.PayMentMoney = item.f_realized_income_money.Value;

                info.BillPayMentInfoList.Add(billPayMentInfo);
            }
            // This is the same list object, including the appended entries.
            info.BillPayments = billPayments;


            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                // The first payment's bill number and batch select the order data used for the
                // settlement totals further down.
                var modelData = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, (int)billPayments[0].i_fkpc);
                info.BillOrderDataInfo = modelData;
                info.CheckoutTypeNowPayment = true;
            }

            decimal moneyTemp = 0;
            // Only positive quantities count, so returned lines with negative quantities drop out
            // of the money and count totals. Example: goods lines of +2 at 20 and -1 at -10 give
            // GoodsMoney 20 and GoodsNumber 2.
            goodsList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => moneyTemp = moneyTemp + r.ItemTotalMoney);
            info.GoodsMoney = moneyTemp;

            moneyTemp = 0;
            serverList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => moneyTemp = moneyTemp + r.ItemTotalMoney);
            info.ServerMoney = moneyTemp;

            moneyTemp = 0;
            packageList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => moneyTemp = moneyTemp + r.ItemTotalMoney);
            info.PackageMoney = moneyTemp;

            decimal numberTemp = 0;
            goodsList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => numberTemp = numberTemp + r.ItemNumber);
            info.GoodsNumber = numberTemp;

            numberTemp = 0;
            serverList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => numberTemp = numberTemp + r.ItemNumber);
            info.ServerNumber = numberTemp;

            numberTemp = 0;
            packageList.Where(s => s.ItemNumber > 0).ToList().ForEach(r => numberTemp = numberTemp + r.ItemNumber);
            info.PackageNumber = numberTemp;

            // The sum covers the three item lists only; room, service-fee and equipment money are
            // kept in their own fields.
            info.TotalMoney = info.GoodsMoney + info.ServerMoney + info.PackageMoney;

            info.BillRemainTimesInfoList = null;
            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                info.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                // Only items with remaining times above 0 are listed; the list is null when no
                // member number is present.
                var remindTempData = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(r => r.i_total_time > 0).ToList();
                foreach (var item in remindTempData)
                {
                    var timeData = new BillRemainTimesInfoModel();
                    timeData.ItemName = item.v_good_name;
                    timeData.ItemTotalTime = (int)item.i_total_time;
                    info.BillRemainTimesInfoList.Add(timeData);
                }
            }

            info.BuyerBuyingCreditInfo = null;
            // Credit info stays null unless a protocol-account record exists for this bill.
            var protocolInfo = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (null != protocolInfo)
            {
                info.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                info.BuyerBuyingCreditInfo.BuyerBuyingCreditName = protocolInfo.v_gzuname;
                info.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = protocolInfo.f_xy_money.Value;
            }

            info.CashierName = order_data.v_checkout_name;
            // Adds the split concession money to f_dxc_money; both must be set.
            info.DxcTotalMoeny = checkInfo.f_dxc_money.Value + checkInfo.f_sprring_yh_money.Value;
            // Only the date part is formatted, so the open time prints without a clock time.
            info.OpenTime = order_data.t_open_room_time.ToString("yyyy年MM月dd日");
            info.OperatorName = order_data.v_operator_name;
            info.PLTotalMoney = 0;
            if (null == checkInfo)
            {
                var timeDatas = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
                if (timeDatas != null && timeDatas.Count > 0)
                {
                    info.PLTotalMoney = timeDatas.Sum(s => s.f_money);
                }
            }
            else
            {
                //拆单模式情况使用拆分金额
                info.PLTotalMoney = checkInfo.f_sprring_money.Value + checkInfo.f_sprring_yh_money.Value;
            }
            // Uses the local clock at build time, date only.
            info.PrintTime = DateTime.Now.ToString("yyyy年MM月dd日");
            info.QCTotalMoeny = 0;
            var listEquip = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (listEquip != null && listEquip.Count > 0)
            {
                // Sums every equipment record's f_price; with no records the value stays 0.
                info.QCTotalMoeny = listEquip.Sum(s => s.f_price.Value);
            }
            string remark = order_data.v_mark;
            // Keeps only the text before the first CHANGEROOM_LOG_SPLIT, so any room-change log
            // after it never prints.
            if (!string.IsNullOrEmpty(remark) && remark.Contains(Constants.CHANGEROOM_LOG_SPLIT))
            {
                remark = remark.Substring(0, remark.IndexOf(Constants.CHANGEROOM_LOG_SPLIT));
            }
            info.Remark = remark;
            info.RoomName = order_data.v_room_name;
            info.RoomTotalMoney = order_data.f_room_money.Value;
            var enyRoomModel = RoomInfoManager.Instance.GetRoomInfoModel((int)order_data.i_room_pk);
            if (null != enyRoomModel)
            {
                // Adds the room record's f_kt_room_money and f_guest_room_money to the order's
                // room money when the room is found.
                info.RoomTotalMoney = info.RoomTotalMoney + (enyRoomModel.f_kt_room_money.Value + enyRoomModel.f_guest_room_money.Value);
            }
            info.ServerTotalMoney = order_data.f_fwf_money.Value;

            info.ShopAddress = null;
            info.ShopTelphone = null;
            info.ShopName = null;
            // Shop name, phone and address stay null when no shop record is found.
            var shopModel = SoftShopManagement.Instance.GetShopInfoModel();
            if (null != shopModel)
            {
                info.ShopName = shopModel.v_shop_name;
                info.ShopTelphone = shopModel.v_shop_telphone;
                info.ShopAddress = shopModel.v_shop_address;
            }

            //加载签购单二维码图片路径
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
            {
                // The image lives in a static field, so it loads only once per process while the
                // field is null and a path is configured. Every later print reuses it.
                string billImagePath = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                if (!string.IsNullOrEmpty(billImagePath))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(billImagePath);
                }
            }
            // A settled bill that is not a now-payment takes its six settlement totals from the
            // checkout info. XiaoFeiTotalMoney is the item total computed above, and a missing
            // change amount counts as 0.
            if (null != info.BillOrder && info.BillOrder.i_status == (int)ElmeVia.Modules.CheckoutManager.BillsStatus.BillsStatusJieZhang && !info.CheckoutTypeNowPayment)
            {
                //四合一收银数据
                info.ShiShouTotalMoney = checkInfo.f_actual_income_money.Value;
                info.MoLinTotalMoney = checkInfo.f_moling_money.Value;
                info.XiaoFeiTotalMoney = info.TotalMoney;
                info.YinShouTotalMoney = checkInfo.f_receivable_money.Value;
                info.YouHuiTotalMoney = checkInfo.f_concessions_money.Value;
                info.ZhaoLinTotalMoney = checkInfo.f_change_money == null ? 0 : checkInfo.f_change_money.Value;
            }
            else
            {
                // Otherwise the totals come from BillOrderDataInfo, which this method assigns only
                // on the now-payment path. When neither condition holds, the settlement fields are
                // left as the model's defaults.
                if ((info.BillOrder.i_leave_order == 1 && batch > 0 && info.BillOrderDataInfo != null) || info.CheckoutTypeNowPayment)
                {
                    info.ShiShouTotalMoney = info.BillOrderDataInfo.f_actual_income_money.Value;
                    info.XiaoFeiTotalMoney = info.TotalMoney;
                    info.MoLinTotalMoney = info.BillOrderDataInfo.f_moling_money.Value;
                    info.YinShouTotalMoney = info.BillOrderDataInfo.f_receivable_money.Value;
                    info.YouHuiTotalMoney = info.BillOrderDataInfo.f_concessions_money.Value;
                    info.ZhaoLinTotalMoney = info.BillOrderDataInfo.f_change_money == null ? 0 : info.BillOrderDataInfo.f_change_money.Value;
                }
            }
            // The welcome text and the four size values are copied as stored strings, without
            // parsing.
            info.ShopWelcome = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");
            info.printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            info.printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            info.printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            info.printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            return info;
        }
    }
}
