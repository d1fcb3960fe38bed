/*
 * Adds key cards (hands) to the current checkout and loads the settings that drive the buy-gift
 * and overtime reductions. A card is added either from a number typed in the search box or, when
 * smart lock is enabled and the box is empty, from the code read from the selected cabinet lock.
 * Either way it must pass the same order, third-party and status checks before it goes into both
 * m_handInfoList and CheckoutManager.m_handInfoList. ResetReductionState then re-arms the two
 * reduction flags and strips earlier reduction rows before loadDataControl runs and
 * moreHandDalegate is told which path added the card. The parameter loaders fill fields that each
 * reduction pass reads as gates, some passes working on one hand and others on the whole
 * checkout's totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ElmeVia.Models.Model;
using QuaviNex.Log;
using System.Windows.Media.Animation;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.Common;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Modules.CheckoutManager;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.ReductionManager;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using ElmeVia.Modules;
using VeltaVia.Modules.SmartCabinetLock;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ThirdParty;
using FenteTia.Controls.TextBoxs;
using FenteTia.MessageBoxs;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewHandProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Toggles IsCheckBox on the hand tile that matches the clicked button and keeps that tile
        /// in SelectProductInfoData; a Tag with no matching tile leaves SelectProductInfoData set
        /// to null.
        /// </summary>
        private void btn_Select(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null || btn.Tag == null)
            {
                return;
            }
            // A button's Tag holds the hand tile's RoomId; it is compared as a string.
            SelectProductInfoData = SellProductInfoList.FirstOrDefault(j => j.RoomId == btn.Tag.ToString());
            if (SelectProductInfoData == null)
            {
                return;
            }

            // Clicking toggles the hand between selected and not selected.
            if (SelectProductInfoData.IsCheckBox)
            {
                SelectProductInfoData.IsCheckBox = false;
            }
            else
            {
                SelectProductInfoData.IsCheckBox = true;
            }

        }


        /// <summary>
        /// SaveNewHandInfo reads the search text, so the box is cleared only after it returns.
        /// IsKeyboardCapacityEnabled is then set to false.
        /// </summary>
        private void TxtCommoditySearch_OnSearch(object sender, SearchEventArgs e)
        {
            SaveNewHandInfo();
            txtCommoditySearch.Text = "";
            txtCommoditySearch.IsKeyboardCapacityEnabled = false;
        }
        /// <summary>
        /// 添加智能锁钥匙存取卡
        /// </summary>
        private void SaveNewHandInfo() 
        {
            try
            {
                // The text is read before any branch because any non-empty input always goes to
                // the typed-number path, even when smart lock is on.
                var strPhone = txtCommoditySearch.Text.Trim();

                decimal isOftenIcCardOn;
                // The lock path is reached only when smart lock is enabled and the box is empty.
                // For example, if smart lock is off, or the text "123" was typed, the card is
                // looked up by number in AddHandInfo instead.
                if (!SmartCabinetLockManagment.HasEnableSmartLock(out isOftenIcCardOn) || !string.IsNullOrEmpty(strPhone))
                {
                    AddHandInfo();
                    return;
                }

                // An empty code means no usable cabinet or key locker is selected. The user is
                // warned and nothing is added.
                var strLockPackage = SmartCabinetLockManagment.GetCabinetLockUniqueCode();

                if (string.IsNullOrEmpty(strLockPackage))
                {
                    MessageBoxHelper.ShowMessage("没有选择可用的智能柜或钥匙柜，请确认后操作！", MessageType.Warming);
                    return;
                }

                // A null result means no hand matches the code. That case skips the checks and
                // falls through to the debug log at the end, with no message box.
                var handModel = HandManager.Instance.GetLockHandModel(strLockPackage);

                if (handModel != null)
                {
                    // The checks run in this order: an order already left (i_leave_order 1), an
                    // order number found in the third-party list, then an i_status other than 1.
                    // The first one that fails shows a warning and adds nothing. A null order
                    // model passes the first check.
                    var model = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);
                    if (model?.i_leave_order == 1)
                    {
                        MessageBoxHelper.ShowMessage("订单已经离店，该钥匙卡不能用于钥匙存取！", MessageType.Warming);
                        return;
                    }

                    if (ThirdPartyCouponVerification.IsDishesYqjlList(handModel.v_dd_no))
                    {
                        MessageBoxHelper.ShowMessage("涉及优麒麟的钥匙卡不能用于钥匙存取！", MessageType.Warming);
                        return;
                    }

                    if (handModel.i_status != 1)
                    {
                        MessageBoxHelper.ShowMessage("钥匙卡已过期，请换一张钥匙卡！", MessageType.Warming);
                        return;
                    }

                    // Duplicates are detected by v_no. The card goes into both this control's list
                    // and CheckoutManager's list so the two hold the same hands.
                    var entity = m_handInfoList.FirstOrDefault(j => j.v_no == handModel.v_no);
                    if (entity == null)
                    {
                        m_handInfoList.Add(handModel);
                        CheckoutManager.m_handInfoList.Add(handModel);

                        // ResetReductionState re-enables both reduction passes and removes
                        // previously marked reduction rows before loadDataControl runs.
                        ResetReductionState();
                        loadDataControl();
                        if (moreHandDalegate != null)
                        {
                            // The argument tells the delegate which path added the card; the typed
                            // path passes "handInfoList".
                            moreHandDalegate("LockCabinetCard");
                        }
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessage("对不起，系统中已存在该钥匙卡！", MessageType.Warming);
                    }

                    // The view is refreshed both after a new card is added and after the duplicate
                    // warning.
                    RefreshView();
                    return;
                }
                LogHelper.WriteDebugLog(GetType(), "没找到钥匙卡，钥匙卡唯一码:" + strLockPackage);

            }
            catch (Exception exp)
            {
                // The inner exception's message is logged when there is one. The exception is not
                // rethrown, so a failure only leaves a log entry.
                string strEx = (exp.InnerException == null) ? exp.Message : exp.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "keyword_handle::加钟加床保存失败！\r\n" + strEx, exp);
            }
        }

        /// <summary>
        /// Looks the hand up by the typed number through GetNoHandModel and applies the same checks
        /// as the lock path. The exits differ: a left order or a third-party match returns before
        /// the box is cleared, so the text stays. An expired card, an unknown number or a success
        /// all reach the clearing at the end.
        /// </summary>
        private void AddHandInfo()
        {
            try
            {
                var phine = txtCommoditySearch.Text.Trim();
                // Empty text returns at once. SaveNewHandInfo calls this with empty text only when
                // smart lock is off.
                if (string.IsNullOrEmpty(phine))
                {
                    return;
                }
                var handModel = HandManager.Instance.GetNoHandModel(phine);
                if (handModel != null)
                {
                    var model = BillsManager.Instance.GetBillOrderDataModel(handModel.v_dd_no);
                    if (model?.i_leave_order == 1)
                    {
                        MessageBoxHelper.ShowMessage("订单已经离店，该钥匙卡不能用于钥匙存取！", MessageType.Warming);
                        return;
                    }
                    if (ThirdPartyCouponVerification.IsDishesYqjlList(handModel.v_dd_no))
                    {
                        MessageBoxHelper.ShowMessage("涉及优麒麟的钥匙卡不能用于钥匙存取！", MessageType.Warming);
                        return;
                    }
                    if (handModel.i_status != 1)
                    {
                        // Unlike the lock path, this warning does not return, so control continues
                        // to the clearing of the box below.
                        MessageBoxHelper.ShowMessage("钥匙卡已过期，请换一张钥匙卡！", MessageType.Warming);
                    }
                    else
                    {
                        var entity = m_handInfoList.FirstOrDefault(j => j.v_no == handModel.v_no);
                        if (entity == null)
                        {
                            m_handInfoList.Add(handModel);
                            CheckoutManager.m_handInfoList.Add(handModel);

                            ResetReductionState();
                            loadDataControl();
                            if (moreHandDalegate != null)
                            {
                                moreHandDalegate("handInfoList");
                            }
                        }
                        else
                        {
                            MessageBoxHelper.ShowMessage("对不起，系统中已存在该钥匙卡！", MessageType.Warming);
                        }

                        RefreshView();
                    }
                }
                else
                {
                    LogHelper.WriteDebugLog(GetType(), "没找到钥匙卡，钥匙卡唯一码:" + phine);
                }
                // This is reached on success, on a duplicate, on an expired card and when no hand
                // is found.
                txtCommoditySearch.Text = "";
            }
            catch (Exception exp)
            {
                var strEx = exp.InnerException == null ? exp.Message : exp.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "keyword_handle::加钟加床保存失败！\r\n" + strEx, exp);
            }
        }



        /// <summary>
        /// 初始化买赠
        /// </summary>
        private void baseManagementInitBathFunPar()
        {
            // Each setting is read as a string and converted to a number.
            // m_startReducedTicketsItem set to 0 turns off all three buy-gift passes.
            // m_freeEntryWay chooses between the per-hand money pass and the checkout-level money
            // pass. m_freeEntryConsumptionMoney is the threshold that both money passes receive.
            var BathFundBetweenStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item);
            m_startReducedTicketsItem = BathFundBetweenStr.ConvertStringToInt();
            var MoneyStr1 = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_FullReductionMoney);
            m_fullReductionMoney = MoneyStr1.ConvertStringToInt();
            var MoneyStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_money);
            m_freeEntryConsumptionMoney = MoneyStr.ConvertStringToDecimal();
            var GiftsWayStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way);
            m_freeEntryWay = GiftsWayStr.ConvertStringToInt();
            var GiftsWayStrType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);
            m_freeEntryWayType = GiftsWayStrType.ConvertStringToInt();
        }
        /// <summary>
        /// Hands this hand's product rows, the consumption threshold, and the hand's room and
        /// service money to BathFundReduction.
        /// </summary>
        private void ReductionBathItemForConsMonry(ListHandModel listHandModel)
        {
            // This pass runs only while m_freeEntryWay is 0, and ReductionBatnItemForConsMonryToMoney
            // runs only while it is nonzero, so at most one of the two applies. f_room_money and
            // f_fwf_money must have values, or .Value throws.
            if (m_startReducedTicketsItem == 0 || m_freeEntryWay != 0 || !m_runBuyGiftReduction)
            {
                return;
            }
            BathFundReduction.ReductionBathItemForConsMonry(listHandModel.SellProductInfoModelList, m_freeEntryConsumptionMoney, listHandModel.HandData.f_room_money.Value, listHandModel.HandData.f_fwf_money.Value);
        }

        /// <summary>
        /// The item-based pass checks neither way setting, so it can run alongside whichever money
        /// pass applies.
        /// </summary>
        private void ReductionBathItemForConsItem(ListHandModel listHandModel)
        {
            if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
            {
                return;
            }
            BathFundReduction.ReductionBathItemForConsItem(listHandModel.SellProductInfoModelList);
        }

        private void ReductionBatnItemForConsMonryToMoney()
        {
            // This pass also requires m_freeEntryWayType to be 0, and it works on the whole checkout's
            // room and service totals rather than on one hand.
            if (m_startReducedTicketsItem == 0 || m_freeEntryWayType != 0 || m_freeEntryWay == 0 || !m_runBuyGiftReduction)
            {
                return;
            }
            // Works on the flat list of all rows, the checkout-wide room and service totals from
            // CheckoutManager, and the hand tiles in SellProductInfoList, and also passes the way
            // setting.
            BathFundReduction.ReductionBatnItemForConsMonryToMoney(m_SellProductInfoModelList, m_freeEntryConsumptionMoney, CheckoutManager.roomMoney, CheckoutManager.fwfMoney, SellProductInfoList, m_freeEntryWay);
        }
        /// <summary>
        /// For every row flagged IsDerate in the flat list m_SellProductInfoModelList, removes that
        /// row from the tile whose rows contain its Guid. It then looks by Guid again and flags a
        /// remaining row in a tile as IsDerate. The second lookup can still find a row because a
        /// negating row copies its source's Guid.
        /// </summary>
        public void upDataSellProductInfoList()
        {
            var listProductInfo = m_SellProductInfoModelList.Where(j => j.IsDerate).ToList();
            if (listProductInfo != null && listProductInfo.Count > 0)
            {
                foreach (var productInfo in listProductInfo)
                {

                    var info = SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.Guid == productInfo.Guid));
                    if (info != null)
                    {
                        SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.Guid == productInfo.Guid)).SellProductInfoModelList.Remove(productInfo);
                    }
                    var model = SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.Guid == productInfo.Guid)).SellProductInfoModelList.FirstOrDefault(j => j.Guid == productInfo.Guid);
                    if (model != null)
                    {
                        var derateModel = SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.Guid == productInfo.Guid)).SellProductInfoModelList.FirstOrDefault(j => j.Guid == productInfo.Guid);
                        if (derateModel != null)
                        {
                            derateModel.IsDerate = true;
                        }
                    }
                }
            }
        }
        private void ReNewReductionBathFunForCouponToMoney(ListHandModel listHandModel)
        {

            // Only rows with ccsumstatic 2 are considered. Each one still at Status 0, with no
            // VTradeNo and a nonzero quantity and discounted price, gets a negating row appended.
            var renewList = listHandModel.SellProductInfoModelList.Where(j => j.ccsumstatic == 2).ToList();
            if (renewList == null)
            {
                return;
            }
            foreach (var productInfo in renewList)
            {
                if (productInfo.Status != 0 || !string.IsNullOrEmpty(productInfo.VTradeNo))
                {
                    continue;
                }
                // The new row is created before the zero check; rows skipped there simply drop it.
                var model = new SellProductInfoModel();
                if (productInfo.Quantity == 0m || productInfo.AfterDiscountPrice == 0m)
                {
                    continue;
                }
                // Worked case: a source row with Quantity 2 and AfterDiscountPrice 60 gets a row
                // with -2 and -60, so the pair sums to zero in the hand's list.
                model.Quantity = -productInfo.Quantity;
                model.MrPrice = productInfo.MrPrice;
                model.Price = productInfo.Price;
                model.Pk = productInfo.Pk;
                model.Name = "被减：" + productInfo.Name;
                model.AfterDiscountPrice = -productInfo.AfterDiscountPrice;
                model.Discount = productInfo.Discount;
                model.StrDiscount = productInfo.StrDiscount;
                model.StrHandName = productInfo.StrHandName;
                model.StrHandNo = productInfo.StrHandNo;
                model.StrRoomName = productInfo.StrRoomName;
                model.StrRoomNo = productInfo.StrRoomNo;
                model.StrType = productInfo.StrType;
                model.LuoDanTime = productInfo.LuoDanTime;
                model.StrCommissionStaff = "";
                model.ItemType = productInfo.ItemType;
                model.Status = 0;
                // The Guid is copied so the negating row can be matched to its source by Guid.
                // Status 0, Tickets 1 and cleared reduction flags mark it as a fresh row.
                model.Guid = productInfo.Guid;
                model.ccsumstatic = 2;
                model.Tickets = 1;
                model.IsDerate = false;
                model.IsZDXF = productInfo.IsZDXF;
                model.IsReductionOvertime = false;
                model.SelectAllProductInfo = productInfo.SelectAllProductInfo;
                // Appending inside the loop works because the loop walks renewList, a separate
                // list built by ToList, not the list being changed.
                listHandModel.SellProductInfoModelList.Add(model);
                // The source row's IsDerate is cleared after its negating row is added.
                productInfo.IsDerate = false;
            }
        }


        /// <summary>
        /// 初始化超时
        /// </summary>
        private void baseManagementInitOverTimePar()
        {
            // Loads the overtime settings. A master switch of 0 turns off all three overtime
            // passes. The money threshold goes to the per-hand and checkout-level passes, the way
            // setting splits those two passes, and the overnight-fee item is passed to
            // HandOverTimeFromMoneyDerate.
            var BathFundBetweenStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Over_Time_item);
            m_startReducedOverTimeItem = BathFundBetweenStr.ConvertStringToInt();
            var MoneyStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_Over_Time_money);
            m_freeEntryOverTimeMoney = MoneyStr.ConvertStringToDecimal();
            var GiftsWayStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way);
            m_freeEntryOverTimeWay = GiftsWayStr.ConvertStringToInt();
            var GiftsWayStrType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_Over_Time_way_type);
            m_freeEntryOverTimeWayType = GiftsWayStrType.ConvertStringToInt();
            var nightFeeItem = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_overnight_fee_item);
            m_overnightFeeItem = nightFeeItem.ConvertStringToInt();
        }


        /// <summary>
        /// This per-hand pass returns when m_freeEntryOverTimeWay is 1, and HandOverTimeCheckMoneyDerate
        /// returns when it is 0. A value of 0 therefore runs only this pass, 1 runs only the
        /// checkout-level one, and any other value runs both.
        /// </summary>
        private void HandOverTimeDerate(ListHandModel listHandModel)
        {
            if (m_startReducedOverTimeItem == 0 || m_freeEntryOverTimeWay == 1 || !m_runOverTimeReduction)
            {
                return;
            }
            // As with the buy-gift pass, f_room_money and f_fwf_money must have values, or .Value
            // throws.
            OverTimeDerate.HandOverTimeDerate(listHandModel.SellProductInfoModelList, m_freeEntryOverTimeMoney, listHandModel.HandData.f_room_money.Value, listHandModel.HandData.f_fwf_money.Value);
        }

        private void HandOverTimeFromMoneyDerate(ListHandModel listHandModel)
        {
            if (m_startReducedOverTimeItem == 0 || !m_runOverTimeReduction)
            {
                return;
            }
            // This pass is gated only by m_startReducedOverTimeItem and m_runOverTimeReduction, whatever the way setting is,
            // and it passes the overnight-fee item m_overnightFeeItem.
            OverTimeDerate.HandOverTimeFromMoneyDerate(listHandModel.SellProductInfoModelList, m_overnightFeeItem, listHandModel.HandData.f_room_money.Value, listHandModel.HandData.f_fwf_money.Value);
        }

        /// <summary>
        /// The checkout-level overtime pass uses the flat row list, CheckoutManager's room and
        /// service totals, and the hand tiles.
        /// </summary>
        private void HandOverTimeCheckMoneyDerate()
        {
            if (m_startReducedOverTimeItem == 0 || m_freeEntryOverTimeWay == 0 || !m_runOverTimeReduction)
            {
                return;
            }
            OverTimeDerate.HandOverTimeCheckMoneyDerate(m_SellProductInfoModelList, m_freeEntryOverTimeMoney, CheckoutManager.roomMoney, CheckoutManager.fwfMoney, SellProductInfoList);
        }

        /// <summary>
        /// For each row flagged IsReductionOvertime in the flat list, removes it from the tile that
        /// holds its Guid. It then flags the first row in a tile that has the same StrHandNo,
        /// matching by hand number rather than by Guid as upDataSellProductInfoList does.
        /// </summary>
        public void upDataSellProductInfoListOverTime()
        {
            var listProductInfo = m_SellProductInfoModelList.Where(j => j.IsReductionOvertime).ToList();
            if (listProductInfo != null && listProductInfo.Count > 0)
            {
                foreach (var productInfo in listProductInfo)
                {

                    var info = SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.Guid == productInfo.Guid));
                    if (info != null)
                    {
                        info.SellProductInfoModelList.Remove(productInfo);
                    }
                    info = SellProductInfoList.FirstOrDefault(j => j.SellProductInfoModelList.Any(k => k.StrHandNo == productInfo.StrHandNo));
                    if (info != null)
                    {
                        var model = info.SellProductInfoModelList.FirstOrDefault(j => j.StrHandNo == productInfo.StrHandNo);
                        if (model != null)
                        {
                            model.IsReductionOvertime = true;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Called after a new hand is added. It sets both run flags first so later reduction passes
        /// are not skipped, then clears rows marked by the earlier passes.
        /// </summary>
        private void ResetReductionState()
        {
            m_runBuyGiftReduction = true;
            m_runOverTimeReduction = true;

            upDataSellProductInfoList();
            upDataSellProductInfoListOverTime();
        }
    }
}
