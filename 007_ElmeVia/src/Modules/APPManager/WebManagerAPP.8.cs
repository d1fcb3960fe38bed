/*
 * Handles four kinds of web requests: merging hands into one group, moving a hand into or out of a
 * room, giving away or un-giving a prestore item, and refunding a prestore item. Each handler
 * receives its request as a plain object and casts it to the matching model class. It loads the
 * records through the BLLFactory managers and validates them with the HandInfoManager or
 * ItemsComManager checks. Every path ends by building a reply with GetDicReturn under the
 * request's bizNo and sending it through galvotro.JsonSendConvertor to webInstance, so the
 * handlers return nothing. Merge and room moves also write a user operation message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.StaticVariables;
using ElmeVia.Models.Model.APPManagerParameter;
using QuaviNex;
using ElmeVia.Models.Model;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.ItemsManager;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// 检查客台状态
        /// </summary>
        /// <param name="e"></param>
        private static void CheckHandInfoStatus(object e)
        {
            HandManager handManager = BLLFactory<HandManager>.Instance;
            string msg = "";
            Dictionary<string, object> dicReturn = null;
            base_hand_info handModel = null;
            List<base_hand_info> handList = new List<base_hand_info>();
            // Only hands whose IsNotGroupHandCardMessage check passes are kept. The message from
            // each check is overwritten on the next pass and is not sent back.
            foreach (var hand in ((HandGroupCardsModelClass)e).handList)
            {
                handModel = (base_hand_info)handManager.GetModelByNo(hand.handNo);
                if (HandInfoManager.IsNotGroupHandCardMessage(handModel, out msg))
                    handList.Add(handModel);
            }
            // If no requested hand passed the check, a fail reply goes out and no hand is
            // modified.
            if (null == handList || handList.Count == 0)
            {
                msg = "需要并入台号为空";
                dicReturn = GetDicReturn(((HandGroupCardsModelClass)e).bizNo, InfoStatusType.fail, msg);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
                return;
            }
            string handno = "";
            string groupno = "";
            List<string> handnoList = new List<string>();
            string newgroupno = handManager.GetNewGroupNo();
            foreach (var item in handList)
            {
                // groupno is read before the hand is moved to the new group. After the loop it
                // holds the previous group number of the last hand in the list, and that value is
                // what the log lookup and the log text below use.
                groupno = item.v_group_no;
                // For hands A(01) and B(02) this builds "A(01),B(02),", and the trailing comma is
                // trimmed below.
                handno += item.v_hand_name + "(" + item.v_hand_no + "),";
                handnoList.Add(item.v_hand_no);
                // GetNewGroupNo is called once before the loop, so every merged hand is saved with
                // the same group number.
                item.v_group_no = newgroupno;
                handManager.Modify(item);
            }
            handno = handno.TrimEnd(',');//去除多余的"，"
            string unitkey = "";
            // This looks up hands still listed under the last hand's previous group number, after
            // the merged hands have been saved. Their names are appended to the logged list only.
            List<base_hand_info> handlistOfGroup = handManager.GetZuHaoNoHandModel(groupno);
            if (null != handlistOfGroup && handlistOfGroup.Count > 0)
            {
                foreach (var item in handlistOfGroup)
                {
                    handno += item.v_hand_name + "(" + item.v_hand_no + "),";
                }
                handno = handno.TrimEnd(',');//去除多余的"，"
            }

            // The log text is user number, user name, the hand list and the previous group number,
            // joined with "+" as shown.
            string usermsg = string.Format("{0}+{1}+并组台号{2}到{3}组{4}", PublicVariables.CurrentUser.v_user_no, PublicVariables.CurrentUser.v_user_name, handno, groupno, unitkey);
            BLLFactory<base_user_messageManager>.Instance.AddUserMsgBySynchro(usermsg);//用户操作信息

            msg = "并组成功";
            dicReturn = GetDicReturn(((HandGroupCardsModelClass)e).bizNo, InfoStatusType.success, msg);
            // handNos lists only the merged hands' numbers, for example "01,02", and not the extra
            // group members added to the log text.
            dicReturn.Add("handNos", string.Join(",", handnoList));
            galvotro.JsonSendConvertor(webInstance, dicReturn);
        }

        /// <summary>
        /// 检查客台状态
        /// </summary>
        /// <param name="e"></param>
        private static void CheckHandAndRoomStatus(object e)
        {
            string msg = "";
            string roomname = "";
            string roomno = "";
            string usermsg = "";
            Dictionary<string, object> dicReturn = null;
            // roomInfo is null when roomNo matches no room. The code treats that as moving the
            // hand out of its room.
            var roomInfo = (base_room_Info)BLLFactory<RoomManager>.Instance.GetRoomInfoModel(((HandAndRoomModelClass)e).roomNo);
            var handInfo = (base_hand_info)BLLFactory<HandManager>.Instance.GetModelByNo(((HandAndRoomModelClass)e).handNo);
            // The hand's own change-room check runs first, and its failure message is returned as
            // is.
            if (!HandInfoManager.IsHandChangeRoom(handInfo, out msg))
            {
                dicReturn = GetDicReturn(((HandAndRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
                return;
            }
            // Moving a hand into the room it already has is refused.
            if (null != roomInfo && handInfo.i_room_pk == roomInfo.i_room_pk)
            {
                msg = "客台已在该场地";
                dicReturn = GetDicReturn(((HandAndRoomModelClass)e).bizNo, InfoStatusType.fail, msg);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
                return;
            }
            if (null != roomInfo)
            {
                roomno = roomInfo.v_room_no;
                roomname = roomInfo.v_room_name;
                msg = "客台转到指定场地成功";
                usermsg = string.Format("{0}+{1}+将{2}({3})转到{4}({5})", PublicVariables.CurrentUser.v_user_no,
                        PublicVariables.CurrentUser.v_user_name, handInfo.v_hand_name, handInfo.v_hand_no, roomname, roomno);
            }
            else
            {
                // In this branch roomname and roomno stay "", so the log ends with two empty
                // values and the reply carries empty roomNo and roomName.
                msg = "客台已移出场地";
                usermsg = string.Format("{0}+{1}+将{2}({3})移出场地{4}{5}", PublicVariables.CurrentUser.v_user_no,
                        PublicVariables.CurrentUser.v_user_name, handInfo.v_hand_name, handInfo.v_hand_no, roomname, roomno);
            }
            // The operation message is written before the hand's room is updated.
            BLLFactory<base_user_messageManager>.Instance.AddUserMsgBySynchro(usermsg);//用户操作信息
            // roomInfo is passed even when it is null, which is the move-out case.
            dBhelper.updateHandRoom(handInfo, roomInfo);

            dicReturn = GetDicReturn(((HandAndRoomModelClass)e).bizNo, InfoStatusType.success, msg);
            dicReturn.Add("handNo", handInfo.v_hand_no);
            dicReturn.Add("handName", handInfo.v_hand_name);
            dicReturn.Add("roomNo", roomno);
            dicReturn.Add("roomName", roomname);
            galvotro.JsonSendConvertor(webInstance, dicReturn);
        }

        /// <summary>
        /// 检查赠送消费
        /// </summary>
        /// <param name="e"></param>
        private static void ChecktGiveAwayHandPrestoreItem(object e)
        {
            string msg = "";
            Dictionary<string, object> dicReturn = null;
            bill_prestore_item itemClass = (bill_prestore_item)BLLFactory<Bill_PrestoreManager>.Instance.GetModelByNo(((ItemGiveAwayModelClass)e).itemKey);
            bool isGive = true;
            // A type of 1 means cancelling a give, so the validation is called with isGive false.
            // Any other value is handled as a give.
            if (1 == Convert.ToInt32(((ItemGiveAwayModelClass)e).type))
            {
                isGive = false;
            }
            if (!ItemsComManager.IsGiveItemMessage(itemClass, out msg, isGive))
            {
                dicReturn = GetDicReturn(((ItemGiveAwayModelClass)e).bizNo, InfoStatusType.fail, msg);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
                return;
            }
            if (1 == Convert.ToInt32(((ItemGiveAwayModelClass)e).type))
            {
                //取消赠送
                if (2 != itemClass.i_status)
                {
                    dicReturn = GetDicReturn(((ItemGiveAwayModelClass)e).bizNo, InfoStatusType.fail, "消费未赠送，无法取消");
                    galvotro.JsonSendConvertor(webInstance, dicReturn);
                    return;
                }
                msg = "取消赠送成功";
                itemClass.i_status = 0;
                // The total is restored from amount minus the modified price. For example, an
                // amount of 100 with a modify price of 20 gives a total of 80.
                itemClass.f_total_money = itemClass.f_amount - itemClass.f_modify_price;
                // The "[赠送]" marker added to the remark is stripped.
                itemClass.v_remark = itemClass.v_remark.Replace("[赠送]", "");
                BLLFactory<Bill_PrestoreManager>.Instance.Modify(itemClass);
                // The linked purse record is cancelled only after the item itself has been saved.
                BLLFactory<ItemsComManager>.Instance.CancelGiveAwayItem(itemClass.i_serv_purse_pk);
            }
            else
            {
                msg = "赠送成功";
                // f_amount must hold a value here. The full amount is passed as the given-away
                // sum.
                decimal m = itemClass.f_amount.Value;
                BLLFactory<ItemsComManager>.Instance.GiveAwayHandchargeItem(m, itemClass);
            }
            dicReturn = GetDicReturn(((ItemGiveAwayModelClass)e).bizNo, InfoStatusType.success, msg);
            // The item is serialized after the branch has run, so the reply reflects the changed
            // status, total and remark in the cancel case.
            dicReturn.Add("itemClass", jsonHelper.ToJSON(itemClass));
            dicReturn.Add("servPursePk", itemClass.i_serv_purse_pk);
            dicReturn.Add("type", ((ItemGiveAwayModelClass)e).type);
            galvotro.JsonSendConvertor(webInstance, dicReturn);
        }

        /// <summary>
        /// 检查退预存
        /// </summary>
        /// <param name="e"></param>
        private static void ChecktRefundHandPrestoreItem(object e)
        {
            string msg = "";
            Dictionary<string, object> dicReturn = null;
            bill_prestore_item itemClass = (bill_prestore_item)BLLFactory<Bill_PrestoreManager>.Instance.GetModelByNo(((ItemRefundModelClass)e).itemKey);
            // The item must pass the refund check before anything is changed.
            if (true == ItemsComManager.IsRefundPrestoreItemMessage(itemClass, out msg, true))
            {
                // The full f_amount is refunded, with null as the third argument. On success the
                // validation message is replaced by the success text.
                BLLFactory<ItemsComManager>.Instance.tuiPrestoreItem(itemClass.f_amount.Value, itemClass, null);
                msg = "退预存成功";
                dicReturn = GetDicReturn(((ItemRefundModelClass)e).bizNo, InfoStatusType.success, msg);
                dicReturn.Add("itemClass", jsonHelper.ToJSON(itemClass));
                dicReturn.Add("servPursePk", itemClass.i_serv_purse_pk);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
            }
            else
            {
                // On failure the reply carries the message produced by the refund check.
                dicReturn = GetDicReturn(((ItemRefundModelClass)e).bizNo, InfoStatusType.fail, msg);
                galvotro.JsonSendConvertor(webInstance, dicReturn);
            }
        }
    }
}
