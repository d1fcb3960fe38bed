/*
 * Builds the records a member order produces at checkout: time-item detail rows, employee
 * commission records, and the reset of a room after checkout. orderMemberDeductionTimes matches
 * order items against the member's time-item data and fills the ref header record when it creates
 * one. A caller that passes null gets a header back only if some item matched.
 * generateEmpCommissionRecord turns each client commission entry into a record for a known
 * employee. dealSingleRoomInfoOperation removes the devices linked to a room, then resets the
 * table using the order's shift.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BathCenterLineUpManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
        /// <summary>
        /// 会员订单中的时件充值明细项目
        /// </summary>
        /// <param name="ccxfModel">充值记录</param>
        /// <param name="webModelParam">客户端参数</param>
        /// <param name="billItemList">订单详情</param>
        /// <param name="ddModel">订单基本信息</param>
        /// <returns></returns>
        public static List<mem_recharge_time_detail_record> orderMemberDeductionTimes(ref mem_recharge_time_record ccxfModel, WebChectoutInfoParam webModelParam, List<bill_order_item> billItemList, bill_order_data ddModel, mem_data zlModel)
        {
            //判断是否存在时件充值
            if (webModelParam == null || webModelParam.orderGoodsDetail == null)
            {
                // Returns null, not an empty list, when the client sent no goods detail, so
                // callers must check for null. The loop below is driven by billItemList, not by
                // orderGoodsDetail.
                return null;
            }

            // Holds one detail row for each order item that matched an entry in the member's
            // time-item data.
            List<mem_recharge_time_detail_record> ls_czList = new List<mem_recharge_time_detail_record>();

            //记录时件日志
            string logDetail = "";
            //计算总次数(主要为了知道到底是增加次数还是减少次数)
            int totalCount = 0;

            //先获取物品的时间类型
            List<mem_items_time_data> timeDatas = MemberProfileManager.Instance.GetMemModelListItemsTimeData(ddModel.v_member_no);

            //再一次验证当前添加的是否存在时件数据
            foreach (var g in billItemList)
            {
                // Only items with order item type 1 or 3 are considered; every other type is
                // skipped.
                if (g.i_order_item_type == 1 || g.i_order_item_type == 3)
                {
                    mem_items_time_data timeModel = null;

                    // The goods type chooses the match rule. Type 0 needs a time entry with i_type
                    // 1, type 2 needs i_type 2, and type 1 accepts any i_type with the same goods
                    // number. Any other goods type leaves timeModel null, so the item is ignored.
                    if (g.i_goods_type == 0)
                    {
                        timeModel = timeDatas.FirstOrDefault(p => p.v_good_no == g.v_goods_no && p.i_type == 1);
                    }
                    else if (g.i_goods_type == 1)
                    {
                        timeModel = timeDatas.FirstOrDefault(p => p.v_good_no == g.v_goods_no);
                    }
                    else if (g.i_goods_type == 2)
                    {
                        timeModel = timeDatas.FirstOrDefault(p => p.v_good_no == g.v_goods_no && p.i_type == 2);
                    }

                    //说明是时件
                    if (timeModel != null)
                    {
                        // Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                        // A negative amount lowers the running total, which marks times being
                        // returned rather than recharged.
                        totalCount = totalCount + Convert.ToInt32(g.f_amount);

                        //如果是第一次，则需要创建总的记录表，并且将次数明细表一起创建了
                        if (ccxfModel == null)
                        {
                            // The header is built once per call and only when the caller passed
                            // null; a header the caller supplies is kept as is. Because the
                            // parameter is ref, the caller receives the new header.
                            ccxfModel = new mem_recharge_time_record();
                            ccxfModel.i_operator_pk = ddModel.i_checkout_pk;
                            ccxfModel.i_type = 1;
                            ccxfModel.t_pay_time = DateTime.Now;
                            ccxfModel.v_card_no = ddModel.v_member_card;
                            if (zlModel != null)
                            {
                                ccxfModel.v_hy_lx_name = zlModel.v_hy_lx_name;
                                ccxfModel.v_hy_lx_no = zlModel.v_hy_lx_no;
                            }
                            ccxfModel.v_hy_name = ddModel.v_member_name;
                            ccxfModel.v_hy_no = ddModel.v_member_no;
                            ccxfModel.v_dd_no = ddModel.v_no;
                            // The shift fields stay unset when there is no current shift.
                            var shiftModel = PublicVariables.CurrentShiftModel;
                            if (shiftModel != null)
                            {
                                ccxfModel.i_jb_pk = shiftModel.pk;
                                ccxfModel.v_jb_name = shiftModel.v_jiaoban_name;
                            }
                        }

                        var czModel = new mem_recharge_time_detail_record();
                        czModel.v_good_no = timeModel.v_good_no;
                        czModel.i_good_pk = g.i_goods_pk;
                        czModel.i_good_time = Convert.ToInt32(g.f_amount);
                        czModel.i_operator_pk = ddModel.i_checkout_pk;
                        czModel.t_create_time = DateTime.Now;
                        czModel.v_card_no = ddModel.v_member_card;
                        czModel.v_good_name = g.v_goods_name;
                        czModel.v_hy_no = ddModel.v_member_no;
                        czModel.v_mem_name = ddModel.v_member_name;
                        czModel.v_operator_name = ddModel.v_checkout_name;
                        czModel.i_type = timeModel.i_type;
                        czModel.i_operation_type = 1;
                        // Copies the header's pk as it is at this moment; this method assigns no
                        // key to a header it has just created.
                        czModel.i_correlate_pk = ccxfModel.pk;
                        // Stores the member's total for this entry as read from the time-item data
                        // fetched at the start of the call.
                        czModel.i_now_total_time = timeModel.i_total_time;
                        ls_czList.Add(czModel);
                        //记录时件充值日志
                        logDetail = logDetail + "，充值" + g.v_goods_name + "\"" + Convert.ToInt32(g.f_amount) + "\"次";

                        //如果存在时件退回，则记录退回的次数
                        if (totalCount < 0)
                        {
                            // Once the running total is negative, each later matched item appends
                            // the return text too, and i_type 2 entries get the consumption label
                            // first. Amounts -1 then +3 append it after the first item only,
                            // because the total is then -1 and afterwards 2.
                            if (timeModel.i_type == 2)
                            {
                                logDetail = logDetail + "，时件消费" + timeModel.v_good_name + "";
                            }
                            logDetail = logDetail + "退回\"" + timeModel.i_total_time + "\"次";
                        }

                        // Writes one system log entry per matched item, whatever the sign of its
                        // amount.
                        var content = String.Format("操作员：{0}，充值单号:{1}，会员:{2}，编号:{3}，充值项目：{4}，数量：{5}", ddModel.v_checkout_name, ccxfModel.v_dd_no, ccxfModel.v_hy_name, ccxfModel.v_hy_no, czModel.v_good_name, czModel.i_good_time);
                        SystemLogger.InsertLoggerToSystem("会员充值", content, eumLogLeval.manager);
                    }
                }
            }
            // The summary log is written only when the net total of all matched items is negative.
            // For example, -2 and +1 give -1 and are logged, while +2 and -1 give 1 and are not.
            if (totalCount < 0)
            {
                SystemLogger.InsertLoggerToSystem("会员充值", logDetail, eumLogLeval.manager);
                if (!String.IsNullOrEmpty(logDetail) && logDetail.Length > 250)
                {
                    logDetail = logDetail.Substring(0, 250);
                }
            }
            // Returns an empty list, not null, when no item matched a time entry.
            return ls_czList;
        }

        /// <summary>
        /// 生成提成项目
        /// </summary>
        /// <param name="webModel"></param>
        /// <param name="ddModel"></param>
        /// <param name="billItemList"></param>
        /// <returns></returns>
        private static List<emp_commission_record> generateEmpCommissionRecord(object webModel, object ddModel, List<bill_order_item> billItemList)
        {
            // This list is returned empty when there is nothing to convert, including when no
            // employee matches.
            List<emp_commission_record> commissionRecordList = new List<emp_commission_record>();
            try
            {

                //获取工号列表
                var empList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);
                // A null employee list becomes an empty one, so no entry finds its employee and
                // the result stays empty.
                if (empList == null)
                {
                    empList = new List<emp_staff_info>();
                }

                //首先判断这个值是否存在
                if (webModel == null || ((WebChectoutInfoParam)webModel).empCommissionDetail == null)
                {
                    // Returns before the loop when the client parameter or its commission detail
                    // is missing, even though the employee list has already been fetched.
                    return commissionRecordList;
                }
                emp_commission_record commissionModel = null;
                emp_staff_info empStaffModel = null;
                bill_order_item billItem = null;
                //开始进行循环
                foreach (var item in ((WebChectoutInfoParam)webModel).empCommissionDetail)
                {
                    // An entry whose staffNo matches no employee is dropped without notice. If
                    // several employees share a number, the first one is used.
                    empStaffModel = empList.FirstOrDefault(p => p.v_no == item.staffNo);
                    if (empStaffModel != null)
                    {
                        //查询消费项目，这个因为这样作了防呆处理，因此，项目是否也得进行查询。
                        billItem = billItemList.FirstOrDefault(p => p.v_goods_no == item.goodsNo && p.i_type_pk == item.itemType);

                        //获取项目
                        commissionModel = new emp_commission_record();
                        commissionModel.v_dd_no = ((bill_order_data)ddModel).v_no;//l_type=2时是交班单号
                        commissionModel.i_delete = 0;
                        // The client's numeric fields arrive as strings and are parsed with the
                        // ConvertStringToInt and ConvertStringToDecimal extensions.
                        commissionModel.i_operation_type = item.operationType.ConvertStringToInt();
                        if (billItem != null)
                        {
                            commissionModel.i_goods_pk = billItem.i_goods_pk;
                            commissionModel.i_item_type = billItem.i_type_pk;//i_type=2时这个字段表面类型(0:结服务人员;1:附加收款;   2:强退现金结算;   3:会员充值;   4:会员退款;   5:会员扣款;   6：增加时间)
                        }
                        commissionModel.v_hand_no = item.handNo;
                        commissionModel.v_goods_name = item.goodsName;
                        commissionModel.i_good_type = item.goodType.ConvertStringToInt();//消费类型(0: 套餐;1:物品)
                        commissionModel.i_operator_pk = ((bill_order_data)ddModel).i_checkout_pk;
                        commissionModel.v_operator_name = ((bill_order_data)ddModel).v_checkout_name;
                        commissionModel.t_create_time = DateTime.Now;
                        commissionModel.v_staff_name = empStaffModel.v_name;
                        commissionModel.v_staff_no = empStaffModel.v_no;
                        commissionModel.i_staff_pk = empStaffModel.pk;
                        commissionModel.i_commission_kind = item.commissionKind.ConvertStringToInt();//提成方式(1,2,3,4)
                        commissionModel.i_commission_rate = item.commissionRate.ConvertStringToInt();
                        commissionModel.f_commission_money = item.commissionMoney.ConvertStringToDecimal();
                        commissionModel.f_commission_rate_money = item.commissionRateMoney.ConvertStringToDecimal();
                        commissionModel.v_guid = item.itemKey;//项目用于区分重复项目
                        commissionModel.f_goods_amount = item.goodsAmount.ConvertStringToDecimal();
                        commissionModel.f_goods_money = item.goodsMoney.ConvertStringToDecimal();
                        commissionModel.f_goods_total_money = item.goodsTotalMoney.ConvertStringToDecimal();
                        commissionModel.v_duty_name = empStaffModel.v_duty_name;
                        commissionModel.i_duty_pk = empStaffModel.i_duty_pk;
                        commissionModel.i_commission_type = item.commissionType.ConvertStringToInt();
                        commissionModel.i_deduct_cost = 0;
                        commissionModel.i_add_clock_flag = item.addClockFlag.ConvertStringToInt();
                        // Member fields are copied only when the entry carries a member number;
                        // the member pk comes from the order, not from the entry.
                        if (!string.IsNullOrEmpty(item.memNo))
                        {
                            commissionModel.v_mem_name = item.memName;
                            commissionModel.v_mem_no = item.memNo;
                            commissionModel.v_mem_type_name = item.memTypeName;
                            commissionModel.v_mem_type_no = item.memTypeNo;
                            commissionModel.i_mem_pk = ((bill_order_data)ddModel).i_member_pk;
                        }
                        else
                        {
                            commissionModel.v_mem_name = "非会员";
                        }
                        commissionModel.f_money = item.money.ConvertStringToDecimal();
                        commissionModel.i_commission_way = item.commissionWay.ConvertStringToInt();
                        commissionRecordList.Add(commissionModel);
                    }
                }
            }
            catch { throw; };
            return commissionRecordList;
        }

        /// <summary>
        /// 订单操作房间
        /// </summary>
        /// <param name="roomModel"></param>
        /// <param name="ddModel"></param>
        /// <param name="userModel"></param>
        private static void dealSingleRoomInfoOperation(object roomModel, object ddModel, object userModel)
        {
            //判断房间是否为空
            if (roomModel != null)
            {
                //清理上面的设备
                var ruzuList = new RoomInfoManager().getCzzlLBListByGLNo(((base_room_Info)roomModel).v_no);
                // With a null room the whole method does nothing. Otherwise only the linked
                // entries with goods type 1 are treated as devices to clear.
                List<base_room_Info> czsbList = null;
                if (ruzuList != null && ruzuList.Count > 0)
                {
                    czsbList = ruzuList.FindAll(p => p.i_goods_type == 1);
                }
                else
                {
                    czsbList = new List<base_room_Info>();
                }
                if (czsbList != null && czsbList.Count > 0)
                {
                    foreach (var item in czsbList)
                    {
                        // Each device record is deleted first, and its in-memory status fields are
                        // then reset on the same object.
                        RoomInfoManager.Instance.DeleteRoomInfoByNo(item);
                        item.i_op_status = 0;
                        item.i_op_type = 0;
                        item.v_guest_room_no = null;
                        item.i_op_status = 0;
                    }
                }
                // Runs whether or not any device was found. It needs the order to carry a shift
                // key, because .Value on an empty Nullable throws InvalidOperationException.
                LogicDataManager.Instance.InitTableInfo((base_room_Info)roomModel, (base_user_account)userModel, ((bill_order_data)ddModel).i_shift_pk.Value, "");
            }
        }
    }


}
