/*
 * Three static handlers open, edit and move a table (room) from a WebSocket request and broadcast
 * the result as JSON to every connected session. Each handler casts its untyped argument to its
 * own request model, reads rows from the database context by exact string keys, and checks them in
 * order. Each rejection builds a fail dictionary through SetResultValue with the request's bizNo,
 * broadcasts it and returns at once. The actual state changes are handed to TableInfoManager or
 * ChangeRoomManager, and the success reply appends room or bill data under keys fetched from
 * ResultMessage.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.Common;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Models.Model.MethodParameterClass;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.WebManager;
using WebSocketSharp;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// Opens a room for a new bill; e must be an OpenTableModelClass. Checks run before
        /// anything is written: general open rules, room status, then reservation. Only after all
        /// three pass is the room changed and StartOpenTable called.
        /// </summary>
        private static void LoadOpenTable(object e)
        {
            var message = string.Empty;
            Dictionary<string, object> knxx = null;
            base_reservation_info order = null;

            // FirstOrDefault yields null for an unknown room number, and that null goes straight
            // into IsStartOpenTable, whose message is the one broadcast.
            var table = ZenrarenReservation.GetDbContext().base_room_Info.Where(x => x.strRoomNo.Equals((e as OpenTableModelClass).roomNo)).FirstOrDefault();
            if (!TableInfoManager.IsStartOpenTable(table, out message))
            {
                knxx = SetResultValue((e as OpenTableModelClass).bizNo, InfoStatusType.fail, message);
                var failMessage = JsonConvert.SerializeObject(knxx);
                WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                return;
            }

            var roomStatus = table.i_status;
            // Only statuses 0 and 4 continue; a room with status 1, for example, is rejected with
            // message 100160.
            if (roomStatus != 0 && roomStatus != 4)
            {
                message = ResultMessage.GetWebErrorResultMessage(100160);
                knxx = SetResultValue((e as OpenTableModelClass).bizNo, InfoStatusType.fail, message);
                var failMessage = JsonConvert.SerializeObject(knxx);
                WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                return;
            }

            // The reservation is looked up and validated only when ydNo is non-blank; otherwise
            // order stays null, which later skips the reservation binding step.
            if (!string.IsNullOrWhiteSpace((e as OpenTableModelClass).ydNo))
            {
                order = ZenrarenReservation.GetDbContext().base_reservation_info.Where(x => x.strReservationNo.Equals((e as OpenTableModelClass).ydNo)).FirstOrDefault();
                if (!IsReservationStatus(order, out message))
                {
                    knxx = SetResultValue((e as OpenTableModelClass).bizNo, InfoStatusType.fail, message);
                    var failMessage = JsonConvert.SerializeObject(knxx);
                    WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                    return;
                }
            }

            // Unknown employee numbers give null staff models, which are passed on unchanged
            // rather than rejected.
            var itemModel = ZenrarenReservation.GetDbContext().emp_staff_info.Where(x => x.vcEmployeeNo.Equals((e as OpenTableModelClass).saleNo)).FirstOrDefault();
            var ktEmpModel = ZenrarenReservation.GetDbContext().emp_staff_info.Where(x => x.vcEmployeeNo.Equals((e as OpenTableModelClass).operNo)).FirstOrDefault();
            // The head count and zero into i_czkz_type are set on the tracked room entity before
            // StartOpenTable receives it inside ktModel.
            table.i_people = Convert.ToInt32((e as OpenTableModelClass).people);
            table.i_czkz_type = 0;

            var ktModel = new StartOpenTableClass();
            ktModel.roomInfo = table;
            ktModel.yxEmpModel = itemModel;
            ktModel.strMark = (e as OpenTableModelClass).mark;
            ktModel.staffMoney = Convert.ToDecimal((e as OpenTableModelClass).saleCommission);

            // A member is attached only when the remote lookup returns true and a matching local
            // mem_data row exists. A failed lookup does not stop the open, and its message is
            // later overwritten by the success text.
            if (!string.IsNullOrWhiteSpace((e as OpenTableModelClass).cardNo))
            {
                var result = new WebServiceManager().SelectWebMemberInfo((e as OpenTableModelClass).cardNo, 1, ref message);
                if (result)
                {
                    var memberInfo = ZenrarenReservation.GetDbContext().mem_data.Where(x => x.strCardNo.Equals((e as OpenTableModelClass).cardNo)).FirstOrDefault();
                    if (memberInfo != null)
                    {
                        ktModel.member = memberInfo;
                    }
                }
            }

            // The deposit amount is taken only when the cashier way code matches a row; with no
            // match, paymentMethod and depositMoney keep their defaults.
            if (!string.IsNullOrWhiteSpace((e as OpenTableModelClass).cashierNo))
            {
                var wayInfo = ZenrarenReservation.GetDbContext().base_cashier_way.Where(x => x.strWayNo.Equals((e as OpenTableModelClass).cashierNo)).FirstOrDefault();
                if (wayInfo != null)
                {
                    ktModel.paymentMethod = wayInfo;
                    ktModel.depositMoney = Convert.ToDecimal((e as OpenTableModelClass).depositMoney);
                }
            }

            if (!string.IsNullOrWhiteSpace((e as OpenTableModelClass).rule))
            {
                int ruleId;
                // The rule text must parse as an int to be used as the rule key; "12" loads rule
                // 12, while "abc" or an unknown key leaves the time rule unset without an error.
                var timeRulesModel = int.TryParse((e as OpenTableModelClass).rule, out ruleId) ? ZenrarenReservation.GetDbContext().base_time_rules.Where(x => x.iTimeRulesPK == ruleId).FirstOrDefault() : null;
                if (timeRulesModel != null)
                {
                    ktModel.timeRulesModel = timeRulesModel;
                }
            }

            ktModel.strYdBillNo = (e as OpenTableModelClass).ydNo;
            // Each open gets a fresh GUID string as its bill number.
            ktModel.strBillNo = Guid.NewGuid().ToString();
            ktModel.ktEmpModel = ktEmpModel;

            TableInfoManager.StartOpenTable(ktModel, DataInfoTypeSource.source_1);

            // The room is read again after StartOpenTable so the bill number it assigned can be
            // seen.
            table = ZenrarenReservation.GetDbContext().base_room_Info.Where(x => x.strRoomNo.Equals((e as OpenTableModelClass).roomNo)).FirstOrDefault();
            // Reservation binding needs all three: the room still exists, it now has a bill
            // number, and a reservation was validated earlier. The reservation then gets that bill
            // number and status 2 and is saved before the elevator call.
            if (table != null && !string.IsNullOrWhiteSpace(TableInfoManager.AssignOldBillNo(table)) && order != null)
            {
                TableInfoManager.BindReservationInfo(TableInfoManager.AssignOldBillNo(table), order, table);
                order.strBillNo = TableInfoManager.AssignOldBillNo(table);
                order.i_yd_order_status = 2;
                ZenrarenReservation.UpdateReservationInfo(order);
                new APPService().CallElevator(table);
            }

            // The reply is a success whenever the handler reaches here, and it carries the re-read
            // room's values.
            message = ResultMessage.GetWebErrorResultMessage(100194);
            knxx = SetResultValue((e as OpenTableModelClass).bizNo, InfoStatusType.success, message);
            knxx.Add(ResultMessage.GetPCResultMessage(100206), table.GetModelValue());
            var resultMessage = JsonConvert.SerializeObject(knxx);
            WebSocketService.GetSession().Sessions.Broadcast(resultMessage);
        }

        /// <summary>
        /// Edits an open table's mark, head count, sales commission, time rule, sales staff and
        /// member in a single EditTableOrderInfo call; e must be an UpdateTableModelClass. There is
        /// no early return, so exactly one reply is broadcast.
        /// </summary>
        private static void UpdateOpenTable(object e)
        {
            var message = string.Empty;
            Dictionary<string, object> knxx = null;

            var table = ZenrarenReservation.GetDbContext().base_room_Info.Where(x => x.strRoomNo.Equals((e as UpdateTableModelClass).roomNo)).FirstOrDefault();
            var model = ZenrarenReservation.GetDbContext().emp_staff_info.Where(x => x.vcEmployeeNo.Equals((e as UpdateTableModelClass).saleNo)).FirstOrDefault();
            // memberInfo stays null when cardNo is blank or the remote lookup fails, and null is
            // passed into the edit as is.
            mem_data memberInfo = null;
            if (!string.IsNullOrWhiteSpace((e as UpdateTableModelClass).cardNo))
            {
                var result = new WebServiceManager().SelectWebMemberInfo((e as UpdateTableModelClass).cardNo, 1, ref message);
                if (result)
                {
                    memberInfo = ZenrarenReservation.GetDbContext().mem_data.Where(x => x.strCardNo.Equals((e as UpdateTableModelClass).cardNo)).FirstOrDefault();
                }
            }

            base_time_rules timeRulesModel = null;

            if (!string.IsNullOrWhiteSpace((e as UpdateTableModelClass).rule))
            {
                int ruleId;
                // An unparsable or unknown rule yields null, passed to the edit like the other
                // optional values.
                timeRulesModel = int.TryParse((e as UpdateTableModelClass).rule, out ruleId) ? ZenrarenReservation.GetDbContext().base_time_rules.Where(x => x.iTimeRulesPK == ruleId).FirstOrDefault() : null;
            }

            // EditTableOrderInfo reports success as its return value; on failure its out message
            // becomes the reply text, on success that text is replaced by message 100224.
            if (TableInfoManager.EditTableOrderInfo(
                table,
                (e as UpdateTableModelClass).mark,
                Convert.ToInt32((e as UpdateTableModelClass).people),
                Convert.ToDecimal((e as UpdateTableModelClass).saleCommission),
                timeRulesModel,
                model,
                memberInfo,
                out message))
            {
                message = ResultMessage.GetWebErrorResultMessage(100224);
                knxx = SetResultValue((e as UpdateTableModelClass).bizNo, InfoStatusType.success, message);
            }
            else
            {
                knxx = SetResultValue((e as UpdateTableModelClass).bizNo, InfoStatusType.fail, message);
            }

            // The current bill number is added to both success and fail replies.
            knxx.Add(ResultMessage.GetPCResultMessage(13424), TableInfoManager.AssignOldBillNo(table));
            var resultMessage = JsonConvert.SerializeObject(knxx);
            WebSocketService.GetSession().Sessions.Broadcast(resultMessage);
        }

        /// <summary>
        /// Moves an open table from pastRoomNo to roomNo; e must be a ChangeRoomModelClass. The
        /// source must pass ChangeTableMessage, and the target must exist and have status 0 before
        /// ChangeRoomManager.ChangeTable runs.
        /// </summary>
        private static void ChangeTable(object e)
        {
            var message = string.Empty;
            Dictionary<string, object> knxx = null;
            base_time_rules tableTime = null;

            var table = ZenrarenReservation.GetDbContext().base_room_Info.Where(x => x.strRoomNo.Equals((e as ChangeRoomModelClass).pastRoomNo)).FirstOrDefault();
            if (!ChangeRoomManager.ChangeTableMessage(table, out message))
            {
                knxx = SetResultValue((e as ChangeRoomModelClass).bizNo, InfoStatusType.fail, message);
                var failMessage = JsonConvert.SerializeObject(knxx);
                WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                return;
            }

            // The bill number is read from the source room before the move so the reply reports
            // the bill that was moved.
            var assignOldBillNo = TableInfoManager.AssignOldBillNo(table);
            var changeRoom = ZenrarenReservation.GetDbContext().base_room_Info.Where(x => x.strRoomNo.Equals((e as ChangeRoomModelClass).roomNo)).FirstOrDefault();
            if (changeRoom == null)
            {
                message = ResultMessage.GetWebErrorResultMessage(100236);
                knxx = SetResultValue((e as ChangeRoomModelClass).bizNo, InfoStatusType.fail, message);
                var failMessage = JsonConvert.SerializeObject(knxx);
                WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                return;
            }

            // The target must have status exactly 0; a target with status 4 is refused here even
            // though opening accepts that status.
            if (changeRoom.i_status != 0)
            {
                message = ResultMessage.GetWebErrorResultMessage(100258);
                knxx = SetResultValue((e as ChangeRoomModelClass).bizNo, InfoStatusType.fail, message);
                var failMessage = JsonConvert.SerializeObject(knxx);
                WebSocketService.GetSession().Sessions.Broadcast(failMessage);
                return;
            }

            if (!string.IsNullOrWhiteSpace((e as ChangeRoomModelClass).rule))
            {
                int ruleId;
                tableTime = int.TryParse((e as ChangeRoomModelClass).rule, out ruleId) ? ZenrarenReservation.GetDbContext().base_time_rules.Where(x => x.iTimeRulesPK == ruleId).FirstOrDefault() : null;
            }

            // A found rule with a positive key overrides the target room's rule key and name
            // before the move; otherwise the target keeps its own rule.
            if (tableTime != null && tableTime.iTimeRulesPK > 0)
            {
                changeRoom.i_jfgz_pk = tableTime.iTimeRulesPK;
                changeRoom.str_jfgz_name = tableTime.strTimeRulesName;
            }
            ChangeRoomManager.ChangeTable(table, changeRoom, null);

            message = ResultMessage.GetWebErrorResultMessage(100294);
            knxx = SetResultValue((e as ChangeRoomModelClass).bizNo, InfoStatusType.success, message);
            // A null bill number is sent as an empty string; the reply then carries both rooms'
            // values as they are after the move.
            knxx.Add(ResultMessage.GetPCResultMessage(13424), assignOldBillNo == null ? "" : assignOldBillNo);
            knxx.Add(ResultMessage.GetPCResultMessage(13504), changeRoom.GetModelValue());
            knxx.Add(ResultMessage.GetPCResultMessage(100306), table.GetModelValue());
            var resultMessage = JsonConvert.SerializeObject(knxx);
            WebSocketService.GetSession().Sessions.Broadcast(resultMessage);
        }
    }
}
