/*
 * Builds the checkout screen's payment-method buttons from the non-stopped cashier ways and hands
 * the chosen way to a host through a delegate. On load, each cashier way becomes a PayStyleModel
 * with a label, icon and colours. Past eight entries, the button list is cut to seven plus a 更多
 * entry and the rest move to a popup list. The control is its own DataContext, so the bound
 * collections and item sizes raise PropertyChanged when set. Click handlers read an integer from
 * the button Tag: zero opens the popup, and any other value is looked up and passed to
 * PaymentClickDelegateMethod, which the host must assign before clicks have any effect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// 支付方式
    /// </summary>
    public partial class OtherPaymentMethodsUCtrl_Two : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the cashier way record of the chosen method; the host plugs a handler into
        /// PaymentClickDelegateMethod.
        /// </summary>
        public delegate void paymentClickDelegate(base_cashier_way model);

        private ObservableCollection<base_cashier_way> cashierWayDataLists;
        /// <summary>
        /// Public backing field: writing it directly skips OnPropertyChanged, so bound views
        /// refresh only when the property is set.
        /// </summary>
        public ObservableCollection<PayStyleModel> payStyleModels;
        private double payItemWidth;
        public ObservableCollection<PayStyleModel> morePayStyleModels;
        private double payItemHeight;

        public ObservableCollection<base_cashier_way> CashierWayDataLists
        {
            get { return cashierWayDataLists; }
            set
            {
                cashierWayDataLists = value;
                OnPropertyChanged(nameof(CashierWayDataLists));
            }
        }

        public ObservableCollection<PayStyleModel> PayStyleModels
        {
            get { return payStyleModels; }
            set
            {
                payStyleModels = value;
                OnPropertyChanged(nameof(PayStyleModels));
            }
        }

        public double PayItemWidth
        {
            get { return payItemWidth; }
            set
            {
                payItemWidth = value;
                OnPropertyChanged(nameof(PayItemWidth));
            }
        }


        public ObservableCollection<PayStyleModel> MorePayStyleModels
        {
            get { return morePayStyleModels; }
            set
            {
                morePayStyleModels = value;
                OnPropertyChanged(nameof(MorePayStyleModels));
            }
        }

        public double PayItemHeight
        {
            get { return payItemHeight; }
            set
            {
                payItemHeight = value;
                OnPropertyChanged(nameof(PayItemHeight));
            }
        }

        public OtherPaymentMethodsUCtrl_Two()
        {
            // Clicks are ignored until the host assigns a callback after construction.
            PaymentClickDelegateMethod = null;
            InitializeComponent();
            // Makes the control its own binding source, so XAML bindings resolve to the properties
            // above.
            this.DataContext = this;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Fetches only ways that are not stopped, in ascending i_sort_number order.
            List<base_cashier_way> list =
               CashierWayManager.Instance.GetCashierWayNoStopModelList().OrderBy(O => O.i_sort_number)
                .ToList();
            // Keeps every fetched way, including disabled ones that the loop below leaves out of
            // the buttons.
            CashierWayDataLists = new ObservableCollection<base_cashier_way>(list.ToList());
            PayStyleModels = new ObservableCollection<PayStyleModel>();
            foreach (var model in list)
            {
                PayStyleModel m = new PayStyleModel();
                m.PayStyleName = model.v_payment_way;
                m.PayId = model.pk;
                m.PayWay = model;
                m.BkColor = "#ffffff";

                m.ImageFlag = 1;
                // Fallback icon for ways whose v_no matches none of the known numbers below.
                m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Nunhangka.png", UriKind.RelativeOrAbsolute));
                // v_no is a string, so each known number is compared in text form; LeiQian matches
                // only v_no "100", not "0100" or " 100".
                if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.LeiQian).ToString())
                {
                    m.ImageFlag = 1;
                    if (!string.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        m.PayStyleName = "[雷  钱]" + model.v_shortcut_key + "键";
                    }
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Zhouzi.png", UriKind.RelativeOrAbsolute));
                }
                else if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.AliPay).ToString())
                {
                    m.ImageFlag = 1;
                    if (!string.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        m.PayStyleName = "[支 付 宝]" + model.v_shortcut_key + "键";
                    }
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Zhifubao.png", UriKind.RelativeOrAbsolute));
                }
                else if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.Wx).ToString())
                {
                    m.ImageFlag = 1;
                    if (!string.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        m.PayStyleName = "[微信支付]" + model.v_shortcut_key + "键";
                    }
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Weixinzhifu.png", UriKind.RelativeOrAbsolute));
                }
                else if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.MealCoupon).ToString())
                {
                    if (!string.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        m.PayStyleName = "[餐  券]" + model.v_shortcut_key + "键";
                    }
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Canquan.png", UriKind.RelativeOrAbsolute));
                    m.ImageFlag = 1;
                }
                else if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.CommonCoupon).ToString())
                {
                    if (!string.IsNullOrEmpty(model.v_shortcut_key))
                    {
                        m.PayStyleName = "[消费券]" + model.v_shortcut_key + "键";
                    }
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Xiaofeiquan.png", UriKind.RelativeOrAbsolute));
                    m.ImageFlag = 1;
                }
                else if (model.v_no == ((int)platPayWay.ChashierPaywayEnum.YinHangKa).ToString())
                {
                    m.ImageFlag = 1;
                    m.RectangleFill = new BitmapImage(new Uri("/VeltaVia;component/Images/Yinhangka.png", UriKind.RelativeOrAbsolute));
                }
                else if (model.i_disable_flag.GetValueOrDefault() == 1)
                {
                    // Reached only by ways with an unrecognised v_no, so the six known methods get
                    // buttons even when i_disable_flag is 1; a null flag counts as 0.
                    continue;
                }
                // Runs after the branches, so whenever a shortcut key exists this label replaces
                // the bracketed one set above; a way named X with key F1 shows X[F1键].
                if (!string.IsNullOrEmpty(model.v_shortcut_key))
                {
                    m.PayStyleName = model.v_payment_way + "[" + model.v_shortcut_key + "键]";
                }
                //如果第三方配置的是挂房，就单独设置为颜色一样的
                if (model.pk == -1)
                {
                    // TryFindResource gives null when the key is missing, and the item then keeps
                    // its white background and default font colour.
                    SolidColorBrush solidColorBrush = TryFindResource("checkoutHangRoomBrush") as SolidColorBrush;
                    if (solidColorBrush != null)
                    {
                        // Stores the brush in its text form, because BkColor holds a colour string
                        // like the hex values used elsewhere.
                        m.BkColor = solidColorBrush.ToString();
                        m.FontColor = "#ffffff";
                    }
                }

                PayStyleModels.Add(m);
            }
            // OrderBy keeps ways with equal sort numbers in their current order. Assigning a new
            // collection raises the notification the bound list needs.
            var orderPaystyle = PayStyleModels.OrderBy(o => o.PayWay.i_sort_number);
            PayStyleModels = new ObservableCollection<PayStyleModel>(orderPaystyle);

            // Fixed button size in WPF device-independent units, applied to every item.
            PayItemHeight = 42;
            PayItemWidth = 110;
            // With exactly eight ways all stay visible. With ten, the first seven stay, a 更多
            // button becomes the eighth, and the last three go to the popup.
            if (PayStyleModels.Count > 8)
            {
                var modelList = PayStyleModels.ToList();
                PayStyleModels = new ObservableCollection<PayStyleModel>(modelList.Take(7).ToList());
                var more = new PayStyleModel();
                more.PayStyleName = "更多";
                more.BkColor = "#FFCE7450";
                more.FontColor = "#FFffffff";
                // PayId 0 is the Tag value the click handlers treat as a request to open the
                // popup; PayWay gets an empty record instead of null.
                more.PayId = 0;
                more.PayWay = new base_cashier_way();
                PayStyleModels.Add(more);
                // Assigned only on this branch; with eight or fewer ways it keeps whatever value
                // it had before.
                MorePayStyleModels = new ObservableCollection<PayStyleModel>(modelList.Skip(7).ToList());
            }

        }
        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is subscribed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private void TzxButtonEx_TouchDown(object sender, TouchEventArgs e)
        {

        }

        private void TzxButtonEx_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as ZenrarenButtonEx;
            if (button != null && button.Tag != null)
            {
                int tagNum = 0;
                // A Tag that does not parse as an integer leaves tagNum at 0, so it opens the
                // popup just like the 更多 button.
                int.TryParse(button.Tag.ToString(), out tagNum);
                if (tagNum == 0)
                {
                    PopopMorePayStyle.IsOpen = true;
                }
                else
                {
                    // Matches PayId, which holds the cashier way's pk, against the visible
                    // buttons; a missing match or an unassigned callback does nothing.
                    var paystyle = this.PayStyleModels.Where(e1 => e1.PayId == tagNum).FirstOrDefault();
                    if (paystyle != null && PaymentClickDelegateMethod != null)
                    {
                        PaymentClickDelegateMethod(paystyle.PayWay);
                    }
                }
            }
        }

        private void TzxButtonEx_Click_1(object sender, RoutedEventArgs e)
        {
            var button = sender as ZenrarenButtonEx;
            if (button != null && button.Tag != null)
            {
                int tagNum = 0;
                int.TryParse(button.Tag.ToString(), out tagNum);
                if (tagNum == 0)
                {
                    PopopMorePayStyle.IsOpen = true;
                }
                else
                {
                    // Same lookup as the main buttons, but against the overflow list shown in the
                    // popup.
                    var paystyle = this.MorePayStyleModels.Where(e1 => e1.PayId == tagNum).FirstOrDefault();
                    if (paystyle != null && PaymentClickDelegateMethod != null)
                    {
                        PaymentClickDelegateMethod(paystyle.PayWay);
                    }
                }
            }
        }

        private void TzxButtonEx_TouchDown_1(object sender, TouchEventArgs e)
        {
        }

        private void TzxButtonEx_Click_2(object sender, RoutedEventArgs e)

        {
            // Drops the click while the hosting window is not visible.
            Window win = Window.GetWindow(this);
            if (win.Visibility != Visibility.Visible)
            {
                return;
            }
            var button = sender as ZenrarenButtonEx;
            if (button != null && button.Tag != null)
            {
                int tagNum = 0;
                int.TryParse(button.Tag.ToString(), out tagNum);
                if (tagNum == 0)
                {
                    PopopMorePayStyle.IsOpen = true;
                }
                else
                {
                    // Here the Tag is read as a cashier way number (v_no) and resolved through the
                    // manager, not matched against PayId in the local lists.
                    var paystyle = CashierWayManager.Instance.GetCashierWayModelByNo(tagNum.ToString());
                    if (paystyle != null && PaymentClickDelegateMethod != null)
                    {
                        PaymentClickDelegateMethod(paystyle);
                    }
                }
            }
        }

        /// <summary>
        /// 支付方式点击事件委托
        /// </summary>
        public OtherPaymentMethodsUCtrl_Two.paymentClickDelegate PaymentClickDelegateMethod;
    }

    /// <summary>
    /// 收银方式的固定编号（base_cashier_way.v_no）
    /// </summary>
    public class platPayWay
    {
        /// <summary>
        /// 微信 8、支付宝 16 与 OtherPaymentMethodsUCtrl 的固定按钮同值；其余编号在别处都没有取值，从 100 起
        /// </summary>
        public enum ChashierPaywayEnum
        {
            Wx = 8,
            AliPay = 16,
            /// <summary>
            /// Matched against v_no in text form, so a way with v_no "100" gets the LeiQian label
            /// and icon.
            /// </summary>
            LeiQian = 100,
            MealCoupon = 101,
            CommonCoupon = 102,
            YinHangKa = 103
        }
    }
}
