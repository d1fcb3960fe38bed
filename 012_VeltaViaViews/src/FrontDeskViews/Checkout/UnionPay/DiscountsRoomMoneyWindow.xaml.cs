/*
 * Lets the user adjust each room's price, either as a percentage of the original price or as an
 * amount. The caller sets m_RoomInforClassList before the window loads. On load, every room is
 * reset to 100% and to its original price, then wrapped in an observable collection for the grid.
 * The items are the caller's own objects, so edits change them directly. Confirming hands the
 * collection to the callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenteTia.Template;


namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// DiscountsRoomMoneyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DiscountsRoomMoneyWindow : WindowBase
    {
        public ObservableCollection<RoomInforClass> roomInforClassList;
        public ObservableCollection<RoomInforClass> RoomInforClassList
        {
            get { return roomInforClassList; }
            set { roomInforClassList = value; OnPropertyChanged("RoomInforClassList"); }
        }
        public RoomInforClass selectRoomInforClass;
        public RoomInforClass SelectRoomInforClass
        {
            get { return selectRoomInforClass; }
            set { selectRoomInforClass = value; OnPropertyChanged("SelectRoomInforClass"); }
        }
        /// <summary>
        /// Input list set by the caller. If it is null, the grid stays empty and confirming does
        /// nothing.
        /// </summary>
        public List<RoomInforClass> m_RoomInforClassList;

        public System.Action<ObservableCollection<RoomInforClass>> delegateDiscountsMethod = null;

        public DiscountsRoomMoneyWindow()
        {
            InitializeComponent();

            // Assigns the backing field without a change notification. This works because it runs
            // before DataContext is set, so the first binding reads the field.
            roomInforClassList = new ObservableCollection<RoomInforClass>();
            this.DataContext = this;
        }
        /// <summary>
        /// 加载时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            initRoommoneyDiscounts();
        }
        private void initRoommoneyDiscounts()
        {
            if (m_RoomInforClassList == null)
            {
                return;
            }
            foreach (RoomInforClass item in m_RoomInforClassList)
            {
                // The discount is a percentage, so 100 means full price.
                item.ShowRoommoneyDiscount = 100.0M;
                // A null f_guest_room_money is shown as 0.
                item.ShowRoomMoney = item.RoomInfoModel.f_guest_room_money.GetValueOrDefault();
            }
            // Going through the property raises the change notification, so the grid rebinds to
            // the new collection.
            this.RoomInforClassList = new ObservableCollection<RoomInforClass>(m_RoomInforClassList);
            
        }

        /// <summary>
        /// 金额输入框失去焦点时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxRoomMoneyOrderDataGrid_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectRoomInforClass == null)
            {
                return;
            }
            // Derives the percentage from the entered amount. With a price of 200 and an amount of
            // 150, the result is 150 / 200 * 100 = 75. A price of 0 sets the percentage to 0 so
            // the code never divides by zero.
            if (SelectRoomInforClass.RoomInfoModel.f_guest_room_money.GetValueOrDefault() != 0)
            {
                SelectRoomInforClass.ShowRoommoneyDiscount = SelectRoomInforClass.ShowRoomMoney / SelectRoomInforClass.RoomInfoModel.f_guest_room_money.Value * 100.0M;
            
            }
            else
            {
                SelectRoomInforClass.ShowRoommoneyDiscount = 0;
            }
        }
        /// <summary>
        /// 文本改变时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxEx_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (SelectRoomInforClass == null)
            {
                return;
            }
            // Derives the amount from the percentage whatever the sender. With a price of 200 and
            // 80%, 200 * 80 = 16000, which is divided by 100 to give 160. A zero product stays 0.
            SelectRoomInforClass.ShowRoomMoney = SelectRoomInforClass.RoomInfoModel.f_guest_room_money.GetValueOrDefault() * SelectRoomInforClass.ShowRoommoneyDiscount;
            if (SelectRoomInforClass.ShowRoomMoney != 0)
            {
                SelectRoomInforClass.ShowRoomMoney = SelectRoomInforClass.ShowRoomMoney / 100.0M;
            }
        }
        /// <summary>
        ///  确认按钮
        /// </summary>
        private void InputNumber_ConfirmClick(object sender, System.Windows.RoutedEventArgs e)
        {

            // With no rooms, the window stays open.
            if (RoomInforClassList == null || RoomInforClassList.Count == 0)
            {
                return;
            }

            // If no callback is set, confirming only closes the window. The edits are still on the
            // shared items.
            if (delegateDiscountsMethod != null)
            {
                delegateDiscountsMethod(RoomInforClassList);
            }
            this.Close();
        }

        /// <summary>
        /// 重置按钮
        /// </summary>
        private void buttonResetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (SelectRoomInforClass == null)
            {
                return;
            }
            // Only the percentage returns to 100; this method does not recompute the amount.
            SelectRoomInforClass.ShowRoommoneyDiscount = 100.0M;
        }
    }
}
