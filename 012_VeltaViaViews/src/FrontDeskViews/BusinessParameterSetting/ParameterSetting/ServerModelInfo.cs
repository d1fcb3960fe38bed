/*
 * Holds one record as bindable properties: an integer key, two strings and a list of
 * ServerStaffWorkModel items, with each setter raising OnPropertyChanged under its property name.
 */
using System.Collections.Generic;
using QuaviNex.ZenrarenMemLocalServiceProxy;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    public class ServerModelInfo : ViewModel.ViewModelBase
    {
        private int pk_value;
        public int pk { get { return this.pk_value; } set { this.pk_value = value; OnPropertyChanged("pk"); } }
        private string _v_no;
        public string v_no { get { return this._v_no; } set { this._v_no = value; OnPropertyChanged("v_no"); } }
        private string _v_name;
        public string v_name { get { return this._v_name; } set { this._v_name = value; OnPropertyChanged("v_name"); } }
        private List<ServerStaffWorkModel> _ServerStaffWorkModel;
        /// <summary>
        /// Only replacing the list raises a change notice; adding items to it or removing them
        /// raises nothing.
        /// </summary>
        public List<ServerStaffWorkModel> ServerStaffWorkModel { get { return this._ServerStaffWorkModel; } set { this._ServerStaffWorkModel = value; OnPropertyChanged("ServerStaffWorkModel"); } }

        public ServerModelInfo() {
            // The list starts non-null, so callers can add items at once.
            ServerStaffWorkModel = new List<ServerStaffWorkModel>();
        }
    }
}
