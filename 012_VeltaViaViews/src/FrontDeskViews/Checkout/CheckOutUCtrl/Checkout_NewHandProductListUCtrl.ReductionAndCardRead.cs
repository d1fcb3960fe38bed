/*
 * Recalculates reductions for the hands on the checkout and adds hands read from a smart cabinet
 * lock. MoreHandEvent applies reductions to one hand's product list in a fixed order: the
 * coupon-to-money step, then the entry-way reduction picked by m_freeEntryWayType, then overtime,
 * then the service fee. RecalculationReduction runs the reductions for the whole list and then
 * clears the three run flags. CheckStartReducedRoomMoney and CheckPlanBreakRoomMoney move the
 * opening room deduction from CheckoutManager.roomKtMoney into roomJmKtMoney when a spending
 * threshold or a marketing plan condition is met. BtnReadCard_Click checks the hand behind the
 * unlocked cabinet, adds it to both this control's and CheckoutManager's hand lists, and reloads
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.ForegroundManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Works on one hand's SellProductInfoModelList. The coupon-to-money step runs for every
        /// mode, before the mode switch, so the later reductions always see its result.
        /// </summary>
        private void MoreHandEvent(ElmeVia.Models.Model.ListHandModel handModel)
        {
            ReNewReductionBathFunForCouponToMoney(handModel);
            // A m_freeEntryWayType outside 0 to 4 applies no entry-way reduction here, but still
            // reaches the overtime and service-fee steps.
            if (m_freeEntryWayType == 0)
            {
                ReductionBathItemForConsMonry(handModel);
            }
            else if (m_freeEntryWayType == 1)
            {
                ReductionBathItemForConsItem(handModel);
            }
            else if (m_freeEntryWayType == 2)
            {
                // Modes 2 and 3 run only while the reduction flag is set and m_startReducedTicketsItem is not 0.
                // Mode 2 then only skips its own reduction; mode 3 returns here, and the overtime
                // and service-fee steps below are skipped for this hand.
                if (m_startReducedTicketsItem != 0 && m_runBuyGiftReduction)
                    VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionBathItemForProgramme(handModel.SellProductInfoModelList);
            }
            else if (m_freeEntryWayType == 3)
            {
                if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
                    return;
                // f_room_money and f_fwf_money are read with .Value, so both must hold a value at
                // this point; .Value on an empty nullable throws InvalidOperationException.
                VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionHandTypeForConsMoneryHandMoney(handModel.HandData, handModel.SellProductInfoModelList, handModel.HandData.f_room_money.Value, handModel.HandData.f_fwf_money.Value);
            }
            else if (m_freeEntryWayType == 4)
            {
                // In mode 4 the list holds at most this one hand. It can stay empty and is still
                // passed on if the flag check below passes.
                List<GarviTro.base_hand_info> handList = new List<GarviTro.base_hand_info>();
                if (handModel.HandData != null)
                {
                    // When m_freeEntryWay is 0, only a hand bound to a room (i_room_pk > 0) takes
                    // part in the room reduction.
                    if (m_freeEntryWay == 0)
                    {
                        if (handModel.HandData.i_room_pk > 0)
                            handList.Add(handModel.HandData);
                    }
                    else if (m_hasHandWithoutOrder)
                    {
                        handList.Add(handModel.HandData);
                    }
                }
                // Mode 4 needs m_startReducedTicketsItem to be exactly 1, while mode 2 accepts any
                // non-zero value.
                if (m_startReducedTicketsItem == 1 && m_runBuyGiftReduction)
                    VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionHandCorrelationRoom(handList, handModel.SellProductInfoModelList, null, false);
            }
            // The overtime reduction is chosen separately from the entry-way mode. Values other
            // than 0, 1 and 2 skip it.
            if (m_freeEntryOverTimeWayType == 0)
                HandOverTimeDerate(handModel);
            else if (m_freeEntryOverTimeWayType == 1)
                HandOverTimeFromMoneyDerate(handModel);
            else if (m_freeEntryOverTimeWayType == 2)
                VeltaVia.Modules.ReductionManager.OverTimeDerate.HandOverTimeDprogrammeDerate(handModel.SellProductInfoModelList);
            // This per-hand service-fee step checks only m_derateServer, while
            // RecalculationReduction also needs m_runServiceFeeReduction.
            if (m_derateServer == 1)
                VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionServerItemForProgramme(handModel.SellProductInfoModelList);
        }
        //执行重新优惠计算
        private void RecalculationReduction()
        {
            // Works on the whole list, not on one hand. The service-fee call below gets a new
            // ObservableCollection built from m_SellProductInfoModelList.
            ReductionBatnItemForConsMonryToMoney();
            HandOverTimeCheckMoneyDerate();
            //多手牌时服务费优惠
            if (m_derateServer == 1 && m_runServiceFeeReduction)
                VeltaVia.Modules.ReductionManager.BathFundReduction.ReductionServerItemForProgramme(new ObservableCollection<SellProductInfoModel>(m_SellProductInfoModelList));

            // Clearing the three flags after the run keeps the flag-gated buy-gift and service-fee
            // steps, here and in MoreHandEvent, off until something sets the flags again.
            m_runBuyGiftReduction = false;
            m_runOverTimeReduction = false;
            m_runServiceFeeReduction = false;
        }
        //优惠功能初始化
        private void ReductionFunctionInit()
        {
            // Both parameter loaders run before the service-fee setting is read, so all reduction
            // settings are set up when this method returns.
            baseManagementInitBathFunPar();
            baseManagementInitOverTimePar();
            string derateServer = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_derate_server);
            // m_derateServer is read from device settings here; MoreHandEvent and
            // RecalculationReduction use its value 1 to apply the service-fee reduction.
            m_derateServer = GarviTro.Common.DataExtensions.ConvertStringToInt(derateServer);
        }
        /// <summary>
        /// 消费金额达到设定值时将开台扣减房费转入减免
        /// </summary>
        private void CheckStartReducedRoomMoney()
        {
            // This setting switches the feature. If it is empty, or equal to the text from
            // CaseHelper.CNC(3482), the room deduction is left as it is.
            string startReduced = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_room_money);
            if (string.IsNullOrEmpty(startReduced) || startReduced == CaseHelper.CNC(3482))
            {
                return;
            }
            // A zero roomKtMoney leaves nothing to move, so the settings are not read any further.
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney == decimal.Zero)
            {
                return;
            }
            // decimal.Parse throws if this setting is missing or not a number, and nothing here
            // catches it, so the exception reaches the caller.
            decimal consumptionMoney = decimal.Parse(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_money_consumption_money));
            string typeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_reduction_room_money_type_show);
            if (typeShow == null || typeShow == "")
            {
                return;
            }
            // typeShow is a comma-separated list of commodity type numbers. An entry that does not
            // parse becomes 0, and a repeated type is added twice. Example: "1,2" with type-1
            // totals of 30, type-2 totals of 20, roomMoney 50 and fwfMoney 10 gives 110, which
            // meets a threshold of 100.
            string[] types = typeShow.Split(',');
            decimal totalMoney = 0;
            foreach (string typeText in types)
            {
                int commodityType = 0;
                int.TryParse(typeText, out commodityType);
                totalMoney += ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList.Where(p => p.CommodityType == commodityType).Sum(p => p.TotalMoney);
            }
            totalMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.roomMoney + VeltaVia.Modules.CheckoutManager.CheckoutManager.fwfMoney;
            if (totalMoney >= consumptionMoney)
            {
                // Add before zeroing. In the reverse order roomKtMoney would already be 0 and the
                // deduction would be lost.
                VeltaVia.Modules.CheckoutManager.CheckoutManager.roomJmKtMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney = 0;
            }
        }
        /// <summary>
        /// 满足营销方案条件时将开台扣减房费转入减免
        /// </summary>
        private void CheckPlanBreakRoomMoney()
        {
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney == decimal.Zero)
            {
                return;
            }
            // General plans (second argument 0) come first. Plans for the member's type, found
            // through memType.pk, are appended after them, so general plans are checked first.
            List<GarviTro.sale_plan_breaks> planBreakList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(3, 0);
            GarviTro.mem_data memData = VeltaVia.Modules.MemberManager.MemberManager.MemberData;
            if (memData != null)
            {
                GarviTro.mem_type memType = MemberProfileManager.Instance.getLxModel(memData.v_hy_lx_no);
                if (memType != null)
                {
                    List<GarviTro.sale_plan_breaks> memPlanBreakList = MarketingProgramManager.Instance.GetPlanBreakTakeEffectList(3, memType.pk);
                    if (memPlanBreakList != null && memPlanBreakList.Count > 0)
                    {
                        planBreakList.AddRange(memPlanBreakList);
                    }
                }
            }
            if (planBreakList == null || planBreakList.Count == 0)
            {
                return;
            }
            // Plans are checked in list order. The first plan whose condition holds moves the
            // money and returns, so at most one transfer happens per call.
            foreach (GarviTro.sale_plan_breaks planBreak in planBreakList)
            {
                List<GarviTro.sale_plan_breaks_detail> detailList = MarketingProgramManager.Instance.GetPlanBreakDetailModelList(planBreak.pk);
                if (detailList == null || detailList.Count == 0)
                {
                    continue;
                }
                // Mode 1 matches if any current commodity with a non-null PrestoreItem has a
                // CommodityNo equal to some detail's v_no.
                if (planBreak.i_break_mode.GetValueOrDefault() == 1)
                {
                    foreach (SellProductInfoModel product in ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList)
                    {
                        if (product.PrestoreItem == null)
                        {
                            continue;
                        }
                        var detail = detailList.FirstOrDefault(t => t.v_no == product.CommodityNo);
                        if (detail == null)
                        {
                            continue;
                        }
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomJmKtMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney = 0;
                        return;
                    }
                }
                else if (planBreak.i_break_mode.GetValueOrDefault() == 2)
                {
                    // Mode 2 needs every detail's v_no among the current commodities. After the
                    // first miss, allMatched stays false and the remaining details are skipped.
                    bool allMatched = true;
                    foreach (GarviTro.sale_plan_breaks_detail detail in detailList)
                    {
                        if (!allMatched)
                        {
                            continue;
                        }
                        var product = ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList.FirstOrDefault(p => p.CommodityNo == detail.v_no);
                        if (product == null)
                        {
                            allMatched = false;
                        }
                    }
                    if (allMatched)
                    {
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomJmKtMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney = 0;
                        return;
                    }
                }
                else if (planBreak.i_break_mode.GetValueOrDefault() == 3)
                {
                    // Mode 3 counts details whose v_no is found and compares the count with
                    // f_amount. Example: details A, B and C with A and C in the cart give 2, which
                    // passes f_amount 2 and fails f_amount 3. Duplicate details are each counted.
                    int matchCount = 0;
                    foreach (GarviTro.sale_plan_breaks_detail detail in detailList)
                    {
                        var product = ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList.FirstOrDefault(p => p.CommodityNo == detail.v_no);
                        if (product != null)
                        {
                            matchCount++;
                        }
                    }
                    if ((decimal)matchCount >= planBreak.f_amount)
                    {
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomJmKtMoney += VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.roomKtMoney = 0;
                        return;
                    }
                }
            }
        }
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        public void BtnReadCard_Click(object sender, RoutedEventArgs e)
        {
            try
            { 
                decimal leastAmount = 0;
                // If the smart lock is not enabled, the manual selection path is used instead of
                // the lock.
                bool isEnable = SmartCabinetLockManagment.HasEnableSmartLock(out leastAmount);
                if (!isEnable)
                {
                    // When the smart lock is not enabled, this falls back to SelectHandManually instead
                    // of reading the cabinet lock.
                    SelectHandManually(null, null);
                    return;
                }
                // The unique code of the currently unlocked cabinet identifies the hand. An empty
                // code means no unlocked hand was detected, so an error is shown and nothing is
                // added.
                var selHandId = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(selHandId))
                {
                    MessageBoxHelper.ShowError("当前没有检测到开锁的手牌", CaseHelper.CNC(2122));
                    return;
                }
                // If no hand matches the lock code, only a debug log entry with the code is
                // written, and the lock cleanup below is not run.
                GarviTro.base_hand_info selectModel = HandManager.Instance.GetLockHandModel(selHandId);
                if (selectModel != null)
                {

                    //记录了操作门锁凭证将手牌信息获取出来
                    GarviTro.bill_order_data bodm = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(selectModel.v_dd_no);
                    // Each of the next three checks (an order with i_leave_order 1, a third-party
                    // order, i_status other than 1) shows an error and returns before any list is
                    // changed.
                    if (bodm != null && bodm.i_leave_order == 1)
                    {
                        MessageBoxHelper.ShowError("当前手牌含有订单离店无法从手牌墙添加", CaseHelper.CNC(2122));
                        return;
                    }
                    if (ThirdPartyCouponVerification.IsDishesYqjlList(selectModel.v_dd_no))
                    {
                        MessageBoxHelper.ShowError("手牌对应有第三方订单无法添加", CaseHelper.CNC(2122));
                        return;
                    }

                    if (selectModel.i_status != 1)
                    { 
                        MessageBoxHelper.ShowError("手牌状态已修改无法添加，请检查该手牌是否已结算", CaseHelper.CNC(2122));
                        return;
                    } 
                    // Duplicates are found by v_hand_isn in this control's list only. Both lists
                    // receive the same Add, which keeps them in step.
                    var model = m_handInfoList.FirstOrDefault(t => t.v_hand_isn.Equals(selectModel.v_hand_isn));
                    if (model==null)
                    {
                        m_handInfoList.Add(selectModel);
                        VeltaVia.Modules.CheckoutManager.CheckoutManager.m_handInfoList.Add(selectModel);
                        // The reset comes before the reload and before the moreHandDalegate
                        // notification, so both run with the new hand already in the lists.
                        ResetReductionState();
                        loadDataControl();
                        moreHandDalegate?.Invoke(CaseHelper.CNC(169070)); 
                    }
                    else
                    {
                        MessageBoxHelper.ShowError("手牌已添加请重新确定", CaseHelper.CNC(2122)); 
                    }
                    // Cleanup runs whether the hand was added or was a duplicate, but not after
                    // the validation returns above.
                    ClearSmartLockHandInfo();
                }
                else
                {
                    LogHelper.WriteDebugLog(GetType(), CaseHelper.CNC(169262) + selHandId);
                }
            }
            catch (Exception ex)
            {
                string caption1 = CaseHelper.CNC(169408);
                // The inner exception's message is logged when there is one, otherwise the outer
                // message. The user gets no dialog from this catch.
                var error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), caption1 + error, ex);  
            }

        } 
        /// <summary>
        /// 尝试清理手牌墙用户未手动清理的手牌信息
        /// </summary>
        private void ClearSmartLockHandInfo()
        {
            //如果收银方式为现结的话此时还不需要自动清理 不然会导致新会员开台后结账无法获取手牌信息
            if (VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutType == VeltaVia.Modules.CheckoutManager.CheckoutType.CheckoutTypeNowPayment)
            {
                return;
            }
            //根据配置项获取当前自动清理方式
            var handSmartLockEqlearType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_smart_lock_checkout_clear);
            // Only setting value "2" clears automatically. Any other value leaves the lock's hand
            // information in place.
            if (handSmartLockEqlearType == "2")
            {
                //通过开过锁的手牌获取到打开的门锁编码
                string cabinetLockCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();
                if (string.IsNullOrEmpty(cabinetLockCode))
                {
                    return ;
                }
                //通过开锁编码判定是否是当前手牌墙含有的手牌
                var model = VeltaVia.Modules.CheckoutManager.CheckoutManager.m_handInfoList.FirstOrDefault(t => t.v_cabinet_lock_isn != null && t.v_cabinet_lock_isn.Equals(cabinetLockCode));
                if (model != null)
                {
                    SmartCabinetLockManagment.AutoClearSmartLockHandInfo(model);
                }
            }
        }
            /// <summary>
            /// 扫描枪添加手牌
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
        private void txtCommoditySearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Tells scanner input apart from typing. A key pressed more than 50 ms after the
            // previous one starts new input, so the box is cleared. Example: keys at 0, 10 and 20
            // ms keep the text, while a key 200 ms later clears it first. KeyDown comes before the
            // key's text input, so the new character stays.
            if (_isEnableReadCard)
            {
                DateTime time = DateTime.Now;
                var timeSpan = time.Subtract(_lastScanEnergyTime);
                if (timeSpan.TotalMilliseconds > 50)
                {
                    txtCommoditySearch.Text = "";
                }
                // Every keystroke updates the timestamp, so the gap is always measured from the
                // most recent key.
                _lastScanEnergyTime = time;
            }
        }
        private void LoadShortCutKeys()
        {
            // The button's current Content is passed in as the base label, so the shortcut text is
            // built from whatever label the button shows at the time of the call.
            BtnReadCard.Content = ShortCutKeysToolStripManager.loadShortCutKeysDic(CaseHelper.CNC(169450), BtnReadCard.Content.ToString(), 2);
        }
        private void BtnReceiptHandlerForLSCKH_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the remark window closes. Setting Owner keeps the window in
            // front of the current main window.
            VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.OrederRemarkWindow infoEntry = new VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.OrederRemarkWindow();
            infoEntry.Owner = PublicVariables.CurrentWindow;
            infoEntry.ShowDialog();
        }
    }
}
