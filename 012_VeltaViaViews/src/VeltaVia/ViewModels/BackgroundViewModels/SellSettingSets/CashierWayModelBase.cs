/*
 * Wraps one cashier way record together with a checked flag for binding to a view. Both setters
 * store the value and raise OnPropertyChanged with the property's name so bound controls refresh.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.ViewModels.BackgroundViewModels.SellSettingSets
{
    /// <summary>
    /// 收银方式viewModel
    /// </summary>
    public class CashierWayModelBase:ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 收银方式
        /// </summary>
        private base_cashier_way _CashierWayModel;

            /// <summary>
        /// 收银方式
        /// </summary>
        public base_cashier_way CashierWayModel
        {
            // Null until assigned, since the constructor sets nothing.
            get { return _CashierWayModel; }
            set { _CashierWayModel = value;
            OnPropertyChanged("CashierWayModel");
            }
        }




        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            // Starts false; the name raised by the setter must match the property exactly for
            // bound controls to update.
            get { return _IsChecked; }
            set { _IsChecked = value;
            OnPropertyChanged("IsChecked");
            }
        }


        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CashierWayModelBase() { }
        #endregion
    }
}
