/*
 * Handles two interface requests and reports each outcome only by logging a ResultSend dictionary
 * as JSON; neither method returns anything. OpenHand checks the requested hands, resolves the
 * room, member, cashier way, time rule and staff once, then opens every usable hand under one new
 * bill number through HandInfoManager.SendOutHand. ChangeHand checks an old and a new hand number
 * and merges the two hand records. It then points the bill's order and prestore items at the new
 * hand and unlinks the old hand from the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Models.Model;
using ElmeVia.Models.Model.APPManagerParameter;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.APPManager
{
    public partial class WebManagerAPP
    {
        /// <summary>
        /// 接口-开台
        /// </summary>
        /// <param name="e"></param>
        private static void OpenHand(object e)
        {
            //获取结果
            string mes = "";
            //参数记录
            Dictionary<string, object> paraValue = null;
            // An empty or missing hand list is rejected before any lookup, so no bill number is
            // created and only a failure result is logged.
            if (((OpenHandModelClass)e).handList == null || ((OpenHandModelClass)e).handList.Count == 0)
            {
                mes = "输入的参数非法！";
                paraValue = ResultSend(((OpenHandModelClass)e).bizNo, InfoStatusType.fail, mes);
                PublicVariables.Logger.WriteLog(JsonConvert.SerializeObject(paraValue));
                return;
            }
            List<base_hand_info> handList = new List<base_hand_info>();
            base_hand_info handInfo = null;
            // Hands that fail IsSendOutHand are dropped without stopping the request; the
            // remaining hands are still opened.
            foreach (OpenHandModelClassDataHandList item in ((OpenHandModelClass)e).handList)
            {
                handInfo = PublicVariables.HandBll.GetHandInfoByNo(item.handNo);
                if (HandInfoManager.IsSendOutHand(handInfo, out mes))
                {
                    handList.Add(handInfo);
                }
            }
            // A room number with no match leaves roomInfo null, which the loop below turns into
            // blank room fields on each hand.
            base_room_Info roomInfo = PublicVariables.RoomBll.GetRoomInfoByNo(((OpenHandModelClass)e).roomNo);
            mem_data memInfo = null;
            // A member is attached only when a card is given and the web service lookup succeeds;
            // otherwise every hand is opened without member data.
            if (!string.IsNullOrEmpty(((OpenHandModelClass)e).memberCard))
            {
                if (PublicVariables.WebServiceManager.SelectWebMemberInfo(((OpenHandModelClass)e).memberCard, 1, ref mes))
                {
                    memInfo = PublicVariables.MemberBll.GetMemberByCard(((OpenHandModelClass)e).memberCard);
                }
            }
            base_cashier_way cashWay = null;
            if (!string.IsNullOrEmpty(((OpenHandModelClass)e).cashierNo))
            {
                cashWay = PublicVariables.CashierWayBll.GetCashierWay(((OpenHandModelClass)e).cashierNo);
            }
            base_time_rules rule = null;
            if (!string.IsNullOrEmpty(((OpenHandModelClass)e).jfgzName))
            {
                rule = PublicVariables.TimeRulesBll.GetTimeRuleByName(((OpenHandModelClass)e).jfgzName);
            }
            emp_staff_info staff = PublicVariables.StaffBll.GetStaffByNo(((OpenHandModelClass)e).operNo);
            // The bill number is created once, outside the loop, so all hands opened by one
            // request share the same bill.
            string billNo = PublicVariables.HandBll.CreateBillNo();
            List<string> handNoList = new List<string>();
            foreach (base_hand_info hand in handList)
            {
                base_hand_type handTypeInfo = PublicVariables.HandBll.GetHandType(hand.i_hand_type_pk);
                ZenrarenDataGridModel itemInfo = new ZenrarenDataGridModel();
                if (handTypeInfo != null)
                {
                    // A hand type without a goods amount counts as quantity 1.
                    itemInfo.Amount = (handTypeInfo.f_goods_amount == null) ? decimal.One : handTypeInfo.f_goods_amount.Value;
                    // i_item_type picks which one of goods, package or project is loaded; any
                    // other value leaves all three unset.
                    if (handTypeInfo.i_item_type == 0)
                    {
                        itemInfo.GoodsInfo = PublicVariables.GoodsBll.GetGoodsInfo(handTypeInfo.i_goods_pk.Value);
                    }
                    else if (handTypeInfo.i_item_type == 1)
                    {
                        itemInfo.PackageInfo = PublicVariables.GoodsBll.GetPackageInfo(handTypeInfo.i_goods_pk.Value);
                    }
                    else if (handTypeInfo.i_item_type == 2)
                    {
                        itemInfo.ProjectInfo = PublicVariables.ProjectBll.GetProjectInfo(handTypeInfo.i_goods_pk.Value);
                    }
                }
                // The time rule fields on the hand are overwritten only when a rule name was given
                // and found; otherwise the hand keeps its own.
                if (rule != null)
                {
                    hand.i_jfgz_pk = new int?(rule.i_jfgz_pk);
                    hand.s_jfgz_name = rule.s_jfgz_name;
                }
                if (roomInfo != null)
                {
                    hand.i_room_pk = new int?(roomInfo.i_room_pk);
                    hand.s_room_no = roomInfo.s_room_no;
                    hand.s_room_name = roomInfo.s_room_name;
                }
                else
                {
                    // Without a matched room the hand's room fields are reset to 0 and empty
                    // strings rather than keeping earlier values.
                    hand.i_room_pk = new int?(0);
                    hand.s_room_no = "";
                    hand.s_room_name = "";
                }
                itemInfo.HandInfo = hand;
                // Each hand in the request gets the same deposit, discount, cashier way, member
                // and staff.
                itemInfo.DepositMoney = Convert.ToDecimal(((OpenHandModelClass)e).depositMoney);
                itemInfo.CashierWay = cashWay;
                itemInfo.DiscountMoney = decimal.Zero;
                itemInfo.CompanyNumber = PublicVariables.CurrentUser.CompanyNumber;
                itemInfo.Mark = ((OpenHandModelClass)e).mark;
                itemInfo.MemberInfo = memInfo;
                itemInfo.StaffInfo = staff;
                itemInfo.HandInfo.s_bill_no = billNo;
                HandInfoManager.SendOutHand(itemInfo, billNo, out mes, null);
                // One entry is added per hand that passed IsSendOutHand, so hands A1 and A2 are
                // logged below as "A1;A2".
                handNoList.Add(hand.s_hand_no);
            }
            mes = "创建成功！";
            paraValue = ResultSend(((OpenHandModelClass)e).bizNo, InfoStatusType.success, mes);
            paraValue.Add("handNoList", string.Join(";", handNoList));
            PublicVariables.Logger.WriteLog(JsonConvert.SerializeObject(paraValue));
        }

        /// <summary>
        /// 接口-换牌
        /// </summary>
        /// <param name="e"></param>
        private static void ChangeHand(object e)
        {
            //获取结果
            string mes = "";
            //参数记录
            Dictionary<string, object> paraValue = null;
            base_hand_info handInfo = null;
            base_hand_info handInfoOld = null;
            bill_order_data orderInfo = null;
            List<bill_prestore_item> billList = null;

            // IsReplaceHandMessage fills both hand records through ref; when it returns false, mes
            // carries the reason logged in the failure result.
            if (HandInfoManager.IsReplaceHandMessage(((ChangeHandModelClass)e).pastHandNo, ((ChangeHandModelClass)e).handNo, ref handInfoOld, ref handInfo, out mes))
            {
                // After this call the bill number is read from the new hand, so the order and
                // prestore lookups below go through handInfo.
                HandInfoManager.ReplaceHandInfo(ref handInfoOld, ref handInfo);
                PublicVariables.HandBll.UpdateHandInfo(handInfo);
                orderInfo = PublicVariables.BillsManager.GetBillOrderByBillNo(handInfo.s_bill_no);
                // The order is moved to the new hand's key, number and card only if one exists for
                // the bill; otherwise orderNo is logged as null.
                if (orderInfo != null)
                {
                    orderInfo.i_hand_pk = new int?(handInfo.i_hand_pk);
                    orderInfo.s_hand_no = handInfo.s_hand_no;
                    orderInfo.s_card_no = handInfo.s_card_no;
                    PublicVariables.BillsManager.UpdateBillOrder(orderInfo);
                }
                // Each prestore item of the bill is relabelled with the new hand and card number
                // and saved one at a time.
                billList = PublicVariables.BillsManager.GetPrestoreItemsDDModel(handInfo.s_bill_no, false);
                if (billList != null && billList.Count > 0)
                {
                    foreach (var item in billList)
                    {
                        item.s_hand_no = handInfo.s_hand_no;
                        item.s_card_no = handInfo.s_card_no;
                        PublicVariables.BillsManager.UpdatePrestoreItem(item);
                    }
                }
                // The old hand's bill number is cleared only after the order and items have been
                // moved, so the bill stays reachable through one of the hands throughout.
                handInfoOld.s_bill_no = "";
                PublicVariables.HandUseBll.UpdateHandInfo(handInfoOld);
                mes = "换牌成功！";
                paraValue = ResultSend(((ChangeHandModelClass)e).bizNo, InfoStatusType.success, mes);
                // The result carries the order number plus both hand numbers so the log shows
                // which hand replaced which.
                paraValue.Add("orderNo", orderInfo == null ? null : (object)orderInfo.s_order_no);
                paraValue.Add("baseHandInfo", handInfo.s_hand_no);
                paraValue.Add("baseOldHandInfo", handInfoOld.s_hand_no);
                PublicVariables.Logger.WriteLog(JsonConvert.SerializeObject(paraValue));
                return;
            }

            paraValue = ResultSend(((ChangeHandModelClass)e).bizNo, InfoStatusType.fail, mes);
            PublicVariables.Logger.WriteLog(JsonConvert.SerializeObject(paraValue));
        }
    }
}
