/*
 * Shows every coupon-type payment way as a checkable row, pre-ticking those already in
 * SelectGiveDiscountModel's detail list and copying their amounts. On confirm it gathers the
 * ticked rows, checks them, writes the money range back into SelectGiveDiscountModel and sets
 * isFlag before closing. Callers set couponType and SelectGiveDiscountModel before showing the
 * window. SelectGiveDiscountModel must be non-null when any payment way exists, because both the
 * load and the confirm steps read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.DataMaintainance
{
    /// <summary>
    /// UpdateMemCouponWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateMemCouponWindow : WindowBase
    {
        /// <summary>
        /// UpdateCoupon shows the money range and requires at least one ticked coupon.
        /// RechageCoupon hides the range and allows an empty selection.
        /// </summary>
        public enum CouponType
        {
            RechageCoupon,
            UpdateCoupon
        }
        public ObservableCollection<GiveDiscountCouponModel> DiscoundCouponClasseList { get; set; } = new ObservableCollection<GiveDiscountCouponModel>();

        public GiveDiscountCouponModel SelectDiscoundCouponModel { get; set; }

        /// <summary>
        /// Also maintained by checkbox clicks, but btnFlush_Click clears and rebuilds it from
        /// IsSelect, so the saved result depends only on each row's IsSelect flag.
        /// </summary>
        public List<GiveDiscountCouponModel> m_SelectItemList = new List<GiveDiscountCouponModel>();

        /// <summary>
        /// 是否保存过标志
        /// </summary>
        public bool isFlag = false;

        /// <summary>
        /// Read in Window_Loaded, so it must be set before the window loads.
        /// </summary>
        public CouponType couponType = CouponType.RechageCoupon;

        public GiveDiscountCouponClass SelectGiveDiscountModel = null;



        /// <summary>
        /// 初始化优惠券窗体
        /// </summary>
        public UpdateMemCouponWindow()
        {

            InitializeComponent();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hidden by default and shown only in UpdateCoupon mode.
            wpMoneyRule.Visibility = Visibility.Collapsed;

            if (couponType == CouponType.UpdateCoupon)
            {
                wpMoneyRule.Visibility = Visibility.Visible;

                if (SelectGiveDiscountModel != null)
                {
                    // .Value requires both start and end money to be set on the model being
                    // edited.
                    textBoxMoneyInputStart.Text = SelectGiveDiscountModel.CouponModel.f_start_money.Value.ToString("0.00");

                    textBoxMoneyInputEnd.Text = SelectGiveDiscountModel.CouponModel.f_end_money.Value.ToString("0.00");
                }
            }

            List<GarviTro.base_cashier_way> basecashierwayList = CashierWayManager.Instance.GetAllCouponsModelList();

            // With no payment ways, the grid stays empty.
            if (basecashierwayList == null || basecashierwayList.Count == 0)
            {
                return;
            }

            GiveDiscountCouponModel couponmodel = null;
            foreach (var item in basecashierwayList)
            {
                couponmodel = new GiveDiscountCouponModel();
                couponmodel.CouponName = item.v_payment_way;
                // The payment way's pk becomes the row's coupon key, which is how it is matched to
                // existing details below.
                couponmodel.CouponDetailModel.i_discount_coupon_pk = item.pk;

                if (SelectGiveDiscountModel.CouponDetailList != null&& SelectGiveDiscountModel.CouponDetailList.Count >0)
                {
                    var modelinfo = SelectGiveDiscountModel.CouponDetailList.FirstOrDefault(x => x.CouponDetailModel.i_discount_coupon_pk == item.pk);

                    if (modelinfo != null)
                    {
                        couponmodel.IsSelect = true;
                        // The row now holds the existing detail object itself, and f_amount must
                        // have a value.
                        couponmodel.CouponDetailModel = modelinfo.CouponDetailModel;
                        couponmodel.Amount = modelinfo.CouponDetailModel.f_amount.Value;
                        DiscoundCouponClasseList.Add(couponmodel);
                    }
                    else
                    {
                        DiscoundCouponClasseList.Add(couponmodel);
                    }
                }
                else
                {
                    DiscoundCouponClasseList.Add(couponmodel);
                }
            }
        }

        private void chb_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ZenrarenCheckBox chb = sender as ZenrarenCheckBox;

            if (chb == null)
            {
                return;
            }

            if (SelectDiscoundCouponModel == null)
            {
                return;
            }

            if (chb.IsChecked.GetValueOrDefault())
            {
                if (!m_SelectItemList.Contains(SelectDiscoundCouponModel))
                {
                    m_SelectItemList.Add(SelectDiscoundCouponModel);
                }
            }
            else
            {
                // Unchecking removes by detail pk rather than by reference.
                var sw = m_SelectItemList.FirstOrDefault(x => x.CouponDetailModel.pk == SelectDiscoundCouponModel.CouponDetailModel.pk);

                if (sw != null)
                {
                    m_SelectItemList.Remove(sw);
                }
            }


        }




        private void btnFlush_Click(object sender, RoutedEventArgs e)
        {
            m_SelectItemList.Clear();
            foreach (GiveDiscountCouponModel item in DiscoundCouponClasseList)
            {
                if (item.IsSelect)
                {
                    m_SelectItemList.Add(item);
                }
            }

            m_SelectItemList = m_SelectItemList.Where(x => x.IsSelect).ToList();

            // Example: in UpdateCoupon mode with nothing ticked, this warns and leaves the window
            // open. In RechageCoupon mode, an empty selection goes on to save.
            if (m_SelectItemList.Count == 0 && couponType == CouponType.UpdateCoupon)
            {
                MessageBoxHelper.Warning("充值优惠券不能为空！", "提示");
                return;
            }
            else if (m_SelectItemList.Where(x => x.IsSelect && x.Amount == 0.00M).ToList().Count > 0)
            {
                // Any ticked row whose amount is zero blocks saving.
                MessageBoxHelper.Info("优惠券的填写金额不能为0.0000！", "提示");
                return;
            }
            else
            {
                // The range is written in both modes, even when its boxes are hidden.
                SelectGiveDiscountModel.CouponModel.f_start_money = textBoxMoneyInputStart.InputValue;
                SelectGiveDiscountModel.CouponModel.f_end_money = textBoxMoneyInputEnd.InputValue;

                // This is the only place that sets isFlag, so a caller can tell a confirmed save
                // from a plain close.
                isFlag = true;

                this.Close();
            }
        }
    }
}
