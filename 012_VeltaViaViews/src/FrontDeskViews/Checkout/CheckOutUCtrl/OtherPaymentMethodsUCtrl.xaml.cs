/*
 * Shows the checkout's payment-method choices and reports the one the user picks. On load it reads
 * the cashier ways from CashierWayManager, sorted by sort number. Entries numbered 0, 8, 16, 24
 * and 32 map to prebuilt buttons placed in wpToolBar. The rest, plus an inserted "其他方式" entry,
 * become PayStyleModel tiles, and any overflow moves into a popup list. The three click handlers
 * read an integer from the clicked button's Tag: 0 opens PopopMorePayStyle, and any other value is
 * resolved to a base_cashier_way and passed to PaymentClickDelegateMethod. Clicks have no effect
 * until the owner sets PaymentClickDelegateMethod.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;
using GarviTro;
using ElmeVia.Models.Model;
using System.Windows.Media;
using FenteTia.Controls.Buttons;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// OtherPaymentMethodsUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class OtherPaymentMethodsUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the sorted ways as returned by the manager. It is filled before the inserted
        /// "其他方式" entry is added, from a copied list, so it never contains that entry.
        /// </summary>
        ObservableCollection<base_cashier_way> _CashierWayDataLists;
        public ObservableCollection<base_cashier_way> CashierWayDataLists
        {
            get => _CashierWayDataLists; set
            {
                _CashierWayDataLists = value;
                OnPropertyChanged("CashierWayDataLists");
            }
        }

        /// <summary>
        /// The tile list. When the control loads, it is replaced by a new collection rather than
        /// cleared, so bindings refresh through the setter's notification, not through collection
        /// change events.
        /// </summary>
        public ObservableCollection<PayStyleModel> payStyleModels;

        public ObservableCollection<PayStyleModel> PayStyleModels
        {
            get => payStyleModels; set
            {
                payStyleModels = value;
                OnPropertyChanged("PayStyleModels");
            }
        }
        /// <summary>
        /// Width and height are both set to 77 on every load.
        /// </summary>
        private double _PayItemWidth;
        public double PayItemWidth
        {
            get => _PayItemWidth;
            set
            {
                _PayItemWidth = value;
                OnPropertyChanged("PayItemWidth");
            }
        }

        /// <summary>
        /// Assigned only when there are more than five tiles. Otherwise it keeps its previous
        /// value, which is unset on the first load.
        /// </summary>
        public ObservableCollection<PayStyleModel> morePayStyleModels;

        public ObservableCollection<PayStyleModel> MorePayStyleModels
        {
            get => morePayStyleModels; set
            {
                morePayStyleModels = value;
                OnPropertyChanged("MorePayStyleModels");
            }
        }

        private double _PayItemHeight;
        public double PayItemHeight
        {
            get => _PayItemHeight;
            set
            {
                _PayItemHeight = value;
                OnPropertyChanged("PayItemHeight");
            }
        }

        #region 实现通知接口
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every property setter here calls this after storing the value, even when the value has
        /// not changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) //如果有订阅者，则通知更改
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        public OtherPaymentMethodsUCtrl()
        {
            // The delegate starts null, so every click handler does nothing until the hosting code
            // assigns a callback.
            PaymentClickDelegateMethod = null;
            InitializeComponent();
            // The XAML binds against the properties of this control, so the control serves as its
            // own data context.
            this.DataContext = this;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //加载
            List<base_cashier_way> baseCashierWays = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelList()
                .OrderBy(l => l.i_sort_number).ToList();
            // ToList copies the list here, so the Insert below affects only the local list used to
            // build the tiles.
            CashierWayDataLists = new ObservableCollection<base_cashier_way>(baseCashierWays.ToList());
            PayStyleModels = new ObservableCollection<PayStyleModel>();
            List<UIElement> uIElements = new List<UIElement>();
            // An entry with pk -1 and number "-1". It is inserted at index 0, so it leads the
            // tiles and always survives the trimming to four below.
            base_cashier_way baseCashierWay = new base_cashier_way();
            baseCashierWay.i_payment_type = -1;
            baseCashierWay.v_no = "-1";
            baseCashierWay.v_payment_way = "其他方式";
            baseCashierWay.pk = -1;
            baseCashierWays.Insert(0, baseCashierWay);
            foreach (var item in baseCashierWays)
            {
                PayStyleModel payStyleModel = new PayStyleModel();
                payStyleModel.PayStyleName = item.v_payment_way;
                payStyleModel.BkColor = "#FFF2F3F7";
                payStyleModel.FontColor = "#FF808496";
                payStyleModel.PayId = item.pk;
                payStyleModel.PayWay = item;
                // These five numbers reuse fixed toolbar buttons instead of tiles. Only the label
                // changes, to add the shortcut key. The disabled flag is not checked for them, and
                // each button is queued in sort order.
                if (item.v_no == "8")
                {
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        ZenrarenButtonExWeChat.Content = "微信(" + item.v_shortcut_key + ")";
                    }
                    uIElements.Add(ZenrarenButtonExWeChat);
                }
                else if (item.v_no == "16")
                {
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        ZenrarenButtonExAlipay.Content = "支付宝(" + item.v_shortcut_key + ")";
                    }
                    uIElements.Add(ZenrarenButtonExAlipay);
                }
                else if (item.v_no == "24")
                {
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        ZenrarenButtonExStarsPay.Content = "星云支付(" + item.v_shortcut_key + ")";
                    }
                    uIElements.Add(ZenrarenButtonExStarsPay);
                }
                else if (item.v_no == "32")
                {
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        ZenrarenButtonExMemberCard.Content = "会员卡(" + item.v_shortcut_key + ")";
                    }
                    uIElements.Add(ZenrarenButtonExMemberCard);
                }
                else if (item.v_no == "0")
                {
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        ZenrarenButtonExCash.Content = "现金(" + item.v_shortcut_key + ")";
                    }
                    uIElements.Add(ZenrarenButtonExCash);
                }
                else
                {
                    // Only tile entries are filtered by the disabled flag. A value of 1 drops the
                    // entry entirely.
                    if (item.i_disable_flag == 1)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(item.v_shortcut_key))
                    {
                        payStyleModel.PayStyleName = item.v_payment_way + "(" + item.v_shortcut_key + ")";
                    }
                    // Matches the inserted entry. It takes its background from the
                    // MallBuyItemMorePayBorderColor resource when that resource exists, and
                    // otherwise keeps the default grey colours.
                    if (item.pk == -1)
                    {
                        var colorres = TryFindResource("MallBuyItemMorePayBorderColor") as SolidColorBrush;
                        if (colorres != null)
                        {
                            payStyleModel.BkColor = colorres.ToString();
                            payStyleModel.FontColor = "#FF555482";
                        }
                    }
                    PayStyleModels.Add(payStyleModel);
                }

            }
            PayItemHeight = 77;
            PayItemWidth = 77;
            // Worked example: with 7 tiles, the first 4 are kept and "更多方式" is appended, giving 5
            // visible tiles, and the last 3 go to MorePayStyleModels. With exactly 5 tiles, all of
            // them stay visible.
            if (PayStyleModels.Count > 5)
            {
                List<PayStyleModel> allPayStyleModels = PayStyleModels.ToList();
                PayStyleModels = new ObservableCollection<PayStyleModel>(allPayStyleModels.Take(4).ToList());

                PayStyleModel payStyleModel = new PayStyleModel();
                payStyleModel.PayStyleName = "更多方式";
                payStyleModel.BkColor = "#FFF2F3F7";
                payStyleModel.FontColor = "#FF808496";
                // A PayId of 0 is the value the click handlers treat as opening the popup, so this
                // tile never reaches the delegate.
                payStyleModel.PayId = 0;
                payStyleModel.PayWay = new base_cashier_way();
                PayStyleModels.Add(payStyleModel);
                MorePayStyleModels = new ObservableCollection<PayStyleModel>(allPayStyleModels.Skip(4).ToList());
            }
            // The toolbar is rebuilt from scratch on each load, so a repeated Loaded event does
            // not add the buttons twice.
            this.wpToolBar.Children.Clear();
            foreach (var item in uIElements)
            {
                this.wpToolBar.Children.Add(item);
            }

        }
        public delegate void paymentClickDelegate(base_cashier_way model);
        /// <summary>
        /// A public field that the owner sets. It receives the chosen base_cashier_way from all
        /// three click handlers.
        /// </summary>
        public paymentClickDelegate PaymentClickDelegateMethod;

        private void PayWayBtn_TouchDown(object sender, TouchEventArgs e)
        {
        }

        private void PayWayBtn_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx zenrarenButtonEx = sender as ZenrarenButtonEx;
            if (zenrarenButtonEx != null)
            {
                if (zenrarenButtonEx.Tag != null)
                {
                    int type = 0;
                    // TryParse leaves type at 0 when the Tag is not an integer, so such a Tag also
                    // opens the popup.
                    int.TryParse(zenrarenButtonEx.Tag.ToString(), out type);
                    if (type == 0)
                    {
                        PopopMorePayStyle.IsOpen = true;
                    }
                    else
                    {
                        // Looks up the tile by PayId, which comes from the cashier way's pk. A Tag
                        // of -1 resolves to the inserted "其他方式" entry. An id with no match does
                        // nothing.
                        var mode = PayStyleModels.Where(l => l.PayId == type).FirstOrDefault();
                        if (mode != null && PaymentClickDelegateMethod != null)
                        {
                            PaymentClickDelegateMethod(mode.PayWay);
                        }
                    }
                }
            }
        }

        private void BtnMorePayItemClick(object sender, RoutedEventArgs e)
        {
            ZenrarenButtonEx zenrarenButtonEx = sender as ZenrarenButtonEx;
            if (zenrarenButtonEx != null)
            {
                if (zenrarenButtonEx.Tag != null)
                {
                    int type = 0;
                    int.TryParse(zenrarenButtonEx.Tag.ToString(), out type);
                    if (type == 0)
                    {
                        PopopMorePayStyle.IsOpen = true;
                    }
                    else
                    {
                        // The same lookup as for the main tiles, but searched only in the overflow
                        // list shown in the popup.
                        var mode = MorePayStyleModels.Where(l => l.PayId == type).FirstOrDefault();
                        if (mode != null && PaymentClickDelegateMethod != null)
                        {
                            PaymentClickDelegateMethod(mode.PayWay);
                        }

                    }
                }
            }
        }

        private void BtnMorePayItem_TouchDown(object sender, TouchEventArgs e)
        {
        }

        //点击支付方式
        private void ToolBarPayBtn_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Clicks are ignored while the hosting window is not visible.
            if (window.Visibility != Visibility.Visible)
            {
                return;
            }
            ZenrarenButtonEx zenrarenButtonEx = sender as ZenrarenButtonEx;
            if (zenrarenButtonEx != null)
            {
                if (zenrarenButtonEx.Tag != null)
                {
                    int type = 0;
                    int.TryParse(zenrarenButtonEx.Tag.ToString(), out type);
                    if (type == 0)
                    {
                        PopopMorePayStyle.IsOpen = true;
                    }
                    else
                    {
                        // The toolbar Tag is treated as a cashier-way number, not a pk, and
                        // resolved again through the manager. This is why the toolbar ways need no
                        // entry in either tile list. A missing model does nothing.
                        var model = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCashierWayModelByNo(type.ToString());
                        if (model != null && PaymentClickDelegateMethod != null)
                        {
                            PaymentClickDelegateMethod(model);
                        }
                    }
                }
            }
        }
    }
}
