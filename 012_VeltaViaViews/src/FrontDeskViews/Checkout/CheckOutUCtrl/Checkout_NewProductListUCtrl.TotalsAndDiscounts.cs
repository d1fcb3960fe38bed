/*
 * Builds and totals the checkout product list for this partial user control. Selected items from
 * hand cards are merged into the list along with their linked gift items. The control also reacts
 * to smart-cabinet card reads and lets the operator switch hand cards through a search box.
 * CalTotalData derives the displayed totals and payment remarks from SellProductInfoList and the
 * CheckoutManager amounts. On its first run after isFist is set it also loads the discount
 * parameters and applies reductions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.ReductionManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.ThirdParty;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_NewProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 读取指定json中的数据 增加手牌的商品列表

        /// <summary>
        /// 读取指定json中的数据 增加手牌的商品列表
        /// </summary>
        private void GetListHand(List<ListHandModel> e)
        {
            // A null or empty hand list leaves SellProductInfoList untouched.
            if (e == null || e.Count == 0)
            {
                return;
            }

            var isNewItem = false;
            // The working list starts from the items already shown, so reloading through
            // loadCheckOutItem keeps them and appends the new ones.
            var prestoreItemList = SellProductInfoList.Select(s => s.PrestoreItem).ToList();
            bill_prestore_item prestore = null;
            foreach (var item in e)
            {
                foreach (var sellinfo in item.sellProductInfoModelList)
                {
                    //不是选中的过滤掉~~直接跳过不处理
                    if (!sellinfo.IsChecked)
                    {
                        // Unchecked items are ignored, and their linked gift items are not marked
                        // as gifts either.
                        continue;
                    }

                    // Setting the flag on any checked item is what triggers the reload after the
                    // loops.
                    isNewItem = true;
                    prestoreItemList.Add(sellinfo.PrestoreItem);
                    //说明商品本身是选中的这时候要增加其赠送商品的选中效果
                    //循环赠送商品
                    foreach (var pk in sellinfo.KeyList)
                    {
                        // Only items already in the working list can be matched: the current list
                        // plus items added earlier in this loop, including this item's own
                        // PrestoreItem.
                        prestore = prestoreItemList.FirstOrDefault(f => f.pk.Equals(pk));
                        if (prestore == null) continue;

                        // The matched item is removed and re-added at the end, so each pk occurs
                        // once and the gift ends up after the item it belongs to.
                        prestoreItemList.Remove(prestore);
                        //赠送
                        prestore.i_item_list_type = VeltaVia.Modules.StaticVariables.General.i_item_list_7;
                        // A gift contributes no money. It is tied back to its parent through
                        // v_relevance_key, which is set to the parent's v_dishes_key.
                        prestore.f_total_money = 0;
                        //和商品匹配起来
                        prestore.v_relevance_key = sellinfo.PrestoreItem.v_dishes_key;
                        prestoreItemList.Add(prestore);
                    }
                }
            }

            if (isNewItem)
            {
                // The rebuilt list is stored both in CommodityManger.CurrentCommodityList and in a
                // fresh collection. A null result clears the displayed list instead of leaving the
                // old one.
                CommodityManger.CurrentCommodityList = CheckoutManager.loadCheckOutItem(prestoreItemList);
                if (CommodityManger.CurrentCommodityList != null)
                {
                    SellProductInfoList = new ObservableCollection<SellProductInfoModel>(CommodityManger.CurrentCommodityList);
                }
                else
                {
                    SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
                }
            }
        }
        #endregion
        #region 智能柜相关业务

        /// <summary>
        /// 写到公共属性中等待读卡器读取卡号
        /// </summary>
        public void ResetReadSmartLockCompleted()
        {

            decimal cardMoney;
            // The card reader is only hooked up when a smart lock is enabled. The returned card
            // money is not used here.
            var isHaveCabinetLock = SmartCabinetLockManagment.HasEnableSmartLock(out cardMoney);
            if (!isHaveCabinetLock)
            {
                return;
            }

            // Plain assignment replaces any handler stored earlier, so only the most recently
            // reset control receives card reads.
            PublicDelegate.ReadSmartLockCompletedEvent = ReadSmartLockCompletedAction;
        }



        /// <summary>
        /// 执行读取卡号方法 并执行写卡动作
        /// </summary>
        private void ReadSmartLockCompletedAction(string cardNo)
        {
            // The card number itself is not used. A read simply simulates a click on BtnReadCard,
            // which then does the actual card work.
            var ownerWindow = Window.GetWindow(this);
            if (ownerWindow != null)
            {
                var ownedWindows = ownerWindow.OwnedWindows;

                // When the host window owns any open window, such as a dialog, the read is ignored
                // so the dialog is not interrupted.
                if (ownedWindows == null || ownedWindows.Count == 0)
                {
                    BtnReadCard.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else
            {
                // If the control is not hosted in a window, the click is raised unconditionally.
                BtnReadCard.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        #endregion

        /// <summary>
        /// 计算总的数据
        /// </summary>
        public void CalTotalData()
        {
            // With an empty or null sparring list the panel's visibility and texts are left as
            // they were.
            if (EmpTimeRuleModelList != null && EmpTimeRuleModelList.Count > 0)
            {
                if (CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment)
                {
                    StackPanelSparring.Visibility = Visibility.Collapsed;
                }
                else
                {
                    StackPanelSparring.Visibility = Visibility.Visible;
                    TextBlockPeople.Text = EmpTimeRuleModelList.Count().ToString();
                    TextBlockTimeMoney.Text = EmpTimeRuleModelList.Sum(s => s.AmountConsumed).ToString("f2");
                }
            }


            // Equipment money is only refreshed when there is equipment, so an emptied list leaves
            // the old figure displayed.
            if (EquipmentInfoList != null && EquipmentInfoList.Count > 0)
            {
                TextBlockEquipmentMoney.Text = EquipmentInfoList.Sum(s => s.Price).ToString("f2");
            }

            if (SellProductInfoList == null)
            {
                // Guarantees a non-null list for every Sum below.
                SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
            }

            // This sum must exist before CalculateReduction runs, because FullDiscount passes it
            // on as the non-product amount.
            CheckoutManager.m_elseAllMoney =
                CheckoutManager.roomMoney
                + CheckoutManager.fwfMoney
                + CheckoutManager.handMoney
                + CheckoutManager.m_peiLianYingShouMoney;

            // Parameters and reductions are recomputed only once per isFist cycle; later calls
            // just re-total the current list.
            if(isFist)
            {
            //数据重载后重新算一遍优惠
            InitParameter();
            CalculateReduction();
            isFist = false;
            }
           

            // Gift value is priced at Number × UnitPrice rather than AmountTotal.
            GiveTotal = SellProductInfoList.Where(m => m.GiveAItem).Sum(n => n.Number * n.UnitPrice);
            // Counts units of items whose IsCheckedCheack is false, not the number of rows.
            NumberTotal = SellProductInfoList.Where(m => m.IsCheckedCheack == false).Sum(n => n.Number);
            // Room, service and hand money are added only when a room or hand card is loaded. The
            // sparring amount included in m_elseAllMoney is never added here.
            if (CheckoutManager.m_DataRoomTable != null || CheckoutManager.m_DataHandInfo != null)
            {
                ConsumptionTotal = SellProductInfoList.Where(m => m.IsCheckedCheack).Sum(n => n.AmountTotal) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney;
                AfterDiscountTotal = SellProductInfoList.Where(m => m.IsPaid == false).Sum(n => n.AmountTotal) + CheckoutManager.roomMoney + CheckoutManager.fwfMoney + CheckoutManager.handMoney;
            }
            else
            {
                ConsumptionTotal = SellProductInfoList.Where(m => m.IsCheckedCheack).Sum(n => n.AmountTotal);
                AfterDiscountTotal = SellProductInfoList.Where(m => m.IsPaid == false).Sum(n => n.AmountTotal);
            }

            // The discount is taken before gifts are subtracted. For example, checked items of 100
            // plus room 20 give 120, and unpaid items of 90 plus room 20 give 110, so the discount
            // is 10. Gifts of 15 then bring ConsumptionTotal to 105.
            DiscountsTotal = ConsumptionTotal - AfterDiscountTotal;

            // Gift items earn no points.
            IntegralTotal = SellProductInfoList.Where(m => !m.GiveAItem).Sum(n => n.IntegralTotal);
            ConsumptionTotal -= GiveTotal;

            if (_goodTypeList == null)
            {
                // Goods types are cached after the first successful load. A null result is retried
                // on the next call.
                _goodTypeList = GoodsManagement.Instance.GetGoodsTypeModelList();
            }

            if (_goodTypeList != null)
            {
                List<base_server_item_info> serverList = GoodsManagement.Instance.GetServiceItemModelList();
                List<base_goods_info> goodsList = GoodsManagement.Instance.GetGoodsModelList();
                foreach (var item in SellProductInfoList)
                {
                    // A remark is filled in once and kept on later recalculations.
                    if (string.IsNullOrEmpty(item.PayRemark))
                    {
                        var goodsType = _goodTypeList.Where(w => w.pk == item.GoodsTypeId).FirstOrDefault();
                        // A goods type with i_support_mem_card 0 takes priority over the per-item
                        // checks below.
                        if (goodsType != null && goodsType.i_support_mem_card == 0)
                        {
                            item.PayRemark = "商品分类不支持会员卡金额的扣除";
                        }
                        else if (item.PrestoreItem != null && item.PrestoreItem.i_item_classify == 0)
                        {
                            // When i_item_classify is 0 the item is looked up among service items,
                            // and when it is 1 among goods. In both cases only i_mem_zsmoney == 1
                            // counts as support.
                            var serverModel = serverList.FirstOrDefault(w => item.PrestoreItem.i_item_pk == w.pk);
                            if (serverModel != null && serverModel.i_mem_zsmoney == 1)
                            {
                                item.PayRemark = "商品分类支持会员赠送金额的扣除";
                            }
                            else
                            {
                                item.PayRemark = "商品分类不支持会员赠送金额的扣除";
                            }
                        }
                        else if (item.PrestoreItem != null && item.PrestoreItem.i_item_classify == 1)
                        {
                            var goodsModel = goodsList.FirstOrDefault(w => item.PrestoreItem.i_item_pk == w.pk);
                            if (goodsModel != null && goodsModel.i_mem_zsmoney == 1)
                            {
                                item.PayRemark = "商品分类支持会员赠送金额的扣除";
                            }
                            else
                            {
                                item.PayRemark = "商品分类不支持会员赠送金额的扣除";
                            }
                        }
                        else
                        {
                            // Items with no PrestoreItem or any other classify value default to
                            // the supporting remark.
                            item.PayRemark = "商品分类支持会员赠送金额的扣除";
                        }
                    }
                }
            }
        }
        private void UcCommoditySearch_SearchClick(object sender, SearchEventArgs e)
        {
            ucCommoditySearchClick();
            // The box is cleared after every search, whether or not a hand card was found.
            txtCommoditySearch.Text = "";
            txtCommoditySearch.IsKeyboardCapacityEnabled = false;
        }

        /// <summary>
        /// 根据模糊查询 选中手牌号
        /// </summary>
        private void ucCommoditySearchClick()
        {
            // Leading and trailing spaces are ignored, and a blank entry does nothing.
            var str = txtCommoditySearch.Text.Trim();
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            var handInfo = HandManager.Instance.GetNoHandModel(str);
            // A card is accepted only if it differs from the one already loaded. When no card is
            // loaded, any found card passes this test.
            if (handInfo != null && handInfo.pk != CheckoutManager.m_DataHandInfo?.pk)
            {

                var orderData = BillsManager.Instance.GetBillOrderDataModel(handInfo.v_dd_no);
                // Leave orders, orders already taken by a third party and cards whose status is
                // not 1 are rejected in that order, each with a message, and the popup stays open.
                if (orderData != null && orderData.i_leave_order == 1)
                {
                    MessageBoxHelper.ShowWindow("寄存订单不会显示在外烩盘列表中!", "提示");

                }
                else if (ThirdPartyCouponVerification.IsDishesYqjlList(handInfo.v_dd_no))
                {
                    MessageBoxHelper.ShowWindow("外卖订单已被外烩取走!", "提示");
                }
                else if (handInfo.i_status != 1)
                {
                    MessageBoxHelper.ShowWindow("没有这个手牌或手牌状态为已结账!", "提示");
                }
                else
                {
                    if (delegateSelectCheckoutHnad != null)
                    {
                        // The registered handler performs the actual switch to the chosen hand
                        // card, and the popup closes even if no handler is set.
                        delegateSelectCheckoutHnad(handInfo);
                    }
                    ClosePopup();

                }
            }
            else
            {
                if (handInfo == null)
                {
                    // An unknown card number is only logged, and nothing is shown to the operator.
                    LogHelper.WriteDebugLog(typeof(Checkout_NewProductListUCtrl), "手牌号条码不存在:" + str);
                }
                else
                {
                    // Selecting the card that is already loaded closes the popup and reports it.
                    ClosePopup();
                    MessageBoxHelper.ShowWindow("该手牌已被选中!", "提示");

                }

            }


        }



        /// <summary>
        /// 获取
        /// 满打折，满减
        /// 参数
        /// </summary>
        private void GetAvailableDiscounts()
        {
            string numberstrE = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_reduced_Tickets_item);

            // Each setting overwrites its field only when present, so a missing key keeps the
            // previous value. int.Parse throws on non-numeric text.
            if (numberstrE != null)
                m_startReducedTicketsItem = int.Parse(numberstrE);

            string numberstrG = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_FullReductionMoney);
            if (numberstrG != null)
                m_fullReductionMoney = int.Parse(numberstrG);


            string i_free_entry_consumption_moneyStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_consumption_money);
            if (i_free_entry_consumption_moneyStr != null)
                m_freeEntryConsumptionMoney = decimal.Parse(i_free_entry_consumption_moneyStr);

            string i_free_entry_wayStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way);

            if (i_free_entry_wayStr != null)
                m_freeEntryWay = int.Parse(i_free_entry_wayStr);

            string i_free_entry_Typestr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_free_entry_way_type);
            // This is the only setting read without a null check. The conversion is left to
            // ConvertStringToInt.
            m_freeEntryWayType = i_free_entry_Typestr.ConvertStringToInt();
        }

        /// <summary>
        /// 
        /// 满多少免一张门票
        /// 
        /// </summary>
        private void FullDiscount()
        {
            // Reduction runs only when the ticket reduction feature is switched on
            // (m_startReducedTicketsItem is nonzero) and m_runBuyGiftReduction is true.
            if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
                return;
            // Uses the consumption-money threshold, with m_elseAllMoney from CalTotalData as the
            // extra amount and 0 as the final argument. The reduction acts on SellProductInfoList.
            BathFundReduction.ReductionBathItemForConsMonry(SellProductInfoList, m_freeEntryConsumptionMoney, CheckoutManager.m_elseAllMoney, 0);
        }



        /// <summary>
        /// 满多少免一张门票
        /// </summary>
        private void FullDiscount1()
        {
            if (m_startReducedTicketsItem == 0 || !m_runBuyGiftReduction)
                return;
            // Same guard as FullDiscount, but the reduction is based on the items in the list
            // rather than on a money threshold.
            BathFundReduction.ReductionBathItemForConsItem(SellProductInfoList);

        }

    }
}
