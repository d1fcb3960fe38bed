/*
 * Builds the payment-method cards for the front-desk pay panel from the cashier-way records and
 * routes card clicks to callbacks that the hosting view assigns. On Loaded, loadPayList turns each
 * enabled CASH, UNIONPAY, WECHAT, ALIPAY and MEMBERCARD record into a card, sorts the cards and
 * binds them to lbButton. Card size follows GuidMain's height through the bindable ItemWidth,
 * ItemHeight and ItemMargin properties. Clicks reach clickDelegate with a pay id, or reach
 * clickUnionPayDalegate when the id is 0, so the host should set both before the user can click.
 * SetPayableMoney is called separately to show the amount due.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.ViewModel;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.FrontDeskViews.FrontUserControl
{
    /// <summary>
    /// PayMentPayUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PayMentPayUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the pay id of the chosen card as a string, such as "12".
        /// </summary>
        public delegate void ClickDelegate(string no);
        public delegate void ClickUnionPayDalegate();
        //触发事件的委托
        public ClickDelegate clickDelegate = null;
        public ClickUnionPayDalegate clickUnionPayDalegate = null;

        /// <summary>
        /// Replaced by a new sorted collection on each loadPayList call, so lbButton.ItemsSource
        /// has to be set again at the end of that method.
        /// </summary>
        private ObservableCollection<PayStyleModel> PayStyleLists = new ObservableCollection<PayStyleModel>();
        private decimal _ItemWidth;
        private decimal _ItemHeight;
        private decimal _ItemMargin;
        private ICommand _SelectItemCommand;
        public decimal ItemWidth
        {
            get { return _ItemWidth; }
            set
            {
                _ItemWidth = value;
                OnPropertyChanged(nameof(ItemWidth));
            }
        }
        public decimal ItemHeight
        {
            get { return _ItemHeight; }
            set
            {
                _ItemHeight = value;
                OnPropertyChanged(nameof(ItemHeight));
            }
        }
        public decimal ItemMargin
        {
            get { return _ItemMargin; }
            set
            {
                _ItemMargin = value;
                OnPropertyChanged(nameof(ItemMargin));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Tells bindings that the named property changed, so the XAML item templates pick up new
        /// sizes.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public PayMentPayUCtrl()
        {
            InitializeComponent();
            // The control is its own binding source, so XAML bindings to ItemWidth, ItemHeight,
            // ItemMargin and SelectItemCommand resolve against this instance.
            DataContext = this;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Starting sizes, used until GuidMain_SizeChanged sets sizes from the real grid
            // height.
            ItemWidth = 100;
            ItemHeight = 40;
            ItemMargin = 0;
            loadPayList();
        }

        /// <summary>
        /// Each call clears the current collection first, so calling this again after Loaded
        /// rebuilds the cards instead of appending them a second time.
        /// </summary>
        public void loadPayList()
        {
            PayStyleLists.Clear();
            // Only records that are not stopped are read; i_sort_number later sets the card order.
            List<GarviTro.base_cashier_way> blist = GarviTro.BLL.BaseDataManagement.CashierWayManager
                .Instance.GetCashierWayNoStopModelList().OrderBy(x => x.i_sort_number).ToList();
            //现金支付
            GarviTro.base_cashier_way model = null;
            string colCaption = "现金";
            // The default caption is replaced by the record's v_payment_way when a CASH record
            // exists, and the shortcut key is appended in brackets: "Cash" with key "F1" becomes
            // "Cash(F1)".
            model = blist.FirstOrDefault(e => e.v_no == "CASH");
            if (model != null)
                colCaption = model.v_payment_way;
            if (model != null && !string.IsNullOrEmpty(model.v_shortcut_key))
            {
                colCaption += "(" + model.v_shortcut_key + ")";
            }
            // A card is added only when the record exists and i_disable_flag is 0; otherwise this
            // payment method gets no card.
            if (model != null && model.i_disable_flag == 0)
            {
                PayStyleLists.Add(new PayStyleModel()
                {
                    PayStyleIco = "\xe693;",
                    PayStyleName = colCaption,
                    BkColor = "#FFFFFF",
                    FontColor = "#30B08F",
                    PayId = 14,
                    Num = model.i_sort_number.Value
                });
            }
            //银联
            colCaption = "银联";
            // Same caption and enable rules as the cash block, for the UNIONPAY record.
            model = blist.FirstOrDefault(e => e.v_no == "UNIONPAY");
            if (model != null)
                colCaption = model.v_payment_way;
            if (model != null && !string.IsNullOrEmpty(model.v_shortcut_key))
            {
                colCaption += "(" + model.v_shortcut_key + ")";
            }
            if (model != null && model.i_disable_flag == 0)
            {
                PayStyleLists.Add(new PayStyleModel()
                {
                    PayStyleIco = "\xe65a;",
                    PayStyleName = colCaption,
                    BkColor = "#88B6AF",
                    FontColor = "#FFFFFF",
                    PayId = 15,
                    Num = model.i_sort_number.Value
                });
            }
            //微信
            colCaption = "微信";
            // Same caption and enable rules, for the WECHAT record.
            model = blist.FirstOrDefault(e => e.v_no == "WECHAT");
            if (model != null)
                colCaption = model.v_payment_way;
            if (model != null && !string.IsNullOrEmpty(model.v_shortcut_key))
            {
                colCaption += "(" + model.v_shortcut_key + ")";
            }
            if (model != null && model.i_disable_flag == 0)
            {
                PayStyleLists.Add(new PayStyleModel()
                {
                    PayStyleIco = "\xe63e;",
                    PayStyleName = colCaption,
                    BkColor = "#1CBB49",
                    FontColor = "#FFFFFF",
                    PayId = 11,
                    Num = model.i_sort_number.Value
                });
            }
            //支付宝
            colCaption = "支付宝";
            // Same caption and enable rules, for the ALIPAY record.
            model = blist.FirstOrDefault(e => e.v_no == "ALIPAY");
            if (model != null)
                colCaption = model.v_payment_way;
            if (model != null && !string.IsNullOrEmpty(model.v_shortcut_key))
            {
                colCaption += "(" + model.v_shortcut_key + ")";
            }
            if (model != null && model.i_disable_flag == 0)
            {
                PayStyleLists.Add(new PayStyleModel()
                {
                    PayStyleIco = "\xe733;",
                    PayStyleName = colCaption,
                    BkColor = "#0B84C7",
                    FontColor = "#FFFFFF",
                    PayId = 12,
                    Num = model.i_sort_number.Value
                });
            }
            //会员卡
            colCaption = "会员卡";
            // Same caption and enable rules, for the MEMBERCARD record.
            model = blist.FirstOrDefault(e => e.v_no == "MEMBERCARD");
            if (model != null)
                colCaption = model.v_payment_way;
            if (model != null && !string.IsNullOrEmpty(model.v_shortcut_key))
            {
                colCaption += "(" + model.v_shortcut_key + ")";
            }
            if (model != null && model.i_disable_flag == 0)
            {
                PayStyleLists.Add(new PayStyleModel()
                {
                    PayStyleIco = "\xe65b;",
                    PayStyleName = colCaption,
                    BkColor = "#FFC30E",
                    FontColor = "#FFFFFF",
                    PayId = 10,
                    Num = model.i_sort_number.Value
                });
            }
            // Cards were added in a fixed order, so they are sorted by Num here; OrderBy is
            // stable, so cards with equal Num keep that fixed order.
            var ggg = PayStyleLists.OrderBy(e => e.Num).ToList();
            PayStyleLists = new ObservableCollection<PayStyleModel>(ggg);
            // The blank filler card is added after sorting, so it is always the last item.
            PayStyleLists.Add(new PayStyleModel()
            {
                PayStyleIco = "",
                PayStyleName = "      ",
                BkColor = "#88B6AF",
                FontColor = "#FFFFFF"
            });
            lbButton.ItemsSource = PayStyleLists;
        }

        public void SetPayableMoney(decimal money)
        {
            // Amounts are shown with two decimals: 12.5 becomes "12.50".
            textMoney.Text = money.ToString("0.00");
            // The moling amount comes from the shared CheckoutManager instance, not from the money
            // argument.
            molingMoney.Text = Modules.CheckoutManager.CheckoutManager.Instance().molingMoney.ToString("0.00");
            // Both text fields are already set at this point; any exception from the customer
            // display is caught and ignored, so a display problem does not stop the payment view.
            try
            {
                decimal toPay = money;
                Modules.OutsideDevice.CustomerDisplay.SetCustomerDisplay(Modules.OutsideDevice.CustomerDispiayType.Recive, toPay.ToString("0.00"));
            }
            catch
            {
            }
        }
        private void btnPayUnion_Click(object sender, RoutedEventArgs e)
        {
            if (clickUnionPayDalegate != null)
            { clickUnionPayDalegate(); }
        }
        private void YuanBtnPayUnion_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the pay id that is passed to clickDelegate.
            var btn = sender as Button;
            if (btn == null)
                return;
            if (clickDelegate != null)
            {
                clickDelegate(btn.Tag.ToString());
            }
        }

        private void GuidMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var height = GuidMain.ActualHeight;
            // Sizes scale with the grid height in steps of 150 pixels: a 300-pixel grid gives
            // section 2, so cards become 160 wide and 80 high with a margin of 20.
            var section = height / 150.0;
            ItemHeight = (decimal)section * 40;
            ItemWidth = (decimal)section * 80;
            ItemMargin = (decimal)section * 10;
        }

        public ICommand SelectItemCommand
        {
            // Created once on first read and then reused; the empty setter ignores any assigned
            // value.
            get
            {
                //初始化命令
                if (_SelectItemCommand == null)
                {
                    _SelectItemCommand = new RelayCommand(this.SelectItemClick);
                }
                return _SelectItemCommand;
            }
            set { }
        }

        private void border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var btn = sender as Border;
            if (btn == null||btn.Tag==null)
                return;

            // Without the "XT030100" permission the click does nothing.
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority("XT030100")) return;

            int no = 0;
            // A Tag that is not a number leaves no at 0: Tag "12" calls clickDelegate("12"), while
            // Tag "0" or any text goes to the union-pay callback.
            int.TryParse(btn.Tag.ToString(), out no);
            // Both callbacks are reached only when clickDelegate has been assigned.
            if (clickDelegate != null)
            {
                if (no == 0)
                {
                    clickUnionPayDalegate();//银联
                }
                else
                    clickDelegate(btn.Tag.ToString());
            }
        }

        private void SelectItemClick()
        {
            //被选中的
            var info = lbButton.SelectedItem as PayStyleModel;
            if (info == null)
                return;

            if (clickDelegate != null)
            {
                // Uses the same routing as the border click: PayId 0 goes to the union-pay
                // callback, and any other id goes to clickDelegate as a string.
                if (info.PayId == 0)
                {
                    clickUnionPayDalegate();//银联
                }
                else
                    clickDelegate(info.PayId.ToString());
            }

        }
    }
}
