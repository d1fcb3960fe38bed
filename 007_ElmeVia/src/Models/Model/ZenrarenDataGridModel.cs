/*
 * Gathers into one object the values for a single row: hand info, staff, cashier way, money
 * amounts, a service item, goods, package or ticket record, member data and a child service item.
 * Each property setter stores its value in a backing field and then calls OnPropertyChanged from
 * ViewModelBase with the property's own name. No setter checks, converts or compares the incoming
 * value, so every assignment triggers the call, even one that repeats the current value or sets
 * null. Three backing fields are public, and writing them directly skips that call.
 */
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    public class ZenrarenDataGridModel : ViewModelBase
    {
        private base_hand_info _HandInfoData;
        private int _YxNo;
        private string _YxName;
        /// <summary>
        /// YajinMoney and the other decimal amounts accept any value, including zero and negatives,
        /// and are stored without rounding.
        /// </summary>
        private decimal _YajinMoney;
        private string _OpenBillingStaffName;
        private base_cashier_way _CashierWay;
        private decimal _BillCommissionMoney;
        /// <summary>
        /// This is the public backing field of IsChecked; assigning it directly changes the value
        /// without the OnPropertyChanged call that the property makes.
        /// </summary>
        public bool isChecked;
        private string _MpItemName;
        private base_server_item_info _ServerItem;
        private base_goods_info _GoodsItem;
        private sale_package_data _PackageItem;
        private ticket_record_surface _RecordItem;
        private string _TicketName;
        private decimal _ServerItemAmount;
        /// <summary>
        /// This is the public backing field of MemData; writing memData instead of MemData changes
        /// the value without calling OnPropertyChanged.
        /// </summary>
        public mem_data memData;
        private string _Remark;
        private int _ChildItemCount;
        private base_server_item_info _ChildServerItem;
        /// <summary>
        /// This is the public backing field of KtEmpModel and is bypassed in the same way as
        /// isChecked and memData when written directly.
        /// </summary>
        public emp_staff_info ktEmpModel;

        public base_hand_info HandInfoData
        {
            get { return _HandInfoData; }
            set
            {
                _HandInfoData = value;
                OnPropertyChanged("HandInfoData");
            }
        }

        /// <summary>
        /// The value is kept in _YxNo, but the string passed is "Yxpk", the property name, not the
        /// field name. Because the name is plain text, renaming the property requires changing this
        /// string by hand.
        /// </summary>
        public int Yxpk
        {
            get { return _YxNo; }
            set
            {
                _YxNo = value;
                OnPropertyChanged("Yxpk");
            }
        }

        public string YxName
        {
            get { return _YxName; }
            set
            {
                _YxName = value;
                OnPropertyChanged("YxName");
            }
        }

        public decimal YajinMoney
        {
            get { return _YajinMoney; }
            set
            {
                _YajinMoney = value;
                OnPropertyChanged("YajinMoney");
            }
        }
        public string OpenBillingStaffName
        {
            get { return _OpenBillingStaffName; }
            set
            {
                _OpenBillingStaffName = value;
                OnPropertyChanged("OpenBillingStaffName");
            }
        }

        public base_cashier_way CashierWay
        {
            get { return _CashierWay; }
            set
            {
                _CashierWay = value;
                OnPropertyChanged("CashierWay");
            }
        }
        public decimal BillCommissionMoney
        {
            get { return _BillCommissionMoney; }
            set
            {
                _BillCommissionMoney = value;
                OnPropertyChanged("BillCommissionMoney");
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string MpItemName
        {
            get { return _MpItemName; }
            set
            {
                _MpItemName = value;
                OnPropertyChanged("MpItemName");
            }
        }
        /// <summary>
        /// ServerItem, GoodsItem, PackageItem and RecordItem are independent. Setting one neither
        /// clears nor checks the others, so a row may hold several of them at once or none.
        /// </summary>
        public base_server_item_info ServerItem
        {
            get { return _ServerItem; }
            set
            {
                _ServerItem = value;
                OnPropertyChanged("ServerItem");
            }
        }

        public base_goods_info GoodsItem
        {
            get { return _GoodsItem; }
            set
            {
                _GoodsItem = value;
                OnPropertyChanged("GoodsItem");
            }
        }
        public sale_package_data PackageItem
        {
            get { return _PackageItem; }
            set
            {
                _PackageItem = value;
                OnPropertyChanged("PackageItem");
            }
        }
        public ticket_record_surface RecordItem
        {
            get { return _RecordItem; }
            set
            {
                _RecordItem = value;
                OnPropertyChanged("RecordItem");
            }
        }


        public string TicketName
        {
            get { return _TicketName; }
            set
            {
                _TicketName = value;
                OnPropertyChanged("TicketName");
            }
        }

        public decimal ServerItemAmount
        {
            get { return _ServerItemAmount; }
            set
            {
                _ServerItemAmount = value;
                OnPropertyChanged("ServerItemAmount");
            }
        }

        public mem_data MemData
        {
            get { return memData; }
            set
            {
                memData = value;
                OnPropertyChanged("MemData");
            }
        }

        public string Remark
        {
            get { return _Remark; }
            set
            {
                _Remark = value;
                OnPropertyChanged("Remark");
            }
        }

        /// <summary>
        /// ChildItemCount is not derived from ChildServerItem. Callers set both, and nothing keeps
        /// the count in step with that item.
        /// </summary>
        public int ChildItemCount
        {
            get { return _ChildItemCount; }
            set
            {
                _ChildItemCount = value;
                OnPropertyChanged("ChildItemCount");
            }
        }

        public base_server_item_info ChildServerItem
        {
            get { return _ChildServerItem; }
            set
            {
                _ChildServerItem = value;
                OnPropertyChanged("ChildServerItem");
            }
        }

        /// <summary>
        /// Like every other reference property here, this setter accepts null and passes
        /// "KtEmpModel", not the field name ktEmpModel.
        /// </summary>
        public emp_staff_info KtEmpModel
        {
            get { return ktEmpModel; }
            set
            {
                ktEmpModel = value;
                OnPropertyChanged("KtEmpModel");
            }
        }
    }
}
