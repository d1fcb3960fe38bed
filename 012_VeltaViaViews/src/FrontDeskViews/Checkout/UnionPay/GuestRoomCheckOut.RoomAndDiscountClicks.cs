/*
 * Handles the room, item-filter, member, discount and zeroing actions of the guest-room checkout
 * window, as one part of the partial class. Most actions rebuild the displayed bill
 * SellProductInfoList from the selected room's SellProductInfoModelList or adjust the shared
 * m_CheckoutMoneyInfo totals, then redisplay the amounts. Changing the bill clears entered
 * payments with deletePayPaymentWayList and then recomputes through CalJMTotal and
 * SetQuickPayment, in that order. Discount handlers run a DiscountManager call on the current
 * list, and also on every room's list when m_isMergedRoomCheckout is set, before recomputing
 * totals. Zeroing edits the totals directly and only redisplays them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.CheckoutManager;
using System.Collections.ObjectModel;
using MemberManager = VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.DeviceInterface;
using System.Windows.Threading;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// GuestRoomCheckOut.xaml 的交互逻辑。
    /// </summary>
    public partial class GuestRoomCheckOut : WindowBase
    {

        #region GuestRoomCheckOut (Method)

        /// <summary>
        /// Runs when the room choice changes, and is also called directly with null arguments after
        /// items are added to the selected room.
        /// </summary>
        private void CmbRoomNoSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            // When m_isMergedRoomCheckout is set, changing the room only reloads items and checks for
            // unsigned plans. The bill, discount, member and payment reset in the other branch is
            // skipped.
            if (m_isMergedRoomCheckout)
            {
                m_isGuestRoomMoney = false;
                _GetAllItemsTrue(SelectRoomInfo);

                // Hand records linked to the room are read, and those with i_bath_room_plan_status
                // 1 are listed by v_no in the prompt; for example, records A1 and A2 appear as
                // "A1,A2".
                List<base_hand_info> handInfoList = HandManager.Instance.GetGuestRoomPkHandInfoModelList(SelectRoomInfo.RoomInfoModel.pk);
                if (handInfoList != null && handInfoList.Count > 0)
                {
                    handInfoList = handInfoList.Where(t => t.i_bath_room_plan_status == 1).ToList();
                    if (handInfoList != null && handInfoList.Count > 0)
                    {
                        string handTexts = string.Join(",", handInfoList.Select(t => t.v_no).ToList());
                        if (MessageBoxHelper.Show(string.Format("{0} 号房间的服务项目为 {1} 有未签名的浴场计划表，是否现在签名?", SelectRoomInfo.RoomInfoModel.v_no, handTexts), "提示") == true)
                        {
                            // Answering yes opens the transfer window, and that handler calls this
                            // method again after adding items. The prompt therefore repeats while
                            // status-1 records remain and the user keeps answering yes.
                            BtnHandTransferInClick(null, null);
                        }
                    }
                }
            }
            else
            {
                if (SelectRoomInfo.SellProductInfoModelList != null && SelectRoomInfo.SellProductInfoModelList.Count > 0)
                {
                    // Rebuilds the room's own list without the lines whose
                    // service_project_category_pk equals the fixed category key.
                    SelectRoomInfo.SellProductInfoModelList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(SelectRoomInfo.SellProductInfoModelList.Where(t => t.service_project_category_pk != "4e4b5a8e-f31b-41bc-ae3f-61c666855b0a").ToList());
                }
                // Payment-way visibility is refreshed and setBillDiscount(100) is run before the
                // member is cleared further down, so SetDiscountValue still receives the member
                // held in MemberManager.MemberData.
                PaymentWayCanUseProcessing();
                setBillDiscount(100);
                _GetAllItemsTrue(SelectRoomInfo);
                SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(SelectRoomInfo.SellProductInfoModelList);
                m_runBuyGiftReduction = true;
                m_runOverTimeReduction = true;

                this.AllItems.IsChecked = true;

                // After these steps, CheckoutManager's static lists hold exactly one entry each:
                // the selected room and its order.
                CheckoutManager.m_roomInfoList.Clear();
                CheckoutManager.m_roomInfoList.Add(SelectRoomInfo.RoomInfoModel);

                CheckoutManager.m_billOrderDataList.Clear();
                CheckoutManager.m_billOrderDataList.Add(SelectRoomInfo.OrderData);

                // The bill number and the order model both come from the same OrderData, so they
                // stay in step.
                OrderBillManager.CurrentBillsNo = SelectRoomInfo.OrderData.v_no;
                CheckoutManager.m_OrderDataModel = SelectRoomInfo.OrderData;


                CommodityManger.CurrentCommodityList = SellProductInfoList.Where(t => t.service_project_category_pk != "4e4b5a8e-f31b-41bc-ae3f-61c666855b0a").ToList();

                // Member state is cleared in the window and in MemberManager. Then points,
                // payments and the zeroing amount are reset before totals are recomputed, so no
                // value from the previous room remains in the new bill.
                this.MemData = null;
                MemberManager.MemberManager.MemberData = null;
                CalMemIntegralPoint();
                deletePayPaymentWayList();
                m_CheckoutMoneyInfo.YouhuiMoney = Decimal.Zero;
                m_isGuestRoomMoney = false;
                CalJMTotal();
                SetQuickPayment();

                List<base_hand_info> handInfoList = HandManager.Instance.GetGuestRoomPkHandInfoModelList(SelectRoomInfo.RoomInfoModel.pk);
                if (handInfoList != null && handInfoList.Count > 0)
                {
                    handInfoList = handInfoList.Where(t => t.i_bath_room_plan_status == 1).ToList();
                    if (handInfoList != null && handInfoList.Count > 0)
                    {
                        string handTexts = string.Join(",", handInfoList.Select(t => t.v_no).ToList());
                        if (MessageBoxHelper.Show(string.Format("{0} 号房间的服务项目为 {1} 有未签名的浴场计划表，是否现在签名?", SelectRoomInfo.RoomInfoModel.v_no, handTexts), "提示") == true)
                        {
                            BtnHandTransferInClick(null, null);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shows the room's full list. Like the other filters, it clears entered payments first,
        /// because they were entered against the total of the previous list.
        /// </summary>
        private void ClickAllItems(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(SelectRoomInfo.SellProductInfoModelList);
            deletePayPaymentWayList();
            CalJMTotal();
            SetQuickPayment();
        }

        /// <summary>
        /// Keeps only the lines whose category key equals the fixed key. ClickGoodsItems keeps the
        /// rest, so together the two cover the full list.
        /// </summary>
        private void ClickBathItems(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            List<VallaNia.Models.Model.SellProductInfoModel> newBillList = SelectRoomInfo.SellProductInfoModelList.Where(t => t.service_project_category_pk == "4e4b5a8e-f31b-41bc-ae3f-61c666855b0a").ToList();
            SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(newBillList);
            deletePayPaymentWayList();
            CalJMTotal();
            SetQuickPayment();
        }

        private void ClickGoodsItems(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            List<VallaNia.Models.Model.SellProductInfoModel> newBillList = SelectRoomInfo.SellProductInfoModelList.Where(t => t.service_project_category_pk != "4e4b5a8e-f31b-41bc-ae3f-61c666855b0a").ToList();
            SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(newBillList);
            deletePayPaymentWayList();
            CalJMTotal();
            SetQuickPayment();
        }

        /// <summary>
        /// Opens the hand-transfer dialog for the selected room, with isHandToGuestRoom set, and
        /// adds whatever it returns to the room's bill.
        /// </summary>
        private void BtnHandTransferInClick(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            HandTransferAccountsWindow handTransferAccountsWindow = new HandTransferAccountsWindow
            {
                Owner = PublicVariables.CurrentWindow,
                RoomInfoModel = SelectRoomInfo.RoomInfoModel,
                isHandToGuestRoom = true,
            };
            handTransferAccountsWindow.ShowDialog();

            // Items are added only when the dialog sets isFlag to true and returns a non-empty
            // prestoreItemList. loadCheckOutItem turns those entries into bill lines, which are
            // appended to the room's list.
            if (handTransferAccountsWindow.isFlag == true)
            {
                if (handTransferAccountsWindow.prestoreItemList != null && handTransferAccountsWindow.prestoreItemList.Count() > 0)
                {
                    List<VallaNia.Models.Model.SellProductInfoModel> checkOutItemList = CheckoutManager.loadCheckOutItem(handTransferAccountsWindow.prestoreItemList);
                    if (checkOutItemList != null && checkOutItemList.Count > 0)
                    {
                        foreach (VallaNia.Models.Model.SellProductInfoModel itemModel in checkOutItemList)
                        {
                            SelectRoomInfo.SellProductInfoModelList.Add(itemModel);
                        }

                        if (m_isMergedRoomCheckout)
                        {
                            allCheckboxConfig();
                        }
                        // Calling the room selection handler again redisplays the room with the
                        // new items added. When m_isMergedRoomCheckout is set, the repeat-consume plan is
                        // applied first.
                        CmbRoomNoSelectionChanged(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the bath-consumption entry dialog for the selected room, starting with no hand or
        /// employee selected.
        /// </summary>
        private void BtnRoomWashInClick(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            HandBathConsumptionWindow yPXFDataEntryWindow = new HandBathConsumptionWindow
            {
                Owner = PublicVariables.CurrentWindow,
                m_CurrentHnadModel = null,
                m_CurrentEmpModel = null,
                m_CurrentRoomModel = SelectRoomInfo.RoomInfoModel
            };
            yPXFDataEntryWindow.ShowDialog();
            // No success flag is checked here: any non-empty m_GuestGoodCheckOutPrestoreList left
            // after the dialog closes is converted and appended.
            if (yPXFDataEntryWindow.m_GuestGoodCheckOutPrestoreList != null && yPXFDataEntryWindow.m_GuestGoodCheckOutPrestoreList.Count > 0)
            {
                List<VallaNia.Models.Model.SellProductInfoModel> checkOutItemList = CheckoutManager.loadCheckOutItem(yPXFDataEntryWindow.m_GuestGoodCheckOutPrestoreList);
                if (checkOutItemList != null && checkOutItemList.Count > 0)
                {
                    foreach (VallaNia.Models.Model.SellProductInfoModel itemModel in checkOutItemList)
                    {
                        SelectRoomInfo.SellProductInfoModelList.Add(itemModel);
                    }


                    if (m_isMergedRoomCheckout)
                    {
                        allCheckboxConfig();
                    }
                    else
                    {
                        // A WPF toggle raises Checked only when its value changes. So if AllItems
                        // is already checked, the handler is called directly; otherwise setting
                        // IsChecked is relied on to redisplay the list.
                        if (AllItems.IsChecked == true)
                            ClickAllItems(null, null);
                        else
                            AllItems.IsChecked = true;
                    }
                }
            }
        }


        /// <summary>
        /// 清除支付列表
        /// </summary>
        public void deletePayPaymentWayList()
        {
            // Clears the bound payment rows and CheckoutManager's payment list together so the two
            // stay matched, and resets the received amount to 0.
            this.CheckOutPaymentWayModelDataSource.Clear();
            CheckoutManager.checkOutPaymentWayList.Clear();
            m_CheckoutMoneyInfo.AmountReceivedMoney = (Decimal)0;
        }

        /// <summary>
        /// 获取IC卡信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickMemberName(object sender, RoutedEventArgs e)
        {
            // A failed card read, or a failed SelectWebMemberInfo lookup, returns before any
            // member state changes.
            bool readCardResult = ICCardFunction.ReadInfoFromICCard(true, true);

            if (readCardResult)
            {
                if (!MemberManager.MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
                {
                    return;
                }

                // MemberData is set before the use-status and type checks. If the type lookup
                // returns null or checkMemberRoomType fails, MemberManager keeps this member while
                // MemData keeps its earlier value.
                MemberManager.MemberManager.MemberData = MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
            }
            else
            {
                return;
            }


            if (MemberManager.MemberManager.Instance.checkMemberUseStatus(MemberManager.MemberManager.MemberData))
            {
                mem_type typeModel = MemberProfileManager.Instance.getLxModel(MemberManager.MemberManager.MemberData.v_hy_lx_no);

                if (typeModel == null) return;
                if (!checkMemberRoomType(typeModel)) return;
                MemData = MemberManager.MemberManager.MemberData;

                IsMemberRoomFlag = true;

                // The member discount is reset for the current payment way. Then, if
                // m_i_member_auto_deduction_fee is 0, only the totals are recomputed; otherwise
                // HandlePayment is called with the member.
                ResetMemberDiscount(typeModel, getCheckOutPaymentWay());
                CalMemIntegralPoint();
                if (m_i_member_auto_deduction_fee == 0)
                    CalPromotionRequest();
                else
                    HandlePayment(MemberManager.MemberManager.MemberData);
            }
            else
            {
                // A member that fails checkMemberUseStatus is cleared from both places and points
                // are recomputed; discounts already applied are not touched here.
                MemberManager.MemberManager.MemberData = null;
                MemData = null;
                CalMemIntegralPoint();
            }

        }

        /// <summary>
        /// 会员指纹
        /// </summary>
        private void ClickMemberFingerpint(object sender, RoutedEventArgs e)
        {
            List<string> memberFingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
            if (memberFingerList != null && memberFingerList.Count > 0)
            {
                // The flag and the source view name are set before verification starts, and the
                // result arrives through the FingerprintVerification and FingerprintDeviceOpen
                // callbacks. With no stored fingerprints, nothing happens.
                m_isVerifyingFingerprint = true;
                PublicVariables.FingerprintDeviceFromView = "GuestRoomCheckOut";
                FingerReaderManager.FingerprintVerification(memberFingerList, FingerprintVerification, FingerprintDeviceOpen);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 免单
        /// </summary>
        private void ClickFreeSingle(object sender, RoutedEventArgs e)
        {
            // LastMoney is shown with the format 0.##, so 12.50 displays as 12.5 and 12.00 as 12.
            // Answering no leaves all state unchanged.
            if (MessageBoxHelper.Show(string.Format("当前金额为{0}是否免单？", m_CheckoutMoneyInfo.LastMoney.ToString("0.##")), "提示") == false)
            {
                return;
            }
            // Clears the received amount and both payment lists, the same steps as
            // deletePayPaymentWayList, before MemberCheckoutCommon settles with
            // SpecialPaymentFreeBills and no payment way.
            m_CheckoutMoneyInfo.AmountReceivedMoney = (Decimal)0;
            CheckOutPaymentWayModelDataSource.Clear();
            CheckoutManager.checkOutPaymentWayList.Clear();
            MemberCheckoutCommon(SpecialPayment.SpecialPaymentFreeBills, null);
        }

        #endregion

        #region === 促销 ===

        /// <summary>
        /// Only opens the popup; a click while it is already open leaves it open.
        /// </summary>
        private void PromotionClick(object sender, RoutedEventArgs e)
        {
            if (!PopupMoreInfo.IsOpen)
            {
                PopupMoreInfo.IsOpen = true;
            }
        }

        /// <summary>
        /// 优惠方案
        /// </summary>
        private void DiscountPlanClick(object sender, RoutedEventArgs e)
        {
            // The chooser calls setDiscountPlan through delegateDiscountsMethod with the chosen
            // plan.
            ChooseDiscountPlanWindow chooseDiscountPlanWindow = new ChooseDiscountPlanWindow
            {
                Owner = this,
                delegateDiscountsMethod = setDiscountPlan
            };
            chooseDiscountPlanWindow.ShowDialog();
        }

        private void setDiscountPlan(sale_discount_package selectDiscountPlanModel)
        {
            ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> orgBillList = getCurrentSellProductList();
            // The discount plan is applied to the current bill. When m_isMergedRoomCheckout is set it is also
            // applied to every room's list. Each list is passed by ref, so it may be replaced.
            ElmeVia.Modules.DiscountManager.DiscountManager.Instance.CalDiscountFA(selectDiscountPlanModel.pk, ref orgBillList, MemberManager.MemberManager.MemberData, getCheckOutPaymentWay());
            
            if (m_isMergedRoomCheckout == true)
            {
                foreach (RoomInforClass roomInfo in RoomInfoList)
                {
                    orgBillList = roomInfo.SellProductInfoModelList;
                    ElmeVia.Modules.DiscountManager.DiscountManager.Instance.CalDiscountFA(selectDiscountPlanModel.pk, ref orgBillList, MemberManager.MemberManager.MemberData, getCheckOutPaymentWay());
                }
            }
           
            // The plan's service-charge and room-charge values are passed to CalCheckOutTotal.
            // Both nullable fields must hold values, or .Value throws InvalidOperationException.
            CalCheckOutTotal((decimal)selectDiscountPlanModel.i_discount_service_charge.Value, (decimal)selectDiscountPlanModel.i_discount_room_charge.Value);
            CalPromotionRequest();
        }


        /// <summary>
        /// 账单折扣
        /// </summary>
        private void BillDiscountClick(object sender, RoutedEventArgs e)
        {
            BillDiscountWindow billDiscountWindow = new BillDiscountWindow
            {
                Owner = this,
                delegateDiscountsMethod = setBillDiscount
            };
            billDiscountWindow.ShowDialog();
        }

        private void setBillDiscount(decimal discountValue)
        {
            ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> orgBillList = getCurrentSellProductList();
            // SetDiscountValue receives the value truncated to an int; for example, 85.5 becomes
            // 85.
            ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue((int)discountValue, ref orgBillList, MemberManager.MemberManager.MemberData, getCheckOutPaymentWay());

            if (m_isMergedRoomCheckout == true)
            {
                foreach (RoomInforClass roomInfo in RoomInfoList)
                {
                    orgBillList = roomInfo.SellProductInfoModelList;
                    ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetDiscountValue((int)discountValue, ref orgBillList, MemberManager.MemberManager.MemberData, getCheckOutPaymentWay());
                }
            }
            

            // CalCheckOutTotal receives the untruncated value, such as 85.5, for both charge
            // arguments.
            CalCheckOutTotal(discountValue, discountValue);
            CalPromotionRequest();
        }

        /// <summary>
        /// 项目折扣
        /// </summary>
        private void ProjectDiscountClick(object sender, RoutedEventArgs e)
        {
            DiscountsItemWindow discountsItemWindow = new DiscountsItemWindow
            {
                Owner = this,
                delegateDiscountsMethod = setDiscountsItem
            };
            discountsItemWindow.ShowDialog();
        }

        private void setDiscountsItem(List<ElmeVia.Models.Model.SelectItemDiscounts> selectItem)
        {
            // An empty or null selection returns before any list or total changes.
            if (selectItem == null || selectItem.Count == 0)
                return;

            ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> orgBillList = getCurrentSellProductList();
            ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMoreItemDiscountValue(selectItem, ref orgBillList, MemberManager.MemberManager.MemberData);

            if (m_isMergedRoomCheckout == true)
            {
                foreach (RoomInforClass roomInfo in RoomInfoList)
                {
                    orgBillList = roomInfo.SellProductInfoModelList;
                    ElmeVia.Modules.DiscountManager.DiscountManager.Instance.SetMoreItemDiscountValue(selectItem, ref orgBillList, MemberManager.MemberManager.MemberData);
                }
            }

            // Totals are recomputed with 100 for both charge arguments, the same value that a room
            // change passes through setBillDiscount.
            CalCheckOutTotal(100, 100);
            CalPromotionRequest();
        }

        /// <summary>
        /// Currently only recomputes and redisplays the checkout amounts.
        /// </summary>
        private void CalPromotionRequest()
        {
            SetQuickPayment();
        }

        #endregion

        #region === 抹零处理 ===
        private void ClickBillZero(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle. A positive YouhuiMoney is reversed after confirmation; otherwise a
            // zeroing amount is requested. For example, LastMoney 99.60 zeroed by 0.60 becomes
            // 99.00, and cancelling restores 99.60 and takes 0.60 back out of DiscountsTotal.
            if (m_CheckoutMoneyInfo.YouhuiMoney > (Decimal)0)
            {
                if (MessageBoxHelper.Show("取消抹零优惠之后应付金额是否确定？", "提示") == false)
                {
                    return;
                }

                m_CheckoutMoneyInfo.DiscountsTotal -= m_CheckoutMoneyInfo.YouhuiMoney;
                m_CheckoutMoneyInfo.LastMoney += m_CheckoutMoneyInfo.YouhuiMoney;
                m_CheckoutMoneyInfo.ShouldInMoney = m_CheckoutMoneyInfo.LastMoney;
                m_CheckoutMoneyInfo.YouhuiMoney = (decimal)0;
                RefreshPaymentWayList();
            }
            else
            {
                // The dialog is given the outstanding BalanceMoney, and it passes the chosen
                // amount back to _SetBillZero.
                FixedDiscountWindow fixedDiscountWindow = new FixedDiscountWindow
                {
                    Owner = this,
                    ShouldIncomeMoney = m_CheckoutMoneyInfo.BalanceMoney,
                    delegateDiscountsMethod = _SetBillZero
                };
                fixedDiscountWindow.ShowDialog();
            }
        }

        private void _SetBillZero(decimal zeroValue)
        {
            // A zero amount changes nothing, so YouhuiMoney stays 0 and the next click opens the
            // dialog again.
            if (zeroValue == (Decimal)0)
                return;

            // The amount moves from LastMoney into DiscountsTotal. ShouldInMoney then copies the
            // new LastMoney, so the amount due shown matches it.
            m_CheckoutMoneyInfo.YouhuiMoney = zeroValue;
            m_CheckoutMoneyInfo.DiscountsTotal += zeroValue;
            m_CheckoutMoneyInfo.LastMoney -= zeroValue;
            m_CheckoutMoneyInfo.ShouldInMoney = m_CheckoutMoneyInfo.LastMoney;
            RefreshPaymentWayList();
        }
        #endregion

        /// <summary>
        /// 套餐项目
        /// </summary>
        private void ClickPackageItems(object sender, RoutedEventArgs e)
        {
            if (SelectRoomInfo == null)
                return;

            // Keeps only the lines whose I_item_list_type is 2, then clears payments and
            // recomputes, as the other filters do.
            List<VallaNia.Models.Model.SellProductInfoModel> newBillList = SelectRoomInfo.SellProductInfoModelList.Where(t => t.I_item_list_type == 2).ToList();
            SellProductInfoList = new ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(newBillList);
            deletePayPaymentWayList();
            CalJMTotal();
            SetQuickPayment();
        }

        /// <summary>
        /// 重新计算结账金额并刷新应收
        /// </summary>
        private void SetQuickPayment()
        {
            // The amounts are computed first and then displayed, so the receivable text never
            // shows a stale value.
            CalCheckoutMoney();
            UpdateAmountReceivableText();
        }

        /// <summary>
        /// 应收变化后刷新支付列表
        /// </summary>
        private void RefreshPaymentWayList()
        {
            // Does not call CalCheckoutMoney, so totals edited directly by the zeroing code are
            // displayed as they stand instead of being recomputed.
            UpdateAmountReceivableText();
            WayDataGrid.Items.Refresh();
        }

        /// <summary>
        /// 标出结账支付方式中仍可用（收银方式未停用）的，折扣按可用的支付方式计算
        /// </summary>
        private void PaymentWayCanUseProcessing()
        {
            foreach (CheckoutManager.CheckOutPaymentWayModel payWay in CheckOutPaymentWayModelDataSource)
            {
                // A payment way with no baseCashierWay is hidden as well; only one whose
                // i_disable_flag is not 1 stays visible.
                payWay.CheckWay = (payWay.baseCashierWay != null && payWay.baseCashierWay.i_disable_flag != 1) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
