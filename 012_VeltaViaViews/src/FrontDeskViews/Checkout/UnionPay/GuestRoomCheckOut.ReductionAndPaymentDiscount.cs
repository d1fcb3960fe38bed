/*
 * Applies room-fee waivers, consumption reductions and member payment-way discounts for the
 * guest-room checkout window. ReductionConsumption first offsets rows already marked derated, then
 * runs one entry-fee reduction mode, one overtime mode and, optionally, the service-item plan, all
 * against SellProductInfoList. CalTimeTotalData picks the item-type or plan-based room-fee waiver;
 * both move each qualifying room's RoomKtMoney and GuestRoomMoney on CheckoutManager from the
 * payable totals into the reduced totals. The payment-way methods reset discounts to a rate of 100
 * and then reapply the member discount for the chosen payment ways. In merged checkout, each
 * room's own list gets the same treatment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using VeltaVia.Models;

using GarviTro;

using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using System.Windows.Threading;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using VeltaVia.Modules.ReductionManager;
using System.Collections.Concurrent;
using NPOI.SS.UserModel;
using ElmeVia.Modules.ItemsManager;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using VeltaVia.Modules.DeviceInterface;
using System.Runtime.InteropServices;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 执行各类减免
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReductionConsumption()
        {
            // Runs first so that rows reduced by an earlier pass get an offsetting row and lose
            // their IsDerate flag before the modes below apply reductions again; without it those
            // rows would stay flagged with nothing cancelling them.
            ReverseDerateProducts();
            // Exactly one entry-fee path runs for values 0 to 4; any other value of
            // m_freeEntryWayType skips entry-fee reduction, and the overtime and service steps
            // below still run.
            if (m_freeEntryWayType == 0)
            {
                InPutMemberShipReductiondRoomMoneyItem();
            }
            else if (m_freeEntryWayType == 1)
            {
                InPutMemberShipReductiondRoomMoneyItemForCons();
            }
            else if (m_freeEntryWayType == 2)
            {
                // Mode 2 hands the whole consumption list to the bath-item plan reduction.
                BathFundReduction.ReductionBathItemForProgramme(SellProductInfoList);
            }
            else if (m_freeEntryWayType == 3)
            {
                // Modes 3 and 4 run only when m_startReducedTicketsItem is 1 and m_runBuyGiftReduction is true.
                if (m_startReducedTicketsItem == 1 && m_runBuyGiftReduction)
                {
                    // Mode 3 passes the current hand record, the consumption list,
                    // CheckoutManager.m_elseAllMoney and a fixed 0.
                    BathFundReduction.ReductionHandTypeForConsMoneryHandMoney(CheckoutManager.m_DataHandInfo, SellProductInfoList, CheckoutManager.m_elseAllMoney, 0);
                }
            }
            else if (m_freeEntryWayType == 4)
            {
                // Mode 4 builds a list holding the current hand only when it exists and has
                // i_guest_room_pk above 0; otherwise an empty list is passed on.
                List<base_hand_info> handInfoList = new List<base_hand_info>();
                if (CheckoutManager.m_DataHandInfo != null && CheckoutManager.m_DataHandInfo.i_guest_room_pk > 0)
                {
                    handInfoList.Add(CheckoutManager.m_DataHandInfo);
                }
                if (m_startReducedTicketsItem == 1 && m_runBuyGiftReduction)
                {
                    // The third and fourth arguments are passed as null and false.
                    BathFundReduction.ReductionHandCorrelationRoom(handInfoList, SellProductInfoList, null, false);
                }
            }
            // The overtime mode is chosen on its own, independent of the entry-fee mode; only 0, 1
            // and 2 do anything.
            if (m_freeEntryOverTimeWayType == 0)
            {
                InPutReductiondOverRoomMoneyItem();
            }
            else if (m_freeEntryOverTimeWayType == 1)
            {
                InPutReductiondOverRoomMoneyItemForCons();
            }
            else if (m_freeEntryOverTimeWayType == 2)
            {
                OverTimeDerate.HandOverTimeDprogrammeDerate(SellProductInfoList);
            }
            // The service-item plan reduction runs only when m_derateServer is 1, and it runs last.
            if (m_derateServer == 1)
            {
                BathFundReduction.ReductionServerItemForProgramme(SellProductInfoList);
            }
        }

        /// <summary>
        /// 为已减免的消费添加冲减记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReverseDerateProducts()
        {
            // ToList takes a snapshot because the loop adds reversal rows to SellProductInfoList;
            // enumerating the live query while adding would modify the collection during
            // enumeration.
            List<SellProductInfoModel> derateList = SellProductInfoList.Where(p => p.IsDerate).ToList();
            if (derateList == null)
            {
                return;
            }
            foreach (SellProductInfoModel sellProduct in derateList)
            {
                // Only rows with Status 0 are reversed.
                if (sellProduct.Status != 0)
                {
                    continue;
                }
                // Rows with zero quantity or zero discounted price get no reversal, and because
                // the loop skips the flag reset at the end, they keep IsDerate set.
                if (sellProduct.Quantity == 0 || sellProduct.AfterDiscountPrice == 0)
                {
                    continue;
                }
                // The reversal row copies the identity fields (Pk, Guid, vDdNo, hand, room, item
                // type) and negates Quantity and AfterDiscountPrice, so the pair sums to zero; for
                // example Quantity 2 and AfterDiscountPrice 88 yield a row with -2 and -88, while
                // Price stays positive.
                SellProductInfoModel reverseProduct = new SellProductInfoModel();
                reverseProduct.Quantity = -sellProduct.Quantity;
                reverseProduct.Price = sellProduct.Price;
                reverseProduct.Pk = sellProduct.Pk;
                reverseProduct.Name = "" + sellProduct.Name;
                reverseProduct.AfterDiscountPrice = -sellProduct.AfterDiscountPrice;
                reverseProduct.Discount = sellProduct.Discount;
                reverseProduct.StrDiscount = sellProduct.StrDiscount;
                reverseProduct.vDdNo = sellProduct.vDdNo;
                reverseProduct.StrHandName = sellProduct.StrHandName;
                reverseProduct.StrHandNo = sellProduct.StrHandNo;
                reverseProduct.StrRoomName = sellProduct.StrRoomName;
                reverseProduct.StrRoomNo = sellProduct.StrRoomNo;
                reverseProduct.StrType = sellProduct.StrType;
                reverseProduct.LuoDanTime = sellProduct.LuoDanTime;
                // Commission staff is cleared on the reversal row; the original row keeps its own.
                reverseProduct.StrCommissionStaff = "";
                reverseProduct.ItemType = sellProduct.ItemType;
                reverseProduct.Status = 0;
                reverseProduct.Guid = sellProduct.Guid;
                reverseProduct.ccsumstatic = 2;
                reverseProduct.Tickets = 1;
                // The new row is not flagged, so the IsDerate filter above excludes it and a later
                // pass never reverses a reversal.
                reverseProduct.IsDerate = false;
                reverseProduct.IsReductionOvertime = false;
                reverseProduct.SelectAllProductInfo = sellProduct.SelectAllProductInfo;
                SellProductInfoList.Add(reverseProduct);
                // Clearing the flag on the original means each derated row is reversed at most
                // once across repeated calls.
                sellProduct.IsDerate = false;
            }
        }

        /// <summary>
        /// 减免类型 提成 0
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReductionRoomMoneyByItemType()
        {
            #region 减免类型 提成 0
            // With both room totals at zero there is nothing to move, so the method returns at
            // once.
            if (CheckoutManager.roomKtMoney == 0 && CheckoutManager.m_guestRoomMoney == 0)
            {
                return;
            }

            //1.代表需要减免的房间消费,如果没有特殊项目消费,那代表房费不允许打折,如果有特殊项目,那就打
            decimal roomConsMoney = f_room_money_consumption_money;

            //3.获取需要排除打折的项目列表
            string[] typeArray = null;

            // The setting holds comma-separated item type ids; null or empty means no item types
            // qualify a room, so no waiver happens.
            string reductionRoomMoneyTypeList = v_reduction_room_money_type_show;
            if (reductionRoomMoneyTypeList == null || reductionRoomMoneyTypeList == "")
            {
                return;
            }
            typeArray = reductionRoomMoneyTypeList.Split(',');
            if (typeArray == null)
            {
                return;
            }
            decimal consMoney = 0;
            //重新计算要减免的金额
            if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 0)
            {
                RoomInforClass roomInforClass = null;
                foreach (base_room_Info roomInfo in CheckoutManager.m_roomInfoList)
                {
                    consMoney = 0;
                    // Rooms are matched by reference between RoomInfoModel and the entries of
                    // CheckoutManager.m_roomInfoList; a room with no matching entry in
                    // _roomInfoList is skipped.
                    roomInforClass = _roomInfoList.FirstOrDefault(p => p.RoomInfoModel == roomInfo);
                    if (roomInforClass == null)
                    {
                        continue;
                    }
                    // Each id is parsed with TryParse; an entry that fails to parse becomes 0 and
                    // sums items of ItemType 0, and a repeated id such as "3,3" counts its items
                    // twice.
                    int i = 0;
                    while (i < typeArray.Length)
                    {
                        int v_program_item_type_id = 0;
                        int.TryParse(typeArray[i], out v_program_item_type_id);
                        // Sums AfterDiscountPrice of the room's items of this type, so reversal
                        // rows with negative amounts lower the total.
                        consMoney += roomInforClass.SellProductInfoModelList.Where(p => p.ItemType == v_program_item_type_id).Sum(p => p.AfterDiscountPrice);
                        i++;
                    }
                    // Example: threshold 200 and types "3,5"; a room with type-3 items worth 120
                    // and type-5 items worth 90 reaches 210, so its fees are moved. A threshold of
                    // 0 lets every matched room qualify even with no such items.
                    if (consMoney >= roomConsMoney)
                    {
                        //整理 房费假金额
                        CheckoutManager.roomJmKtMoney += roomInforClass.RoomKtMoney;
                        // Each move keeps the sum of roomKtMoney and roomJmKtMoney unchanged, and
                        // likewise for m_guestRoomMoney and m_guestRoomYouHuiMoney.
                        CheckoutManager.roomKtMoney -= roomInforClass.RoomKtMoney;
                        //整理 房费
                        CheckoutManager.m_guestRoomYouHuiMoney += roomInforClass.GuestRoomMoney;
                        CheckoutManager.m_guestRoomMoney -= roomInforClass.GuestRoomMoney;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 减免类型 满金额打折 1
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReductionRoomMoneyByProgramme()
        {
            #region 减免类型 满金额打折
            // The same early return as in the item-type waiver: nothing to move when both totals
            // are zero.
            if (CheckoutManager.roomKtMoney == 0 && CheckoutManager.m_guestRoomMoney == 0)
            {
                return;
            }
            //1.获取 底金减房费满金额打折的流水促销方案
            List<sale_plan_breaks> programmeList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(3, 0);
            //2.如果会员不为空获取会员常规类型的促销方案
            mem_data memberData = MemberManager.MemberData;
            if (memberData != null)
            {
                //2.1 获取会员卡的情况
                mem_type memType = MemberProfileManager.Instance.getLxModel(memberData.v_hy_lx_no);
                if (memType != null)
                {
                    // Plans for the member's type are looked up by the type's pk and appended only
                    // when some exist.
                    List<sale_plan_breaks> lxProgrammeList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(3, memType.pk);
                    if (lxProgrammeList != null && lxProgrammeList.Count > 0)
                    {
                        programmeList.AddRange(lxProgrammeList);
                    }
                }
            }
            //3.判断每一个方案是否达到需求
            if (programmeList == null || programmeList.Count == 0)
            {
                return;
            }
            // Every matching plan is checked on its own, but a room's fee is moved at most once
            // even when it meets several plans.
            HashSet<RoomInforClass> reducedRooms = new HashSet<RoomInforClass>();
            foreach (sale_plan_breaks programme in programmeList)
            {
                // Plans with no detail rows cannot be met and are skipped.
                List<sale_plan_breaks_detail> programmeDetailList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(programme.pk);
                if (programmeDetailList == null || programmeDetailList.Count == 0)
                {
                    continue;
                }
                if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 0)
                {
                    RoomInforClass roomInforClass = null;
                    foreach (base_room_Info roomInfo in CheckoutManager.m_roomInfoList)
                    {
                        roomInforClass = _roomInfoList.FirstOrDefault(p => p.RoomInfoModel == roomInfo);
                        if (roomInforClass == null)
                        {
                            continue;
                        }
                        // The set is checked first, so a room already reduced by an earlier plan
                        // is not evaluated again.
                        if (!reducedRooms.Contains(roomInforClass) && IsReductionRoomMoney(programme, programmeDetailList, roomInforClass.SellProductInfoModelList))
                        {
                            reducedRooms.Add(roomInforClass);
                            //整理 房费假金额
                            CheckoutManager.roomJmKtMoney += roomInforClass.RoomKtMoney;
                            CheckoutManager.roomKtMoney -= roomInforClass.RoomKtMoney;
                            //整理 房费
                            CheckoutManager.m_guestRoomYouHuiMoney += roomInforClass.GuestRoomMoney;
                            CheckoutManager.m_guestRoomMoney -= roomInforClass.GuestRoomMoney;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 判断 是否满足方案的条件
        /// </summary>
        /// <param name="pSellProductInfoModel">商品消费列表</param>
        /// <returns>true代表满足方案条件</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReductionRoomMoney(sale_plan_breaks programme, List<sale_plan_breaks_detail> programmeDetailList, ObservableCollection<SellProductInfoModel> pSellProductInfoModel)
        {
            // A null plan, detail list or item list never qualifies.
            if (pSellProductInfoModel == null || programme == null || programmeDetailList == null)
            {
                return false;
            }
            // i_break_mode chooses the rule: 1 needs any one listed good, 2 needs all of them, 3
            // needs at least f_amount of them; any other mode returns false.
            if (programme.i_break_mode == 1)
            {
                //任意
                foreach (SellProductInfoModel sellProductInfoModel in pSellProductInfoModel)
                {
                    // Items without a PrestoreItem cannot match a detail row and are ignored in
                    // every mode.
                    if (sellProductInfoModel.PrestoreItem == null)
                    {
                        continue;
                    }
                    // Matching compares the item's PrestoreItem.i_item_pk with the detail's
                    // i_good_pk; the first match returns true.
                    sale_plan_breaks_detail breaksDetail = programmeDetailList.FirstOrDefault(p => p.i_good_pk == sellProductInfoModel.PrestoreItem.i_item_pk);
                    if (breaksDetail == null)
                    {
                        continue;
                    }
                    return true;
                }
            }
            else if (programme.i_break_mode == 2)
            {
                //必备
                bool isAllHave = true;
                foreach (sale_plan_breaks_detail breaksDetail in programmeDetailList)
                {
                    // After the first missing good, the rest of the details are skipped and the
                    // result stays false.
                    if (!isAllHave)
                    {
                        continue;
                    }
                    SellProductInfoModel sellProductInfoModel = pSellProductInfoModel.FirstOrDefault(p => p.PrestoreItem != null && p.PrestoreItem.i_item_pk == breaksDetail.i_good_pk);
                    if (sellProductInfoModel == null)
                    {
                        isAllHave = false;
                    }
                }
                // An empty detail list would leave isAllHave true, but both callers skip plans
                // without details.
                if (isAllHave)
                {
                    return true;
                }
            }
            else if (programme.i_break_mode == 3)
            {
                //两项组合
                int fitCount = 0;
                // Counts detail rows that have at least one matching item; two detail rows for the
                // same good each count.
                foreach (sale_plan_breaks_detail breaksDetail in programmeDetailList)
                {
                    SellProductInfoModel sellProductInfoModel = pSellProductInfoModel.FirstOrDefault(p => p.PrestoreItem != null && p.PrestoreItem.i_item_pk == breaksDetail.i_good_pk);
                    if (sellProductInfoModel == null)
                    {
                        continue;
                    }
                    else
                    {
                        fitCount++;
                    }
                }
                // Example: details for goods A, B and C, with A and C consumed, give fitCount 2,
                // so f_amount 2 qualifies and f_amount 3 does not.
                if (fitCount >= programme.f_amount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 计算金额限额
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalTimeTotalData()
        {
            //剩余底金不为0,才处理减房费
            if (i_start_reduced_room_money == 0)
            {
                return;
            }
            else
            {
                // Type 0 waives by item-type spending, type 1 by marketing plans; any other value
                // waives nothing.
                if (i_room_money_reduced_type == 0)
                {
                    ReductionRoomMoneyByItemType();
                }
                else if (i_room_money_reduced_type == 1)
                {
                    ReductionRoomMoneyByProgramme();
                }
            }
        }

        /// <summary>
        /// Event handler that forwards to FingerReaderManager.FreeFingerprintDelegate; sender and
        /// arguments are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _freeFingerprint(object sender, EventArgs e)
        {
            VeltaVia.Modules.DeviceInterface.FingerReaderManager.FreeFingerprintDelegate();
        }
        /// <summary>
        /// 获取当前可用的支付方式
        /// </summary>
        /// <returns>支付方式</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<base_cashier_way> getCheckOutPaymentWay()
        {
            // Returns the cashier way of every payment row whose CheckWay is Visible, in source
            // order; the list is empty when none are visible.
            List<base_cashier_way> baseCashierWays = 
                CheckOutPaymentWayModelDataSource.Where(p => p.CheckWay == Visibility.Visible).Select(p => p.baseCashierWay).ToList();
            return baseCashierWays;
        }

        /// <summary>
        /// 将会员优惠减免到支付方式上
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPaymentWayDiscount()
        {
            // Payment-way discounts apply only when a member is loaded and the member's type has
            // i_youhui_type above 0.
            if (MemberManager.MemberData != null)
            {
                mem_type memType = MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                if (memType != null && memType.i_youhui_type > 0)
                {
                    ObservableCollection<SellProductInfoModel> sellProductInfoModels = getCurrentSellProductList();
                    // The rate of 100 is passed first to reset discounts across all consumption.
                    // Then, when m_isMergedRoomCheckout is set, each room's own list is reset too, before the
                    // per-payment discount is applied.
                    DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, MemberManager.MemberData);
                    if (m_isMergedRoomCheckout)
                    {
                        foreach (RoomInforClass roomInforClass in RoomInfoList)
                        {
                            sellProductInfoModels = roomInforClass.SellProductInfoModelList;
                            DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, MemberManager.MemberData);
                        }
                    }
                    // The member discount is then applied against all currently visible payment
                    // ways.
                    SetCheckPaymentSellDiscount(memType, getCheckOutPaymentWay());
                }
            }
        }

        /// <summary>
        /// 指定支付方式,减免前台消费金额
        /// </summary>
        /// <param name="baseCashierWay">减免支付方式</param>
        /// <returns>true 减免成功 false 减免失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetPaymentWayDiscount(base_cashier_way baseCashierWay)
        {
            // Starts true, so a non-member or a member type without i_youhui_type always succeeds
            // without a prompt.
            bool isSetCustomDiscountSuccess = true;
            mem_type memType = null;
            if (MemberManager.MemberData != null)
            {
                memType = MemberProfileManager.Instance.getLxModel(MemData.v_hy_lx_no);
                if (memType != null && memType.i_youhui_type > 0)
                {
                    List<base_cashier_way> baseCashierWays = new List<base_cashier_way>();
                    baseCashierWays.Add(baseCashierWay);
                    // The check gets a new list holding the current consumption items and only
                    // this payment way.
                    List<SellProductInfoModel> sellProductInfoModels = new List<SellProductInfoModel>(getCurrentSellProductList());
                    isSetCustomDiscountSuccess = ElmeVia.Modules.DiscountManager.DiscountManager.Instance.IsCouPonDiscountValue(sellProductInfoModels, MemberManager.MemberData, baseCashierWays);
                }
            }
            // When the check fails, the operator is asked; on yes the way joins the visible ways
            // and discounts are recomputed, on no the method returns false.
            if (!isSetCustomDiscountSuccess && memType != null)
            {
                string cashierWayType = string.Format("{0}消费", baseCashierWay.v_payment_way);
                MessageBoxResult msgResult = MessageBoxHelper.ShowTipMessageBox(cashierWayType, MessageBoxButton.YesNo);
                if (ConfirmAction.isConfirmed(msgResult, ConfirmAction.ButtonListFalg.isYesNo))
                {
                    List<base_cashier_way> baseCashierWays = getCheckOutPaymentWay();
                    if (baseCashierWays != null)
                    {
                        baseCashierWays.Add(baseCashierWay);
                    }
                    else
                    {
                        baseCashierWays = new List<base_cashier_way>();
                        baseCashierWays.Add(baseCashierWay);
                    }
                    ObservableCollection<SellProductInfoModel> sellProductInfoModels = getCurrentSellProductList();
                    // Discounts are reset to 100 before recomputing, the same order as in the
                    // parameterless overload.
                    DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, MemberManager.MemberData);
                    if (m_isMergedRoomCheckout)
                    {
                        foreach (RoomInforClass roomInforClass in RoomInfoList)
                        {
                            sellProductInfoModels = roomInforClass.SellProductInfoModelList;
                            DiscountManager.Instance.SetDiscountValue(100, ref sellProductInfoModels, MemberManager.MemberData);
                        }
                    }
                    // Success is forced to true after the recomputation, whatever the earlier
                    // check returned.
                    SetCheckPaymentSellDiscount(memType, baseCashierWays);
                    isSetCustomDiscountSuccess = true;
                }
                else
                {
                    isSetCustomDiscountSuccess = false;
                }
            }
            return isSetCustomDiscountSuccess;
        }

        /// <summary>
        /// 判断会员优惠下是否只保留押金支付方式
        /// </summary>
        /// <param name="memType">会员类型</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isIndicatedCheckPaymentStoreValue(mem_type memType)
        {
            // Returns true with no change when there is no member discount or no payment rows.
            if (memType == null || memType.i_youhui_type == 0 || CheckOutPaymentWayModelDataSource == null || CheckOutPaymentWayModelDataSource.Count == 0)
            {
                return true;
            }
            // At least one visible payment row is needed before the operator is asked anything.
            CheckoutManager.CheckOutPaymentWayModel model = CheckOutPaymentWayModelDataSource.FirstOrDefault(p => p.CheckWay == Visibility.Visible);
            if (model == null)
            {
                return true;
            }
            // Declining the choice returns false and leaves the payment rows unchanged.
            if (!MessageBoxHelper.ShowChoice("", ""))
            {
                return false;
            }
            else
            {
                // Rows that are not cash-pledge are collected first and removed afterwards,
                // because removing from CheckOutPaymentWayModelDataSource while enumerating it
                // would throw; only cash-pledge rows remain.
                ObservableCollection<CheckoutManager.CheckOutPaymentWayModel> newCheckOutPaymentWayModelDataSource = new ObservableCollection<CheckoutManager.CheckOutPaymentWayModel>();
                foreach (CheckoutManager.CheckOutPaymentWayModel payment in CheckOutPaymentWayModelDataSource)
                {
                    if (payment.IsCashPledge)
                    {
                    }
                    else
                        newCheckOutPaymentWayModelDataSource.Add(payment);
                }

                foreach (CheckoutManager.CheckOutPaymentWayModel payment in newCheckOutPaymentWayModelDataSource)
                {
                    CheckOutPaymentWayModelDataSource.Remove(payment);
                }
                // The shared CheckoutManager list is rebuilt from the remaining rows so both stay
                // in step.
                CheckoutManager.checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList();
                return true;
            }
        }
        /// <summary>
        /// 打印消费的套餐条数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void printConsPackageRecord()
        {
            // Package details come from the current consumption list; with none, nothing is shown.
            List<bill_prestore_item> packagePrestoreItemList = 
                PackageDataManager.getPackageDetailModel(getCurrentSellProductList());
            if (packagePrestoreItemList == null || packagePrestoreItemList.Count == 0)
            {
                return;
            }
            // The merged result is only checked for emptiness here.
            List<bill_prestore_item> prestoreItemList = PackageDataManager.newMergeItemComboInfo(packagePrestoreItemList);
            if (prestoreItemList == null || prestoreItemList.Count == 0)
            {
                return;
            }
            ElmeVia.Models.Model.ListHandModel listHandModel = new ElmeVia.Models.Model.ListHandModel();
            ObservableCollection<ElmeVia.Models.Model.ListHandModel> listHandModelCollection = 
                new ObservableCollection<ElmeVia.Models.Model.ListHandModel>();
            // The hand record takes precedence over the room table; with neither, ConsInfo and
            // RoomId keep their defaults.
            if (CheckoutManager.m_DataHandInfo != null)
            {
                listHandModel.ConsInfo = "" + CheckoutManager.m_DataHandInfo.v_no;
                listHandModel.RoomId = CheckoutManager.m_DataHandInfo.v_dd_no;
            }
            else if (CheckoutManager.m_DataRoomTable != null)
            {
                listHandModel.ConsInfo = "" + CheckoutManager.m_DataRoomTable.v_no;
                listHandModel.RoomId = CheckoutManager.m_DataRoomTable.v_dd_no;
            }
            listHandModel.BillPrestoreItemList = packagePrestoreItemList;
            listHandModelCollection.Add(listHandModel);
            NewCheckOutPackageWindow packageRecordInfo = new NewCheckOutPackageWindow();
            packageRecordInfo.m_SellProductInfoList = listHandModelCollection;
            // The window calls back into findVIPCardInfo, and ShowDialog blocks until it closes.
            packageRecordInfo.delegateSelectCheckout = findVIPCardInfo;
            packageRecordInfo.ShowDialog();
        }

        /// <summary>
        /// 按会员类型和所选支付方式重新计算商品折扣（合并结账时每个房间的商品也一并计算）
        /// </summary>
        /// <param name="memType">会员类型</param>
        /// <param name="baseCashierWays">参与计算的支付方式</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCheckPaymentSellDiscount(mem_type memType, List<base_cashier_way> baseCashierWays)
        {
            // Applies the member discount to the current list, then to each room's list in merged
            // checkout; callers reset discounts to 100 beforehand.
            ObservableCollection<SellProductInfoModel> sellProductInfoModels = getCurrentSellProductList();
            DiscountManager.Instance.memberDiscount(memType, MemberManager.MemberData, sellProductInfoModels, baseCashierWays);
            if (m_isMergedRoomCheckout)
            {
                foreach (RoomInforClass roomInforClass in RoomInfoList)
                {
                    DiscountManager.Instance.memberDiscount(memType, MemberManager.MemberData, roomInforClass.SellProductInfoModelList, baseCashierWays);
                }
            }
        }
    }
}
