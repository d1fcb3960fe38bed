/*
 * Defines three bindable view-model classes for the guest room manager window. One holds a room
 * state with its count, one wraps a base_room_area record, and one wraps base_room_type with rule,
 * booking and fee figures. Each property keeps a private backing field. Its setter stores the
 * value first and then passes the property's own name to OnPropertyChanged from ViewModelBase.
 * Setters make no equality check, so assigning the same value again still raises a notification.
 * The area and type classes create their model objects in their constructors, so those properties
 * start non-null.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
    }


    /// <summary>
    /// 房间单数视图模型
    /// </summary>
    public class GuestRoomStateClass : ViewModelBase
    {
        /// <summary>
        /// Backing field for Pk; it stays 0 until a caller sets it.
        /// </summary>
        int pk;

        /// <summary>
        /// 字典表主键
        /// </summary>
        public int Pk
        {
            get
            {
                return pk;
            }
            set
            {
                pk = value;
                // The compiler does not check this name string, so renaming the property without
                // updating the literal leaves the notification carrying the old name.
                this.OnPropertyChanged("Pk");
            }
        }

        string roomState;
        /// <summary>
        /// 房间状态名称
        /// </summary>
        public string RoomState
        {
            get
            {
                return roomState;
            }

            set
            {
                roomState = value;
                this.OnPropertyChanged("RoomState");
            }
        }

        /// <summary>
        /// Kept as a plain string with no parsing or validation here, so whatever reads it decides
        /// its format.
        /// </summary>
        string stateColor;
        /// <summary>
        ///房间颜色
        /// </summary>
        public string StateColor
        {
            get
            {
                return stateColor;
            }

            set
            {
                stateColor = value;
                this.OnPropertyChanged("StateColor");
            }
        }

        private int roomNum;
        /// <summary>
        /// 房间数量
        /// </summary>
        public int RoomNum
        {
            get
            {
                return roomNum;
            }
            set
            {
                roomNum = value;
                this.OnPropertyChanged("RoomNum");
            }
        }

        /// <summary>
        /// Setting this flag changes only this instance; no other item's flag is cleared or set
        /// here.
        /// </summary>
        private bool isSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }

            set
            {
                isSelect = value;
                this.OnPropertyChanged("IsSelect");
            }
        }
    }


    /// <summary>
    /// 房间区域类
    /// </summary>
    public class RoomAreaClass : ViewModelBase
    {
        /// <summary>
        /// Holds the whole area record rather than copies of its fields. Replacing the record
        /// through AreaModel raises one notification, but editing a field inside the record does
        /// not pass through this setter.
        /// </summary>
        base_room_area areaModel;
        /// <summary>
        /// 区域信息
        /// </summary>
        public base_room_area AreaModel
        {
            get
            {
                return areaModel;
            }
            set
            {
                areaModel = value;
                this.OnPropertyChanged("AreaModel");
            }
        }

        /// <summary>
        /// Stored exactly as assigned; nothing here derives it from AreaModel.
        /// </summary>
        int areaNum;
        /// <summary>
        /// 区域房间数
        /// </summary>
        public int AreaNum
        {
            get
            {
                return areaNum;
            }
            set
            {
                areaNum = value;
                this.OnPropertyChanged("AreaNum");
            }
        }


        private bool isSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                this.OnPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// Writes the field directly instead of using the property, so construction raises no
        /// notification. AreaModel still starts as an empty base_room_area rather than null.
        /// </summary>
        public RoomAreaClass()
        {
            areaModel = new base_room_area();
        }
    }

    /// <summary>
    /// 房间类型类
    /// </summary>
    public class RoomTypeClass : ViewModelBase
    {
        base_room_type roomTypeModel;
        /// <summary>
        /// 房间类型
        /// </summary>
        public base_room_type RoomTypeModel
        {
            get
            {
                return roomTypeModel;
            }
            set
            {
                roomTypeModel = value;
                this.OnPropertyChanged("RoomTypeModel");
            }
        }

        int roomTypeNum;
        /// <summary>
        /// 类型房间数
        /// </summary>
        public int RoomTypeNum
        {
            get
            {
                return roomTypeNum;
            }

            set
            {
                roomTypeNum = value;
                this.OnPropertyChanged("RoomTypeNum");
            }
        }

        private bool isSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                this.OnPropertyChanged("IsSelect");
            }
        }

        /// <summary>
        /// Rule record for this room type; it starts as an empty instance and can only be swapped
        /// as a whole through the property.
        /// </summary>
        guest_room_rule_info guestRoomRuleInfo;
        /// <summary>
        /// 房间规则信息
        /// </summary>
        public guest_room_rule_info GuestRoomRuleInfo
        {
            get
            {
                return guestRoomRuleInfo;
            }

            set
            {
                guestRoomRuleInfo = value;
                this.OnPropertyChanged("GuestRoomRuleInfo");
            }
        }

        int roomOpenTabNumber;
        /// <summary>
        /// 房间开钟数量
        /// </summary>
        public int RoomOpenTabNumber
        {
            get
            {
                return roomOpenTabNumber;
            }

            set
            {
                roomOpenTabNumber = value;
                this.OnPropertyChanged("RoomOpenTabNumber");
            }
        }

        int roomReserveNumber;
        /// <summary>
        /// 房间预约数量
        /// </summary>
        public int RoomReserveNumber
        {
            get
            {
                return roomReserveNumber;
            }

            set
            {
                roomReserveNumber = value;
                this.OnPropertyChanged("RoomReserveNumber");
            }
        }

        /// <summary>
        /// Unlike the int counts beside it, this quantity is a decimal, so it can hold fractional
        /// values.
        /// </summary>
        decimal ruleReserveNumber;
        /// <summary>
        /// 规则预定数量
        /// </summary>
        public decimal RuleReserveNumber
        {
            get
            {
                return ruleReserveNumber;
            }

            set
            {
                ruleReserveNumber = value;
                this.OnPropertyChanged("RuleReserveNumber");
            }
        }

        /// <summary>
        /// Fee amount held as a decimal; the setter applies no rounding or range check.
        /// </summary>
        decimal roomMoney;
        /// <summary>
        /// 房费金额
        /// </summary>
        public decimal RoomMoney
        {
            get
            {
                return roomMoney;
            }

            set
            {
                roomMoney = value;
                this.OnPropertyChanged("RoomMoney");
            }
        }

        /// <summary>
        /// Kept separate from RoomReserveNumber and RoomTypeNum; nothing here ties it to them, so
        /// callers must set it themselves.
        /// </summary>
        private int reserveNumber;
        /// <summary>
        /// 布局排序的房间数（防止添加房间数量刷新创建房间布局错位）
        /// </summary>
        public int ReserveNumber
        {
            get
            {
                return reserveNumber;
            }
            set
            {
                reserveNumber = value;
                this.OnPropertyChanged("ReserveNumber");
            }
        }

        /// <summary>
        /// Assigns both fields directly, not through the properties, so a new instance raises no
        /// change notifications while RoomTypeModel and GuestRoomRuleInfo still start non-null.
        /// </summary>
        public RoomTypeClass()
        {
            roomTypeModel = new base_room_type();
            guestRoomRuleInfo = new guest_room_rule_info();
        }
    }
}
