/*
 * Records goods purchases as prestore items, reports every room's status as a list of bytes, and
 * checks out a hand card or a room with no outstanding money. Purchases build each item from the
 * goods record, its type, the hand card or room, and the BZQ settings CPYX and CPTC. Each item is
 * saved, then the ItemListDataDalegateMothod delegate is told with code 4 and the hand or room
 * bill is recomputed. ReturnRoom finds the staff from a card and the room from the terminal IP,
 * then closes the order through closeBillOrder and resets the hand or room record. A room reset
 * also calls the delegate, with code 0, and a nonzero BaoZhongQiStringNum stops every checkout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.FrontSettingManagement;


using GarviTro;

using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;

using BribeRo;
using BribeRo.Model;


namespace ElmeVia.Modules.ClockTelegraph
{
    /// <summary>
    /// 报钟器操作类
    /// </summary>
    public partial class ClockTelegraphOperation
    {
        /// <summary>
        /// 报钟器购买物品
        /// </summary>
        /// <param name="e">待购买列表</param>
        /// <param name="o">员工</param>
        /// <param name="s">房间</param>
        /// <param name="x">钟牌</param>
        /// <param name="error">购买物品错误</param>
        /// <param name="arrbby">已购买的物品</param>
        void buyGoodsForBzq(List<GoodsInfo> e, emp_staff_info o, base_room_Info s, base_hand_info x, ref string error,out List<bill_prestore_item> arrbby)
        {
            // arrbby is assigned first, so the out list is empty rather than null when nothing is
            // bought; arrb collects only the items that were saved.
            arrbby = new List<bill_prestore_item>();
            List<bill_prestore_item> arrb = new List<bill_prestore_item>();
            bill_prestore_item b = null;

            // Types are loaded once before the loop and matched in memory for each goods; a goods
            // whose type pk is not in this list is skipped.
            List<base_goods_type> types = GoodsManagement.Instance.GetTypeModelList(1);

            //是否播报
            business_parameter_setting bSetting = FrontOfficeParameterSettingManager.Instance.GetParameterModelByKey("PREPAY_BK", "");

            foreach (GoodsInfo model in e)
            {
                // Only a count of exactly zero is rejected; any other value, including a negative
                // one, goes on to Convert.ToInt32 below.
                if (model.nGoodsCount == 0)
                {
                    error += string.Format("编码为{0}的商品[{1}]购买数量异常({2}) \r\n", model.strGoodsName, model.nGoodsID, model.nGoodsCount);
                    continue;
                }

                base_goods_info goodsInfo = GoodsManagement.Instance.GetGoodsNoModel(model.nGoodsID.ToString());
                if (goodsInfo == null)
                {
                    error += string.Format("编码为{0}的商品[{1}]不存在 \r\n", model.strGoodsName, model.nGoodsID, model.nGoodsCount);
                    continue;
                }

                base_goods_type type = types.FirstOrDefault(p => p.pk == goodsInfo.i_type_pk);
                if (type == null)
                {
                    error += "商品" + goodsInfo.v_no + "类型不存在 \r\n";
                    continue;
                }

                // The error text also gets a line for each accepted goods, so a non-empty error
                // does not by itself mean that something failed.
                error += string.Format("{0}编码{1}数量{2} \r\n", goodsInfo.v_name, goodsInfo.v_no, model.nGoodsCount);

                b = new bill_prestore_item();
                // Every field assigned below comes after this call, so for those fields the values
                // set here replace anything the helper wrote.
                ItemsComManager.Instance.AddPrestoreItem(b, null, goodsInfo, null, System.Convert.ToInt32(model.nGoodsCount));

                // A hand card takes precedence and supplies the bill number; room fields are then
                // blank when no room is given. With neither hand nor room, the bill and room
                // fields stay as the helper left them.
                if (x != null)
                {
                    b.v_sp_no = x.v_no;
                    b.v_sp_name = x.v_name;
                    b.v_bills_no = x.v_dd_no;
                    b.v_room_no = s == null ? "" : s.v_no;
                    b.v_room_name = s == null ? "" : s.v_name;
                }
                else if (s != null)
                {
                    b.v_bills_no = s.v_dd_no;
                    b.v_room_no = s.v_no;
                    b.v_room_name = s.v_name;
                }

                b.v_item_type_no = type.v_no;
                b.v_item_type_name = type.v_name;

                if (o != null)
                {
                    b.i_operator_pk = o.pk;
                    b.v_operator_name = o.v_name;
                }
                // The operator fields above are filled from the caller's staff record.
                b.i_op_status = 1;
                b.t_place_order_time = DateTime.Now;

                // The CPYX and CPTC settings, and the order record when CPYX is on, are read again
                // for each goods in the list.
                base_bzq_parameter_setting jccsModel = ClockTelegraphManager.Instance.GetjccsModelByKey("CPYX", "BZQ");
                emp_staff_info salesman = o;

                // With CPYX set to "1", the salesman becomes the employee recorded on the order.
                // That employee, not the caller's staff, is then used as the salesman below.
                if (jccsModel != null && jccsModel.v_value == "1")
                {
                    // This lookup uses b.v_bills_no, so it relies on the hand or room branch above
                    // having set the bill number.
                    bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(b.v_bills_no);

                    if (orderModel != null && orderModel.i_yx_pk.HasValue)
                    {
                        salesman = EmployeeManager.Instance.GetEmployeeInfoModel(orderModel.i_yx_pk.Value);
                    }
                }

                jccsModel = ClockTelegraphManager.Instance.GetjccsModelByKey("CPTC", "BZQ");

                // Example: CPYX "1" with an order whose i_yx_pk is 7 gives employee 7 the
                // commission; with CPYX off it goes to o, and if o is null no salesman fields are
                // set. f_salesman_money is copied straight from the goods record.
                if (jccsModel != null && jccsModel.v_value == "1" && salesman != null)
                {
                    b.i_salesman_pk = salesman.pk;
                    b.v_salesman_no = salesman.v_no;
                    b.v_salesman_name = salesman.v_name;
                    b.f_salesman_money = goodsInfo.f_txy_tc_money;
                }

                // The order number mirrors the bill number.
                b.v_order_no = b.v_bills_no;
                // Any non-empty PREPAY_BK value turns voice broadcast off (0). An empty or missing
                // value turns it on (1).
                if (bSetting != null && !string.IsNullOrEmpty(bSetting.v_value))
                {
                    b.i_voice_broadcast = 0;
                }
                else
                {
                    b.i_voice_broadcast = 1;
                }

                // An item that fails to save is dropped: it adds nothing to error and is neither
                // returned nor announced.
                bool okFlage = BillsManager.Instance.AddPrestoreItem(b);
                if (okFlage)
                {
                    arrb.Add(b);
                }
            }

            // Notification and bill recalculation run only when at least one item was saved; the
            // out list is a separate copy of those items.
            if (arrb != null && arrb.Count > 0)
            {
                arrbby = arrb.ToList();
                //通知主程序列表添加信息
                if (ItemListDataDalegateMothod != null)
                { ItemListDataDalegateMothod(4, s, x, arrb, null); }

                // As in the field filling above, the hand card wins over the room when both are
                // given.
                if (x != null)
                {
                    ItemsComManager.Instance.calculateHandBillMoeny(x);
                }
                else if (s != null)
                {
                    ItemsComManager.Instance.calculateRoomBillMoeny(s);
                }
            }
        }


        /// <summary>
        /// 查询房间状态
        /// </summary>
        /// <param name="roomsStatus">房间状态列表</param>
        /// <returns></returns>
        public bool QueryRoomsStatus(out List<byte> roomsStatus)
        {
            // result turns true only when the room list has entries, so an empty or null list
            // returns false with an empty status list.
            bool result = false;

            roomsStatus = new List<byte>();

            try
            {
                // status is declared outside the loop, so a room whose i_status is not 0 to 4
                // repeats the previous room's code, or 0 for the first room. Example: i_status
                // values 1 and 7 give codes 2 and 2.
                byte status = 0;
                List<base_room_Info> llist = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModelList();

                if (llist != null && llist.Count > 0)
                {
                    result = true;
                    foreach (base_room_Info model in llist)
                    {
                        // Mapping: 0 and 4 become 1, 1 and 2 become 2, and 3 stays 3.
                        switch (model.i_status)
                        {
                            case 0: status = 1; break;
                            case 1: status = 2; break;
                            case 2: status = 2; break;
                            case 3: status = 3; break;
                            case 4: status = 1; break;
                        }

                        // One byte per room, in the order the room list returns them.
                        roomsStatus.Add(status);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception the list may already hold codes for earlier rooms; the caller
                // gets false, and only a fixed text is logged.
                result = false;
               
                string aa = "查询物品异常";
                SystemLogger.InsertLoggerToSystem("SmartBell", aa, 0);
            }
            return result;
        }

        /// <summary>
        /// 退房
        /// </summary>
        /// <param name="strDeviceID"></param>
        /// <param name="strDeviceIPAddress"></param>
        /// <param name="strBzCardID"></param>
        /// <param name="strKeRenCardID"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool ReturnRoom(string strDeviceID, string strDeviceIPAddress, string strBzCardID, string strKeRenCardID, out string error)
        {
            bool result = false;
            bool returnflage = false;
            string callBackInfo = "";

            // The placeholders are numbered out of order: the device ID follows the session label
            // and the IP follows the terminal label.
            callBackInfo = string.Format("进入退房服务端事件，会话ID={1}，终端IP= {0}  ", strDeviceIPAddress, strDeviceID);

            error = "";
            try
            {
                // A failed staff or room lookup returns false before any checkout, and the
                // lookup's text is both logged and returned as error.
                emp_staff_info staffInfo = getBzOperation(strBzCardID, ref callBackInfo, true);
                if (staffInfo == null)
                {
                    WriteLog(callBackInfo);
                    error = callBackInfo;
                    returnflage = false;
                    return returnflage;
                }

                //取房间号
                base_room_Info roomInfo = getBzqRoomInfo(strDeviceIPAddress,ref callBackInfo);

                //处理未找到包厢的异常
                if (roomInfo == null)
                {
                    WriteLog(callBackInfo);
                    error = callBackInfo;
                    returnflage = false;
                    return returnflage;
                }

                // While BaoZhongQiStringNum is nonzero nothing is checked out and false is
                // returned; error is set only for a hand card, otherwise it stays empty.
                if (BaoZhongQiStringNum != 0)
                {
                    if (isHnadInfo(strKeRenCardID))
                    {
                        callBackInfo = "当前不允许钟牌退房";
                        error = "当前不允许钟牌退房";
                        result = false;
                    }

                    returnflage = result;
                    return returnflage;
                }

                // isHnadInfo on the guest card chooses between checking out the hand card and
                // checking out the room found from the terminal IP.
                if (isHnadInfo(strKeRenCardID))
                {
                    base_hand_info handInfo = getHandInfo(strKeRenCardID, roomInfo, ref callBackInfo, staffInfo);

                    if (handInfo == null)
                    {
                        callBackInfo += "出错，钟牌为空";
                        WriteLog(callBackInfo);
                        error = "钟牌为空";
                        returnflage = result;
                        return returnflage;
                    }

                    callBackInfo += string.Format(" 钟牌:{0}", handInfo.v_name);

                    if (checkOutHandInfo(handInfo, callBackInfo))
                    {
                        result = true;
                        callBackInfo += " 退钟成功";
                    }
                }
                else
                {
                    // Any order money above this zero threshold blocks the room checkout.
                    decimal positive = 0;

                    //获取订单信息
                    bill_order_data orderInfo = BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);

                    // This failure and the money check below return false with error empty and
                    // without writing the log.
                    if (orderInfo == null)
                    {
                        callBackInfo += string.Format(" roominfo:{0}({1}) 出错，订单为空", roomInfo.v_name, roomInfo.v_no);
                        returnflage = result;
                        return returnflage;
                    }

                    // Example: f_dd_money 0 proceeds, while 0.01 stops the checkout.
                    if (roomInfo.f_dd_money > positive)
                    {
                        callBackInfo += string.Format(" roominfo:{0}({1}) 出错，订单费用不为0:{2}", roomInfo.v_name, roomInfo.v_no, roomInfo.f_dd_money);
                        returnflage = result;
                        return returnflage;
                    }

                    result = true;
                    callBackInfo += " 订单:" + roomInfo.v_dd_no;

                    // The room path reports success without checking the update result, while the
                    // hand path returns HandManager's update result.
                    checkOutRoomInfo(roomInfo);

                    callBackInfo += " 退房成功";
                }

                returnflage = result;
            }
            catch (Exception ex)
            {
                // error keeps whatever it held before the exception; the log gets the text
                // gathered so far plus a fixed suffix.
                result = false;

                callBackInfo += "查询物品异常";

                WriteLog(callBackInfo);
                returnflage = result;
            }

            return returnflage;
        }

        /// <summary>
        /// 报钟器退钟：零消费手牌的账单结账，手牌恢复空闲
        /// </summary>
        private bool checkOutHandInfo(base_hand_info handInfo, string callBackInfo)
        {
            // The order is closed while handInfo.v_dd_no still holds the bill number; clearing the
            // fields first would leave no number to look up.
            closeBillOrder(handInfo.v_dd_no);
            handInfo.i_status = 0;
            handInfo.v_dd_no = null;
            handInfo.f_dd_money = 0;
            handInfo.i_room_pk = 0;
            handInfo.v_room_no = null;
            handInfo.v_room_name = null;
            handInfo.t_deal_time = null;
            // The order is already closed even if this update fails; the update result becomes
            // ReturnRoom's result.
            bool ok = HandManager.Instance.UpdateHand(handInfo);
            // Because strings are passed by value, the success text that ReturnRoom appends after
            // this call is missing from this log entry.
            WriteLog(callBackInfo);
            return ok;
        }

        /// <summary>
        /// 报钟器退房：零消费房台的账单结账，房台恢复空闲（需打扫的房台为待清洁）
        /// </summary>
        private void checkOutRoomInfo(base_room_Info roomInfo)
        {
            // As with the hand card, the order is closed before v_dd_no is cleared further down.
            closeBillOrder(roomInfo.v_dd_no);
            roomInfo.f_sp_money = 0;
            roomInfo.f_room_money = 0;
            roomInfo.i_jfgz_pk = 0;
            roomInfo.i_jfgz_pk_wait = 0;
            roomInfo.v_jfgz_name = null;
            roomInfo.i_jfsc = 0;
            roomInfo.i_ztjf = 0;
            roomInfo.i_ztsc = 0;
            roomInfo.i_fwf_ztsc = 0;
            roomInfo.f_dd_money = 0;
            roomInfo.f_yf_money = 0;
            roomInfo.i_people = 0;
            roomInfo.i_zhuanzhang = 0;
            // Example: i_qingsao 1 leaves the room at status 3; any other value sets 0.
            roomInfo.i_status = roomInfo.i_qingsao == 1 ? 3 : 0;
            roomInfo.i_op_type = 0;
            roomInfo.i_op_status = 0;
            roomInfo.f_fwf_money = 0;
            roomInfo.i_tzjfsc = 0;
            roomInfo.f_kt_room_money = 0;
            roomInfo.f_guest_room_money = 0;
            roomInfo.v_dd_no = null;
            RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);
            // The delegate is called with code 0 and the reset room; the purchase path uses code
            // 4.
            if (ItemListDataDalegateMothod != null)
            {
                ItemListDataDalegateMothod(0, roomInfo, null, null, null);
            }
        }

        private void closeBillOrder(string billNo)
        {
            // An unknown bill number changes nothing.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(billNo);
            if (order != null)
            {
                // Sets status 1 and stamps the pay time without looking at any money; balance
                // checks are left to the callers.
                order.i_status = 1;
                order.t_pay_time = DateTime.Now;
                BillsManager.Instance.UpdateBillOrderData(order);
            }
        }
    }
}
