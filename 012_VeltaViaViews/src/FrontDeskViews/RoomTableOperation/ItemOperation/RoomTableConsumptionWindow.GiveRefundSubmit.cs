/*
 * Handles the consumption window's give, cancel-give and refund actions on the selected prestore
 * item, the remembered dish key after a grid click, the on-screen count and money totals, and
 * final submission. Each item action checks the selection, runs a validation call, asks for
 * confirmation, and for quantities above one takes a count from ItemReturnCountWindow before
 * handing the change to ItemsComManager or BillsManager. After that it refreshes the totals and
 * the bill template. Submission gathers the consumed items, lets staff distribution be confirmed
 * or rolled back, prints receipts for punch items, recalculates the bill money and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ItemsManager;
using QuaviNex.Common;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;
using VeltaVia.Views.FrontDeskViews.Checkout.Recheckout;
using VeltaVia.Modules.EmpManage;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.OperateShow;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// RoomTableConsumptionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableConsumptionWindow : WindowBase
    {
        //账单关联商品信息
        #region 账单关联商品列表操作

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GiveOrCancelGiveSelectedItem()
        {
            // Filled by IsGiveItemMessage with the reason shown when the item may not be given or
            // un-given.
            string message = "";
            // A selected row without its underlying bill record is treated the same as no
            // selection.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(47776), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
            else if (!ItemsComManager.IsGiveItemMessage(PrestoreItemSelect.BillPrestoreItem, out message, false))
            {
                // Validation failed, so nothing changes and no refresh runs.
                MessageBoxHelper.Show(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
            else
            {
                //赠送
                if (PrestoreItemSelect.BillPrestoreItem.i_status == 2)
                {
                    // Status 2 leads to cancelling the give and status 0 to giving; any other
                    // status goes straight to the refresh steps below.
                    CancelGiveSelectedItem();
                }
                else if (PrestoreItemSelect.BillPrestoreItem.i_status == 0)
                {
                    GiveSelectedItem();
                }
                // The refresh steps run even when the user declined the confirm dialog inside
                // GiveSelectedItem or CancelGiveSelectedItem, so the labels and template are
                // redrawn either way.
                if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
                {
                    RefreshConsumptionMoney();
                }
                //更新数量合计
                RefreshCountAndTotal();
                // Redraws the bill product template after the item list has changed.
                TemplateBillProduct();
            }
        }
        /// <summary>
        /// 赠送物品
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GiveSelectedItem()
        {
            // Threshold above which the user is asked how many units to give; a single unit is
            // given without the count dialog.
            int singleAmount = 1;
            if (!MessageBoxHelper.Confirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48672), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122)))
            {
                return;
            }

            // By default the whole quantity is given; for example, an amount of 1 skips the dialog
            // and gives 1.
            decimal giveAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;

            // For example, an amount of 3 opens the count dialog with 3 as the old count, and an
            // entry of 2 gives 2 units.
            if (PrestoreItemSelect.BillPrestoreItem.f_amount > singleAmount)
            {
                ItemReturnCountWindow countWindow = new ItemReturnCountWindow()
                {
                    m_OldCount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value,
                    m_InputType = 1,
                };
                // ShowDialog blocks until the count window closes, so m_InputCount is final when
                // it is read below.
                countWindow.ShowDialog();

                // UInt16.MinValue is zero, so an entry of zero or less (such as closing the dialog
                // without a count) gives nothing.
                if (countWindow.m_InputCount <= UInt16.MinValue)
                {
                    return;
                }

                giveAmount = countWindow.m_InputCount;
            }

            // ItemsComManager applies the give for the chosen quantity to the selected bill
            // record.
            ItemsComManager.Instance.zengSongItemInfo(giveAmount, PrestoreItemSelect.BillPrestoreItem);
        }
        /// <summary>
        /// 取消赠送
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelGiveSelectedItem()
        {
            bool updated = false;
            if (!MessageBoxHelper.Confirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48690), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122)))
            {
                return;
            }

            // Resets the status to 0, the same value GiveOrCancelGiveSelectedItem checks before
            // calling GiveSelectedItem.
            PrestoreItemSelect.BillPrestoreItem.i_status = 0;
            // Recomputes the line total from the view model's amount and modified price. For
            // example, 2 × 15.00 restores a total of 30.00.
            PrestoreItemSelect.BillPrestoreItem.f_total_money = PrestoreItemSelect.ItemAmount * PrestoreItemSelect.ItemModifyPrice;
            // Removes the marker text from the item name; names without it are left unchanged.
            PrestoreItemSelect.BillPrestoreItem.v_item_name = PrestoreItemSelect.BillPrestoreItem.v_item_name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(47038), "");

            // The view model below is only synced when the database update reports success.
            updated = BillsManager.Instance.UpdatePrestoreItem(PrestoreItemSelect.BillPrestoreItem);
            if (updated)
            {
                // For items of this list type, related prestore items that are still in status 2
                // are reverted as well.
                if (PrestoreItemSelect.BillPrestoreItem.i_item_list_type == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
                {
                    // 是关联预存项目 is the filter that picks the related entries from the current list.
                    List<PrestoreItemModel> relatedItems = PrestoreItemList.Where(是关联预存项目).ToList();
                    if (relatedItems != null && relatedItems.Count > UInt16.MinValue)
                    {
                        foreach (PrestoreItemModel itemM in relatedItems)
                        {
                            // Only related entries in status 2 are touched; entries in any other
                            // status keep their state and name.
                            if (itemM.BillPrestoreItem.i_status == 2)
                            {
                                itemM.BillPrestoreItem.i_status = 0;
                                // Updates the displayed name and the record name in one
                                // assignment, so the grid and the record stay in step.
                                itemM.ItemName = itemM.BillPrestoreItem.v_item_name = itemM.BillPrestoreItem.v_item_name.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(47038), "");
                                BillsManager.Instance.UpdatePrestoreItem(itemM.BillPrestoreItem);
                            }
                        }
                    }
                }

                // Copies the stored name and total back to the row so the grid shows the reverted
                // values.
                PrestoreItemSelect.ItemName = PrestoreItemSelect.BillPrestoreItem.v_item_name;
                PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;
            }

        }
        /// <summary>
        /// 购物时 退单商品
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefundSelectedItem()
        {
            //退货  商品数量为1  时，则不退单数量  直接退单
            int singleAmount = 1;
            // Same selection guard and message as the give path.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(47776), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
            else
            {
                string message = "";
                // IsRefundPrestoreItemMessage decides whether a refund is allowed and fills the
                // message when it is not.
                if (!ItemsComManager.IsRefundPrestoreItemMessage(PrestoreItemSelect.BillPrestoreItem, out message, false))
                {
                    MessageBoxHelper.Show(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                }
                else
                {
                    if (!MessageBoxHelper.Confirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48722), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122)))
                    {
                        return;
                    }
                    // Items with a trade number need a second confirmation, and OperateShowManager
                    // must accept the deletion before the refund can continue.
                    if (!string.IsNullOrEmpty(PrestoreItemSelect.BillPrestoreItem.v_trade_no))
                    {
                        if (!MessageBoxHelper.Confirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48736), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122)))
                        {
                            return;
                        }

                        // A false result from the delete window stops the refund with no further
                        // change.
                        if (!OperateShowManager.dJQZXHXDeleteWindow(PrestoreItemSelect.BillPrestoreItem.v_trade_no, this))
                        {
                            return;
                        }
                        // Reloads the record by primary key, because the deletion may have changed
                        // it in the database.
                        PrestoreItemSelect.BillPrestoreItem = BillsManager.Instance.GetPrestoreItemModel(PrestoreItemSelect.BillPrestoreItem.pk);
                        // A record that cannot be reloaded stops the refund after showing a
                        // message.
                        if (PrestoreItemSelect.BillPrestoreItem == null)
                        {
                            MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48778), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                            return;
                        }

                        // Syncs the row's price and total from the reloaded record before the
                        // refund amount is chosen.
                        PrestoreItemSelect.ItemModifyPrice = PrestoreItemSelect.BillPrestoreItem.f_member_price.Value;
                        PrestoreItemSelect.ItemTotalPrice = PrestoreItemSelect.BillPrestoreItem.f_total_money.Value;
                    }
                    // This system parameter, read from the database, chooses which manager
                    // performs the refund below.
                    string backClockHint = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.i_back_clock_hint);

                    // Defaults to refunding the whole quantity; a single unit is refunded without
                    // asking for a count.
                    decimal refundAmount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value;
                    //退货  商品数量为1  时，则不退单数量  直接退单

                    if (PrestoreItemSelect.BillPrestoreItem.f_amount > singleAmount)
                    {
                        ItemReturnCountWindow countWindow = new ItemReturnCountWindow()
                        {
                            m_OldCount = PrestoreItemSelect.BillPrestoreItem.f_amount.Value,
                        };
                        countWindow.ShowDialog();

                        // The entered count is assigned before it is checked, but the return below
                        // prevents any refund with a zero or negative count.
                        refundAmount = countWindow.m_InputCount;

                        if (countWindow.m_InputCount <= UInt16.MinValue)
                        {
                            return;
                        }
                    }
                    // When the parameter equals this value ItemsComNewManager handles the refund;
                    // otherwise ItemsComManager does, with the same arguments including
                    // Other_MemberInfo.
                    if (backClockHint == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684))
                    {
                        ItemsComNewManager.Instance.tuiPrestoreItem(refundAmount, PrestoreItemSelect.BillPrestoreItem, Other_MemberInfo);
                    }
                    else
                    {
                        ItemsComManager.Instance.tuiPrestoreItem(refundAmount, PrestoreItemSelect.BillPrestoreItem, Other_MemberInfo);
                    }
                    // Consumption money is refreshed only when the record's op status is non-zero;
                    // the counts and template are refreshed in every case.
                    if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
                    {
                        RefreshConsumptionMoney();
                    }

                    //更新数量合计
                    RefreshCountAndTotal();
                    TemplateBillProduct();
                }

            }
        }

        #endregion

        #region 商品消费列表操作

        /// <summary>
        /// Reacts to a mouse press on the consumption grid and records the dish key only when the
        /// press landed inside a data cell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ConsumptionGrid_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost visual element that was hit, such as a TextBlock
            // inside a cell.
            DependencyObject source = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree until it reaches a cell, a column header or the root, where
            // GetParent returns null.
            while ((source != null) && !(source is DataGridCell) && !(source is DataGridColumnHeader))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            // Header clicks and clicks outside any cell end here without recording a key.
            if ((source != null) && source is DataGridCell)
            {
                RememberSelectedDishesKey();
            }
        }

        /// <summary>
        /// 记下点中的消费项目的菜品键（按下时选中行还没改变，等选中改变后再记）
        /// </summary>
        void RememberSelectedDishesKey()
        {
            // The Dispatcher queues the read at Input priority, so it runs after the grid has
            // processed the press and moved PrestoreItemSelect to the clicked row.
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
            {
                if (PrestoreItemSelect != null && PrestoreItemSelect.BillPrestoreItem != null)
                {
                    m_SelectedDishesKey = PrestoreItemSelect.BillPrestoreItem.v_dishes_key;
                }
            }));
        }

        #endregion

        #region  数量金额合计
        /// <summary>
        /// 更新数量合计
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RefreshCountAndTotal()
        {
            try
            {
                decimal totalCount = 0;
                // With a null or empty list both labels are set to the same fixed text and no sums
                // are calculated.
                if (PrestoreItemList == null || PrestoreItemList.Count == 0)
                {
                    labelTotalMoney.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226);
                    labelCount.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226);
                    return;
                }
                foreach (PrestoreItemModel item in PrestoreItemList)
                {
                    // Items of this list type are left out of the quantity count but still add to
                    // the money total below; items with zero or negative amounts are also left out
                    // of the count.
                    if (item.BillPrestoreItem.i_item_list_type == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(7284))
                    {
                        continue; ;
                    }
                    else if (item.ItemAmount > 0)
                    {
                        totalCount += item.ItemAmount;
                    }
                }
                // The money total sums ItemTotalPrice over every item, because the Where filter
                // keeps all of them. Both labels are formatted with the same format string, and
                // any exception in this method is swallowed, which leaves the labels unchanged.
                labelTotalMoney.Content = PrestoreItemList.Where(t => true).Sum(q => q.ItemTotalPrice).ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226));
                labelCount.Content = totalCount.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226));
            }
            catch { }
        }

        #endregion

        #region 关闭事件

        /// <summary>
        /// Submits the consumption: it validates, confirms staff distribution, prints tickets for
        /// punch items, updates the trend sheet and second screen, recalculates bill money and
        /// closes the window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            // CheckoutManager can stop the submission for the current room or hand card before any
            // state changes.
            if (!CheckoutManager.judgeConsumptionContinue(m_CurrentRoomModel, base_hand_info_model, patternType))
            {
                return;
            }

            // The flag is set before the empty-list check, so it stays set even when the
            // submission stops there.
            m_submitStarted = true;
            // Collects the current consumption items; a null or empty result shows a message and
            // stops.
            List<bill_prestore_item> consumeItems = GetPrestoreItems(0, false);
            if (consumeItems == null || consumeItems.Count == UInt16.MinValue)
            {
                MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48794), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }

            string distributionMessage = "";
            List<ServerWordStaffInfo> staffInfos;
            // Tries to assign staff to the order items. If the user then rejects the shown
            // distribution, resetPlaceOrderItem undoes it with the same staff list and items and
            // the submission stops.
            bool distributed = ClockRowRulesManagment.placeOrderItemDistribution(consumeItems, out staffInfos, out distributionMessage);
            if (distributed)
            {
                distributed = MessageBoxHelper.Confirm(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48814) + distributionMessage + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48830), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                if (!distributed)
                {
                    ClockRowRulesManagment.resetPlaceOrderItem(staffInfos, consumeItems);
                    return;
                }
            }
            //提交工单
            List<bill_prestore_item> orderList = consumeItems.Where(misc => "1".Equals(misc.i_is_punch)).ToList();
            // Tickets are printed only when at least one item has i_is_punch equal to "1".
            if (orderList != null && orderList.Count() > 0)
            {
                // In room-hand pattern with input-decide mode, punch items are grouped by bill
                // number and each group is printed separately.
                if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.inputDecide)
                {
                    // For example, punch items from bills A and B give two groups, and each group
                    // gets its own receipt and category ticket.
                    var billGroups = orderList.GroupBy(bill => bill.v_bills_no).Select(group => new { ddno = group.Key, items = group.ToList() }).ToList();
                    if (billGroups != null && billGroups.Count() > 0)
                    {
                        foreach (var anoGroups in billGroups)
                        {
                            Dictionary<string, object> printData = new Dictionary<string, object>();
                            printData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48864), anoGroups.ddno);
                            printData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48876), anoGroups.items);
                            PrintManager.BeAlonePrint(JsonHelper.ToJson(printData));
                            //分类打印小票
                            PrintManager.GoodTypePrint(JsonHelper.ToJson(printData));

                            Dictionary<string, object> clockPrintData = new Dictionary<string, object>();
                            clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(39990), anoGroups.ddno);
                            // The clock ticket data for each group carries the whole punch list,
                            // not only that group's items.
                            clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48912), orderList);
                            clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48940), false);
                            clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48962), true);
                            PrintManager.FrontUpClockPrint(JsonHelper.ToJson(clockPrintData));
                        }
                    }
                }
                else
                {
                    // In the other mode a single bill number from GetDDNo covers the print.
                    string billNo = GetDDNo();
                    Dictionary<string, object> printData = new Dictionary<string, object>();
                    printData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48864), billNo);
                    // Here the receipt data lists every consumed item, while the clock ticket
                    // below lists only the punch items.
                    printData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48876), consumeItems);
                    PrintManager.BeAlonePrint(JsonHelper.ToJson(printData));
                    //分类打印小票
                    PrintManager.GoodTypePrint(JsonHelper.ToJson(printData));

                    Dictionary<string, object> clockPrintData = new Dictionary<string, object>();
                    clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(39990), billNo);
                    clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48912), orderList);
                    clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48940), false);
                    clockPrintData.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(48962), true);
                    PrintManager.FrontUpClockPrint(JsonHelper.ToJson(clockPrintData));
                }
            }
            // Runs whether or not any tickets were printed.
            InitTrendSheet(consumeItems);

            DoubleScreenManager.ShowDoubleScreenView();

            // Bill money is recalculated for every hand card in the list in room-hand input-decide
            // mode; otherwise for the current hand card, or for the room when there is no hand
            // card. Exceptions are swallowed, so the window closes anyway.
            try
            {
                if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.RooomHandPattern && patternType == PatternType.inputDecide)
                {
                    if (m_HandModelsList != null && m_HandModelsList.Count > UInt16.MinValue)
                    {
                        foreach (base_hand_info item in m_HandModelsList)
                        {
                            ItemsComManager.Instance.calculateHandBillMoeny(item);
                        }
                    }
                }
                else
                {
                    //计算当前手牌费用
                    if (base_hand_info_model != null)
                    {
                        ItemsComManager.Instance.calculateHandBillMoeny(base_hand_info_model);
                    }
                    else
                    {
                        // With neither a hand card nor a room, no bill money is recalculated.
                        if (m_CurrentRoomModel != null)
                        {
                            ItemsComManager.Instance.calculateRoomBillMoeny(m_CurrentRoomModel);
                        }
                    }
                }
            }
            catch { }
            //退出窗体
            this.Close();
        }

        #endregion
    }
}
