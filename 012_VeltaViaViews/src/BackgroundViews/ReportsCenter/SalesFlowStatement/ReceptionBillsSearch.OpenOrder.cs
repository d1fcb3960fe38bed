/*
 * Builds report rows for a bill that has not been checked out. It loads the bill's prestored
 * items, narrows them with the search criteria held in _receptionSearch, and merges them according
 * to the chosen sell type. Each remaining item can become a DataGridItemWater row in
 * allDataGridItemWater and, depending on its status, is folded into the per-item totals in
 * ItemSalesTable. Both lists belong to the window, so repeated calls for several bills add to
 * them, and the first row added for a bill carries the bill-level figures. Employee time rules and
 * equipment records for the bill are fetched once, before the item loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using FenteTia.Template;
using ElmeVia.Modules.ItemsManager;
using GarviTro.Common;
using VeltaVia.Modules.ResourceManager;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary> 
    /// 零售流水
    /// </summary> 
    public partial class ReceptionBillsSearch : WindowBase
    {
        /// <summary>
        /// Adds the rows of one unpaid bill to allDataGridItemWater and folds its items into
        /// ItemSalesTable. Each filter returns early when it leaves nothing, so a bill with no
        /// matching items adds no rows at all. isOpenTime false keeps only items that carry a
        /// clock-in number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void noCheckOut(bill_order_data orderData, bool isOpenTime = true)
        {
            string goodsNo = _receptionSearch.ItemBarcode;//商品号
            // When a payment method with a positive key is chosen, the method ends before any row
            // is added. Rows built here always carry an empty cashier way.
            if (_receptionSearch.PayMent != null && _receptionSearch.PayMent.pk > 0) return;
            // userNo stays empty, so the member check below never runs. The name and number
            // filters further down then test the bill's member number against the empty string.
            string userNo = "";
            string goodsName = _receptionSearch.ItemName;//商品名称
            string orde_no = _receptionSearch.PlaceOrderNo;//点单单号
            string hand_no = _receptionSearch.HandOrderNo;//交班单号
            string remark = _receptionSearch.Remark;//备注
            if (!string.IsNullOrEmpty(userNo))
            {
                if (orderData.v_member_no != userNo)
                {
                    return;
                }
            }

            // Loads the prestored items of this bill by its number. The result may be null, and
            // the checks that follow allow for that.
            List<bill_prestore_item> ddModel = BillsManager.Instance.GetPrestoreItemsDDModel(orderData.v_no, false);
            if (ddModel != null)
            {
                // Only items with an empty delete operator pass, and with isOpenTime true only those
                // with an empty clock-in number; an empty string does not match null. A null result
                // from the manager stays null for the merge and the empty check below.
                ddModel = ddModel.Where(item => item.v_deleteoperator == "" && (!isOpenTime || item.v_no_clockin == "")).ToList();
            }

            // The merge runs on the filtered list, or on null if the load gave null. Its result is
            // checked for null and emptiness right after.
            ddModel = VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.mergeAdvanceAddTuiDishes(ddModel);

            if (ddModel == null || ddModel.Count == 0)
            {
                return;
            }

            // This snapshot of the merged list is taken before any sell-type filtering.
            // mergeSellAddDishes later receives it as the unfiltered reference when SellType is 1.
            List<bill_prestore_item> item_xaciModel_ini = ddModel.ToList();

            // SellType 2 keeps items with a non-positive amount, and any other positive SellType
            // keeps items with a positive amount. f_amount is nullable, so an item whose amount is
            // null fails both comparisons and is dropped either way.
            if (_receptionSearch.SellType > 0)
            {
                var sellType = _receptionSearch.SellType;
                if (_receptionSearch.SellType == 2)
                {
                    ddModel = ddModel.Where(item => item.f_amount <= 0).ToList();
                }
                else
                {
                    ddModel = ddModel.Where(item => item.f_amount > 0).ToList();
                }
            }

            if (!isOpenTime)
            {
                // This keeps only items whose clock-in number is not empty. The filter at the top
                // lets those through when isOpenTime is false.
                ddModel = ddModel.Where(item => item.v_no_clockin != "").ToList();
            }

            // With an operator chosen, only items whose delete operator equals that operator's
            // number are kept.
            base_user_account opertor_mankb08100201 = _receptionSearch.OperateUser;
            if (opertor_mankb08100201 != null && opertor_mankb08100201.pk > 0)
            {
                ddModel = ddModel.Where(item => item.v_deleteoperator == opertor_mankb08100201.v_no).ToList();
            }

            // Matching is case-insensitive and by substring, so the name "tea" matches an item
            // named "Green TEA". With userNo empty, the filter runs only when the bill's member
            // number is not the empty string; a null member number still lets it run.
            if (!string.IsNullOrEmpty(goodsName) && orderData.v_member_no != userNo)
            {
                ddModel = ddModel.Where(item => item.v_item_name.ToUpper().Contains(goodsName.ToUpper())).ToList();
                if (ddModel == null || ddModel.Count == 0)
                {
                    return;
                }
            }

            //商品号
            if (!string.IsNullOrEmpty(goodsNo) && orderData.v_member_no != userNo)
            {
                // The goods number, order number and hand number filters below use exact matches.
                // Each one ends the method as soon as it leaves no items.
                ddModel = ddModel.Where(item => item.v_item_no == goodsNo).ToList();
                if (ddModel == null || ddModel.Count == 0)
                {
                    return;
                }
            }

            //点单编号
            if (!string.IsNullOrEmpty(orde_no))
            {
                ddModel = ddModel.Where(item => item.v_order_no == orde_no).ToList();
                if (ddModel == null || ddModel.Count == 0)
                {
                    return;
                }
            }

            //交班编号
            if (!string.IsNullOrEmpty(hand_no))
            {
                ddModel = ddModel.Where(item => item.v_hand_no == hand_no).ToList();
                if (ddModel == null || ddModel.Count == 0)
                {
                    return;
                }
            }

            //开台单号
            string orderNo = _receptionSearch.OrderNo;
            // This opening-bill filter has no early return. An empty result simply makes the loop
            // add nothing.
            if (!string.IsNullOrEmpty(orderNo))
            {
                ddModel = ddModel.Where(item => item.v_bills_no == orderNo).ToList();
            }

            string staffNo = "";
            var currentStaff = _receptionSearch.EmpleeData;                                                    //员工档案
            // A chosen employee with a positive key sets staffNo. The loop then keeps only items
            // linked to that staff number.
            if (currentStaff != null && currentStaff.pk > 0)
            {
                staffNo = currentStaff.v_no;
            }

            emp_commission_record ecrm0811001 = new emp_commission_record();                              //员工提成交易记录实体

            DataGridItemWater dataItem = null;

            string noSpecifyGuestString = "";
            string specifyGuestString = "";
            // Both localized labels are read once per call. They are used as prefixes in the
            // commission staff text built for each row.
            noSpecifyGuestString = LanauageManager.GetStringByKey("VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement.ReceptionBillsSearch.xaml.cs_string00"); //非指定
            specifyGuestString = LanauageManager.GetStringByKey("VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement.ReceptionBillsSearch.xaml.cs_string01"); //指定

            // SellType 0 and 32 merge with mergeAddTuiDishes. SellType 1 merges against the
            // unfiltered snapshot, and SellType 2 filters again for non-positive amounts. Any
            // other value leaves the list unmerged.
            if (_receptionSearch.SellType == 0)
            {
                ddModel = ElmeVia.Modules.ItemsManager.ItemsComManager.mergeAddTuiDishes(ddModel);//合并
            }
            else if (_receptionSearch.SellType == 1)
            {
                ddModel = ElmeVia.Modules.ItemsManager.ItemsComManager.mergeSellAddDishes(ddModel, item_xaciModel_ini);//合并
            }
            else if (_receptionSearch.SellType == 2)
            {
                ddModel = ddModel.Where(item => item.f_amount <= 0).ToList();
            }
            else if (_receptionSearch.SellType == 32)
            {
                ddModel = ElmeVia.Modules.ItemsManager.ItemsComManager.mergeAddTuiDishes(ddModel);//合并
            }

            //服务商品
            List<base_server_item_info> baseJieNo = GoodsManagement.Instance.GetServiceItemModelList();
            // A null catalog is replaced by an empty list, so the name lookups inside the loop
            // find nothing instead of failing.
            if (baseJieNo == null)
            {
                baseJieNo = new List<base_server_item_info>();
            }
            //点单商品
            List<base_goods_info> baseJieXiang = GoodsManagement.Instance.GetGoodsModelList();
            if (baseJieXiang == null)
            {
                baseJieXiang = new List<base_goods_info>();
            }

            //传参
            List<string> list_manbb120829 = new List<string>();
            // The bill number is wrapped in a one-element list because both managers take a list
            // of bill numbers.
            list_manbb120829.Add(orderData.v_no);
            //开台单号对应的员工信息
            List<bill_order_emp_time_rules> orderEmpTimeRule_List = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(list_manbb120829);
            List<base_equipment_record> record_List = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(list_manbb120829);
            //数据赋值
            foreach (var item_manile08012601 in ddModel)
            {
                // With a staff member chosen, an item is skipped when IsEmployeeInPrestoreItem finds it is not
                // linked to that staff number.
                if (!string.IsNullOrEmpty(staffNo))
                {
                    bool flag = IsEmployeeInPrestoreItem(item_manile08012601, staffNo);
                    if (!flag) continue;
                }

                dataItem = new DataGridItemWater();
                dataItem.v_bill_no = "";

                // Only the first row recorded for this bill gets the bill number and bill-level
                // totals. Later rows keep an empty v_bill_no. A row rejected by the remark check
                // is never added, so the next item's row becomes the header instead. If an earlier
                // call already added rows for this bill, no new header is made.
                var existItem = allDataGridItemWater.FirstOrDefault(item => item.v_bill_no == orderData.v_no);
                if (existItem == null)
                {
                    dataItem.v_bill_no = orderData.v_no;
                    dataItem.v_operator_name = orderData.v_operator_name;
                    dataItem.MarketType = _receptionSearch.SellTypeText;                                       //销售类型
                    dataItem.PeopleNumber = orderData.i_people.ToString();                                //开房数
                    // The format "#,##0.##" groups thousands and shows at most two decimals, so
                    // 1234.5 becomes "1,234.5" and 1234 becomes "1,234". Separators follow the
                    // current culture.
                    dataItem.RoomMoney = orderData.f_kt_room_money.Value.ToString("#,##0.##");           //开台费
                    dataItem.JsMoney = orderData.f_room_money.Value.ToString("#,##0.##");                //计时金额
                    dataItem.FwMoney = orderData.f_fwf_money.Value.ToString("#,##0.##");                 //服务费

                    // Where returns a sequence, empty when no rule matches. The sums are then 0
                    // and format as "0".
                    var rule_mankb08011102 = orderEmpTimeRule_List.Where(item => item.v_dd_no == orderData.v_no);
                    if (rule_mankb08011102 != null)
                    {
                        dataItem.ZjMoney = rule_mankb08011102.Sum(item => item.f_deduct_time_money).ToString("#,##0.##");//抢钟金额
                        dataItem.ZjxfMoney = rule_mankb08011102.Sum(item => item.f_xf).ToString("#,##0.##");
                    }

                    // Equipment record amounts for this bill are summed into QcczMoney, formatted
                    // like the money fields above.
                    var re_mank0815128 = record_List.Where(item => item.v_dd_no == orderData.v_no);
                    if (re_mank0815128 != null)
                    {
                        dataItem.QcczMoney = re_mank0815128.Sum(item => item.f_amount).ToString("#,##0.##");
                    }

                    string total_time = "00:00";
                    // Seconds are split into hours and minutes, and leftover seconds are dropped.
                    // For example, 5430 gives 1 hour and 1830 % 3600 / 60 = 30 minutes, which is
                    // "1:30". Minutes are not zero-padded, so 3720 shows "1:2". Zero or less keeps
                    // "00:00".
                    if (orderData.i_jfsc.Value > 0)
                    {
                        int hour = orderData.i_jfsc.Value / 3600;
                        int min = (orderData.i_jfsc.Value % 3600) / 60;
                        total_time = string.Format("{0}:{1}", hour, min);
                    }
                    dataItem.Jfsc = total_time;

                    // total_time is reset before the second duration, so a zero i_ztjfsc does not
                    // reuse the first result.
                    total_time = "00:00";
                    if (orderData.i_ztjfsc.Value > 0)
                    {
                        int hour = orderData.i_ztjfsc.Value / 3600;
                        int min = (orderData.i_ztjfsc.Value % 3600) / 60;
                        total_time = string.Format("{0}:{1}", hour, min);
                    }
                    dataItem.Ztsc = total_time;
                }
                // The fields from here down are set on every row, header or not. HandWork takes
                // the item's hand number, while v_hand_no on the row is filled from the item's
                // v_sp_no.
                dataItem.HandWork = item_manile08012601.v_hand_no;                                              //交班单号
                dataItem.v_operator_name = item_manile08012601.v_operator_name;                                 //操作员
                dataItem.v_cashierway_name = "";                                                                //收银方式
                dataItem.t_order_operator_time = item_manile08012601.t_place_order_time.ToString();             //下单时间
                dataItem.v_goods_no = item_manile08012601.v_item_no;                                            //商品编号
                dataItem.v_dd_status = "";                                                                      //点单状态
                dataItem.v_goods_name = item_manile08012601.v_item_name;                                        //商品名称
                dataItem.v_type_name = item_manile08012601.v_item_type_name;                                    //商品类别
                dataItem.f_amount = item_manile08012601.f_amount.Value;                                         //商品数量
                dataItem.f_price = item_manile08012601.f_price.Value;                                           //售价
                dataItem.f_modify_price = item_manile08012601.f_modify_price.Value;                             //折后价
                dataItem.f_total_money = item_manile08012601.f_total_money.Value;                               //合计
                // i_discount is nullable, and ToString on a null value gives an empty string.
                dataItem.i_discount = item_manile08012601.i_discount.ToString();                                //折扣
                dataItem.v_hand_no = item_manile08012601.v_sp_no;                                               //收款机单号
                dataItem.v_room_no = item_manile08012601.v_room_no;                                             //包厢编号
                dataItem.v_salesman_name = item_manile08012601.v_salesman_name;                                 //员工姓名
                // Every row starts with the bill's remark. Non-header rows have it cleared further
                // down.
                dataItem.Remark = orderData.v_mark;                                                             //备注
                dataItem.v_order_no = item_manile08012601.v_order_no;
                //员工提成
                StringBuilder staff_nois = new StringBuilder();
                StringBuilder staff_names = new StringBuilder();
                //指定非指定
                if (item_manile08012601.v_no_specify_guest_no != null && item_manile08012601.v_no_specify_guest_name != null)
                {
                    staff_nois.Append(noSpecifyGuestString + "(" + item_manile08012601.v_no_specify_guest_no.TrimEnd(',') + ")");
                    staff_names.Append(noSpecifyGuestString + "(" + item_manile08012601.v_no_specify_guest_name.TrimEnd(',') + ")");
                }
                if (item_manile08012601.v_specify_guest_no != null && item_manile08012601.v_specify_guest_name != null)
                {
                    staff_nois.Append(specifyGuestString + "(" + item_manile08012601.v_specify_guest_no.TrimEnd(',') + ")");
                    staff_names.Append(specifyGuestString + "(" + item_manile08012601.v_specify_guest_name.TrimEnd(',') + ")");
                }
                if (item_manile08012601.v_overtime_no != null && item_manile08012601.v_overtime_name != null)
                {
                    staff_nois.Append("超时(" + item_manile08012601.v_overtime_no.TrimEnd(',') + ")");
                    staff_names.Append("超时(" + item_manile08012601.v_overtime_name.TrimEnd(',') + ")");
                }
                if (item_manile08012601.v_call_clock_no != null && item_manile08012601.v_call_clock_name != null)
                {
                    staff_nois.Append("点钟(" + item_manile08012601.v_call_clock_no.TrimEnd(',') + ")");
                    staff_names.Append("点钟(" + item_manile08012601.v_call_clock_name.TrimEnd(',') + ")");
                }
                if (item_manile08012601.v_select_clock_no != null && item_manile08012601.v_select_clock_name != null)
                {
                    staff_nois.Append("选钟(" + item_manile08012601.v_select_clock_no.TrimEnd(',') + ")");
                    staff_names.Append("选钟(" + item_manile08012601.v_select_clock_name.TrimEnd(',') + ")");
                }
                if (item_manile08012601.v_addbell_clock_no != null && item_manile08012601.v_addbell_clock_name != null)
                {
                    staff_nois.Append("加钟(" + item_manile08012601.v_addbell_clock_no.TrimEnd(',') + ")");
                    staff_names.Append("加钟(" + item_manile08012601.v_addbell_clock_name.TrimEnd(',') + ")");
                }
                //返回员工员工信息 初始化的话就== ""
                if (!string.IsNullOrEmpty(staff_nois.ToString()))
                {
                    // Trim(',') removes commas only at the two ends of the combined text, not
                    // inside the brackets.
                    staff_nois = new StringBuilder(staff_nois.ToString().Trim(','));
                }
                if (!string.IsNullOrEmpty(staff_names.ToString()))
                {
                    staff_names = new StringBuilder(staff_names.ToString().Trim(','));
                }

                dataItem.v_commission_staff_no = staff_nois.ToString();
                dataItem.v_commission_staff_name = staff_names.ToString();
                // A null or empty item mark is set to "" on the item object itself. This, and the
                // Remark default below, lets the Contains calls run on non-null strings.
                if (string.IsNullOrEmpty(item_manile08012601.v_mark))
                {
                    item_manile08012601.v_mark = "";
                }
                if (string.IsNullOrEmpty(dataItem.Remark))
                {
                    dataItem.Remark = "";
                }
                // A row is added only when either the bill remark or the item mark contains the
                // search remark. An empty search remark matches everything.
                if (dataItem.Remark.Contains(remark) || item_manile08012601.v_mark.Contains(remark))
                {
                    // A row without a bill number is a follow-up row of the same bill, so it shows
                    // no remark.
                    if (string.IsNullOrEmpty(dataItem.v_bill_no))
                    {
                        dataItem.Remark = "";
                    }

                    allDataGridItemWater.Add(dataItem);
                }

                // Status 2 is counted as 0. The summary below is updated whether or not the row
                // passed the remark check.
                int status = item_manile08012601.i_status == 2 ? 0 : item_manile08012601.i_status.Value;

                var goodModel = ItemSalesTable.FirstOrDefault(item => item.GoodNo == item_manile08012601.v_item_no && item.Status == status);
                // && binds tighter than ||, so this reads status == 0 || (status == 1 && f_amount
                // <= 0). Status 0 and 2 items always count, status 1 items count only with a
                // non-positive amount, and all others are left out of ItemSalesTable.
                if (status == 0 || status == 1 && item_manile08012601.f_amount <= 0)
                {

                    // Summary entries are keyed by item number together with folded status, so the
                    // same item in different statuses gets separate entries.
                    if (goodModel == null)
                    {
                        var item_name = item_manile08012601.v_item_name;
                        // For status 0, the display name is taken from the service catalog
                        // (classify 0) or the goods catalog (classify 1) by item key. Otherwise it
                        // falls back to the item's own name.
                        if (status == 0)
                        {
                            if (item_manile08012601.i_item_classify == 0)
                            {
                                var model = baseJieNo.FirstOrDefault(item => item.pk == item_manile08012601.i_item_pk);
                                if (model != null)
                                {
                                    //服务商品 名称
                                    item_name = model.v_name;
                                }
                            }
                            else if (item_manile08012601.i_item_classify == 1)
                            {
                                var model = baseJieXiang.FirstOrDefault(item => item.pk == item_manile08012601.i_item_pk);
                                if (model != null)
                                {
                                    //点单商品 名称
                                    item_name = model.v_name;
                                }
                            }
                        }

                        var model_liu = new ItemSalesModel();
                        model_liu.GoodName = item_name;
                        model_liu.GoodNo = item_manile08012601.v_item_no;
                        model_liu.GoodPrice = item_manile08012601.f_price.Value;
                        model_liu.Type = item_manile08012601.i_item_classify.Value;
                        model_liu.Status = status;
                        // WjAmount stores the magnitude of the amount, so -3 and 3 both add 3.
                        model_liu.WjAmount = item_manile08012601.f_amount <= 0 ? -item_manile08012601.f_amount.Value : item_manile08012601.f_amount.Value;
                        // Amount reads "YjAmount/WjAmount" as whole numbers. YjAmount is not set
                        // in this method, so with a zero YjAmount and a WjAmount of 3 it shows
                        // "0/3".
                        model_liu.Amount = Convert.ToInt32(model_liu.YjAmount) + "/" + Convert.ToInt32(model_liu.WjAmount);
                        // YsMoney keeps the sign of the amount, so returned quantities reduce it
                        // even though WjAmount grows.
                        model_liu.YsMoney = item_manile08012601.f_price.Value * item_manile08012601.f_amount.Value;
                        // YouHuiMoney is not set on the row in this method. The converted value is
                        // whatever the row holds.
                        model_liu.YmMoney = dataItem.YouHuiMoney.ConvertStringToDecimal();
                        model_liu.SsMoney = dataItem.f_total_money;
                        ItemSalesTable.Add(model_liu);
                    }
                    else
                    {
                        // For an existing entry, the quantity, money totals and the Amount text
                        // are built up the same way as for a new entry, adding to the stored
                        // figures.
                        goodModel.WjAmount += (item_manile08012601.f_amount <= 0 ? -item_manile08012601.f_amount.Value : item_manile08012601.f_amount.Value);
                        goodModel.Amount = Convert.ToInt32(goodModel.YjAmount) + "/" + Convert.ToInt32(goodModel.WjAmount);
                        goodModel.YmMoney += dataItem.YouHuiMoney.ConvertStringToDecimal();
                        goodModel.SsMoney += dataItem.f_total_money;
                        goodModel.YsMoney += item_manile08012601.f_price.Value * item_manile08012601.f_amount.Value;
                    }
                }
            }
        }
    }
}
