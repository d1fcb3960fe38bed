/*
 * Shows a member's discount coupons. When the window loads, it fetches the coupons for a member
 * card number and matches each one to a cashier payment way by key. It then fills an observable
 * collection of name-and-amount rows for the view to bind to. The member is memDataModel if the
 * caller set it, otherwise the globally held MemberManager.MemberData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenteTia.Template;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.MemberManager;
using VeltaVia.ViewModel;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.DocumentsQuery
{
    /// <summary>
    /// MemberCouponInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCouponInfoWindow : WindowBase
    {
        #region 属性
        Visibility _IsBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return _IsBusyVisibility;
            }
            set
            {
                _IsBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// Observable, so rows that the Loaded handler clears or adds reach bound controls without
        /// the collection being replaced; the setter signals only when the whole collection is
        /// swapped.
        /// </summary>
        ObservableCollection<DiscountCouponModel> _ItemsDataLists;
        public ObservableCollection<DiscountCouponModel> ItemsDataLists
        {
            get
            {
                return _ItemsDataLists;
            }
            set
            {
                _ItemsDataLists = value;
                this.OnPropertyChanged("ItemsDataLists");
            }
        }
        /// <summary>
        /// Member to show, assigned by the caller before the window loads; when set, it takes
        /// precedence over MemberManager.MemberData.
        /// </summary>
        public mem_data memDataModel { get; set; }
        #endregion

        #region 构造函数
        public MemberCouponInfoWindow()
        {
            // Created before InitializeComponent so the collection already exists when the XAML is
            // built.
            _ItemsDataLists = new ObservableCollection<DiscountCouponModel>();
            InitializeComponent();
        }
        #endregion

        #region 事件
        private void winMemberInfo_Loaded(object sender, RoutedEventArgs e)
        {
            List<mem_discount_coupon> memDiscountCouponList = new List<mem_discount_coupon>();
            // The global member is queried first, and its result is overwritten if memDataModel is
            // set; with neither set, the list stays empty and the window shows no rows.
            if (MemberManager.MemberData != null)
            {
                memDiscountCouponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberManager.MemberData.v_card_no);
            }
            if (this.memDataModel != null)
            {
                memDiscountCouponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(this.memDataModel.v_card_no);
            }

            // Cleared first so that a repeated Loaded event does not append copies of earlier
            // rows.
            ItemsDataLists.Clear();
            // Fetched once outside the loop and then searched for each coupon.
            var base_cashier_waylist=CashierWayManager.Instance.GetCashierWayModelList();
            base_cashier_way bcw =null;
            DiscountCouponModel discountCouponModel = null;
            foreach (var item in memDiscountCouponList)
            {
                discountCouponModel = new DiscountCouponModel();
                discountCouponModel.f_amount = item.f_amount.Value;
                // The coupon's i_discount_coupon_pk is compared with each cashier way's pk, and
                // the first match supplies the display name.
                bcw=base_cashier_waylist.Where(e1 => e1.pk == item.i_discount_coupon_pk).FirstOrDefault();
                if (bcw != null)
                {
                    discountCouponModel.v_name = bcw.v_payment_way;
                }
                else
                {
                    // Fallback label for coupons whose key matches no cashier way.
                    discountCouponModel.v_name = "其他";
                }
               
                ItemsDataLists.Add(discountCouponModel);
            }
        }
        #endregion
    }
    /// <summary>
    /// One display row pairing a payment-way name with a coupon amount.
    /// </summary>
    public class DiscountCouponModel : ViewModelBase
    {
        public string v_name { get; set; }
        public decimal f_amount { get; set; }
    }
}
