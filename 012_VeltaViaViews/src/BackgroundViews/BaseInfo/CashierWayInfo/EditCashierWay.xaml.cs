/*
 * Code-behind for a WPF window that creates a new base_cashier_way record or edits an existing
 * one. The public fields m_cashierModel and m_isAddCoupons are read in Window_Loaded, so they take
 * effect only if set after construction and before the window loads. With m_cashierModel null,
 * Window_Loaded fills defaults through initData; otherwise it copies the model's fields into the
 * controls. The type combo and the tzxCheckBoxOkbuy, MTHX and DYHX handlers keep the two amount
 * boxes, their placeholders and gridRemark in step. tzxButtonSave_Click validates the form, clears
 * other default flags through SetDefaultCashierWay, adds or updates through CashierWayManager, and
 * passes the record's v_no to WebServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Log;
using ElmeVia.Modules.EnumDefinition;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using PaymentWayControl = ElmeVia.Modules.EnumDefinition.PaymentWay;
using WebServiceManager = ElmeVia.Modules.WebManager.WebServiceManager;
using ElmeVia.Modules.WebManager;
using GarviTro.BLL.BaseDataManagement;

namespace VeltaVia.Views.BackgroundViews.BaseInfo.CashierWayInfo
{
    /// <summary>
    ///     EditCashierWay.xaml 的交互逻辑
    /// </summary>
    public partial class EditCashierWay : WindowBase
    {
        /// <summary>
        /// Starts in add mode. Because the constructor overwrites both fields, any assignment to
        /// them must come after construction.
        /// </summary>
        public EditCashierWay()
        {
            InitializeComponent();
            m_cashierModel = null;
            m_isAddCoupons = false;
        }
        /// <summary>
        /// 收款方式
        /// </summary>
        public base_cashier_way m_cashierModel;
        /// <summary>
        /// 是否加入优惠券
        /// </summary>
        public bool m_isAddCoupons;
        #region 窗口加载
        /// <summary>
        /// Both amount boxes start disabled. Here they are re-enabled only for an edited record of
        /// payment type 6, and later by the combo and check box handlers. Any exception is only
        /// logged, which can leave the window partly filled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {                
                textboxDJJME.IsEnabled = false;
                textboxDeduction.IsEnabled = false;
                if (m_cashierModel == null)
                {
                    
                    // Add mode. initData proposes the number and sort position, and the remaining
                    // controls get neutral defaults.
                    initData();
                    tzxComboBoxType.SelectedIndex = 0;
                    tzxComboBoxProperty.SelectedIndex = 0;
                    textBoxShortcut.Text = "";
                    textboxDJJME.Text = "0";
                    textboxDeduction.Text = "0";
                    tzxCheckBoxStatistics.Visibility = Visibility.Hidden;
                    if (m_isAddCoupons)
                    {
                        // Coupon mode locks the combo at index 6. Save checks code 6 through
                        // GetPaymentTypeFromString, so this depends on combo index 6 matching
                        // payment type code 6.
                        tzxComboBoxType.SelectedIndex = 6;
                        tzxComboBoxType.IsEnabled = false;
                    }
                }
                else
                {
                    // In edit mode the number cannot be changed here. Save writes textBoxNo back,
                    // and the web sync is keyed by v_no.
                    textBoxNo.IsReadOnly = true;
                    textBoxNo.Text = m_cashierModel.v_no;
                    textBoxName.Text = m_cashierModel.v_payment_way;
                    tzxCheckBoxOkbuy.IsChecked = m_cashierModel.i_qydjq_dk == 1;
                    if (m_cashierModel.i_delete == 1)
                    {
                        // Records with i_delete == 1 keep their payment type fixed.
                        tzxComboBoxType.IsEnabled = false;
                    }
                    // i_payment_type indexes PaymentWay.m_strPaymentType directly. A code outside
                    // that array throws into the catch, and none of the later fields get loaded.
                    var strType = PaymentWay.m_strPaymentType[(int)m_cashierModel.i_payment_type];
                    tzxComboBoxType.Text = strType;
                    if(m_cashierModel.i_payment_type == 6)
                    {
                        textboxDJJME.IsEnabled = true;
                        textboxDeduction.IsEnabled = true;
                    }
                    // ComboBox_SelectionChanged resets tzxComboBoxProperty, so the stored i_fksx
                    // is applied after the type text is set.
                    tzxComboBoxProperty.SelectedIndex = (int)m_cashierModel.i_fksx;
                    // f_djq_money fills textboxDJJME and f_shishou_momey fills textboxDeduction.
                    // Save maps them back the same way.
                    textboxDJJME.Text = m_cashierModel.f_djq_money.ToString();
                    textBoxShortcut.Text = m_cashierModel.v_shortcut_key;
                    textboxDeduction.Text = m_cashierModel.f_shishou_momey.ToString();
                    textboxPxxh.Text = m_cashierModel.i_sort_number.ToString();
                    tzxCheckBoxBlockup.IsChecked = m_cashierModel.i_disable_flag == 1;
                    tzxCheckBoxIntegral.IsChecked = m_cashierModel.i_get_integral_flag == 1;
                    tzxCheckBoxDefaultPay.IsChecked = m_cashierModel.i_default_pay == 1;
                    tzxCheckBoxVirtualPay.IsChecked = m_cashierModel.i_fictitious_collection_flag == 1;
                    tzxCheckBoxMemRecharge.IsChecked = m_cashierModel.i_mem_recharge == 1;//会员充值
                 
                    // This matches tzxCheckBoxOkbuy_Click: the statistics box is shown only while
                    // tzxCheckBoxOkbuy is on.
                    if (m_cashierModel.i_qydjq_dk == 0)
                    {
                    	tzxCheckBoxStatistics.Visibility = Visibility.Hidden;
                    }
                    tzxCheckBoxMTHX.IsChecked = m_cashierModel.i_mt_coupon == 1;
                    tzxCheckBoxDYHX.IsChecked = m_cashierModel.i_dy_coupon == 1;
                    // The mapping is inverted: checked means i_djq_use_ss_money == 0. Save writes
                    // it back with the same inversion.
                    tzxCheckBoxStatistics.IsChecked = m_cashierModel.i_djq_use_ss_money == 0;
                    //储值卡
                    tzxCheckBoxDepositPay.IsChecked = m_cashierModel.i_deposit_pay == 1;
                    //挂账
                    tzxCheckBoxChargeAccount.IsChecked = m_cashierModel.i_charge_on_account == 1;

                    //如果是内置，现金和抵扣券，并且会员充值未勾选，写死默认勾选了会员充值并不允许操作
                    if (m_cashierModel.i_delete == 1&&
                        (m_cashierModel.i_payment_type==0||m_cashierModel.i_payment_type==2||
                        m_cashierModel.i_payment_type == 13|| m_cashierModel.i_payment_type== 14
                        || m_cashierModel.i_payment_type == 15)
                        &&tzxCheckBoxMemRecharge.IsChecked==false)
                    { 
                        // Built-in records of types 0, 2, 13, 14 or 15 are forced to allow member
                        // recharge, and the box is locked.
                        tzxCheckBoxMemRecharge.IsChecked = true;
                        tzxCheckBoxMemRecharge.IsEnabled = false;

                        //修改数据,updateCashier
                        m_cashierModel.i_mem_recharge = 1;
                        // The forced flag is saved locally and synced as soon as the window loads,
                        // without waiting for Save.
                        CashierWayManager.Instance.UpdateCashierWay(m_cashierModel);
                        WebServiceManager.Instance.UpdateCashierWay(m_cashierModel.v_no);
                    }

                }
                textBoxName.Focus();
            }
            catch (Exception ex)
            {
                // The log text uses the inner exception's message when there is one. The full
                // exception is still passed to the logger.
                var error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "界面加载初始化数据错误" + error, ex);
            }
        }

        /// <summary>
        /// Proposes the next number and sort position from all existing records. For example,
        /// numbers 9, 10 and 12 give 13, and a highest sort value of 5 gives 6. With no records it
        /// proposes 10 and 1. It runs again after each successful add.
        /// </summary>
        public void initData()
        {
            var carshierList = CashierWayManager.Instance.GetCashierWayModelList();
            if (carshierList != null && carshierList.Count>0)
            {
                // Sorting by the numeric value of v_no keeps "9" from outranking "12". If the top
                // v_no fails int.TryParse, no stays 0 and the proposal becomes 1.
                var modelData = carshierList.OrderByDescending(carshier => GarviTro.Common.DataExtensions.ConvertStringToInt(carshier.v_no)).FirstOrDefault();
                int no = 0;
                int.TryParse( modelData.v_no,out no);
                textBoxNo.Text = (no + 1).ToString();
                // i_sort_number is nullable, and nulls sort lowest. If even the top entry is null,
                // every entry is null and numbering restarts at 1.
                var sortNumModel = carshierList.OrderByDescending(x => x.i_sort_number).FirstOrDefault();
                if (!sortNumModel.i_sort_number.HasValue)
                    textboxPxxh.Text = 1.ToString();
                else
                {
                    textboxPxxh.Text = (sortNumModel.i_sort_number.Value + 1).ToString();
                }
            }
            else
            {
                // These are the starting values used when the list is null or empty.
                textBoxNo.Text = 10.ToString();
                textboxPxxh.Text = 1.ToString();
            }
        }
        #endregion

        #region 保存
        /// <summary>
        /// Checks run in order: name, the two zero-amount coupon rules, then the shortcut. Each
        /// failure shows a message and returns.
        /// </summary>
        private void tzxButtonSave_Click(object sender, RoutedEventArgs e)
        {

            if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
            {
                MessageBoxHelper.OpenMsgBoxWindow("名称不能为空", "提示");
                return;
            }
            //如果为充值券，折扣和抵用券挂账赠送处理金额不能都为0，独一无二不能被使用。
            if (PaymentWayControl.GetPaymentTypeFromString(tzxComboBoxType.Text) == 6
                && ((bool)tzxCheckBoxOkbuy.IsChecked && (textboxDeduction.InputValue == 0)
                 && tzxCheckBoxDYHX.IsChecked == false)
                && tzxCheckBoxMTHX.IsChecked == false)
            {
                // This rule applies to type 6 with tzxCheckBoxOkbuy on. It rejects a
                // textboxDeduction value of 0 unless tzxCheckBoxDYHX or tzxCheckBoxMTHX is
                // checked.
                MessageBoxHelper.OpenMsgBoxWindow("当录入券项目金额为0时，如需使用该项目，请勾选独一无二券或者满头减项目。金额为0的项目不可使用", "提示");
                return;
            }
            if (PaymentWayControl.GetPaymentTypeFromString(tzxComboBoxType.Text) == 6
                && (tzxCheckBoxOkbuy.IsChecked == false && textboxDJJME.InputValue == 0)
                 && tzxCheckBoxDYHX.IsChecked==false
                 && tzxCheckBoxMTHX.IsChecked==false)
            {
                // The rule for type 6 with tzxCheckBoxOkbuy off checks textboxDJJME instead. A 0
                // there is rejected unless DYHX or MTHX is checked.
                MessageBoxHelper.OpenMsgBoxWindow("当录入券项目金额为0时，如需使用该项目，请勾选独一无二券或者满头减项目。金额为0的项目不可使用", "提示");
                return;
            }

            if (tzxCheckBoxDefaultPay.IsChecked == true)    //判断是否默认收款方式
            {
                // This runs before the record below is written, so the saved record ends up as the
                // one holding i_default_pay = 1.
                SetDefaultCashierWay(); //遍历改变默认收款方式为否
            }
            if (!string.IsNullOrEmpty(textBoxShortcut.Text.Trim()))//判断是否填写快捷键
            {
                var cashierWay = CashierWayManager.Instance.GetCashierWayModelByShortcutKey(textBoxShortcut.Text.Trim());
                //判断快捷键是否被使用
                if (cashierWay != null && (m_cashierModel == null || (m_cashierModel != null && cashierWay.pk != m_cashierModel.pk)))
                {
                    // A matching shortcut counts as a clash only when it belongs to another
                    // record. In add mode any match clashes; in edit mode only a match whose pk
                    // differs from m_cashierModel.pk does, so keeping one's own key passes.
                    MessageBoxHelper.OpenMsgBoxWindow("快捷键已存在", "提示");
                    return;
                }
            }
            var strType = tzxComboBoxType.Text;
            bool opResult = true;
            if (m_cashierModel == null)
            {
                //自动生成编号
                var modelData = CashierWayManager.Instance.GetCashierWayModelByNo(textBoxNo.Text.Trim());
                // If textBoxNo already holds a used number, MaxGetCashierNo supplies a
                // replacement. It is written into the box so the user sees the number actually
                // saved.
                if (modelData != null)
                {
                    textBoxNo.Text = CashierWayManager.Instance.MaxGetCashierNo();
                }
                // With tzxCheckBoxOkbuy off, MTHX and DYHX are cleared first. This stops a checked
                // but hidden box from being saved as 1.
                if(tzxCheckBoxOkbuy.IsChecked == false)
                {
                    tzxCheckBoxMTHX.IsChecked = false;
                    tzxCheckBoxDYHX.IsChecked = false;

                }
                // Check boxes map to 1 or 0. Each (bool) cast throws if a box is in the
                // indeterminate null state. tzxCheckBoxStatistics is stored inverted in
                // i_djq_use_ss_money.
                var newCashierWay = new base_cashier_way
                {
                    v_no = textBoxNo.Text,
                    v_payment_way = textBoxName.Text.Trim(),
                    i_payment_type = ElmeVia.Modules.EnumDefinition.PaymentWay.GetPaymentTypeFromString(strType),
                    //付款属性
                    i_fksx = tzxComboBoxProperty.SelectedIndex,
                    t_create_time = DateTime.Now,
                    f_djq_money = textboxDJJME.InputValue,
                    v_shortcut_key = textBoxShortcut.Text.Trim(),
                    f_shishou_momey = textboxDeduction.InputValue,
                    i_sort_number = (int)textboxPxxh.InputValue,
                    i_disable_flag = (bool)tzxCheckBoxBlockup.IsChecked ? 1 : 0,
                    i_get_integral_flag = (bool)tzxCheckBoxIntegral.IsChecked ? 1 : 0,
                    i_qydjq_dk = (bool)tzxCheckBoxOkbuy.IsChecked ? 1 : 0,
                    i_djq_use_ss_money = (bool)tzxCheckBoxStatistics.IsChecked ? 0 : 1,
                    i_default_pay = (bool)tzxCheckBoxDefaultPay.IsChecked ? 1 : 0,
                    i_fictitious_collection_flag = (bool)tzxCheckBoxVirtualPay.IsChecked ? 1 : 0,
                    i_operator_pk = PublicVariables.CurrentUser.pk,
                    i_djq_type = 0,   //字段已经无用
                    i_mem_recharge = (bool)tzxCheckBoxMemRecharge.IsChecked ? 1 : 0,//会员充值
                    i_mt_coupon = (bool)tzxCheckBoxMTHX.IsChecked ? 1 : 0, //满头减项
                    i_dy_coupon = (bool)tzxCheckBoxDYHX.IsChecked ? 1 : 0,  //独一无二项
                    i_deposit_pay = (bool)tzxCheckBoxDepositPay.IsChecked ? 1 : 0,//储值卡
                    i_charge_on_account = (bool)tzxCheckBoxChargeAccount.IsChecked ? 1 : 0,//挂账
                };

                // On failure nothing is synced and the form keeps its input.
                opResult = CashierWayManager.Instance.AddCashierWay(newCashierWay);
                if (opResult)
                {
                    MessageBoxHelper.OpenMsgBoxWindow("添加收款方式成功！", "提示");
                    WebServiceManager.Instance.AddCashierWay(newCashierWay.v_no);
                    // The window stays open for the next entry. Number and sort are recomputed,
                    // name and shortcut are cleared, and all other fields keep their values.
                    initData();
                    textBoxName.Text = "";
                    textBoxShortcut.Text = "";


                    // Coupon mode is reapplied, so the next entry is also type 6.
                    if (m_isAddCoupons)
                    {
                        tzxComboBoxType.SelectedIndex = 6;
                        tzxComboBoxType.IsEnabled = false;
                    }

                    var logInfo = $"管理员:{PublicVariables.CurrentUser.v_name},工号:{PublicVariables.CurrentUser.v_no}添加收款方式:{newCashierWay.v_payment_way}";
                    // The audit entry records the operator's name and number with the new payment
                    // way.
                    SystemLogger.InsertLoggerToSystem("添加收款方式", logInfo, 0);
                }
                else
                {
                    MessageBoxHelper.OpenMsgBoxWindow("添加收款方式失败！", "提示");
                }
            }
            else
            {
                // Edit mode uses the same clearing rule as add mode before the fields are copied
                // into m_cashierModel.
                if (tzxCheckBoxOkbuy.IsChecked == false)
                {
                    tzxCheckBoxMTHX.IsChecked = false;
                    tzxCheckBoxDYHX.IsChecked = false;

                }
                m_cashierModel.v_no = textBoxNo.Text;
                var originalName = m_cashierModel.v_payment_way;            //记录收款方式原始名称
                m_cashierModel.v_payment_way = textBoxName.InputValue;
                m_cashierModel.i_payment_type = ElmeVia.Modules.EnumDefinition.PaymentWay.GetPaymentTypeFromString(strType);
                m_cashierModel.i_fksx = (int?)tzxComboBoxProperty.SelectedIndex;
                m_cashierModel.f_djq_money = textboxDJJME.InputValue;
                m_cashierModel.v_shortcut_key = textBoxShortcut.InputValue;
                m_cashierModel.f_shishou_momey = textboxDeduction.InputValue;
                m_cashierModel.i_sort_number = (int)textboxPxxh.InputValue;
                m_cashierModel.i_disable_flag = (bool)tzxCheckBoxBlockup.IsChecked ? 1 : 0;
                m_cashierModel.i_get_integral_flag = (bool)tzxCheckBoxIntegral.IsChecked ? 1 : 0;
                m_cashierModel.i_qydjq_dk = (bool)tzxCheckBoxOkbuy.IsChecked ? 1 : 0;
                m_cashierModel.i_djq_use_ss_money = (bool)tzxCheckBoxStatistics.IsChecked ? 0 : 1;
                m_cashierModel.i_default_pay = (bool)tzxCheckBoxDefaultPay.IsChecked ? 1 : 0;
                m_cashierModel.i_fictitious_collection_flag = (bool)tzxCheckBoxVirtualPay.IsChecked ? 1 : 0;
                m_cashierModel.i_mem_recharge = (bool)tzxCheckBoxMemRecharge.IsChecked ? 1 : 0;
                m_cashierModel.i_mt_coupon = (bool)tzxCheckBoxMTHX.IsChecked ? 1 : 0;//满头减项 
                m_cashierModel.i_dy_coupon = (bool)tzxCheckBoxDYHX.IsChecked ? 1 : 0;    //独一无二项
                //储值卡
                m_cashierModel.i_deposit_pay = (bool)tzxCheckBoxDepositPay.IsChecked ? 1 : 0;
                //挂账
                m_cashierModel.i_charge_on_account = (bool)tzxCheckBoxChargeAccount.IsChecked ? 1 : 0;

                opResult = CashierWayManager.Instance.UpdateCashierWay(m_cashierModel);
                // Sync, success message, log and close all need a successful update and a non-null
                // original name. A null originalName takes the failure branch whatever opResult
                // is.
                if (opResult && originalName != null)
                {
                    //远程同步
                    WebServiceManager.Instance.UpdateCashierWay(m_cashierModel.v_no);
                    MessageBoxHelper.OpenMsgBoxWindow("修改收款方式成功！", "提示");
                    var logInfo = $"管理员:{PublicVariables.CurrentUser.v_name},工号:{PublicVariables.CurrentUser.v_no}修改收款方式:{originalName}->{m_cashierModel.v_payment_way}";
                    SystemLogger.InsertLoggerToSystem("添加收款方式", logInfo, 0);
                    // Edit mode closes after success, while add mode stays open.
                    this.Close();
                }
                else
                {
                    MessageBoxHelper.OpenMsgBoxWindow("修改收款方式失败！", "提示");
                }
            }
        }
        #endregion

        #region 界面操作
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // This returns while textboxDeduction is still null, which happens if the event fires
            // before the controls are connected during InitializeComponent.
            if (textboxDeduction == null)
                return;
            // Every type change resets tzxComboBoxProperty to 2, or to 0 for index 0. This
            // overwrites any property the user chose.
            tzxComboBoxProperty.SelectedIndex = 2;
            if (tzxComboBoxType.SelectedIndex == 0)//现金
            {
                tzxComboBoxProperty.SelectedIndex = 0;      //设为内置收款方式
            }
            // Types at indices 1, 3 and 6 cannot use deposit pay or charge on account, so both
            // boxes are cleared and locked. Other types only re-enable the boxes and keep their
            // checked state.
            if (tzxComboBoxType.SelectedIndex == 1 || tzxComboBoxType.SelectedIndex ==3
                || tzxComboBoxType.SelectedIndex == 6)
            {
                tzxCheckBoxDepositPay.IsEnabled = false;
                tzxCheckBoxDepositPay.IsChecked = false;
                tzxCheckBoxChargeAccount.IsEnabled = false;
                tzxCheckBoxChargeAccount.IsChecked = false;
            }
            else
            {
                tzxCheckBoxDepositPay.IsEnabled = true;
                tzxCheckBoxChargeAccount.IsEnabled = true;
            }
            // Reapplies the tzxCheckBoxOkbuy layout, because which coupon controls are shown
            // depends on whether index 6 is selected.
            tzxCheckBoxOkbuy_Click(null, null);
        }

        /// <summary>
        /// 是否启用抵金券
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxCheckBoxOkbuy_Click(object sender, RoutedEventArgs e)
        {
            ///如果启用则显示
            if (tzxCheckBoxOkbuy.IsChecked.GetValueOrDefault())
            {
                // GetValueOrDefault treats the indeterminate state as off. For type 6, the amount
                // boxes lock when DYHX or MTHX is checked and unlock otherwise.
                tzxCheckBoxStatistics.Visibility = Visibility.Visible;
                if (tzxComboBoxType.SelectedIndex == 6)
                {
                    tzxCheckBoxDYHX.Visibility = Visibility.Visible;
                    tzxCheckBoxMTHX.Visibility = Visibility.Visible;
                    if (tzxCheckBoxDYHX.IsChecked.GetValueOrDefault() || tzxCheckBoxMTHX.IsChecked.GetValueOrDefault())
                    {
                        textboxDJJME.PlaceHolder = "使用优惠券不可设置金额";
                        textboxDeduction.PlaceHolder = "使用优惠券不可设置金额";
                        textboxDJJME.IsEnabled = false;
                        textboxDeduction.IsEnabled = false;
                        gridRemark.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        textboxDJJME.IsEnabled = true;
                        textboxDeduction.IsEnabled = true;
                        textboxDJJME.PlaceHolder = "";
                        textboxDeduction.PlaceHolder = "";
                        gridRemark.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    // For types other than 6, DYHX and MTHX are hidden and the amount boxes are
                    // left untouched.
                    tzxCheckBoxDYHX.Visibility = Visibility.Hidden;
                    tzxCheckBoxMTHX.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // When tzxCheckBoxOkbuy is off, type 6 unlocks both amounts and resets them to 0.
                // DYHX and MTHX stay checked while hidden, and Save clears them.
                tzxCheckBoxStatistics.Visibility = Visibility.Hidden;
                if (tzxComboBoxType.SelectedIndex == 6)
                {
                    tzxCheckBoxDYHX.Visibility = Visibility.Hidden;
                    tzxCheckBoxMTHX.Visibility = Visibility.Hidden;
                    gridRemark.Visibility = Visibility.Hidden;
                    textboxDJJME.IsEnabled = true;
                    textboxDeduction.IsEnabled = true;
                    textboxDJJME.PlaceHolder = "";
                    textboxDeduction.PlaceHolder = "";
                    textboxDJJME.Text = "0";
                    textboxDeduction.Text = "0";
                }
                else
                {
                    tzxCheckBoxDYHX.Visibility = Visibility.Hidden;
                    tzxCheckBoxMTHX.Visibility = Visibility.Hidden;
                }
            }
        }

        #endregion

        #region 数据更改
        /// <summary>
        /// 设置默认收款方式
        /// </summary>
        private void SetDefaultCashierWay()
        {
            //解决修改默认收款方式为现金后，原本为消费卡的操作员重新打开操作界面时，券项目中没有消费卡默认收款方式 无法修改之前有消费卡的默认收款方式bug
            var cashierWayLst = CashierWayManager.Instance.GetCashierWayModelList();
            // Returns early when there are no records.
            if (cashierWayLst == null || cashierWayLst.Count == 0)
                return;
            // Every record holding i_default_pay = 1 is cleared, saved and synced one at a time.
            // If one of these calls throws, records already processed keep their cleared flag.
            var list = cashierWayLst.Where(e => e.i_default_pay == 1).ToList();
            if (list != null && list.Count > 0)
            {
                foreach (var cashierWay in list)
                {
                    if (cashierWay.i_default_pay == 0)
                    {
                        continue;
                    }
                    cashierWay.i_default_pay = 0;
                    CashierWayManager.Instance.UpdateCashierWay(cashierWay);
                    WebServiceManager.Instance.UpdateCashierWay(cashierWay.v_no);
                }
            }
        }
        #endregion

        #region 输入框限制
        /// <summary>
        /// 控制快捷键输入的位数
        /// </summary>
        private void textBoxShortcut_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each typed input must be exactly one ASCII letter or digit. A longer IME composition
            // string fails the anchored pattern and is rejected whole.
            e.Handled = !(Regex.IsMatch(e.Text, "^[a-zA-Z0-9]$")); //快捷键只允许为数字和大小写字母
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// 快捷键只能为1位
        /// </summary>
        private void textBoxShortcut_TextChanged(object sender, TextChangedEventArgs e)
        {
            string textShortcut = textBoxShortcut.Text;

            if (!string.IsNullOrEmpty(textShortcut))
            {
                // The byte count uses the system code page, so a character needing more than one
                // byte gives a length above 1.
                int textShortcutLength = Encoding.Default.GetByteCount(textShortcut);    //防止输入中文

                // This covers text that PreviewTextInput does not see, such as pasted text. For
                // example, pasting "ab" fails the single-character pattern, so the box is cleared
                // after the message. The clear raises TextChanged again, and the empty check ends
                // it.
                if (!Regex.IsMatch(textShortcut, "^[a-zA-Z0-9]$") || textShortcutLength > 1)
                {
                    MessageBoxHelper.OpenMsgBoxWindow("快捷键只能为0-9数字和大小写字母", "提示");
                    textBoxShortcut.Text = "";
                }

            }
        }
        #endregion

        #region 前端设置显示与否的分析
        /// <summary>
        /// 独一无二项选中后，数据禁用；并提示所选项目可使用数量不受限制
        /// </summary>
        private void tzxCheckBoxDYHX_Checked(object sender, RoutedEventArgs e)
        {
            // Either DYHX or MTHX alone locks the amount boxes and shows gridRemark. The amounts
            // keep their current values, and Save still writes them.
            textboxDJJME.IsEnabled = false;
            textboxDeduction.IsEnabled = false;
            textboxDJJME.PlaceHolder = "使用优惠券不可设置金额";
            textboxDeduction.PlaceHolder = "使用优惠券不可设置金额";
            gridRemark.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 满头减项选中后，数据禁用；并提示所选项目可使用数量不受限制
        /// </summary>
        private void tzxCheckBoxMTHX_Checked(object sender, RoutedEventArgs e)
        {
            // Same locking as the DYHX handler, so checking both boxes locks the amounts just
            // once.
            textboxDJJME.IsEnabled = false;
            textboxDeduction.IsEnabled = false;
            textboxDJJME.PlaceHolder = "使用优惠券不可设置金额";
            textboxDeduction.PlaceHolder = "使用优惠券不可设置金额";
            gridRemark.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 满头减项取消选择后，若独一无二项也未选中，则恢复金额输入并隐藏提示
        /// </summary>
        private void tzxCheckBoxMTHX_Unchecked(object sender, RoutedEventArgs e)
        {
            // The amounts unlock only when DYHX is also unchecked. They are reset to 0 so no value
            // from before the lock is saved. A null DYHX state keeps them locked.
            if (tzxCheckBoxDYHX.IsChecked == false)
            {
                textboxDJJME.IsEnabled = true;
                textboxDeduction.IsEnabled = true;
                textboxDJJME.PlaceHolder = "";
                textboxDeduction.PlaceHolder = "";
                textboxDJJME.Text = "0";
                textboxDeduction.Text = "0";
                gridRemark.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 独一无二项取消选择后，若满头减项也未选中，则恢复金额输入并隐藏提示
        /// </summary>
        private void tzxCheckBoxDYHX_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the MTHX handler. The amounts unlock and reset to 0 only when MTHX is
            // unchecked too.
            if (tzxCheckBoxMTHX.IsChecked == false)
            {
                textboxDJJME.IsEnabled = true;
                textboxDeduction.IsEnabled = true;
                textboxDJJME.PlaceHolder = "";
                textboxDeduction.PlaceHolder = "";
                textboxDJJME.Text = "0";
                textboxDeduction.Text = "0";
                gridRemark.Visibility = Visibility.Hidden;
            }
        }
        #endregion
    }
}
