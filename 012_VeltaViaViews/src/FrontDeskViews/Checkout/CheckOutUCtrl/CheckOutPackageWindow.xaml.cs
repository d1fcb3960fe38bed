/*
 * Shows grouped sell product items in a dialog and passes the unchecked ones back to the caller
 * through delegateSelectCheckout. The caller fills m_SellProductInfoList, which is copied into the
 * bound SellProductInfoList on initialization. Both buttons flatten the groups, keep only
 * unchecked items, invoke the delegate if one is set, and close the window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CheckoutManager;
using VallaNia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// CheckOutPackageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckOutPackageWindow : WindowBase
    {
        
        /// <summary>
        /// Callback that receives the unchecked items; when it is null, both buttons just close the
        /// window.
        /// </summary>
        public selectCheckoutDelegate delegateSelectCheckout;

        public delegate void selectCheckoutDelegate(List<SellProductInfoModel> ListHandModellist);

        public ObservableCollection<ListHandModel> sellProductInfoList = new ObservableCollection<ListHandModel>();

        public ObservableCollection<ListHandModel> SellProductInfoList
        {
            get { return sellProductInfoList; }
            set
            {
                sellProductInfoList = value;
                // Raises change notification so bindings pick up a replaced collection.
                this.OnPropertyChanged("SellProductInfoList");
            }
        }

        public ObservableCollection<ListHandModel> m_SellProductInfoList;

        public CheckOutPackageWindow()
        {
            m_SellProductInfoList = null;
            InitializeComponent();
        }

        private void WindowBase_Initialized(object e, RoutedEventArgs i)
        {
            // Copies the item references into a new collection, so the items are shared but
            // membership changes do not reach the caller's collection; the constructor throws if
            // m_SellProductInfoList is still null here.
            SellProductInfoList = new ObservableCollection<ListHandModel>(m_SellProductInfoList);
        }

        private void btnSave_Click(object e, RoutedEventArgs i)
        {
            // For groups holding items A (checked), B and C, the caller receives [B, C].
            List<SellProductInfoModel> ListHandList = SellProductInfoList.SelectMany(x => x.SellProductInfoModelList).Where(x => !x.IsChecked).ToList();
            if (delegateSelectCheckout != null)
            {
                delegateSelectCheckout(ListHandList);
                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        private void LBUnpaidOrder_PreviewMouseWheel(object e, System.Windows.Input.MouseWheelEventArgs i)
        {
            if (!i.Handled)
            {
                // Marks the event handled so the list does not consume the wheel, then raises a
                // copy on the parent so the surrounding container scrolls instead.
                i.Handled = true;
                var v = new System.Windows.Input.MouseWheelEventArgs(i.MouseDevice, i.Timestamp, i.Delta) { RoutedEvent = MouseWheelEvent, Source = e };
                var p = ((Control)e).Parent as UIElement;
                p.RaiseEvent(v);
            }
        }
        /// <summary>
        /// 点击去掉服务单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        private void BtnGiveUp_Click(object e, RoutedEventArgs i)
        {
            foreach (var r in SellProductInfoList)
            {
                foreach (var l in r.SellProductInfoModelList)
                {
                    // Clearing every flag makes the filter below return all items, so the caller
                    // gets the complete list.
                    l.IsChecked = false;
                }
            }
            List<SellProductInfoModel> ListHandModellist = SellProductInfoList.SelectMany(x => x.SellProductInfoModelList).Where(x => !x.IsChecked).ToList();

            if (delegateSelectCheckout != null)
            {
                delegateSelectCheckout(ListHandModellist);
                this.Close();
            }
            else
            {
                this.Close();
            }

        }
    }
}
