/*
 * Holds one good's row in the add-combination-package popup as a bindable item: a package detail
 * entity plus checked, enabled and type-text values. Each setter stores its value and raises
 * OnPropertyChanged with its own name, so bound controls refresh; replacing PackageDetailModel
 * notifies, but changes inside that entity do not pass through this class.
 */
using GarviTro;
using VallaNia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.PackageManagement
{
    /// <summary>
    /// 新增组合套餐弹窗内的商品ViewModel
    /// </summary>
    public class GoodItemModel : ViewModelBase
    {
        public GoodItemModel()
        {
            // A fresh empty detail entity means PackageDetailModel is not null on a newly built
            // item.
            PackageDetailModel = new sale_package_detail();
        }
        private sale_package_detail _PackageDetailModel;

        public sale_package_detail PackageDetailModel
        {
            get { return _PackageDetailModel; }
            set { _PackageDetailModel = value; OnPropertyChanged("PackageDetailModel"); }
        }

        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; OnPropertyChanged("IsChecked"); }
        }

        private string _v_type;

        public string v_type
        {
            get { return _v_type; }
            set { _v_type = value; OnPropertyChanged("v_type"); }
        }

        private bool _IsEnabled;

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

    }
}
