/*
 * Works out the checkout totals for the guest-room checkout window, including rooms, goods,
 * discounts, rounding-off and member points. CalCheckoutMoney hands off to CalCommon, which first
 * runs UpdateRoomMoney. That step decides whether room charges count at all, then either zeroes or
 * recomputes the static room amounts on CheckoutManager. CalCommon then adds the unsettled goods
 * to those amounts and writes the results into m_CheckoutMoneyInfo. CalMemIntegralPoint runs last,
 * because it derives points from the LastMoney value set just before it. CalCheckOutTotal and
 * getMemberRoomPrice also feed CheckoutManager statics and room prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.MemberManagement;
using ElmeVia;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.GuestRoomMcb;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Models.Model;
using VeltaVia.Modules;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {
        /// <summary>
        /// 计算结账总金额
        /// </summary>
        /// <param name="fwfDiscount"></param>
        /// <param name="roomDiscount"></param>
        private void CalCheckOutTotal(decimal fwfDiscount, decimal roomDiscount)
        {
            // The seven running totals start at zero, so an empty or null room list still writes
            // zeros to every CheckoutManager field below.
            decimal memPayMoney = 0;
            decimal memZsPayMoney = 0;
            decimal zhekouMoney = 0;
            decimal roomMoneyTotal = 0;
            decimal fwfMoneyTotal = 0;
            decimal jrjfMoney = 0;
            decimal bjrjfMoney = 0;
            var list = getCurrentBaseRoomInfoModelList();
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    decimal roomPrice = 0;
                    decimal fwfPrice = 0;
                    // A missing time rule leaves timeRule null. Then the discount branch is
                    // skipped, each "timeRule?.x == n" test is false, and the room's full price
                    // lands in bjrjfMoney.
                    var timeRule = TimeRulesManager.Instance.GetTimeRulesModel((int)item.i_jfgz_pk);
                    if (timeRule != null && timeRule.i_jfgz_discount == 1)
                    {
                        // Discounts are whole percentages: with f_room_money 200 and roomDiscount
                        // 80, roomZhekou is 200 × 0.2 = 40 and roomPrice is 200 × 0.8 = 160.
                        decimal roomZhekou = item.f_room_money.Value * (1 - roomDiscount * 0.01M);
                        decimal fwfZhekou = item.f_fwf_money.Value * (1 - fwfDiscount * 0.01M);
                        zhekouMoney = zhekouMoney + roomZhekou + fwfZhekou;
                        roomPrice = item.f_room_money.Value * (roomDiscount * 0.01M);
                        fwfPrice = item.f_fwf_money.Value * (fwfDiscount * 0.01M);
                    }
                    else
                    {
                        // Rules without i_jfgz_discount == 1 keep the full room and service
                        // amounts, and they add nothing to zhekouMoney.
                        roomPrice = item.f_room_money.Value;
                        fwfPrice = item.f_fwf_money.Value;
                    }

                    roomMoneyTotal = roomMoneyTotal + roomPrice;
                    fwfMoneyTotal = fwfMoneyTotal + fwfPrice;

                    // Every charged amount goes into exactly one of jrjfMoney or bjrjfMoney, so
                    // the two always sum to roomMoneyTotal + fwfMoneyTotal.
                    if (timeRule?.i_hy_jf == 1)
                    {
                        jrjfMoney = jrjfMoney + roomPrice + fwfPrice;
                    }

                    else
                    {
                        bjrjfMoney = bjrjfMoney + roomPrice + fwfPrice;
                    }

                    // Each room price goes into at most one member bucket: memPayMoney when
                    // i_hy_bjf is 0, otherwise memZsPayMoney when i_hy_jsf_kyzs is 0, otherwise
                    // neither.
                    if (timeRule?.i_hy_bjf == 0)
                    {
                        memPayMoney += roomPrice;
                    }
                    else if (timeRule?.i_hy_jsf_kyzs == 0)
                    {
                        memZsPayMoney += roomPrice;
                    }

                    // Service fees follow the same one-bucket rule, using i_hy_fwf and
                    // i_hy_fwf_kyzs instead.
                    if (timeRule?.i_hy_fwf == 0)
                    {
                        memPayMoney += fwfPrice;
                    }
                    else if (timeRule?.i_hy_fwf_kyzs == 0)
                    {
                        memZsPayMoney += fwfPrice;
                    }
                }
            }
            // The results live only in CheckoutManager statics, and other code reads them from
            // there; this method returns nothing.
            CheckoutManager.timeNotsupportMemZSPayMoney = memZsPayMoney;
            CheckoutManager.timeNotsupportMemPayMoney = memPayMoney;
            CheckoutManager.f_room_zhekou_money = zhekouMoney;
            CheckoutManager.checkoutRoomMoney = roomMoneyTotal;
            CheckoutManager.checkoutFwfMoney = fwfMoneyTotal;
            CheckoutManager.jfgzjrjfMoney = jrjfMoney;
            CheckoutManager.jfgzbjrjfMoney = bjrjfMoney;
        }



        /// <summary>
        /// 计算结账
        /// </summary>
        private void CalCheckoutMoney()
        {
            CalCommon();
        }

        /// <summary>
        /// 计算
        /// </summary>
        private void CalCommon()
        {
            // Room amounts on CheckoutManager must be settled before any sum below reads them.
            // This runs even when the early return that follows is taken.
            UpdateRoomMoney();
            txtTotalNum.Text = "0";
            txtTotalMoney.Text = "0";

            // With no selected room and no merged checkout, both text boxes stay at "0" and
            // m_CheckoutMoneyInfo keeps its previous values.
            if (SelectRoomInfo == null && m_isMergedRoomCheckout == false)
            {
                return;
            }
            //商品数量总计
            txtTotalNum.Text = SellProductInfoList.Sum(m => m.StockNumber).ToString("0");

            //商品金额总计
            txtTotalMoney.Text = SellProductInfoList.Sum(m => m.MarketTotal).ToString("0");

            //订金小计
            m_CheckoutMoneyInfo.DepositMoney = CheckoutManager.m_billOrderDataList.Sum(m => m.f_deposit_money.GetValueOrDefault());

            //已收约定金
            m_CheckoutMoneyInfo.CheckOutReceivedMoney = CheckoutManager.m_billOrderDataList.Sum(m => m.f_payed_money.GetValueOrDefault());

            IsCheckedAllItem = false;
            // Only lines with IsCheckOut false count toward the totals below. IsCheckedAllItem
            // becomes true when no line has IsCheckOut set.
            var tempCommodityList = SellProductInfoList.Where(m => m.IsCheckOut == false)?.ToList();
            if (tempCommodityList == null)
            {
                tempCommodityList = new List<SellProductInfoModel>();
            }
            if (tempCommodityList.Count == SellProductInfoList.Count)
            {
                IsCheckedAllItem = true;
            }
            CommodityManger.CurrentCommodityList = tempCommodityList;

            //赠送合计
            m_CheckoutMoneyInfo.GiveTotal = tempCommodityList.Where(m => m.IsFree == true)
                .Sum(m => m.MarketPriceDiscount);
            //数量合计
            m_CheckoutMoneyInfo.NumberTotal = tempCommodityList.Where(m => m.IsFree == false)
                .Sum(m => m.StockNumber);
            //消费合计
            m_CheckoutMoneyInfo.ConsumptionTotal = tempCommodityList.Where(m => m.IsFree == false)
                .Sum(m => m.MarketTotal) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.roomKtMoney + CheckoutManager.roomJmKtMoney + CheckoutManager.m_guestRoomMoney + CheckoutManager.m_guestRoomYouHuiMoney;

            ////商品消费合计
            m_CheckoutMoneyInfo.CommodityMoney = tempCommodityList.Where(m => m.IsFree == false)
                .Sum(m => m.MarketTotal);

            ////房费小计
            m_CheckoutMoneyInfo.RoomMoney = CheckoutManager.m_guestRoomMoney;
            // ConsumptionTotal adds roomJmKtMoney and m_guestRoomYouHuiMoney, but the
            // after-discount sum below leaves them out and subtracts f_room_zhekou_money instead.
            // Those gaps are what show up in DiscountsTotal.
            m_CheckoutMoneyInfo.RoomYouHuiMoney = CheckoutManager.m_guestRoomYouHuiMoney;

            //积分小计
            m_CheckoutMoneyInfo.IntegralTotal = tempCommodityList.Where(m => m.IsIntegral == true)
                .Sum(m => m.Integral);

            //折后合计
            m_CheckoutMoneyInfo.AfterDiscountTotal = tempCommodityList.Where(m => m.IsFree == false)
                .Sum(m => m.MarketTotal) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.roomKtMoney + CheckoutManager.m_guestRoomMoney - CheckoutManager.f_room_zhekou_money;
            // The raw after-discount sum is passed through CheckoutManager.calCheckOutMoney, and
            // molingMoney is read only after that call.
            m_CheckoutMoneyInfo.AfterDiscountTotal = CheckoutManager.Instance().calCheckOutMoney(m_CheckoutMoneyInfo.AfterDiscountTotal);
            m_CheckoutMoneyInfo.MolingMoney = CheckoutManager.Instance().molingMoney;
            //优惠合计
            m_CheckoutMoneyInfo.DiscountsTotal = m_CheckoutMoneyInfo.ConsumptionTotal - m_CheckoutMoneyInfo.AfterDiscountTotal + m_CheckoutMoneyInfo.YouhuiMoney;

            ////待收金额
            m_CheckoutMoneyInfo.LastMoney = m_CheckoutMoneyInfo.ConsumptionTotal - m_CheckoutMoneyInfo.DiscountsTotal;

            ////应收金额,为了联动
            m_CheckoutMoneyInfo.ShouldInMoney = m_CheckoutMoneyInfo.LastMoney;

            ////折扣额
            m_CheckoutMoneyInfo.DiscountsMoney = m_CheckoutMoneyInfo.DiscountsTotal - m_CheckoutMoneyInfo.YouhuiMoney - CheckoutManager.Instance().molingMoney - CheckoutManager.roomJmKtMoney - CheckoutManager.m_guestRoomYouHuiMoney;

            // Points are recomputed last because they depend on LastMoney.
            CalMemIntegralPoint();
        }
        /// <summary>
        /// 会员重新计算的积分
        /// </summary>
        private void CalMemIntegralPoint()
        {

            // With no member loaded, IntegralTotal keeps the sum of goods points set in CalCommon.
            if (MemberManager.MemberData == null)
            {
                return;
            }

            var memLxModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (memLxModel == null) return;
            var memJfrule = MemberProfileManager.Instance.getLxJfgzModel(memLxModel.v_no);
            if (memLxModel.i_integral_kind == 1 && memJfrule != null)
            {
                // Both rule values must be positive to avoid dividing by zero. Example: LastMoney
                // 400, f_xiaofei_money 10 and f_jifei_value 1 give 40 points. If either value is
                // not positive, the goods-point sum is passed on as it is.
                if (memJfrule.f_xiaofei_money>0M && memJfrule.f_jifei_value > 0M)
                {
                    m_CheckoutMoneyInfo.IntegralTotal =
                        Convert.ToDecimal((m_CheckoutMoneyInfo.LastMoney / memJfrule.f_xiaofei_money) * memJfrule.f_jifei_value);
                }

                // IntegralManager.calJifenDouble adjusts the points with the rule and the member
                // data.
                m_CheckoutMoneyInfo.IntegralTotal = IntegralManager.Instance.calJifenDouble(m_CheckoutMoneyInfo.IntegralTotal, memJfrule, MemberManager.MemberData);
                if (memLxModel.i_jfqz == 1)
                {
                    // When i_jfqz is 1, points are rounded to a whole number by formatting with
                    // "0" and parsing the text back.
                    m_CheckoutMoneyInfo.IntegralTotal = Convert.ToDecimal(m_CheckoutMoneyInfo.IntegralTotal.ToString("0"));
                }
            }
        }

        
        /// <summary>
        /// 开台计算
        /// </summary>
        private void UpdateRoomMoney()
        {
            int n = 0;
            if (SellProductInfoList != null && SellProductInfoList.Count > 0)
            {
                // n counts every line with IsCheckOut true in SellProductInfoList, not only room
                // lines.
                n = SellProductInfoList.Where(m => m.IsCheckOut == true).Count();
            }
            bool p = true;
            if (SelectRoomInfo == null && m_isMergedRoomCheckout == false)
            {
                p = false;
            }
            else
            {
                // Room lines come from getCurrentSellProductList through GetRoomItems, a different
                // source from the list counted in n. For example, 2 room lines and 1 checked-out
                // line set p to false.
                var itemList = GetRoomItems();
                if (itemList != null && itemList.Count > 0 && n < itemList.Count)
                {
                    p = false;
                }
            }
            // When p is false, every room-related CheckoutManager amount is zeroed, so CalCommon's
            // sums hold goods only.
            if (p == false)
            {
                ////房费的三种不同金额
                CheckoutManager.roomMoney = 0;
                CheckoutManager.fwfMoney = 0;
                CheckoutManager.checkoutFwfMoney = 0;
                CheckoutManager.checkoutRoomMoney = 0;
                CheckoutManager.jfgzjrjfMoney = 0;
                CheckoutManager.jfgzbjrjfMoney = 0;

                ////客房加收
                CheckoutManager.handMoney = 0;
                ////减免
                CheckoutManager.roomKtMoney = 0;

                ////减免
                CheckoutManager.roomJmKtMoney = 0;

                ////支付预订金
                CheckoutManager.m_guestRoomMoney = 0;

                ////客房优惠
                CheckoutManager.m_guestRoomYouHuiMoney = 0;

                ////结账方式

                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNowPayment;
                
            }
            else
            {
                // The room discount is cleared before the recompute. handMoney is zeroed after
                // UpdateHandMoney, so whatever that call left in handMoney is not carried into the
                // totals.
                CheckoutManager.m_guestRoomYouHuiMoney = 0;
                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeClearTable;
                UpdateHandMoney();
                CheckoutManager.handMoney = 0;
                // This branch uses CheckoutTypeClearTable; the other branch uses
                // CheckoutTypeNowPayment.
                CalTimeTotalData();
            }

            //误差小费
            CalMolingMoney();
            delegateMoreHandCalTotal(p);
            // p is both passed to delegateMoreHandCalTotal and kept in m_isGuestRoomMoney.
            m_isGuestRoomMoney = p;
        }
        #region 计算会员的房抵价
        /// <summary>
        /// 获取会员房间的抵用价
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="priceMoney"></param>
        /// <returns></returns>
        public bool getMemberRoomPrice(base_room_Info roomInfo, ref decimal priceMoney,DateTime startDate)
        {
            // Returns false without touching priceMoney for a null room, a missing room type, a
            // room type with rule key 0, a member type with i_youhui_type not 1, or a missing
            // rule.
            if (roomInfo == null)
                return false;

            // i_czlx_pk.Value throws InvalidOperationException when the room has no type key.
            var roomType = RoomInfoManager.Instance.GetRoomTypeModel(roomInfo.i_czlx_pk.Value);
            if (roomType == null || roomType.i_guest_room_rule_pk == 0)
            {
                return false;
            }

            // MemberManager.MemberData is dereferenced without a check, so callers must have a
            // member loaded.
            var memLx = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            if (memLx == null || memLx.i_youhui_type != 1)
                return false;

            var roomrule = GuestRoomManager.Instance.GetGuestRoomRuleModel(roomType.i_guest_room_rule_pk.Value);
            if (roomrule == null)
            {
                return false;
            }
            // The result of GuestRoomClass.RoomType picks the price set: 0 reads the f_normal_
            // prices, 1 the f_weekend_ prices and 2 the f_holidays_ prices.
            int n = GuestRoomClass.RoomType(startDate);
            switch (n)
            {
                case 0:
                    // i_hy_price_type 0, 1 or 2 picks price1, price2 or price3. For example,
                    // RoomType 1 with type 2 gives f_weekend_room_member_price3.
                    if (memLx.i_hy_price_type!=null)
                    {
                        switch (memLx.i_hy_price_type)
                        {
                            case 0:
                                priceMoney = roomrule.f_normal_room_member_price1.Value;
                                break;
                            case 1:
                                priceMoney = roomrule.f_normal_room_member_price2.Value;
                                break;
                            case 2:
                                priceMoney = roomrule.f_normal_room_member_price3.Value;
                                break;
                        }
                    }


                    break;
                case 1:
                    if (memLx.i_hy_price_type != null)
                    {
                        switch (memLx.i_hy_price_type)
                        {
                            case 0:
                                priceMoney = roomrule.f_weekend_room_member_price1.Value;
                                break;
                            case 1:
                                priceMoney = roomrule.f_weekend_room_member_price2.Value;
                                break;
                            case 2:
                                priceMoney = roomrule.f_weekend_room_member_price3.Value;
                                break;
                        }
                    }


                    break;
                case 2:
                    if (memLx.i_hy_price_type != null)
                    {
                        switch (memLx.i_hy_price_type)
                        {
                            case 0:
                                priceMoney = roomrule.f_holidays_room_member_price1.Value;
                                break;
                            case 1:
                                priceMoney = roomrule.f_holidays_room_member_price2.Value;
                                break;
                            case 2:
                                priceMoney = roomrule.f_holidays_room_member_price3.Value;
                                break;
                        }
                    }


                    break;
            }
            // True is returned even when RoomType or i_hy_price_type matched no case, and then
            // priceMoney keeps the caller's value.
            return true;
        }
        #endregion

        /// <summary>
        /// 当前结账商品中的客房消费行
        /// </summary>
        private List<SellProductInfoModel> GetRoomItems()
        {
            // Keeps only lines with IsGuestRoom set. An empty result lets UpdateRoomMoney keep p
            // true.
            return getCurrentSellProductList().Where(m => m.IsGuestRoom).ToList();
        }

        /// <summary>
        /// 按结账房间重算房费、服务费、开台费和客房房费（含会员房价优惠）
        /// </summary>
        private void UpdateHandMoney()
        {
            // Everything here happens inside countCheckOutTotalMoney; UpdateRoomMoney calls it
            // only when room charges apply.
            countCheckOutTotalMoney();
        }

        /// <summary>
        /// 抹零金额清零，由本次计算重新得出
        /// </summary>
        private void CalMolingMoney()
        {
            // The CheckoutManager value and the window's copy are both cleared, so neither keeps a
            // stale amount from an earlier pass.
            CheckoutManager.Instance().molingMoney = 0;
            m_CheckoutMoneyInfo.MolingMoney = 0;
        }
    }
}
