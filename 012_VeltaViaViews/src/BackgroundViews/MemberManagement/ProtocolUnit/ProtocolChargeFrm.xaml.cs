/*
 * A WPF window that records a prepayment into a protocol unit's account and shows that unit's
 * earlier prepayments. On load it proposes a payment number, reads the unit's history, fills the
 * unit fields and binds the payment ways. Saving first checks the payer name and amount. For
 * payment way 15 it then requires a successful payment dialog. After that it writes a prepaid
 * record, adds the amount to the unit's stored balance and logs the deposit. The selected unit in
 * selectProInfo is shared by every step, and each step assumes it was set through the constructor
 * that takes a unit.
 */
#pragma warning disable SA1649, SA1633

namespace VeltaVia.Views.BackgroundViews.MemberManagement.ProtocolUnit
{
    using global::FenteTia.Template;
    using global::GarviTro;
    using global::GarviTro.BLL.BaseDataManagement;
    using global::GarviTro.BLL.BusinessManager;
    using global::VeltaVia.Modules;
    using global::VeltaVia.Modules.Common;
    using global::VeltaVia.Modules.LogManager;
    using global::VeltaVia.Modules.StaticVariables;
    using global::VeltaVia.Modules.TzxPayManager;
    using global::VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

    /// <summary>
    /// ProtocolChargeFrm
    /// </summary>
    public partial class ProtocolChargeFrm : WindowBase
    {
        /// <summary>
        /// Backs IsBusyVisibility, which bindings can use to show a busy state while history loads.
        /// </summary>
        private Visibility isBusyVisibility;

        /// <summary>
        /// Backs ProtocolInfoList, the unit's prepayment history shown in the history tab.
        /// </summary>
        private ObservableCollection<mem_protocol_prepaid> protocolInfoList;

