/*
 * Builds the checkout view of the selected hand cards and keeps a narrowed product selection in
 * step with it. GetIsrelationOrder rebuilds three shared lists from the ticked hands with open
 * orders: m_billDatalist, m_SelectHandInfoList and m_SellProductInfoModelList. It also drops hands
 * whose order is unusable. LoadedDataList then publishes those lists to static fields on VeltaVia
 * CheckoutManager and runs the configured room-money reduction. CalTimeMoneyTotalData adds room
 * and service-fee amounts into caller-held totals and into CheckoutManager statics according to
 * the time rule active now. The button handlers re-run loading or narrow the checked products,
 * then notify listeners through the delegates.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using static ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting;
using static ElmeVia.Modules.CheckoutManager.OrderBillManager;

using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Views.FrontDeskViews;
using static ElmeVia.Modules.CheckoutManager.CommodityManger;


using FenteTia.Controls.CheckBoxs;
using ElmeVia.Models.Model;

using GarviTro;
using GarviTro.BLL.BillsManagement;
using System.ComponentModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// 收银结账手牌列表 (新)
    /// </summary>
    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region delegate
        /// <summary>
        /// 更多手牌事件
        /// </summary>
        /// <param name="buttonCaption">按钮显示的标题</param>
        public delegate void MoreHandDalegate(string buttonCaption);

        /// <summary>
        /// 刷新左侧列表事件
        /// </summary>
        public delegate void ChangeCheckoutItemDelegate();
        #endregion

        #region 方法
        /// <summary>
        /// Only adds to the ref totals and never resets them, so callers must zero them before a
        /// round of calls. Example: room 100, fee 20, with a rule having i_djj=1, i_xs_zdxf=1,
        /// i_fwf_zdxf=0, i_hy_jf=0, i_hy_bjf=0, i_hy_fwf=1 and i_hy_fwf_kyzs=0. That adds 120 to
        /// needPayMoney, 100 to jsfMoney, 120 to jfgzbjrjfMoney, 100 to bjrrxfMoney, 20 to
        /// bjrrxfMoneyIngnore and 100 to jrrxfMoney.
        /// </summary>
        private void CalTimeMoneyTotalData(List<base_time_rules> timeRulesList, int i_checkout_money_type, decimal totalRoomMoney, decimal totalFwfMoney,
            ref decimal needPayMoney, ref decimal jsfMoney, ref decimal bjrrxfMoney, ref decimal bjrrxfMoneyIngnore, ref decimal jrrxfMoney)
        {
            // A zero money type or an empty rule list skips every rule flag, and only the plain
            // checkout totals in the else branch are increased.
            if (i_checkout_money_type != 0 && timeRulesList != null && timeRulesList.Count != 0)
            {
                // Both bounds are inclusive, and when rules overlap the first one in list order
                // wins.
                var timeRule = timeRulesList.FirstOrDefault(x => x.i_start_date <= m_dateTimeServer && x.i_end_date >= m_dateTimeServer);

                if (timeRule == null)
                {
                    // With no rule covering the server time, nothing is added at all, including
                    // the CheckoutManager checkout totals.
                    return;
                }

                if (timeRule.i_djj == 1)
                {
                    needPayMoney += totalRoomMoney + totalFwfMoney;
                }
                if (timeRule.i_xs_zdxf == 1)
                {
                    jsfMoney += totalRoomMoney;
                }
                if (timeRule.i_fwf_zdxf == 1)
                {
                    jsfMoney += totalFwfMoney;
                }

                // These static totals persist across calls and hands, so each call adds to what
                // earlier calls left there.
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutFwfMoney += totalFwfMoney;
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutRoomMoney += totalRoomMoney;

                // The combined room and fee amount goes to exactly one of the two jf totals,
                // depending on i_hy_jf.
                if (timeRule.i_hy_jf == 1)
                {
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.jfgzjrjfMoney += totalRoomMoney + totalFwfMoney;
                }
                else
                {
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.jfgzbjrjfMoney += totalRoomMoney + totalFwfMoney;
                }

                // The room amount goes to bjrrxfMoney when i_hy_bjf is 0. Otherwise it goes to the
                // ignore total only when i_hy_jsf_kyzs is 0, and to neither total in any other
                // case.
                if (timeRule.i_hy_bjf == 0)
                {
                    bjrrxfMoney += totalRoomMoney;
                }
                else if (timeRule.i_hy_jsf_kyzs == 0)
                {
                    bjrrxfMoneyIngnore += totalRoomMoney;
                }

                // Same split as the room amount above, driven by i_hy_fwf and i_hy_fwf_kyzs.
                if (timeRule.i_hy_fwf == 0)
                {
                    bjrrxfMoney += totalFwfMoney;
                }
                else if (timeRule.i_hy_fwf_kyzs == 0)
                {
                    bjrrxfMoneyIngnore += totalFwfMoney;
                }

                if (timeRule.i_xs_zdxf == 1)
                {
                    jrrxfMoney += totalRoomMoney;
                }
                if (timeRule.i_fwf_zdxf == 1)
                {
                    jrrxfMoney += totalFwfMoney;
                }
            }
            else
            {
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutFwfMoney += totalFwfMoney;
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutRoomMoney += totalRoomMoney;
            }
        }
        /// <summary>
        /// 加载商品列表
        /// </summary>
        public void LoadedDataList()
        {
            // PlaceOrderIng is set just before the window closes, so later calls do nothing once
            // this control has shut its window.
            if (PlaceOrderIng) return;

            // Must run first: it clears and refills the bill, hand and product lists that the
            // checks and assignments below read.
            GetIsrelationOrder();

            if (SellProductInfoList == null || SellProductInfoList.Count == 0)
            {
                MessageBoxHelper.ShowError("请添加房间");
                // GetWindow gives null when the control is not hosted in a window, and then
                // PlaceOrderIng stays false.
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    PlaceOrderIng = true;
                    window.Close();
                }
                return;
            }

            // Hands whose order was missing, suspended or already settled were removed by
            // GetIsrelationOrder, so this can be empty even when hands remain.
            if (m_billDatalist.Count == 0)
            {
                MessageBoxHelper.ShowError("请选择订单");
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    PlaceOrderIng = true;
                    window.Close();
                }
                return;
            }
            CreateBill();
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList = m_billDatalist;
            CurrentBillsNo = m_billDatalist[0].v_no;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_OrderDataModel = m_billDatalist[0];
            // The hand list is non-empty here because GetIsrelationOrder adds a hand each time it
            // adds a bill, which makes index 0 valid.
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_handInfoList = m_SelectHandInfoList;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataHandInfo = m_SelectHandInfoList[0];
            CurrentCommodityList = m_SellProductInfoModelList.Where(x => x.IsChecked).ToList();
            // Any setting value other than the two handled here leaves room money unreduced.
            string reducedType = GetDeviceSettingForKey(i_room_money_reduced_type);
            if (reducedType == "reduced_type_1")
            {
                CheckStartReducedRoomMoney();
            }
            else if (reducedType == "reduced_type_2")
            {
                CheckPlanBreakRoomMoney();
            }
        }

        /// <summary>
        /// 查询关联订单的数据
        /// </summary>
        private void GetIsrelationOrder()
        {
            // All three lists are rebuilt from scratch on every call.
            m_billDatalist.Clear();
            m_SelectHandInfoList.Clear();
            m_SellProductInfoModelList.Clear();
            ObservableCollection<ListHandModel> tmpHandListItems = new ObservableCollection<ListHandModel>();
            // This only ever sets the flag to true; this method never clears it.
            ListHandModel tmpListHandModel = SellProductInfoList.FirstOrDefault(x => x.HandData.v_dd_no == null);
            if (tmpListHandModel != null)
            {
                m_hasHandWithoutOrder = true;
            }

            foreach (ListHandModel item in SellProductInfoList)
            {
                if (item.IsCheckBox == true && item.HandData != null)
                {
                    var order_data = BillsManager.Instance.GetBillOrderDataModel(item.HandData.v_dd_no);
                    // Orders in the GuaDan or JieZhang status, or ones not found, are treated as
                    // unusable.
                    if (order_data != null && order_data.i_status != (int)BillsStatus.BillsStatusGuaDan && order_data.i_status != (int)BillsStatus.BillsStatusJieZhang)
                    {
                        m_billDatalist.Add(order_data);
                    }
                    else
                    {
                        // Queued rather than removed here, because removing from
                        // SellProductInfoList while the foreach enumerates it would throw
                        // InvalidOperationException.
                        tmpHandListItems.Add(item);
                        // Skips the total calculation below for the rejected hand.
                        continue;
                    }

                    WindowFoodAdd(item);
                    m_SelectHandInfoList.Add(item.HandData);
                    m_SellProductInfoModelList.AddRange(item.SellProductInfoModelList);
                }
                // Totals are computed for every hand that is not rejected, ticked or not. Example:
                // non-derate items 50 and 30, a derate item 10, RoomJfMoney 20 and fwfJfMoney 5.
                // That gives an original of 80, a discounted 70 and a TotalMoney of 105. ColorStr
                // shows 80.00, 70.00 and 25.
                decimal dataTotalMoney = item.SellProductInfoModelList.Where(x => !x.IsDerate).Sum(x => x.SumLastClacMoney);
                decimal dataTotveltaVexteMoney = dataTotalMoney - item.SellProductInfoModelList.Where(x => x.IsDerate).Sum(x => x.SumLastClacMoney);
                // Adds the room and service-fee charges to the non-derate sum only; derate items
                // are not subtracted from TotalMoney.
                item.TotalMoney = item.SellProductInfoModelList.Where(x => !x.IsDerate).Sum(x => x.SumLastClacMoney) + item.RoomJfMoney + item.fwfJfMoney;
                item.TotalMoney = Math.Round(item.TotalMoney, 2);
                item.ColorStr = $"原消费：{dataTotalMoney.ToString("f2")} 折后：{dataTotveltaVexteMoney.ToString("f2")} 商品费：{(item.RoomJfMoney + item.fwfJfMoney).ToString()}";
            }

            if (tmpHandListItems != null && tmpHandListItems.Count > 0)
            {
                foreach (ListHandModel listHand in tmpHandListItems)
                {
                    SellProductInfoList.Remove(listHand);
                }
            }

        }

        #endregion

        #region 按钮点击


        /// <summary>
        /// 更多按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMore_Click(object sender, RoutedEventArgs e)
        {
            // Sets m_runBuyGiftReduction before recalculating time money and reloading the selection.
            m_runBuyGiftReduction = true;
            CalTimeMoneyTotalData();
            RefreshSelectHandList();
            LoadedDataList();
            labHnadNo.Content = loadHandData();
            if (moreHandDalegate != null)
            {
                moreHandDalegate("更多手牌");
            }
        }

        /// <summary>
        /// 类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTypeChecked_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox btnSwith = sender as ZenrarenCheckBox;
            if (btnSwith == null || btnSwith.Tag == null)
            {
                return;
            }
            else
            {
                // The tag has to be a bill_prestore_item, and its v_bills_no selects the hand
                // whose order number matches.
                var prestore_data = btnSwith.Tag as bill_prestore_item;
                if (prestore_data == null)
                    return;
                ListHandModel listHandModel = SellProductInfoList.FirstOrDefault(x => x.HandData.v_dd_no == prestore_data.v_bills_no);
                if (listHandModel == null)
                    return;
                if (listHandModel.SellProductInfoModelList == null) return;

                //根据订单id优先获取数据
                if (!string.IsNullOrEmpty(prestore_data.v_trade_no))
                {
                    // When the prestore entry names a trade number, checking the product with that
                    // trade number ends the handler. The selection and delegate steps below are
                    // then skipped.
                    var tmpData = listHandModel.SellProductInfoModelList.FirstOrDefault(x => x.VTradeNo == prestore_data.v_trade_no);
                    if (tmpData != null)
                    {
                        tmpData.IsChecked = true;
                        return;
                    }
                }
                // i_item_list_type is a string here, so it is compared with the enum's integer
                // text.
                if (prestore_data.i_item_list_type == ((int)ListCommodityTypeEnum.addservice).ToString())
                {
                    var vodProductInfoModel = listHandModel.SellProductInfoModelList.FirstOrDefault(x => x.n_product_kind == (int)ProductKind.Vod);
                    if (vodProductInfoModel != null && !string.IsNullOrEmpty(vodProductInfoModel.VTradeNo))
                    {
                        // For an added service, the point item that shares the Vod product's trade
                        // number is checked instead, and the handler also stops there.
                        var point = listHandModel.SellProductInfoModelList.FirstOrDefault(x => x.VTradeNo == vodProductInfoModel.VTradeNo && x.I_item_list_type == (int)ListCommodityTypeEnum.point);
                        if (point != null)
                        {
                            point.IsChecked = true;
                            return;
                        }
                    }
                }
                var tmpShowProductListItems = listHandModel.SellProductInfoModelList;
                var tmpDataItem = tmpShowProductListItems.Where(x => x.IsChecked);
                // Where never returns null, so only the count test matters. With nothing checked,
                // the hand's list is left untouched.
                if (tmpDataItem == null || tmpDataItem.Count() == 0)
                {
                    return;
                }
                // Taken before the collection is replaced, so it still holds the unchecked items
                // that the loop below matches against.
                var tradeNoItem = tmpShowProductListItems.Where(x => !x.IsChecked).ToList();
                // The hand's list now keeps only the checked items.
                listHandModel.SellProductInfoModelList = new ObservableCollection<SellProductInfoModel>(tmpShowProductListItems.Where(x => x.IsChecked));
                //重置折扣数据
                listHandModel.SellProductInfoModelList.Where(x => !x.IsChecked).ToList().ForEach(x =>
                {
                    x.PerDerate = 0;
                    x.IsDerate = false;
                    x.IsHoldDerate = false;

                });
                //获取关联商品
                if (tradeNoItem != null && tradeNoItem.Count > 0)
                {
                    foreach (var item in tradeNoItem)
                    {
                        // A kept point item that shares a trade number with a dropped item is
                        // marked derate and ZD-service, unless it is already derate.
                        var tmpOrderData = listHandModel.SellProductInfoModelList.FirstOrDefault(x => x.VTradeNo == item.VTradeNo && x.I_item_list_type == (int)ListCommodityTypeEnum.point);
                        if (tmpOrderData != null && !tmpOrderData.IsDerate)
                        {
                            tmpOrderData.IsDerate = true;
                            tmpOrderData.IsZDServerItem = true;
                        }
                    }
                }
                // The handler returns when no item in the hand's original list equals the tag
                // taken as a SellProductInfoModel.
                var selectProductInfo = tmpShowProductListItems.FirstOrDefault(x => x == btnSwith.Tag as SellProductInfoModel);
                if (selectProductInfo == null)
                    return;
                m_runBuyGiftReduction = true;
                // For commodity, add-service and pack items, the selected item stays checked and
                // every other item in the hand is unchecked. Other item types keep their check
                // states.
                switch (selectProductInfo.I_item_list_type)
                {
                    case (int)ListCommodityTypeEnum.commodity:
                        listHandModel.SellProductInfoModelList.Where(x => x != selectProductInfo).ToList().ForEach(x => { x.IsChecked = false; });
                        break;

                    case (int)ListCommodityTypeEnum.addservice:
                        listHandModel.SellProductInfoModelList.Where(x => x != selectProductInfo).ToList().ForEach(x => { x.IsChecked = false; });
                        break;
                    case (int)ListCommodityTypeEnum.pack:
                        listHandModel.SellProductInfoModelList.Where(x => x != selectProductInfo).ToList().ForEach(x => { x.IsChecked = false; });
                        break;
                    default:
                        break;
                }

                // Copies the check states back to the combined product list, matching items with
                // ==.
                foreach (SellProductInfoModel item in m_SellProductInfoModelList)
                {
                    var tmpproductInfoItem = listHandModel.SellProductInfoModelList.FirstOrDefault(x => x == item);
                    if (tmpproductInfoItem != null)
                    {
                        item.IsChecked = tmpproductInfoItem.IsChecked;
                    }
                }
                // Drops from the current commodity list every item that has been unchecked on the
                // shared objects.
                CurrentCommodityList = CurrentCommodityList.Where(x => x.IsChecked).ToList();
                if (delegateChangeCheckoutItem != null)
                {
                    delegateChangeCheckoutItem();
                }
            }
        }
        #endregion
    }
}
