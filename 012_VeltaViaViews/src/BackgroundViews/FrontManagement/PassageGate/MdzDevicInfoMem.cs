/*
 * Holds a mode record, a door device record, a selected server and a server list as bindable
 * properties. Each setter stores the new value first and then raises a change notice under the
 * property's name, so bound controls read the value that was just set.
 */
using System.Collections.Generic;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.PassageGate
{
    /// <summary>
    /// 门设备信息
    /// </summary>
    public class MdzDevicInfoMem : ViewModelBase
    {
        /// <summary>
        /// 模式信息
        /// </summary>
        private mem_type memTypeModel;
        /// <summary>
        /// 模式信息
        /// </summary>
        public mem_type MemTypeModel
        {
            get { return memTypeModel; }
            set
            {
                memTypeModel = value;
                // The string passed here must match the property name exactly, or bindings on
                // MemTypeModel will not refresh.
                OnPropertyChanged("MemTypeModel");
            }
        }
        /// <summary>
        /// 门信息
        /// </summary>
        private base_mdz_device_info_mem mdzInfoModel;
        /// <summary>
        /// 门信息
        /// </summary>

        public base_mdz_device_info_mem MdzInfoModel
        {
            get { return mdzInfoModel; }
            set
            {
                mdzInfoModel = value; 
                OnPropertyChanged("MdzInfoModel");
            }
        }

        private base_server_item_info serverModel;

        public base_server_item_info ServerModel
        {
            get { return serverModel; }
            set { serverModel = value; OnPropertyChanged("ServerModel"); }
        }

        /// <summary>
        /// Change notices fire only when the whole list is replaced; adding or removing items in
        /// the same List&lt;T&gt; raises nothing, because List&lt;T&gt; has no change events.
        /// </summary>
        private List<base_server_item_info> serverList;

        public List<base_server_item_info> ServerList
        {
            get { return serverList; }
            set { serverList = value; OnPropertyChanged("ServerList"); }
        }

    }
}
