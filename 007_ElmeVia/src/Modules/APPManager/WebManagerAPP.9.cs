/*
 * Handles two web-app requests about a prestored drink line: swapping it for a different server
 * item, and moving it onto another order. Each handler casts its untyped argument to its request
 * model and reads records from the local SQLite store through PublicVariables.DBCon_org. It then
 * asks ItemsComManager whether the action is allowed and, if so, performs it. Every branch ends
 * with one JSON reply to the web app, built by GetReturnDictJson and keyed by the request's bizNo.
 * Success replies add extra fields, and a successful move also writes a log entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaviNex;
using ElmeVia.Modules.ItemsManager;
using System.Windows;
using BribeRo;
using GarviTro;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Models;
using ElmeVia.Modules.StaticVariables;
using System.Net.Http;
using BelleRa;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// 替换(修改)酒水
        /// </summary>
        /// <param name="e"></param>
        private static void RelaceItem(object e)
        {
            // msg is filled by the permission check's out parameter and is reused as the reply
            // text on the failure paths.
            string msg = "";
            Dictionary<string, object> dict = null;
            // e must be an ItemChangeModelClass: itemKey locates the prestored line, and itemNo
            // below names the replacement server item.
            bill_prestore_item item = SqlLite3_Connection.GetEntityItemByKey_Br_bill_prestore_item(PublicVariables.DBCon_org, ((ItemChangeModelClass)e).itemKey);

            //判断此商品是否可以替换
            if (ItemsComManager.IsReplaceServer(item, out msg))
            {
                var newitem = SqlLite3_Connection.GetEntityItemByKey_Br_base_server_item_info(PublicVariables.DBCon_org, ((ItemChangeModelClass)e).itemNo);
                if (newitem == null)
                {
                    msg = "无效的新商品";
                    // An unknown itemNo produces a fail reply with nothing written; it is sent by
                    // the shared notify call after this branch.
                    dict = GetReturnDictJson(((ItemChangeModelClass)e).bizNo, InfoStatusType.fail, msg);
                }
                else
                {
                    // The order is looked up by the item's own bill number, only to find the
                    // member attached to that bill.
                    bill_order_data order = SqlLite3_Connection.GetEntityItemByKey_Br_bill_order_data(PublicVariables.DBCon_org, item.bill_no);

                    mem_data kh = null;
                    // With no order or no member on it, kh stays null and the swap is still
                    // written, only without a member.
                    if (order != null && order.i_member_pk.HasValue)
                    {
                        kh = SqlLite3_Connection.GetEntityItemByKey_Br_mem_data(PublicVariables.DBCon_org, (int)order.i_member_pk);
                    }

                    // After the swap, the success reply echoes itemKey and billNo from the
                    // original line and newItemNo from the replacement.
                    ItemsComManager.ReplaceItemUpdate(PublicVariables.DBCon_org, item, newitem, kh, null);

                    msg = "替换成功";
                    dict = GetReturnDictJson(((ItemChangeModelClass)e).bizNo, InfoStatusType.success, msg);
                    dict.Add("itemKey", item.item_key);
                    dict.Add("billNo", item.bill_no);
                    dict.Add("newItemNo", newitem.item_no);
                }

                // Both inner branches assign dict, so this single send covers the success case and
                // the invalid-item case.
                client.NotifyWebAppWithMessage(dict.ToJson());
            }
            else
            {
                // msg here is the reason set by IsReplaceServer.
                dict = GetReturnDictJson(((ItemChangeModelClass)e).bizNo, InfoStatusType.fail, msg);
                client.NotifyWebAppWithMessage(dict.ToJson());
            }
        }


        /// <summary>
        /// 操作替换数据
        /// </summary>
        /// <param name="e"></param>
        private static void DoTransferOrder(object e)
        {
            string msg = "";
            Dictionary<string, object> dict = null;
            // e must be an ItemTransferOrderModelClass, whose newOrderNo names the destination
            // order.
            bill_prestore_item item = SqlLite3_Connection.GetEntityItemByKey_Br_bill_prestore_item(PublicVariables.DBCon_org, ((ItemTransferOrderModelClass)e).itemKey);

            //判断此商品是否可以替换
            if (ItemsComManager.IsChangeRoomItem(item, out msg))
            {
                bill_order_data order = SqlLite3_Connection.GetEntityItemByKey_Br_bill_order_data(PublicVariables.DBCon_org, ((ItemTransferOrderModelClass)e).newOrderNo);

                if (order != null)
                {
                    string content = "";
                    base_hand_info handinfo = null;
                    base_room_Info roominfo = null;
                    // The string is captured before ChangeRoomItem runs, so the reply carries the
                    // bill the item came from whatever that call does to item.
                    string billNo = item.bill_no;
                    string oldroom = "";

                    //查找对应进房单房号
                    int? parenthand = order.i_hand_pk;
                    // A positive hand key takes precedence and the room key is used only
                    // otherwise, so at most one of handinfo and roominfo is set when passed to
                    // ChangeRoomItem.
                    if (parenthand != null && parenthand > 0)
                    {
                        handinfo = SqlLite3_Connection.GetEntityItemByKey_Br_base_handInfo(PublicVariables.DBCon_org, (int)order.i_hand_pk);
                        if (handinfo != null)
                        {
                            // For example, room_num 12 gives "包12". This label comes from the
                            // destination order's hand record and is appended to the log after the
                            // source bill number.
                            oldroom = "包" + handinfo.room_num.ToString();
                            // The log text runs: boss caption, employee number, description,
                            // quantity with unit, then "==>" with the hand's room number and room
                            // key.
                            content = string.Format("业主:{0}:{1}:{2}:{3}{4}==>{5}-{6}", PublicVariables.CurrentUser.boss_caption, PublicVariables.CurrentUser.employee_no, item.description, item.buy_qty, item.consume_unit_name, handinfo.room_num, handinfo.room_pk);
                            content = content + "-->" + item.bill_no + ":" + oldroom;
                        }
                    }
                    else
                    {
                        roominfo = SqlLite3_Connection.GetEntityItemByKey_Br_base_roomInfo(PublicVariables.DBCon_org, (int)order.i_room_pk);
                        if (roominfo != null)
                        {
                            // For room-based orders, the full room number from RoomManagerForWEX
                            // replaces the hand label in both the reply and the log.
                            oldroom = RoomManagerForWEX.GetFullRoomNumber(roominfo);
                            content = string.Format("业主:{0}:{1}:{2}:{3}{4}==>{5}-{6}", PublicVariables.CurrentUser.boss_caption, PublicVariables.CurrentUser.employee_no, item.description, item.buy_qty, item.consume_unit_name, roominfo.floor_no, roominfo.room_no);
                            content = content + "-->" + item.bill_no + ":" + RoomManagerForWEX.GetFullRoomNumber(roominfo);
                        }
                    }

                    mem_data kh = null;
                    // The member is resolved as in RelaceItem; kh stays null when the destination
                    // order has no member.
                    if (order.i_member_pk.HasValue)
                    {
                        kh = SqlLite3_Connection.GetEntityItemByKey_Br_mem_data(PublicVariables.DBCon_org, (int)order.i_member_pk);
                    }

                    // When ChangeRoomItem returns false, a fail reply is sent and nothing is logged.
                    if (ItemsComManager.ChangeRoomItem(item, order.bill_no, roominfo, handinfo, kh))
                    {
                        msg = "换台成功";
                        dict = GetReturnDictJson(((ItemTransferOrderModelClass)e).bizNo, InfoStatusType.success, msg);
                        dict.Add("billNo", billNo);
                        dict.Add("oldroominfo", oldroom);
                        dict.Add("itemKey", item.item_key);
                        client.NotifyWebAppWithMessage(dict.ToJson());
                        // The log entry is written only after a successful move, following the
                        // reply.
                        LogManager.WriteLog("换台", content, 0);
                    }
                    else
                    {
                        // No text is assigned for a failed move, so msg still holds whatever
                        // IsChangeRoomItem set.
                        dict = GetReturnDictJson(((ItemTransferOrderModelClass)e).bizNo, InfoStatusType.fail, msg);
                        client.NotifyWebAppWithMessage(dict.ToJson());
                    }
                }
                else
                {
                    // No order matches newOrderNo. The fail reply reuses msg from the permission
                    // check.
                    dict = GetReturnDictJson(((ItemTransferOrderModelClass)e).bizNo, InfoStatusType.fail, msg);
                    client.NotifyWebAppWithMessage(dict.ToJson());
                }
            }
            else
            {
                // The fail reply carries the reason set by IsChangeRoomItem.
                dict = GetReturnDictJson(((ItemTransferOrderModelClass)e).bizNo, InfoStatusType.fail, msg);
                client.NotifyWebAppWithMessage(dict.ToJson());
            }
        }

    }
}
