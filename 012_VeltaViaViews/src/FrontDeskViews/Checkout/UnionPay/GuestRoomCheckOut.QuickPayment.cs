/*
 * Works out room charges, member room discounts and opening-fee totals for the rooms being checked
 * out, and routes each chosen cashier way to its own payment dialog. countCheckOutTotalMoney walks
 * CheckoutManager.m_roomInfoList, matches each record to its row in _roomInfoList, and writes the
 * totals back into static CheckoutManager fields. For member check-ins it reprices the stay
 * through getMemberRoomPrice or getMemberRoomGDPrice. quickPaymentWay opens a dialog for the
 * payment type, and the dialog hands the amount back through protocolCall, FormDelDX or
 * DaiJinJuanCallBack. Each of these records the payment and closes the bill through
 * tryRechkoutComplete once m_CheckoutMoneyInfo.BalanceMoney is zero, or else refreshes the change
 * and balance.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using FenteTia.Template;
using VeltaVia.Modules.CheckoutManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Views.FrontDeskViews.MemberPage;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.StaticVariables;
using static VeltaVia.Modules.CheckoutManager.CheckoutManager;
using ElmeVia.Models.Model;
using ElmeVia.Modules.GuestRoomMcb;
using NAudio.Wave;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// 房间客账退房
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {
        /// <summary>
        /// 根据会员固定折扣获取房价
        /// </summary>
        /// <param name="roomInfo"></param>
        /// <param name="priceMoney"></param>
        /// <param name="startDate"></param>
        /// <returns></returns>
        public bool getMemberRoomGDPrice(base_room_Info roomInfo,ref decimal priceMoney,DateTime startDate)
        {
            // Returns false and leaves priceMoney unchanged whenever a lookup fails or a rule does
            // not apply, so the caller keeps its previous amount.
            if (roomInfo == null) { return false; }
            //根据房间类型获取信息
            RoomInfoManager roomInfoManager = RoomInfoManager.Instance;
            // The room type is looked up from the room's i_czlx_pk. The rule key on that type is
            // required below, so a rule key of 0 ends the method.
            base_room_type roomModel = roomInfoManager.GetRoomTypeModel((int)roomInfo.i_czlx_pk);
            if (roomModel == null || roomModel.i_guest_room_rule_pk == 0) { return false; }//房间类型不存在或存在不同的房间规则
            //查询会员的类型
            mem_type mem_Info = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
            //检测会员类型是固定价格
            if (mem_Info == null || mem_Info.i_youhui_type != 2) { return false; }
            //检测是否开台房费固定 为否 或没有值是 则是价格固定
            if (roomInfo.i_kt_fjf_discount == 0) { return false; }
            //得到规则
            GuestRoomManager guestRoomManager = GuestRoomManager.Instance;
            //添加规则信息
            guest_room_rule_info tempRoomRuleInfoModel = guestRoomManager.GetGuestRoomRuleModel((int)roomModel.i_guest_room_rule_pk);//添加规则信息
            // The member type is only accepted when i_youhui_type is 2 and the room's
            // i_kt_fjf_discount is nonzero; only then is the guest-room rule read.
            if (tempRoomRuleInfoModel == null) { return false; }
            // The day class of the stay's start date picks which of the rule's three prices is
            // used. Any value other than 0, 1 or 2 matches no case, so priceMoney stays as passed
            // in while the method still returns true.
            int currentRoomType = GuestRoomClass.RoomType(startDate);
            switch (currentRoomType)
            {
                case 0://平日              
                    // i_guding_zhekou is applied as a percentage of the rule price: a price of 200
                    // with 80 gives 200 * 80 / 100 = 160.
                    priceMoney = (decimal)tempRoomRuleInfoModel.f_normal_room_price * (decimal)(mem_Info.i_guding_zhekou) / 100;  //获得房费
                    break;
                case 1://周末
                    priceMoney = (decimal)tempRoomRuleInfoModel.f_weekend_room_price * (decimal)(mem_Info.i_guding_zhekou) / 100;  //获得房费 
                    break;
                case 2://假期
                    priceMoney = (decimal)tempRoomRuleInfoModel.f_holidays_room_price * (decimal)(mem_Info.i_guding_zhekou) / 100;  //获得房费    
                    break;
            }
            return true;
        }

        /// <summary>
        /// 计算总金额
        /// </summary>
        private void countCheckOutTotalMoney()
        {
            // Opening-fee amounts are split into two totals. jmkt_total_count collects fees
            // dropped because the room reached its threshold, and kt_total_count collects fees
            // still charged.
            decimal kt_total_count = 0;
            decimal jmkt_total_count = 0;
            //开台总金额 + 赠送开台异常时间金额 + 房费费用 
            decimal guestRoomCount = 0;
            //会员优惠
            decimal guestRoomMemberYouHuiMoney = 0;
            // Both static totals are reset before the loop so that repeated calls do not add the
            // same rooms twice.
            CheckoutManager.roomMoney = 0;
            CheckoutManager.fwfMoney = 0;
            if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 0)
            {
                RoomInforClass isSelect = null;
                foreach (var room in CheckoutManager.m_roomInfoList)
                {
                    // Pairs the checkout record with the on-screen row of the same pk; that row
                    // receives RoomKtMoney and GuestRoomMoney and supplies its sales items and
                    // check-in data.
                    isSelect = _roomInfoList.FirstOrDefault(t => t.RoomInfoModel.pk == room.pk);
                    CheckoutManager.roomMoney += (decimal)room.f_room_money;
                    CheckoutManager.fwfMoney += (decimal)room.f_fwf_money;
                    decimal RoomMoney = default(decimal);
                    guestRoomCount += (decimal)room.f_guest_room_money;
                    if (room.f_kt_room_money > 0)
                    {
                        // Only Common and Group sale items count toward the threshold test. Their
                        // ShouldIncomeMoney is added to the room, fwf and guest-room money of this
                        // record.
                        decimal RoomKtZSRoomMoney = isSelect.SellProductInfoModelList.Where((SellProductInfoModel p) => p.m_ItemType == (byte)SellItemType.Common || p.m_ItemType == (byte)SellItemType.Group).Sum((SellProductInfoModel p) => p.ShouldIncomeMoney);
                        decimal RoomAndKtZSRoomMoney = RoomKtZSRoomMoney + (decimal)room.f_room_money + (decimal)room.f_fwf_money + (decimal)room.f_guest_room_money;
                        // When f_mfj_money is positive and the spend exceeds it, the fee is
                        // waived. For example, items 300 + room 100 + fwf 20 + guest room 0 = 420
                        // > 400, so the fee goes to the waived total and RoomKtMoney is set to 0.
                        // A threshold of 0 always charges the fee.
                        if (RoomAndKtZSRoomMoney > room.f_mfj_money && room.f_mfj_money > 0)
                        {
                            jmkt_total_count += (decimal)room.f_kt_room_money;
                            isSelect.RoomKtMoney = 0;
                        }
                        else
                        {
                            kt_total_count += (decimal)room.f_kt_room_money;
                            isSelect.RoomKtMoney = (decimal)room.f_kt_room_money;
                        }
                    }
                    // Defaults to the row's displayed room money. The member branch below replaces
                    // it only when a member price is found.
                    RoomMoney = isSelect.ShowRoomMoney;
                    // Member repricing applies only when the member flag is set, a member is
                    // loaded, the check-in record exists (pk > 0) and i_in_type is 0 or 3.
                    if (IsMemberRoomFlag && MemberManager.MemberData != null && isSelect.RoomCheckInfo.pk > 0 && (isSelect.RoomCheckInfo.i_in_type == 0 || isSelect.RoomCheckInfo.i_in_type ==3))
                    {
                        ///检查是否添加开台时间
                        if(isSelect.RoomCheckInfo.t_start_time==null)
                        {
                            // A missing start time is filled from the room's opening time, because
                            // both pricing calls below read t_start_time as a non-null DateTime.
                            isSelect.RoomCheckInfo.t_start_time = isSelect.RoomInfoModel.t_kaitai_time;
                        }
                        ///获得优惠金额
                        base_room_type _room_type = RoomInfoManager.Instance.GetRoomTypeModel((int)isSelect.RoomInfoModel.i_czlx_pk);
                        if(_room_type == null || _room_type.i_guest_room_rule_pk >0)
                        {
                            mem_type mem_Info = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                            // i_youhui_type selects the pricing path: 1 uses getMemberRoomPrice
                            // and 2 uses getMemberRoomGDPrice. Any other type leaves RoomMoney at
                            // ShowRoomMoney and adds no discount.
                            if (mem_Info != null && mem_Info.i_youhui_type== 1)
                            {
                                decimal priceMoney = default(decimal);
                                if (getMemberRoomPrice(isSelect.RoomInfoModel, ref priceMoney, (DateTime)isSelect.RoomCheckInfo.t_start_time))
                                {
                                    if (isSelect.RoomCheckInfo.i_add_cot_flag == 1)
                                    {
                                        // When the extra-bed flag is set, its money is added to
                                        // the nightly price before multiplying by the number of
                                        // days.
                                        priceMoney += (decimal)(isSelect.RoomCheckInfo.f_add_cot_money);
                                    }
                                    // For example, a nightly price of 160 plus 40 for the extra
                                    // bed over 2 days gives 400. With f_guest_room_money at 500,
                                    // the discount grows by 100.
                                    RoomMoney = (decimal)(priceMoney * isSelect.RoomCheckInfo.f_In_number_days);
                                    guestRoomMemberYouHuiMoney += ((decimal)room.f_guest_room_money - RoomMoney);
                                }
                            }
                            else if (mem_Info != null&& mem_Info.i_youhui_type== 2)
                            {
                                 decimal  priceMoney=default(decimal);
                                 // Same calculation as the type-1 path, using the fixed-discount
                                 // rule price. If no price is returned, nothing is added to the
                                 // discount for this room.
                                 if (getMemberRoomGDPrice(isSelect.RoomInfoModel, ref priceMoney, isSelect.RoomCheckInfo.t_start_time.Value))
                                 {
                                     if (isSelect.RoomCheckInfo.i_add_cot_flag == 1)
                                     {
                                         priceMoney += (decimal)isSelect.RoomCheckInfo.f_add_cot_money;
                                     }
                                     RoomMoney = (decimal)(priceMoney * isSelect.RoomCheckInfo.f_In_number_days);
                                     guestRoomMemberYouHuiMoney += ((decimal)room.f_guest_room_money - RoomMoney);
                                 }
                            }
                        }
                    }
                    else
                    {
                        // Outside the member path, the discount is the gap between the recorded
                        // guest-room money and the displayed amount, which may be zero.
                        guestRoomMemberYouHuiMoney += ((decimal)room.f_guest_room_money - isSelect.ShowRoomMoney);
                    }
                    isSelect.GuestRoomMoney = RoomMoney;
                }
            }
            CheckoutManager.roomJmKtMoney = jmkt_total_count;
            CheckoutManager.roomKtMoney = kt_total_count;
            // The payable guest-room money is the recorded total minus all discounts gathered in
            // the loop. The discount itself is also stored separately.
            CheckoutManager.m_guestRoomMoney = guestRoomCount - guestRoomMemberYouHuiMoney;
            CheckoutManager.m_guestRoomYouHuiMoney = guestRoomMemberYouHuiMoney;
        }

        /// <summary>
        /// 优惠支付
        /// </summary>
        /// <param name="e"></param>
        private void quickPaymentWay(base_cashier_way e)
        {
            // When nothing remains to collect, the bill is closed at once if payments already
            // exist. Otherwise a zero-amount payment is recorded with this way first. A
            // member-type way (type 1) falls through to the normal checks.
            if (m_CheckoutMoneyInfo.BalanceMoney == 0)
            {
                if (CheckoutManager.checkOutPaymentWayList != null && CheckoutManager.checkOutPaymentWayList.Count > 0)
                {
                    //优惠收款 增加了判断是否还有多种支付方式
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
                else if (e.i_payment_type != 1)
                {
                    CheckOutPayment(e, 0, false, 0, null, 1, false);
                    //结账执行逻辑
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
            }
            // A disabled way is refused before any dialog opens.
            if (e.i_disable_flag == 1)
            {
                MessageBoxHelper.showDialog(e.v_payment_way + @"收银方式已被禁用！");
                return;
            }
            // While BalanceMoney is negative, only types 0, 1 and 15 are accepted.
            if (m_CheckoutMoneyInfo.BalanceMoney < 0 && e.i_payment_type != 0 && e.i_payment_type != 1 && e.i_payment_type != 15)
            {
                MessageBoxHelper.showDialog(@"还有金额没有收完不支持非现金收款！");
                return;
            }
            switch (e.i_payment_type)
            {
                case 0:
                case 2:
                case 5:
                case 7:
                case 9:
                case 10:
                case 13:
                // These types, and the default case, open the amount dialog preset to the balance.
                // FormDelDX receives the entered amount, and change and balance are refreshed
                // after the modal dialog closes.
                case 14:
                    //支持输入金额收款
                    InputMoneyWindow inputMoney = new InputMoneyWindow
                    {
                        PaymentModel = e,
                        ShouldIncomeMoney = m_CheckoutMoneyInfo.BalanceMoney,
                        LastMoney = m_CheckoutMoneyInfo.BalanceMoney,
                        delegatePayKindForm = new InputMoneyWindow.PayKindFormDelegate(FormDelDX)
                    };
                    inputMoney.ShowDialog();
                    countMoneyChannge();
                    break;
                case 1:
                    // A member loaded earlier is charged directly. Otherwise a member is chosen in
                    // SeekMemberWindow and must pass the card-payment and member-way checks before
                    // being accepted.
                    if (MemberManager.MemberData != null)
                    {
                        HandlePayment(MemberManager.MemberData);
                    }
                    else
                    {
                        //会员支付
                        var memberWindow = new SeekMemberWindow()
                        {
                            Owner = PublicVariables.CurrentWindow
                        };
                        memberWindow.ShowDialog();
                        if (memberWindow.MemberData != null && memberWindow.m_IsConfirm)
                        {
                            mem_type mem_types = MemberProfileManager.Instance.getLxModel(memberWindow.MemberData.v_hy_lx_no);
                            if (mem_types != null)
                            {
                                bool isEnablePayment = MemberManager.Instance.detectMemberSlotCardPayment(memberWindow.MemberData, mem_types);
                                if (!isEnablePayment)
                                {
                                    MessageBoxHelper.showDialog(@"该会员有会员类型,但并未对应收款方式,请更换支付方式");
                                    return;
                                }
                            }
                            if (!detectMemberAndWayName(mem_types))
                            {
                                return;
                            }
                            // The member is stored in MemberManager, MemData and IsMemberRoomFlag
                            // before the discount reset, consumption query, CalculationFk and grid
                            // refresh run, in that order.
                            MemberManager.MemberData = memberWindow.MemberData;
                            MemData = MemberManager.MemberData;
                            IsMemberRoomFlag = true;
                            //添加折扣
                            ResetMemberDiscount(mem_types, getCheckOutPaymentWay());
                            //计算费用    查询出该会员的消费
                            MemberManager.Instance.memberCheckoutItemInfo();
                            CalculationFk();
                            //刷新DataGird
                            refreshDataGird();
                            // m_i_member_auto_deduction_fee decides whether promotions are
                            // recalculated (0) or the member is charged immediately.
                            if (m_i_member_auto_deduction_fee == 0)
                            {
                                CalPromotionRequest();
                            }
                            else
                            {
                                HandlePayment(MemberManager.MemberData);
                            }
                        }
                    }
                    countMoneyChannge();
                    break;
                case 3:
                    //协议支付
                    if (m_CheckoutMoneyInfo.LastMoney != m_CheckoutMoneyInfo.BalanceMoney)//已经收过款 
                    {
                        return;
                    }
                    var paymentForm = new PaymentProtocolForm
                    {
                        syfsModel=e,
                        yingshouMoney=this.m_CheckoutMoneyInfo.LastMoney,
                        lastMoney=this.m_CheckoutMoneyInfo.LastMoney,
                        delegatePaymentProtocol = new PaymentProtocolForm.PaymentProtocolDelegate(protocolCall)
                    };
                    paymentForm.ShowDialog();
                    break;
                case 4://免单
                    {
                        MemberCheckoutCommon(SpecialPayment.SpecialPaymentFreeBills, e);
                        break;
                    }
                case 6:
                    // When i_qydjq_dk is 1 and either coupon flag is set, the coupon-verification
                    // window is used. It requires isThirdPartyCouponStatus and passes the order
                    // number and the Common and Group items to DaiJinJuanCallBackOhter.
                    if (e.i_qydjq_dk == 1 && (e.i_dy_coupon == 1 || e.i_mt_coupon == 1))
                    {
                        //代金券
                        if (!isThirdPartyCouponStatus)
                        {
                            MessageBoxHelper.showDialog("请选择订单或者关联订单");
                            break;
                        }
                        if (MemberManager.MemberData != null)
                        {
                            // For a loaded member, SetPaymentWayDiscount must succeed before the
                            // voucher dialog opens. A false result stops this payment.
                            if (!SetPaymentWayDiscount(e))
                            {
                                break;
                            }
                        }
                        DJQZXHXPaymentWindow djqZXHXPayment = new DJQZXHXPaymentWindow();
                        djqZXHXPayment.lastMoney = m_CheckoutMoneyInfo.BalanceMoney;
                        djqZXHXPayment.roomMoney = m_CheckoutMoneyInfo.RoomMoney;
                        djqZXHXPayment.syfsModel = e;
                        djqZXHXPayment.ddNo = CheckoutManager.m_OrderDataModel.v_no;
                        djqZXHXPayment.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(p => p.m_ItemType == (byte)SellItemType.Common || p.m_ItemType == (byte)SellItemType.Group));
                        djqZXHXPayment.delegateDaiJinJuanForm = new DJQZXHXPaymentWindow.DaiJinJuanFormDelegate(DaiJinJuanCallBackOhter);
                        djqZXHXPayment.Owner = this;
                        djqZXHXPayment.ShowDialog();
                    }
                    else
                    {
                        if(CheckOutPaymentWayModelDataSource !=null)
                        {
                            // A way whose v_no is already in the payment list cannot be added a
                            // second time.
                            var payWayModel2 = CheckOutPaymentWayModelDataSource.FirstOrDefault(p => p.baseCashierWay.v_no == e.v_no);
                            if (payWayModel2 != null)
                            {
                                MessageBoxHelper.showDialog("已经存在该支付方式！");
                                return;
                            }
                        }
                        if (MemberManager.MemberData != null)
                        {
                            if (!SetPaymentWayDiscount(e))
                            {
                                break;
                            }
                        }
                        DJQPaymentWindow djqPayment = new DJQPaymentWindow();
                        djqPayment.lastMoney = m_CheckoutMoneyInfo.BalanceMoney;
                        djqPayment.roomMoney = m_CheckoutMoneyInfo.RoomMoney;
                        djqPayment.syfsModel = e;
                        djqPayment.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(p => p.m_ItemType == (byte)SellItemType.Common || p.m_ItemType == (byte)SellItemType.Group));
                        // The plain voucher dialog reports back through DaiJinJuanCallBack with
                        // the same item filter.
                        djqPayment.delegateDaiJinJuanForm = new DJQPaymentWindow.DaiJinJuanFormDelegate(DaiJinJuanCallBack);
                        djqPayment.ShowDialog();
                    }
                    break;
                case 15:
                    OpenPayWindow();
                    break;
                default:
                    //支持输入金额收款
                    InputMoneyWindow inputMoney2 = new InputMoneyWindow
                    {
                        PaymentModel = e,
                        ShouldIncomeMoney = m_CheckoutMoneyInfo.BalanceMoney,
                        LastMoney = m_CheckoutMoneyInfo.BalanceMoney,
                        delegatePayKindForm = new InputMoneyWindow.PayKindFormDelegate(FormDelDX)
                    };
                    inputMoney2.ShowDialog();
                    countMoneyChannge();
                    break;
            }
        }


        /// <summary>
        /// 协议收款
        /// </summary>
        /// <param name="content"></param>
        /// <param name="e"></param>
        private void protocolCall(string content,base_cashier_way e)
        {
            // Empty content or a null way is ignored. Otherwise content must parse as a decimal,
            // or decimal.Parse throws.
            if (string.IsNullOrEmpty(content) || e == null)
            {
                return;
            }
            decimal decChange = 0;
            decimal yinshouinfo = 0;
            yinshouinfo = decimal.Parse(content);
            if (yinshouinfo > m_CheckoutMoneyInfo.BalanceMoney)
            {
                // Change is whatever exceeds the balance; paying less than the balance leaves
                // change at 0.
                decChange = yinshouinfo - m_CheckoutMoneyInfo.BalanceMoney;
            }
            // With a balance of 250, paying 300 gives change 50 and is accepted, while paying 400
            // gives change 150 and is refused.
            if (decChange >= 100)
            {
                MessageBoxHelper.showDialog("找零请控制在100元内");
                return;
            }
            else
            {
                if (decChange > 0)
                {
                    // When there is change, only the balance is counted as received, so paying 300
                    // against 250 adds 250. Otherwise the full entered amount is added.
                    m_CheckoutMoneyInfo.AmountReceivedMoney += m_CheckoutMoneyInfo.BalanceMoney;
                 }
                else
                {
                    m_CheckoutMoneyInfo.AmountReceivedMoney += yinshouinfo;
                 }
                CheckOutPayment(e, yinshouinfo, false, decChange, null, 1, false);
                // Once the balance is zero the bill is settled and the change refresh is skipped.
                if (m_CheckoutMoneyInfo.BalanceMoney == 0.0M)
                {
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
                countMoneyChannge();
            }
        }

        /// <summary>
        /// 代金券
        /// </summary>
        /// <param name="totalMoney"></param>
        /// <param name="shouldMoneyInfo"></param>
        /// <param name="payment"></param>
        private void DaiJinJuanCallBack(decimal totalMoney, decimal shouldMoneyInfo, base_cashier_way payment)
        {
           // A zero or negative voucher amount, or a missing way, records nothing. totalMoney is
           // passed as the last argument of CheckOutPayment.
           if (shouldMoneyInfo <= 0 || payment == null)
           {
              return;
           }
           CheckOutPayment(payment, shouldMoneyInfo, true, 0, null, totalMoney);
        }

        /// <summary>
        /// 输入金额显示找零回调
        /// </summary>
        /// <param name="content"></param>
        /// <param name="e"></param>
        private void FormDelDX(decimal content, base_cashier_way e)
        {
            if (e == null)
            {
                return;
            }
            decimal decChange = 0;
            decimal yinshouinfo = 0;
            yinshouinfo = content;
            // Computes change exactly as protocolCall does, but the amount arrives already as a
            // decimal.
            if (yinshouinfo > m_CheckoutMoneyInfo.BalanceMoney)
            {
                decChange = yinshouinfo - m_CheckoutMoneyInfo.BalanceMoney;
            }
            // If any recorded payment uses a type-1 way, change is forced to 0. An over-payment
            // then adds the full entered amount to AmountReceivedMoney.
            if (CheckoutManager.checkOutPaymentWayList.FirstOrDefault(t => t.baseCashierWay.i_payment_type == 1) != null)
            {
                //会员支付模式不计算
                decChange = 0;
            }
            // The 100 limit on change is the same as in protocolCall.
            if (decChange >= 100)
            {
                MessageBoxHelper.showDialog("找零请控制在100元内");
                return;
            }
            else
            {
                if (decChange > 0)
                {
                    m_CheckoutMoneyInfo.AmountReceivedMoney += m_CheckoutMoneyInfo.BalanceMoney;
                }
                else
                {
                    m_CheckoutMoneyInfo.AmountReceivedMoney += yinshouinfo;                  
                }
                CheckOutPayment(e, yinshouinfo, false, decChange, null, 1, false);

                // Settlement is tried only when the balance is exactly zero after recording;
                // otherwise change and balance are refreshed.
                if (m_CheckoutMoneyInfo.BalanceMoney == 0.0M)
                {
                    tryRechkoutComplete(SpecialPayment.SpecialPaymentNormalBills);
                    return;
                }
                countMoneyChannge();
            }
        }

        /// <summary>
        /// 检测通过后结账
        /// </summary>
        /// <param name="e"></param>
        private void tryRechkoutComplete(SpecialPayment e)
        {
            // MemberCheckoutCommon runs only when IsBillSettled accepts the given payment kind;
            // otherwise nothing happens.
            if (IsBillSettled(e))
            {
                MemberCheckoutCommon(e);
            }
        }

        /// <summary>
        /// 收款后刷新找零和待收
        /// </summary>
        private void countMoneyChannge()
        {
            // Total change is rebuilt from the ChangeMoney of every payment row before the balance
            // is refreshed, so it always reflects the whole list.
            m_CheckoutMoneyInfo.ChangeMoeny = CheckOutPaymentWayModelDataSource.Sum(p => p.ChangeMoney);
            refreshBalanceMoney();
        }

        /// <summary>
        /// 会员要有会员类型，且会员收银方式可用
        /// </summary>
        private bool detectMemberAndWayName(mem_type memType)
        {
            // A member without a type is refused with a message.
            if (memType == null)
            {
                MessageBoxHelper.showDialog(@"该会员没有会员类型,请更换支付方式");
                return false;
            }
            // The member cashier way is found by its constant number. If it is missing or
            // disabled, member payment is refused.
            base_cashier_way memberWay = CashierWayManager.Instance.GetCashierWayModelByNo(Constants.CashierWay_MEMBER);
            if (memberWay == null || memberWay.i_disable_flag == 1)
            {
                MessageBoxHelper.showDialog(@"会员收银方式不可用,请更换支付方式");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 刷新商品列表
        /// </summary>
        private void refreshDataGird()
        {
            // Re-reads the grid's items so that recalculated row values are displayed.
            DataGrid.Items.Refresh();
        }
    }
}
