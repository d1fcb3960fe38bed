/*
 * Holds three bindable view-model classes, for staff commission, four-lamp device data and a
 * guest's room stay, each deriving from ViewModelBase. Every property pairs a backing field with a
 * setter that first stores the value and then passes the property's name to OnPropertyChanged, so
 * the new value is already readable when the notification goes out. No setter compares the old and
 * new values, so assigning the same value again still raises a notification. No property is
 * computed from another: amounts, counts, dates, display names and selections hold only what
 * callers assign. The classes share no state and need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VallaNia.Models.Model;
using GarviTro;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 员工提成单例类
    /// </summary>
    public class StaffCommissionModel : ViewModelBase
    {
        /// <summary>
        /// Starts as null, because the empty constructor sets nothing, so anything bound to
        /// SelectStaffInfo sees null until a caller assigns a record. The setter does not check
        /// that the record belongs to AllEmpStaffInfo.
        /// </summary>
        private emp_staff_info selectStaffInfo;
        /// <summary>
        /// 选择员工信息
        /// </summary>
        public emp_staff_info SelectStaffInfo
        {
            get { return selectStaffInfo; }
            // The field is written before OnPropertyChanged so that a handler reading
            // SelectStaffInfo during the notification gets the new record. The name is passed as a
            // string literal, so renaming the property also means changing this text.
            set
            {
                selectStaffInfo = value;
                OnPropertyChanged("SelectStaffInfo");
            }
        }
        /// <summary>
        /// Null until assigned. Only replacing the whole collection goes through this setter, which
        /// uses nameof and so follows renames. Adding or removing items in an existing
        /// ObservableCollection raises that collection's own change events instead.
        /// </summary>
        private ObservableCollection<emp_staff_info> allEmpStaffInfo;
        /// <summary>
        /// 员工信息
        /// </summary>
        public ObservableCollection<emp_staff_info> AllEmpStaffInfo
        {
            get { return allEmpStaffInfo; }
            set
            {
                allEmpStaffInfo = value;
                OnPropertyChanged(nameof(AllEmpStaffInfo));
            }
        }
        /// <summary>
        /// Starts false. IsAssignGuest and AssignGuestFlag are separate fields with separate
        /// notifications, and setting one leaves the other unchanged.
        /// </summary>
        private bool isAssignGuest = false;
        /// <summary>
        /// 是否是指定客人
        /// </summary>
        public bool IsAssignGuest
        {
            get
            {
                return isAssignGuest;
            }
            set
            {
                isAssignGuest = value;
                OnPropertyChanged("IsAssignGuest");
            }
        }
        /// <summary>
        /// A plain int with a default of 0. No range check is made, so any integer is stored and
        /// announced.
        /// </summary>
        private int commissionState = 0;
        /// <summary>
        /// 提成状态
        /// </summary>
        public int CommissionState
        {
            get { return commissionState; }
            set
            {
                commissionState = value;
                OnPropertyChanged("CommissionState");
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so a new instance returns a non-null
        /// Position. A caller can still assign null, which is stored as given.
        /// </summary>
        private string position = "";
        /// <summary>
        /// 职位编码
        /// </summary>
        public string Position
        {
            get { return position; }
            set
            {
                position = value;
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// Ratio and FixedMoney are stored independently of CommissionType. Nothing in this class
        /// clears one when the other is set, and negative values are accepted.
        /// </summary>
        private decimal ratio = 0;
        /// <summary>
        /// 百分比
        /// </summary>
        public decimal Ratio
        {
            get { return ratio; }
            set
            {
                ratio = value;
                OnPropertyChanged("Ratio");
            }
        }
        private decimal fixedMoney = 0;
        /// <summary>
        /// 金额
        /// </summary>
        public decimal FixedMoney
        {
            get { return fixedMoney; }
            set
            {
                fixedMoney = value;
                OnPropertyChanged("FixedMoney");
            }
        }
        /// <summary>
        /// A public field with a default of 3. Code that assigns commissionType directly changes
        /// the value without calling OnPropertyChanged, so bound views see only changes made
        /// through CommissionType.
        /// </summary>
        public int commissionType = 3;
        /// <summary>
        /// 是否是百分比
        /// </summary>
        public int CommissionType
        {
            get { return commissionType; }
            set
            {
                commissionType = value;
                OnPropertyChanged("CommissionType");
            }
        }
        /// <summary>
        /// Starts false and is only stored and announced; no member of this class reads it.
        /// </summary>
        private bool isModification = false;
        /// <summary>
        /// 是否是修改
        /// </summary>
        public bool IsModification
        {
            get { return isModification; }
            set
            {
                isModification = value;
                OnPropertyChanged("IsModification");
            }
        }
        /// <summary>
        /// DefaultRatio and DefaultFixedMoney are separate from Ratio and FixedMoney. Setting a
        /// default does not copy it into the working value, so a caller that wants them to match
        /// must assign both.
        /// </summary>
        private decimal defaultRatio = 0;
        /// <summary>
        /// 默认提成比例
        /// </summary>
        public decimal DefaultRatio
        {
            get
            {
                return defaultRatio;
            }
            set
            {
                defaultRatio = value;
                OnPropertyChanged("DefaultRatio");
            }
        }
        private decimal defaultFixedMoney = 0;
        /// <summary>
        /// 默认提成金额
        /// </summary>
        public decimal DefaultFixedMoney
        {
            get { return defaultFixedMoney; }
            set
            {
                defaultFixedMoney = value;
                OnPropertyChanged("DefaultFixedMoney");
            }
        }
        /// <summary>
        /// Backing field for Id, which is exposed after the constructor. It stays 0 until a caller
        /// assigns an id.
        /// </summary>
        private int id;
        private bool assignGuestFlag = false;
        /// <summary>
        /// 是否指定客消费
        /// </summary>
        public bool AssignGuestFlag
        {
            get { return assignGuestFlag; }
            set
            {
                assignGuestFlag = value;
                OnPropertyChanged("AssignGuestFlag");
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public StaffCommissionModel()
        {
        }

        /// <summary>
        /// 提成id
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
    }
    /// <summary>
    /// 四灯数据
    /// </summary>
    public class FourGLampModel : ViewModelBase
    {
        /// <summary>
        /// Null until assigned. A notification fires only when the reference is replaced; changing
        /// members of the existing base_four_lamp_association object raises nothing here. RoomNo
        /// and the other strings are not read from this object.
        /// </summary>
        private base_four_lamp_association fourModel;
        /// <summary>
        /// 第四盏灯数据
        /// </summary>
        public base_four_lamp_association FourModel
        {
            get
            {
                return fourModel;
            }
            set
            {
                fourModel = value;
                OnPropertyChanged("FourModel");
            }
        }
        /// <summary>
        /// Every string field in this class starts as null, unlike Position in
        /// StaffCommissionModel, so bound views show no text until values are assigned.
        /// </summary>
        private string roomNo;

        /// <summary>
        /// 房号
        /// </summary>
        public string RoomNo
        {
            get
            {
                return roomNo;
            }

            set
            {
                roomNo = value;
                OnPropertyChanged("RoomNo");
            }
        }
        private string deviceType;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                deviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }
        /// <summary>
        /// The status is kept as free text, so any string is accepted and no mapping is done here.
        /// </summary>
        private string vStatus;
        /// <summary>
        /// 状态
        /// </summary>
        public string VStatus
        {
            get
            {
                return vStatus;
            }

            set
            {
                vStatus = value;
                OnPropertyChanged("VStatus");
            }
        }
        private string glTable;
        /// <summary>
        /// 图钉编号
        /// </summary>
        public string GlTable
        {
            get
            {
                return glTable;
            }

            set
            {
                glTable = value;
                OnPropertyChanged("GlTable");
            }
        }
        /// <summary>
        /// Stored as a string with no parsing on assignment, so callers that need arithmetic must
        /// convert it themselves.
        /// </summary>
        private string pzcs;
        /// <summary>
        /// 计数
        /// </summary>
        public string Pzcs
        {
            get
            {
                return pzcs;
            }

            set
            {
                pzcs = value;
                OnPropertyChanged("Pzcs");
            }
        }
        private string deviceName;
        /// <summary>
        /// 图钉名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }

            set
            {
                deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }
        /// <summary>
        /// Kept as a string, so leading zeros and non-digit characters pass through unchanged.
        /// </summary>
        private string lineNumber;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string LineNumber
        {
            get
            {
                return lineNumber;
            }

            set
            {
                lineNumber = value;
                OnPropertyChanged("LineNumber");
            }
        }
    }
    /// <summary>
    /// 住房数据
    /// </summary>
    public class GuestRoomInfoClass:ViewModelBase
    {
        /// <summary>
        /// The RoomType text and RoomTypeModel are stored independently. Assigning the model does
        /// not fill in RoomType, or the reverse, so a caller that shows both must set both.
        /// </summary>
        private string roomType;

        /// <summary>
        /// 房型
        /// </summary>
        public string RoomType
        {
            get
            {
                return roomType;
            }

            set
            {
                roomType = value;
                OnPropertyChanged("RoomType");
            }
        }
        private base_room_type  roomTypeModel;

        /// <summary>
        /// 房型数据
        /// </summary>
        public base_room_type RoomTypeModel
        {
            get { return roomTypeModel; }
            set
            {
                roomTypeModel = value;
                OnPropertyChanged("RoomTypeModel");
            }
        }
        private string roomNo;
        /// <summary>
        /// 房号
        /// </summary>
        public string RoomNo
        {
            get
            {
                return roomNo;
            }

            set
            {
                roomNo = value;
                OnPropertyChanged("RoomNo");
            }
        }
        /// <summary>
        /// Null until assigned. This setter uses nameof, so its notification name follows renames;
        /// the string literals used by most other setters here do not.
        /// </summary>
        private ObservableCollection<OccupancyTypeClass> occupancyTypeClassList;
        /// <summary>
        /// 入住类型列表
        /// </summary>
        public ObservableCollection<OccupancyTypeClass> OccupancyTypeClassList
        {
            get
            {
                return occupancyTypeClassList;
            }

            set
            {
                occupancyTypeClassList = value;
                OnPropertyChanged(nameof(OccupancyTypeClassList));
            }
        }
        /// <summary>
        /// Not checked against OccupancyTypeClassList, so a selection that is not in the list, or
        /// null, is stored as given.
        /// </summary>
        private OccupancyTypeClass selectOccupancyType;
        /// <summary>
        /// 选择入住类型
        /// </summary>
        public OccupancyTypeClass SelectOccupancyType
        {
            get
            {
                return selectOccupancyType;
            }

            set
            {
                selectOccupancyType = value;
                OnPropertyChanged("SelectOccupancyType");
            }
        }
        /// <summary>
        /// A decimal, so fractional stays can be held. It is not derived from the two times. For
        /// example, if OccupancyTime and LeaveTime are two days apart, OccupancyDay still holds its
        /// last assigned value, which is 0 on a new instance.
        /// </summary>
        private decimal occupancyDay;
        /// <summary>
        /// 入住天数
        /// </summary>
        public decimal OccupancyDay
        {
            get
            {
                return occupancyDay;
            }

            set
            {
                occupancyDay = value;
                OnPropertyChanged("OccupancyDay");
            }
        }
        /// <summary>
        /// Holds DateTime.MinValue until assigned. Nothing here checks that LeaveTime falls after
        /// OccupancyTime.
        /// </summary>
        private DateTime occupancyTime;
        /// <summary>
        /// 入住时间
        /// </summary>
        public DateTime OccupancyTime
        {
            get
            {
                return occupancyTime;
            }

            set
            {
                occupancyTime = value;
                OnPropertyChanged("OccupancyTime");
            }
        }
        private DateTime leaveTime;
        /// <summary>
        /// 离开时间
        /// </summary>
        public DateTime LeaveTime
        {
            get
            {
                return leaveTime;
            }

            set
            {
                leaveTime = value;
                OnPropertyChanged("LeaveTime");
            }
        }
        /// <summary>
        /// RoomPrice, Discount, AddBedMoney and the money fields below are independent stored
        /// values; this class computes no total or discounted price.
        /// </summary>
        private decimal roomPrice;
        /// <summary>
        /// 房价
        /// </summary>
        public decimal RoomPrice
        {
            get
            {
                return roomPrice;
            }

            set
            {
                roomPrice = value;
                OnPropertyChanged("RoomPrice");
            }
        }
        /// <summary>
        /// Held as an int. This class applies no scale or range to it and never combines it with
        /// RoomPrice.
        /// </summary>
        private int discount;
        /// <summary>
        /// 折扣
        /// </summary>
        public int Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
                OnPropertyChanged("Discount");
            }
        }
        /// <summary>
        /// IsBreakfast, BreakfastNum and IsBreakfastName are set separately. Turning IsBreakfast
        /// off does not reset BreakfastNum to 0 or change the name text.
        /// </summary>
        private bool isBreakfast;
        /// <summary>
        /// 是否含早餐
        /// </summary>
        public bool IsBreakfast
        {
            get
            {
                return isBreakfast;
            }

            set
            {
                isBreakfast = value;
                OnPropertyChanged("IsBreakfast");
            }
        }
        private int breakfastNum;
        /// <summary>
        /// 早餐份数
        /// </summary>
        public int BreakfastNum
        {
            get
            {
                return breakfastNum;
            }

            set
            {
                breakfastNum = value;
                OnPropertyChanged("BreakfastNum");
            }
        }
        /// <summary>
        /// Clearing IsAddBed leaves AddBedMoney as it was.
        /// </summary>
        private bool isAddBed;
        /// <summary>
        /// 是否加床
        /// </summary>
        public bool IsAddBed
        {
            get
            {
                return isAddBed;
            }

            set
            {
                isAddBed = value;
                OnPropertyChanged("IsAddBed");
            }
        }
        private decimal addBedMoney;
        /// <summary>
        /// 加床费用
        /// </summary>
        public decimal AddBedMoney
        {
            get
            {
                return addBedMoney;
            }

            set
            {
                addBedMoney = value;
                OnPropertyChanged("AddBedMoney");
            }
        }
        /// <summary>
        /// An int code. Its text counterpart, GuestSourceName, is a separate field, and assigning
        /// this code does not update it.
        /// </summary>
        private int guestSource;
        /// <summary>
        /// 客人来源
        /// </summary>
        public int GuestSource
        {
            get
            {
                return guestSource;
            }

            set
            {
                guestSource = value;
                OnPropertyChanged("GuestSource");
            }
        }
        /// <summary>
        /// A List rather than an ObservableCollection, so adding or removing staff in the existing
        /// list raises no notification. Only assigning a new list through this setter announces a
        /// change.
        /// </summary>
        private List<GarviTro.emp_staff_info> staffModelList;
        /// <summary>
        /// 员工数据
        /// </summary>
        public List<GarviTro.emp_staff_info> StaffModelList
        {
            get
            {
                return staffModelList;
            }

            set
            {
                staffModelList = value;
                OnPropertyChanged(nameof(StaffModelList));
            }
        }
        /// <summary>
        /// Not checked against StaffModelList, so any staff record, or null, is stored.
        /// </summary>
        private GarviTro.emp_staff_info selectStaffModel;
        /// <summary>
        /// 被选中的员工
        /// </summary>
        public GarviTro.emp_staff_info SelectStaffModel
        {
            get
            {
                return selectStaffModel;
            }

            set
            {
                selectStaffModel = value;
                OnPropertyChanged("SelectStaffModel");
            }
        }
        /// <summary>
        /// An int code whose text form, IndividualGuestName, is kept in step only by callers.
        /// </summary>
        private int individualGuest;
        /// <summary>
        /// 是否是同行
        /// </summary>
        public int IndividualGuest
        {
            get
            {
                return individualGuest;
            }

            set
            {
                individualGuest = value;
                OnPropertyChanged("IndividualGuest");
            }
        }
        private string billNo;
        /// <summary>
        /// 账单号
        /// </summary>
        public string BillNo
        {
            get
            {
                return billNo;
            }

            set
            {
                billNo = value;
                OnPropertyChanged("BillNo");
            }
        }
        private string operatorName;
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorName
        {
            get
            {
                return operatorName;
            }

            set
            {
                operatorName = value;
                OnPropertyChanged("OperatorName");
            }
        }
        private DateTime registrationTime;
        /// <summary>
        /// 登记时间
        /// </summary>
        public DateTime RegistrationTime
        {
            get
            {
                return registrationTime;
            }

            set
            {
                registrationTime = value;
                OnPropertyChanged("RegistrationTime");
            }
        }
        private string remarks;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get
            {
                return remarks;
            }

            set
            {
                remarks = value;
                OnPropertyChanged("Remarks");
            }
        }
        /// <summary>
        /// Not calculated from Balance and ReserveCollectMoney. For example, with Balance 500 and
        /// ReserveCollectMoney 200, RemainingAmount stays at its last assigned value, 0 on a new
        /// instance, rather than becoming 300.
        /// </summary>
        private decimal remainingAmount;
        /// <summary>
        /// 剩余金额
        /// </summary>
        public decimal RemainingAmount
        {
            get
            {
                return remainingAmount;
            }

            set
            {
                remainingAmount = value;
                OnPropertyChanged("RemainingAmount");
            }
        }
        private decimal reserveCollectMoney;
        /// <summary>
        /// 预订已收
        /// </summary>
        public decimal ReserveCollectMoney
        {
            get
            {
                return reserveCollectMoney;
            }

            set
            {
                reserveCollectMoney = value;
                OnPropertyChanged("ReserveCollectMoney");
            }
        }
        private decimal balance;
        /// <summary>
        /// 所有这个账单的消费金额 包含提成
        /// </summary>
        public decimal Balance
        {
            get
            {
                return balance;
            }

            set
            {
                balance = value;
                OnPropertyChanged("Balance");
            }
        }

        /// <summary>
        /// 状态名称
        /// </summary>
        public string statusName;
        /// <summary>
        /// 是否同行名称
        /// </summary>
        public string individualGuestName;
        /// <summary>
        /// 客人来源名称
        /// </summary>
        public string guestSourceName;

        /// <summary>
        /// 状态名称
        /// </summary>
        public string StatusName
        {
            // statusName, individualGuestName and guestSourceName are public fields. Writing them
            // directly changes what these properties return without calling OnPropertyChanged, so
            // bound views refresh only when the properties are used.
            get
            {
                return statusName;
            }

            set
            {
                statusName = value;
                OnPropertyChanged("StatusName");
            }
        }
        /// <summary>
        /// 是否同行名称
        /// </summary>
        public string IndividualGuestName
        {
            get
            {
                return individualGuestName;
            }

            set
            {
                individualGuestName = value;
                OnPropertyChanged("IndividualGuestName");
            }
        }
        /// <summary>
        /// 客人来源名称
        /// </summary>
        public string GuestSourceName
        {
            get
            {
                return guestSourceName;
            }

            set
            {
                guestSourceName = value;
                OnPropertyChanged("GuestSourceName");
            }
        }

        /// <summary>
        /// Private, unlike the three name fields above, so it changes only through IsBreakfastName,
        /// and each change raises a notification.
        /// </summary>
        private string isBreakfastName;
        /// <summary>
        /// 早餐名称
        /// </summary>
        public string IsBreakfastName
        {
            get
            {
                return isBreakfastName;
            }

            set
            {
                isBreakfastName = value;
                OnPropertyChanged("IsBreakfastName");
            }
        }
        /// <summary>
        /// An int with a default of 0, not tied to BreakfastNum or any other count in this class.
        /// </summary>
        private int amount;

        /// <summary>
        /// 入住人数
        /// </summary>
        public int Amount
        {
            get
            {
                return amount;
            }

            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }
    }
}
