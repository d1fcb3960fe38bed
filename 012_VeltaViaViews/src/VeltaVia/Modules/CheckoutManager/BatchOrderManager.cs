/*
 * Builds a new order record that is derived from an existing order. It takes a freshly generated
 * order number and links back to the source order's number. It stamps the start, open-room, pay
 * and return-back times with the current time and copies the room and handwork details. Operator,
 * shift and opening-staff fields come from the shared PublicVariables session state, so
 * CurrentUser and CurrentShiftModel must be set before the call. The money fields start at zero.
 */
using GarviTro;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using System.Collections.Generic;

namespace VeltaVia.Modules.CheckoutManager
{
    public class BatchOrderManager
    {
        public static void BatchCheckOutOrder(string vBillNo,List<bill_prestore_item> prelist)
        {
        }

        public static bill_order_data CreateBatchOrder(bill_order_data orderData)
        {
            bill_order_data model = new bill_order_data();
            string orderNo = OrderBillManager.createOrderNo();

            model.v_no = orderNo;
            model.v_relevance_no = orderData.v_no;
            model.t_start_time = System.DateTime.Now;
            model.t_open_room_time = System.DateTime.Now;
            model.t_pay_time = System.DateTime.Now;
            model.t_return_back_time = System.DateTime.Now;
            model.i_operator_pk = PublicVariables.CurrentUser.pk;
            model.v_operator_name = PublicVariables.CurrentUser.v_name;
            model.i_status = 1;
            model.v_room_name = orderData.v_room_name;
            model.v_room_no = orderData.v_room_no;
            // When the source order has no room number but has a nonzero room key, the room number
            // is looked up and written to both the new record and the source order, so the
            // caller's object also changes; if no room is found, both stay null.
            if (orderData.v_room_no == null && orderData.i_room_pk!=null && orderData.i_room_pk.Value!=0)
            {
                var roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(orderData.i_room_pk.Value);
                if (roomInfo!=null)
                {
                    model.v_room_no = roomInfo.v_no;
                    orderData.v_room_no = roomInfo.v_no;
                }
            }
            model.v_handwork_no = orderData.v_handwork_no;
            model.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            model.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            model.f_fwf_money = 0;
            model.f_room_money = 0;
            model.f_money = 0;
            model.v_mark = orderData.v_mark + "由《" + orderData.v_no + "》产生的二次下单转正式单=挂单的预存！";
            model.i_kt_type = 0;
            model.v_kt_no = PublicVariables.CurrentUser.v_no;
            model.v_kt_name = PublicVariables.CurrentUser.v_name;
            return model;
        }
    }
}
