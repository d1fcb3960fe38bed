/*
 * Adjusts a guest-room checkout for reductions. Voucher payment rows are checked against the
 * member's coupons: rows whose coupon has nothing left are dropped, and the rest are capped, with
 * AmountReceivedMoney kept in step. A dialog edits the room list and triggers a recount. Negative
 * 【减】 lines for join-on-checkout gifts and overnight reductions are added to SellProductInfoList.
 * InitJMMoneyParamet must load the m_ reduction settings first, since the adders read them;
 * CalJMTotal then refreshes the base totals before running the reductions, and clears the run
 * flags so each adder works once per rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using GarviTro;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.CheckoutManager;
using GarviTro.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ReductionManager;
using GarviTro.BLL.MemberManagement;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// UIGuestRoomCheckOut.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomCheckOut
    {
        /// <summary>
        /// 计算会员优惠券金额
        /// </summary>
        private void RestJMMemberDisCountCoupon()
        {
            // Nothing is done without a loaded member and at least one payment row; the coupon
            // lookup needs the member's card number.
            if (MemberManager.MemberData == null || CheckoutManager.checkOutPaymentWayList == null || CheckoutManager.checkOutPaymentWayList.Count == 0)
                return;
            // The member's coupons are matched below against voucher payment rows by code.
            var list = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberManager.MemberData.v_card_no);

            if (list == null)
                return;
            // Rows to drop are collected here and removed after the loop, because removing from
            // CheckOutPaymentWayModelDataSource while the foreach enumerates it would break the
            // enumeration.
            ObservableCollection<VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel> theDelePayList = new ObservableCollection<VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel>();

            foreach (var p in CheckOutPaymentWayModelDataSource)
            {
                if (p.baseCashierWay.i_payment_type != (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_Vouchers)//不是会员优惠券
                    continue;

                // Only coupons with a non-null amount and i_source of 0 count, matched on the
                // row's v_sw_no; if several match, the first one wins.
                var mem_coupon = list.FirstOrDefault(r => r.f_amount != null && r.i_source == 0 && r.v_code_num == p.baseCashierWay.v_sw_no);

                if (mem_coupon == null)
                {
                    // A voucher row with no matching coupon is marked as non-member and left as it
                    // is.
                    p.IsMember = false;
                    continue;
                }

                p.IsMember = true;
                // f_amount is known to be non-null here because of the filter above; zero means
                // the coupon has nothing left, so the whole row is queued for removal.
                if (mem_coupon.f_amount == 0)
                {
                    theDelePayList.Add(p);

                }
                else if (mem_coupon.f_amount < p.Amount)
                {
                    // The row's quantity is capped at what the coupon still holds; rows already
                    // within the coupon amount are left unchanged.
                    p.Amount = mem_coupon.f_amount.Value;

                    // The unit value is f_djq_money, or f_shishou_momey when i_qydjq_dk is 1.
                    decimal fMoney = p.baseCashierWay.f_djq_money.Value;

                    if (p.baseCashierWay.i_qydjq_dk == 1)
                        fMoney = p.baseCashierWay.f_shishou_momey.Value;

                    // The new row money is the capped quantity times the unit value. For example,
                    // a coupon with 2 left against a row of 3 vouchers worth 50 each gives 2 × 50
                    // = 100.
                    fMoney = mem_coupon.f_amount.Value * fMoney;
                    // Money is only ever lowered here; if the recomputed value is not below the
                    // current Money, the row keeps its old Money.
                    if (fMoney < p.Money)
                    {
                        // The received total is moved by the difference rather than recomputed.
                        // With Money at 150 and fMoney at 100, AmountReceivedMoney drops by 50.
                        m_CheckoutMoneyInfo.AmountReceivedMoney = m_CheckoutMoneyInfo.AmountReceivedMoney - p.Money + fMoney;
                        p.Money = fMoney;
                    }
                }
            }

            // Each removed row's money is taken out of the received total first, so
            // AmountReceivedMoney keeps matching the rows that remain.
            foreach (var p in theDelePayList)
            {
                m_CheckoutMoneyInfo.AmountReceivedMoney -= p.Money;
                CheckOutPaymentWayModelDataSource.Remove(p);
            }



            // The shared CheckoutManager list is rebuilt from the grid's source so both hold the
            // same rows, and Refresh redraws the grid after the in-place changes.
            CheckoutManager.checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList();
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// 计算 会员余额
        /// </summary>
        private void RestJMMemberDisCount()
        {
            // The same guards and coupon lookup as RestJMMemberDisCountCoupon, but this pass only
            // drops exhausted coupons. It neither caps quantities nor sets IsMember.
            if (MemberManager.MemberData == null || CheckoutManager.checkOutPaymentWayList == null || CheckoutManager.checkOutPaymentWayList.Count == 0)
                return;
            var list = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberManager.MemberData.v_card_no);

            if (list == null)
                return;
            ObservableCollection<VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel> theDelePayList = new ObservableCollection<VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel>();

            foreach (var p in CheckOutPaymentWayModelDataSource)
            {
                if (p.baseCashierWay.i_payment_type != (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_Vouchers)//不是会员优惠券
                    continue;

                var mem_coupon = list.FirstOrDefault(r => r.f_amount != null && r.i_source == 0 && r.v_code_num == p.baseCashierWay.v_sw_no);

                if (mem_coupon == null)
                {
                    continue;
                }

                // Only a coupon amount of exactly zero removes the row; a positive amount below
                // the row's quantity is left alone here.
                if (mem_coupon.f_amount == 0)
                    theDelePayList.Add(p);
            }

            // Removal happens after the scan for the same enumeration reason as above, and it
            // keeps AmountReceivedMoney in step.
            foreach (var p in theDelePayList)
            {
                m_CheckoutMoneyInfo.AmountReceivedMoney -= p.Money;
                CheckOutPaymentWayModelDataSource.Remove(p);
            }

            CheckoutManager.checkOutPaymentWayList = CheckOutPaymentWayModelDataSource.ToList();
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// Opens the room-money discount dialog modally. The changed room list comes back through
        /// delegateDiscountsMethodss.
        /// </summary>
        private void btnJMMoney_Click(object sender, RoutedEventArgs e)
        {
            DiscountsRoomMoneyWindow discountsRoomMoneyWindow = new DiscountsRoomMoneyWindow();
            discountsRoomMoneyWindow.Owner = this;
            // The dialog gets a new list holding the same room objects, so adding or removing
            // entries there does not touch RoomInfoList.
            discountsRoomMoneyWindow.m_RoomInforClassList = new List<RoomInforClass>(this.RoomInfoList);
            // The dialog calls this delegate to hand back its edited rooms.
            discountsRoomMoneyWindow.delegateDiscountsMethod = delegateDiscountsMethodss;
            discountsRoomMoneyWindow.ShowDialog();
        }

        /// <summary>
        /// Takes the room list returned by the dialog, replaces RoomInfoList with it, and
        /// recomputes the totals.
        /// </summary>
        private void delegateDiscountsMethodss(ObservableCollection<RoomInforClass> _roomInfoList)
        {
            this.RoomInfoList = _roomInfoList;

            if (MemberManager.MemberData != null)
            {
                // With a member loaded, the member-room flag is cleared after a manual room-money
                // change.
                IsMemberRoomFlag = false;
            }

            // Runs after RoomInfoList is replaced, so the recount uses the edited rooms.
            CalculationFk();
        }

        //初始化优惠条件
        private void InitJMMoneyParamet()
        {
            // The auto-deduction field is only cleared when the setting equals
            // Constants.String_No; any other value, or a missing key, leaves its current value.
            string payItemValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_member_auto_deduction_fee);
            if (payItemValue != null)
            {
                if (payItemValue == Constants.String_No)
                    m_i_member_auto_deduction_fee = 0;
            }

            //加载入会离店赠送
            InPArameterForReducedRoomMoney();
            //加载过夜减免
            InPParameterForReducedOverTime();

            // The order of these loaders does not matter to each other; each one fills its own m_
            // fields.
            InitJMRoomMoneyParamet();

            // The derate-server setting is converted with ConvertStringToInt into m_derateServer.
            string payItemValue2 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server);
            m_derateServer = payItemValue2.ConvertStringToInt();

        }

        /// <summary>
        /// 计算其他的优惠
        /// </summary>
        public void CalJMTotal()
        {
            // The room total must run first. It sets CheckoutManager.m_elseAllMoney, which the
            // reductions use as their base.
            CalJMRoomMoneyTotal();
            CalJMMoneyTotal();
        }

        //加载入会离店赠送的参数
        private void InPArameterForReducedRoomMoney()
        {
            // Each setting is parsed only when present; a missing key keeps the field's previous
            // value. int.Parse and decimal.Parse throw FormatException on text that is not a
            // number.
            string payItemValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item);
            if (payItemValue != null)
            {
                m_startReducedTicketsItem = int.Parse(payItemValue);
            }
            string payItemValue2 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_FullReductionMoney);
            if (payItemValue2 != null)
            {
                m_fullReductionMoney = int.Parse(payItemValue2);
            }
            string payItemValue3 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_money);
            if (payItemValue3 != null)
            {
                m_freeEntryConsumptionMoney = decimal.Parse(payItemValue3);
            }
            string payItemValue4 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way);
            if (payItemValue4 != null)
            {
                m_freeEntryWay = int.Parse(payItemValue4);
            }

            // Unlike the ones above, this setting goes through ConvertStringToInt instead of a
            // null check and Parse.
            string payItemValue5 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);
            m_freeEntryWayType = payItemValue5.ConvertStringToInt();
        }



        /// <summary>
        /// 入会离店赠送
        /// </summary>
        private void InPutMemberShipReductiondRoomMoneyItem()
        {
            // Nothing is added unless the gift setting is non-zero and m_runBuyGiftReduction is set.
            if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
            {
                return;
            }
            // Passes the item list, the consumption threshold and the base total set by
            // CalJMRoomMoneyTotal to BathFundReduction.
            BathFundReduction.ReductionBathItemForConsMonry(SellProductInfoList, m_freeEntryConsumptionMoney, CheckoutManager.m_elseAllMoney, 0m);
        }

        /// <summary>
        /// 入会离店赠送 ： 总满减
        /// </summary>
        private void InPutMemberShipReductiondRoomMoneyItemForCons()
        {
            // Same guard as the single-item gift: a zero gift setting or a cleared run flag skips
            // it.
            if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
            {
                return;
            }

            // This variant passes only the item list.
            BathFundReduction.ReductionBathItemForConsItem(SellProductInfoList);
        }

        /// <summary>
        /// 加载过夜减免的参数
        /// </summary>
        private void InPParameterForReducedOverTime()
        {
            // All five overnight settings go through ConvertStringToInt/ConvertStringToDecimal
            // instead of being parsed directly.
            string payItemValue = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Over_Time_item);
            m_startReducedOverTimeItem = payItemValue.ConvertStringToInt();

            string payItemValue2 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_Over_Time_money);
            m_freeEntryOverTimeMoney = payItemValue2.ConvertStringToDecimal();

            string payItemValue3 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way);
            m_freeEntryOverTimeWay = payItemValue3.ConvertStringToInt();

            string payItemValue5 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
            m_freeEntryOverTimeWayType = payItemValue5.ConvertStringToInt();

            string payItemValue4 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_overnight_fee_item);
            m_overnightFeeItem = payItemValue4.ConvertStringToInt();
        }

        /// <summary>
        /// 过夜减免: 赠送单项
        /// </summary>
        private void InPutReductiondOverRoomMoneyItem()
        {
            // Skipped when the overnight setting is zero or the run flag has been cleared by
            // CalJMMoneyTotal.
            if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
            {
                return;
            }

            // The list is materialized so that adding reduction lines to SellProductInfoList
            // inside the loop does not change the sequence being walked.
            var list = SellProductInfoList.Where(r => r.StrType.Contains(GlobalClassHelper.ConsTypeRoom)).ToList();

            if (list == null) return;

            // The base is the total of lines whose hand and room are both "0000", plus the room,
            // service and guest-room money kept on CheckoutManager.
            decimal afterDiscountPriceTotal = SellProductInfoList.Where(r => r.StrHandNo == "0000" && r.StrRoomNo == "0000").Sum(r => r.AfterDiscountPrice) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.m_guestRoomMoney;//总不变化的消费金额

            decimal count = 0;
            // Nothing is reduced below the threshold m_freeEntryOverTimeMoney; a threshold of zero allows one
            // portion per room line, otherwise the base divided by the threshold, e.g. 900 over
            // 300 gives 3.
            if (afterDiscountPriceTotal >= m_freeEntryOverTimeMoney)
            {
                //计算可以减多少份
                if (m_freeEntryOverTimeMoney == 0)
                {
                    count = list.Count();
                }
                else
                {
                    count = afterDiscountPriceTotal / m_freeEntryOverTimeMoney;
                }
                // enterCount makes the loop add at most one reduction line: once a line has been
                // added, the next eligible line breaks out.
                bool enterCount = false;
                foreach (var p in list)
                {
                    // count is decremented before the checks, so a fractional count below 1
                    // rejects every line. For example, 450 over 300 gives 1.5, which leaves 0.5
                    // for the first line, and that line qualifies; 200 over 300 gives about 0.67,
                    // which goes below zero at once.
                    count--;

                    SellProductInfoModel sellProductInfoModel = new SellProductInfoModel();
                    // Lines with zero quantity or zero price are skipped, which also keeps the
                    // division below from dividing by zero.
                    if (p.Quantity == 0 || p.AfterDiscountPrice == 0 || count < 0)
                    {
                        continue;
                    }


                    if (enterCount)
                    {
                        break;
                    }
                    enterCount = true;
                    // The reduction line is one negative unit that copies the source line's
                    // identity fields, including its Guid, so it lists alongside the original.
                    sellProductInfoModel.Quantity = -1;//默认为1
                    sellProductInfoModel.Price = p.Price;
                    sellProductInfoModel.Pk = p.Pk;
                    sellProductInfoModel.Name = "【减】" + p.Name;
                    // The amount is the negative per-unit price: a source line at 240 for quantity
                    // 2 gives -120.
                    sellProductInfoModel.AfterDiscountPrice = -p.AfterDiscountPrice / p.Quantity; ;
                    sellProductInfoModel.Discount = p.Discount;
                    sellProductInfoModel.StrDiscount = p.StrDiscount;
                    sellProductInfoModel.StrHandName = p.StrHandName;
                    sellProductInfoModel.StrHandNo = p.StrHandNo;
                    sellProductInfoModel.StrRoomName = p.StrRoomName;
                    sellProductInfoModel.StrRoomNo = p.StrRoomNo;
                    sellProductInfoModel.StrType = p.StrType;
                    sellProductInfoModel.LuoDanTime = p.LuoDanTime;
                    sellProductInfoModel.StrCommissionStaff = "";
                    sellProductInfoModel.ItemType = p.ItemType;
                    sellProductInfoModel.Status = 0;
                    sellProductInfoModel.Guid = p.Guid;
                    sellProductInfoModel.ccsumstatic = 2;
                    sellProductInfoModel.Tickets = 0;
                    sellProductInfoModel.i_item_list_type = 4;
                    sellProductInfoModel.SelectAllProductInfo = p.SelectAllProductInfo;
                    // The flags on the source room line are set after its reduction line is built.
                    p.IsDerate = false;//没有减免过
                    p.IsReductionOvertime = false;
                    SellProductInfoList.Add(sellProductInfoModel);
                }
            }
        }

        /// <summary>
        /// 过夜减免 ： 汇总完后
        /// </summary>
        private void InPutReductiondOverRoomMoneyItemForCons()
        {
            // Same guard as the single-item overnight reduction.
            if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
            {
                return;
            }

            // Room lines not yet overnight-reduced can be reduced; overnightItemLines holds the lines of the
            // service item whose pk equals the overnight setting.
            var list = SellProductInfoList.Where(r => !r.IsReductionOvertime && r.SelectAllProductInfo != null && r.SelectAllProductInfo.Productinfo is base_room_Info).ToList();//可以减免的
            var overnightItemLines = SellProductInfoList.Where(r => r.SelectAllProductInfo != null && r.SelectAllProductInfo.Productinfo is base_server_item_info && ((base_server_item_info)r.SelectAllProductInfo.Productinfo).pk == m_startReducedOverTimeItem).ToList();//消费金额


            if (list == null) return;

            // The overnight total adds the "0000" hand and room lines among the overnight service
            // items to the same CheckoutManager base money.
            decimal afterDiscountPrice2Total = overnightItemLines.Where(r => r.StrHandNo == "0000" && r.StrRoomNo == "0000" && r.SelectAllProductInfo != null && !(r.SelectAllProductInfo.Productinfo is base_room_Info)).Sum(r => r.AfterDiscountPrice) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.m_guestRoomMoney;//减免后消费金额
            // The room total uses the "0000" lines among the reducible room lines plus the same
            // base. Both totals are taken before the loop adds any negative lines.
            decimal afterDiscountPriceTotal = list.Where(r => r.StrHandNo == "0000" && r.StrRoomNo == "0000").Sum(r => r.AfterDiscountPrice) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.m_guestRoomMoney;//总不变化的消费金额


            // Unlike InPutReductiondOverRoomMoneyItem, every room line with a non-zero quantity
            // and price gets its own negative per-unit line, with no share count and no
            // single-line limit.
            foreach (var p in list)
            {
                SellProductInfoModel sellProductInfoModel = new SellProductInfoModel();
                if (p.Quantity == 0 || p.AfterDiscountPrice == 0)
                {
                    continue;
                }
                sellProductInfoModel.Quantity = -1;//默认为1
                sellProductInfoModel.Price = p.Price;
                sellProductInfoModel.Pk = p.Pk;
                sellProductInfoModel.Name = "【减】" + p.Name;
                sellProductInfoModel.AfterDiscountPrice = -p.AfterDiscountPrice / p.Quantity; ;
                sellProductInfoModel.Discount = p.Discount;
                sellProductInfoModel.StrDiscount = p.StrDiscount;
                sellProductInfoModel.StrHandName = p.StrHandName;
                sellProductInfoModel.StrHandNo = p.StrHandNo;
                sellProductInfoModel.StrRoomName = p.StrRoomName;
                sellProductInfoModel.StrRoomNo = p.StrRoomNo;
                sellProductInfoModel.StrType = p.StrType;
                sellProductInfoModel.LuoDanTime = p.LuoDanTime;
                sellProductInfoModel.StrCommissionStaff = "";
                sellProductInfoModel.ItemType = p.ItemType;
                sellProductInfoModel.Status = 0;
                sellProductInfoModel.Guid = p.Guid;
                sellProductInfoModel.ccsumstatic = 2;
                sellProductInfoModel.Tickets = 0;
                sellProductInfoModel.i_item_list_type = 4;
                sellProductInfoModel.SelectAllProductInfo = p.SelectAllProductInfo;
                p.IsDerate = false;//没有减免过
                p.IsReductionOvertime = false;
                SellProductInfoList.Add(sellProductInfoModel);
            }

            // A balancing line is added only when the overnight total is below the room total;
            // equal or higher totals add nothing.
            if (afterDiscountPrice2Total < afterDiscountPriceTotal)
            {
                // Without a room line there is no source for the hand and room fields below, so
                // the method stops here.
                if (list == null || list.Count <= 0)
                {
                    return;
                }

                // The balancing line is built from the service item set as m_overnightFeeItem; if
                // that item cannot be loaded, no line is added.
                var serviceInfo = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(m_overnightFeeItem);
                if (serviceInfo == null)
                {
                    return;
                }



                var first = list.FirstOrDefault();
                SellProductInfoModel sellProductInfoModel = new SellProductInfoModel();

                sellProductInfoModel.Quantity = 1;//默认为1
                // The line is priced at the gap between the two totals. For example, a room total
                // of 500 against an overnight total of 380 gives one unit at 120, with Discount
                // 100 and AfterDiscountPrice equal to Price.
                sellProductInfoModel.Price = afterDiscountPriceTotal - afterDiscountPrice2Total;
                sellProductInfoModel.Pk = serviceInfo.pk;
                sellProductInfoModel.Name = "【减】" + serviceInfo.v_name;
                sellProductInfoModel.AfterDiscountPrice = sellProductInfoModel.Price;
                sellProductInfoModel.Discount = 100;
                // Hand and room details come from the first reducible room line.
                sellProductInfoModel.StrHandName = first.StrHandName;
                sellProductInfoModel.StrHandNo = first.StrHandNo;
                sellProductInfoModel.StrRoomName = first.StrRoomName;
                sellProductInfoModel.StrRoomNo = first.StrRoomNo;
                sellProductInfoModel.StrType = serviceInfo.v_type_name;
                // Unlike the per-line reductions, this line gets the current time and a new Guid,
                // since it copies no source line.
                sellProductInfoModel.LuoDanTime = DateTime.Now;
                sellProductInfoModel.StrCommissionStaff = "";
                sellProductInfoModel.ItemType = serviceInfo.i_type_pk;
                sellProductInfoModel.Status = 0;
                sellProductInfoModel.Guid = Guid.NewGuid().ToString();
                sellProductInfoModel.ccsumstatic = 2;
                sellProductInfoModel.Tickets = 0;
                sellProductInfoModel.IsDerate = false;//没有减免过
                sellProductInfoModel.IsReductionOvertime = false;
                sellProductInfoModel.i_item_list_type = 4;
                sellProductInfoModel.SelectAllProductInfo.Productinfo = serviceInfo;
                SellProductInfoList.Add(sellProductInfoModel);
            }
        }

        //初始化参数
        public void InitJMRoomMoneyParamet()
        {

            // Room-money reduction settings: the switch, type and consumption threshold are
            // converted to numbers.
            i_start_reduced_room_money = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_room_money).ConvertStringToInt();
            i_room_money_reduced_type = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_reduced_type).ConvertStringToInt();
            f_room_money_consumption_money = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_consumption_money).ConvertStringToDecimal();
            // The display setting is kept as the raw string.
            v_reduction_room_money_type_show = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_room_money_type_show);

        }

        /// <summary>
        /// 房费变化后重算房费和应收
        /// </summary>
        private void CalculationFk()
        {
            // The totals are recomputed before SetQuickPayment runs, so it works from the new room
            // money.
            countCheckOutTotalMoney();
            SetQuickPayment();
        }

        /// <summary>
        /// 减免前的房费合计：房费、服务费、手牌费和陪练费作为满减的底数
        /// </summary>
        private void CalJMRoomMoneyTotal()
        {
            countCheckOutTotalMoney();
            // This is the base used by the gift reduction: room, service, hand and peiLian money
            // after the recount. For example, 200 + 30 + 10 + 60 gives 300.
            CheckoutManager.m_elseAllMoney = CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney + CheckoutManager.m_peiLianYingShouMoney;
        }

        /// <summary>
        /// 执行各类减免：换房或合并重建商品列表后只执行一次
        /// </summary>
        private void CalJMMoneyTotal()
        {
            // This is the only place shown that clears both run flags, right after the reductions
            // run. The four InPut… adders therefore return at their guard on later calls until the
            // flags are set true again.
            ReductionConsumption();
            m_runBuyGiftReduction = false;
            m_runOverTimeReduction = false;
        }
    }
}
