/*
 * Holds bindable values for one employee view: a staff entry, a serve item, a prestore item, a
 * time string, two integers and a type string. Each setter stores its value and then calls
 * OnPropertyChanged from ViewModelBase with that property's name.
 */
using System;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.EmployeeWindow
{
    public class EmpUpClockClassModel:ViewModel.ViewModelBase
    {
        private emp_staff_info staffModel;

        public emp_staff_info StaffModel
        {
            get { return staffModel; }
            // The notification fires on every assignment, even when the same object is assigned
            // again, because no equality check is made.
            set { staffModel = value; OnPropertyChanged("StaffModel"); }
        }

        private emp_serve_item serverModel;

        public emp_serve_item ServerModel
        {
            get { return serverModel; }
            set { serverModel = value;OnPropertyChanged("ServerModel"); }
        }

        private bill_prestore_item prestoreModel;

        public bill_prestore_item PrestoreModel
        {
            get { return prestoreModel; }
            set { prestoreModel = value;OnPropertyChanged("PrestoreModel"); }
        }

        private string bellfallTime;

        public string BellfallTime
        {
            get { return bellfallTime; }
            set { bellfallTime = value;OnPropertyChanged("BellfallTime"); }
        }

        /// <summary>
        /// Both int fields read 0 until first set.
        /// </summary>
        private int syTime;

        public int SyTime
        {
            get { return syTime; }
            set { syTime = value; OnPropertyChanged("SyTime"); }
        }

        private int csTime;

        public int CsTime
        {
            get { return csTime; }
            set { csTime = value;OnPropertyChanged("CsTime"); }
        }

        /// <summary>
        /// Any string, including null, is accepted without checking.
        /// </summary>
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value;OnPropertyChanged("Type"); }
        }
    }
}
