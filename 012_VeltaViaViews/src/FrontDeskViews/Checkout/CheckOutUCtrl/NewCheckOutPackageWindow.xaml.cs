/*
 * Shows a window where the cashier picks package items to check out for one or more bills, and
 * hands the chosen bills back through a callback. The caller fills m_SellProductInfoList before
 * the window loads. On load, and again whenever an item's check box is toggled,
 * initSellProductInfo rebuilds a bill's item rows on the UI thread while a busy mask is shown.
 * Rebuilds keep the checked rows, drop the unchecked ones and add fresh unchecked rows for items
 * no checked row already covers. Save passes only bills with at least one checked row to
 * delegateSelectCheckout, then closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using QuaviNex.Log;
using System.Threading.Tasks;
using GarviTro;
using ElmeVia.Modules.ItemsManager;
using FenteTia.Controls.CheckBoxs;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    public partial class NewCheckOutPackageWindow : WindowBase
    {
        /// <summary>
        /// Callback signature: receives only the bills that have at least one checked item row when
        /// Save is pressed.
        /// </summary>
        public delegate void selectCheckoutDelegate(List<ListHandModel> ListHandModellist);
        /// <summary>
        /// Set by the opener; if it is null, Save just closes the window without reporting a
        /// selection.
        /// </summary>
        public selectCheckoutDelegate delegateSelectCheckout;

        /// <summary>
        /// Backs the busy mask; it is set Visible before each background rebuild and Collapsed once
        /// the queued work ends, even when that work throws.
        /// </summary>
        private Visibility m_IsBusyVisibility;
        /// <summary>
        /// 加载中标识
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return this.m_IsBusyVisibility; }
            set
            {
                this.m_IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 商品信息列表
        /// </summary>
        public ObservableCollection<ListHandModel> sellProductInfoList;
        /// <summary>
        /// 商品信息列表
        /// </summary>
        public ObservableCollection<ListHandModel> SellProductInfoList
        {
            get { return this.sellProductInfoList; }
            set
            {
                sellProductInfoList = value;
                this.OnPropertyChanged("SellProductInfoList");
            }
        }

        /// <summary>
        /// Source bills supplied by the caller; it must be set before Window_Load runs, because
        /// that method copies it. The toggle handler looks bills up here, not in
        /// SellProductInfoList.
        /// </summary>
        public ObservableCollection<ListHandModel> m_SellProductInfoList;

        /// <summary>
        /// Starts the bound list empty and the source list null, so a caller that never sets
        /// m_SellProductInfoList makes the copy in Window_Load fail.
        /// </summary>
        public NewCheckOutPackageWindow()
        {
            this.sellProductInfoList = new ObservableCollection<ListHandModel>();
            this.m_SellProductInfoList = null;
            InitializeComponent();
        }

        private void Window_Load(object sender, RoutedEventArgs e)
        {
            // The new collection holds the same ListHandModel instances as m_SellProductInfoList,
            // so rows that initSellProductInfo adds through either list appear in the bound list.
            this.SellProductInfoList = new ObservableCollection<ListHandModel>(this.m_SellProductInfoList);
            this.IsBusyVisibility = Visibility.Visible;
            // The worker only queues the rebuild back onto the UI thread at Background priority,
            // so the mask can render first; exceptions thrown inside the queued action are not
            // caught by this try, so the action catches and logs them itself.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        try
                        {
                            this.initAllData();
                        }
                        catch (Exception ex)
                        {
                            string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            LogHelper.WriteErrorLog(GetType(), "initData异常: " + message, ex);
                        }
                        // Runs after the try/catch, so the mask is removed whether or not the
                        // rebuild threw.
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "initData异常: " + message, ex);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Rebuilds the item rows of every bill in the bound list, one bill at a time, on the
        /// calling thread.
        /// </summary>
        public void initAllData()
        {
            foreach (var item in this.SellProductInfoList)
            {
                this.initSellProductInfo(item);
            }
        }

        /// <summary>
        /// Rebuilds one bill's rows in place: unchecked rows are removed, checked rows are kept,
        /// and each combo built from the remaining prestore items becomes a new unchecked row.
        /// Calling it twice with nothing checked gives the same rows, because the first step
        /// removes the rows the previous call added.
        /// </summary>
        public void initSellProductInfo(ListHandModel model)
        {
            //将回显信息中的主项列表剔除
            var checkedSellInfo = model.sellProductInfoModelList.Where(e => !e.IsChecked).ToList();
            // ToList never returns null, so the null test has no effect; the Count test skips the
            // removal loop when every row is checked.
            if (checkedSellInfo != null && checkedSellInfo.Count > 0)
            {
                foreach (var item in checkedSellInfo)
                {
                    model.sellProductInfoModelList.Remove(item);
                }
            }
            //获取子项包含的key值的列表
            var itemIncludeKeyList = new List<string>();
            // Worked case: a checked row with KeyList ["5","6"] and prestore items with pk 5, 6
            // and 7 leave only item 7 to be merged below, so items already taken by a checked row
            // never appear twice.
            foreach (var item in model.sellProductInfoModelList)
            {
                if (item.IsChecked == true && item.KeyList != null)
                {
                    itemIncludeKeyList.AddRange(item.KeyList);
                }
            }
            //将账单预存子项中，主项的key包涵在商品列表显示项的数据进行组合绘制
            var notHasItemBillPrestoreItemList = new List<bill_prestore_item>();
            foreach (var item in model.BillPrestoreItemList)
            {
                if (!itemIncludeKeyList.Contains(item.pk.ToString()))
                {
                    notHasItemBillPrestoreItemList.Add(item);
                }
            }
            //组合套餐并减去子项的数据,获取商品结账信息集合
            var prestoreItemComboList = PackageDataManager.newMergeItemComboInfo(notHasItemBillPrestoreItemList);
            // No merge result means no new rows, so only the checked rows remain in the bill.
            if (prestoreItemComboList == null || prestoreItemComboList.Count == 0)
            {
                return;
            }
            List<bill_prestore_item> billDishesPrestoreItemList = null;
            SellProductInfoModel sellProductInfoModel = null;
            // Merged entries with pk 0 and list type "1" are the combo heads; each one becomes a
            // row, and its children are the type "4" entries whose v_relevance_key matches the
            // head's v_dishes_key.
            var billItemPrestoreItemList = prestoreItemComboList.Where(e => e.pk == 0 && e.i_item_list_type == "1").ToList();
            foreach (var item in billItemPrestoreItemList)
            {
                billDishesPrestoreItemList = prestoreItemComboList.Where(e => e.i_item_list_type == "4" && e.v_relevance_key == item.v_dishes_key).ToList();//子项集合
                sellProductInfoModel = new SellProductInfoModel();
                // The marker text is stripped from the displayed name only; PrestoreItem still
                // holds the unmodified entry.
                sellProductInfoModel.Name = item.v_item_name.Replace("待更改", "");
                sellProductInfoModel.IsChecked = false;
                sellProductInfoModel.PrestoreItem = item;
                sellProductInfoModel.AfterDiscountPrice = item.f_total_money.Value;
                // Child names are concatenated with no separator; KeyList stores the child pk
                // values as strings, which the next rebuild matches against prestore pk values.
                sellProductInfoModel.Remark = string.Join("", billDishesPrestoreItemList.Select(e => e.v_item_name.ToString()));
                sellProductInfoModel.KeyList = billDishesPrestoreItemList.Select(e => e.pk.ToString()).ToList();
                model.sellProductInfoModelList.Add(sellProductInfoModel);
            }
        }

        /// <summary>
        /// Selection is judged per bill: a bill with two checked rows and one unchecked row is
        /// passed on whole, including its unchecked row.
        /// </summary>
        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            var finallySelectedSellInfo = new List<ListHandModel>();
            List<SellProductInfoModel> tmpselectedSellInfo = null;
            foreach (var item in this.SellProductInfoList)
            {
                //选择了菜品
                tmpselectedSellInfo = item.SellProductInfoModelList.Where(n => n.IsChecked == true).ToList();
                if (tmpselectedSellInfo != null && tmpselectedSellInfo.Count > 0)
                {
                    finallySelectedSellInfo.Add(item);
                }
            }
            // The callback is skipped when nothing is checked, but the window closes either way,
            // so closing with no selection reports nothing.
            if (finallySelectedSellInfo != null && finallySelectedSellInfo.Count > 0)
            {
                if (this.delegateSelectCheckout != null)
                {
                    this.delegateSelectCheckout(finallySelectedSellInfo);
                }
            }
            base.Close();
        }

        /// <summary>
        /// Marks the wheel event handled on the list and raises a new wheel event with the same
        /// delta on the list's parent, so the outer container scrolls instead of the list consuming
        /// the wheel.
        /// </summary>
        private void lb_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        #region  商品菜品选择事件 
        /// <summary>
        /// The check box's Tag must hold the bill_prestore_item the row was built from; a missing
        /// or different Tag ignores the toggle.
        /// </summary>
        private void radioBtnMainItemGoods_Checked(object sender, RoutedEventArgs e)
        {
            var zenrarenCheckBox = sender as ZenrarenCheckBox;
            if (zenrarenCheckBox == null || zenrarenCheckBox.Tag == null)
            {
                return;
            }
            var prestoreItem = zenrarenCheckBox.Tag as bill_prestore_item;
            if (prestoreItem == null)
            {
                return;
            }
            this.handleMainItemDishesIsCheckedEvent(prestoreItem);
        }

        /// <summary>
        /// Unchecking goes through the same rebuild as checking, because in both directions the set
        /// of covered keys changes and the bill's unchecked rows must be regenerated.
        /// </summary>
        private void radioBtnMainItemGoods_UnChecked(object sender, RoutedEventArgs e)
        {
            var zenrarenCheckBox = sender as ZenrarenCheckBox;
            if (zenrarenCheckBox == null || zenrarenCheckBox.Tag == null)
            {
                return;
            }
            var prestoreItem = zenrarenCheckBox.Tag as bill_prestore_item;
            if (prestoreItem == null)
            {
                return;
            }
            this.handleMainItemDishesIsCheckedEvent(prestoreItem);
        }
        #endregion

        #region  处理单选框选中事件
        /// <summary>
        /// Rebuilds only the bill that owns the toggled item. Like Window_Load, it queues the work
        /// back onto the UI thread at Background priority so the busy mask can render first.
        /// </summary>
        private void handleMainItemDishesIsCheckedEvent(bill_prestore_item prestoreItem)
        {
            this.IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ListHandModel model = null;
                        // With a single bill the bill number is not checked; otherwise the bill
                        // whose RoomId equals the item's v_bills_no is used, and a missing match
                        // gives null; the exception initSellProductInfo then throws is logged below.
                        if (this.m_SellProductInfoList != null && this.m_SellProductInfoList.Count == 1)
                        {
                            model = this.m_SellProductInfoList[0];
                        }
                        else
                        {
                            model = this.m_SellProductInfoList.FirstOrDefault(e => e.RoomId == prestoreItem.v_bills_no);
                        }
                        try
                        {
                            // Mutates the shared ListHandModel, so the new rows show in the bound
                            // SellProductInfoList without reassigning it.
                            this.initSellProductInfo(model);
                        }
                        catch (Exception ex)
                        {
                            string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                            LogHelper.WriteErrorLog(GetType(), "处理单选框选中事件异常: " + message, ex);
                        }
                        // Clears the mask after the rebuild whether it succeeded or was logged as
                        // failed.
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    LogHelper.WriteErrorLog(GetType(), "处理单选框选中事件异常: " + message, ex);
                    this.IsBusyVisibility = Visibility.Collapsed;
                }
            });
        }
        #endregion
    }
}
