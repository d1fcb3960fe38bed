/*
 * Holds one bill's order and checkout records, along with several money amounts and text labels,
 * as a set of settable properties. Each setter stores the value and then calls the base class's
 * OnPropertyChanged with that property's name. There is no check for an unchanged value, so every
 * assignment makes the call. The class computes nothing itself: callers fill the properties, and
 * nothing here ties the amounts to each other or to the held records.
 */
using System.Windows;
using System.Windows.Threading;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    public class BillOrderModel :ViewModelBase
    {
        private GarviTro.bill_order_data _OrderDataModel;
        /// <summary>
        /// The setter runs only when the whole reference is replaced. Changing fields inside the
        /// held object goes past it and makes no OnPropertyChanged call from this class.
        /// </summary>
        public GarviTro.bill_order_data OrderDataModel
        {
            get { return _OrderDataModel; }
            set 
            {
                _OrderDataModel = value;
                this.OnPropertyChanged("OrderDataModel");
            }
        }
        private GarviTro.bill_checkout_info _CheckoutInfoModel;
        public GarviTro.bill_checkout_info CheckoutInfoModel
        {
            get { return _CheckoutInfoModel; }
            set
            {
                _CheckoutInfoModel = value;
                this.OnPropertyChanged("CheckoutInfoModel");
            }
        }
        /// <summary>
        /// Until assigned, this and the other decimal fields hold 0, so a zero amount cannot be
        /// told apart from one that was never set.
        /// </summary>
        private decimal _YouhuiMoney;
        public decimal YouhuiMoney
        {
            get { return _YouhuiMoney; }
            set { _YouhuiMoney = value;
                this.OnPropertyChanged("YouhuiMoney");
            }
        }
        private decimal _RoomMoney;
        public decimal RoomMoney
        {
            get { return _RoomMoney; }
            set { _RoomMoney = value; 
                this.OnPropertyChanged("RoomMoney"); }
        }
        private decimal _RoomYouHuiMoney;
        public decimal RoomYouHuiMoney
        {
            get { return _RoomYouHuiMoney; }
            set { _RoomYouHuiMoney = value;
                this.OnPropertyChanged("RoomYouHuiMoney");
            }
        }
        /// <summary>
        /// The string fields start as null, not empty, so callers reading them before any
        /// assignment must allow for null.
        /// </summary>
        private string _StrTypeName;
        public string StrTypeName
        {
            get { return _StrTypeName; }
            set { _StrTypeName = value; 
                // Each literal passed to OnPropertyChanged must stay identical to its property's
                // name. Renaming the property alone leaves the call passing the old name.
                this.OnPropertyChanged("StrTypeName"); 
            }
        }
        private string _StrTypeNo;
        public string StrTypeNo
        {
            get { return _StrTypeNo; }
            set { _StrTypeNo = value;
                this.OnPropertyChanged("StrTypeNo");
            }
        }
        private string _StrTableName;
        public string StrTableName
        {
            get { return _StrTableName; }
            set { _StrTableName = value;
                this.OnPropertyChanged("StrTableName");
            }
        }
        private decimal _SpYouHuiMoney;
        public decimal SpYouHuiMoney
        {
            get { return _SpYouHuiMoney; }
            set { _SpYouHuiMoney = value;
                this.OnPropertyChanged("SpYouHuiMoney");
            }
        }
        private decimal _QcMoney;
        public decimal QcMoney
        {
            get { return _QcMoney; }
            set
            {
                _QcMoney = value;
                this.OnPropertyChanged("QcMoney");
            }
        }
        /// <summary>
        /// Like the two bill records above, this reference stays null until a caller assigns one.
        /// </summary>
        private mem_recharge_time_record _MemRechargeTimeRecord;
        public mem_recharge_time_record MemRechargeTimeRecord
        {
            get { return _MemRechargeTimeRecord; }
            set { _MemRechargeTimeRecord = value; 
                this.OnPropertyChanged("MemRechargeTimeRecord");
            }
        }
        private string _JFSCName;
        public string JFSCName
        {
            get { return _JFSCName; }
            set { _JFSCName = value;
                this.OnPropertyChanged("JFSCName");
            }
        }
        private string _ZTSCName;
        public string ZTSCName
        {
            get { return _ZTSCName; }
            set { _ZTSCName = value;
                this.OnPropertyChanged("ZTSCName");
            }
        }
        /// <summary>
        /// This setter follows the same store-then-notify order as the others, so the new value is
        /// already readable when OnPropertyChanged runs.
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value;
                this.OnPropertyChanged("Remark");
            }
        }
    }
}