        /// <summary>
        /// The unit being charged. Its f_account_money is also the running balance that AddYCKInfo
        /// totals from.
        /// </summary>
        private mem_protocol_info selectProInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolChargeFrm"/> class.
        /// </summary>
        public ProtocolChargeFrm()
        {
            // The history list starts empty, so bindings have a collection before QueryHistoryData
            // replaces it.
            this.InitializeComponent();
            this.ProtocolInfoList = new ObservableCollection<mem_protocol_prepaid>();
            this.selectProInfo = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolChargeFrm"/> class.
        /// </summary>
        /// <param name="info">单位信息</param>
        public ProtocolChargeFrm(mem_protocol_info info)
            : this()
        {
            // The unit is set after the base constructor has run, and before Loaded, so that
            // LoadForm and QueryHistoryData can use it.
            this.selectProInfo = info;
        }

        /// <summary>
        /// Setting a whole new collection raises a change notification, so the bound list picks up
        /// each reload.
        /// </summary>
        public ObservableCollection<mem_protocol_prepaid> ProtocolInfoList
        {
            get
            {
                return this.protocolInfoList;
            }

            set
            {
                this.protocolInfoList = value;
                this.OnPropertyChanged("ProtocolInfoList");
            }
        }

        private mem_protocol_prepaid selectProtocol;
        /// <summary>
        /// Holds the history row chosen in the view. The code here only stores it and raises change
        /// notifications.
        /// </summary>
        public mem_protocol_prepaid SelectProtocol
        {
            get
            {
                return this.selectProtocol;
            }

            set
            {
                this.selectProtocol = value;
                this.OnPropertyChanged("SelectProtocol");
            }
        }

        public Visibility IsBusyVisibility
        {
            get
            {
                return this.isBusyVisibility;
            }

            set
            {
                this.isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Builds and saves one prepayment from the form, then moves the unit's balance by the same
        /// amount.
        /// </summary>
        private void AddYCKInfo()
        {
            string billCode = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // Only payment way 15 takes a real payment. It gets a fresh unique bill code, and if
            // the payment dialog fails or is cancelled, nothing is recorded.
            if ((int)this.comboBoxPaymentWay.SelectedValue == 15)
            {
                billCode = CommonFunction.getUniquenessIDString();
                if (!this.Charge(this.tzxDecimalTextBoxPayMoney.InputValue, billCode))
                {
                    return;
                }
            }
     
            //缴费信息支付
            mem_protocol_prepaid prepaidModel = new mem_protocol_prepaid();
            prepaidModel.v_payno            = this.tzxTextBoxPayNO.Text.Trim();
            prepaidModel.v_xyno             = this.selectProInfo.v_no;
            prepaidModel.v_xyname           = this.selectProInfo.v_name;
            prepaidModel.v_remark           = this.tzxTextBoxExRemark.Text.Trim();
            prepaidModel.v_pay_uname        = this.tzxTextBoxPayUserName.Text.Trim();
            prepaidModel.t_create           = DateTime.Now;             
            prepaidModel.p_pk               = this.selectProInfo.pk;
            prepaidModel.i_operate_pk       = PublicVariables.CurrentUser.pk;
            prepaidModel.i_operate          = PublicVariables.CurrentUser.v_name;
            prepaidModel.f_yf_money         = this.tzxDecimalTextBoxPayMoney.InputValue;
            // Both totals come from the balance held in selectProInfo, which is kept in step after
            // each deposit, not from the database. For example, 500 + 200 gives 700.
            prepaidModel.f_totalmoney       = this.selectProInfo.f_account_money + this.tzxDecimalTextBoxPayMoney.InputValue;//协议单位账户余额+收款金额；
            prepaidModel.f_lastmoney        = this.selectProInfo.f_account_money + this.tzxDecimalTextBoxPayMoney.InputValue;//账户余额+收款金额；
            prepaidModel.i_paytype          = (int)this.comboBoxPaymentWay.SelectedValue;
            prepaidModel.v_paytype          = this.comboBoxPaymentWay.Text.ToString();
            prepaidModel.i_tickettype       = 1;
            // If the record cannot be saved, the method returns before the balance changes, so no
            // balance moves without its record.
            bool isOk                       = ProtocolAccountManager.Instance.AddYCK(prepaidModel);
            if (!isOk)
            {
                return;
            }

            //变更协议单位账户金额
            mem_protocol_info info = ProtocolAccountManager.Instance.GetDWModel(this.selectProInfo.pk);
            if (info != null)
            {
                info.f_account_money += prepaidModel.f_yf_money;
                ProtocolAccountManager.Instance.UpdateDW(info);
                this.selectProInfo.f_account_money = info.f_account_money;
            }
            
            string str = "预付款存入：协议单位：" + prepaidModel.v_xyname + "；金额：" + prepaidModel.f_yf_money + "元。";
            SystemLogger.InsertLoggerToSystem("预付款存入：", str, 0);

            // The balance update and the log entry above run only when AddYCK succeeded.
            if (isOk)
            {
                MessageBoxHelper.Show("预付款存入");        
            }
        }

        /// <summary>
        /// Returns true only when a pay form could be created and it reports isPaySuccess after
        /// closing.
        /// </summary>
        private bool Charge(decimal changeValue, string billNo)
        {
            bool isOk = true;
            var currentFrm = TzxPayManager.Instance.initTzxPayForm();
            if (currentFrm == null)
                return false;
            currentFrm.m_payMoney = changeValue;
            currentFrm.currentBillsNo = billNo;
            currentFrm.Owner = this;
            // ShowDialog blocks until the pay form closes, so isPaySuccess is read only after the
            // user has finished.
            currentFrm.ShowDialog();
            if (!currentFrm.isPaySuccess)
                isOk = false;
            return isOk;
        }

        #region IO事件
        /// <summary>
        /// Runs the setup steps in order: number, history, unit fields, then the payment-way list.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            this.NumberCreate();
            this.QueryHistoryData();     
            this.LoadForm();
            this.BindComboBox();
        }
        #endregion // IO事件


        #region 获取数据
        /// <summary>
        /// 查询历史预付款信息
        /// </summary>
        private void QueryHistoryData()
        {
            this.IsBusyVisibility = Visibility.Visible;
            // Without a unit there is no key to look up history, so the method returns at once.
            if (this.selectProInfo == null) return;

            var duties = ProtocolAccountManager.Instance.GetYCKModelList(this.selectProInfo.pk);
            this.ProtocolInfoList = new ObservableCollection<mem_protocol_prepaid>(duties);
            this.IsBusyVisibility = Visibility.Collapsed;
        }
        #endregion // 获取数据


        #region 界面方法
        /// <summary>
        /// load
        /// </summary>
        private void LoadForm()
        {
            // The fields are filled only when a unit was given, and the pay time shows today's
            // date.
            if (this.selectProInfo != null)
            {
                this.tzxTextBoxDwName.Text = this.selectProInfo.v_name;
                this.tzxTextBoxDwNO.Text = this.selectProInfo.v_no;
                this.tzxTextBoxPayTime.Text = DateTime.Now.ToString("yyy-MM-dd");
                this.comboBoxPaymentWay.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 绑定界面Item项数据相关
        /// </summary>
        private void BindComboBox()
        {
            //缴费方式
            var yktCask = CashierWayManager.Instance.GetCashierWayModelList();
            // The list can be null, so filtering runs only when rows came back. Rows with
            // i_payment_type 3 are left out of the choices.
            if (yktCask != null)
            {
                // 过滤模式支付的结账方式记录
                yktCask = yktCask.Where(e => e.i_payment_type != 3).ToList();
            }
            this.comboBoxPaymentWay.ItemsSource = yktCask;
        }

        /// <summary>
        /// 切换到历史记录页时刷新数据
        /// </summary>
        /// <param name="sender">  </param>
        /// <param name="e"> 路由事件之类   </param>
        private void TabControlProtoul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the history tab, so the list is reloaded each time it opens. Deposits
            // saved in this session then show up there.
            if (TabControlProtoul.SelectedIndex == 1)
            {
                this.QueryHistoryData();
            }
        }
        #endregion // 界面方法


        #region 组件事件
        /// <summary>
        /// 编号
        /// </summary>
        private void NumberCreate()
        {
            // The number is the prefix "YG" plus a timestamp down to the second, made once on
            // load. More deposits in the same window reuse it unless it is edited.
            string VipINC = "YG" + DateTime.Now.ToString("yyMMddhhmmss");
            this.tzxTextBoxPayNO.Text = VipINC; //缴费单号
        }

        /// <summary>
        /// 保存预付款
        /// </summary>
        /// <param name="sender">  </param>
        /// <param name="e"> 路由事件之类   </param>
        private void TzxButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The payer name must be non-empty after trimming. Only an amount of exactly zero is
            // rejected, so any other value goes on to AddYCKInfo.
            if (string.IsNullOrEmpty(this.tzxTextBoxPayUserName.Text.Trim()))
            {
                MessageBoxHelper.Show("操作人员不能为空");
                this.tzxTextBoxPayUserName.Focus();
            }
            else if (this.tzxDecimalTextBoxPayMoney.InputValue == 0)
            {
                MessageBoxHelper.Show("预付款金额不能为空");
                this.tzxDecimalTextBoxPayMoney.Focus();
            }
            else
            {
                this.AddYCKInfo();
            }
        }
        #endregion // 组件事件
    }
}
