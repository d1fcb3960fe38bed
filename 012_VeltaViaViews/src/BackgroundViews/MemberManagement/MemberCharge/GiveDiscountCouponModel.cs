/*
 * Represents one selectable coupon line: a selection flag, the mem_type_discount_coupon_detail
 * record, a display name and a decimal amount. Every setter assigns its field first and then
 * raises OnPropertyChanged with the matching name, so a bound checkbox or column updates after
 * each write.
 */
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class GiveDiscountCouponModel : ViewModelBase
    {
        private bool isSelect;
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                OnPropertyChanged("IsSelect");
            }
        }

        private mem_type_discount_coupon_detail couponDetailModel;
        public mem_type_discount_coupon_detail CouponDetailModel
        {
            get { return couponDetailModel; }
            set
            {
                couponDetailModel = value;
                OnPropertyChanged("CouponDetailModel");
            }
        }

        private string couponName;
        public string CouponName
        {
            get
            {
                return couponName;
            }
            set
            {
                couponName = value;
                OnPropertyChanged("CouponName");
            }
        }

        private decimal amount;

        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }



        public GiveDiscountCouponModel()
        {
            // Writes the field directly rather than through the setter, so construction raises no
            // IsSelect notice and rows start unselected.
            isSelect = false;
            // Gives each new row its own empty detail record, so CouponDetailModel is not null
            // before a caller assigns one.
            couponDetailModel = new mem_type_discount_coupon_detail();
        }


    }
}
