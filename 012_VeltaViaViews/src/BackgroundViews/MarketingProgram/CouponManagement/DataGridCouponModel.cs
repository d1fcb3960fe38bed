/*
 * Wraps one coupon record and three on/off flags for display in a data grid row. Each property
 * setter stores the value and raises a change notification under the property's own name. The
 * constructor sets all three flags to true.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MarketingProgram.CouponManagement
{
    /// <summary>
    /// 表示优惠券信息模型
    /// </summary>
    public class DataGridCouponModel : ViewModelBase
    {
        private sale_coupons_astrict _couponsAstrictModel;
        /// <summary>
        /// 优惠券模型
        /// </summary>
        public sale_coupons_astrict CouponsAstrictModel
        {
            get { return _couponsAstrictModel; }
            set
            {
                _couponsAstrictModel = value;
                OnPropertyChanged("CouponsAstrictModel");
            }
        }
        /// <summary>
        /// Writing this public field directly, as the constructor does, changes the value without
        /// raising IsEnableMarkComm's notification; only the property setter notifies.
        /// </summary>
        public bool isEnableMarkComm;
        public bool IsEnableMarkComm
        {
            get { return isEnableMarkComm; }
            set
            {
                isEnableMarkComm = value;
                OnPropertyChanged("IsEnableMarkComm");
            }
        }
        /// <summary>
        /// As with isEnableMarkComm, assigning the field skips the change notification.
        /// </summary>
        public bool isEnableServerComm;
        public bool IsEnableServerComm
        {
            get { return isEnableServerComm; }
            set
            {
                isEnableServerComm = value;
                OnPropertyChanged("IsEnableServerComm");
            }
        }
        /// <summary>
        /// As with isEnableMarkComm, assigning the field skips the change notification.
        /// </summary>
        public bool isEnableMemDiscount;
        public bool IsEnableMemDiscount
        {
            get { return isEnableMemDiscount; }
            set
            {
                isEnableMemDiscount = value;
                OnPropertyChanged("IsEnableMemDiscount");
            }
        }
        /// <summary>
        /// The flags are set through their fields, so a new row starts with all three true and
        /// raises no notifications.
        /// </summary>
        public DataGridCouponModel()
        {
            isEnableMarkComm = true;
            isEnableServerComm = true;
            isEnableMemDiscount = true;
        }

    }
}
