/*
 * A location node for display, holding an id, number, name and list of item locations, with an
 * expansion flag that notifies bound views when changed.
 */
using System.Collections.Generic;
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    public class StorageLocation : ViewModelBase
    {
        public int pk { get; set; }
        public string v_no { get; set; }
        public string v_name { get; set; }
        /// <summary>
        /// 节点展开
        /// </summary>
        private bool _isExpanded;
        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                this._isExpanded = value;
                // Raising the notification lets bound views pick up the new flag.
                base.OnPropertyChanged("IsExpanded");
            }
        }

        public List<storage_items_location> StorageLocationList { get; set; }
        public StorageLocation()
        {
            // New nodes start expanded.
            this.IsExpanded = true;
        }
    }
}
