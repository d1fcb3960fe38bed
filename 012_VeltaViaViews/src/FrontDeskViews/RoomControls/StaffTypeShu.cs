/*
 * Holds display state for one staff-type entry in a room control: a department record, a count
 * string, a row height, and a list and a selected item that are static and so shared by every
 * instance. The setters of StrCount, TypeHeight, StaffDataList and ShuSelectStaffData store the
 * value and then call OnPropertyChanged. The setters of staffType and count, and writes to the
 * public typeHeight field, store the value without that call.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    using global::VeltaVia.ViewModel;
    using global::GarviTro;
    using global::ElmeVia.Models.Model;

    
    public class StaffTypeShu : ViewModel.ViewModelBase
    {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private base_department_info staffTypeValue;
       
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string countValue;

        public int typeHeight;
        public base_department_info staffType
        {
            get
            {
                return staffTypeValue;
            }
            set
            {
                staffTypeValue = value;
            }
        }

        public string count
        {
            get
            {
                return countValue;
            }
            set
            {
                countValue = value;
            }
        }

        /// <summary>
        /// StrCount reads and writes the same backing value as count; writing here calls
        /// OnPropertyChanged, writing count does not.
        /// </summary>
        public string StrCount
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
                OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(64590));
            }
        }

        /// <summary>
        /// Assigning the public typeHeight field directly skips the OnPropertyChanged call that
        /// this setter makes.
        /// </summary>
        public int TypeHeight
        {
            get
            {
                return typeHeight;
            }
            set
            {
                typeHeight = value;
                OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(64610));
            }
        }
        /// <summary>
        /// Static, so all instances share one list; a set through any instance replaces it for all,
        /// but only that instance calls OnPropertyChanged.
        /// </summary>
        private static ObservableCollection<ListBoxsModel> staffDataList = new ObservableCollection<ListBoxsModel>();
        public ObservableCollection<ListBoxsModel> StaffDataList
        {
            get
            {
                return staffDataList;
            }
            set
            {
                staffDataList = value;
                OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(42172));
            }
        }
        /// <summary>
        /// Shared across instances like the list above; it starts as a new ListBoxsModel rather
        /// than null.
        /// </summary>
        private static ListBoxsModel shuSelectStaffData = new ListBoxsModel();

        public ListBoxsModel ShuSelectStaffData
        {
            get
            {
                return shuSelectStaffData;
            }
            set
            {
                shuSelectStaffData = value;
                OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(64634));
            }
        }
    }
}
