/*
 * Builds the shift-handover summaries from bill data the caller has already loaded. These cover
 * room usage per room category, high/low-table service charges per room category, per-employee
 * ladder time and money, and waived checkouts. Each method filters its in-memory list by type or
 * state codes, groups it with LINQ and fills one model per group. Base room and staff records are
 * fetched once per section from the singleton managers, while ladder rules and bill items are
 * fetched once per order or bill. None of the three methods reads or writes instance fields, so
 * they can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;

namespace GarviTro.BLL.EmployeeManagement
{
    public partial class ShiftManager
    {
        /// <summary>
        /// 交班界面。包房使用记录
        /// </summary>
        /// <param name="orderModelList"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ShiftReturnRoomMoneyInfoModel GetShiftRoomMoneyInfo(List<bill_order_data> orderModelList)
        {
            // The result lists are created before the input check, but null or empty input returns
            // null rather than this empty model. Callers must handle null here, unlike the other
            // two methods, which return empty lists.
            ShiftReturnRoomMoneyInfoModel model = new ShiftReturnRoomMoneyInfoModel();
            model.shiftRoomMoneyInfoList = new List<ShiftRoomMoneyInfo>();
            model.shiftRoomGDMoneyInfoList = new List<ShiftRoomMoneyInfo>();
            if (orderModelList == null || orderModelList.Count == 0)
            {
                return null;
            }
            // Only orders in state 1 whose v_type matches one of three codes go on to the room
            // totals. The caller's input is kept in allOrderList, so the high/low-table filter
            // further down runs on the caller's input, not on this filtered list.
            List<bill_order_data> allOrderList = orderModelList;
            orderModelList = orderModelList.Where(t => ((t.v_type == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52084)) || (t.v_type == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52090)) || (t.v_type == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(40590))) && t.i_state == 1).ToList();
            // Orders are grouped by room category code, and the display name comes from the first
            // order in each group; a group from GroupBy is never empty, so index 0 always exists.
            List<RoomModelInfo> roomModelList = orderModelList.GroupBy(p => p.v_room_cate).Select(t => new RoomModelInfo
            {
                roomNo = t.Key,
                roomName = t.ToList()[0].v_room_cate_name,
                orderList = t.ToList()
            }
            ).ToList();
            if (roomModelList != null && roomModelList.Count > 0)
            {
                // Base room records are loaded once for the whole loop and are used only when a
                // group's category key is empty.
                List<base_room_Info> roomModelList2 = RoomInfoManager.Instance.GetRoomInfoModelList();
                foreach (var item in roomModelList)
                {
                    ShiftRoomMoneyInfo shiftModel = new ShiftRoomMoneyInfo();
                    shiftModel.roomNo = item.roomNo;
                    // When the grouping key is empty, the room number is recovered by matching the
                    // group's name against base room names; without a match it stays empty.
                    if (string.IsNullOrEmpty(item.roomNo) && roomModelList2 != null && roomModelList2.Count > 0)
                    {
                        var temModel = roomModelList2.FirstOrDefault(p => p.v_name == item.roomName);
                        if (temModel != null)
                        {
                            shiftModel.roomNo = temModel.v_no;
                        }
                    }

                    shiftModel.roomName = item.roomName;
                    // The label joins the room name with the grouping key itself, so it shows the
                    // raw key even when the lookup above filled shiftModel.roomNo.
                    shiftModel.roomInfo = item.roomName + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52094) + item.roomNo + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52072);

                    shiftModel.totalNum = item.orderList.Count;

                    //时间不同转换
                    int totalTimeDD = item.orderList.Sum(t => t.i_roon_time);
                    var totalSecond = "";
                    // The summed i_roon_time is formatted as seconds below 60, whole minutes below
                    // 3600, and otherwise as hours plus leftover minutes. For example, 45 gives 45
                    // with the first suffix, 125 gives 2 minutes, and 3725 gives 1 hour and 2
                    // minutes (3725 % 3600 = 125, 125 / 60 = 2). Leftover seconds are dropped by
                    // integer division.
                    if (totalTimeDD < 3600)
                    {
                        if (totalTimeDD < 60)
                        {
                            totalSecond = totalTimeDD.ToString() + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52100);
                        }
                        else
                        {
                            int totalMinutesDD = totalTimeDD / 60;
                            totalSecond = totalMinutesDD.ToString() + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10114);
                        }

                    }
                    else
                    {
                        int totalMinutesDD = totalTimeDD / 3600;
                        int tos = totalTimeDD % 3600 / 60;
                        totalSecond = totalMinutesDD.ToString() + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10108) + tos.ToString() + vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(10114);
                    }
                    // The raw summed time is stored beside the formatted string, so totals can
                    // still be computed without parsing text.
                    shiftModel.roomTotalTime = item.orderList.Sum(t => t.i_roon_time);
                    shiftModel.totalTime = totalSecond;
                    // Amount and house (service) money are summed over every order in the
                    // category, not averaged.
                    shiftModel.totalMoney = item.orderList.Sum(t => t.f_amount);
                    shiftModel.fwfMoney = item.orderList.Sum(t => t.f_house_money);

                    model.shiftRoomMoneyInfoList.Add(shiftModel);
                }
            }

            #region 高低台服务费统计

            // This filters the caller's input, not the list narrowed at the room-usage step.
            orderModelList = allOrderList.Where(t => t.v_type == vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(52101)).ToList();

            // The same grouping as the room-usage step is used, but only order count and amount
            // are kept for these groups; time and house money are not reported.
            roomModelList = orderModelList.GroupBy(p => p.v_room_cate).Select(t => new RoomModelInfo
            {
                roomNo = t.Key,
                roomName = t.ToList()[0].v_room_cate_name,
                orderList = t.ToList()
            }
            ).ToList();

            if (roomModelList != null && roomModelList.Count > 0)
            {
                List<base_room_Info> roomModelList2 = RoomInfoManager.Instance.GetRoomInfoModelList();

                foreach (var item in roomModelList)
                {
                    ShiftRoomMoneyInfo shiftModel = new ShiftRoomMoneyInfo();
                    shiftModel.roomName = item.roomName;
                    // The name fallback runs only when the group's name is empty, and it looks up
                    // base rooms by that same name.
                    if (string.IsNullOrEmpty(item.roomName) && roomModelList2 != null && roomModelList2.Count > 0)
                    {
                        var temModel = roomModelList2.FirstOrDefault(p => p.v_name == item.roomName);
                        if (temModel != null)
                        {
                            shiftModel.roomName = temModel.v_name;
                        }
                    }
                    shiftModel.totalNum = item.orderList.Count;
                    shiftModel.totalMoney = item.orderList.Sum(t => t.f_amount);

                    model.shiftRoomGDMoneyInfoList.Add(shiftModel);
                }
            }

            #endregion
            return model;
        }

        /// <summary>
        /// 交班界面。点钟统计信息.
        /// </summary>
        /// <param name="orderModelList"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<LadderPlayerModel> GetLadderPlayerInfo(List<bill_order_data> orderModelList)
        {
            List<LadderPlayerModel> list = new List<LadderPlayerModel>();
            if (orderModelList == null || orderModelList.Count == 0)
            {
                return list;
            }
            // Rules from every order are pooled first so an employee who worked on several orders
            // is totalled once.
            List<bill_order_emp_time_rules> totalList = new List<bill_order_emp_time_rules>();
            foreach (var item in orderModelList)
            {
                // One lookup runs per order number, so the cost grows with the number of orders;
                // null or empty results are skipped.
                var subList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleSList(item.v_no);

                if (subList != null && subList.Count != 0)
                {
                    totalList.AddRange(subList);
                }
            }

            if (totalList != null && totalList.Count > 0)
            {
                // Grouping by i_emp_id yields one entry per employee across all the pooled rules.
                var ladderPlayers = totalList.GroupBy(p => p.i_emp_id).Select(t => new LadderPlayerInfo
                {
                    empPk = t.Key,
                    empTimeRuleList = t.ToList()
                }).ToList();

                // Staff records are loaded once and searched per employee, instead of being
                // queried inside the loop.
                List<emp_staff_info> employeeModelList = EmployeeManager.Instance.GetEmployeeInfoModelList();
                if (ladderPlayers != null && ladderPlayers.Count > 0)
                {
                    foreach (var item in ladderPlayers)
                    {
                        LadderPlayerModel shiftModel = new LadderPlayerModel();
                        shiftModel.ladderPlayerNo = "";
                        shiftModel.ladderPlayerName = "";
                        // The number and name stay as empty strings when staff records are missing
                        // or no employee has a matching i_id, so the row is still reported.
                        if (employeeModelList != null && employeeModelList.Count > 0)
                        {
                            var employeeModel = employeeModelList.FirstOrDefault(p => p.i_id == item.empPk);
                            if (employeeModel != null)
                            {
                                shiftModel.ladderPlayerNo = employeeModel.v_no;
                                shiftModel.ladderPlayerName = employeeModel.v_name;
                            }
                        }

                        // The summed i_ord_time is divided by 60 with integer division, so for
                        // example 150 gives 2 and the remainder is dropped.
                        shiftModel.totalTime = item.empTimeRuleList.Sum(t => t.i_ord_time) / 60;//分钟为单位
                        shiftModel.totalMoney = item.empTimeRuleList.Sum(t => t.f_money);
                        list.Add(shiftModel);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 交班界面。大额免单统计
        /// </summary>
        /// <param name="checkoutInfoList"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<WaivePaymentModel> GetShiftWaivePaymentInfo(List<bill_checkout_info> checkoutInfoList)
        {
            List<WaivePaymentModel> list = new List<WaivePaymentModel>();
            if (checkoutInfoList != null && checkoutInfoList.Count > 0)
            {
                // The lifted comparison on the nullable f_free_bill_money drops both null and
                // zero, so .Value below always has a value.
                checkoutInfoList = checkoutInfoList.Where(t => t.f_free_bill_money > 0).ToList();
                if (checkoutInfoList != null && checkoutInfoList.Count > 0)
                {
                    foreach (var item in checkoutInfoList)
                    {
                        // Bill items are fetched once per waived bill, by its bill number.
                        List<bill_order_item> orderItemList = BillsManager.Instance.GetBillOrderItemModelList(item.v_bills_no);
                        WaivePaymentModel model = new WaivePaymentModel();
                        model.ddno = item.v_bills_no;
                        // itemNum stays 0 when the bill has no items.
                        model.itemNum = 0;
                        if (orderItemList != null && orderItemList.Count > 0)
                        {
                            // Items carrying either v_fg_ value, and items whose i_item is -1, -4
                            // or -5, are left out before the total is taken.
                            orderItemList = orderItemList.Where(t => string.IsNullOrEmpty(t.v_fg_no) && string.IsNullOrEmpty(t.v_fg_emp_no) && t.i_item != -1 && t.i_item != -4 && t.i_item != -5).ToList();
                            // The summed f_fact_total of the remaining items is stored as an int
                            // through DataExtensions.ConvertObjectToInt.
                            model.itemNum = GarviTro.Common.DataExtensions.ConvertObjectToInt(orderItemList.Sum(t => t.f_fact_total));
                        }

                        model.mdMoney = item.f_free_bill_money.Value;
                        list.Add(model);
                    }
                }
            }
            return list;
        }
    }
}
