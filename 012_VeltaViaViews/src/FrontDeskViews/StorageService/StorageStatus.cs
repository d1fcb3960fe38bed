/*
 * A view-model node for a storage status, holding a number, a name and child nodes in
 * StorageStatusList to form a tree; IsExpanded starts true and alone raises change notification.
 */
using System.Collections.Generic;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// 存放物品的状态
    /// </summary>
    public class StorageStatus : ViewModelBase
    {
        public string No { get; set; }

        public string Name { get; set; }

        private bool _isExpanded = true;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                this.OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// 物品仓储状态集合
        /// </summary>
        public List<StorageStatus> StorageStatusList { get; set; }

    }
}
