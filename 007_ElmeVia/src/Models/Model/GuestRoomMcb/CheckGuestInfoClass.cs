/*
 * Holds one guest's check-in details as bindable state, such as identity, document, room, stay
 * dates, prices, breakfast and extra bed, guest source, staff, billing amounts and a photo. Every
 * property follows one pattern: the setter stores the value in its backing field and then calls
 * OnChanged with the property's name, so anything bound through INotifyPropertyChanged re-reads
 * it. The class does no validation and does not work out one value from another. Values such as
 * the balance or the leave time are only what callers assign.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using GarviTro;
using ElmeVia.Models.Model;

namespace ElmeVia.Models.Model.GuestRoomMcb
{
    /// <summary>
    /// Listeners hear about property assignments only through the PropertyChanged event. The
    /// setters raise it even when the new value equals the old one, so assigning the same value
    /// twice fires twice.
    /// </summary>
    public class CheckGuestInfoClass : INotifyPropertyChanged
    {
        private string guestName; //住客姓名

        /// <summary>
        /// 住客姓名
        /// </summary>
        public string GuestName
        {
            get { return guestName; }
            // The string passed to OnChanged must match the property name exactly. A mismatched
            // string would raise the event for a name no binding watches, and the bound view would
            // go stale without any error.
            set { guestName = value; OnChanged("GuestName"); }
        }
        private string guestTelephone; //联系电话

        /// <summary>
        /// 联系电话
        /// </summary>
        public string GuestTelephone
        {
            get { return guestTelephone; }
            set { guestTelephone = value; OnChanged("GuestTelephone"); }
        }
        /// <summary>
        /// The int is stored as given; the class defines no range or meaning for its values.
        /// </summary>
        private int gusetSex; //住客性别

        /// <summary>
        /// 住客性别
        /// </summary>
        public int GusetSex
        {
            get { return gusetSex; }
            // The notification string copies the property's spelling, GusetSex, so renaming one
            // without the other breaks the binding.
            set { gusetSex = value; OnChanged("GusetSex"); }
        }
        /// <summary>
        /// The list starts as an empty collection rather than null, so a binding can enumerate it
        /// before any countries are loaded.
        /// </summary>
        private ObservableCollection<CountryClass> countryClassList = new ObservableCollection<CountryClass>(); //国家列表

        /// <summary>
        /// 国家列表
        /// </summary>
        public ObservableCollection<CountryClass> CountryClassList
        {
            get { return countryClassList; }
            // Replacing the whole collection raises CountryClassList. Adding or removing items
            // instead relies on ObservableCollection's own change events.
            set { countryClassList = value; OnChanged("CountryClassList"); }
        }
        private int documentType; //证件类型

        /// <summary>
        /// 证件类型
        /// </summary>
        public int DocumentType
        {
            get { return documentType; }
            set { documentType = value; OnChanged("DocumentType"); }
        }
        /// <summary>
        /// The selection starts as a new, empty CountryClass instance, not null. Code that reads it
        /// before a real choice is made sees that default object.
        /// </summary>
        private CountryClass selectCountryData = new CountryClass(); //当前选中的国家数据

        /// <summary>
        /// 当前选中的国家数据
        /// </summary>
        public CountryClass SelectCountryData
        {
            get { return selectCountryData; }
            set { selectCountryData = value; OnChanged("SelectCountryData"); }
        }
        private string certificateNo; //证件号

        /// <summary>
        /// 证件号
        /// </summary>
        public string CertificateNo
        {
            get { return certificateNo; }
            set { certificateNo = value; OnChanged("CertificateNo"); }
        }
        /// <summary>
        /// Until assigned, a DateTime field holds DateTime.MinValue. Code reading Birthday,
        /// OccupancyTime, LeaveTime or RegistrationTime should expect that value on a fresh
        /// instance.
        /// </summary>
        private DateTime birthday; //出生日期

        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime Birthday
        {
            get { return birthday; }
            set { birthday = value; OnChanged("Birthday"); }
        }
        private string countryName; //国家

        /// <summary>
        /// 国家
        /// </summary>
        public string CountryName
        {
            get { return countryName; }
            set { countryName = value; OnChanged("CountryName"); }
        }
        private string guestAddress; //家庭地址

        /// <summary>
        /// 家庭地址
        /// </summary>
        public string GuestAddress
        {
            get { return guestAddress; }
            set { guestAddress = value; OnChanged("GuestAddress"); }
        }
        private string portOfEntry; //出境地

        /// <summary>
        /// 出境地
        /// </summary>
        public string PortOfEntry
        {
            get { return portOfEntry; }
            set { portOfEntry = value; OnChanged("PortOfEntry"); }
        }

        private string certificateAddress; //证件地址

        /// <summary>
        /// 证件地址
        /// </summary>
        public string CertificateAddress
        {
            get { return certificateAddress; }
            set { certificateAddress = value; OnChanged("CertificateAddress"); }
        }

        private string roomType; //房间类型
        /// <summary>
        /// 房间类型
        /// </summary>
        public string RoomType
        {
            get { return roomType; }
            set { roomType = value; OnChanged("RoomType"); }
        }

        private string roomNo; //房间号
        /// <summary>
        /// 房间号
        /// </summary>
        public string RoomNo
        {
            get { return roomNo; }
            set { roomNo = value; OnChanged("RoomNo"); }
        }

        /// <summary>
        /// Like the country list, this starts empty rather than null, and item changes notify
        /// through the collection itself.
        /// </summary>
        private ObservableCollection<OccupancyTypeClass> occupancyTypeClassList = new ObservableCollection<OccupancyTypeClass>(); //入住类型列表
        /// <summary>
        /// 入住类型列表
        /// </summary>
        public ObservableCollection<OccupancyTypeClass> OccupancyTypeClassList
        {
            get { return occupancyTypeClassList; }
            set { occupancyTypeClassList = value; OnChanged("OccupancyTypeClassList"); }
        }

        /// <summary>
        /// Unlike the country selection, this field has no initializer, so it is null until
        /// something assigns it.
        /// </summary>
        private OccupancyTypeClass selectOccupancyType; //入住方式
        /// <summary>
        /// 入住方式
        /// </summary>
        public OccupancyTypeClass SelectOccupancyType
        {
            get { return selectOccupancyType; }
            set { selectOccupancyType = value; OnChanged("SelectOccupancyType"); }
        }

        /// <summary>
        /// Stored as decimal, so a fractional number of days is accepted. Nothing here ties it to
        /// OccupancyTime or LeaveTime.
        /// </summary>
        private decimal occupancyDay; //预住天数
        /// <summary>
        /// 预住天数
        /// </summary>
        public decimal OccupancyDay
        {
            get { return occupancyDay; }
            set { occupancyDay = value; OnChanged("OccupancyDay"); }
        }

        private DateTime occupancyTime; //入住日期
        /// <summary>
        /// 入住日期
        /// </summary>
        public DateTime OccupancyTime
        {
            get { return occupancyTime; }
            set { occupancyTime = value; OnChanged("OccupancyTime"); }
        }

        private DateTime leaveTime; //离店日期
        /// <summary>
        /// 离店日期
        /// </summary>
        public DateTime LeaveTime
        {
            get { return leaveTime; }
            set { leaveTime = value; OnChanged("LeaveTime"); }
        }

        private decimal roomPrice; //房间单价
        /// <summary>
        /// 房间单价
        /// </summary>
        public decimal RoomPrice
        {
            get { return roomPrice; }
            set { roomPrice = value; OnChanged("RoomPrice"); }
        }

        /// <summary>
        /// Binding engines subscribe here. With no subscribers the field is null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every setter. It builds a PropertyChangedEventArgs with the given name and
        /// passes this instance as the sender.
        /// </summary>
        private void OnChanged(string propertyName)
        {
            // With no subscriber attached, the call is skipped, so setting properties on an
            // unbound instance does nothing beyond storing the value.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Kept as an int; the class neither checks its range nor applies it to RoomPrice.
        /// </summary>
        private int discount; //折扣
        /// <summary>
        /// 折扣
        /// </summary>
        public int Discount
        {
            get { return discount; }
            set { discount = value; OnChanged("Discount"); }
        }

        /// <summary>
        /// The flag and BreakfastNum are independent. Setting one never changes the other, and
        /// IsBreakfastName is also a separate string the caller must keep in step.
        /// </summary>
        private bool isBreakfast; //是否含早餐
        /// <summary>
        /// 是否含早餐
        /// </summary>
        public bool IsBreakfast
        {
            get { return isBreakfast; }
            set { isBreakfast = value; OnChanged("IsBreakfast"); }
        }

        private int breakfastNum; //早餐份数
        /// <summary>
        /// 早餐份数
        /// </summary>
        public int BreakfastNum
        {
            get { return breakfastNum; }
            set { breakfastNum = value; OnChanged("BreakfastNum"); }
        }

        private bool isAddBed; //是否加床
        /// <summary>
        /// 是否加床
        /// </summary>
        public bool IsAddBed
        {
            get { return isAddBed; }
            set { isAddBed = value; OnChanged("IsAddBed"); }
        }

        private decimal addBedMoney; //加床金额
        /// <summary>
        /// 加床金额
        /// </summary>
        public decimal AddBedMoney
        {
            get { return addBedMoney; }
            set { addBedMoney = value; OnChanged("AddBedMoney"); }
        }

        private int guestSource; //客源
        /// <summary>
        /// 客源
        /// </summary>
        public int GuestSource
        {
            get { return guestSource; }
            set { guestSource = value; OnChanged("GuestSource"); }
        }

        /// <summary>
        /// This is a plain List, not an ObservableCollection. Adding or removing staff raises
        /// nothing, and a bound view updates only when a whole new list is assigned.
        /// </summary>
        private List<emp_staff_info> staffModelList = new List<emp_staff_info>(); //员工列表
        /// <summary>
        /// 员工列表
        /// </summary>
        public List<emp_staff_info> StaffModelList
        {
            get { return staffModelList; }
            set { staffModelList = value; OnChanged("StaffModelList"); }
        }

        /// <summary>
        /// Null until assigned, like SelectOccupancyType.
        /// </summary>
        private emp_staff_info selectStaffModel; //当前选中的员工
        /// <summary>
        /// 当前选中的员工
        /// </summary>
        public emp_staff_info SelectStaffModel
        {
            get { return selectStaffModel; }
            set { selectStaffModel = value; OnChanged("SelectStaffModel"); }
        }

        private int individualGuest; //散客
        /// <summary>
        /// 散客
        /// </summary>
        public int IndividualGuest
        {
            get { return individualGuest; }
            set { individualGuest = value; OnChanged("IndividualGuest"); }
        }

        private string billNo; //单号
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; OnChanged("BillNo"); }
        }

        private string operatorName; //操作员
        /// <summary>
        /// 操作员
        /// </summary>
        public string OperatorName
        {
            get { return operatorName; }
            set { operatorName = value; OnChanged("OperatorName"); }
        }

        private DateTime registrationTime; //登记时间
        /// <summary>
        /// 登记时间
        /// </summary>
        public DateTime RegistrationTime
        {
            get { return registrationTime; }
            set { registrationTime = value; OnChanged("RegistrationTime"); }
        }

        private string remarks; //备注
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get { return remarks; }
            set { remarks = value; OnChanged("Remarks"); }
        }

        /// <summary>
        /// RemainingAmount, ReserveCollectMoney and Balance are three separate stored values. No
        /// arithmetic links them here, so callers set each one.
        /// </summary>
        private decimal remainingAmount; //剩余金额
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal RemainingAmount
        {
            get { return remainingAmount; }
            set { remainingAmount = value; OnChanged("RemainingAmount"); }
        }

        private decimal reserveCollectMoney; //预收金额
        /// <summary>
        /// 预收金额
        /// </summary>
        public decimal ReserveCollectMoney
        {
            get { return reserveCollectMoney; }
            set { reserveCollectMoney = value; OnChanged("ReserveCollectMoney"); }
        }

        private decimal balance; //余额
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            get { return balance; }
            set { balance = value; OnChanged("Balance"); }
        }

        /// <summary>
        /// This backing field is public. Code that writes it directly skips OnChanged, and bound
        /// views will not see the change; assigning through the property raises the event.
        /// </summary>
        public guest_room_checking_in_info guestRoomCheckingInInfo; //入住信息
        /// <summary>
        /// 入住信息
        /// </summary>
        public guest_room_checking_in_info GuestRoomCheckingInInfo
        {
            get { return guestRoomCheckingInInfo; }
            set { guestRoomCheckingInInfo = value; OnChanged("GuestRoomCheckingInInfo"); }
        }

        /// <summary>
        /// Also a public backing field, with the same effect. Direct writes to statusName raise no
        /// notification.
        /// </summary>
        public string statusName; //状态名称
        /// <summary>
        /// 状态名称
        /// </summary>
        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; OnChanged("StatusName"); }
        }

        /// <summary>
        /// Public field as well. This name string and the IndividualGuest int are stored separately
        /// and not kept in sync by this class.
        /// </summary>
        public string individualGuestName; //散客名称
        /// <summary>
        /// 散客名称
        /// </summary>
        public string IndividualGuestName
        {
            get { return individualGuestName; }
            set { individualGuestName = value; OnChanged("IndividualGuestName"); }
        }

        /// <summary>
        /// Public field whose text sits beside the GuestSource int. Neither is derived from the
        /// other here.
        /// </summary>
        public string guestSourceName; //客源名称
        /// <summary>
        /// 客源名称
        /// </summary>
        public string GuestSourceName
        {
            get { return guestSourceName; }
            set { guestSourceName = value; OnChanged("GuestSourceName"); }
        }

        private string isBreakfastName; //是否含早餐名称
        /// <summary>
        /// 是否含早餐名称
        /// </summary>
        public string IsBreakfastName
        {
            get { return isBreakfastName; }
            set { isBreakfastName = value; OnChanged("IsBreakfastName"); }
        }

        /// <summary>
        /// Stored as given, with no link to BreakfastNum or any other count in this class.
        /// </summary>
        private int amount; //数量
        /// <summary>
        /// 数量
        /// </summary>
        public int Amount
        {
            get { return amount; }
            set { amount = value; OnChanged("Amount"); }
        }

        /// <summary>
        /// Holds a WPF BitmapImage for display. Replacing it raises ImagePeople, but changes made
        /// inside the existing image object do not pass through this setter.
        /// </summary>
        private BitmapImage imagePeople; //住客照片
        /// <summary>
        /// 住客照片
        /// </summary>
        public BitmapImage ImagePeople
        {
            get { return imagePeople; }
            set { imagePeople = value; OnChanged("ImagePeople"); }
        }
    }
}
