/*
 * Holds one coupon group for binding: an id, a name, the mem_type_discount_coupon record and a
 * list of GiveDiscountCouponModel rows. Each setter stores the value and then calls
 * OnPropertyChanged with the property's name, even when the new value equals the old one.
 */
using System.Collections.Generic;
using GarviTro;
using VeltaVia.ViewModel;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    public class GiveDiscountCouponClass : ViewModelBase
    {
        private int id;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }
        private string giveDiscountName;
        public string GiveDiscountName
        {
            get
            {
                return giveDiscountName;
            }
            set
            {
                giveDiscountName = value;
                OnPropertyChanged("GiveDiscountName");
            }
        }

        private mem_type_discount_coupon couponModel;
        public mem_type_discount_coupon CouponModel
        {
            get
            {
                return couponModel;
            }
            set
            {
                couponModel = value;
                OnPropertyChanged("CouponModel");
            }
        }


        /// <summary>
        /// Only replacing the whole list raises a change notice. Adding or removing items through
        /// List&lt;T&gt; methods does not, so bound views see those changes only after the property
        /// is set again.
        /// </summary>
        private List<GiveDiscountCouponModel> couponDetailList;
        public List<GiveDiscountCouponModel> CouponDetailList
        {
            get
            {
                return couponDetailList;
            }
            set
            {
                couponDetailList = value;
                OnPropertyChanged("CouponDetailList");
            }
        }

        public GiveDiscountCouponClass()
        {
            // Starts the list empty so callers can add to it or count it without a null check,
            // unless null is assigned later.
            couponDetailList = new List<GiveDiscountCouponModel>();
        }

    }
}
