/*
 * Gathers what is needed to decide how one order line waits for a technician: the order line
 * itself, the room type, the dispatch mode, the matching staff records and the timing text. Each
 * setter stores the value and then calls OnPropertyChanged with the literal property name, so
 * renaming a property also means changing its string. No member reads another. Counts, times and
 * genders are all filled in from outside and are not checked against each other.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace ElmeVia.Models.Model
{
    /// <summary>
    /// 等钟模型
    /// </summary>
    public class WaitForClockProject : ViewModelBase
    {
        //开单明细
        private bill_prestore_item itemModel;
        public bill_prestore_item ItemModel
        {
            get { return itemModel; }
            set { itemModel = value; OnPropertyChanged("ItemModel"); }
        }
        //标品类型
        private string type;
        public string Type
        {
            get { return type; }
            set
            {
                type = value; OnPropertyChanged("Type");
            }
        }
        //技师上钟开始时间
        private string sendClockTime;
        public string SendClockTime
        {
            get { return sendClockTime; }
            set
            {
                sendClockTime = value; OnPropertyChanged("SendClockTime");
            }
        }
        //需等待时间
        private string waitForTime;
        /// <summary>
        /// This is kept as text like SendClockTime and is not computed from it here. Any parsing or
        /// formatting is left to whoever sets or reads it.
        /// </summary>
        public string WaitForTime
        {
            get { return waitForTime; }
            set
            {
                waitForTime = value; OnPropertyChanged("WaitForTime");
            }
        }
        //性别
        private string gender;
        /// <summary>
        /// This is a free string and is separate from the integer ItemGender below. This class does
        /// not keep the two in step.
        /// </summary>
        public string Gender
        {
            get { return gender; }
            set
            {
                gender = value; OnPropertyChanged("Gender");
            }
        }
        //选择性别的普通技师信息
        private emp_staff_info empStaffModels;
        public emp_staff_info EmpStaffModels
        {
            get { return empStaffModels; }
            set
            {
                empStaffModels = value; OnPropertyChanged("EmpStaffModels");
            }
        }
        // 当前分钟数可以等到的技师信息
        private emp_staff_info virtualEmpStaffModels;
        public emp_staff_info VirtualEmpStaffModels
        {
            get { return virtualEmpStaffModels; }
            set
            {
                virtualEmpStaffModels = value;
                OnPropertyChanged("VirtualEmpStaffModels");
            }
        }
        //选择性别的普通技师个数
        private int empStaffCount;
        /// <summary>
        /// The count is stored on its own and is not derived from EmpStaffModels, which holds a
        /// single record. Callers that want the two to agree set both.
        /// </summary>
        public int EmpStaffCount
        {
            get { return empStaffCount; }
            set
            {
                empStaffCount = value; OnPropertyChanged("EmpStaffCount");
            }
        }
        //使用房间类型
        private base_room_Info roomModel;
        public base_room_Info RoomModel
        {
            get { return roomModel; }
            set
            {
                roomModel = value; OnPropertyChanged("RoomModel");
            }
        }
        //派钟方式（轮钟顺序 / 等待点钟）
        private ElmeVia.Modules.EmployeeManagerMCB.DispatchClockType currentClockType;
        public ElmeVia.Modules.EmployeeManagerMCB.DispatchClockType CurrentClockType
        {
            get { return currentClockType; }
            set
            {
                currentClockType = value; OnPropertyChanged("CurrentClockType");
            }
        }
        //项目服务性别（0 男，1 女，2 不限）
        private int itemGender;
        /// <summary>
        /// Only the int is stored, and values outside 0 to 2 are accepted unchanged.
        /// </summary>
        public int ItemGender
        {
            get { return itemGender; }
            set
            {
                itemGender = value; OnPropertyChanged("ItemGender");
            }
        }
    }
}
