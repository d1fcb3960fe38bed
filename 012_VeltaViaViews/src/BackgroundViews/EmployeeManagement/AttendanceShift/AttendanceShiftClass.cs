/*
 * Wraps one base_attendance_shift record for display, pairing the entity with three text values
 * that a shift list can show. Whoever builds the object fills in the text properties. Nothing here
 * derives them from AttendanceShiftModel, so they keep their old text if the entity is replaced
 * later.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift
{
    public class AttendanceShiftClass : ViewModelBase
    {
        public AttendanceShiftClass()
        {
            // The model starts as an empty entity, so AttendanceShiftModel is not null before a
            // caller assigns one.
            _AttendanceShiftModel = new base_attendance_shift();
        }

        private base_attendance_shift _AttendanceShiftModel;
        /// <summary>
        /// 班次实体
        /// </summary>
        public base_attendance_shift AttendanceShiftModel
        {
            get { return _AttendanceShiftModel; }
            // Every setter passes its property name to OnPropertyChanged, so assigning a whole new
            // entity is reported but editing fields inside it is not.
            set { _AttendanceShiftModel = value; OnPropertyChanged("AttendanceShiftModel"); }
        }

        private string _IsCrossDay;
        /// <summary>
        /// 是否跨天
        /// </summary>
        public string IsCrossDay
        {
            get { return _IsCrossDay; }
            set { _IsCrossDay = value; OnPropertyChanged("IsCrossDay"); }
        }

        private string _IsAutomaticAfterwork;
        /// <summary>
        /// 自动下班
        /// </summary>
        public string IsAutomaticAfterwork
        {
            get { return _IsAutomaticAfterwork; }
            set { _IsAutomaticAfterwork = value; OnPropertyChanged("IsAutomaticAfterwork"); }
        }

        private string _TermValidity;
        /// <summary>
        /// 有效期
        /// </summary>
        public string TermValidity
        {
            get { return _TermValidity; }
            set { _TermValidity = value; OnPropertyChanged("TermValidity"); }
        }
    }
}
