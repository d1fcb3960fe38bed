/*
 * Holds the display values for one room's operation (name, open and used time, rule, room and
 * service money, status) for data binding. Each setter stores the value and then raises a change
 * notification through ViewModelBase.OnPropertyChanged, using a property name returned by
 * fLIYIYyCOPf.
 */
namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    using rx3yOOWEHP65iZQubr8;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using VeltaVia.ViewModel;

    /// <summary>
    /// Every property here follows the same pattern: a plain backing field, and a setter that
    /// always notifies, even when the new value equals the old one.
    /// </summary>
    public class RoomOperatrInfo : ViewModelBase
    {
        private string roomName;
        private string roomOpenTime;
        private string roomUserTime;
        private string roomRuleName;
        private decimal roomMoney;
        private decimal roomServerMoney;
        private string roomOperateStatus;

        public RoomOperatrInfo()
        {
        }

        public string RoomName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomName = value;
                // Notification follows the store, so bound views reading the property see the new
                // value.
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x171C));
            }
        }

        public string RoomOpenTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomOpenTime;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The open time is kept as text. Any formatting is left to whoever sets it.
                this.roomOpenTime = value;
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf5bc));
            }
        }

        public string RoomUserTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomUserTime;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomUserTime = value;
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf5d8));
            }
        }

        public string RoomRuleName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomRuleName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomRuleName = value;
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf5f4));
            }
        }

        /// <summary>
        /// Unformatted decimal amount. Its display format is decided by the binding or view.
        /// </summary>
        public decimal RoomMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomMoney;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomMoney = value;
                // Raised after the field changes, like every other setter in this class.
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0x1996));
            }
        }

        public decimal RoomServerMoney
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomServerMoney;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomServerMoney = value;
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf610));
            }
        }

        /// <summary>
        /// Free-text status with no checks on its value.
        /// </summary>
        public string RoomOperateStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.roomOperateStatus;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.roomOperateStatus = value;
                this.OnPropertyChanged(QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(0xf632));
            }
        }
    }
}
