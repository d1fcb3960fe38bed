/*
 * Pairs a staff record with a bill_prestore_item, adding a type name, a time and a count, for
 * staff scheduling. Each setter stores its value and then calls OnPropertyChanged with the
 * property name as a literal.
 */
using System;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 员工排班 员工信息+钟段信息
    /// </summary>
    public class EmpStaffInfo: ViewModelBase
    {
        private emp_staff_info staffInfo;

        public emp_staff_info StaffInfo
        {
            get { return staffInfo; }
            set { staffInfo = value; OnPropertyChanged("StaffInfo"); }
        }
        /// <summary>
        /// Set independently of StaffInfo, and it stays null until assigned.
        /// </summary>
        private bill_prestore_item itemInfo;

        public bill_prestore_item ItemInfo
        {
            get { return itemInfo; }
            set { itemInfo = value; OnPropertyChanged("ItemInfo"); }
        }


        private string typeName;

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; OnPropertyChanged("TypeName"); }
        }

        /// <summary>
        /// Reads as DateTime.MinValue until assigned.
        /// </summary>
        private DateTime time;

        public DateTime Time
        {
            get { return time; }
            set { time = value;OnPropertyChanged("Time"); }
        }

        /// <summary>
        /// Starts at 0, and nothing here restricts its range.
        /// </summary>
        private int num;

        public int Num
        {
            get { return num; }
            set { num = value; OnPropertyChanged("Num"); }
        }
    }
}
