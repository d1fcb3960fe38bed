/*
 * Holds the choices for one order line as a bindable view model: a server model, staff and
 * marketer lists with one chosen entry from each, an integer type, a quantity, remarks, an order
 * time and six check flags. Every setter stores its value and then raises OnPropertyChanged with
 * the property's name, so bound views refresh. The constructor sets the defaults, and no code ties
 * one property to another.
 */
using System;
using System.Collections.Generic;
using ElmeVia.Modules.CheckoutManager;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    public class SelectAllProductInfoModel:ViewModel.ViewModelBase
    {
        private VallaNia.Models.Model.AllProductInfoModel _ServerModel;

        public VallaNia.Models.Model.AllProductInfoModel ServerModel
        {
            get { return _ServerModel; }
            // The string passed to OnPropertyChanged must match the property name, or bound views
            // miss the change; it is raised even when the value is unchanged.
            set { _ServerModel = value; OnPropertyChanged("ServerModel"); }
        }

        /// <summary>
        /// Only assigning a new list raises a notification; adding to or removing from this
        /// List&lt;T&gt; in place does not.
        /// </summary>
        private List<emp_staff_info> _EmpModelList;

        public List<emp_staff_info> EmpModelList
        {
            get { return _EmpModelList; }
            set { _EmpModelList = value; OnPropertyChanged("EmpModelList"); }
        }

        private emp_staff_info _EmpModel;

        /// <summary>
        /// Nothing checks that the chosen employee is in EmpModelList.
        /// </summary>
        public emp_staff_info EmpModel
        {
            get { return _EmpModel; }
            set { _EmpModel = value; OnPropertyChanged("EmpModel"); }
        }


        

        private List<emp_staff_info> _MarketerList;

        public List<emp_staff_info> MarketerList
        {
            get { return _MarketerList; }
            set {
                _MarketerList = value; OnPropertyChanged("MarketerList");
            }
        }

        private emp_staff_info _Marketer;

        public emp_staff_info Marketer
        {
            get { return _Marketer; }
            set { _Marketer = value; OnPropertyChanged("Marketer"); }
        }





        private int _CockType;

        public int CockType
        {
            get { return _CockType; }
            set { _CockType = value; OnPropertyChanged("CockType"); }
        }


        private decimal _ServerNum;

        /// <summary>
        /// The constructor starts this at 1, and the setter accepts zero or negative values.
        /// </summary>
        public decimal ServerNum
        {
            get { return _ServerNum; }
            set { _ServerNum = value; OnPropertyChanged("ServerNum"); }
        }

        private string _Remarks;

        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; OnPropertyChanged("Remarks"); }
        }


        private DateTime _OrderTime;

        /// <summary>
        /// Captured once from DateTime.Now (local time) in the constructor and not refreshed
        /// afterwards.
        /// </summary>
        public DateTime OrderTime
        {
            get { return _OrderTime; }
            set { _OrderTime = value; OnPropertyChanged("OrderTime"); }
        }





        /// <summary>
        /// The six check flags are independent; setting one does not clear the others, and only the
        /// constructor sets them as a group.
        /// </summary>
        private bool _IsCheckLZ;

        public bool IsCheckLZ
        {
            get { return _IsCheckLZ; }
            set { _IsCheckLZ = value; OnPropertyChanged("IsCheckLZ"); }
        }


        private bool _IsCheckDZ;

        public bool IsCheckDZ
        {
            get { return _IsCheckDZ; }
            set { _IsCheckDZ = value; OnPropertyChanged("IsCheckDZ"); }
        }

        private bool _IsCheckJB;

        public bool IsCheckJB
        {
            get { return _IsCheckJB; }
            set { _IsCheckJB = value; OnPropertyChanged("IsCheckJB"); }
        }


        private bool _IsCheckCALL;

        public bool IsCheckCALL
        {
            get { return _IsCheckCALL; }
            set { _IsCheckCALL = value; OnPropertyChanged("IsCheckCALL"); }
        }
        
        private bool _IsCheckXZ;

        public bool IsCheckXZ
        {
            get { return _IsCheckXZ; }
            set { _IsCheckXZ = value; OnPropertyChanged("IsCheckXZ"); }
        }


        private bool _IsCheckJZ;

        public bool IsCheckJZ
        {
            get { return _IsCheckJZ; }
            set { _IsCheckJZ = value; OnPropertyChanged("IsCheckJZ"); }
        }

        /// <summary>
        /// Defaults go through the setters, so each raises a notification; ServerModel, both lists
        /// and both selections stay null.
        /// </summary>
        public SelectAllProductInfoModel()
        {
            this.CockType = 0;
            this.ServerNum = 1;
            this.Remarks = "";
            this.OrderTime = DateTime.Now;
            IsCheckLZ= true;
            IsCheckDZ = false;
            IsCheckJB = false;
            IsCheckCALL = false;
            IsCheckXZ = false;
            IsCheckJZ = false;
        }
    }
}
