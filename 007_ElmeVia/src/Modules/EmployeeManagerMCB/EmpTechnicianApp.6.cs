/*
 * Fetches a standalone app order from the web service and matches it to an open local order. It
 * then saves one bill prestore item for each order line that matches a local good, service item or
 * package. The order's hand and room records are resolved once and copied onto every line,
 * together with the order's ldpc value, the current operator and time stamps. Staff for a line
 * come from an automatic pick through the scheduling manager when the line's clock type matches
 * GetString(1842); otherwise they come from comma-separated employee number lists sent by the app.
 * After each save, matched staff are updated, notified and synced. When the loop ends, the web
 * service is told the order was handled and the clock display delegate receives every saved line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.Common;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using ElmeVia.Models.Model;
using ElmeVia.Modules.ClockTelegraph;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 消息推送 扫码点钟接口
    /// </summary>
    public partial class EmpTechnicianApp
    {
        /// <summary>
        /// The argument must be an AppOrderInfoParam, or the cast on the first line throws
        /// InvalidCastException. Every early return before the item loop leaves without saving
        /// anything and without calling SendResultForAPPBeAlone.
        /// </summary>
        private static void ProcessAppOrderInfo(object e)
        {
            AppOrderInfoParam para = (AppOrderInfoParam)e;
            string message = "";
            string returnJson = "";
            // The request uses the parameter's scode, no and placeNo. The message output is not
            // read afterwards, so a false result ends the method with no trace.
            bool bOk = ((WebServiceManager)WebServiceSingletonWrapper.WebServiceInstance).GetAPPBeAloneOrderInfo(para.scode, para.no, para.placeNo, out message, out returnJson);
            if (!bOk)
            {
                return;
            }
            if (string.IsNullOrEmpty(returnJson))
            {
                return;
            }
            // The reply is parsed twice. First it is read as a dictionary, and its "Data" entry is
            // turned back into a string. That string is then parsed as the order model. A reply
            // without a "Data" key, or with an empty one, stops here.
            Dictionary<string, object> mapData = JsonHelper.FromJson<Dictionary<string, object>>(returnJson);
            if (!mapData.ContainsKey("Data"))
            {
                return;
            }
            string data = mapData["Data"].ToString();
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            APPBeAloneOrderInfoModel appBeAloneOrderInfoModel = JsonHelper.FromJson<APPBeAloneOrderInfoModel>(data);
            if (appBeAloneOrderInfoModel == null)
            {
                return;
            }
            // The local order is looked up by the number inside the parsed app model, not by the
            // no field of the incoming parameter.
            bill_order_data billOrderInfo = new BillManager().GetOrderSingleByNo(appBeAloneOrderInfoModel.no);
            if (billOrderInfo == null)
            {
                return;
            }
            // Orders whose status is -1, 2 or 3 are left alone. Any other status, for example 0 or
            // 1, goes on to item processing.
            if (billOrderInfo.i_status == -1 || billOrderInfo.i_status == 2 || billOrderInfo.i_status == 3)
            {
                return;
            }
            base_room_Info roominfo = null;
            // The hand lookup goes in this order. It first tries the order number. If that fails
            // and no room is tied to the order number either, it tries the order's hand pk when it
            // has a value, then the hand number. Example: i_hand_pk = 0 and v_hand_no = "A1" runs
            // GetHandInfoModelByPk(0) first, because HasValue is true, and then
            // GetHandInfoModelByNo("A1") if that returns null.
            base_hand_info tradeInfo = new HandManager().GetHandInfoModelByOrderNo(billOrderInfo.v_order_no);
            if (tradeInfo == null)
            {
                roominfo = new RoomManager().GetRoomInfoModelByOrderNo(billOrderInfo.v_order_no);
                // The hand fallback runs only when no room was found by order number and the order
                // carries a hand pk above zero or a non-empty hand number.
                if (roominfo == null && ((billOrderInfo.i_hand_pk.HasValue && billOrderInfo.i_hand_pk.Value > 0) || !string.IsNullOrEmpty(billOrderInfo.v_hand_no)))
                {
                    if (billOrderInfo.i_hand_pk.HasValue)
                    {
                        tradeInfo = new HandManager().GetHandInfoModelByPk(billOrderInfo.i_hand_pk.Value);
                    }
                    if (tradeInfo == null)
                    {
                        tradeInfo = new HandManager().GetHandInfoModelByNo(billOrderInfo.v_hand_no);
                    }
                }
            }
            // The room fallback runs whenever no room has been found yet, even if a hand was
            // found. The pk only decides whether the lookup runs; the search itself uses
            // v_room_no.
            if (roominfo == null && ((billOrderInfo.i_room_pk.HasValue && billOrderInfo.i_room_pk.Value > 0) || !string.IsNullOrEmpty(billOrderInfo.v_room_no)))
            {
                roominfo = new RoomManager().GetRoomInfoModelByNo(billOrderInfo.v_room_no);
            }
            // At least one of room and hand must be known. After this point either may still be
            // null, and each is copied onto the lines only when present.
            if (roominfo == null && tradeInfo == null)
            {
                return;
            }
            // The ldpc value is read once for the order and stamped on every line as i_ldpc.
            int yzt = new BillManager().GetOrderLdpc(billOrderInfo.v_order_no);
            // All lookup lists are loaded once before the loop, so every order line is matched
            // against the same snapshot. The YX employee list loaded last is used only to match
            // the salesman.
            List<base_goods_info> goodlist = new GoodsManagement().GetGoodsModelList();
            List<base_server_item_info> serverlist = new GoodsManagement().GetServiceItemModelList();
            List<sale_package_data> meallist = new MarketingProgramManager().GetPackageDataModelList();
            List<base_goods_type> goodTypelist = new GoodsManagement().GetGoodsTypeModelListNoAllType();
            // This list collects only the lines whose save succeeded. It is handed to the display
            // delegate after the loop.
            List<bill_prestore_item> billPrestoreItemInfo = new List<bill_prestore_item>();
            List<emp_staff_info> empInfoList = new EmployeeManager().GetYXEmployeeInfoModelLists();
            // Each order line is handled on its own. A continue drops only that line, which is
            // then neither saved nor added to the final list.
            foreach (APPBeAloneOrderInfoItemModel item in appBeAloneOrderInfoModel.orderItems)
            {
                bill_prestore_item billPrestoreItem = new bill_prestore_item();
                // goodsType picks the branch: 1 is a good, 0 a service item and 2 a package. Any
                // other number matches no branch, so the line goes on without a pk, name or item
                // type. A value Convert.ToInt32 cannot convert throws and ends the whole method.
                billPrestoreItem.i_item_classify = Convert.ToInt32(item.goodsType);
                // serverinfo is set only in the service branch. The automatic staff pick further
                // down runs only when it is non-null.
                base_server_item_info serverinfo = null;
                base_goods_type goodstype = null;
                if (billPrestoreItem.i_item_classify == 1)
                {
                    // An empty goods list, or an item number not found in it, skips the line.
                    if (goodlist == null || goodlist.Count == 0)
                    {
                        continue;
                    }
                    base_goods_info goodinfo = goodlist.FirstOrDefault(g => g.v_goods_no == item.itemNo);
                    if (goodinfo == null)
                    {
                        continue;
                    }
                    // The type lookup uses the item's type number. A miss leaves goodstype null,
                    // and the line's type fields are then left empty.
                    goodstype = goodTypelist.FirstOrDefault(t => t.v_goods_type_no == item.itemTypeNo);
                    billPrestoreItem.i_item_pk = goodinfo.i_goods_pk;
                    billPrestoreItem.v_item_name = goodinfo.v_goods_name;
                    billPrestoreItem.v_item_type = GetString(9648);
                    billPrestoreItem.v_item_no = goodinfo.v_goods_no;
                    billPrestoreItem.v_unit = goodinfo.v_unit;
                    billPrestoreItem.v_spec = goodinfo.v_spec;
                    billPrestoreItem.v_remark = goodinfo.v_remark;
                }
                else if (billPrestoreItem.i_item_classify == 0)
                {
                    if (serverlist == null || serverlist.Count == 0)
                    {
                        continue;
                    }
                    serverinfo = serverlist.FirstOrDefault(s => s.v_server_item_no == item.itemNo);
                    if (serverinfo == null)
                    {
                        continue;
                    }
                    goodstype = goodTypelist.FirstOrDefault(t => t.v_goods_type_no == item.itemTypeNo);
                    billPrestoreItem.i_item_pk = serverinfo.i_server_item_pk;
                    // Only service lines get a service duration and the i_kq_dstx, i_kq_yybb and
                    // i_dstx_time settings copied from the service item.
                    billPrestoreItem.i_service_duration = Convert.ToInt32(item.serviceDuration);
                    billPrestoreItem.v_item_name = serverinfo.v_server_item_name;
                    billPrestoreItem.i_kq_dstx = serverinfo.i_kq_dstx;
                    billPrestoreItem.i_kq_yybb = serverinfo.i_kq_yybb;
                    billPrestoreItem.i_dstx_time = serverinfo.i_dstx_time;
                    billPrestoreItem.v_item_type = GetString(9648);
                    billPrestoreItem.v_item_no = serverinfo.v_server_item_no;
                    billPrestoreItem.v_unit = serverinfo.v_unit;
                    billPrestoreItem.v_spec = serverinfo.v_spec;
                    billPrestoreItem.v_remark = serverinfo.v_remark;
                }
                else if (billPrestoreItem.i_item_classify == 2)
                {
                    if (meallist == null || meallist.Count == 0)
                    {
                        continue;
                    }
                    sale_package_data setmeal = meallist.FirstOrDefault(p => p.v_package_no == item.itemNo);
                    if (setmeal == null)
                    {
                        continue;
                    }
                    billPrestoreItem.i_item_pk = setmeal.i_package_pk;
                    // Package lines take only the pk and the package label. Their goodstype stays
                    // null, so the line's type fields are left empty.
                    billPrestoreItem.v_item_type = GetString(1842);
                }
                // A non-empty tcNo replaces whatever item type label the branch above set, for
                // goods, services and packages alike.
                if (!string.IsNullOrEmpty(item.tcNo))
                {
                    billPrestoreItem.v_item_type = GetString(1848);
                }
                // From here on, the fields are filled for every line that reached this point,
                // whatever its classification.
                billPrestoreItem.i_ldpc = yzt;
                billPrestoreItem.v_item_key = item.itemKey;
                // The salesman money is set here for every line. It is set again with the same
                // value when the salesman number matches an employee below.
                billPrestoreItem.f_salesman_money = Convert.ToDecimal(item.salesmanMoney);
                if (goodstype != null)
                {
                    billPrestoreItem.i_item_type_pk = goodstype.i_goods_type_pk;
                    billPrestoreItem.v_item_type_name = goodstype.v_goods_type_name;
                }
                // The modified price starts equal to the app price. Amount and total money are
                // taken as sent and not recomputed here.
                billPrestoreItem.f_price = Convert.ToDecimal(item.price);
                billPrestoreItem.f_modify_price = Convert.ToDecimal(item.price);
                billPrestoreItem.f_amount = Convert.ToDecimal(item.amount);
                billPrestoreItem.f_total_money = Convert.ToDecimal(item.totalMoney);
                billPrestoreItem.i_operator_pk = PublicVariables.CurrentUser.i_user_pk;
                billPrestoreItem.v_operator_name = PublicVariables.CurrentUser.v_user_name;
                // New lines start with operation status 1, pay status 0 and the status value sent
                // by the app.
                billPrestoreItem.i_op_status = 1;
                billPrestoreItem.i_pay_status = 0;
                billPrestoreItem.i_status = Convert.ToInt32(item.status);
                billPrestoreItem.t_create_time = DateTime.Now;
                billPrestoreItem.t_dc_time = DateTime.Now;
                // An empty discount becomes 100. Example: zhekou "85" gives i_discount 85, and ""
                // gives 100.
                if (!string.IsNullOrEmpty(item.zhekou))
                {
                    billPrestoreItem.i_discount = Convert.ToInt32(item.zhekou);
                }
                else
                {
                    billPrestoreItem.i_discount = 100;
                }
                // Both the order number and the bill number hold the local order number.
                billPrestoreItem.v_order_no = billOrderInfo.v_order_no;
                billPrestoreItem.v_bill_no = billOrderInfo.v_order_no;
                billPrestoreItem.v_tc_key = item.tcKey;
                if (roominfo != null)
                {
                    billPrestoreItem.i_room_pk = roominfo.i_room_pk;
                    billPrestoreItem.v_room_no = roominfo.v_room_no;
                }
                if (tradeInfo != null)
                {
                    billPrestoreItem.i_hand_pk = tradeInfo.i_hand_pk;
                    billPrestoreItem.v_hand_no = tradeInfo.v_hand_no;
                }
                // The salesman is matched by employee number in the YX list. With no match, the
                // salesman pk, number and name stay unset.
                if (empInfoList != null && empInfoList.Count > 0)
                {
                    emp_staff_info emp = empInfoList.FirstOrDefault(s => s.v_emp_no == item.salesmanNo);
                    if (emp != null)
                    {
                        billPrestoreItem.i_salesman_pk = emp.i_emp_pk;
                        billPrestoreItem.v_salesman_no = emp.v_emp_no;
                        billPrestoreItem.v_salesman_name = emp.v_emp_name;
                        billPrestoreItem.f_salesman_money = Convert.ToDecimal(item.salesmanMoney);
                    }
                }
                // A clock type equal to GetString(1842) takes the automatic pick path. Any other
                // value, including null, uses the employee lists sent by the app.
                if (item.clockType == GetString(1842))
                {
                    bool isCallAdd = false;
                    // Only service lines can get an automatic pick. The call receives the service
                    // item pk, the order number, lzRule as an integer and a false isCallAdd flag.
                    ServerStaffWorkModel clockInfo = serverinfo != null ? SchedulingWorkManager.getEmpLoaded(serverinfo.i_server_item_pk, billPrestoreItem.v_order_no, Convert.ToInt32(item.lzRule), isCallAdd) : null;
                    if (clockInfo != null)
                    {
                        List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                        // The picked employee is reloaded by number and given serve state 1 before
                        // the state update. If the reload finds nothing, an empty list is passed,
                        // but the line still takes the pk, number and name from the pick.
                        emp_staff_info empInfo = new EmployeeManager().GetEmployeeInfoModelByEmpNo(clockInfo.v_emp_no);
                        if (empInfo != null)
                        {
                            empInfo.i_serve_state = 1;
                            listClockEmpInfo.Add(empInfo);
                        }
                        int EllEmpPk = clockInfo.i_emp_pk;
                        // Each employee field gets its value followed by GetString(6732), the same
                        // text the list paths add after every entry.
                        billPrestoreItem.v_emp_pk = string.Concat(EllEmpPk.ToString(), GetString(6732));
                        billPrestoreItem.v_emp_no = string.Concat(clockInfo.v_emp_no, GetString(6732));
                        billPrestoreItem.v_emp_name = string.Concat(clockInfo.v_emp_name, GetString(6732));
                        billPrestoreItem.v_clock_type = GetString(72772);
                        ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                    }
                    else if (serverinfo != null && ItemsComManager.getWaitforClockFlag(null))
                    {
                        billPrestoreItem.i_item_emp_serve = 1;
                        // lzRule 0 maps to gender 1, lzRule 1 maps to gender 2, and any other
                        // number maps to 0. Example: lzRule "2" gives i_item_emp_serve_gender 0.
                        if (Convert.ToInt32(item.lzRule) == 0)
                        {
                            billPrestoreItem.i_item_emp_serve_gender = 1;
                        }
                        else if (Convert.ToInt32(item.lzRule) == 1)
                        {
                            billPrestoreItem.i_item_emp_serve_gender = 2;
                        }
                        else
                        {
                            billPrestoreItem.i_item_emp_serve_gender = 0;
                        }
                        // The gender just set is passed on, so the nullable's Value is present
                        // here.
                        emp_staff_info calledEmpInfo = SchedulingWorkManager.ServeUpYuPaiJiShi(serverinfo.i_server_item_pk, billPrestoreItem.v_order_no, billPrestoreItem.i_item_emp_serve_gender.Value);
                        // When an employee comes back, the line's employee fields and clock type
                        // are filled. A text is then formatted with the operator, order, item,
                        // employee, remark, room and hand, and sent through SendThirdPartyMessage.
                        // When none comes back, the line keeps i_item_emp_serve 1 and no staff.
                        if (calledEmpInfo != null)
                        {
                            billPrestoreItem.v_emp_name = string.Concat(calledEmpInfo.v_emp_name, GetString(6732));
                            billPrestoreItem.v_emp_no = string.Concat(calledEmpInfo.v_emp_no, GetString(6732));
                            int ell_emp_pk = calledEmpInfo.i_emp_pk;
                            billPrestoreItem.v_emp_pk = string.Concat(ell_emp_pk.ToString(), GetString(6732));
                            billPrestoreItem.v_clock_type = GetString(72772);
                            string remark = GetString(73338);
                            string sndMsgToThirdPart = string.Format(GetString(82846), PublicVariables.CurrentUser.v_user_name, PublicVariables.CurrentUser.v_user_no, billPrestoreItem.v_order_no, billPrestoreItem.v_item_name, calledEmpInfo.v_emp_name, calledEmpInfo.v_emp_no, remark, billPrestoreItem.v_room_no, billPrestoreItem.v_hand_no);
                            SendThirdPartyMessage(GetString(72076), sndMsgToThirdPart, 0);
                        }
                    }
                }
                else
                {
                    // The full employee list is loaded again for every line in this path. If it is
                    // null or empty, no staff fields are set and v_clock_type stays unchanged.
                    List<emp_staff_info> emInfoList = new EmployeeManager().GetEmployeeInfoModelList();
                    if (emInfoList != null && emInfoList.Count > 0)
                    {
                        // serveEmpNo gets one label for each matched employee, across all six
                        // lists in a fixed order, and becomes v_clock_type. Example: one match in
                        // the first list and two in the specify list give GetString(72772)
                        // followed by GetString(72782) twice.
                        string serveEmpNo = "";
                        // All six lists are handled the same way. Each is split on commas; empty
                        // parts and unknown numbers are skipped; each matched record gets a
                        // list-specific serve state; and pk, number and name are joined, each
                        // followed by GetString(6732). Example: "E1,,E9" with E9 unknown yields
                        // only E1. This first list fills the line's main emp fields.
                        if (!string.IsNullOrEmpty(item.noSpecifyEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] noSpecifyEmpNoArr = item.noSpecifyEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo = "";
                            string sndMsgEmpName = "";
                            if (noSpecifyEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < noSpecifyEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(noSpecifyEmpNoArr[i]))
                                    {
                                        // FirstOrDefault runs at once inside the loop, so the
                                        // lambda reads the element at the current i.
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == noSpecifyEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            // The serve state is written on the shared record from
                                            // emInfoList. A number that appears in more than one
                                            // list ends up with the state of the last list that
                                            // names it.
                                            empInfo2.i_serve_state = 1;
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo = string.Concat(sndMsgEmpNo, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(72772));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_emp_pk = empPkStr;
                            billPrestoreItem.v_emp_no = sndMsgEmpNo;
                            billPrestoreItem.v_emp_name = sndMsgEmpName;
                            // The matched records go to updateStateEmployees with state code 1,
                            // even when the list is empty because nothing matched.
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // Specify entries get serve state 2 and fill the v_specify_emp fields.
                        if (!string.IsNullOrEmpty(item.specifyEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] specifyEmpNoArr = item.specifyEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo2 = "";
                            string sndMsgEmpName = "";
                            if (specifyEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < specifyEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(specifyEmpNoArr[i]))
                                    {
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == specifyEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            empInfo2.i_serve_state = 2;
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo2 = string.Concat(sndMsgEmpNo2, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(72782));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_specify_emp_pk = empPkStr;
                            billPrestoreItem.v_specify_emp_no = sndMsgEmpNo2;
                            billPrestoreItem.v_specify_emp_name = sndMsgEmpName;
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // Overtime entries get serve state 3 and fill the v_overtime_emp fields.
                        if (!string.IsNullOrEmpty(item.overtimeEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] overtimeEmpNoArr = item.overtimeEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo2 = "";
                            string sndMsgEmpName = "";
                            if (overtimeEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < overtimeEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(overtimeEmpNoArr[i]))
                                    {
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == overtimeEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            empInfo2.i_serve_state = 3;
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo2 = string.Concat(sndMsgEmpNo2, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(72792));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_overtime_emp_pk = empPkStr;
                            billPrestoreItem.v_overtime_emp_no = sndMsgEmpNo2;
                            billPrestoreItem.v_overtime_emp_name = sndMsgEmpName;
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // Call-clock entries get serve state 4 and fill the v_call_clock_emp
                        // fields.
                        if (!string.IsNullOrEmpty(item.callClockEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] callClockEmpNoArr = item.callClockEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo2 = "";
                            string sndMsgEmpName = "";
                            if (callClockEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < callClockEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(callClockEmpNoArr[i]))
                                    {
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == callClockEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            empInfo2.i_serve_state = 4;
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo2 = string.Concat(sndMsgEmpNo2, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(73440));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_call_clock_emp_pk = empPkStr;
                            billPrestoreItem.v_call_clock_emp_no = sndMsgEmpNo2;
                            billPrestoreItem.v_call_clock_emp_name = sndMsgEmpName;
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // Select-clock entries get serve state 5 and fill the v_select_clock_emp
                        // fields.
                        if (!string.IsNullOrEmpty(item.selectClockEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] selectClockEmpNoArr = item.selectClockEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo2 = "";
                            string sndMsgEmpName = "";
                            if (selectClockEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < selectClockEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(selectClockEmpNoArr[i]))
                                    {
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == selectClockEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            empInfo2.i_serve_state = 5;
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo2 = string.Concat(sndMsgEmpNo2, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(72818));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_select_clock_emp_pk = empPkStr;
                            billPrestoreItem.v_select_clock_emp_no = sndMsgEmpNo2;
                            billPrestoreItem.v_select_clock_emp_name = sndMsgEmpName;
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // Add-bell entries set no serve state. The matched records are passed with
                        // whatever state they already hold, including one set by an earlier list
                        // in this line.
                        if (!string.IsNullOrEmpty(item.addbellClockEmpNo))
                        {
                            List<emp_staff_info> listClockEmpInfo = new List<emp_staff_info>();
                            string[] addbellClockEmpNoArr = item.addbellClockEmpNo.Split(new char[]
                            {
                                ','
                            });
                            string empPkStr = "";
                            string sndMsgEmpNo2 = "";
                            string sndMsgEmpName = "";
                            if (addbellClockEmpNoArr.Length != 0)
                            {
                                int i = 0;
                                while (i < addbellClockEmpNoArr.Length)
                                {
                                    if (!string.IsNullOrEmpty(addbellClockEmpNoArr[i]))
                                    {
                                        emp_staff_info empInfo2 = emInfoList.FirstOrDefault(zb => zb.v_emp_no == addbellClockEmpNoArr[i]);
                                        if (empInfo2 != null)
                                        {
                                            listClockEmpInfo.Add(empInfo2);
                                            empPkStr = string.Concat(empPkStr, empInfo2.i_emp_pk.ToString(), GetString(6732));
                                            sndMsgEmpNo2 = string.Concat(sndMsgEmpNo2, empInfo2.v_emp_no, GetString(6732));
                                            sndMsgEmpName = string.Concat(sndMsgEmpName, empInfo2.v_emp_name, GetString(6732));
                                            serveEmpNo = string.Concat(serveEmpNo, GetString(72828));
                                        }
                                    }
                                    i++;
                                }
                            }
                            billPrestoreItem.v_addbell_emp_pk = empPkStr;
                            billPrestoreItem.v_addbell_emp_no = sndMsgEmpNo2;
                            billPrestoreItem.v_addbell_emp_name = sndMsgEmpName;
                            ItemsComManager.updateStateEmployees(null, billPrestoreItem, listClockEmpInfo, 1);
                        }
                        // This is the empty string when no list matched any employee.
                        billPrestoreItem.v_clock_type = serveEmpNo;
                    }
                }
                // A non-empty placeOrderTime is parsed with Convert.ToDateTime, which throws on
                // text it cannot read. An empty value uses the current time.
                if (!string.IsNullOrEmpty(item.placeOrderTime))
                {
                    billPrestoreItem.t_place_order_time = Convert.ToDateTime(item.placeOrderTime.ToString());
                }
                else
                {
                    billPrestoreItem.t_place_order_time = DateTime.Now;
                }
                // Only a successful save goes on to staff notification and the final list. A
                // failed save drops the line without any message.
                bool isAddOk = new BillManager().AddBillPrestoreItemInfo(billPrestoreItem);
                if (isAddOk)
                {
                    // Records are kept only where the employee number equals the line's whole
                    // v_emp_no value. The specify, overtime, call, select and add-bell fields play
                    // no part here.
                    List<emp_staff_info> listClockEmpInfo = new EmployeeManager().GetEmployeeInfoModelLists(0).Where(r => r.v_emp_no == billPrestoreItem.v_emp_no).ToList();
                    if (listClockEmpInfo != null && listClockEmpInfo.Count > 0)
                    {
                        bool isView = false;
                        // The place-order parameter is read once for each saved line. When it
                        // equals GetString(1842), isView is true for every employee of the line.
                        string placeOrderIsListening = (string)new LocalSetManager().GetAplicationParameterValue(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell, null);
                        if (placeOrderIsListening == GetString(1842))
                        {
                            isView = true;
                        }
                        foreach (emp_staff_info YxEmpInfo in listClockEmpInfo)
                        {
                            // With isView set, the employee's t_alone_time becomes the line's
                            // place-order time and is saved. A message is then sent, the task is
                            // synced as UpperClock, and the delegate gets code 1. Otherwise the
                            // task is synced as PlaceOrder and the delegate gets code 0.
                            if (isView)
                            {
                                YxEmpInfo.t_alone_time = billPrestoreItem.t_place_order_time;
                                new EmployeeManager().EditEmployeeInfo(YxEmpInfo);
                                SendPlaceOrderMessage(YxEmpInfo, billPrestoreItem, GetString(82986));
                                SyncEmpTask(YxEmpInfo.v_emp_no, RCSynEmpTask.UpperClock, billPrestoreItem);
                                if (ClockTelegraphOperation.ItemListDataDalegateMothod != null)
                                {
                                    List<bill_prestore_item> pri = new List<bill_prestore_item>();
                                    pri.Add(billPrestoreItem);
                                    ClockTelegraphOperation.ItemListDataDalegateMothod(1, roominfo, tradeInfo, pri, YxEmpInfo);
                                }
                            }
                            else
                            {
                                SyncEmpTask(YxEmpInfo.v_emp_no, RCSynEmpTask.PlaceOrder, billPrestoreItem);
                                if (ClockTelegraphOperation.ItemListDataDalegateMothod != null)
                                {
                                    List<bill_prestore_item> listLocalDisplayPriInfo = new List<bill_prestore_item>();
                                    listLocalDisplayPriInfo.Add(billPrestoreItem);
                                    ClockTelegraphOperation.ItemListDataDalegateMothod(0, roominfo, tradeInfo, listLocalDisplayPriInfo, YxEmpInfo);
                                }
                            }
                            // Both paths finish by updating the work info and calling
                            // SendPlaceOrderToEmp, which receives 1 when isView is set and 0
                            // otherwise.
                            SchedulingWorkManager.EditWorkInfo(YxEmpInfo, StaffClockType.addStaffClockType, false, true, false);
                            SendPlaceOrderToEmp(YxEmpInfo, billPrestoreItem, isView ? 1 : 0);
                        }
                    }
                    // The line is added after its staff handling, so the final list holds saved
                    // lines in the order the app sent them.
                    billPrestoreItemInfo.Add(billPrestoreItem);
                }
            }
            ((WebServiceManager)WebServiceSingletonWrapper.WebServiceInstance).SendResultForAPPBeAlone(appBeAloneOrderInfoModel.no);
            // By this point SendResultForAPPBeAlone has reported the app order number, even if no
            // line was saved. The delegate then gets code 4 with the resolved room and hand, every
            // saved line and no employee.
            if (ClockTelegraphOperation.ItemListDataDalegateMothod != null)
            {
                ClockTelegraphOperation.ItemListDataDalegateMothod(4, roominfo, tradeInfo, billPrestoreItemInfo, null);
            }
        }
    }
}
