/*
 * Recomputes the checkout totals for the pay window from either the hand-card line list
 * (m_UnionPayMode 3) or the regular product line list, adding room, service and other fee amounts
 * held on the shared CheckoutManager. Each branch sums the item lines by IsBuy and
 * SellProductSourceType and writes CheckoutManager.dxcMoney back. The hand-card branch also writes
 * f_room_zhekou_money back. Both branches then pass the after-discount total through
 * calCheckOutMoney. The common tail derives the discount and payable amounts, writes them to the
 * text boxes through SettlementUIRefreshMoney and builds the version-specific breakdown strings.
 * It then hands a CheckInfoModel to doubleScreenCheckOutDelegate for the second screen when that
 * delegate is set.
 */
using System;
using System.Linq;
using System.Media;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using Timer = System.Timers.Timer;
using TextBox = System.Windows.Controls.TextBox;
using System.Windows.Threading;

using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Models;
using VeltaVia.Views.FrontDeskViews.DoubleScreen;
using CalneZa.UI;
using QuaviNex.Log;


using ElmeVia.Modules.CheckoutManager;

using SoftVersionType = GarviTro.VersionManager.SoftVersionType;
using GarviTro;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using NPOI.SS.UserModel;
using NPOI.OpenXmlFormats.Dml;
using System.Net.WebSockets;
using QuaviNex;
using System.Data;
using ElmeVia.Modules;
using NAudio.Wave;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        //计算总值
        public void CalTotalData(bool derateItem = true)
        {
            #region  Status_Refresh
            // With no order data model loaded, the checkout type falls back to normal, so the
            // NowPayment checks below do not skip the reward amount.
            if (CheckoutManager.m_OrderDataModel == null)
            {
                CheckoutManager.checkoutType = CheckoutType.CheckoutTypeNormal;
            }
            #endregion

            // Equipment charge. Only the regular branch fills it, so it stays 0 in the hand-card
            // branch and in NowPayment checkouts.
            var f_equipment_money = 0m;
            // Mode 3 reads Checkout_HandProductListUCtrl.m_SellProductInfoModelList and every
            // other mode reads Checkout_ProductListUCtrl.SellProductInfoList. The same choice is
            // made again when the second-screen item list is built.
            if (m_UnionPayMode == 3)  //只显示手牌和其他消费
            {
                #region Handbill

                // Returning early leaves every total, text box and second-screen figure from the
                // previous call unchanged. Only the checkout-type reset above has already taken
                // effect.
                if (Checkout_HandProductListUCtrl == null)
                {
                    return;
                }
                if (Checkout_HandProductListUCtrl.SellProductInfoList == null)
                {
                    return;
                }
                // derateItem matters only in this branch: when true, the hand list reloads its
                // data before summing. The regular branch always calls its list's CalTotalData
                // instead.
                if (derateItem)
                {
                    Checkout_HandProductListUCtrl.LoadedDataList();
                }

                // Called before any CheckoutManager amount is read by the sums below.
                CheckoutManager.LoaddedLeaveBillTotal();

                //当结账类型为立即买单结账时，打赏金额不能重复计算
                var total12 = 0m;
                // In a NowPayment checkout total12 stays 0, so neither ConsumptionTotal nor
                // AfterDiscountTotal gets the reward amount, and dxcMoney is set to 0.
                if (CheckoutManager.checkoutType != CheckoutType.CheckoutTypeNowPayment)
                {
                    // Lines with SellProductSourceType -1 are summed whether bought or gifted, and
                    // cyDxcMoney is added. CalTotalDataDxcMoney then returns the final figure from
                    // the hand info list, this sum and the room discount value.
                    total12 = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                           .Where(o => o.SellProductSourceType == -1)
                           .Sum(o => o.ConsumptionMoney);
                    //总打赏
                    total12 += CheckoutManager.cyDxcMoney;
                    //计算打赏的有效性 
                    total12 = CheckoutManager.CalTotalDataDxcMoney(CheckoutManager.m_handInfoList, total12, Checkout_HandProductListUCtrl.m_roomZheKouValue);
                }
                // Stored on the shared CheckoutManager because FoodMoney and the breakdown strings
                // below read it back from there.
                CheckoutManager.dxcMoney = total12;


                //赠送金额
                GiveTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                    .Where(o => o.IsBuy == false).Sum(o => o.ConsumptionMoney);
                //总数量
                NumberTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                    .Where(o => o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 1)).Sum(o => o.ItemNumber);

                // Only this branch copies the list's room discount into
                // CheckoutManager.f_room_zhekou_money. The regular branch subtracts whatever value
                // that field already holds.
                CheckoutManager.f_room_zhekou_money = Checkout_HandProductListUCtrl.m_roomZheKouMoney;
                //优惠总共减少的钱
                if (CheckoutManager.m_DataRoomTable != null || CheckoutManager.m_DataHandInfo != null)
                {
                    // With room table or hand info present, consumption is bought source -1 lines
                    // at full price, plus the room, service, hand and time fees, total12 and the
                    // equipment charge. roomJmKtMoney is counted here but left out of
                    // AfterDiscountTotal, so it ends up inside the discount.
                    ConsumptionTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                        .Where(o => o.IsBuy == true && o.SellProductSourceType == -1).Sum(o => o.ConsumptionMoney) +
                       CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.roomKtMoney
                       + CheckoutManager.roomJmKtMoney + CheckoutManager.m_guestRoomMoney + total12 + f_equipment_money;
                    // Uses DiscountMoney of bought source -1 and 2 lines, subtracts the room
                    // discount and adds qcfMoney, which ConsumptionTotal does not include.
                    // Example: one line at 100 full and 80 discounted, roomMoney 50, room discount
                    // 5, nothing else, gives ConsumptionTotal 150 and AfterDiscountTotal 125.
                    AfterDiscountTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                        .Where(o => o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 2)).Sum(o => o.DiscountMoney) +
                      CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.roomKtMoney +
                      CheckoutManager.m_guestRoomMoney - CheckoutManager.f_room_zhekou_money + +total12 + CheckoutManager.qcfMoney;//2017-02-28
                }
                else
                {
                    // Without room or hand data only item lines count. Full price comes from
                    // source -1 lines, but the discounted price comes from source -1, 1 and 2
                    // lines, with total12 added on both sides.
                    ConsumptionTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                        .Where(o => o.IsBuy == true && o.SellProductSourceType == -1).Sum(o => o.ConsumptionMoney) + total12;

                    AfterDiscountTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList
                        .Where(o => o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 1 || o.SellProductSourceType == 2))
                        .Sum(o => o.DiscountMoney) + total12;
                }
                // calCheckOutMoney's result replaces the after-discount total before any derived
                // amount is taken from it.
                AfterDiscountTotal = CheckoutManager.Instance().calCheckOutMoney(AfterDiscountTotal);
                DiscountsTotal = ConsumptionTotal - AfterDiscountTotal - GiveTotal + YouhuiMoney;


                //积分
                IntegralTotal = Checkout_HandProductListUCtrl.m_SellProductInfoModelList.Where(o => o.IsBuy == false).Sum(o => o.ItemIntegral);
                #endregion
            }
            else
            {
                #region normal

                // A missing line list returns here with the previous totals and display left as
                // they were.
                if (Checkout_ProductListUCtrl.SellProductInfoList == null)
                {
                    return;
                }

                // The list's own CalTotalData runs before its lines are summed here.
                Checkout_ProductListUCtrl.CalTotalData();
                CheckoutManager.LoaddedLeaveBillTotal();

                //当结账类型为立即买单结账时，打赏金额不能重复计算,使用会员点钟卡也不需要重复计算
                var total12 = 0m;
                if (CheckoutManager.checkoutType != CheckoutType.CheckoutTypeNowPayment)
                {
                    total12 = Checkout_ProductListUCtrl.SellProductInfoList.Where(o => o.SellProductSourceType == -1)
                                .Sum(o => o.ConsumptionMoney);
                    //总打赏
                    total12 += CheckoutManager.cyDxcMoney;

                    //计算打赏的有效性 
                    total12 = CheckoutManager.CalTotalDataDxcMoney(CheckoutManager.m_handInfoList, total12, Checkout_ProductListUCtrl.m_roomZheKouValue);

                    // The equipment charge is the sum of Price over EquipmentInfoList. Like
                    // total12, it is skipped in NowPayment checkouts.
                    if (Checkout_ProductListUCtrl.EquipmentInfoList != null && Checkout_ProductListUCtrl.EquipmentInfoList.Count > 0)
                    {
                        f_equipment_money = Checkout_ProductListUCtrl.EquipmentInfoList.Sum(t => t.Price);
                    }
                }

                CheckoutManager.dxcMoney = total12;

                //赠送金额
                GiveTotal = Checkout_ProductListUCtrl.SellProductInfoList.Where(o => o.IsBuy == false)
                    .Sum(o => o.ConsumptionMoney);
                //总数量
                NumberTotal = Checkout_ProductListUCtrl.SellProductInfoList
                    .Where(o => o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 1))
                    .Sum(o => o.ItemNumber);

                //优惠总共减少的钱
                if (CheckoutManager.m_DataRoomTable != null || CheckoutManager.m_DataHandInfo != null)
                {
                    // Same shape as the hand-card branch, with m_peiLianYingShouMoney and the
                    // equipment charge added to consumption. The after-discount side adds
                    // m_peiLianMoney instead and takes the room discount from CheckoutManager as
                    // it stands.
                    ConsumptionTotal = Checkout_ProductListUCtrl.SellProductInfoList.Where(
                        o =>
                            o.IsBuy == true && o.SellProductSourceType == -1).Sum(o => o.ConsumptionMoney) +
                                       CheckoutManager.roomMoney + CheckoutManager.fwfMoney +
                                       CheckoutManager.handMoney + CheckoutManager.roomKtMoney
                                       + CheckoutManager.roomJmKtMoney + CheckoutManager.m_guestRoomMoney + CheckoutManager.m_peiLianYingShouMoney + total12 + f_equipment_money;
                    //after =送的+ 会员消费 - 会员有消费的零售优惠 + 计时 + 其他 + 手牌+ 点单 + 补录 + 教练陪练 + 存包费用 + 架位费用
                    AfterDiscountTotal = Checkout_ProductListUCtrl.SellProductInfoList.Where(o =>
                                    o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 2)).Sum(o => o.DiscountMoney) +
                                         CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.roomKtMoney +
                                         CheckoutManager.m_guestRoomMoney - CheckoutManager.f_room_zhekou_money + CheckoutManager.m_peiLianMoney + total12 + CheckoutManager.qcfMoney;
                }
                else
                {
                    // As in the hand-card branch, without room or hand data only item lines and
                    // total12 count.
                    ConsumptionTotal = Checkout_ProductListUCtrl.SellProductInfoList.Where(
                        o =>
                            o.IsBuy == true && o.SellProductSourceType == -1).Sum(o => o.ConsumptionMoney) + total12;

                    AfterDiscountTotal = Checkout_ProductListUCtrl.SellProductInfoList
                        .Where(o => o.IsBuy == true && (o.SellProductSourceType == -1 || o.SellProductSourceType == 1 || o.SellProductSourceType == 2))
                        .Sum(o => o.DiscountMoney) + total12;
                }
                AfterDiscountTotal = CheckoutManager.Instance().calCheckOutMoney(AfterDiscountTotal);

                //积分
                IntegralTotal = Checkout_ProductListUCtrl.SellProductInfoList.Where(o => o.IsBuy == false).Sum(o => o.ItemIntegral);
                #endregion
            }

            // Recomputed after both branches, so the DiscountsTotal set in the hand-card branch is
            // overwritten and GiveTotal is not subtracted here; gifts stay outside DiscountsTotal
            // because gifted lines are left out of both ConsumptionTotal and
            // AfterDiscountTotal.
            DiscountsTotal = ConsumptionTotal - AfterDiscountTotal + YouhuiMoney;
            // LastMoney works out to AfterDiscountTotal minus YouhuiMoney. With ConsumptionTotal
            // 200, AfterDiscountTotal 150 and YouhuiMoney 10, DiscountsTotal is 60 and LastMoney
            // is 140.
            LastMoney = ConsumptionTotal - DiscountsTotal;
            // The amount due starts equal to the final amount.
            ShouldInMoney = LastMoney;
            // The discount-rate share is what remains of DiscountsTotal after the custom
            // discount, rounding and waived room time are taken out; e.g. DiscountsTotal 50,
            // YouhuiMoney 10, molingMoney 2, roomJmKtMoney 3 gives 35.
            DiscountsMoney = DiscountsTotal - YouhuiMoney
                             - CheckoutManager.Instance().molingMoney - CheckoutManager.roomJmKtMoney;// 去掉舍零 --2017-02-28

            // The text boxes are written before the breakdown strings and the second-screen data
            // are built. So SettlementUIRefreshMoney uses only the totals, count, points and
            // BalanceMoney.
            SettlementUIRefreshMoney();//双屏显示必须跟主窗体价格同步
            //加入双屏信息
            Decimal FoodMoney = ConsumptionTotal - CheckoutManager.handMoney
                                                 - CheckoutManager.roomMoney - CheckoutManager.fwfMoney -
                                                 CheckoutManager.roomKtMoney - CheckoutManager.roomJmKtMoney -
                                                 CheckoutManager.m_guestRoomMoney -
                                                 CheckoutManager.m_peiLianYingShouMoney -
                                                 CheckoutManager.dxcMoney - f_equipment_money;//去掉次卡只剩下商品消费
            // Groups the three room-time amounts for the breakdown and the second screen. In the
            // regular branch with room or hand data, FoodMoney above reduces to the bought source
            // -1 lines at full price, since every other term added to ConsumptionTotal is taken
            // back out.
            var roomLastCost = CheckoutManager.roomKtMoney + CheckoutManager.roomJmKtMoney +
                               CheckoutManager.m_guestRoomMoney;//房间最终消费

            //按软件版本显示消费明细
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                // Only the listed versions set StrConsumptionTotal. Any other version keeps the
                // previous string, since the switch has no default case.
                case SoftVersionType.VeltaViaBath:
                case SoftVersionType.VeltaViaSX:
                case SoftVersionType.VeltaViaHotel:
                case SoftVersionType.VeltaViaSpa:
                    StrConsumptionTotal = Constants.UnionPayView_StrConsumptionTotal + FoodMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal2 +
                                          CheckoutManager.handMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal3 + CheckoutManager.roomMoney.ToString() +
                                           Constants.UnionPayView_StrConsumptionTotal4 + CheckoutManager.fwfMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal5 + roomLastCost.ToString() + Constants.UnionPayView_StrConsumptionTotal6;

                    // To add an extra segment, the last character of the string is cut, then the
                    // segment is added and StrConsumptionTotal6 is appended again as the new
                    // ending. The Classic Lock case repeats this for each of its extra amounts
                    // above 0.
                    if (CheckoutManager.dxcMoney > 0)
                    {
                        StrConsumptionTotal = StrConsumptionTotal.Substring(0, StrConsumptionTotal.Length - 1);
                        StrConsumptionTotal = StrConsumptionTotal + Constants.UnionPayView_StrConsumptionTotal7 + CheckoutManager.dxcMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal6;
                    }
                    break;

                // The retail version shows only the product amount.
                case SoftVersionType.TzxVipRetail:
                    StrConsumptionTotal = Constants.UnionPayView_StrConsumptionTotal + FoodMoney.ToString();
                    break;
                // This version leaves out the hand amount and may add the m_peiLianYingShouMoney
                // and qcfMoney segments.
                case SoftVersionType.TzxVipClassicLock:
                    StrConsumptionTotal = Constants.UnionPayView_StrConsumptionTotal + FoodMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal3 + CheckoutManager.roomMoney.ToString() +
                                           Constants.UnionPayView_StrConsumptionTotal4 + CheckoutManager.fwfMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal5 + roomLastCost.ToString() + Constants.UnionPayView_StrConsumptionTotal6;

                    if (CheckoutManager.m_peiLianYingShouMoney > 0)
                    {
                        StrConsumptionTotal = StrConsumptionTotal.Substring(0, StrConsumptionTotal.Length - 1);
                        StrConsumptionTotal = StrConsumptionTotal + Constants.UnionPayView_StrConsumptionTotal8 + CheckoutManager.m_peiLianYingShouMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal6;
                    }
                    //架位费用
                    if (CheckoutManager.qcfMoney > 0)
                    {
                        StrConsumptionTotal = StrConsumptionTotal.Substring(0, StrConsumptionTotal.Length - 1);
                        StrConsumptionTotal = StrConsumptionTotal + Constants.UnionPayView_StrConsumptionTotal9 + CheckoutManager.qcfMoney.ToString() + Constants.UnionPayView_StrConsumptionTotal6;
                    }
                    break;
            }

            //现在折扣总赠送+抹零+舍零+自定义优惠
            StrDiscountsTotal = Constants.UnionPayView_StrDiscountsTotal + GiveTotal.ToString()
                                + Constants.UnionPayView_StrDiscountsTotal2 + DiscountsMoney.ToString()
                                + Constants.UnionPayView_StrDiscountsTotal3 + YouhuiMoney.ToString()
                                + Constants.UnionPayView_StrDiscountsTotal4 + CheckoutManager.Instance().molingMoney.ToString()
                                + Constants.UnionPayView_StrDiscountsTotal5 + CheckoutManager.roomJmKtMoney.ToString() + Constants.UnionPayView_StrDiscountsTotal6;


            // A new CheckInfoModel is built on every call to carry the figures to the second
            // screen.
            var info = new CheckInfoModel();
            info.CheckMoney = LastMoney; //总的结账金额
            info.ItemMoney = FoodMoney;//商品消费总金额
            info.JmRoomMoney = CheckoutManager.roomJmKtMoney;//等钟长包费用
            info.LeaseMoney = CheckoutManager.qcfMoney;//架次费用
            info.MemData = MemData;//会员数据
            info.MlMoney = CheckoutManager.Instance().molingMoney; //抹零金额
            info.PlMoney = CheckoutManager.m_peiLianYingShouMoney;//陪练金额
            info.RoomMoney = roomLastCost;//房间费用总金额
            info.ServeMoney = CheckoutManager.fwfMoney;//服务费用
            // BalanceMoney and AmountReceivedMoney are read as they stand on the window; this
            // method does not recompute them.
            info.SyMoney = BalanceMoney;//找零金额，找零金额
            info.TimeMoney = CheckoutManager.roomMoney;//计时费用
            info.YhMoney = YouhuiMoney;//优惠金额
            info.YsMoney = AmountReceivedMoney;//实际收取金额，应该收的金额
            info.ZkMoney = DiscountsMoney;//折扣金额
            info.ZsMoney = GiveTotal;//赠送金额


            // In the regular branch with room or hand data, this equals ConsumptionTotal minus the
            // equipment charge plus qcfMoney. That holds because roomLastCost puts back the three
            // room-time amounts that FoodMoney removed.
            info.TotalMoney = FoodMoney + CheckoutManager.handMoney + CheckoutManager.roomMoney +
                              CheckoutManager.fwfMoney + roomLastCost + CheckoutManager.dxcMoney +
                              CheckoutManager.m_peiLianYingShouMoney + CheckoutManager.qcfMoney;//消费总金额

            if (m_UnionPayMode == 3)
            {
                // Only bought lines go to the second screen. ToList gives it a separate list, so
                // adding or removing lines later does not change which items it holds.
                info.CurrentCommodityList = Checkout_HandProductListUCtrl.m_SellProductInfoModelList.Where(o => o.IsBuy == true).ToList();
            }
            else
            {
                info.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.Where(o => o.IsBuy == true).ToList();
            }

            // With no delegate attached the second screen gets nothing, while the main window has
            // already been updated.
            if (doubleScreenCheckOutDelegate != null)
            {
                doubleScreenCheckOutDelegate(info);
            }
        }

        /// <summary>
        /// 把合计、消费、优惠、积分、应收和结余金额写到界面
        /// </summary>
        private void SettlementUIRefreshMoney()
        {
            // "0.##" drops trailing zeros for the count and the points, so 3.50 shows as 3.5 and 2
            // as 2, while money always shows two decimals.
            txbHeji.Text = NumberTotal.ToString("0.##");
            txbTotalMoney.Text = ConsumptionTotal.ToString("0.00");
            txbYouhuiMoney.Text = DiscountsTotal.ToString("0.00");
            txbJifen.Text = IntegralTotal.ToString("0.##");
            txbShouldMoney.Text = ShouldInMoney.ToString("0.00");
            // BalanceMoney is shown as it stands, since CalTotalData does not set it.
            txbNeedMoney.Text = BalanceMoney.ToString("0.00");
        }
    }
}
