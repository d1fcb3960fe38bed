/*
 * Handles the member side of the checkout window: it turns a member's remaining gift counts into
 * negative-quantity gift lines, checks a member's password type before the card is used, works out
 * how much of the bill the member balance may cover and adds that payment, and settles a bill free
 * of charge. _CheckMemberBalance(memData, way) picks a payment way and passes to the overload.
 * That overload calls _CalMemberBalance, loops on the member usability check, then calls
 * initPanelPayWay and RefreshPaymentInfo. Gift and balance code both branch on m_UnionPayMode:
 * mode 3 works on the hand product list control, any other mode on the flat product list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance;
using VeltaVia.Views.FrontDeskViews.Checkout;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using ElmeVia.Modules.CheckoutManager;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    /// UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {
        #region 方法

        #region 销赠
        /// <summary>
        /// 项目赠送
        /// </summary>
        /// <param name="packageItemList"></param>
        private void _SellGiveAdd(List<PackageItemInfo> packageItemList)
        {
            // Shows the gift picker as a modal dialog over this window, passing the package items
            // and the current commodity list; nothing below runs until it closes.
            var informationWindow = new InformationWindow(packageItemList, ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList);
            (informationWindow as Window).Owner = this; informationWindow.ShowDialog();
            // If the dialog was not confirmed, no gift lines are added, but totals are still
            // recalculated at the end.
            if (informationWindow.HasConfirmed)
            {
                // Reads the picked entries from the static memGoodList on InformationWindow, not
                // from the dialog instance, and keeps them in the goodmodelList field.
                goodmodelList = InformationWindow.memGoodList;
                // Four lookups from goods key to remaining gift count: temDic holds type 1,
                // temDic1Package holds any type other than 1, 2 or 3, tempDicTimeItem holds type 2
                // and tempDicMoneySell holds type 3.
                Dictionary<int, int> temDic = new Dictionary<int, int>();
                Dictionary<int, int> temDic1Package = new Dictionary<int, int>();
                Dictionary<int, int> tempDicTimeItem = new Dictionary<int, int>();
                Dictionary<int, int> tempDicMoneySell = new Dictionary<int, int>();
                foreach (var item in goodmodelList)
                {
                    // Entries with a zero remaining count have nothing to give and are skipped.
                    if (item.SyCount == 0)
                    {
                        continue;
                    }
                    if (item.Memtimedata.i_type == 2)
                    {
                        // A repeated key overwrites the count and does not add to it, so two
                        // entries for goods 7 holding 2 and 3 leave 3. The same rule holds in the
                        // other three lookups.
                        if (!tempDicTimeItem.ContainsKey(item.Memtimedata.i_good_pk.Value))
                        {
                            tempDicTimeItem.Add(item.Memtimedata.i_good_pk.Value, item.SyCount);
                        }
                        else
                        {
                            tempDicTimeItem[item.Memtimedata.i_good_pk.Value] = item.SyCount;
                        }
                        continue;
                    }
                    if (item.Memtimedata.i_type == 3)
                    {
                        if (!tempDicMoneySell.ContainsKey(item.Memtimedata.i_good_pk.Value))
                        {
                            tempDicMoneySell.Add(item.Memtimedata.i_good_pk.Value, item.SyCount);
                        }
                        else
                        {
                            tempDicMoneySell[item.Memtimedata.i_good_pk.Value] = item.SyCount;
                        }
                        continue;
                    }
                    if (item.Memtimedata.i_type == 1)
                    {
                        if (!temDic.ContainsKey(item.Memtimedata.i_good_pk.Value))
                        {
                            temDic.Add(item.Memtimedata.i_good_pk.Value, item.SyCount);
                        }
                        else
                        {
                            temDic[item.Memtimedata.i_good_pk.Value] = item.SyCount;
                        }
                    }
                    else
                    {

                        if (!temDic1Package.ContainsKey(item.Memtimedata.i_good_pk.Value))
                        {
                            temDic1Package.Add(item.Memtimedata.i_good_pk.Value, item.SyCount);
                        }
                        else
                        {
                            temDic1Package[item.Memtimedata.i_good_pk.Value] = item.SyCount;
                        }
                    }
                }

                // Walks each commodity line and appends a negative gift line for it wherever a
                // matching count remains.
                foreach (var v in CommodityManger.CurrentCommodityList)
                {
                    //费用减免
                    if (!(
                        (v.Status != 1 && v.Status != 2) && v.IsDerate && v.i_item_list_type != 2
                        && string.IsNullOrEmpty(v.VTradeNo)
                        ))
                    {
                        // Only lines whose status is neither 1 nor 2, that are marked IsDerate,
                        // whose i_item_list_type is not 2 and that have no VTradeNo can receive a
                        // gift.
                        continue;
                    }
                    int number = 0;
                    var isCoupons = false;
                    // List type 1 lines draw only from the type 3 counts, keyed by the line's Pk.
                    if (v.i_item_list_type == 1)
                    {
                        if (tempDicMoneySell.ContainsKey(v.Pk))
                        {
                            number = tempDicMoneySell[v.Pk];
                        }
                        if (number <= 0) continue;//没有赠送的
                    }
                    else if (v.Type == 1)//服务项目
                    {

                        // Service items (Type 1) draw from the type 1 counts by their own Pk.
                        if (temDic.ContainsKey(v.Pk))
                        {
                            number = temDic[v.Pk];
                        }
                        if (number <= 0) continue;//没有赠送的

                    }
                    else
                    {
                        // Other items first use the package counts by Pk. If none remain, they
                        // fall back to the type 2 counts looked up by the line's ItemType, and
                        // isCoupons records that source.
                        if (temDic1Package.ContainsKey(v.Pk))
                        {
                            number = temDic1Package[v.Pk];
                        }
                        if (number <= 0)
                        {
                            if (tempDicTimeItem.ContainsKey(v.ItemType))
                            {
                                number = tempDicTimeItem[v.ItemType];
                                isCoupons = true;
                            }
                            if (number <= 0) continue;
                        }
                    }

                    int giveNumber = 0;
                    // The gift is capped by the line quantity: quantity 5 with 3 left gives 3, and
                    // quantity 2 with 3 left gives 2, with the decimal quantity truncated to int.
                    if (v.Quantity > number)
                    {
                        giveNumber = number;
                    }
                    else
                    {
                        giveNumber = (int)v.Quantity;
                    }
                    {
                        SellProductInfoModel sp = new SellProductInfoModel();
                        // A zero-quantity line gets no gift and leaves every count untouched.
                        if (v.Quantity == 0) continue;
                        // The gift line carries a negative quantity so that it offsets the
                        // original line in totals.
                        sp.Quantity = -giveNumber;
                        sp.MrPrice = v.MrPrice; sp.Price = v.Price; sp.Pk = v.Pk;
                        sp.Name = "赠送" + v.Name;
                        // With quantity -2, price 50 and discount 80, AfterDiscountPrice is -2 ×
                        // 50 × 80 / 100 = -80.
                        sp.AfterDiscountPrice = sp.Quantity * v.Price * v.Discount / 100;
                        sp.Discount = v.Discount; sp.StrDiscount = v.StrDiscount;
                        sp.StrHandName = v.StrHandName; sp.StrHandNo = v.StrHandNo;
                        sp.StrRoomName = v.StrRoomName; sp.StrRoomNo = v.StrRoomNo;
                        sp.StrType = v.StrType;
                        sp.LuoDanTime = v.LuoDanTime;
                        sp.StrCommissionStaff = "";
                        sp.ItemType = v.ItemType;
                        sp.I_item_list_type = v.I_item_list_type;
                        sp.Status = 0;
                        // A fresh Guid gives each gift line its own identity even though its Pk
                        // matches the original.
                        sp.Guid = Guid.NewGuid().ToString();
                        // ccsumstatic records the source of the gift: 3 for the type 2 counts, 1
                        // for the others.
                        if (isCoupons)
                        {
                            sp.ccsumstatic = 3;
                        }
                        else
                        {
                            sp.ccsumstatic = 1;
                        }
                        sp.IsDerate = false;
                        sp.Tickets = v.Tickets;
                        sp.SelectAllProductInfo = v.SelectAllProductInfo;
                        // Clearing IsDerate on the source line stops it from passing the
                        // eligibility test again.
                        v.IsDerate = false;
                        // When the source has a prestore item, the gift line takes it and sets its
                        // name to the line name and its amount to the negative quantity.
                        if (v.PrestoreItem != null)
                        {
                            sp.PrestoreItem = v.PrestoreItem;
                            sp.PrestoreItem.v_item_name = v.Name;
                            sp.PrestoreItem.f_amount = sp.Quantity;
                        }
                        // In mode 3 the gift goes into the list of the hand whose v_no equals the
                        // line's StrHandNo. If no hand matches, no gift line is added, but the
                        // counts below are still reduced.
                        if (m_UnionPayMode == 3)
                        {
                            if (Checkout_HandProductListUCtrl.SellProductInfoList.FirstOrDefault(x => x.HandData.v_no == v.StrHandNo) != null)
                            {
                                Checkout_HandProductListUCtrl.SellProductInfoList.FirstOrDefault(x => x.HandData.v_no == v.StrHandNo).SellProductInfoModelList.Add(sp);
                                // For Tickets 1, the first line in that hand's list with the same
                                // Pk also has IsDerate cleared.
                                if (v.Tickets == 1)
                                {
                                    var item = Checkout_HandProductListUCtrl.SellProductInfoList.FirstOrDefault(x => x.HandData.v_no == v.StrHandNo).SellProductInfoModelList.FirstOrDefault(x => x.Pk == v.Pk);
                                    if (item != null)
                                    {
                                        item.IsDerate = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In other modes the gift is appended to the flat product list, and
                            // the same Tickets 1 rule applies there.
                            Checkout_ProductListUCtrl.SellProductInfoList.Add(sp);
                            if (v.Tickets == 1)
                            {
                                var item = Checkout_ProductListUCtrl.SellProductInfoList.FirstOrDefault(x => x.Pk == v.Pk);
                                if (item != null)
                                {
                                    item.IsDerate = false;
                                }
                            }
                        }
                        // Subtracts what was given from its source count, so later lines with the
                        // same key get only the rest: with 3 left and 2 given, the next line can
                        // take 1.
                        if (isCoupons)
                        {
                            tempDicTimeItem[v.ItemType] -= giveNumber;
                        }
                        else
                        {
                            if (v.i_item_list_type == 1)
                            {
                                tempDicMoneySell[v.Pk] = tempDicMoneySell[v.Pk] - giveNumber;
                            }
                            else
                            {
                                // Package counts are decreased for every non-service type.
                                if (v.Type != 1)
                                {
                                    temDic1Package[v.Pk] = temDic1Package[v.Pk] - giveNumber;
                                }
                                else if (v.Type == 1)//服务项目
                                {
                                    temDic[v.Pk] = temDic[v.Pk] - giveNumber;
                                }
                            }
                        }
                    }
                }
                //清除已经赠送的商品
                if (m_UnionPayMode == 3)
                {
                    // In mode 3 the commodity list is rebuilt from the hand control's
                    // m_SellProductInfoModelList, keeping only lines with a positive quantity.
                    ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = Checkout_HandProductListUCtrl.m_SellProductInfoModelList.Where(x => x.Quantity > 0).ToList();
                }
                else
                {
                    // In other modes the whole flat list is copied, gift lines included.
                    ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = Checkout_ProductListUCtrl.SellProductInfoList.ToList();
                }


            }
            // Totals are recalculated whether or not the dialog was confirmed.
            CalTotalData(true);
        }
        #endregion

        #region 检查会员账户可用性
        /// <summary>
        /// 检查会员账户是否可用
        /// </summary>
        /// <param name="memData"></param>
        /// <returns></returns>
        private bool _CheckMemberUsable(mem_data memData)
        {
            // Returns true when checkout may go on at once; a null member passes.
            if (memData == null) return true;
            if (memData.i_pwd_type > 0)
            {
                switch (memData.i_pwd_type)
                {
                    // Password type 1 is handled by _CheckMemberUsable1, not here.
                    case 1:
                        break;
                    case 2:
                        // Type 2 gathers up to three stored fingerprint templates and skips empty
                        // ones.
                        List<string> _FingerDatas = new List<string>();
                        if (!string.IsNullOrEmpty(memData.v_zhiwen1))
                        {
                            _FingerDatas.Add(memData.v_zhiwen1);
                        }
                        if (!string.IsNullOrEmpty(memData.v_zhiwen2))
                        {
                            _FingerDatas.Add(memData.v_zhiwen2);
                        }
                        if (!string.IsNullOrEmpty(memData.v_zhiwen3))
                        {
                            _FingerDatas.Add(memData.v_zhiwen3);
                        }
                        if (_FingerDatas.Count > 0)
                        {
                            _stateFlagE = true;
                            PublicVariables.FingerprintDeviceFromView = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(157806);

                            _stateFlagE = false;
                            // The member is stored in MemberManager.MemberData before verification
                            // starts, so it is already set while the reader runs with the
                            // startGetFingerInfo and cusFingerReaderStatusChanged callbacks.
                            MemberManager.MemberData = memData;
                            FingerReaderManager.FingerprintVerification(_FingerDatas, startGetFingerInfo, cusFingerReaderStatusChanged);
                            MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(76454));
                            // Returns false right after starting verification and showing the
                            // message, without waiting for a match.
                            return false;
                            
                        }
                            
                        // With no stored fingerprints, the member passes as if no password were
                        // set.
                        break;
                    default:
                        break;
                }
            }
            return true;

        }

        /// <summary>
        /// 检查会员账户是否可用
        /// </summary>
        /// <param name="memData"></param>
        /// <returns></returns>
        private bool _CheckMemberUsable1(mem_data memData)
        {
            // Only type 1 members with a non-empty stored password are asked for it; all others,
            // including a null member, pass.
            if (memData != null && memData.i_pwd_type == 1 && !string.IsNullOrEmpty(memData.v_password))
            {
                MemberPasswordWindow passwordWindow = new MemberPasswordWindow();
                (passwordWindow as Window).Owner = this; passwordWindow.ShowDialog();
                bool passeord = false;
                // Passes only if the dialog was confirmed and the entered text equals the stored
                // password after CEncoder.Decode; a cancelled dialog returns false.
                if (QuaviNex.Common.CEncoder.Decode(memData.v_password) == passwordWindow.PassWord && passwordWindow.IsConfirm)
                {
                    passeord = true;
                }
                return passeord;
            }
            return true;
        }
        #endregion

        #region 检查会员账户资质
        /// <summary>
        /// 检查会员账户资质
        /// </summary>
        /// <param name="memData"></param>
        /// <param name="check_out_way"></param>
        private void _CheckMemberBalance(mem_data memData, base_cashier_way check_out_way = null)
        {
            // A null member adds no payment.
            if (memData == null) return;
            // If any payment's online pay order already has status 1, the member check is refused and no card
            // payment is added.
            List<VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel> orderedPaymentList = CheckOutPaymentWayModelDataSource.ToList().Where(x => x.payOrdersData != null && x.payOrdersData.i_status == 1).ToList();
            if (orderedPaymentList != null && orderedPaymentList.Count > 0)
            {
                MessageBoxHelper.ShowError(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(157834), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }
            base_cashier_way cashierWay = null;
            // Without a given way, looks one up by a fixed number and falls back to the coupon
            // model for payment type 1.
            if (check_out_way == null)
            {
                cashierWay = CashierWayManager.Instance.GetCashierWayModelByNo(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(33632));
                if (cashierWay == null)
                {
                    cashierWay = CashierWayManager.Instance.GetCouponsModelByPaymentType(1);
                }
            }
            else {
                cashierWay = check_out_way;
            }
            // Passes to the overload with the arguments swapped, which does the actual check.
            _CheckMemberBalance(cashierWay, memData);
        }

        /// <summary>
        /// 检查会员账户资质
        /// </summary>
        /// <param name="check_out_way"></param>
        /// <param name="memData"></param>
        private void _CheckMemberBalance(base_cashier_way check_out_way, mem_data memData)
        {
            MemberManager.IsMemberCheckoutRollbackRequest();
            // Looks up the member type by v_hy_lx_no; an unknown type ends the check with no
            // payment added.
            mem_type memType = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
            if (memType == null)
            {
                return;
            }
            //会员信息为空
            if (memData == null)
            {
                return;
            }
            // Stores the member globally before the amounts are computed; later branches read
            // MemberManager.MemberData back.
            MemberManager.MemberData = memData;
            decimal balance = default(decimal);
            decimal allowMemPayMoney = default(decimal);
            decimal needPayMoney = default(decimal);
            // totalMoney starts as the member's stored total and is refreshed in the loop below.
            decimal totalMoney = memData.f_total_money.Value;
            // _CalMemberBalance fills allowMemPayMoney and needPayMoney from the current lines.
            // balance comes back as 0 and is then set through ref by the usability check.
            _CalMemberBalance(memData, out balance, out allowMemPayMoney, out needPayMoney);


            var flag = false;
            bool usable;
            // Retries the usability check while it fails for a type with i_balance_no_discount 1
            // and flag set, reloading the member each time. It stops once the reload is null or
            // its total equals the last one seen.
            while (true)
            {
                usable = MemberManager.Instance.memberCheckoutUsable(memType, needPayMoney, true, allowMemPayMoney, ref balance, ref flag);
                if (usable || memType.i_balance_no_discount != 1 || !flag)
                {
                    break;
                }
                mem_data latestData = MemberProfileManager.Instance.getZLModel(memData.pk);
                if (latestData == null || latestData.f_total_money == totalMoney)
                {
                    break;
                }
                totalMoney = latestData.f_total_money.Value;
            }
            if (usable)
            {
                // If the member is usable but the total is below the amount due (for example 80
                // against 100) and the type has i_balance_no_discount 1, every line is reset to
                // discount 100.
                if (totalMoney < needPayMoney && memType.i_balance_no_discount == 1)
                {
                    SetProductDiscount(100);
                }
            }
            else if (memType.i_balance_no_discount == 1 && flag)
            {
                // If the member is not usable for such a type and flag is set, a confirm dialog
                // naming the member decides. Yes drops the member, resets the discount and returns
                // with no payment; no keeps the member, resets the discount and pays from its
                // stored total.
                bool flag3 = MessageBoxHelper.ShowConfirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(157904) + memData.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(157918), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                if (flag3)
                {
                    SetProductDiscount(100);
                    MemData = null;
                    MemberManager.MemberData = null;
                    MemData_MemInfo_UpdateEvent();
                    return;
                }
                // balance takes the stored total from MemberManager.MemberData, which was set to
                // memData above.
                decimal? f_total_money = MemberManager.MemberData.f_total_money;
                balance = f_total_money.Value;
                SetProductDiscount(100);
                MemData = MemberManager.MemberData;
                MemData_MemInfo_UpdateEvent();
            }
            else
            {
                // In the remaining case the member is shown, and a zero balance adds no payment
                // line.
                MemData = MemberManager.MemberData;
                MemData_MemInfo_UpdateEvent();
                if (balance == default(decimal))
                {
                    return;
                }
            }
            // Builds the payment line for the chosen way with the balance and the member.
            initPanelPayWay(check_out_way, balance, true, decimal.Zero, memData, decimal.One, false, false, null);
            // If the bill is now fully covered and m_i_member_checkout_close is 1, checkout
            // completes at once with the normal-bills special payment, provided payment ways
            // exist.
            if (BalanceMoney == decimal.Zero && m_i_member_checkout_close == 1)
            {
                if (VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList != null && VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    CheckoutWithCheckOutMethod(VeltaVia.Modules.CheckoutManager.SpecialPayment.SpecialPaymentNormalBills);
                }
            }
            // Payment info is refreshed on every path that reaches here.
            RefreshPaymentInfo();
        }
        #endregion 

        #region 计算会员可用余额和需要支付的金额
        /// <summary>
        /// 计算会员可用于结账的金额和需要支付金额
        /// </summary>
        /// <param name="memData"></param>
        /// <param name="balance"></param>
        /// <param name="allowMemPayMoney"></param>
        /// <param name="needPayMoney"></param>
        private void _CalMemberBalance(mem_data memData, out decimal balance, out decimal allowMemPayMoney, out decimal needPayMoney)
        {
            //查询商品类别
            List<base_goods_type> goodsTypeList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsTypeModelListNoAllType();
            // Both fields are reset on each call and rebuilt from the current lines only.
            NotsupportMemPayMoney = 0;
            memZsMoney = 0;
            // Mode 3 sums the hand control's lines and other modes the flat list. Only Status 0
            // lines count, matched to their goods type by StrType; a line with no matching type
            // adds to neither sum.
            if (m_UnionPayMode == 3)
            {
                if (Checkout_HandProductListUCtrl.m_SellProductInfoModelList != null)
                {
                    foreach (var sell in Checkout_HandProductListUCtrl.m_SellProductInfoModelList)
                    {
                        if (sell.Status != 0) { continue; }
                        var type = goodsTypeList.Where(x => x.v_no == sell.StrType).FirstOrDefault();
                        // Lines with a positive quantity whose type has i_support_mem_card 0 add
                        // their after-discount price to NotsupportMemPayMoney.
                        if (type != null && type.i_support_mem_card == 0 && sell.Quantity > 0)
                        {
                            NotsupportMemPayMoney += sell.AfterDiscountPrice;
                        }
                        // Lines of a card-supported type not flagged IsMemZsMoney add to
                        // memZsMoney whatever their quantity, so negative gift lines reduce it.
                        if (type != null && type.i_support_mem_card == 1 && !sell.IsMemZsMoney)
                        {
                            memZsMoney += sell.AfterDiscountPrice;
                        }
                    }
                }
            }
            else
            {
                foreach (var sell in Checkout_ProductListUCtrl.SellProductInfoList)
                {
                    if (sell.Status != 0) { continue; }
                    var type = goodsTypeList.Where(x => x.v_no == sell.StrType).FirstOrDefault();
                    if (type != null && type.i_support_mem_card == 0 && sell.Quantity > 0)
                    {
                        NotsupportMemPayMoney += sell.AfterDiscountPrice;
                    }
                    if (type != null && type.i_support_mem_card == 1 && !sell.IsMemZsMoney)
                    {
                        memZsMoney += sell.AfterDiscountPrice;
                    }
                }
            }

            balance = 0m;
            NotsupportMemPayMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.timeNotsupportMemPayMoney;
            // The card can cover at most ShouldInMoney minus the unsupported amount: 300 due with
            // 50 unsupported gives 250.
            allowMemPayMoney = ShouldInMoney - NotsupportMemPayMoney; //中间的合计

            // memZsMoney becomes the cap on what the gift balance may pay: the allowed amount
            // minus the summed lines minus the time-based amount, floored at 0. With 250 allowed,
            // 200 of lines and a time amount of 0, the cap is 50.
            memZsMoney = allowMemPayMoney - memZsMoney - VeltaVia.Modules.CheckoutManager.CheckoutManager.timeNotsupportMemZSPayMoney;
            if (memZsMoney < 0)
            {
                memZsMoney = 0;
            }
            decimal zs_money = 0;//赠送金额
            decimal sc_money = 0;
            // The allowed amount is recomputed only when the member's gift balance exceeds that
            // cap; otherwise it stays as it is.
            if (memData.f_zs_money > memZsMoney)//赠送金额
            {
                zs_money = memZsMoney;
                // With a gift balance of 80 and a cap of 50, zs_money is 50 and sc_money is 250 -
                // 50 = 200. If the member holds 150 real balance and i_qiankuan is 0, sc_money
                // drops to 150 and the allowed amount becomes 200.
                sc_money = allowMemPayMoney - zs_money; //实充余额
                if (memData.f_sc_money < sc_money && memData.i_qiankuan == 0)
                {
                    sc_money = memData.f_sc_money.Value;
                }
                allowMemPayMoney = sc_money + zs_money; //这时候的中间合计
            }
            needPayMoney = 0m;
            // needPayMoney is the smaller of BalanceMoney and the allowed amount.
            if (BalanceMoney > allowMemPayMoney)
            {
                needPayMoney = allowMemPayMoney;
            }
            else
            {
                needPayMoney = BalanceMoney;
            }
        }
        #endregion
        #region 电子小票
        /// <summary>
        /// 打开更多信息弹窗
        /// </summary>
        private void _PrintReview(object sender, RoutedEventArgs e)
        {
            // Opens the more-info popup only if it is closed; a second click leaves it open.
            if (!PopupMoreInfo.IsOpen) PopupMoreInfo.IsOpen = true;
        }

        /// <summary>
        /// 免单结账
        /// </summary>
        private void _SweepMoney(object sender, RoutedEventArgs e)
        {

            // Asks for confirmation with the formatted ShouldInMoney in the message; declining
            // changes nothing.
            if (!MessageBoxHelper.ShowConfirm(String.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(158048), ShouldInMoney.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226))), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122)))
            {

                return;
            }

            // When hand info exists, resets the smart-lock read state on whichever list control is
            // visible, then stops if any hands are still not cleared.
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.m_handInfoList != null)
            {
                var noClearList = VeltaVia.Modules.CheckoutManager.CheckoutManager.GetNoClearHandLockList(this);
                if (Checkout_HandProductListUCtrl.Visibility == System.Windows.Visibility.Visible)
                {
                    Checkout_HandProductListUCtrl.ResetReadSmartLockCompleted();
                }
                else
                {
                    Checkout_ProductListUCtrl.ResetReadSmartLockCompleted();
                }
                if (noClearList != null && noClearList.Count > 0)
                {
                    //提示清理夜牌
                    string codeText = string.Empty;
                    // Builds the listing of uncleared hands with ReceWxIdsOne and shows it in an
                    // error; nothing is paid.
                    codeText = ReceWxIdsOne(noClearList);
                    MessageBoxHelper.ShowError(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(157272) + codeText + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(158104), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    return;
                }
            }


            //结账
            AmountReceivedMoney = 0;
            // The received amount and both payment lists are cleared before the free-bills
            // payment, so no earlier payment stays in them.
            CheckOutPaymentWayModelDataSource.Clear();
            VeltaVia.Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Clear();
            {
                SpecialPaymentMethodHandle(VeltaVia.Modules.CheckoutManager.SpecialPayment.SpecialPaymentFreeBills, null);

            }
        }

        #endregion
        #endregion

    }
}
