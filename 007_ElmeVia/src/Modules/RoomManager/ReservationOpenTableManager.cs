using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.ReserveManagement;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.CheckoutManager;

namespace ElmeVia.Modules.RoomManager
{
    /// <summary>
    /// 预订开台：给预订单准备账单号，按预订开台并把预订的菜品挂到账单上
    /// </summary>
    public static class ReservationOpenTableManager
    {
        /// <summary>
        /// 开台前准备预订单：还没有账单号时生成一个
        /// </summary>
        public static void PrepareReservation(base_reservation_info reservation)
        {
            if (reservation == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(reservation.v_dd_no))
            {
                reservation.v_dd_no = OrderBillManager.createOrderNo();
            }
        }

        /// <summary>
        /// 把预订绑定到房台：以预订单的账单号开台（人数取预订人数），预订单记下房台，
        /// 预订的菜品加到账单上。房台不是空闲或预订状态、或开台后房台没有指向该账单时返回 false。
        /// </summary>
        public static bool BindReservationToRoom(base_reservation_info reservation, base_room_Info roomInfo)
        {
            if (reservation == null || roomInfo == null || string.IsNullOrEmpty(reservation.v_dd_no))
            {
                return false;
            }
            if (roomInfo.i_status != 0 && roomInfo.i_status != 4)
            {
                return false;
            }
            roomInfo.i_people = reservation.i_people;
            StartOpenTableClass openTable = new StartOpenTableClass();
            openTable.roomInfo = roomInfo;
            openTable.strBillNo = reservation.v_dd_no;
            TableInfoManager.StartOpenTable(openTable);
            if (roomInfo.v_dd_no != reservation.v_dd_no)
            {
                return false;
            }
            reservation.i_room_pk = roomInfo.pk;
            reservation.v_room_no = roomInfo.v_no;
            reservation.v_room_name = roomInfo.v_name;
            ReserveTableManager.addDishesOfTable(reservation.v_dd_no, reservation, roomInfo);
            return true;
        }

        /// <summary>
        /// 预订房台开台：找到预订的房台并开台；isEnterTable 为 true 时预订单改为入桌（2）并保存，
        /// 该房台从预订中的房间里移除
        /// </summary>
        public static void OpenReservationTable(base_reservation_info reservation, bool isEnterTable)
        {
            if (reservation == null || reservation.i_room_pk == null)
            {
                return;
            }
            base_room_Info roomInfo = RoomInfoManager.Instance.GetRoomInfoModel((int)reservation.i_room_pk);
            PrepareReservation(reservation);
            if (!BindReservationToRoom(reservation, roomInfo))
            {
                return;
            }
            if (isEnterTable)
            {
                reservation.i_yd_order_status = 2;
                ReserveManager.Instance.UpdateReservationInfo(reservation);
                ReserveTableManager.s_reservationKeys.Remove(roomInfo.v_no);
            }
        }
    }
}
