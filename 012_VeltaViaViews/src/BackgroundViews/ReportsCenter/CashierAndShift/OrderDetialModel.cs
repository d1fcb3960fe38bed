/*
 * Holds one order's record, its checkout record, two display strings and two arrays for data
 * binding; every setter stores the value and then raises a change notification so bound views
 * refresh.
 */
using GarviTro;
using VeltaVia.ViewModel;
using VeltaVia.Views.BackgroundViews.ReportsCenter;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// Setters call the inherited OnPropertyChanged every time, even when the new value equals the
    /// old one.
    /// </summary>
    public class OrderDetialModel : ViewModelBase
    {
        private bill_order_data orderData;
        public bill_order_data OrderData
        {
            get { return orderData; }
            set
            {
                orderData = value;
                // The literal must match the property name exactly, or bound views will not
                // update; renaming the property means changing this string too.
                this.OnPropertyChanged("OrderData");
            }
        }


        private bill_checkout_info orderCheckOut;
        public bill_checkout_info OrderCheckOut
        {
            get { return orderCheckOut; }
            set { 
                orderCheckOut = value;
                this.OnPropertyChanged("OrderCheckOut");
            }
        }

        private string jFSCName;
        public string JFSCName
        {
            get { return jFSCName; }
            set {
                jFSCName = value;
                this.OnPropertyChanged("JFSCName");
            }
        }


        private string zTSCName;
        public string ZTSCName
        {
            get { return zTSCName; }
            set { 
                zTSCName = value;
                this.OnPropertyChanged("ZTSCName");
            }
        }

        private string[] dynamicPayMent;
        /// <summary>
        /// Only assigning a whole new array raises a notification; writing into an element of the
        /// current array does not.
        /// </summary>
        public string[] DynamicPayMent
        {
            get { return dynamicPayMent; }
            set { 
                dynamicPayMent = value;
                this.OnPropertyChanged("DynamicPayMent");

            }
        }

        private decimal[] dynamicPayMentMoney;
        /// <summary>
        /// As with DynamicPayMent, reassign the array to publish changed amounts.
        /// </summary>
        public decimal[] DynamicPayMentMoney
        {
            get { return dynamicPayMentMoney; }
            set { 
                dynamicPayMentMoney = value;
                this.OnPropertyChanged("DynamicPayMentMoney");
            }
        }


    }
}
