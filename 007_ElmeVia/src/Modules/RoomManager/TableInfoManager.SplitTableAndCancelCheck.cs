/*
 * Resets grouped rooms back to an idle state, and decides whether a room may be cancelled.
 * SeparateUsingSelectTable branches on the room's i_op_status. For 1 it loads every room matching
 * a group key and resets each one; for 2 it resets only the given room. It then writes a text log
 * and a system log entry under PublicVariables.CurrentUser. IsCancelRoomMessage runs ordered
 * checks against the room, its hand records and its order v_dd_no, and reports the first failing
 * reason through message.
 */
using System.Collections.Generic;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.RoomManager
{
    public partial class TableInfoManager
    {
        #region 拆台

        /// <summary>
        /// 拆台
        /// </summary>
        /// <param name="roomInfo"></param>
        public static void SeparateUsingSelectTable(base_room_Info roomInfo)
        {

            string orderLog = string.Empty;
            string message = string.Empty;

            // A null room or one with i_op_status 0 returns here, before anything is logged.
            if (roomInfo == null)
            {
                return;
            }

            if (roomInfo.i_op_status == 0)
            {
                return;
            }

            message = string.Format("房间{0}开始拆台", roomInfo.v_no);
            QuaviNex.Log.LogHelper.WriteLog(typeof(TableInfoManager), message);

            if (roomInfo.i_op_status == 1)
            {
                List<base_room_Info> roomlist = null;
                // When v_gl_no is empty, the room's own v_no is used as the lookup key instead.
                if (string.IsNullOrEmpty(roomInfo.v_gl_no))
                {
                    roomlist = new GarviTro.BLL.BaseDataManagement.RoomInfoManager().getCzzlLBListByGLNo(roomInfo.v_no);
                }
                else
                {
                    roomlist = new GarviTro.BLL.BaseDataManagement.RoomInfoManager().getCzzlLBListByGLNo(roomInfo.v_gl_no);
                }

                if (roomlist != null && roomlist.Count > 0)
                {
                    foreach (base_room_Info walk in roomlist)
                    {
                        // Clearing v_gl_no together with both status fields puts each matched room
                        // back to the state that the early return above skips.
                        walk.v_gl_no = null;
                        walk.i_op_status = 0;
                        walk.i_op_type = 0;
                        // Each room is saved by its own UpdateRoomInfo call, so if one fails
                        // midway, rooms before it stay reset.
                        new GarviTro.BLL.BaseDataManagement.RoomInfoManager().UpdateRoomInfo(walk);
                    }
                }
            }
            else if (roomInfo.i_op_status == 2)
            {
                // Only this room is reset. For any i_op_status other than 1 or 2, nothing is
                // updated, yet the completion logs below are still written.
                roomInfo.v_gl_no = null;
                roomInfo.i_op_status = 0;
                roomInfo.i_op_type = 0;
                new GarviTro.BLL.BaseDataManagement.RoomInfoManager().UpdateRoomInfo(roomInfo);
            }

            message = string.Format("房间{0}拆台完成", roomInfo.v_no);
            QuaviNex.Log.LogHelper.WriteLog(typeof(TableInfoManager), message);

            // The placeholders are swapped on purpose: {3} puts v_name after 房间, and {2} puts v_no
            // in the brackets, for example 房间A[101].
            orderLog = string.Format("{0}({1}) ====> 房间{3}[{2}]拆台！", PublicVariables.CurrentUser.v_no, PublicVariables.CurrentUser.v_name, roomInfo.v_no, roomInfo.v_name);
            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("拆台", orderLog, 0);
        }

        #endregion
        #region 房台消息

        /// <summary>
        /// 获取弹出小窗口时的消息内容
        /// </summary>
        /// <param name="roomInfoModel"></param>
        /// <returns></returns>
        public static bool IsCancelRoomMessage(base_room_Info roomInfoModel, out string message)
        {
            // An empty message is what a passing check returns alongside true.
            message = "";

            if (roomInfoModel == null)
            {
                message = "房间信息不存在！";
                return false;
            }

            // i_status 0 blocks the cancel with a "settle the bill first" message.
            if (roomInfoModel.i_status == 0)
            {
                message = "请先结账！";
                return false;
            }

            List<base_hand_info> handList = new HandManager().GetRoomPkHandInfoModelList(roomInfoModel.pk);
            if (handList != null && handList.Count > 0)
            {
                message = "房间存在未结账手牌,不允许退台！";
                return false;
            }

            // With no order for v_dd_no, the room passes without the deposit, fee, coupon or
            // timing checks.
            bill_order_data order = BillsManager.Instance.GetBillOrderDataModel(roomInfoModel.v_dd_no);
            if (order == null)
            {
                return true;
            }

            // This list is fetched here but tested only near the end, so the money checks decide
            // the message first.
            List<bill_order_emp_time_rules> botimeList = new BillOrderEmpTimeRuleManager().GetBillOrderEmpTimeRuleList(roomInfoModel.v_dd_no);

            // GetValueOrDefault turns a null amount into 0, so only a positive value blocks.
            decimal? order_ys_money = order.f_deposit_money;
            if (order_ys_money.GetValueOrDefault() > 0)
            {
                message = "全场存在未结账押金单存在,不允许退台！";
                return false;
            }

            if (order.i_recheckout == 1)
            {
                message = "存在未结账再来结账单,不能退台！";
                return false;
            }

            List<bill_coupon_verification_record> couponList = new BillsManager().GetCouponVerificationByDdNoList(roomInfoModel.v_dd_no, 0);

            List<bill_prestore_item> prestoreList = new BillsManager().GetPrestoreItemsDDModel(order.v_no, false);
            if (prestoreList != null && prestoreList.Count > 0)
            {
                message = "存在预打的菜单,不允许退台！";
                return false;
            }

            order_ys_money = order.f_fwf_money;
            if (order_ys_money.GetValueOrDefault() > 0)
            {
                message = "房间存在服务费或房费,不允许退台！";
                return false;
            }

            order_ys_money = order.f_room_money;
            if (order_ys_money.GetValueOrDefault() > 0)
            {
                message = "房间存在服务费或房费,不允许退台！";
                return false;
            }

            // Unlike the other amounts, this one is read from the room and not from the order.
            order_ys_money = roomInfoModel.f_kt_room_money;
            if (order_ys_money.GetValueOrDefault() > 0)
            {
                message = "房间有开台金额,清先退开台金额！";
                return false;
            }

            if (botimeList != null && botimeList.Count > 0)
            {
                message = "存在计时点钟暂停计时,不允许退台！";
                return false;
            }

            // Coupon records loaded with flag 0 are checked last. Any one of them blocks the
            // cancel.
            if (couponList != null && couponList.Count > 0)
            {
                message = "存在未结算团购券,不允许退台！";
                return false;
            }

            return true;
        }

        #endregion
    }
}
