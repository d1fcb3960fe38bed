/*
 * Holds one coupon verification record plus three display strings (platform name, coupon type name
 * and verification time) for a window to bind to. Each setter stores its value and then raises a
 * change notification under the property's own name, so bound controls refresh.
 */
using VeltaVia.ViewModel;
using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// 券码核销记录ViewModel
    /// </summary>
    public class CouponVerificationWindowViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// The raw record. The three string fields below are set separately and are not derived
        /// from it here.
        /// </summary>
        private bill_coupon_verification_record _record;
        private string _counponPlatformName;
        private string _couponTypeName;
        private string _checkoutTime;
        #endregion

        #region 属性
        /// <summary>
        /// 记录Model
        /// </summary>
        public bill_coupon_verification_record RecordModel
        {
            get => _record;
            set
            {
                _record = value;
                // The notification string must match the property name exactly, or bindings to
                // this property will not refresh.
                OnPropertyChanged("RecordModel");
            }
        }

        /// <summary>
        /// 平台名称
        /// </summary>
        public string CounponPlatformName
        {
            get => _counponPlatformName;
            set
            {
                _counponPlatformName = value;
                // This string repeats the property's own spelling. Renaming only one of the two
                // breaks the binding.
                OnPropertyChanged("CounponPlatformName");
            }
        }

        /// <summary>
        /// 卡券类型名称
        /// </summary>
        public string CouponTypeName
        {
            get => _couponTypeName;
            set
            {
                _couponTypeName = value;
                OnPropertyChanged("CouponTypeName");
            }
        }

        /// <summary>
        /// 核销时间
        /// </summary>
        public string CheckoutTime
        {
            get => _checkoutTime;
            set
            {
                _checkoutTime = value;
                OnPropertyChanged("CheckoutTime");
            }
        }
        #endregion
    }
}
