/*
 * Carries one entry of a pre-dispatch registration list for binding: the target room and a second
 * room record, the staff record, a prestore item, a time value, a sequence number, an operation
 * code and a status name. Each setter stores the value and then raises OnPropertyChanged under the
 * matching literal name. No value here is derived from another, so the code filling the list must
 * keep them consistent.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 预分配登记列表展示单元实体(UCPreDispatchRegistration.cs)
    /// </summary>
    public class PreDispatchListBoxsModel :ViewModelBase 
    {
        //房间信息实体
        private base_room_Info _room;
        //员工信息实体
        private emp_staff_info _staffData;
        //原房间信息实体
        private base_room_Info _ypRoom;
        //预存信息实体
        private bill_prestore_item _prestoreItem;
        //预存时间(毫秒数)如：45678879
        private int _ypTime;
        //序号
        private int _number;
        //操作 ： 36 房档修改（换房） 37 预存换房 
        private string _operation;
        //状态名称
        private string _statusName;

        /// <summary>
        /// 房间信息属性
        /// </summary>
        public base_room_Info Room
        {
            get { return _room; }
            set
            {
                // Room and YpRoom are separate references. Assigning one never touches the other,
                // and both may be null.
                _room = value;
                OnPropertyChanged("Room");
            }
        }

        /// <summary>
        /// 员工信息属性  3.0
        /// </summary>
        public emp_staff_info StaffData
        {
            get { return _staffData; }
            set
            {
                _staffData = value;
                OnPropertyChanged("StaffData");


            }
        }
        /// <summary>
        /// 原房间信息属性
        /// </summary>
        public base_room_Info YpRoom
        {
            get { return _ypRoom; }
            set
            {
                _ypRoom = value;
                OnPropertyChanged("YpRoom");
            }
        }
        /// <summary>
        /// 预存信息属性
        /// </summary>
        public bill_prestore_item PrestoreItem
        {
            get { return _prestoreItem; }
            set
            {
                // Stores the reference only. YpTime is not read from this item and must be set by
                // the caller.
                _prestoreItem = value;
                OnPropertyChanged("PrestoreItem");
            }
        }
        /// <summary>
        /// 预存时间属性
        /// </summary>
        public int YpTime
        {
            get { return _ypTime; }
            set
            {
                // As an int of milliseconds, the largest storable time is 2,147,483,647 ms, about
                // 24.8 days. A longer span cannot be held here.
                _ypTime = value;
                OnPropertyChanged("YpTime");
            }
        }
        /// <summary>
        /// 序号属性
        /// </summary>
        public int Number
        {
            get { return _number; }
            set
            {
                // Number is set by whoever fills the list. Nothing here renumbers entries when the
                // list changes.
                _number = value;
                OnPropertyChanged("Number");
            }
        }
        /// <summary>
        /// 操作属性
        /// </summary>
        public string Operation
        {
            get { return _operation; }
            set
            {
                // Operation keeps the code as a string, so checks against it must compare text
                // such as "36", not the number.
                _operation = value;
                OnPropertyChanged("Operation");
            }
        }
        /// <summary>
        /// 状态名称属性
        /// </summary>
        public string StatusName
        {
            get { return _statusName; }
            set
            {
                _statusName = value;
                OnPropertyChanged("StatusName");
            }
        }
    }
}
