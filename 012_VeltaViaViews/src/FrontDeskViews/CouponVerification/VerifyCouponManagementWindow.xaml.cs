/*
 * A WPF window that lists the coupon verification records of one order, named by strDdno, and
 * binds to itself through DataContext. On load it first checks that the order exists through
 * BillsManager. LoadData then fetches the coupon type 1 records, wraps each in a view model with
 * display names, and splits them by i_status into two bound collections. Add, Delete and Refresh
 * each open their own dialog or call and then rebuild both lists through LoadData. The caller must
 * set strDdno before the window loads, because Loaded reads it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift;
using VeltaVia.Views.FrontDeskViews.Checkout.UnionPay;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.BaseManager;
using ElmeVia.Modules.ThirdParty;
using FenteTia.Controls.Buttons;
using ElmeVia.Models.Model;
using BelleRa;

namespace VeltaVia.Views.FrontDeskViews.CouponVerification
{
    /// <summary>
    ///     VerifyCouponManagementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerifyCouponManagementWindow : WindowBase
    {
        /// <summary>
        /// The constructor assigns this field directly, so no change notification is raised for
        /// that first value.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        ///     Gets or sets the is busy visibility.
        /// </summary>
        /// <value>The is busy visibility.</value>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }
        }


        /// <summary>
        /// Holds the records whose status is 0; LoadData clears and refills this same instance
        /// rather than replacing it, so bindings get Clear and Add notifications.
        /// </summary>
        private ObservableCollection<CouponVerificationWindowViewModel> _couponVerificationRecordList = new ObservableCollection<CouponVerificationWindowViewModel>();
        public ObservableCollection<CouponVerificationWindowViewModel> CouponVerificationRecordList
        {
            get { return _couponVerificationRecordList; }
            set { _couponVerificationRecordList = value; this.OnPropertyChanged("CouponVerificationRecordList"); }
        }

        /// <summary>
        /// Bound to the grid selection; Delete reads RecordModel.v_trade_no from it, and null means
        /// nothing is selected.
        /// </summary>
        private CouponVerificationWindowViewModel _selectCouponVerificationRecord = null;
        public CouponVerificationWindowViewModel SelectCouponVerificationRecord
        {
            get { return _selectCouponVerificationRecord; }
            set
            {
                _selectCouponVerificationRecord = value;
                this.OnPropertyChanged("SelectCouponVerificationRecord");
            }
        }



        /// <summary>
        /// Holds the records whose status is not 0, for example status 1.
        /// </summary>
        private ObservableCollection<CouponVerificationWindowViewModel> _unbindCouponVerificationRecordList = new ObservableCollection<CouponVerificationWindowViewModel>();
        public ObservableCollection<CouponVerificationWindowViewModel> UnbindCouponVerificationRecordList
        {
            get { return _unbindCouponVerificationRecordList; }
            set { _unbindCouponVerificationRecordList = value; this.OnPropertyChanged("UnbindCouponVerificationRecordList"); }
        }

        /// <summary>
        /// Order number supplied by the caller; if it is empty, LoadData returns with both lists
        /// left empty.
        /// </summary>
        public string strDdno = "";

        #region 构造函数


        /// <inheritdoc />
        /// <summary>
        /// 构造函数
        /// </summary>
        public VerifyCouponManagementWindow()
        {
            InitializeComponent();
            DataContext = this;
            _isBusyVisibility = Visibility.Visible;
        }
        #endregion


        #region 窗口加载事件
        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // If no order is found, a warning is shown and LoadData is skipped, so both lists stay
            // empty while the window stays open.
            bill_order_data billOrderModel = BillsManager.Instance.GetBillOrderDataModel(strDdno);
            if (billOrderModel == null)
            {
                MessageBoxHelper.ShowWarning("未找到该订单信息", "提示");
                return;
            }
            LoadData( );
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData( )
        {

            // Both lists are cleared first so that each reload after Add, Delete or Refresh
            // replaces the rows instead of appending to them.
            UnbindCouponVerificationRecordList.Clear();
            CouponVerificationRecordList.Clear();
            if (string.IsNullOrEmpty(strDdno))
            {
                return;
            }

            // The second argument asks for coupon type 1, and the loop below checks the type
            // again, so records of any other type are skipped even if they are returned.
            List<bill_coupon_verification_record> recordList = BillsManager.Instance.GetCouponVerificationByDdCouponTypeList(strDdno, 1);
            if (recordList == null || recordList.Count == 0)
            {
                return;
            }

            CouponVerificationWindowViewModel model = null;
            foreach (var item in recordList)
            {
                if (item.i_coupon_type != 1)
                {
                    continue;
                }
                model = new CouponVerificationWindowViewModel();
                model.RecordModel = item;

                // Platform types other than 1 or 2 leave CounponPlatformName unset.
                if (item.i_platform_type == 1)
                {
                    model.CounponPlatformName = "大宗券核销";
                }
                else if (item.i_platform_type == 2)
                {
                    model.CounponPlatformName = "抖音券核销";
                }

                if (item.i_coupon_type == 1)
                {
                    model.CouponTypeName = "大宗团购券";
                }
                else if (item.i_coupon_type == 2)
                {
                    model.CouponTypeName = "代金券核销";
                }
                else if (item.i_coupon_type == 3)
                {
                    model.CouponTypeName = "赠送券核销";
                }

                // Status 0 rows go to the main list; every other status goes to the second list.
                if (item.i_status == 0)
                {
                    CouponVerificationRecordList.Add(model);
                }
                else
                {
                    UnbindCouponVerificationRecordList.Add(model);
                }
            }
        }
        #endregion



        #region 新增
        private void BtnAdd_OnClick( object sender, RoutedEventArgs e )
        {
            // Without online verification enabled, only an information message is shown and no
            // dialog opens.
            if (!ThirdPartyCouponVerification.GetThirdPartyCouponStatus())
            {
                MessageBoxHelper.ShowInformation("没有开通在线核销无权限进行操作", "提示");
                return;
            }
            base_cashier_way syfsModel = McbCashierWayManager.getSyfsModel();
            if (syfsModel == null)
            {
                syfsModel = McbCashierWayManager.getSyfsModel();
            }
            // The dialog is given the order number, the payment way and the coupon type and timing
            // before ShowDialog, which blocks until the dialog closes.
            DJQZXHXPaymentWindow paymentWin = new DJQZXHXPaymentWindow();
            paymentWin.Owner = this;
            paymentWin.ddNo = strDdno;
            paymentWin.syfsModel = syfsModel;
            paymentWin.m_couponVerificationType = CouponVerificationType.CounponType;
            paymentWin.m_couponVerificationTime = CouponVerificationTime.FrontDeskCouponAdd;
            paymentWin.ShowDialog();

            // The lists are reloaded only when the dialog reports a save, so cancelling it leaves
            // the rows as they were.
            if (paymentWin.IsSaveTuanGou)
            {
                LoadData();
            }
        }
        #endregion


        #region 刷新数据
        private void BtnRefresh_OnClick( object sender, RoutedEventArgs e )
        {
            // Re-queries the order and rebuilds both lists from scratch.
            LoadData();
        }
        #endregion

        #region 删除数据
        private void BtnDelete_OnClick( object sender, RoutedEventArgs e )
        {
            // With no row selected, the user is told to pick one and nothing else happens.
            if (SelectCouponVerificationRecord == null)
            {
                MessageBoxHelper.ShowInformation("请选中一条删除数据", "提示");
                return;
            }

            // The record's trade number is passed to the delete window; a false result returns
            // without reloading, and a true result rebuilds the lists so the changed record shows
            // its new state.
            if (!OperateShowManager.dJQZXHXDeleteWindow(SelectCouponVerificationRecord.RecordModel.v_trade_no, this))
            {
                return;
            }

            LoadData();
        }
        #endregion
    }
}
