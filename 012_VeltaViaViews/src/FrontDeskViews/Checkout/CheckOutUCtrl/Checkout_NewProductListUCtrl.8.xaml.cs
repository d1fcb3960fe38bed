using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using QuaviNex;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl
{
    /// <summary>
    /// Interaction logic for Checkout_NewProductListUCtrl.xaml
    /// </summary>
    public partial class Checkout_NewProductListUCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 施工结账按钮name
        /// </summary>
        public delegate void selectCheckoutItemDelegate(string toolBtnName = "");

        /// <summary>
        /// 右侧手牌
        /// </summary>
        /// <param name="handInfo"></param>
        public delegate void selectCheckoutHnadDelegate(GarviTro.base_hand_info handInfo);

        /// <summary>
        /// 员工提示
        /// </summary>
        /// <param name="sellProductInfoModel"></param>
        public delegate void StaffCommissionDelegate(SellProductInfoModel sellProductInfoModel);
    }

    /// <summary>
    /// 计费规则model Model
    /// </summary>
    public class TimeRuleInfoModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 计费规则
        /// </summary>
        private GarviTro.bill_data_room_money _dataModel;

        /// <summary>
        /// 计费规则
        /// </summary>
        public GarviTro.bill_data_room_money DataModel
        {
            get => _dataModel;
            set
            {
                // Raising DataModel after the store means bindings that reread it see the new
                // rule; it is raised even when the same instance is assigned again.
                _dataModel = value;
                OnPropertyChanged("DataModel");
            }
        }

        /// <summary>
        /// 总价
        /// </summary>
        private decimal _totalMoney;

        /// <summary>
        /// 总价
        /// </summary>
        public decimal TotalMoney
        {
            get => _totalMoney;
            set
            {
                // TotalMoney is stored as given; this setter does not recompute it from DataModel
                // or round it, so callers keep it in step with the rule.
                _totalMoney = value;
                OnPropertyChanged("TotalMoney");
            }
        }

        /// <summary>
        /// 时长
        /// </summary>
        private string _timeDuration;

        /// <summary>
        /// 时长
        /// </summary>
        public string TimeRulesMinute
        {
            get => _timeDuration;
            set
            {
                // The backing field is named for a duration, but notification uses
                // "TimeRulesMinute"; a binding to TimeDuration would never update.
                _timeDuration = value;
                OnPropertyChanged("TimeRulesMinute");
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private string _state;

        /// <summary>
        /// 状态
        /// </summary>
        public string State
        {
            get => _state;
            set
            {
                // State is free text; any value, null included, is stored and shown as given, with
                // no check against a fixed set.
                _state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// 时长
        /// </summary>
        private string _timeOperation;

        /// <summary>
        /// 时长
        /// </summary>
        public string TimeOperation
        {
            get => _timeOperation;
            set {
                // TimeOperation shares the duration label with TimeRulesMinute yet is a separate
                // string, so setting one never changes the other.
                _timeOperation = value;
                OnPropertyChanged("TimeOperation");
            }
        }

    }

    /// <summary>
    /// 加时设备Model
    /// </summary>
    public class EquipmentInfoModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// 加时设备
        /// </summary>
        private GarviTro.base_equipment_record _equipmentRecordModel;

        /// <summary>
        /// 加时设备
        /// </summary>
        public GarviTro.base_equipment_record EquipmentRecordModel
        {
            get => _equipmentRecordModel;
            set
            {
                // Replacing the record raises only EquipmentRecordModel; Price, RoomName and
                // EquipmentTime stay as they were until set on their own.
                _equipmentRecordModel = value;
                OnPropertyChanged("EquipmentRecordModel");
            }
        }

        /// <summary>
        /// 价格
        /// </summary>
        private decimal _price;

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get => _price;
            set
            {
                // Price is not tied to EquipmentRecordModel here; a zero or negative value is
                // stored without any check.
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        /// <summary>
        ///  房间名称
        /// </summary>
        private string _roomName;

        /// <summary>
        ///  房间名称
        /// </summary>
        public string RoomName
        {
            get => _roomName;
            set
            {
                // RoomName is a display copy; renaming the room elsewhere does not reach it unless
                // it is assigned again.
                _roomName = value;
                OnPropertyChanged("RoomName");
            }
        }

        /// <summary>
        /// 钟表时间
        /// </summary>
        private string _equipmentTime;

        /// <summary>
        /// 钟表时间
        /// </summary>
        public string EquipmentTime
        {
            get => _equipmentTime;
            set
            {
                // EquipmentTime is kept as a display string, so no clock arithmetic is done on it
                // in this model.
                _equipmentTime = value;
                OnPropertyChanged("EquipmentTime");
            }
        }
    }
}
