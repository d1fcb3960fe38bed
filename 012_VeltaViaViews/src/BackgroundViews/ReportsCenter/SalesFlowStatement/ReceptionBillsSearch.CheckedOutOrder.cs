/*
 * Builds the rows of a reception-bill sales-flow report for one checked-out order. checkOut
 * narrows the order's items and payments using the search conditions held in _receptionSearch,
 * merges added and returned dishes, and then walks the items in creation-time order. Each item
 * becomes a DataGridItemWater row with a joined commission-staff text, and the row is appended to
 * allDataGridItemWater when the remark filter matches. The same loop creates or adds to a
 * per-goods ItemSalesModel in ItemSalesTable. Both collections live on the partial class, so calls
 * for several orders build up one shared report, and later calls see the rows added by earlier
 * ones.
 */
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls;
using FenteTia.Template;
using FenteTia;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using ElmeVia.Modules.ItemsManager;
using BelleRa;
using BribeRo;
using VeltaVia.Modules.ResourceManager;
using LiveCharts;
using LiveCharts.Wpf;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// ReceptionBillsSearch.xaml 的交互逻辑
    /// </summary>
    public partial class ReceptionBillsSearch : WindowBase
    {
        /// <summary>
        /// Turns one checked-out order into sales-flow rows added to allDataGridItemWater, and adds its
        /// items to the per-item totals in ItemSalesTable. It returns without adding anything when
        /// the screen filters leave no items or no payments.
        /// </summary>
        public void checkOut(bill_order_data orderData, List<bill_order_item> orderItems, List<emp_commission_record> comrecords, bill_checkout_info checkout, List<bill_payment> payments, bool isOpenTime = true)
        {
            //获取条件
            DateTime startTime = _receptionSearch.StartTime; DateTime endTime = _receptionSearch.EndTime;

            // info refers to the same object as checkout, so the null test in the guard below
            // covers checkout before its amounts are read.
            bill_checkout_info info = checkout;
            int SellType = _receptionSearch.SellType;
            //所有原始选项
            List<bill_order_item> orderItemsInfo = orderItems.ToList();
            // When isOpenTime is false, an item is kept only if it has a positive i_use_time, or
            // if it has i_goods_type 1 and its v_type_name equals one of the two listed names.
            if (isOpenTime == false)
            {
                orderItemsInfo = orderItems.Where(o => o.i_use_time > 0 || (o.i_goods_type == 1 && (o.v_type_name == "计时消费" || o.v_type_name == "计时收费"))).ToList();
            }
            //重新排序菜品时间正序
            orderItemsInfo = getOrderSortbyTime(orderItemsInfo);
            // paymentItemsInfo starts as the caller's list, but each filter builds a new list with
            // Where and ToList, so the caller's list is not changed.
            List<bill_payment> paymentItemsInfo = payments;

            var PayMent = _receptionSearch.PayMent;
            // A chosen payment method with pk above zero keeps only the payments of that cashier
            // way; no selection or pk 0 keeps every payment.
            if (PayMent != null && PayMent.pk > 0)
            {
                paymentItemsInfo = paymentItemsInfo.Where(p => p.i_cashierway_pk == PayMent.pk).ToList();
            }

            var OperateUser = _receptionSearch.OperateUser;
            if (OperateUser != null && OperateUser.pk > 0)
            {
                // An item passes when either its consumer code equals the staff number or its
                // operator name equals the staff name.
                orderItemsInfo = orderItemsInfo.Where(o => o.i_consumer_code == OperateUser.v_no || o.v_operator_name == OperateUser.v_name).ToList();
            }
            // If no items or no payments remain after the payment and operator filters, the order
            // adds no rows and no item totals.
            if (info == null || orderItemsInfo.Count == 0 || paymentItemsInfo.Count == 0 || orderItemsInfo == null || paymentItemsInfo == null)
            {
                return;
            }
            //条形码
            string ItemBarcode = _receptionSearch.ItemBarcode;
            //菜品名称
            string ItemName = _receptionSearch.ItemName;
            //下单编号
            string PlaceOrderNo = _receptionSearch.PlaceOrderNo;
            //下单单号
            string handNo = _receptionSearch.HandOrderNo;
            //原菜品备注
            string oldMark = _receptionSearch.Remark;
            string MemberNo = "";
            if (!string.IsNullOrEmpty(MemberNo) && info.v_member_no != MemberNo)
            {
                return;
            }

            // Each text filter below only narrows the items further and returns at the first one
            // that leaves nothing; barcode and order number must be equal, and the item name is
            // matched as a substring.
            if (!string.IsNullOrEmpty(ItemBarcode))
            {
                orderItemsInfo = orderItemsInfo.Where(o => o.barcode == ItemBarcode).ToList();
                if (orderItemsInfo == null || orderItemsInfo.Count == 0)
                {
                    return;
                }
            }

            if (!string.IsNullOrEmpty(ItemName))
            {
                // string.Contains is case-sensitive here, so a search for "tea" does not keep an
                // item named "Tea".
                orderItemsInfo = orderItemsInfo.Where(o => o.v_goods_name.Contains(ItemName)).ToList();
                if (orderItemsInfo == null || orderItemsInfo.Count == 0)
                {
                    return;
                }
            }

            if (!string.IsNullOrEmpty(PlaceOrderNo))
            {
                orderItemsInfo = orderItemsInfo.Where(o => o.v_order_no == PlaceOrderNo).ToList();
                if (orderItemsInfo == null || orderItemsInfo.Count == 0)
                {
                    return;
                }
            }

            if (!string.IsNullOrEmpty(handNo))
            {
                // This is a substring match on either the hand number or the sp number, so "12"
                // also keeps "A120". An item without either number does not match.
                orderItemsInfo = orderItemsInfo.Where(o => (!string.IsNullOrEmpty(o.v_hand_no) && o.v_hand_no.Contains(handNo)) || (!string.IsNullOrEmpty(o.v_sp_no) && o.v_sp_no.Contains(handNo))).ToList();
                if (orderItemsInfo == null || orderItemsInfo.Count == 0)
                {
                    return;
                }
            }

            // Stays empty unless a staff member with pk above zero is chosen; inside the loop a
            // non-empty number filters items by their commission records.
            string CommissionStaffNo = "";
            emp_staff_info commissionStaff = _receptionSearch.EmpleeData;
            if (commissionStaff != null && commissionStaff.pk > 0)
            {
                CommissionStaffNo = commissionStaff.v_no;
            }

            //合并加单退菜项目
            orderItemsInfo = ElmeVia.Modules.ItemsManager.ItemsComManager.mergeAddTuiDishes(orderItemsInfo);

            // SellType 0 keeps all items, 2 keeps only items with i_is_qt equal to 1, and any
            // other positive value keeps the items whose i_is_qt is not 1; this runs after
            // merging, so it acts on the merged items.
            if (SellType > 0)
            {
                if (SellType == 2)
                {
                    orderItemsInfo = orderItemsInfo.Where(o => o.i_is_qt == 1).ToList();
                }
                else
                {
                    orderItemsInfo = orderItemsInfo.Where(o => o.i_is_qt != 1).ToList();
                }
            }


            var orderEmpTimeRuleInfos = default(List<emp_commission_record>);
            orderEmpTimeRuleInfos = comrecords;


            // The service-item and goods catalogues are loaded once per call and are used only to
            // look up display names for new ItemSalesModel entries; a null result becomes an empty
            // list, so a lookup then just finds nothing.
            var serIemInfos = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            if (serIemInfos == null)
            {
                serIemInfos = new List<base_server_item_info>();
            }
            var goodInfos = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            if (goodInfos == null)
            {
                goodInfos = new List<base_goods_info>();
            }

            // Localized labels that become the prefixes of the commission staff text for the
            // i_main_staff 0 and -1 groups.
            string SuggestionName = LanauageManager.GetStringByKey("Key_35771", "建议");

            string promoterName = LanauageManager.GetStringByKey("Key_2606", "推荐");
            // Starts empty and is replaced only when comrecords is not null, so without commission
            // records every item sees an empty list.
            List<emp_commission_record> vifiltersalesman = new List<emp_commission_record>();
            DataGridItemWater item = null;
            // Employee time rules and equipment records are fetched once for this order's number,
            // not once per item.
            List<string> orderIds = new List<string> { orderData.v_no };
            var empTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(orderIds);
            var equipInfos = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(orderIds);
            foreach (var orderItem in orderItemsInfo)
            {
                item = new DataGridItemWater();
                item.BillCheckout = checkout;
                item.v_bill_no = "";
                if (orderEmpTimeRuleInfos != null)
                {
                    // Records are matched by the item's order number, so items that share an order
                    // number get the same staff.
                    vifiltersalesman = orderEmpTimeRuleInfos.Where(o => o.v_order_no == orderItem.v_order_no).ToList();
                }
                // Bill-level money, payment and duration columns are filled only when
                // allDataGridItemWater has no row yet for this item's order number. Every other row
                // keeps v_bill_no empty, so each order's totals show once.
                DataGridItemWater itemInfo = allDataGridItemWater.FirstOrDefault(o => o.v_order_no == orderItem.v_order_no);
                if (itemInfo == null)
                {
                    item.v_bill_no = orderData.v_no;
                    item.v_operator_name = orderData.v_operator_name;
                    item.MarketType = _receptionSearch.SellTypeText;
                    item.PeopleNumber = orderData.i_people.ToString();
                    // Checkout amounts are formatted with two decimals, so 12.5 shows as 12.50.
                    item.YouHuiMoney = checkout.f_concessions_money.Value.ToString("0.00");
                    item.SsMoney = checkout.f_actual_income_money.Value.ToString("0.00");
                    item.MoLingMoney = checkout.f_moling_money.Value.ToString("0.00");
                    item.ZhaoLingMoney = checkout.f_change_money.Value.ToString("0.00");
                    // Each payment adds "name:amount;", using the cashier way name or v_zhifu_type
                    // when that name is empty. Two payments give, for example, "A:30;B:20" once
                    // the trailing ';' is trimmed.
                    string pay = "";
                    foreach (var pts in paymentItemsInfo)
                    {
                        if (!string.IsNullOrEmpty(pts.v_cashierway_name))
                        {
                            pay += pts.v_cashierway_name + ":" + pts.f_realized_income_money + ";";
                        }
                        else { pay += pts.v_zhifu_type + ":" + pts.f_realized_income_money + ";"; }
                    }

                    pay = pay.TrimEnd(';');
                    item.v_cashierway_name = pay;
                    item.RoomMoney = orderData.f_kt_room_money.Value.ToString("0.00");
                    item.JsMoney = orderData.f_room_money.Value.ToString("0.00");
                    item.FwMoney = orderData.f_fwf_money.Value.ToString("0.00");
                    // Only time rules of i_type 2 for this order feed the two sums; if none match,
                    // both sums are 0.00.
                    var tempemps = empTimeRules.Where(e => e.v_dd_no == orderData.v_no && e.i_type == 2).ToList();
                    if (tempemps != null)
                    {
                        item.ZjMoney = tempemps.Sum(e => e.f_deduct_time_money).ToString("0.00");
                        item.ZjxfMoney = tempemps.Sum(e => e.f_xf).ToString("0.00");
                    }
                    // The equipment cost is the sum of the cost money of every equipment record
                    // for this order.
                    var tempequips = equipInfos.Where(e => e.v_dd_no == orderData.v_no).ToList();
                    if (tempequips != null)
                    {
                        item.QcczMoney = tempequips.Sum(e => e.f_cost_money).ToString("0.00");
                    }
                    // i_jfsc holds seconds and is shown as hours and minutes, with leftover
                    // seconds dropped: 5430 gives 5430/3600 = 1 hour and 5430%3600 = 1830, 1830/60
                    // = 30 minutes. A value of zero or less keeps the zero-minute text.
                    string minute = "0分钟";
                    if (orderData.i_jfsc.Value > 0)
                    {
                        int h = orderData.i_jfsc.Value / 3600; int m = orderData.i_jfsc.Value % 3600 / 60;
                        minute = string.Format("{0}小时{1}分钟", h, m);
                    }
                    item.Jfsc = minute;

                    // Ztsc uses the same seconds-to-hours-and-minutes conversion, applied to
                    // i_ztjfsc.
                    minute = "0分钟";
                    if (orderData.i_ztjfsc.Value > 0)
                    {
                        int h = orderData.i_ztjfsc.Value / 3600; int m = orderData.i_ztjfsc.Value % 3600 / 60;
                        minute = string.Format("{0}小时{1}分钟", h, m);
                    }
                    item.Ztsc = minute;
                }

                // The item's own order operator is preferred, falling back to its v_operator_name;
                // this also replaces the bill operator set above on an order's first row.
                if (!string.IsNullOrEmpty(orderItem.i_order_operator_name))
                {
                    item.v_operator_name = orderItem.i_order_operator_name;
                }
                else { item.v_operator_name = orderItem.v_operator_name; }
                item.HandWork = orderItem.v_hand_no;
                item.t_order_operator_time = orderItem.t_order_operator_time.ToString();
                item.v_goods_no = orderItem.v_goods_no;
                item.v_dd_status = "正常";
                item.v_goods_name = orderItem.v_goods_name;
                item.v_remark = orderItem.v_mark;
                item.v_type_name = orderItem.v_type_name;
                item.f_amount = orderItem.f_amount.Value;
                item.f_price = orderItem.f_price.Value;
                item.f_modify_price = orderItem.f_modify_price.Value;
                item.f_total_money = orderItem.f_total_money.Value;
                item.i_discount = orderItem.i_discount.ToString();
                item.v_hand_no = orderItem.v_sp_no;
                item.v_room_no = orderItem.v_room_no;
                item.v_order_no = orderItem.v_order_no;
                item.HandWork = orderItem.v_hand_no;
                // The salesman is the name on the record with i_main_staff 1; if there is no such
                // record, the column stays unset.
                if (vifiltersalesman != null && comrecords != null && comrecords.Count > 0)
                {
                    emp_commission_record cofirmCom = vifiltersalesman.Where(o => o.i_main_staff == 1).FirstOrDefault();
                    if (cofirmCom != null)
                    {
                        item.v_salesman_name = cofirmCom.v_staff_name;
                    }
                }
                item.Remark = orderData.v_mark;
                item.BillItem = orderItem;
                string commissionStaffNo = "";
                string commissionStaffName = "";
                // With a commission staff filter set, an item whose order has no record for that
                // staff number is skipped by continue. It then adds neither a row nor
                // ItemSalesTable totals, and this also happens when no commission records exist at
                // all.
                if (vifiltersalesman != null)
                {
                    if (!string.IsNullOrEmpty(CommissionStaffNo))
                    {
                        var cofirmCom = vifiltersalesman.Where(o => o.v_staff_no == CommissionStaffNo).FirstOrDefault();
                        if (cofirmCom == null)
                        {
                            continue;
                        }
                    }
                    // The groups below are checked in this order, and each non-empty group
                    // replaces the text built by an earlier one. Only the last matching
                    // i_main_staff value among 0, -1, -2, -3, -4 and -5 is shown, as its prefix
                    // followed by comma-joined numbers or names, for example "P:7,9," before
                    // trimming.
                    var checkComs = vifiltersalesman.Where(o => o.i_main_staff == 0).ToList();
                    if (checkComs != null && checkComs.Count > 0)
                    {
                        commissionStaffNo = SuggestionName + ":";
                        commissionStaffName = SuggestionName + ":";
                        checkComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        checkComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }

                    var tipComs = vifiltersalesman.Where(o => o.i_main_staff == -1).ToList();
                    if (tipComs != null && tipComs.Count > 0)
                    {
                        commissionStaffNo = promoterName + ":";
                        commissionStaffName = promoterName + ":";
                        tipComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        tipComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }

                    var monthComs = vifiltersalesman.Where(o => o.i_main_staff == -2).ToList();
                    if (monthComs != null && monthComs.Count > 0)
                    {
                        commissionStaffNo = "vipQuery_3274";
                        commissionStaffName = "vipQuery_3274";
                        monthComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        monthComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }

                    var xfComs = vifiltersalesman.Where(o => o.i_main_staff == -3).ToList();
                    if (xfComs != null && xfComs.Count > 0)
                    {
                        commissionStaffNo = "Key_4540";
                        commissionStaffName = "Key_4540";
                        xfComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        xfComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }

                    var cxComs = vifiltersalesman.Where(o => o.i_main_staff == -4).ToList();
                    if (cxComs != null && cxComs.Count > 0)
                    {
                        commissionStaffNo = "CLanguage_4326";
                        commissionStaffName = "CLanguage_4326";
                        cxComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        cxComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }

                    var confirmComs = vifiltersalesman.Where(o => o.i_main_staff == -5).ToList();
                    if (confirmComs != null && confirmComs.Count > 0)
                    {
                        commissionStaffNo = "Key_53746";
                        commissionStaffName = "Key_53746";
                        confirmComs.ForEach(cm => commissionStaffNo += cm.v_staff_no + ",");
                        confirmComs.ForEach(cm => commissionStaffName += cm.v_staff_name + ",");
                    }
                }

                // Trimming removes the trailing comma left by the joins, so "P:7,9," becomes
                // "P:7,9".
                if (!string.IsNullOrEmpty(commissionStaffNo))
                {
                    commissionStaffNo = commissionStaffNo.Trim(',');
                }
                if (!string.IsNullOrEmpty(commissionStaffName))
                {
                    commissionStaffName = commissionStaffName.Trim(',');
                }
                item.v_commission_staff_no = commissionStaffNo;
                item.v_commission_staff_name = commissionStaffName;

                // An empty or null item mark becomes "", so the Contains test below does not see
                // null.
                if (string.IsNullOrEmpty(orderItem.v_mark))
                {
                    orderItem.v_mark = "";
                }

                if (string.IsNullOrEmpty(item.Remark))
                {
                    item.Remark = "";
                }

                item.BillItem = orderItem;
                // The row is added only when the order remark or the item mark contains the remark
                // filter text.
                if (item.Remark.Contains(oldMark) || orderItem.v_mark.Contains(oldMark))
                {
                    // Rows that are not the first of their order have their remark cleared, so the
                    // order remark shows once, on the row that carries the bill totals.
                    if (string.IsNullOrEmpty(item.v_bill_no))
                    {
                        item.Remark = "";
                    }

                    allDataGridItemWater.Add(item);
                }

                //统计分析表
                int orderType = orderItem.i_status == 2 ? 0 : orderItem.i_status.Value;
                ItemSalesModel itemsalesmodel = this.ItemSalesTable.FirstOrDefault(o => o.GoodNo == orderItem.v_goods_no && o.Type == orderItem.i_goods_type && o.Status == orderType);
                // Only folded status 0 items and status 1 items with an amount of zero or less
                // reach the totals; items with any other status are not counted.
                if (orderType == 0 || (orderType == 1 && orderItem.f_amount <= 0))
                {
                    if (itemsalesmodel == null)
                    {
                        string itemName = orderItem.v_goods_name;
                        // Only for status 0 does a catalogue name replace the item name: goods
                        // type 0 is looked up among service items and type 1 among goods. When
                        // nothing is found, the order item's own name is kept.
                        if (orderType == 0 && orderItem.i_goods_type == 0)
                        {
                            var serInfo = serIemInfos.FirstOrDefault(o => o.v_no == orderItem.v_goods_no);
                            if (serInfo != null)
                            {
                                itemName = serInfo.v_name;
                            }
                        }
                        else if (orderType == 0 && orderItem.i_goods_type == 1)
                        {
                            var goodsInfo = goodInfos.FirstOrDefault(o => o.v_no == orderItem.v_goods_no);
                            if (goodsInfo != null)
                            {
                                itemName = goodsInfo.v_name;
                            }
                        }

                        ItemSalesModel model = new ItemSalesModel();
                        model.GoodName = itemName;
                        model.GoodNo = orderItem.v_goods_no;
                        model.Type = orderItem.i_goods_type.Value;
                        model.GoodPrice = orderItem.f_price.Value;
                        model.YjAmount = orderItem.f_amount.Value;
                        model.Status = orderType;
                        // Amount joins YjAmount and WjAmount as whole numbers with ':'. If the
                        // amounts are fractional, Convert.ToInt32 rounds to the nearest integer
                        // with halves going to even, so 2.5 shows as 2.
                        model.Amount = Convert.ToInt32(model.YjAmount) + ":" + Convert.ToInt32(model.WjAmount);
                        // YmMoney parses this row's discount text, which is filled only on the
                        // first row of an order.
                        model.YmMoney = item.YouHuiMoney.ConvertStringToDecimal();
                        // YsMoney is price times amount (18 × 2 = 36), while SsMoney takes the
                        // item's own total money.
                        model.YsMoney = (decimal)orderItem.f_price * (decimal)orderItem.f_amount;
                        model.SsMoney = (decimal)item.f_total_money;
                        ItemSalesTable.Add(model);
                    }
                    else
                    {
                        // Items with i_order_item_type 1 still add money to the totals but do not
                        // add quantity.
                        if (orderItem.i_order_item_type != 1)
                        {
                            itemsalesmodel.YjAmount = itemsalesmodel.YjAmount + orderItem.f_amount.Value;
                        }
                        itemsalesmodel.Amount = Convert.ToInt32(itemsalesmodel.YjAmount) + ":" + Convert.ToInt32(itemsalesmodel.WjAmount);
                        itemsalesmodel.YmMoney = itemsalesmodel.YmMoney + item.YouHuiMoney.ConvertStringToDecimal();
                        itemsalesmodel.SsMoney = itemsalesmodel.SsMoney + (decimal)item.f_total_money;
                        itemsalesmodel.YsMoney = itemsalesmodel.YsMoney + (decimal)orderItem.f_price * (decimal)orderItem.f_amount;
                    }
                }
            }
        }

        /// <summary>
        /// 菜品按时间正序
        /// </summary>
        private List<bill_order_item> getOrderSortbyTime(List<bill_order_item> orderItems)
        {
            // OrderBy is a stable sort, so items with equal creation times keep their original
            // relative order.
            return orderItems.OrderBy(o => o.t_create_time).ToList();
        }
    }
}
