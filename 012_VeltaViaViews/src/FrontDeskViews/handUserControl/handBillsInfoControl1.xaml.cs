/*
 * A user control holding a room record and a bill order. Assigning either property raises
 * PropertyChanged, and the control is its own DataContext, so bindings read these two properties
 * and refresh when a caller replaces them.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.FrontDeskViews.handUserControl
{
    /// <summary>
    /// handBillsInfoControl1.xaml 的交互逻辑
    /// </summary>
    public partial class handBillsInfoControl1 : UserControl, INotifyPropertyChanged
    {
        private base_room_Info _RoomTableData;
        private bill_order_data orderData;

        public base_room_Info RoomTableData
        {
            get { return _RoomTableData; }
            set
            {
                _RoomTableData = value;
                OnPropertyChanged("RoomTableData");
            }
        }
        public bill_order_data OrderData
        {
            get { return orderData; }
            set
            {
                orderData = value;
                OnPropertyChanged("OrderData");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            // With no subscriber the notification is simply skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        public handBillsInfoControl1()
        {
            InitializeComponent();
            // These run before DataContext is set, so both properties start as null without any
            // binding receiving a change.
            this.RoomTableData = null;
            this.OrderData = null;
            this.DataContext = this;//数据绑定的一种方法。
        }
    }
}
