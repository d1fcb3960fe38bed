/*
 * A front-desk room toolbar that passes a clicked button's name to whatever handler the hosting
 * view assigns. Clicks reach RoomOpenMenuItems_Click, which reads the sender's Name and calls the
 * public roomToolBarDalegate field with that name if it is one of the listed buttons and a handler
 * is set. The host must assign the field after construction, and it then decides what each button
 * name does.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;

namespace VeltaVia.Views.FrontDeskViews.GuestRoomControl
{
    /// <summary>
    /// GuestRoomToolBarUCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomToolBarUCtrl : UserControl
    {
        /// <summary>
        /// 定义委托进入
        /// </summary>
        /// <param name="toolBtnName">工具按钮名称</param>
        public delegate void GuestRoomToolBarDalegate(string toolBtnName);

        /// <summary>
        /// 委托
        /// </summary>
        public GuestRoomToolBarDalegate roomToolBarDalegate;

        /// <summary>
        /// 构造方法
        /// </summary>
        public GuestRoomToolBarUCtrl()
        {
            // The toolbar starts with no receiver, so every click is dropped by the null checks
            // until the host assigns this field. Assigning with = replaces any earlier handler,
            // while += chains several, and each is then called in turn.
            roomToolBarDalegate = null;

            // Loading the XAML here also hooks up the Click handlers declared there, so clicks can
            // reach RoomOpenMenuItems_Click only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// 工具栏按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoomOpenMenuItems_Click(object sender, RoutedEventArgs e)
        {
            // The as cast yields null rather than throwing when the sender is not an ImageButton,
            // so a control of another type that shares this handler is ignored.
            ImageButton click = sender as ImageButton;

            if (click == null)
            {
                return;
            }

            // The button's Name is the whole message sent to the host, so the host's own dispatch
            // must use the same strings. Renaming a button in XAML changes what the host receives
            // and also drops that button from the switch below unless its case is renamed too.
            string name = click.Name;

            // Each case does the same thing, and the list acts only as a filter on which names are
            // forwarded. The match is exact and case-sensitive: a button named "btnRefresh" calls
            // the delegate with "btnRefresh", while one named "btnrefresh" or "btnExport" matches
            // no case and the click does nothing.
            switch (name)
            {
                case "btnGuestCheckIn":
                    if (roomToolBarDalegate != null)
                    {
                        // The handler runs synchronously inside the click event on the UI thread,
                        // so a slow handler stalls the toolbar and an exception it throws
                        // propagates out of this click handler.
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnReservation":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnRoomRenewal":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnDoorCardMaking":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnUnitedRoom":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnTransferRoom":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;

                case "btnAddGuester":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;

                case "btnSendHand":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnAssociatedHand":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnHandEntry":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnHandmanagement":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;

                case "btnMembershipCard":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnMemberRecharge":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;

                case "btnDeposit":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnPrintDeposit":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnPrintBill":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnGoodsConsumption":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;

                case "btnClean":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnCheckOut":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnReCheckOut":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnServiceReminder":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                case "btnRefresh":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
                // A new toolbar button needs its own case like this one, or its clicks never reach
                // the host.
                case "btnShiftHandover":
                    if (roomToolBarDalegate != null)
                    {
                        roomToolBarDalegate(name);
                    }
                    break;
            }
        }
    }
}
