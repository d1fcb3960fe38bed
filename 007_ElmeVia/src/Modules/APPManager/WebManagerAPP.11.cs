/*
 * Turns queued web reservation requests into stored reservations with item rows, checks whether a
 * stored reservation can still be used, and polls the request queue on a timer. A DispatcherTimer,
 * created once while the web service is connected, starts a background task every six hours. That
 * task reads pending requests through Log.YInstance and raises ReservationModelClassReceiveEvent
 * for each one. MQWebReservation builds a base_reservation_info from one request and inserts it,
 * then inserts an item row for each recognised goods or service entry. It then updates the header
 * and deletes the request by its number through the same Log.YInstance object. IsReservationStatus
 * maps a stored reservation's status to a usable flag and a message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.Login;
using VallaNia;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        #region 预定处理
        /// <summary>
        /// 网页预定
        /// </summary>
        /// <param name="dataInfo">预订实体</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void MQWebReservation(Models.Model.APPManagerParameter.ReservationModelClass dataInfo)
        {
            string message = "";
            base_reservation_info reservationInfo = null;
            // The request's yyNo is the duplicate key. A reservation already stored under that
            // number ends the method here, before the queued request is deleted at the end.
            reservationInfo = BaseReservationInfoManager.Instance.GetBaseReservationInfo(dataInfo.yyNo);
            if (reservationInfo != null)
            {
                return;
            }
            reservationInfo = new base_reservation_info();

            reservationInfo.yyh = dataInfo.yyNo;

            //基础预定信息
            #region 基础预定信息
            //客户名	
            reservationInfo.cust_name = dataInfo.name;

            //手机号码	
            reservationInfo.cust_tel = dataInfo.phone;

            //人数
            reservationInfo.i_people = Convert.ToInt32(dataInfo.people);

            //录单时间	
            reservationInfo.t_create_time = DateTime.Now;

            //预到时间	
            reservationInfo.t_yd_time = Convert.ToDateTime(dataInfo.ddTime);

            //提前预离	
            reservationInfo.i_tqylfz = Convert.ToInt32(dataInfo.tqyl);

            //预计分钟	
            reservationInfo.i_ycfz = Convert.ToInt32(dataInfo.reserveTime);

            //预离时间	
            reservationInfo.i_ydscfz = Convert.ToInt32(dataInfo.ydsc);

            //操作员
            reservationInfo.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.StaffPk;
            // The operator is the currently logged-in staff member, not someone taken from the
            // request.
            reservationInfo.operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.StaffName;

            //房间状态	
            reservationInfo.i_yd_order_status = 1;

            //到店方式
            reservationInfo.i_type = Convert.ToInt32(dataInfo.yyType);

            //卡号
            reservationInfo.card_no = "[unreadable]";

            //备注	
            reservationInfo.note = "";

            //销售员	
            emp_staff_info saleMEmp = (emp_staff_info)EmpStaffInfoManager.Instance.GetEmpStaffInfo(dataInfo.saleNo);

            //房间
            base_room_Info roomInfo = (base_room_Info)BaseRoomInfoManager.Instance.GetBaseRoomInfo(dataInfo.roomNo);
            base_room_area roomArea = null;
            if (roomInfo != null)
            {
                // i_czqy_pk is nullable, and .Value throws if a found room has no area key.
                roomArea = BaseRoomInfoManager.Instance.GetBaseRoomAreaInfo(roomInfo.i_czqy_pk.Value);
            }

            if (saleMEmp != null)
            {
                reservationInfo.i_salesman_pk = saleMEmp.i_staff_pk;
                reservationInfo.salesman_name = saleMEmp.staff_name;
            }
            #endregion

            #region 会员

            //会员卡号
            mem_data memLogin = null;

            if (!string.IsNullOrEmpty(dataInfo.cardNo))
            {
                // The member is loaded locally only when the web service reports that the card
                // exists. An empty card number skips both lookups.
                bool isExist = WebServiceManager.Instance.SelectWebMemberInfo(dataInfo.cardNo, 1, ref message);
                if (isExist)
                {
                    memLogin = (mem_data)MemDataManager.Instance.GetMemData(dataInfo.cardNo);
                }
            }

            // A member is attached only when the arrival type is 1. For example, yyType "2" with a
            // valid card leaves i_member_pk unset, and card_no keeps the value set above.
            if (memLogin != null && reservationInfo.i_type == 1)
            {
                reservationInfo.i_member_pk = memLogin.i_member_pk;
                reservationInfo.card_no = memLogin.card_no;
                reservationInfo.i_type = 1;
            }
            #endregion

            #region 物品
            // The area and room fields are copied only when the lookups found records with
            // positive keys. Otherwise they stay unset.
            if (roomArea != null && roomArea.i_czqy_pk > 0)
            {
                reservationInfo.i_room_area_pk = roomArea.i_czqy_pk;
                reservationInfo.room_area_name = roomArea.area_name;
            }

            if (roomInfo != null && roomInfo.i_room_pk > 0)
            {
                reservationInfo.i_room_pk = roomInfo.i_room_pk;
                reservationInfo.room_no = roomInfo.room_no;
                reservationInfo.room_name = roomInfo.room_name;
            }

            // The header is inserted before any item, because each item row carries the header's
            // yyh. A failed insert returns without writing items and without deleting the queued
            // request.
            if (!BaseReservationInfoManager.Instance.Insert(reservationInfo))
            {
                return;
            }

            // The header Update happens only inside this block. A request with a null or empty
            // item list is inserted once and never updated.
            if (dataInfo.itemList != null && dataInfo.itemList.Count > 0)
            {
                base_reservation_Item reservationItem = null;
                base_server_item_info serverItemInfo = null;
                base_goods_info goodsInfo = null;
                foreach (var item in dataInfo.itemList)
                {
                    serverItemInfo = null;
                    goodsInfo = null;
                    // The type string selects the lookup: "2" is a service item, "1" is goods, and
                    // any other value is skipped.
                    if (item.type == "2")
                    {
                        serverItemInfo = BaseGoodsInfoManager.Instance.GetBaseServerItemInfo(item.goodNo);
                        if (serverItemInfo == null)
                        {
                            // An unknown service number is skipped and writes no row. The other
                            // items, the final update and the queue clearing still run.
                            continue;
                        }
                    }
                    else if (item.type == "1")
                    {
                        goodsInfo = BaseGoodsInfoManager.Instance.GetBaseGoodsInfo(item.goodNo);
                        if (goodsInfo == null)
                        {
                            // An unknown goods number is skipped in the same way as an
                            // unknown service number.
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    reservationItem = new base_reservation_Item();

                    reservationItem.yyh = reservationInfo.yyh;

                    if (serverItemInfo != null)
                    {
                        reservationItem.i_good_pk = serverItemInfo.i_sever_pk;
                        reservationItem.good_name = serverItemInfo.sever_name;
                        reservationItem.good_no = serverItemInfo.sever_no;
                    }
                    else if (goodsInfo != null)
                    {
                        reservationItem.i_good_pk = goodsInfo.i_good_pk;
                        reservationItem.good_name = goodsInfo.good_name;
                        reservationItem.good_no = goodsInfo.good_no;
                    }

                    // This copies the new item's note onto the header. After the loop, the note
                    // persisted by Update is the one from the last item written.
                    reservationInfo.note = reservationItem.note;

                    reservationItem.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.StaffPk;

                    reservationItem.operator_name = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.StaffName;

                    reservationItem.i_type = Convert.ToInt32(item.type);

                    reservationItem.t_create_time = DateTime.Now;

                    reservationItem.guid = item.guid;

                    // The commission employee value is stored exactly as it came in the request,
                    // with no lookup.
                    reservationItem.i_commission_empPk = item.commissionEmpNo;

                    // If a conversion here throws partway through the list, the items already
                    // inserted remain. The header Update and the queue deletion are then not
                    // reached.
                    reservationItem.f_quantity = Convert.ToDecimal(item.amount);

                    reservationItem.f_price = Convert.ToDecimal(item.price);

                    reservationItem.f_discount = Convert.ToDecimal(item.discount);

                    reservationItem.f_integral = Convert.ToDecimal(item.integral);

                    reservationItem.f_afterDiscountPrice = Convert.ToDecimal(item.afterDiscountPrice);

                    BaseReservationInfoManager.Instance.InsertReservationItem(reservationItem);
                }

                BaseReservationInfoManager.Instance.Update(reservationInfo);
            }
            #endregion

            // Reached only after a successful insert. It removes the request from the queue that
            // ReservationRuleTheard reads, so the next timer run does not deliver it again.
            Log.YInstance.DeleteMQWebReservation(dataInfo.yyNo);
        }

        /// <summary>
        /// 判断预订是否有效
        /// </summary>
        /// <param name="reservationInfoModel">预订实体</param>
        /// <param name="message">结果消息</param>
        /// <returns>true:可用
        ///         false:不可用
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsReservationStatus(base_reservation_info reservationInfoModel, out string message)
        {
            message = "";
            // A null reservation reports an invalid reservation number.
            if (reservationInfoModel == null)
            {
                message = "预订单号无效";
                return false;
            }

            // Cancelled, checked-out and checked-in reservations each return false with their own
            // message.
            if (reservationInfoModel.i_yd_order_status == (int)Reservation.ReservationState.Retreat)
            {
                message = "预订单已退订,无法再次使用";
                return false;
            }
            else if (reservationInfoModel.i_yd_order_status == (int)Reservation.ReservationState.AlreadyCheckout)
            {
                message = "预订单已离店,无法再次使用";
                return false;
            }
            else if (reservationInfoModel.i_yd_order_status == (int)Reservation.ReservationState.AlreadyCheckin)
            {
                message = "预订单已入住,无法再次使用";
                return false;
            }

            // Only the NoCheckin status counts as usable. Any other status value falls through to
            // the generic message.
            if (reservationInfoModel.i_yd_order_status == (int)Reservation.ReservationState.NoCheckin)
            {
                return true;
            }
            else
            {
                message = "[unreadable]";
                return false;
            }
        }

        #region 辅助方法

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> _getResultSend(object resultSend, InfoStatusType statusType, object bllSQLHelper)
        {
            // Packs a reply into three entries. resultSend goes under TypeJsonName, and the status
            // enum's integer value goes under DataJsonName as text, for example an enum value of 3
            // becomes "3".
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(CommonMsgStatic.TypeJsonName, resultSend);
            dict.Add(CommonMsgStatic.DataJsonName, ((int)statusType).ToString());
            dict.Add(CommonMsgStatic.BLLSQLHelper, bllSQLHelper);
            return dict;
        }
        #endregion

        #endregion

        #region 预订时间判断


        /// <summary>
        /// 创建定时器,定时来检查预定信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void AddDispatcherTimerRule()
        {
            // No timer is created while the web service is disconnected. A later call can create
            // it once a connection exists.
            if (!WebServiceManager.Instance.IsConnected) return;
            // The static field makes the timer a single instance, so repeated calls never add a
            // second Tick handler.
            if (m_reservationTimer != null) return;
            m_reservationTimer = new DispatcherTimer();
            // 21,600,000 ms is 21,600 s, which is six hours. DispatcherTimer does not tick on
            // Start, so the first check runs six hours after creation.
            m_reservationTimer.Interval = TimeSpan.FromMilliseconds(21600000);
            // Ticks are raised on the dispatcher of the thread that created the timer.
            m_reservationTimer.Tick += new EventHandler(_timerReservation);
            m_reservationTimer.Start();
        }

        /// <summary>
        /// 开启线程
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void _timerReservation(object s, object e)
        {
            // The queue read and event raising run on a thread-pool task, so the dispatcher thread
            // is not held during the work. The task is started and not awaited.
            Task reservationTask = new Task(ReservationRuleTheard);
            reservationTask.Start();
        }

        /// <summary>
        /// 担保规则线程
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ReservationRuleTheard()
        {
            List<Models.Model.APPManagerParameter.ReservationModelClass> resultList = new List<Models.Model.APPManagerParameter.ReservationModelClass>();

            // The list created above is replaced by the queue contents, which may be null.
            resultList = Log.YInstance.SelectMQWebReservation();

            // With an empty queue the method returns without raising any event.
            if (resultList == null || resultList.Count == 0) return;

            foreach (var item in resultList)
            {
                // Each queued request is handed to the event subscribers one at a time, in the
                // order the queue returned them.
                ReservationModelClassReceiveEvent(item);
            }
        }
        #endregion
    }
}
