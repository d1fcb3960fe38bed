namespace ElmeVia.Modules.HandManagers
{
    using System.Collections.Generic;

    using GarviTro;
    using GarviTro.BLL.BillsManagement;

    /// <summary>
    /// 手牌管理
    /// </summary>
    public partial class HandInfoManager
    {
        /// <summary>
        /// 手牌单据清理时的信息提示
        /// </summary>
        /// <param name="handInfoModel">手牌信息实体</param>
        /// <param name="meessage">信息提示</param>
        /// <returns>ture:可正常操作,false:不可操作</returns>
        public static bool IsHandClearBillMessage(GarviTro.base_hand_info handInfoModel, ref string meessage)
        {
            bool result = false;

            meessage = "";

            if (handInfoModel == null)
            {
                meessage = "手牌信息为空,不能清理单据";

                return result;
            }

            //如果手牌将要清理单据，则检测未已退房的手牌才能清理单据
            if (handInfoModel.i_status != 1)
            {
                meessage = "当前手牌正在清理中,请先取消清理";

                return result;
            }

            var billProduct = GarviTro.BLL.BillsManagement.BillsManager.Instance;

            GarviTro.bill_order_data billOrderDataModel = ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).GetBillOrderDataModel(handInfoModel.v_dd_no);

            // With no bill for the card's v_dd_no the deposit and prestore checks are skipped and
            // only the coupon check applies.
            if (billOrderDataModel != null)
            {
                //检测单据押金
                decimal? deposit = billOrderDataModel.f_deposit_money;
                // A null deposit compares as false, so a bill with no deposit value may still be
                // cleared; only a positive amount blocks it.
                if (deposit > 0)
                {
                    meessage = "账单已存在押金不允许清理单据";

                    return result;
                }

                //检测单据预存项目状态
                if (billOrderDataModel.i_leave_order == 1)
                {
                    meessage = "账单已预存后离店项目使用,不允许清理单据";
                    return result;
                }
            }

            //检测单据券验证状态
            List<GarviTro.bill_coupon_verification_record> bill_Coupons
              = ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).GetCouponVerificationByDdNoList(handInfoModel.v_dd_no, 0);

            // Any coupon verification record on the bill blocks clearing; a null or empty list
            // lets it proceed.
            if (bill_Coupons != null && bill_Coupons.Count > 0)
            {
                meessage = "账单已存在券不允许清理单据";

                return result;
            }

            result = true;

            return result;
        }

        /// <summary>
        /// 手牌单据清理操作
        /// </summary>
        /// <param name="handInfoModel">手牌信息</param>
        public static void ClearHandBillOperate(
            ref GarviTro.base_hand_info handInfoModel)
        {
            string operateMsg = string.Format("{0},单据清理,ddNo:{1},gl_no:{2} money:{3:f2},清理历史手牌信息:{4}",
                ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name
                , handInfoModel.v_dd_no
                , handInfoModel.v_zuhao_no
                , handInfoModel.f_dd_money
                , handInfoModel.pk);

            ElmeVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("HandInfoManager_ClearHandBillOperate", operateMsg, 0);

            var billProduct = GarviTro.BLL.BillsManagement.BillsManager.Instance;

            //退预存项目的提成人员
            var prestoreItems = ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).GetPrestoreItemsDDModel(handInfoModel.v_dd_no, false);
            // Staff commissions are reversed before the bill's prestore items are deleted further
            // down, because each item is still needed here to find its staff; i_item_emp_serve
            // must have a value or .Value throws.
            if (prestoreItems != null && prestoreItems.Count > 0)
            {
                foreach (var item in prestoreItems)
                {
                    List<GarviTro.emp_staff_info> emps = ElmeVia.Modules.ItemsManager.ItemsComManager.tuiPrestoreEmployee(item);

                    ElmeVia.Modules.ItemsManager.ItemsComManager.updateStateEmployees(emps, item, null, item.i_item_emp_serve.Value);
                }
            }

            //获得账单信息
            GarviTro.bill_order_data billOrderDataModel =
                ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).GetBillOrderDataModel(handInfoModel.v_dd_no);

            // Stock sales are adjusted by -1 to reverse them, and goods/item details are cleared
            // only when a bill exists for the card's v_dd_no; prestore items are deleted even when
            // no bill is found.
            if (billOrderDataModel != null)
            {
                ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).UpdateBillGoodsPORSales(
                    billOrderDataModel,
                    -1);

                ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).ClearBillGcoItemOrderDetail(billOrderDataModel);
            }

            ((GarviTro.BLL.BillsManagement.BillsManager)billProduct).DeletePrestoreItem(handInfoModel.v_dd_no);

            //清理房间开台手牌资料
            GarviTro.base_room_Info roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(System.Convert.ToInt32(handInfoModel.i_room_pk));
            if (roomModel == null)
                return;

            // Only a room whose v_hand_key is exactly the empty string is cleared; a room still
            // holding any card key, or a null v_hand_key, returns here and leaves shared rooms,
            // room card data and history untouched.
            if (roomModel.v_hand_key != "")
                return;

            //清理手牌房间占用信息
            if (roomModel.i_op_status == 1)
            {
                // With i_op_status 1 every room sharing this room's v_gl_no is released: status
                // back to 0 and group number nulled, each saved one by one.
                List<GarviTro.base_room_Info> list_room = ((GarviTro.BLL.BaseDataManagement.RoomInfoManager)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance).getCzzlLBListByGLNo(roomModel.v_gl_no);

                if (list_room != null && list_room.Count > 0)
                {
                    foreach (GarviTro.base_room_Info roomItem in list_room)
                    {
                        //恢复共用房间的状态,占用中的房间恢复为可点击状态
                        roomItem.i_op_status = 0;

                        roomItem.v_gl_no = null;

                        //修改共用房间的使用状态
                        ((GarviTro.BLL.BaseDataManagement.RoomInfoManager)GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance).UpdateRoomInfo(roomItem);
                    }
                }
            }

            // Room card data and the history card row are cleared after the shared rooms are
            // released, since the release above reads roomModel.v_gl_no.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.ClearRoomHandInfo(roomModel);

            //清理历史手牌表
            ((GarviTro.BLL.BaseDataManagement.HandManager)GarviTro.BLL.BaseDataManagement.HandManager.Instance).ClearHistoryHandInfo(roomModel.pk);
        }

        /// <summary>
        /// 检测手牌是否可以挂牌
        /// </summary>
        /// <param name="strHandNo">空牌桌牌号</param>
        /// <param name="strNowHandNo">手牌号码</param>
        /// <param name="oldhandInfoModel">空牌桌的手牌信息实体</param>
        /// <param name="nowHandInfoModel">操作的手牌信息实体</param>
        /// <param name="message">提示信息</param>
        /// <returns></returns>
        public static bool IsReplaceHandMessage(
            string strHandNo,
            string strNowHandNo,
            ref GarviTro.base_hand_info oldhandInfoModel,
            ref GarviTro.base_hand_info nowHandInfoModel,
            ref string message)
        {
            bool result = false;
            message = "";

            // The source card must exist with i_status 1, and the target must exist, have i_status
            // 0 and not be disabled (i_disable 1); both ref models are replaced by fresh lookups
            // even when a check fails.
            oldhandInfoModel = (GarviTro.base_hand_info)GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo(strHandNo);

            if (oldhandInfoModel == null)
            {
                message = "空牌桌的手牌为空,不能操作挂牌";
                return result;
            }

            if (oldhandInfoModel.i_status != 1)
            {
                message = "空牌桌的手牌不是未结算状态,不能操作挂牌";
                return result;
            }

            nowHandInfoModel = (GarviTro.base_hand_info)GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandInfoModelByNo(strNowHandNo);

            if (nowHandInfoModel == null)
            {
                message = "操作的手牌为空,不能操作挂牌";
                return result;
            }

            if (nowHandInfoModel.i_status != 0)
            {
                message = "目标牌号会员状态错误,请确保目标牌号是空闲状态可以操作挂牌";
                return result;
            }

            if (nowHandInfoModel.i_disable == 1)
            {
                message = "当前手牌已经被冻结不能取消冻结";
                return result;
            }

            result = true;
            return result;
        }

        /// <summary>
        /// 挂牌信息操作
        /// </summary>
        /// <param name="oldHandInfoModel">来源手牌信息</param>
        /// <param name="newHandInfoModel">操作手牌信息</param>
        public static void ReplaceHandInfo(
            ref GarviTro.base_hand_info oldHandInfoModel,
            ref GarviTro.base_hand_info newHandInfoModel)
        {
            // Bill, room, timing and member fields are copied so the target carries the source's
            // open bill; the source card itself is not reset here.
            newHandInfoModel.t_deal_time = oldHandInfoModel.t_deal_time;
            newHandInfoModel.i_status = oldHandInfoModel.i_status;
            newHandInfoModel.f_dd_money = oldHandInfoModel.f_dd_money;
            newHandInfoModel.f_room_money = oldHandInfoModel.f_room_money;
            newHandInfoModel.i_room_pk = oldHandInfoModel.i_room_pk;
            newHandInfoModel.f_fwf_money = oldHandInfoModel.f_fwf_money;
            newHandInfoModel.f_sp_money = oldHandInfoModel.f_sp_money;

            newHandInfoModel.t_zanting_time = oldHandInfoModel.t_zanting_time;
            newHandInfoModel.i_jfgz_pk = oldHandInfoModel.i_jfgz_pk;
            newHandInfoModel.i_ztjf = oldHandInfoModel.i_ztjf;
            newHandInfoModel.i_ztsc = oldHandInfoModel.i_ztsc;
            newHandInfoModel.i_jfsc = oldHandInfoModel.i_jfsc;
            newHandInfoModel.i_fwf_ztsc = oldHandInfoModel.i_fwf_ztsc;

            // v_dd_no and v_zuhao_no move with the bill, so later lookups by bill number or group
            // find the target card.
            newHandInfoModel.v_dd_no = oldHandInfoModel.v_dd_no;
            newHandInfoModel.v_zuhao_no = oldHandInfoModel.v_zuhao_no;
        }

        /// <summary>
        ///  检测手牌是否可以组牌/脱离
        /// </summary>
        /// <param name="handInfoModel">可以操作的手牌基本信息</param>
        /// <param name="handGroupNo">目标组合手牌号</param>
        /// <param name="message">信息</param>
        /// <returns></returns>
        public static bool IsGroupHandCardMessage(
            GarviTro.base_hand_info handInfoModel,
            string handGroupNo,
            out string message)
        {
            GarviTro.bill_order_data billOrderDataModel;

            message = "";

            // A null card and a card whose i_status is not 1 get the same message, since only
            // settled cards may be grouped or ungrouped.
            if (handInfoModel == null)
            {
                message = "只有结算牌可以操作组牌/脱离";
                return false;
            }

            if (handInfoModel.i_status != 1)
            {
                message = "只有结算牌可以操作组牌/脱离";
                return false;
            }

            billOrderDataModel = ((GarviTro.BLL.BillsManagement.BillsManager)GarviTro.BLL.BillsManagement.BillsManager.Instance).GetBillOrderDataModel(handInfoModel.v_dd_no);

            if (billOrderDataModel != null)
            {
                // A bill under second checkout (i_recheckout 1) must have that undone first; a
                // missing bill skips this check.
                if (billOrderDataModel.i_recheckout == 1)
                {
                    message = "当前挂牌账单是二次结账,请先撤销二次结账";
                    return false;
                }
            }

            // A card cannot be grouped with or removed from its own group: equal v_zuhao_no and
            // target number are refused, and a null v_zuhao_no with a null target also counts as
            // equal.
            if (handInfoModel.v_zuhao_no == handGroupNo)
            {
                message = "不能组/脱离自已";
                return false;
            }

            return true;
        }

        /// <summary>
        ///  检测手牌是否已经脱组完成
        /// </summary>
        /// <param name="handInfoModel">可以操作的手牌基本信息</param>
        /// <param name="message">信息</param>
        /// <returns></returns>
        public static bool IsNotGroupHandCardMessage(
            GarviTro.base_hand_info handInfoModel,
            out string message)
        {
            // Same checks as the grouping check but without the bill and self-group checks;
            // message is set on every path because it is an out parameter.
            if (handInfoModel == null)
            {
                message = "只有结算牌可以操作组牌/脱离";
                return false;
            }

            int? nowStatus = handInfoModel.i_status;

            if (nowStatus != 1)
            {
                message = "只有结算牌可以操作组牌/脱离";
                return false;
            }

            message = "";
            return true;
        }
    }
}
