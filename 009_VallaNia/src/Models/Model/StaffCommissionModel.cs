/*
 * Carries the per-employee commission settings for one bill item: the chosen staff member and the
 * list to pick from, position, commission state and type, the fixed amount and consumption ratio
 * with their defaults, an edit flag, the item id, and whether the employee takes part in the
 * commission. Each property wraps a field, and its setter stores the value and then calls
 * OnPropertyChanged with that property's name, with no range checks or equality test. The defaults
 * and the current Ratio and FixedMoney are separate fields, and nothing here copies one into the
 * other, so restoring defaults is left to the caller. CommissionState and CommissionType hold bare
 * integers, and any integer is accepted.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using GarviTro;

namespace VallaNia.Models.Model
{
    /// <summary>
    /// 前台门户提成模型
    /// </summary>
    public class StaffCommissionModel : ViewModelBase
    {
        /// <summary>
        /// 员工模型
        /// </summary>
        private emp_staff_info _selectStaffInfo;
        /// <summary>
        /// 放置选中的员工信息
        /// </summary>
        private ObservableCollection<emp_staff_info> _allEmpStaffInfo;
        /// <summary>
        /// 分配服务员
        /// </summary>
        private bool _isAssginGuest;
        /// <summary>
        /// 提成状态 0：未分配 1：部分分配 2：已分配
        /// </summary>
        private int _commissionState;
        /// <summary>
        /// 職位
        /// </summary>
        private string _position;
        /// <summary>
        /// 固定金额
        /// </summary>
        private decimal _fixedMoney;
        /// <summary>
        /// 消耗金额占比
        /// </summary>
        private decimal _Ratio;
        /// <summary>
        /// 员工提成类型0：面对客人 1：面对客人服务
        /// </summary>
        public int commissionType;
        /// <summary>
        /// 是否处于修改之中
        /// </summary>
        private bool _isModification = false;
        /// <summary>
        /// 默认消耗金额占比 DefaultRatio
        /// </summary>
        private decimal _DefaultRatio;
        /// <summary>
        /// 默认固定金额 DefaultFixedMoney
        /// </summary>
        private decimal _defaultFixedMoney;
        /// <summary>
        /// 明细条目ID
        /// </summary>
        private int _id;

        /// <summary>
        /// 是否参与提成（业务选中 员工提成列表中的数据则不参与提成）
        /// </summary>
        private bool _assignGuestFlag;

        /// <summary>
        /// 员工模型
        /// </summary>
        public emp_staff_info SelectStaffInfo
        {
            get
            {
                return _selectStaffInfo;
            }
            set
            {
                _selectStaffInfo = value;
                OnPropertyChanged("SelectStaffInfo");
            }
        }
        /// <summary>
        /// 放置选中的员工信息
        /// </summary>
        public ObservableCollection<emp_staff_info> AllEmpStaffInfo
        {
            get
            {
                return _allEmpStaffInfo;
            }
            set
            {
                // Replacing the collection notifies, while item changes inside it are reported by
                // the ObservableCollection. SelectStaffInfo is not checked to be a member of this
                // list.
                _allEmpStaffInfo = value;
                OnPropertyChanged("AllEmpStaffInfo");
            }
        }
        /// <summary>
        /// 是否分配服务人
        /// </summary>
        public bool IsAssignGuest
        {
            get
            {
                return _isAssginGuest;
            }
            set
            {
                _isAssginGuest = value;
                OnPropertyChanged("IsAssignGuest");
            }
        }
        /// <summary>
        /// 提成状态0：未分配 1：部分分配  2：已分配
        /// </summary>
        public int CommissionState
        {
            get
            {
                return _commissionState;
            }
            set
            {
                // Accepts any int: the documented states are 0, 1 and 2, but nothing here keeps
                // the value in that range or derives it from the assigned staff.
                _commissionState = value;
                OnPropertyChanged("CommissionState");
            }
        }
        /// <summary>
        /// 職位
        /// </summary>
        public string Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }
        /// <summary>
        /// 提成比例
        /// </summary>
        public decimal Ratio
        {
            get
            {
                return _Ratio;
            }
            set
            {
                // Ratio and DefaultRatio are independent, so setting one leaves the other
                // unchanged, and a view bound to both can show differing values until a caller
                // syncs them.
                _Ratio = value;
                OnPropertyChanged("Ratio");
            }
        }
        /// <summary>
        /// 固定金额
        /// </summary>
        public decimal FixedMoney
        {
            get
            {
                return _fixedMoney;
            }
            set
            {
                _fixedMoney = value;
                OnPropertyChanged("FixedMoney");
            }
        }
        /// <summary>
        /// 员工提成类型0：面对客人 1：面对客人服务
        /// </summary>
        public int CommissionType
        {
            get
            {
                return commissionType;
            }
            set
            {
                // commissionType is also a public field, so code that writes the field directly
                // bypasses this setter and raises no notification. Assign through CommissionType
                // when a bound view should refresh.
                commissionType = value;
                OnPropertyChanged("CommissionType");
            }
        }
        /// <summary>
        /// 是否处于修改之中
        /// </summary>
        public bool IsModification
        {
            get
            {
                return _isModification;
            }
            set
            {
                // The backing field starts as false, so a new instance reports not being modified
                // until this setter is called.
                _isModification = value;
                OnPropertyChanged("IsModification");
            }
        }
        /// <summary>
        /// 默认消耗金额比例
        /// </summary>
        public decimal DefaultRatio
        {
            get
            {
                return _DefaultRatio;
            }
            set
            {
                _DefaultRatio = value;
                OnPropertyChanged("DefaultRatio");
            }
        }
        /// <summary>
        /// 默认固定金额
        /// </summary>
        public decimal DefaultFixedMoney
        {
            get
            {
                return _defaultFixedMoney;
            }
            set
            {
                // Storing a new default does not touch FixedMoney, which keeps whatever amount was
                // last assigned to it.
                _defaultFixedMoney = value;
                OnPropertyChanged("DefaultFixedMoney");
            }
        }

        /// <summary>
        /// 明细条目ID 
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Callers set Id without validation; zero is accepted and is also the value a
                // fresh instance starts with.
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// 是否参与提成(true:参与提成;false:不参与提成)
        /// </summary>
        public bool AssignGuestFlag
        {
            get
            {
                return _assignGuestFlag;
            }
            set
            {
                // This flag is stored independently of IsAssignGuest and of whether
                // SelectStaffInfo appears in AllEmpStaffInfo, and nothing here keeps these values
                // consistent with one another.
                _assignGuestFlag = value;
                OnPropertyChanged("AssignGuestFlag");
            }
        }
    }
}
