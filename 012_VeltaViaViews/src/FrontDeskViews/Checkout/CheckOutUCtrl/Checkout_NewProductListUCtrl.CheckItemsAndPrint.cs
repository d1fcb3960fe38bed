/*
 * Handles selecting rows and printing the bill in the checkout product list. LoadShowSelect
 * decides whether the partial-checkout controls appear. The select-all and reverse-select handlers
 * change IsChecked on rows of SellProductInfoList and spread a row's state to related rows through
 * Guid and RelevanceGuid. They then copy every state onto CommodityManger.CurrentCommodityList by
 * L_id and rebuild SellProductInfoList from that list, so the shared commodity list carries the
 * result. PrintList packs the bill number, room and order numbers, member data and the commodity
 * list into a dictionary, serializes it to JSON and sends it to PrintManager.PrintBillAdvance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using QuaviNex.Common;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Checkout_ProductListUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        public void LoadShowSelect()
        {
            // IsCheckedAllItem is set to true on every path, the early returns included.
            IsCheckedAllItem = true;

            //预消费没有订单号，也没有房间号
            if (CheckoutManager.m_DataHandInfo == null && CheckoutManager.m_DataRoomTable == null)
            {
                // With neither a hand record nor a room table, the whole button grid is hidden and
                // partCheckoutPanel is not touched.
                this.GridBtn.Visibility = Visibility.Collapsed;
                return;
            }

            //如果有房间多选，则不显示部分结账
            if (CheckoutManager.m_roomInfoList != null && CheckoutManager.m_roomInfoList.Count > 1)
            {
                // With more than one room, the method returns without touching partCheckoutPanel,
                // so the panel keeps whatever visibility it already had.
                return;
            }

            //参数1. 是否部分结账：0）整单结账 1）部分结账
            //部分结账开关
            int i_show_part_checkout = DataExtensions.ConvertStringToInt(FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_part_checkout));

            // The panel shows only when the device setting converts to exactly 1 and the list has
            // at least one row. Any other value, or an empty list, hides it.
            if (i_show_part_checkout == 1 && SellProductInfoList.Count > 0)
            {
                this.partCheckoutPanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.partCheckoutPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Every row still open to choice takes the current IsCheckedAllItem value. Rows that
        /// already carry a VTradeNo are forced to checked whatever that value is.
        /// </summary>
        private void LoadAllCheckItem(object sender, RoutedEventArgs e)
        {
            //全选，所有项目选中，有线上账户并且不是自助的不选中
            foreach (SellProductInfoModel item in SellProductInfoList)
            {

                //已经部分结账过了
                if (!String.IsNullOrEmpty(item.VTradeNo))
                {
                    // A row with a trade number belongs to an earlier partial checkout, so it
                    // stays checked and can't be cleared here.
                    item.IsChecked = true;
                    continue;
                }

                //房租下面的消费明细，母单没有支付过线上账户，则子单置为不可选
                if (item.I_item_list_type == 2)
                {
                    //找房租，房租是不可选，房租是一次过，下面的消费明细依赖于房租的选中状态
                    SellProductInfoModel roomModel = SellProductInfoList.FirstOrDefault(x => x.VTradeNo == item.VTradeNo && x.I_item_list_type == 0);

                    //已经部分结账过了
                    if (roomModel != null && !String.IsNullOrEmpty(roomModel.VTradeNo))
                    {
                        item.IsChecked = true;
                        continue;
                    }
                }

                // Example: with IsCheckedAllItem false and rows [VTradeNo "T1", VTradeNo empty],
                // the first stays checked and the second is cleared.
                item.IsChecked = IsCheckedAllItem;

            }

            // States are written back to the shared commodity list by L_id. Commodity rows with no
            // matching L_id keep their previous state.
            foreach (SellProductInfoModel cItem in CommodityManger.CurrentCommodityList)
            {
                SellProductInfoModel sItem = SellProductInfoList.FirstOrDefault(x => x.L_id == cItem.L_id);
                if (sItem != null)
                {
                    cItem.IsChecked = sItem.IsChecked;
                }
            }

            // Rebuilding from CurrentCommodityList makes the bound collection match the shared
            // list, including rows that were missing from SellProductInfoList.
            SellProductInfoList = new ObservableCollection<SellProductInfoModel>(CommodityManger.CurrentCommodityList);

            // Notifies the owner that the selection changed; an empty string is the only argument
            // passed.
            delegateSelectCheckoutItem?.Invoke("");
        }

        /// <summary>
        /// Works in four steps around SelectSellProductInfo: guards, narrowing the list when
        /// anything is checked, spreading the selected row's state to related rows, then write-back
        /// and resetting IsCheckedAllItem.
        /// </summary>
        private void LoadReverseCheckItem(object sender, RoutedEventArgs e)
        {
            // Without a selected row there is nothing to spread, and the helper predicates below
            // would dereference null.
            if (SelectSellProductInfo == null)
            {
                return;
            }

            //已经部分结账过了
            if (!String.IsNullOrEmpty(SelectSellProductInfo.VTradeNo))
            {
                // A row already paid in a partial checkout is forced back to checked, and nothing
                // else runs.
                SelectSellProductInfo.IsChecked = true;
                return;
            }

            //房租下面的消费明细，母单没有支付过线上账户，则子单置为不可选
            if (SelectSellProductInfo.I_item_list_type == 2)
            {
                //找房租，房租是不可选，房租是一次过，下面的消费明细依赖于房租的选中状态
                SellProductInfoModel roomModel = SellProductInfoList.FirstOrDefault(IsParentOfSelected);

                //已经部分结账过了
                if (roomModel != null && !String.IsNullOrEmpty(roomModel.VTradeNo))
                {
                    // A type-2 row whose parent has a VTradeNo is locked the same way. The parent
                    // is the row whose Guid equals the selected row's RelevanceGuid.
                    SelectSellProductInfo.IsChecked = true;
                    return;
                }
            }

            // Only when some row is checked: the checked rows are snapshotted first, because the
            // list is then replaced by only those rows that are neither IsZDServerItem nor carry a
            // VTradeNo.
            if (SellProductInfoList.Where(x => x.IsChecked == true).Count() > 0)
            {

                //反选之前
                //已经选中项
                List<SellProductInfoModel> oldCheckedList = (SellProductInfoList.Where(x => x.IsChecked == true)).ToList();

                //未指定为线下项目 且 不是已经部分结账过的项目
                SellProductInfoList = new ObservableCollection<SellProductInfoModel>(
                    SellProductInfoList
                    .Where(x => x.IsZDServerItem == false && String.IsNullOrEmpty(x.VTradeNo))
                    );

                if (oldCheckedList != null && oldCheckedList.Count > 0)
                { 
                foreach (var oldCheckedItem in oldCheckedList)
                {
                        var newItem = SellProductInfoList.FirstOrDefault(x => x.L_id == oldCheckedItem.L_id);

                        // Each previously checked row that survived the filter and was not yet
                        // IsDerate gets both IsDerate and IsZDServerItem set, so the filter drops
                        // it on a later pass.
                        if (newItem != null && newItem.IsDerate == false)
                        {
                            newItem.IsDerate = true;
                            newItem.IsZDServerItem = true;
                        }
                    }
                }

                //把线上标记上去
                (SellProductInfoList.Where(x => x.PaymentList != null && !x.PaymentList.Contains(CommodityManger.Base_Payment_On))).ToList().ForEach(x => x.PaymentList.Add(CommodityManger.Base_Payment_On));

                // Before this flag is raised, every remaining row with a non-null PaymentList gets
                // Base_Payment_On added, once only. The flag is set only on this branch.
                m_runBuyGiftReduction = true;
            }

            ///反选底层之前，当前商品信息列表已经反选状态
            ///比如：全选所有的商品，按一下反选，所有的商品全部变为不选中
            ///继续反选：如果不加下面的处理，会选中所有非底层类型的商品（比如：开房的商品，因为第一次反选影响了底层，开房的不是底层了）
            ///加下面的处理后，当前商品如果任意一个选中，不反选所有非底层类型的商品


            if (SelectSellProductInfo != null)
            {
                // The selected row's IsChecked is copied to related rows according to its type;
                // any other type value copies nothing.
                switch (SelectSellProductInfo.I_item_list_type)
                    {
                    // Type 0 copies to every row sharing the selected Guid.
                    case 0:

                        //底层商品
                        SellProductInfoList.Where(HasSelectedGuid).ToList().ForEach(CopyCheckedToSameGuid);
                        break;
                    // Type 1 copies to rows whose RelevanceGuid points at the selected row.
                    case 1:

                        //正常商品
                        SellProductInfoList.Where(IsAttachedToSelected).ToList().ForEach(CopyCheckedToAttached);
                        break;
                    // Type 2 copies to siblings under the same parent and to the parent itself.
                    case 2:

                        //商品菜品
                        SellProductInfoList.Where(SharesSelectedParent).ToList().ForEach(CopyCheckedToSameParent);
                        break;
                }
            }

            // This is the same write-back by L_id as in LoadAllCheckItem. Rows dropped by the
            // filter above are absent, so their commodity-list state is unchanged.
            foreach (SellProductInfoModel cItem in CommodityManger.CurrentCommodityList)
            {
                SellProductInfoModel sItem = SellProductInfoList.FirstOrDefault(x => x.L_id == cItem.L_id);
                if (sItem != null)
                {
                    cItem.IsChecked = sItem.IsChecked;
                }
            }

            SellProductInfoList = new ObservableCollection<SellProductInfoModel>(CommodityManger.CurrentCommodityList);

            // IsCheckedAllItem becomes true only when no row is checked, for example after
            // reverse-selecting everything away. It becomes false as soon as one row is checked.
            if (SellProductInfoList.FirstOrDefault(x => x.IsChecked == true) == null)
            {
                IsCheckedAllItem = true;
            }
            else
            {
                IsCheckedAllItem = false;
            }

            delegateSelectCheckoutItem?.Invoke("");
        }

        /// <summary>
        /// Fewer than two hand records, or a null list, go to the single-order print; two or more
        /// go to printList.
        /// </summary>
        private void PrintList(object sender, RoutedEventArgs e)
        {
            //多个订单号
            if (CheckoutManager.m_handInfoList == null || CheckoutManager.m_handInfoList.Count < 2)
            {
                printListSingle();
                return;
            }

            printList();
        }

        /// <summary>
        /// 单个订单打印
        /// </summary>
        private void printListSingle()
        {
            //订单明细
            List<string> slist = new List<string>();

            //房间明细
            List<string> rlist = new List<string>();

            // For a single order the two number lists stay empty and selectSellProductInfo is
            // false; the keys match those in printList.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("v_dd_no", BillNo);
            dic.Add("selectSellProductInfo", false);
            dic.Add("v_zuhao_no_list", rlist);
            dic.Add("base_member_info", MemberManager.MemberData);
            dic.Add("v_dd_no_list", slist);
            dic.Add("CurrentCommodityList", CommodityManger.CurrentCommodityList);

            // The whole dictionary is serialized to JSON and handed to PrintManager as one string.
            PrintManager.PrintBillAdvance(JsonHelper.ToJson(dic));
        }


        /// <summary>
        /// 多个订单打印
        /// </summary>
        private void printList()
        {

            //订单号
            string dd_no = BillNo;
            //房间明细
            List<string> rlist = new List<string>();

            //订单明细
            List<string> slist = new List<string>();

            // Room numbers are deduplicated, order numbers are not. Hand records (A, R1), (B, R1),
            // (C, R2) give rlist [R1, R2] and slist [A, B, C].
            foreach (var item in CheckoutManager.m_handInfoList)
            {
                if (!rlist.Contains(item.v_zuhao_no))
                {
                    rlist.Add(item.v_zuhao_no);
                }

                // When BillNo is empty, dd_no takes the first non-empty v_dd_no met in the loop.
                if (String.IsNullOrEmpty(dd_no))
                {
                    dd_no = item.v_dd_no;
                }
                slist.Add(item.v_dd_no);
            }

            // This repeats the count check from PrintList, so with fewer than two records nothing
            // is printed here.
            if (CheckoutManager.m_handInfoList != null && CheckoutManager.m_handInfoList.Count > 1)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("v_dd_no", dd_no);
                // Unlike the single print, selectSellProductInfo is true here.
                dic.Add("selectSellProductInfo", true);
                dic.Add("v_zuhao_no_list", rlist);
                dic.Add("base_member_info", MemberManager.MemberData);
                dic.Add("v_dd_no_list", slist);
                dic.Add("CurrentCommodityList", CommodityManger.CurrentCommodityList);

                PrintManager.PrintBillAdvance(JsonHelper.ToJson(dic));
            }
        }
    
        #region 反选的筛选与同步
        // LoadReverseCheckItem passes these as method groups; each reads the selected row.

        /// <summary>
        /// 找房租：选中项所依附的母单（其 Guid 即选中项的 RelevanceGuid）。
        /// </summary>
        private bool IsParentOfSelected(SellProductInfoModel e)
        {
            return e.Guid == SelectSellProductInfo.RelevanceGuid;
        }

        //底层商品：同一 Guid 的行
        private bool HasSelectedGuid(SellProductInfoModel e)
        {
            return e.Guid == SelectSellProductInfo.Guid;
        }

        /// <summary>
        /// The three copy helpers are identical; they differ only in the predicate that picks which
        /// rows they receive.
        /// </summary>
        private void CopyCheckedToSameGuid(SellProductInfoModel e)
        {
            e.IsChecked = SelectSellProductInfo.IsChecked;
        }

        //正常商品：依附于选中项的行
        private bool IsAttachedToSelected(SellProductInfoModel e)
        {
            return e.RelevanceGuid == SelectSellProductInfo.Guid;
        }

        private void CopyCheckedToAttached(SellProductInfoModel e)
        {
            e.IsChecked = SelectSellProductInfo.IsChecked;
        }

        //商品菜品：同一母单下的行及母单本身
        private bool SharesSelectedParent(SellProductInfoModel e)
        {
            // The parent is included so its check state follows its children.
            return e.RelevanceGuid == SelectSellProductInfo.RelevanceGuid || e.Guid == SelectSellProductInfo.RelevanceGuid;
        }

        private void CopyCheckedToSameParent(SellProductInfoModel e)
        {
            e.IsChecked = SelectSellProductInfo.IsChecked;
        }
        #endregion
    }
}
