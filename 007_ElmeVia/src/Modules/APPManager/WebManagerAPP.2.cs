/*
 * Routes incoming message-queue messages to the matching handler API by message type.
 * OnMQMsgReceived reads the message type and content from a DelegateMQMsg, parses the content as a
 * JSON list of the model class tied to that type, and passes only the first element to the
 * handler. Null or empty lists and unknown types end the call without any handler running. The
 * method is static and keeps no state of its own, so each message is handled alone and nothing
 * carries over between calls.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using QuaviNex.Common;

using System.Net.WebSockets;
using System.Net;
using IPAddress = System.Net.IPAddress;
using ElmeVia.Models.Model.APPManagerParameter;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using ObleTra.ParamManager.MQParam;
using WebSocketSharp;
using System.Windows;
using GarviTro;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// Takes the message as object, so the argument must be a DelegateMQMsg at runtime: any
        /// other type throws InvalidCastException on the cast below, and a null argument throws
        /// NullReferenceException when msgType is read. Because the method is static, every handler
        /// it calls unqualified is a static member of this class.
        /// </summary>
        private static void OnMQMsgReceived(object e)
        {
            // The switch key is read once. Each case casts e again to get msgContent, so the type
            // and the payload always come from the same message object.
            string msgType = ((DelegateMQMsg)e).msgType;

            // C# string switches match case-sensitively, and case labels must be compile-time
            // constants, so every MsgItem member used here is a const string. Two labels with
            // equal values would fail to compile.
            switch (msgType)
            {
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_FIX_ROOM_MSG:

                    // The payload is expected to be a JSON array even though only one item is
                    // used. For example, "[{...},{...}]" gives Count 2, and only index 0 reaches
                    // the handler.
                    var fixr = JsonHelper.FromJson<List<HandAndRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    // Both guards are needed. Where FromJson returns null, reading Count would
                    // throw, and a payload of "[]" gives Count 0, where reading [0] would throw
                    // ArgumentOutOfRangeException.
                    if (fixr != null)
                    {
                        if (fixr.Count > 0)
                        {
                            // Any further list items are dropped without notice, so a sender that
                            // batches several records in one message gets only the first one
                            // handled.
                            HandFixRoomAPI(fixr[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_TIME_ROOM_MSG:
                    // This case parses the same model class, HandAndRoomModelClass, as the
                    // previous one. The message type alone decides whether HandFixRoomAPI or
                    // HandTimeRoomAPI runs, so the two must keep distinct constant values.
                    var timer = JsonHelper.FromJson<List<HandAndRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (timer != null)
                    {
                        if (timer.Count > 0)
                        {
                            HandTimeRoomAPI(timer[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_OPEN_ROOM_MSG:
                    // Each hand-prefixed case from here on uses its own model class. A change to
                    // one payload shape needs only the matching generic argument here and the
                    // handler's parameter type to change.
                    var hro = JsonHelper.FromJson<List<OpenHandModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (hro != null)
                    {
                        if (hro.Count > 0)
                        {
                            HandOpenRoomAPI(hro[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_CHANGE_ROOM_MSG:
                    var hr = JsonHelper.FromJson<List<ChangeHandModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (hr != null)
                    {
                        if (hr.Count > 0)
                        {
                            HandChangeRoomAPI(hr[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_TRANSACTION_MSG:
                    // The model is HandTransferAccountsModelClass; the same null and empty guards
                    // apply before the handler runs.
                    var ht = JsonHelper.FromJson<List<HandTransferAccountsModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (ht != null)
                    {
                        if (ht.Count > 0)
                        {
                            HandTransferAccountsAPI(ht[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_REMOTE_OPEN_LOCK_MSG:
                    // Same pattern: the first OpenLockModelClass in the list goes to
                    // HandRemoteOpenLockAPI, and nothing runs for a null or empty list.
                    var hrol = JsonHelper.FromJson<List<OpenLockModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (hrol != null)
                    {
                        if (hrol.Count > 0)
                        {
                            HandRemoteOpenLockAPI(hrol[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.HAND_GROUPCARDS_MSG:
                    // HandGroupCardsModelClass payloads follow the same first-element rule.
                    var hgc = JsonHelper.FromJson<List<HandGroupCardsModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (hgc != null)
                    {
                        if (hgc.Count > 0)
                        {
                            HandGroupCardsAPI(hgc[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.OPEN_TABLE_MSE:

                    // The table and room cases below use constants ending in _MSE rather than
                    // _MSG. The label must name the exact member of MsgItem, or the case will not
                    // compile.
                    var open1 = JsonHelper.FromJson<List<OpenTableModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (open1 != null)
                    {
                        if (open1.Count > 0)
                        {
                            OpenTableAPI(open1[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.UPDATE_TABLE_MSE:

                    // An update payload is parsed with its own class, UpdateTableModelClass, not
                    // OpenTableModelClass, even though both cases deal with tables.
                    var update1 = JsonHelper.FromJson<List<UpdateTableModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (update1 != null)
                    {
                        if (update1.Count > 0)
                        {
                            UpdateTableAPI(update1[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.SET_RESERVATION_MSE:

                    // Reservation payloads follow the same rule: at most one ReservationModelClass
                    // is handled per message.
                    var set1 = JsonHelper.FromJson<List<ReservationModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (set1 != null)
                    {
                        if (set1.Count > 0)
                        {
                            SetReservationAPI(set1[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.CHANGE_ROOM_MSE:

                    // ChangeRoomModelClass here is separate from ChangeHandModelClass in the hand
                    // case above, so the two change messages can carry different fields.
                    var cr = JsonHelper.FromJson<List<ChangeRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (cr != null)
                    {
                        if (cr.Count > 0)
                        {
                            ChangeRoomAPI(cr[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.MERGE_ROOM_MSE:

                    // MergeRoomModelClass payloads follow the same first-element rule.
                    var mr = JsonHelper.FromJson<List<MergeRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (mr != null)
                    {
                        if (mr.Count > 0)
                        {
                            MergeRoomAPI(mr[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.CANCEL_ROOM_MSE:

                    var cancel = JsonHelper.FromJson<List<CancelRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (cancel != null)
                    {
                        if (cancel.Count > 0)
                        {
                            CancelRoomAPI(cancel[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.MAINTENANCE_ROOM_MSE:

                    // MaintenanceRoomModelClass payloads follow the same first-element rule.
                    var mainte = JsonHelper.FromJson<List<MaintenanceRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (mainte != null)
                    {
                        if (mainte.Count > 0)
                        {
                            MaintenanceRoomAPI(mainte[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.STRIPSWEEP_ROOM_MSE:

                    // StripSweepRoomModelClass payloads follow the same first-element rule.
                    var striSweep = JsonHelper.FromJson<List<StripSweepRoomModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (striSweep != null)
                    {
                        if (striSweep.Count > 0)
                        {
                            StripSweepRoomAPI(striSweep[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.GIVEAWAY_ITEM_MSE:

                    // The item cases start here. Each item case parses its own Item…ModelClass and
                    // hands the first element to the matching handler.
                    var giveAway = JsonHelper.FromJson<List<ItemGiveAwayModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (giveAway != null)
                    {
                        if (giveAway.Count > 0)
                        {
                            ItemGiveAwayAPI(giveAway[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.REFUND_ITEM_MSE:

                    var refund = JsonHelper.FromJson<List<ItemRefundModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (refund != null)
                    {
                        if (refund.Count > 0)
                        {
                            ItemRefundAPI(refund[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.CHANGE_ITEM_MSE:

                    var change = JsonHelper.FromJson<List<ItemChangeModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (change != null)
                    {
                        if (change.Count > 0)
                        {
                            ItemChangeAPI(change[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.TRANSFER_ITEM_MSE:

                    // The model class is singular (ItemTransferOrderModelClass) while the handler
                    // is ItemTransferOrdersAPI. The handler still receives one object, not the
                    // list.
                    var transfer = JsonHelper.FromJson<List<ItemTransferOrderModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (transfer != null)
                    {
                        if (transfer.Count > 0)
                        {
                            ItemTransferOrdersAPI(transfer[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.SET_ORDERS_MSE:

                    // SET_ORDERS parses ItemUpdateModelClass, so a change to the update model's
                    // shape also changes what SetOrdersAPI receives.
                    var setOrders = JsonHelper.FromJson<List<ItemUpdateModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (setOrders != null)
                    {
                        if (setOrders.Count > 0)
                        {
                            SetOrdersAPI(setOrders[0]);
                        }
                    }
                    break;
                case ZENRARENConstantEntity.DefinitiveConstant.MQConstant.MsgItem.EMP_UPNUM_MSE:

                    // EMP_UPNUM parses ItemChangeEmpModelClass. As in every case, exceptions
                    // thrown by FromJson or by the handler are not caught here and pass to the
                    // caller of OnMQMsgReceived.
                    var upnum = JsonHelper.FromJson<List<ItemChangeEmpModelClass>>(((DelegateMQMsg)e).msgContent);
                    if (upnum != null)
                    {
                        if (upnum.Count > 0)
                        {
                            EmpUpNumAPI(upnum[0]);
                        }
                    }
                    break;
                // A message type with no matching case is ignored: its content is never parsed and
                // no handler runs, so a newly added type needs its own case here to take effect.
                default:
                    break;
            }

        }
    }
}
