/*
 * Applies a member type's discount scheme to the checkout and recomputes the totals, and starts
 * fingerprint verification for a member. CheckOutNewCalYHFAValue works on the hand product list
 * control when m_UnionPayMode is 3 and on the product list control otherwise. It picks a
 * DiscountManager call by the member type's i_youhui_type, then passes percentage values to
 * SetProductDiscount or SetRoomDishMemberDiscoiunt. Those two write per-item time money and the
 * control's discount fields, then ask the control to recompute its time totals. The list
 * properties are then reassigned and CalTotalData(true) recomputes the member amounts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using BribeRo;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.SystemManager;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        /// <summary>
        /// 计算有优惠方案的金额
        /// </summary>
        private void CheckOutNewCalYHFAValue(mem_type mt, List<base_cashier_way> CashWay)
        {
            //计算优惠方案金额完成
            ModifyCheckMode();
            // Mode 3 works only on Checkout_HandProductListUCtrl.sellProductInfoList, and every
            // other mode works only on Checkout_ProductListUCtrl.sellProductInfos; the two
            // branches mirror each other case by case.
            if (m_UnionPayMode == 3)
            {
                // Only types 1, 2 and 3 change prices; any other value skips discounting but still
                // runs the integral rules and the refresh below.
                switch (mt.i_youhui_type)
                {
                    case 1:
                        DiscountManager.Instance.CalAllMoreHandDishesMemberPrice(mt, ref Checkout_HandProductListUCtrl.sellProductInfoList, MemberManager.MemberData, CashWay);
                        break;
                    case 2:
                        // Type 2 needs i_guding_zhekou to have a value, because .Value is read
                        // both here and in the cast on the next line.
                        DiscountManager.Instance.SetMoreHandDiscountValue(mt.i_guding_zhekou.Value, ref Checkout_HandProductListUCtrl.sellProductInfoList, MemberManager.MemberData, CashWay);
                        // The same fixed percentage is also applied to the time-based charges, so
                        // room and service money get the discount the products got.
                        SetProductDiscount((decimal)mt.i_guding_zhekou);
                        break;
                    case 3:
                        DiscountManager.Instance.CalMoreHandDiscountFA(mt.i_zkfa_pk.Value, ref Checkout_HandProductListUCtrl.sellProductInfoList, MemberManager.MemberData, CashWay);
                        // The package is looked up with the same key used for the product
                        // discount; if none is found, only products are discounted and the
                        // control's room and service percentages keep their earlier values.
                        sale_discount_package tm_youhui = MarketingProgramManager.Instance.getFaLBModel(mt.i_zkfa_pk.Value);
                        if (tm_youhui != null)
                        {
                            // Package fields map in order to serveMoney, roomMoney, gdRoomMoney
                            // and gdQcMoney.
                            SetRoomDishMemberDiscoiunt((decimal)tm_youhui.i_discount_service_charge, (decimal)tm_youhui.i_discount_room_charge, (decimal)tm_youhui.i_room_money_discount,(decimal) tm_youhui.i_discount_equipment_charge);
                        }
                        break;
                    default:
                        break;
                }
                // Integral rules run per hand entry on its nested product list, and entries with
                // no products are skipped.
                foreach (var item in Checkout_HandProductListUCtrl.sellProductInfoList)
                {
                    if (item.SellProductInfoModelList != null && item.SellProductInfoModelList.Count > 0)
                    {
                        //检验订单的商品积分赠送规则
                        DiscountManager.Instance.memberIntegral(mt, item.SellProductInfoModelList, MemberManager.MemberData);
                    }
                }
            }
            else
            {
                //计算最优价格
                switch (mt.i_youhui_type)
                {
                    case 1:
                        DiscountManager.Instance.CalAllDishesMemberPrice((mem_type)mt, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData, CashWay);
                        break;
                    case 2:
                        DiscountManager.Instance.SetDiscountValue(mt.i_guding_zhekou.Value, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData, CashWay);
                        SetProductDiscount((decimal)mt.i_guding_zhekou);
                        break;
                    case 3:
                        DiscountManager.Instance.CalDiscountFA(mt.i_zkfa_pk.Value, ref Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData, CashWay);
                        sale_discount_package tm_youhui = MarketingProgramManager.Instance.getFaLBModel(mt.i_zkfa_pk.Value);
                        if (tm_youhui != null)
                        {
                            SetRoomDishMemberDiscoiunt((decimal)tm_youhui.i_discount_service_charge, (decimal)tm_youhui.i_discount_room_charge, (decimal)tm_youhui.i_room_money_discount,(decimal)tm_youhui.i_discount_equipment_charge);
                        }
                        break;
                    default:
                        break;
                }
                // ToList makes a new list holding the items as they stand after discounting, so
                // later changes to sellProductInfos do not alter this list's membership.
                CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.ToList();
                DiscountManager.Instance.memberIntegral(mt, Checkout_ProductListUCtrl.sellProductInfos, MemberManager.MemberData);
            }
            //更新商品列表
            SetAllProtoductDiscount();
            ShowAllHandProtoductDiscount();
            //计算会员所有金额
            CalTotalData(true);
        }

        /// <summary>
        /// 刷新商品列表：折扣计算可能换掉了列表对象，重新赋值使列表显示折后商品
        /// </summary>
        private void SetAllProtoductDiscount()
        {
            Checkout_ProductListUCtrl.SellProductInfoList = Checkout_ProductListUCtrl.sellProductInfos;
        }

        /// <summary>
        /// 刷新手牌商品列表：折扣计算可能换掉了列表对象，重新赋值使列表显示折后商品
        /// </summary>
        private void ShowAllHandProtoductDiscount()
        {
            Checkout_HandProductListUCtrl.SellProductInfoList = Checkout_HandProductListUCtrl.sellProductInfoList;
        }

        #region 指纹验证相关

        /// <summary>
        /// 验证操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickFinger(object sender, RoutedEventArgs e)
        {
            // The uncleared-hand check runs only when a hand list is loaded; otherwise it goes
            // straight to fingerprint verification.
            if (CheckoutManager.m_handInfoList != null)
            {
                List<base_hand_info> hand = CheckoutManager.GetNoClearHandLockList(this);

                // The read-smart-lock state of whichever control is visible is reset before the
                // uncleared check, so the reset happens even when verification is refused below.
                if (Checkout_HandProductListUCtrl.Visibility == Visibility.Visible)
                {
                    Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
                }
                else
                {
                    Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
                }

                // Any uncleared hand stops verification, and the notice shows the text
                // ReceWxIdsOne builds from those hands.
                if (hand != null && hand.Count > 0)
                {
                    string hands = ReceWxIdsOne(hand);
                    MessageBoxHelper.ShowNotice("" + hands + "", "");
                    return;
                }
            }

            List<string> fingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
            // With no enrolled fingerprints nothing happens and no message is shown.
            if (fingerList != null && fingerList.Count > 0)
            {
                // The flag and the cleared device view are set before the reader starts, so the
                // callbacks see them.
                _stateFlagE = true;

                PublicVariables.FingerprintDeviceFromView = "";

                // startGetFingerInfo receives the verification result, and
                // cusFingerReaderStatusChanged is called when the device opens.
                FingerReaderManager.FingerprintVerification(fingerList, new FingerReaderManager.FingerprintVerificationCompleteDelegate(startGetFingerInfo), new FingerReaderManager.FingerprintDeviceOpenDelegate(cusFingerReaderStatusChanged));
            }

        }

        /// <summary>
        /// 设置优惠后的金额
        /// </summary>
        /// <param name="money">优惠金额</param>
        private void SetProductDiscount(decimal money)
        {
            base_time_rules basere = null;
            if (m_UnionPayMode == 3)
            {
                //检查是否为空
                if (Checkout_HandProductListUCtrl.SellProductInfoList == null)
                {
                    // Returning here skips setting the control fields and the recompute, so the
                    // old percentages stay.
                    return;
                }
                foreach (var item1 in Checkout_HandProductListUCtrl.SellProductInfoList)
                {
                    if (item1.HandData != null && item1.HandData.i_jfgz_pk > 0)
                    {
                        basere = TimeRulesManager.Instance.GetTimeRulesModel((int)item1.HandData.i_jfgz_pk);
                        // Only items whose time rule has i_jfgz_discount equal to 1 get discounted
                        // time money; the others keep their previous fwfJfMoney and RoomJfMoney.
                        if (basere != null && basere.i_jfgz_discount == 1)
                        {
                            // The values are percentages of the original: f_fwf_money 200 with
                            // money 80 gives fwfJfMoney 160.
                            item1.fwfJfMoney = item1.HandData.f_fwf_money.Value * money / 100;
                            item1.RoomJfMoney = item1.HandData.f_room_money.Value * money / 100;
                        }

                    }
                }
                // The hand control has no m_qcZheKouValue write, unlike the product list branch,
                // so only three fields take the percentage.
                Checkout_HandProductListUCtrl.m_roomZheKouValue = money;
                Checkout_HandProductListUCtrl.m_serveZheKouValue = money;
                Checkout_HandProductListUCtrl.m_gdRoomZheKouValue = money;
                Checkout_HandProductListUCtrl.CalTimeMoneyTotalData();
            }
            else
            {
                Checkout_ProductListUCtrl.m_roomZheKouValue = money;
                Checkout_ProductListUCtrl.m_serveZheKouValue = money;
                Checkout_ProductListUCtrl.m_gdRoomZheKouValue = money;
                Checkout_ProductListUCtrl.m_qcZheKouValue = money;
                // CalTimeTotalData reads the four fields set just above, so they must be assigned
                // first.
                Checkout_ProductListUCtrl.CalTimeTotalData();
            }
        }

        /// <summary>
        /// 预订优惠金额
        /// </summary>
        /// <param name="serveMoney">服务费折扣</param>
        /// <param name="roomMoney">房间时间折扣</param>
        /// <param name="gdRoomMoney">房间固定时间折扣</param>
        /// <param name="gdQcMoney">房间固定折扣清洁费</param>
        private void SetRoomDishMemberDiscoiunt(decimal serveMoney, decimal roomMoney, decimal gdRoomMoney,decimal gdQcMoney)
        {
            base_time_rules basere = null;
            if (m_UnionPayMode == 3)
            {
                //检查是否为空
                if (Checkout_HandProductListUCtrl.SellProductInfoList == null)
                {
                    return;
                }
                foreach (var item1 in Checkout_HandProductListUCtrl.SellProductInfoList)
                {
                    if (item1.HandData != null && item1.HandData.i_jfgz_pk > 0)
                    {
                        basere = TimeRulesManager.Instance.GetTimeRulesModel((int)item1.HandData.i_jfgz_pk);
                        // Same rule filter as SetProductDiscount, but service and room money each
                        // use their own percentage.
                        if (basere != null && basere.i_jfgz_discount == 1)
                        {
                            item1.fwfJfMoney = item1.HandData.f_fwf_money.Value * serveMoney / 100;
                            item1.RoomJfMoney = item1.HandData.f_room_money.Value * roomMoney / 100;
                        }

                    }
                }
                // gdRoomMoney is only stored on the control, and gdQcMoney is not used in this
                // branch.
                Checkout_HandProductListUCtrl.m_roomZheKouValue = roomMoney;
                Checkout_HandProductListUCtrl.m_serveZheKouValue = serveMoney;
                Checkout_HandProductListUCtrl.m_gdRoomZheKouValue = gdRoomMoney;
                Checkout_HandProductListUCtrl.CalTimeMoneyTotalData();
            }
            else
            {


                // A hand record takes priority over a room table; if both are null, only the
                // control fields below are set.
                if (CheckoutManager.m_DataHandInfo != null)
                {
                    basere = TimeRulesManager.Instance.GetTimeRulesModel((int)CheckoutManager.m_DataHandInfo.i_jfgz_pk);
                    if (basere != null && basere.i_jfgz_discount == 1)
                    {
                        // f_room_zhekou_money takes the part removed by the percentage: room plus
                        // hand money 300 at 80 gives 60, and fwfMoney 100 at 90 gives 10, for a
                        // total of 70.
                        decimal roomIN = (CheckoutManager.roomMoney + CheckoutManager.handMoney) * (1 - (roomMoney / 100));
                        decimal fwfIn = CheckoutManager.fwfMoney * (1 - (serveMoney / 100));
                        CheckoutManager.f_room_zhekou_money = roomIN + fwfIn;


                        // With i_djj equal to 1, m_yhjYouHuiTimeMoney gets the part that remains
                        // instead: 300 at 80 gives 240, plus 90, for 330.
                        if (basere.i_djj == 1)
                        {
                            roomIN = (CheckoutManager.roomMoney + CheckoutManager.handMoney) * (roomMoney / 100);
                            fwfIn = CheckoutManager.fwfMoney * (serveMoney / 100);
                            CheckoutManager.m_yhjYouHuiTimeMoney = roomIN + fwfIn;
                        }
                    }
                }
                else if (CheckoutManager.m_DataRoomTable != null)
                {
                    //合账
                    if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 0)
                    {
                        // Both totals are zeroed before the loop so repeated calls do not
                        // accumulate; if no room's rule matches, they stay 0.
                        CheckoutManager.f_room_zhekou_money = 0;
                        CheckoutManager.m_yhjYouHuiTimeMoney = 0;
                        foreach (base_room_Info item in CheckoutManager.m_roomInfoList)
                        {
                            // Each merged room is checked against its own time rule, so rooms can
                            // contribute unevenly.
                            basere = TimeRulesManager.Instance.GetTimeRulesModel((int)item.i_jfgz_pk);
                            if (basere != null && basere.i_jfgz_discount == 1)
                            {
                                // Per room, only that room's f_room_money and f_fwf_money are
                                // used; no hand money is added, unlike the single-record cases.
                                decimal roomIN = item.f_room_money.Value * (1 - (roomMoney / 100));
                                decimal fwfIn = item.f_fwf_money.Value * (1 - (serveMoney / 100));
                                decimal zheKouTotal = roomIN + fwfIn;
                                CheckoutManager.f_room_zhekou_money += zheKouTotal;
                                if (basere.i_djj == 1)
                                {
                                    roomIN = ((item.f_room_money.Value + 0)) * (roomMoney / 100);
                                    fwfIn = item.f_fwf_money.Value * (serveMoney / 100);
                                    zheKouTotal = roomIN + fwfIn;
                                    CheckoutManager.m_yhjYouHuiTimeMoney += zheKouTotal;
                                }

                            }
                        }
                    }
                    else
                    {
                        // A single room uses the CheckoutManager totals the same way as the hand
                        // case; if its rule does not match, both totals keep their earlier values.
                        basere = TimeRulesManager.Instance.GetTimeRulesModel((int)CheckoutManager.m_DataRoomTable.i_jfgz_pk);
                        if (basere != null && basere.i_jfgz_discount == 1)
                        {
                            decimal roomIN = (CheckoutManager.roomMoney + CheckoutManager.handMoney) * (1 - (roomMoney / 100));
                            decimal fwfIn = CheckoutManager.fwfMoney * (1 - (serveMoney / 100));
                            CheckoutManager.f_room_zhekou_money = roomIN + fwfIn;
                            if (basere.i_djj == 1)
                            {
                                roomIN = (CheckoutManager.roomMoney + CheckoutManager.handMoney) * (roomMoney / 100);
                                fwfIn = CheckoutManager.fwfMoney * (serveMoney / 100);
                                CheckoutManager.m_yhjYouHuiTimeMoney = roomIN + fwfIn;
                            }
                        }
                    }
                }
                // These fields are set whichever branch ran and even when no time rule matched, so
                // the product list always recomputes with the new percentages.
                Checkout_ProductListUCtrl.m_roomZheKouValue = roomMoney;
                Checkout_ProductListUCtrl.m_serveZheKouValue = serveMoney;
                Checkout_ProductListUCtrl.m_gdRoomZheKouValue = gdRoomMoney;
                Checkout_ProductListUCtrl.m_qcZheKouValue = gdQcMoney;
                Checkout_ProductListUCtrl.CalTimeTotalData();
            }
        }
        #endregion
    }
}
