/*
 * Handles the skip-deduction, room/table consumption and reload actions for the checkout product
 * list control. The skip handler reads the prestore item bound to the clicked button and runs it
 * through permission and status checks. After a confirmation and a log entry, it reverses the
 * item, or all flagged overtime items of the bill, through ItemsComManager. It then recalculates
 * the hand or room/table balance and reloads this control, and other hand controls through
 * moreHandDalegate. The consumption handler opens the room/table consumption window for the
 * selected group and reloads the same way.
 */
using GarviTro.BLL.SystemManagement;
namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    using BillsManager = GarviTro.BLL.BillsManagement.BillsManager;
    using CheckoutManager2 = VeltaVia.Modules.CheckoutManager.CheckoutManager;
    using OperateShowManager = VeltaVia.Modules.OperateShow.OperateShowManager;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;

    using GarviTro;
    using VeltaVia.Modules;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Modules.LogManager;

    using ElmeVia.Models.Model;
    using ElmeVia.Modules.CheckoutManager;
    using ElmeVia.Modules.HandManagers;
    using ElmeVia.Modules.ItemsManager;
    using ElmeVia.Modules.ParameterSetting;

    public partial class Checkout_NewHandProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSkipDeduct_Click(object e, RoutedEventArgs i)
        {
            Button button = e as Button;

            // Clicks from anything but a button with a Tag end silently, before any permission
            // check or message.
            if (button == null)
            {
                return;
            }

            if (button.Tag == null)
            {
                return;
            }

            if (false == VeltaVia.Modules.Authority.AuthorityChecker.CheckSpecialAuthority(Constants.消费退单))
            {
                return;
            }
            // The guards below run in order and only the first failing one shows its message.
            var item = button.Tag as bill_prestore_item;

            if (item == null)
            {
                MessageBoxHelper.ShowError("未找到该预存单，消账失败", "Tip");
                return;
            }

            // An operation status of 0 means the item is already charged; status 1 (trial),
            // reservation orders (i_ydc 2), room charges, items with a trade number and
            // transferred items (pay status 1) are refused in turn.
            if (item.i_op_status == 0)//已划账
            {
                MessageBoxHelper.ShowTip("已划账，无法对该项目消账", "Tip");
                return;
            }

            if (item.i_status == 1)
            {
                MessageBoxHelper.ShowTip("已试算，无法进行消账", "Tip");
                return;
            }

            if (item.i_ydc == 2)
            {
                MessageBoxHelper.ShowTip("该订单为预定单，无法消账", "Tip");
                return;
            }

            if (item.i_item_list_type == EnumItemListType.YC_Room)
            {
                MessageBoxHelper.ShowTip("房费需下午12点后才可跳过消账", "Tip");
                return;
            }

            if (false == string.IsNullOrEmpty(item.v_trade_no))
            {
                MessageBoxHelper.ShowTip("收款单不可消账", "Tip");
                return;
            }


            if (item.i_pay_status == 1)
            {
                MessageBoxHelper.ShowTip("已挂转，无法消账", "Tip");
                return;
            }

            var sn = MessageBoxHelper.ShowDialog("是否跳过【" + item.v_item_name + "】的消账", "Tip");

            if (sn == false)
            {
                return;
            }

            // A failed log write is swallowed so it cannot stop the skip itself.
            try
            {
                string message = string.Format("操作员[{0}-工号：{1}]修改了单号为【{2}】的单据，跳过了该项目扣款",
                    PublicVariables.CurrentUser.v_name,
                    PublicVariables.CurrentUser.v_no,
                    item.v_bills_no);

                SystemLogger.InsertLoggerToSystem("手牌-划账跳过单项", message, 0);
            }
            catch
            {

            }

            #region 如果是购物项目，将对应的组合外侧项目取消

            // Applies only to commodity items with no stored key; the item is added through
            // BillsManager before its group is updated.
            if (item.pk <= 0 && item.i_item_list_type == EnumItemListType.Commodity)
            {
                BillsManager.Instance.AddPrestoreItem(item);
                // Finds the product group holding the model whose PrestoreItem is this exact item
                // instance.
                SelectProductInfoData = this.SellProductInfoList.FirstOrDefault(p => p.SellProductInfoModelList.Contains(p.SellProductInfoModelList.FirstOrDefault(e1 => e1.PrestoreItem == item)));
                if (SelectProductInfoData != null)
                {
                    // Only unchecked items that are not in trial checkout are renamed and saved.
                    List<bill_prestore_item> prestores = SelectProductInfoData.SellProductInfoModelList.Where(m => m.Status != PrestoreStatus.TrialCheckout && m.IsChecked == false).Select(p => p.PrestoreItem).ToList();
                    if (prestores != null && prestores.Count > 0)
                    {
                        foreach (var itemm in prestores)
                        {
                            // The Contains test keeps the combination tag from being prefixed
                            // twice when the same group is skipped again.
                            if (false == itemm.v_item_name.Contains(HandlerSetting.PublicTag_For_Item_In_Combins))
                            {
                                itemm.v_item_name = HandlerSetting.PublicTag_For_Item_In_Combins + itemm.v_item_name;
                            }
                            BillsManager.Instance.UpdatePrestoreItem(itemm);
                        }
                    }
                }
            }
            #endregion

            //--刷新数据库中的预存单缓存
            bill_prestore_item itemswitch = BillsManager.Instance.GetPrestoreItemModel(item.pk);
            // The item is re-read by pk; if no record comes back, the skip stops here with an
            // error and nothing is reversed.
            if (itemswitch == null)
            {
                MessageBoxHelper.ShowError("跳过消账失败", "Tip");
                return;
            }

            if (item.i_item_list_type == EnumItemListType.YC_OverTime)
            {
                string taskjxz = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_merge_overitem);
                // With the merge setting "1", every overtime item of the bill whose v1 carries the
                // room-overtime flag is reversed at its own amount, not just the clicked one.
                if (taskjxz == "1")//是，合并消账的项目
                {
                    List<bill_prestore_item> olist1 = BillsManager.Instance.GetPrestoreItemsDDModelForOberTimeItem(item.v_bills_no);
                    if (olist1 != null && olist1.Count > 0)
                    {
                        olist1 = olist1.Where(a => a.v1 != null && a.v1.Contains(HandlerSetting.PublicTag_For_Flag_Of_RoomOverTime)).ToList();
                        if (olist1 != null && olist1.Count > 0)
                        {
                            foreach (var s in olist1)
                            {
                                ItemsComManager.Instance.tuiPrestoreItem((decimal)s.f_amount, s, null);
                            }
                        }
                    }
                }
                else
                {
                    // The reversal uses the reloaded record but takes the amount from the
                    // in-memory item.
                    ItemsComManager.Instance.tuiPrestoreItem((decimal)item.f_amount, itemswitch, null);
                }
            }
            else
            {
                ItemsComManager.Instance.tuiPrestoreItem((decimal)item.f_amount, itemswitch, null);
            }


            /***************************刷新单据界面的余额*****************************************/
            if (CheckoutManager2.m_DataHandInfo != null)
            {
                // In hand mode only the first hand whose v_dd_no matches the bill number is
                // recalculated; with neither hand nor room/table data, no balance is recalculated.
                foreach (var info in CheckoutManager2.m_handInfoList)
                {
                    if (info.v_dd_no == item.v_bills_no)
                    {
                        ItemsComManager.Instance.calculateHandBillMoeny(info);
                        break;
                    }
                }
            }
            else if (CheckoutManager2.m_DataRoomTable != null)
            {
                ItemsComManager.Instance.calculateRoomBillMoeny(CheckoutManager2.m_DataRoomTable);
            }
            // The local refresh runs before other hand controls are told to reload the shared
            // data.
            this.MassiveAction();
            this.loadDataControl();
            if (moreHandDalegate != null)
            {
                moreHandDalegate(FrontOfficeParameterSetting.ReloadPublicData);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnRoomTableConsumption_Click(object e, RoutedEventArgs i)
        {
            var listbtn = e as Button;

            if (listbtn == null)
            {
                return;
            }

            if (listbtn.Tag == null)
            {
                return;
            }

            // The Tag is matched by reference against SellProductInfoList, so it must be one of
            // the list's own entries.
            SelectProductInfoData = SellProductInfoList.FirstOrDefault(e1 => e1 == listbtn.Tag);
            if (SelectProductInfoData == null)
            {
                return;
            }

            var window = System.Windows.Window.GetWindow(this);
            // Opened in check mode for the group's hand data, with this control's window as owner.
            OperateShowManager.showRoomTableConsumptionWindow(SelectProductInfoData.HandData, null,null, PatternType.Check, true, window);

            //--刷新数据库中的预存单缓存
            this.MassiveAction();
            this.loadDataControl();
            if (moreHandDalegate != null)
            {
                moreHandDalegate(FrontOfficeParameterSetting.ReloadPublicData);
            }
        }

        /// <summary>
        /// 清空所有的代理项，不然会出现委托多次调用原控件的问题
        /// </summary>
        public void ClearDelegate()
        {
            // With both delegates null, the skip and consumption handlers leave out the
            // notification step because each checks for null first.
            this.moreHandDalegate = null;
            this.delegateChangeCheckoutItem = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadData()
        {
            // Unlike the click handlers, this reload runs neither MassiveAction nor the
            // notification delegate.
            loadDataControl();
        }
    }
}
