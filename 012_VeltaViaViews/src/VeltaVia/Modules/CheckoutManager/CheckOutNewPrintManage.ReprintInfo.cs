/*
 * Builds the data model for reprinting a checkout receipt from a bill's stored records. It first
 * reloads the bill's order items and, for finished orders, turns each one into a goods, service or
 * package row. Each row can carry staff attribution text, and refunded rows are turned into extra
 * "应退" payment lines. It then fills the rest of the model from several manager singletons and
 * parameter settings: order header, member data, payments, totals, ladder-player records,
 * equipment, shop details and settlement amounts. The method changes the item objects' names,
 * appends to the caller's payment list, and caches the receipt image in a static setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BusinessManager;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.ResourceManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckOutNewPrintManage
    {
        /// <summary>
        /// 获取补打小票的模型
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BillCheckPrintModel GetReprintPrintInfoModel(bill_order_data order_data, List<bill_order_item> billOrderItemList, List<bill_payment> billPayments, bill_checkout_info checkInfo, CheckoutType checkoutType, int batch = 0)
        {
            // Threshold compared with each item's f_amount when naming rows below.
            int index2 = 1;
            // A null order, checkout info or payment list gives null instead of a model, so
            // callers must handle a missing receipt.
            if (order_data == null) { return null; }
            if (checkInfo == null) { return null; }
            if (billPayments == null) { return null; }
            //获取客单数据
            bool reprint = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_returnItem, "");
            // The item list passed in is always replaced by a fresh load for the bill number. When
            // the return-item print setting is on, rows already named with the "[退]" prefix are
            // kept; otherwise they are dropped.
            if (reprint)
            {
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no);
            }
            else
            {
                billOrderItemList = BillsManager.Instance.GetBillOrderItemModelList(order_data.v_no).Where(m => !(m.v_goods_name.StartsWith("[退]"))).ToList();
            }
            // Every loaded item passes through ItemsComManager.mergeAddTuiDishes before any row is
            // built, so the loop sees its output rather than the raw list.
            billOrderItemList = ItemsComManager.mergeAddTuiDishes(billOrderItemList);

            // These three lists collect the rows for goods, services and packages. The totals and
            // counts near the end are computed from them.
            List<BillItemInfoModel> billGoodsInfoList = new List<BillItemInfoModel>();
            List<BillItemInfoModel> billServesInfoList = new List<BillItemInfoModel>();
            List<BillItemInfoModel> billPackageInfoList = new List<BillItemInfoModel>();
            // Collects every item whose name contains "[退]" after naming, for the refund lines
            // built after the loop.
            List<bill_order_item> itmes = new List<bill_order_item>();
            // All commission records for the bill are loaded once here. Each item then filters
            // this list by staff name.
            List<emp_commission_record> recordList = EmployeeManager.Instance.GetEommissionRecordModelListByBillNo(order_data.v_no);
            // Refund payment lines built below; they are appended to billPayments later, before
            // the payment rows are made.
            List<bill_payment> toSaveBillPayments = new List<bill_payment>();
            // The condition reduces to status 2 or 3, or status 1 with a now-payment checkout. For
            // any other status the item lists and refund lines stay empty, so the goods, service
            // and package totals below all come out as zero.
            if (!(order_data.i_status != 2 && order_data.i_status != 3) ||
                (order_data.i_status == 1 && checkoutType == CheckoutType.CheckoutTypeNowPayment))
            {
                #region 赋值
                //整理服务项目和商品项目
                List<bill_order_item> billOrderItems = billOrderItemList ?? new List<bill_order_item>();
                // These print settings are read once before the loop and apply to every item row.
                bool isPrintServices = FrontOfficeParameterSetting.GetParamSetting(FrontOfficeParameterSetting.i_bills_print_server, "");
                string service_prefix = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.i_bills_print_server_name, "");
                bool isPrintRemake = FrontOfficeParameterSetting.GetParamSettingDefault(FrontOfficeParameterSetting.i_bill_print_item_remake, "");
                foreach (var item in billOrderItems)
                {
                    BillItemInfoModel model = new BillItemInfoModel();

                    //item名称
                    if (item.i_status == 2)
                    {
                        // Cancelled items (status 2) get the "[已取消]" prefix on the item object
                        // itself. BillItemInfo points at the same object, so the prefix shows
                        // through it as well.
                        item.v_goods_name = "[已取消]" + item.v_goods_name;
                    }
                    if (item.i_status == 1 && item.f_amount > index2)
                    {
                        item.v_goods_name = item.v_goods_name;
                    }
                    else if (item.i_status == 1 && item.f_amount < 0)
                    {
                        // An active item with a negative amount is a return and gets the "[退]"
                        // prefix once. The check keeps a name that already carries it from being
                        // prefixed twice.
                        bool contains = item.v_goods_name.Contains("[退]");
                        if (!contains)
                        {
                            item.v_goods_name = "[退]" + item.v_goods_name;
                        }
                    }
                    model.ItemName = item.v_goods_name;

                    //item数量
                    model.ItemNumber = (decimal)item.f_amount;

                    //item单价
                    model.ItemPrice = (decimal)item.f_modify_price;

                    //item总价
                    model.ItemTotalMoney = (decimal)item.f_total_money;

                    // Keeps the source item on the row so the printing code can read fields not
                    // copied above.
                    model.BillItemInfo = item;

                    model.ItemRemark = "";
                    // With the remark setting off, ItemRemark stays an empty string rather than
                    // null.
                    if (isPrintRemake)
                    {
                        model.ItemRemark = "备注：" + item.v_mark;
                    }
                    // Staff text is built when either staff-print setting is on. Which of the
                    // collected strings is shown is decided further down.
                    if (isPrintServices || service_prefix == "1")
                    {
                        // Records are matched by staff name alone, so every item naming the same
                        // staff gets all of that staff's commission records on the bill.
                        var recordArray = recordList.Where(m => m.v_staff_name == item.v_commission_staff_name).ToList();
                        if (recordArray != null && !String.IsNullOrEmpty(item.v_commission_staff_name))
                        {
                            List<BillItemStaffInfoModel> itemStaffInfos = new List<BillItemStaffInfoModel>();
                            //顾客
                            model.GuestNames = "";
                            string staffInfo = "";
                            string staffNoInfo = "";
                            string staffAll = "";
                            // Each matching record adds one staff entry and appends text. Goods
                            // rows (type 1) take plain names and numbers. Other rows add a mode
                            // suffix for commission types 0 to 5; a record of any other type adds
                            // a staff entry but no text.
                            foreach (var rec in recordArray)
                            {
                                BillItemStaffInfoModel itemStaff = new BillItemStaffInfoModel();
                                itemStaff.StaffNo = rec.v_staff_no;
                                itemStaff.StaffName = rec.v_staff_name;
                                itemStaff.ClockType = (int)rec.i_commission_type;
                                itemStaffInfos.Add(itemStaff);
                                if (item.i_goods_type == 1)
                                {
                                    staffInfo = staffInfo + rec.v_staff_name + ",";
                                    staffNoInfo = staffNoInfo + rec.v_staff_no + ",";
                                    staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + "),";
                                    // GuestNames collects staff numbers separated by ";". For
                                    // example, numbers 07 and 12 give "07;12" once the trailing
                                    // separator is trimmed.
                                    model.GuestNames = model.GuestNames + rec.v_staff_no + ";";
                                }
                                else
                                {
                                    if (rec.i_commission_type == 0)
                                    {
                                        var modeText = "(" + LanauageManager.GetStringByKey("OVER_TIME", "加班") + ")";

                                        staffInfo = staffInfo + rec.v_staff_no + modeText + ",";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + modeText + ",";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + ")" + modeText + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + "(" + LanauageManager.GetStringByKey("OVER_TIME", "加班") + ")" + ";";
                                    }
                                    else if (rec.i_commission_type == 1)
                                    {
                                        var modeText = "(" + LanauageManager.GetStringByKey("CLOCKIN_TIME", "打卡") + ")";
                                        staffInfo = staffInfo + rec.v_staff_no + modeText + ",";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + modeText + ",";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + ")" + modeText + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + modeText + ";";
                                    }
                                    else if (rec.i_commission_type == 2)
                                    {
                                        staffInfo = staffInfo + rec.v_staff_no + "(业绩加钟),";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + "(业绩加钟),";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + "(业绩加钟))" + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + "(业绩加钟)" + ";";
                                    }
                                    else if (rec.i_commission_type == 3)
                                    {
                                        staffInfo = staffInfo + rec.v_staff_no + "(业绩加C),";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + "(业绩加C),";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + "(业绩加C))" + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + "(业绩加C)" + ";";
                                    }
                                    else if (rec.i_commission_type == 4)
                                    {
                                        staffInfo = staffInfo + rec.v_staff_no + "(业绩加点),";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + "(业绩加点),";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + "(业绩加点))" + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + "(业绩加点)" + ";";
                                    }
                                    else if (rec.i_commission_type == 5)
                                    {
                                        staffInfo = staffInfo + rec.v_staff_no + "(业绩加台),";
                                        staffNoInfo = staffNoInfo + rec.v_staff_name + "(业绩加台),";
                                        staffAll = staffAll + rec.v_staff_name + "(" + rec.v_staff_no + "(业绩加台))" + ",";
                                        model.GuestNames = model.GuestNames + rec.v_staff_no + "(业绩加台)" + ";";
                                    }
                                }
                            }
                            model.ItemStaffInfoList = itemStaffInfos;
                            // The loops leave a trailing ";" or ","; trimming after the loop keeps
                            // the joining code simple.
                            model.GuestNames = model.GuestNames.TrimEnd(';');
                            
                            staffNoInfo = staffNoInfo.TrimEnd(',');
                            staffInfo = staffInfo.TrimEnd(',');
                            staffAll = staffAll.TrimEnd(',');
                            // No matching record leaves GuestNames empty, so the row falls back to
                            // "散客".
                            if (String.IsNullOrEmpty(model.GuestNames))
                            {
                                model.GuestNames = "散客";
                            }

                            //服务员
                            var shareRecord = EmployeeManager.Instance.GetEmpRecordModel(item.v_bill_no, item.v_guid, (int)item.i_goods_pk);
                            if (!String.IsNullOrEmpty(staffInfo))
                            {
                                if (shareRecord != null)
                                {
                                    // The extra staff is joined with ";" in the name and number
                                    // strings. In staffAll it follows directly after the trimmed
                                    // text with no separator.
                                    staffInfo = staffInfo + ";" + shareRecord.v_staff_no;
                                    staffNoInfo = staffNoInfo + ";" + shareRecord.v_staff_name;
                                    staffAll = staffAll + shareRecord.v_staff_name + "(" + shareRecord.v_staff_no + ")";
                                }
                                // Goods rows are labelled "销售员:" and other rows "服务员:". With both
                                // settings on, the combined name(number) text is used. With only
                                // the services setting on, staffInfo is used; with only the prefix
                                // setting "1", staffNoInfo is used.
                                if (item.i_goods_type == 1)
                                {
                                    if (isPrintServices && service_prefix == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "销售员:" + staffAll;
                                    }
                                    else
                                    {
                                        if (isPrintServices)
                                        {
                                            model.EmpServerSalesmanInfo = "销售员:" + staffInfo;
                                        }
                                        else if (service_prefix == "1")
                                        {
                                            model.EmpServerSalesmanInfo = "销售员:" + staffNoInfo;
                                        }
                                    }
                                }
                                else
                                {
                                    if (isPrintServices && service_prefix == "1")
                                    {
                                        model.EmpServerSalesmanInfo = "服务员:" + staffAll;
                                    }
                                    else
                                    {
                                        if (isPrintServices)
                                        {
                                            model.EmpServerSalesmanInfo = "服务员:" + staffInfo;
                                        }
                                        else if (service_prefix == "1")
                                        {
                                            model.EmpServerSalesmanInfo = "服务员:" + staffNoInfo;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no matched staff text, only the extra record is shown, and
                                // it has no label. Because the strings start empty, staffInfo and
                                // staffNoInfo begin with ";", e.g. ";A01".
                                if (shareRecord != null)
                                {
                                    staffInfo = staffInfo + ";" + shareRecord.v_staff_no;
                                    staffNoInfo = staffNoInfo + ";" + shareRecord.v_staff_name;
                                    staffAll = staffAll + shareRecord.v_staff_name + "(" + shareRecord.v_staff_no + ")";
                                    if (isPrintServices && service_prefix == "1")
                                    {
                                        model.EmpServerSalesmanInfo = staffAll;
                                    }
                                    else
                                    {
                                        if (isPrintServices)
                                        {
                                            model.EmpServerSalesmanInfo = staffInfo;
                                        }
                                        else if (service_prefix == "1")
                                        {
                                            model.EmpServerSalesmanInfo = staffNoInfo;
                                        }
                                    }
                                }
                            }

                        }
                    }
                    
                    // Sorting depends on goods type and list type. List type 2 or goods type 2
                    // goes to packages; type 0 goes to services and type 1 to goods. Any other
                    // goods type whose list type is not 2 is left out of all three lists.
                    if (item.i_goods_type == 0 && item.i_item_list_type != 2)
                    {
                        billServesInfoList.Add(model);
                    }
                    else if (item.i_goods_type == 1 && item.i_item_list_type != 2)
                    {
                        billGoodsInfoList.Add(model);
                    }
                    else if (item.i_goods_type == 2 || item.i_item_list_type == 2)
                    {
                        billPackageInfoList.Add(model);
                    }

                    //判断是否是退单了
                    if (item.v_goods_name.Contains("[退]"))
                    {
                        itmes.Add(item);
                    }
                }
                #endregion

                #region 退单,组装支付信息去打印
                if (itmes != null && itmes.Count > 0)
                {
                    // GroupBy keeps the order in which batches first appear, and First picks each
                    // batch's first returned row to name the refund line.
                    var ltList = itmes.GroupBy(m => m.i_fkpc).Select(m => m.First()).ToList();
                    if (ltList != null && ltList.Count > 0)
                    {
                        foreach (var it in ltList)
                        {
                            var ltDishesList = itmes.Where(m => m.i_fkpc == it.i_fkpc).ToList();
                            if (it.v_goods_name.Contains("[退]"))
                            {
                                // The batch's negative totals are summed and negated. For example,
                                // rows of -30 and -20 in one batch give 50 and the line
                                // "应退<name>：50". Math.Round on a decimal with 0 digits rounds
                                // halves to even, so 2.5 prints as 2.
                                var countFl = 0m - ltDishesList.Sum(m => (decimal)m.f_total_money);
                                var name = it.v_goods_name.Replace("[退]", "");
                                bill_payment bp = new bill_payment();
                                bp.v_cashierway_name = "应退" + name + "：" + Math.Round(countFl, 0);
                                // The line carries no money, so it adds 0 to any sum over realized
                                // income; only the text shows the amount.
                                bp.f_realized_income_money = 0.00m;
                                toSaveBillPayments.Add(bp);
                            }
                        }
                    }
                }
                #endregion
            }
            #region 队列处理
            // Everything from here runs for every order status. Only the item rows and refund
            // lines above depend on the status check.
            BillCheckPrintModel model1 = new BillCheckPrintModel();

            #region 单号
            model1.ddno = order_data.v_no;
            #endregion

            #region 商品信息
            model1.BillGoodsInfoList = billGoodsInfoList;
            #endregion

            #region 套餐项目信息
            model1.BillPackageInfoList = billPackageInfoList;
            #endregion

            #region 服务项目
            model1.BillServesInfoList = billServesInfoList;
            #endregion

            #region 消费信息
            model1.BillCheckOutInfo = checkInfo;
            #endregion

            #region 基本订单信息
            model1.BillOrder = order_data;
            #endregion

            #region 手牌信息
            model1.HandNo = order_data.v_hand_no;
            model1.HandName = order_data.v_hand_name;
            #endregion

            #region 计费时长

            // Hours come from dividing the seconds directly, not from TimeSpan.Hours, so durations
            // past a day are not folded into days. For example, 90061 seconds gives totalHour 25,
            // 1 minute and 1 second, which prints as "25:01:01".
            TimeSpan ts = new TimeSpan(0, 0, (int)order_data.i_jfsc);

            string timeSpanToStr = "";
            int totalHour = (int)order_data.i_jfsc / 3600;
            if (totalHour > 0)
            {
                timeSpanToStr = string.Format("{0:d2}", totalHour) + ":" + string.Format("{0:d2}", ts.Minutes) + ":" + string.Format("{0:d2}", ts.Seconds);
            }
            else if (totalHour == 0 && ts.Minutes > 0)
            {
                timeSpanToStr = "00:" + string.Format("{0:d2}", ts.Minutes) + ":" + string.Format("{0:d2}", ts.Seconds);
            }
            else if (totalHour == 0 && ts.Minutes == 0)
            {
                timeSpanToStr = "00:00:" + string.Format("{0:d2}", ts.Seconds);
            }

            model1.BillingTime = timeSpanToStr;

            #endregion

            #region 会员结算信息

            // Member data is set only when the checkout names a member and a consumption record
            // exists for this bill; otherwise it stays null.
            model1.BillMemInfo = null;
            if (!String.IsNullOrEmpty(checkInfo.v_member_no))
            {
                mem_consumption members = MemberProfileManager.Instance.GetConsumptionModel(order_data.v_no, checkInfo.v_member_no);
                if (members != null)
                {
                    BillMemInfoModel model = new BillMemInfoModel();
                    string memCardNo = members.v_card_no;
                    string enable_hide_member_number = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_hide_member_number);
                    // With hiding on, only the first and last characters of the card number are
                    // kept, e.g. "12345678" becomes "1*****8".
                    if (enable_hide_member_number == "1")
                    {
                        if (!String.IsNullOrEmpty(memCardNo))
                        {
                            memCardNo = memCardNo.FirstOrDefault() + "*****" + memCardNo.LastOrDefault();
                        }
                    }
                    model.MemName = members.v_hy_name + "(" + memCardNo + ")";

                    model.MemPoint = members.f_jifen != null ? members.f_jifen.ToString() : "0";

                    model.MemTotalPoint = members.f_sum_jifen != null ? members.f_sum_jifen.ToString() : "0";

                    // The balance adds the previous total and this consumption total; a missing
                    // previous total counts as 0, as on the total-money line below.
                    model.MemLastMoney = (members.f_last_total_money == null ? 0m : (decimal)members.f_last_total_money) + (decimal)members.f_total_money;

                    mem_type lxModel = MemberProfileManager.Instance.getLxModel(members.v_hy_lx_no);
                    // Only discount type 2 shows a fixed discount. The value is cast to int, so
                    // any fractional part is dropped before "折" is added.
                    if (lxModel != null && lxModel.i_youhui_type == 2)
                    {
                        string intNum = ((int)lxModel.i_guding_zhekou).ToString();
                        model.MemDiscount = intNum + "折";
                    }
                    else
                    {
                        model.MemDiscount = "否";
                    }

                    // MemTotalMoney is the previous total alone, while MemLastMoney above also
                    // adds this consumption.
                    model.MemTotalMoney = members.f_last_total_money == null ? 0m : (decimal)members.f_last_total_money;

                    model.MemTypeName = members.v_hy_lx_name;

                    model1.BillMemInfo = model;
                }
            }

            #endregion

            #region 支付信息
            model1.BillPayMentInfoList = new List<BillPayMentInfoModel>();
            if (checkInfo != null)
            {
                // AddRange adds to the list object the caller passed in, so the caller's payment
                // list also gains the refund lines.
                if (toSaveBillPayments != null && toSaveBillPayments.Count > 0)
                {
                    billPayments.AddRange(toSaveBillPayments);
                }
                foreach (var pay in billPayments)
                {
                    BillPayMentInfoModel paym = new BillPayMentInfoModel();

                    paym.PayMentName = pay.v_cashierway_name;

                    paym.PayMentMoney = (decimal)pay.f_realized_income_money;

                    model1.BillPayMentInfoList.Add(paym);
                }
            }
            model1.BillPayments = billPayments;
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                // Reads the first payment's bill number and batch (i_fkpc), so a now-payment
                // checkout needs at least one entry in billPayments.
                bill_order_data_jfzd orderDataModel = BillsManager.Instance.getOrderDataItemModel(billPayments[0].v_bill_no, (int)billPayments[0].i_fkpc);
                model1.BillOrderDataInfo = orderDataModel;
                model1.CheckoutTypeNowPayment = true;
            }
            #endregion

            #region 订单商品，服务，套餐总价
            decimal money = 0m;
            // Only rows with a non-negative total are counted, so return rows with negative totals
            // add nothing to the goods, service or package sums.
            billGoodsInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => money += m.ItemTotalMoney);
            model1.GoodsMoney = money;
            money = 0m;
            billServesInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => money += m.ItemTotalMoney);
            model1.ServerMoney = money;
            money = 0m;
            billPackageInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => money += m.ItemTotalMoney);
            model1.PackageMoney = money;
            #endregion

            #region 订单商品，服务，套餐数量
            decimal number = 0m;
            // Quantities use the same non-negative-total filter, so a returned row adds nothing to
            // the count either.
            billGoodsInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => number += m.ItemNumber);
            model1.GoodsNumber = number;
            number = 0m;
            billServesInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => number += m.ItemNumber);
            model1.ServerNumber = number;
            number = 0m;
            billPackageInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => number += m.ItemNumber);
            model1.PackageNumber = number;
            #endregion

            #region 消耗总价
            decimal totalMoney = 0m;
            billPackageInfoList.Where(m => m.ItemTotalMoney >= 0.00m).ToList().ForEach(m => totalMoney += m.ItemTotalMoney);
            // The consumption total is the sum of the three category totals computed above.
            model1.TotalMoney = model1.GoodsMoney + model1.ServerMoney + model1.PackageMoney;
            #endregion

            #region 剩余次数
            model1.BillRemainTimesInfoList = null;

            if (!string.IsNullOrEmpty(checkInfo.v_member_no))
            {
                model1.BillRemainTimesInfoList = new List<BillRemainTimesInfoModel>();
                // Only the member's time data entries of type 2 become remaining-times rows; the
                // list is empty rather than null when a member has none.
                var tdList = MemberProfileManager.Instance.GetMemModelListItemsTimeData(checkInfo.v_member_no).Where(m => m.i_type == 2).ToList();
                foreach (var time in tdList)
                {
                    BillRemainTimesInfoModel ri = new BillRemainTimesInfoModel();
                    ri.ItemName = time.v_good_name;
                    ri.ItemTotalTime = (int)time.i_total_time;
                    model1.BillRemainTimesInfoList.Add(ri);
                }
            }
            #endregion

            #region 挂账
            model1.BuyerBuyingCreditInfo = null;
            // Credit-account details are filled only when a credit bill exists for this order
            // number.
            mem_protocol_bill hzModel = ProtocolAccountManager.Instance.GetGuaZhangBill(order_data.v_no);
            if (hzModel != null)
            {
                model1.BuyerBuyingCreditInfo = new BuyerBuyingCreditInfoModel();
                model1.BuyerBuyingCreditInfo.BuyerBuyingCreditName = hzModel.v_gzuname;
                model1.BuyerBuyingCreditInfo.BuyerBuyingCreditMoney = (decimal)hzModel.f_xy_money;
            }
            #endregion

            #region 收银员
            model1.CashierName = order_data.v_checkout_name;
            #endregion

            #region 抵消总金额
            // Adds the offset amount and the discount on the "sprring" charge.
            model1.DxcTotalMoeny = (decimal)checkInfo.f_dxc_money + (decimal)checkInfo.f_sprring_yh_money;
            #endregion

            #region 开房时间
            model1.OpenTime = ((DateTime)order_data.t_open_room_time).ToString("yyyy-MM-dd HH:mm:ss");
            #endregion

            #region 操作员
            model1.OperatorName = order_data.v_operator_name;
            #endregion

            #region 派料总金额
            model1.PLTotalMoney = 0m;
            List<bill_order_emp_time_rules> billOrderEmpTimeRuleList = null;
            if (checkInfo == null)
            {
                //派料信息
                billOrderEmpTimeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
                if (billOrderEmpTimeRuleList != null && billOrderEmpTimeRuleList.Count > 0)
                {
                    model1.PLTotalMoney = billOrderEmpTimeRuleList.Sum(m => (decimal)m.f_checkout_money);
                }
            }
            else
            {
                // The total is the "sprring" charge plus its discount, both read from the checkout
                // info.
                model1.PLTotalMoney = (decimal)checkInfo.f_sprring_money + (decimal)checkInfo.f_sprring_yh_money;
            }
            #endregion
            #region 派料信息
            model1.BillLadderPlayerList = new List<BillLadderPlayer>();
            // Each rule row is matched to an employee by pk. Rows whose employee is missing from
            // the list are skipped, and no rows are built when the employee list is empty.
            billOrderEmpTimeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(order_data.v_no);
            if (billOrderEmpTimeRuleList != null && billOrderEmpTimeRuleList.Count > 0)
            {
                List<emp_staff_info> empList = EmployeeManager.Instance.GetEmployeeInfoModelList();
                if (empList != null && empList.Count > 0)
                {
                    foreach (var time in billOrderEmpTimeRuleList)
                    {
                        BillLadderPlayer pm = new BillLadderPlayer();
                        var emp = empList.FirstOrDefault(m => m.pk == time.i_emp_pk);
                        if (emp == null)
                        {
                            continue;
                        }
                        //时长（单位：分钟）
                        int jfsc = (int)time.i_jfsc / 60;
                        pm.ladderPlayerInfo = emp.v_name + "(" + emp.v_no + ")" + ",时长" + jfsc.ToString() + "分钟";
                        // Without a start time, startTime, endTime and ladderPlayerTimer stay
                        // unset. The end is the pause time when present, otherwise the order's pay
                        // time.
                        if (time.t_kaitai_time.HasValue)
                        {
                            pm.startTime = "开钟时间" + time.t_kaitai_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            if (time.t_zanting_time.HasValue)
                            {
                                // This combined text uses the default DateTime format, not the
                                // fixed pattern used for startTime and endTime.
                                pm.ladderPlayerTimer = "开钟时间" + time.t_kaitai_time.Value.ToString() + "--" + time.t_zanting_time.ToString();

                                pm.endTime = "终钟时间" + time.t_zanting_time.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else
                            {
                                pm.ladderPlayerTimer = "开钟时间" + time.t_kaitai_time.Value.ToString() + "--" + order_data.t_pay_time.ToString();
                                pm.endTime = "终钟时间" + order_data.t_pay_time.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }

                        pm.ladderPlayerMoney = "派料金额" + time.f_checkout_money;
                        model1.BillLadderPlayerList.Add(pm);
                    }
                }
            }

            #endregion

            #region 打印时间
            model1.PrintTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            #endregion

            #region 器材信息
            model1.QCTotalMoeny = 0m;
            // The equipment total is the sum of f_price over every rental record on the bill, and
            // 0 when there are none.
            List<base_equipment_record> r_recordList = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(order_data.v_no);
            if (r_recordList != null && r_recordList.Count > 0)
            {
                model1.QCTotalMoeny = r_recordList.Sum(m => (decimal)m.f_price);
            }
            #endregion

            #region 备注
            string remark = order_data.v_mark;
            // Everything from the first "结算单支付" onwards is cut from the remark. For example,
            // "VIP结算单支付..." prints as "VIP".
            if (!String.IsNullOrEmpty(remark) && remark.Contains("结算单支付"))
            {
                remark = remark.Substring(0, remark.IndexOf("结算单支付"));
            }
            model1.Remark = remark;
            #endregion

            #region 包房名称
            model1.RoomName = order_data.v_room_name;
            model1.RoomTotalMoney = (decimal)order_data.f_room_money;
            // The room total adds the two extra room charges to the base room money.
            model1.RoomTotalMoney = model1.RoomTotalMoney + ((decimal)order_data.f_kt_room_money + (decimal)order_data.f_guest_room_money);
            #endregion

            #region 服务费总金额
            model1.ServerTotalMoney = (decimal)order_data.f_fwf_money;
            #endregion

            #region 门店地址

            // Shop fields stay null when no shop record is found.
            model1.ShopAddress = null;
            model1.ShopTelphone = null;
            model1.ShopName = null;
            sys_shop_reg_info shopModel1 = SoftShopManagement.Instance.GetShopInfoModel();
            if (shopModel1 != null)
            {
                model1.ShopName = shopModel1.v_shop_name;
                model1.ShopTelphone = shopModel1.v_shop_telphone;
                model1.ShopAddress = shopModel1.v_shop_address;
            }

            #endregion

            #region 小票图片地址
            // The receipt image is loaded once and kept in a static setting shared by later calls.
            // If the device path is empty the image stays null, so the next call tries again.
            if (FrontOfficeParameterSetting.CurrentBillsORCodeImage == null)
            {
                string file = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
                if (!string.IsNullOrEmpty(file))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(file);
                }
            }
            #endregion

            #region 实收，抹零，消费，银收，优惠，找零

            // Paid orders (status 2) outside a now-payment checkout take their settlement figures
            // from the checkout info. Because && binds tighter than ||, the second source is used
            // either for a leave order with batch above 0 and loaded batch data, or for any
            // now-payment checkout. In all other cases these amounts keep the model's defaults.
            if (model1.BillOrder != null && model1.BillOrder.i_status == 2 && !model1.CheckoutTypeNowPayment)
            {
                model1.ShiShouTotalMoney = (decimal)checkInfo.f_actual_income_money;
                model1.MoLinTotalMoney = (decimal)checkInfo.f_moling_money;
                model1.XiaoFeiTotalMoney = model1.TotalMoney;
                model1.YinShouTotalMoney = (decimal)checkInfo.f_receivable_money;
                model1.YouHuiTotalMoney = (decimal)checkInfo.f_concessions_money;
                model1.ZhaoLinTotalMoney = checkInfo.f_change_money != null ? (decimal)checkInfo.f_change_money : 0m;
            }
            else
            {
                if (model1.BillOrder.i_leave_order == 1 && batch > 0 && model1.BillOrderDataInfo != null || model1.CheckoutTypeNowPayment)
                {
                    model1.ShiShouTotalMoney = (decimal)model1.BillOrderDataInfo.f_actual_income_money;
                    model1.XiaoFeiTotalMoney = model1.TotalMoney;
                    model1.MoLinTotalMoney = (decimal)model1.BillOrderDataInfo.f_moling_money;
                    model1.YinShouTotalMoney = (decimal)model1.BillOrderDataInfo.f_receivable_money;
                    model1.YouHuiTotalMoney = (decimal)model1.BillOrderDataInfo.f_concessions_money;
                    model1.ZhaoLinTotalMoney = model1.BillOrderDataInfo.f_change_money != null ? (decimal)model1.BillOrderDataInfo.f_change_money : 0m;
                }
            }

            #endregion

            #region 欢迎语
            // The welcome text and the font sizes below are copied as raw setting strings for the
            // printing code to read.
            model1.ShopWelcome = FrontOfficeParameterSetting.GetParamSettingWelcome(FrontOfficeParameterSetting.v_bills_print_welcome, "");
            #endregion

            #region 字体
            model1.printBaseSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_base_size, "");
            model1.printOrderInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_order_info_size, "");
            model1.printMemInfoSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_mem_info_size, "");
            model1.printTitleSize = FrontOfficeParameterSetting.GetParamSettingValue(FrontOfficeParameterSetting.v_print_title_size, "");
            #endregion
            #endregion

            // The model is returned even when its item lists are empty; the null returns happen
            // only at the top.
            return model1;
        }

    }
}
