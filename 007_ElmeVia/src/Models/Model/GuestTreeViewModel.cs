/*
 * Holds one node of a customer tree for display. Each node carries a number, a key, a name, a type
 * code, one of several payload objects and three UI state flags. Its ChildList holds nodes of the
 * same type, so customers can nest rooms and deposits to any depth. Every setter stores the new
 * value and then passes the property's own name as a string to the inherited OnPropertyChanged,
 * with no check for an unchanged value, so each assignment notifies. Nothing ties ItemType to
 * which payload is filled, so callers must keep them consistent.
 */
using System.Collections.ObjectModel;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 客户列表元素类型
    /// </summary>
    public class GuestTreeViewModel : ViewModelBase
    {
        private string _no;

        /// <summary>
        /// 形号
        /// </summary>
        public string No
        {
            get { return _no; }
            set
            {
                _no = value;
                // The string passed here must match the property name exactly; renaming the
                // property without changing this string breaks notification by that name.
                OnPropertyChanged("No");
            }
        }

        private int _pk;
        /// <summary>
        /// 主键
        /// </summary>
        public int Pk
        {
            get { return _pk; }
            set
            {
                _pk = value;
                OnPropertyChanged("Pk");
            }
        }

        

        private string _name;
        /// <summary>
        /// 客户单位（家庭）名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Starts null and is never created here, so code that builds the tree must assign a
        /// collection before adding children. Items added later change the collection itself and do
        /// not pass through this setter, while replacing the whole collection notifies under
        /// ChildList.
        /// </summary>
        private ObservableCollection<GuestTreeViewModel> _childlist;
        /// <summary>
        /// 层级
        /// </summary>
        public ObservableCollection<GuestTreeViewModel> ChildList
        {
            get { return _childlist; }
            set
            {
                _childlist = value;
                OnPropertyChanged("ChildList");
            }
        }

        /// <summary>
        /// Only the plain int is stored; values outside 0, 1 and 2 are accepted without complaint.
        /// </summary>
        private int _itemtype;
        /// <summary>
        /// 类型
        /// 0：客户
        /// 1：房间
        /// 2：押金
        /// </summary>
        public int ItemType
        {
            get { return _itemtype; }
            set
            {
                _itemtype = value;
                OnPropertyChanged("ItemType");
            }
        }

        private DepositDataClass _depositdata;
        /// <summary>
        /// 押金数据
        /// </summary>
        public DepositDataClass DepositData
        {
            get { return _depositdata; }
            set
            {
                _depositdata = value;
                OnPropertyChanged("DepositData");
            }
        }

        private GarviTro.guest_room_checking_in_info _roomcheck;
        /// <summary>
        /// 入住房间信息
        /// </summary>
        public GarviTro.guest_room_checking_in_info RoomCheckInfo
        {
            get { return _roomcheck; }
            set
            {
                _roomcheck = value;
                OnPropertyChanged("RoomCheckInfo");
            }
        }

        /// <summary>
        /// IsSelected and IsChecked are independent flags: setting one never changes the other, and
        /// neither is passed on to ChildList entries.
        /// </summary>
        private bool _isselected;
        /// <summary>
        /// 是否选择状态
        /// </summary>
        public bool IsSelected
        {
            get { return _isselected; }
            set
            {
                _isselected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private bool _ischecked;
        /// <summary>
        /// 是否被选择用于操作
        /// </summary>
        public bool IsChecked
        {
            get { return _ischecked; }
            set
            {
                _ischecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private bool _isexpanded;
        /// <summary>
        /// 是否显示子数据
        /// </summary>
        public bool IsExpanded
        {
            get { return _isexpanded; }
            set
            {
                _isexpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        private GuestRoomInfoClass _GuestRoomInfoClassModel;
        /// <summary>
        /// 入住信息
        /// </summary>
        public GuestRoomInfoClass GuestRoomInfoClassModel
        {
            get { return _GuestRoomInfoClassModel; }
            set
            {
                _GuestRoomInfoClassModel = value;
                OnPropertyChanged("GuestRoomInfoClassModel");
            }
        }
    }
}
