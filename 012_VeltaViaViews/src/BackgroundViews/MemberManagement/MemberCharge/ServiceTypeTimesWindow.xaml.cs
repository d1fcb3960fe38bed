/*
 * Code-behind for a WPF window that adds service-item counts to a member's card. A member is found
 * in one of three ways, chosen by radio buttons and by the saved card-medium setting: typed search
 * text, an IC card read, or a fingerprint match. Each way ends in MemberSelectedEvent, which fills
 * the read-only fields and m_memberModel. ServiceTypeBtn_Click opens a child dialog that hands
 * back the chosen items, the recharge record and the employee commissions into shared fields.
 * ResetBtn_Click then runs RechargeService, which can take a payment first and then writes the
 * record, the detail rows, the per-item balances, the member total and the commissions in one
 * Entity Framework transaction, before printing and logging. ClearForm resets that shared state,
 * and the member lock taken on search is released on the next search and when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using FenteTia;
using FenteTia.Template;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.TextBoxs;

using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using QuaviNex.Log;
using QuaviNex.Device;
using VeltaVia.Models.Model;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.Labels;
using ElmeVia.Models.Model;
using System.Windows.Controls;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// ServiceTypeTimesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceTypeTimesWindow : WindowBase
    {
        public ServiceTypeTimesWindow()
        {
            InitializeComponent();

           

        }

        #region  全局变量
        /// <summary>
        /// 充值方式
        /// </summary>
        int i_recharge_way = 0;
        /// <summary>
        /// 是否可以输入会员卡卡号 true可以
        /// </summary>
        bool enableSearch = true;
        /// <summary>
        /// Time of the previous key press in the search box, used only by the KeyDown handler to
        /// measure the gap between keys while manual entry is disabled.
        /// </summary>
        DateTime currentTime = DateTime.Now;
        //数据 
        mem_data m_memberModel = null;
        /// <summary>
        /// 选中的服务内容集合
        /// </summary>
        public List<SeverItemInfo> m_SelectItemInfo = new List<SeverItemInfo>();

        /// <summary>
        /// Main recharge record built by the child dialog; RechargeService completes and saves it,
        /// and ResetBtn_Click deletes it again after a failed save if it already has a key.
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;
        /// <summary>
        /// 员工提成集合
        /// </summary>
        private ObservableCollection<empCommissionModel> EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
        /// <summary>
        /// Receipt data filled inside RechargeService and serialised to JSON for printing after a
        /// successful recharge; ClearForm sets it back to null.
        /// </summary>
        private RechargeTimeModel model = null;
        #endregion
        #region  可以输入会员卡卡号
        /// <summary>
        /// 监听键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenTextBoxExSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Filtering runs only when the settings turned manual entry off (value "3"); otherwise
            // every key is accepted as typed.
            if (!enableSearch)
            {
                DateTime nowTime = DateTime.Now;
                // Gap between this key and the previous one, so that quick bursts of keys can be
                // told apart from slow typing.
                TimeSpan ts = nowTime.Subtract(currentTime);

                // Compares the Milliseconds component of the gap against 50; above that, the text
                // entered so far is thrown away, so only keys arriving in quick succession build
                // up a search value.
                if (ts.Milliseconds > 50)
                {
                    zenrarenTextBoxExSearch.Text = "";
                }
                // Updated on every key, whether or not the box was cleared, so each comparison is
                // against the key just before it.
                currentTime = nowTime;
            }
        }
        #endregion
        #region  页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings must be read first because they choose which radio button is checked and
            // whether manual input is allowed.
            InitParameterSetting();
            // The form is cleared after the settings are applied; the search button stays shown
            // in magnetic-card mode.
            ClearForm();
        }
        /// <summary>
        /// 清除表单数据
        /// </summary>
        void ClearForm()
        {
            // All member display fields are blanked so nothing from a previous member can be seen
            // next to a new selection.
            zenrarenTextBoxExMemberCode.Text = "";
            zenrarenTextBoxExMemberName.Text = "";
            zenrarenTextBoxExMemberNum.Text = "";
            TextBoxTotalMoney.Text = "";
            TextBoxMemType.Text = "";
            TextBoxJiFen.Text = "";
            TextBoxState.Text = "";
            TextBoxValidity.Text = "";
            zenrarenTextBoxExSearch.Text = "";
            //加载会员数据
            m_memberModel = null;

            // Drops the receipt model, the selected items, the commission list and the grid source
            // together, so a later ServiceTypeBtn_Click opens the child dialog in new-entry mode
            // rather than edit mode.
            model = null;
            m_SelectItemInfo.Clear();
            // A new collection is created rather than cleared, so a list already handed to a child
            // dialog is not emptied here.
            EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
            zenrarenDataGrid.ItemsSource = null;
            //充值成功数据
            m_memRechargeTimeRecordModel = null;
            // ClearForm shows the search button only in magnetic-card mode. ChangedControlVisibility
            // sets the buttons again afterwards.
            zenrarenButtonExSearch.Visibility = zenrarenRadioButtonCiTiaoCard.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

        }
        /// <summary>
        /// 初始化参数设置
        /// </summary>
        void InitParameterSetting()
        {
            try
            {
                // Reloads the member-management parameters from the database before they are read,
                // so changes saved since the last load take effect.
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase(); //更新参数
                //充值卡介质
                string v = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
                if (v != null)
                {
                    // Convert.ToInt32 throws on a non-numeric value; that exception is caught
                    // below and logged, and the radio buttons are then left as they are.
                    i_recharge_way = Convert.ToInt32(v);
                    // 0 selects magnetic card, 1 IC card and 2 fingerprint; any other number
                    // checks no radio button.
                    switch (i_recharge_way)
                    {
                        case 0:
                            zenrarenRadioButtonCiTiaoCard.IsChecked = true;
                            break;
                        case 1:
                            zenrarenRadioButtonICCard.IsChecked = true;
                            break;
                        case 2:
                            zenrarenRadioButtonZhiwenCard.IsChecked = true;
                            break;
                    }
                }

                //是否允许搜索
                v = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                if (v != null)
                {
                    // Only the value "3" turns manual entry off; any other value, or a missing
                    // one, keeps enableSearch true.
                    if (v == "3")//手动输入会员卡号
                    {
                        enableSearch = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, because it usually holds the underlying
                // cause.
                string errorMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "服务卡充次页面初始化，获取会员管理模块参数错误：" + errorMsg, ex);
            }

        }
        #endregion
        #region  选中充值方式
        /// <summary>
        /// 刷卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRadioButtonICCard_Unchecked_Checked(object sender, RoutedEventArgs e)
        {
            // IC-card mode shows only the read-card button and hides the search label and box,
            // because the member comes from the card reader instead.
            ChangedControlVisibility(zenrarenButtonExReadCard);
            labelXSearchDescribe.Visibility = Visibility.Collapsed;
            zenrarenTextBoxExSearch.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 输入次条编号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRadioButtonCiTiaoCard_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Magnetic-card mode shows the search button and box and moves focus to the box so
            // that typing or scanning can start at once.
            ChangedControlVisibility(zenrarenButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.GetFocus();
        }
        /// <summary>
        /// 验证指纹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRadioButtonZhiwenCard_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            // Fingerprint mode shows neither button; the member is picked by the fingerprint
            // callbacks, while the search box stays visible.
            ChangedControlVisibility(null);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;

            zenrarenTextBoxExSearch.Focus();
            zenrarenTextBoxExSearch.SelectAll();


            // Loads the stored fingerprint features of members; verification starts only when at
            // least one exists, so with none no device is opened.
            List<string> fingerFeatureList = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getFingerMemberFingerList();

            if (fingerFeatureList != null && fingerFeatureList.Count > 0)
            {
                // Starts verification with two callbacks: FingerVerificationCompleteSelectEvent
                // for the match result and OpenFingerprintDevice for the device-open result.
                FingerReaderManager.FingerprintVerification(fingerFeatureList, FingerVerificationCompleteSelectEvent, OpenFingerprintDevice);
            }
        }
        #endregion
        #region  选择按钮风格操作
        /// <summary>
        /// 按钮风格操作
        /// </summary>
        /// <param name="e"></param>
        void ChangedControlVisibility(ZenrarenButtonSave e)
        {
            // Switching mode always clears the form first, so a member found in one mode is not
            // kept when another mode is chosen.
            ClearForm();
            zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
            zenrarenButtonExReadCard.Visibility = Visibility.Collapsed;
            if (e != null)
            {
                e.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 验证指纹回调
        /// </summary>
        /// <param name="bVerificationSuccess">true</param>
        /// <param name="strIdentifyFingerprintBase64">strIdentifyFingerprintBase64</param>
        /// <param name="nIdentifyScore">nIdentifyScore</param>
        private delegate void FingerVerificationCompleteExeEvent(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        /// <summary>
        /// 验证指纹回调
        /// </summary>
        /// <param name="bVerificationSuccess">true</param>
        /// <param name="strIdentifyFingerprintBase64">strIdentifyFingerprintBase64</param>
        /// <param name="nIdentifyScore">nIdentifyScore</param>
        private void FingerVerificationCompleteSelectEvent(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Runs FingerCallback synchronously on the window's dispatcher thread, where the
            // controls can be safely updated.
            Dispatcher.Invoke(new FingerVerificationCompleteExeEvent(FingerCallback), new object[] { bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore });
        }
        /// <summary>
        /// 验证指纹回调
        /// </summary>
        /// <param name="bVerificationSuccess"></param>
        /// <param name="strIdentifyFingerprintBase64"></param>
        /// <param name="nIdentifyScore"></param>
        private void FingerCallback(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Results that arrive after the user has left fingerprint mode are ignored, so they
            // cannot fill the form in another mode.
            if (zenrarenRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }

            string info = string.Format("验证成功：{0}，分数：{1}", bVerificationSuccess, nIdentifyScore);
            LogHelper.WriteDebugLog(this.GetType(), info);
            if (bVerificationSuccess)
            {
                // A successful result with an empty feature string does nothing: no lookup and no
                // message.
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    // Looks up the member whose stored fingerprint matches the identified feature.
                    mem_data model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    if (model != null)
                    {
                        //查询联网信息
                        if (!MemberManager.SelectWebMemberInfo(model.v_card_no, 1, true))
                        {
                            return;
                        }

                        //刷新会员信息
                        model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(model.pk);
                    }
                    MemberSelectedEvent(model);
                }
            }
            else
            {
                // Only a failed verification shows a warning; a successful match that finds no
                // member gives no message here.
                MessageBoxHelper.ShowMessageBoxWarning("验证失败");
            }
        }

        /// <summary>
        /// 会员选中
        /// </summary>
        /// <param name="model">会员对象</param>
        private void MemberSelectedEvent(mem_data model)
        {
            //检查会员是否可用
            if (!MemberManager.Instance.checkMemberUseStatus(model))
            {
                return;
            }
            // m_memberModel is set only after the usability check passes, and it is the field
            // every later recharge step requires.
            m_memberModel = model;
            zenrarenTextBoxExMemberCode.Text = model.v_no;
            // Shows the name alone when there is no mobile number, otherwise the name followed by
            // the mobile in full-width brackets.
            zenrarenTextBoxExMemberName.Text = string.IsNullOrEmpty(model.v_mobile) ? model.v_name : model.v_name + "（" + model.v_mobile + "）";
            zenrarenTextBoxExMemberNum.Text = model.v_card_no;
            // Total money is shown with two decimals; .Value on a null amount would throw.
            TextBoxTotalMoney.Text = model.f_total_money.Value.ToString("F2");
            TextBoxMemType.Text = model.v_hy_lx_name;
            TextBoxJiFen.Text = model.f_total_jifen.Value.ToString();
            TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName((int)model.i_card_status);
            // An i_qyyxq of 0 shows the lifetime label; any other value shows the expiry date in
            // short date form.
            TextBoxValidity.Text = model.i_qyyxq == 0 ? "终身无期" : model.t_youxiao_time.Value.ToShortDateString();
        }

        /// <summary>
        /// 打开设备回调
        /// </summary>
        /// <param name="openCode">打开设备CODE</param>
        private void OpenFingerprintDevice(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Moves the device-open result onto the dispatcher thread before any message box can
            // be shown.
            Dispatcher.Invoke(new OpenFingerDeviceDelegate(openCodeExec), new object[] { openCode });
        }

        /// <summary>
        /// 指纹设备打开回调
        /// </summary>
        private delegate void OpenFingerDeviceDelegate(FingerReaderManager.FingerprintDeviceOpenCode openCode);

        /// <summary>
        /// 打开设备回调
        /// </summary>
        /// <param name="openCode">打开设备CODE</param>
        private void openCodeExec(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Only a code other than DeviceOpenSuccess shows a message; a successful open gives no
            // feedback.
            if (FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess != openCode)
            {
                MessageBoxHelper.ShowMessageBox("打开设备失败");
            }
        }
        #endregion
        #region 输入次条编号查询用户
        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Pressing search in the box does the same as clicking the search button; that handler
            // ignores its arguments, so passing nulls is harmless.
            zenrarenButtonExSearch_Click(null, null);
        }
        /// <summary>
        /// 输入次条编号查询用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            //解锁之前锁定的会员信息
            MemberLockManager.Instance.UnLockMemeber();

            // Blank or whitespace-only input is rejected before any lookup.
            if (zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowMessageBoxWarning("请输入搜索内容");
                return;
            }

            bool isOutInterface = false;
            // isOutInterface is set through ref by the search call; when it comes back true, this
            // handler stops without touching the form.
            mem_data model = MemberManager.searchMemberModel(zenrarenTextBoxExSearch.Text.Trim(), this, ref isOutInterface);
            if (isOutInterface)
            {
                return;
            }

            //会员不存在
            if (model != null && model.i_card_type == 1)
            {
                model = null;
            }

            //会员存在，但不是这家店的会员
            if (model != null && model.i_web_shop == 1)
            {
                model = null;
            }
            // The lock check runs only for a member that was found.
            if (model != null)
            {
                string memNo = model.v_no;
                string cardNo = model.v_card_no;
                //判断锁定会员信息
                bool lockStatus = MemberLockManager.Instance.GetMemberStatus(memNo, cardNo, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.ChargeTimes);
                if (!lockStatus)
                {
                    return;
                }
            }

            // Called even when model is null after the filters above, leaving checkMemberUseStatus
            // to decide.
            MemberSelectedEvent(model);

            // An operator-login log entry is written after each search that gets past the checks
            // above, whether or not a member was selected.
            string log_remark = string.Format("操作员：{0}，{1}登录系统,卡次充值界面", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            //插入日志
            SystemLogger.InsertLoggerToSystem(Constants.i_sys_log, log_remark);
        }
        #endregion
        #region 读取会员卡按钮事件
        /// <summary>
        /// 读卡按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled while reading to block a second click during the read; each
            // exit path below turns it back on.
            zenrarenButtonExReadCard.IsEnabled = false;
            // A failed read just re-enables the button and stops.
            bool result = ICCardFunction.ReadInfoFromICCard();
            if (!result)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            //查询联网信息
            if (!MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            // Looks up the local member by the card number just read.
            mem_data model = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            //检查会员是否可用
            if (!MemberManager.Instance.checkMemberUseStatus(model))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            // MemberSelectedEvent checks usability again before filling the form.
            MemberSelectedEvent(model);
            zenrarenButtonExReadCard.IsEnabled = true;
        }
        #endregion
        #region 次条充值
        /// <summary>
        /// 次条充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServiceTypeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The items dialog can only be opened after a member has been selected.
            if (m_memberModel == null)
            {
                MessageBoxHelper.ShowMessageBox("请先选择会员信息");
                return;
            }

            // A new child dialog is created on each click.
            ServiceTypeRechargeTimesWindow serviceTypeRechargeTimesWindow = new ServiceTypeRechargeTimesWindow();
            // Edit mode is used when there is already a record, a selected item or a commission
            // from an earlier round, so the dialog starts from the previous choices; otherwise it
            // opens empty.
            if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo != null && m_SelectItemInfo.Count > 0) || (EmpCommissionRecordList != null && EmpCommissionRecordList.Count > 0))
            {
                serviceTypeRechargeTimesWindow.EmpCommissionRecordList = EmpCommissionRecordList;
                serviceTypeRechargeTimesWindow.m_SelectItemInfo = m_SelectItemInfo;
                serviceTypeRechargeTimesWindow.m_memRechargeTimeRecordModel = m_memRechargeTimeRecordModel;
                serviceTypeRechargeTimesWindow.isEdit = true;
            }
            else
            {
                serviceTypeRechargeTimesWindow.isEdit = false;
            }
            serviceTypeRechargeTimesWindow.Owner = this;
            serviceTypeRechargeTimesWindow.ShowDialog();
            // Casts the nullable DialogResult to bool; the window's state changes only when the
            // dialog was confirmed.
            if ((bool)(serviceTypeRechargeTimesWindow.DialogResult))
            {
                m_memRechargeTimeRecordModel = serviceTypeRechargeTimesWindow.m_memRechargeTimeRecordModel;
                m_SelectItemInfo = serviceTypeRechargeTimesWindow.m_SelectItemInfo;
                EmpCommissionRecordList = serviceTypeRechargeTimesWindow.EmpCommissionRecordList;
                // The grid source is set to null first because a List raises no change
                // notifications; re-assigning it makes the grid show the new items.
                zenrarenDataGrid.ItemsSource = null;
                foreach (var item in m_SelectItemInfo)
                {
                    // Line total is unit price times count, e.g. price 30 and 5 counts give 150.
                    item.i_total_recharge = item.i_type_price * item.i_recharge_count;
                }
                zenrarenDataGrid.ItemsSource = m_SelectItemInfo;
            }
        }
        /// <summary>
        /// 确认充值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            if (m_memberModel == null)
            {
                MessageBoxHelper.ShowMessageBox("请先选择会员信息");
                return;
            }
            // A recharge with no service items is refused.
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.ShowMessageBox("请先选择充值的次条服务");
                return;
            }
            // Without a record from the items dialog, the handler returns with no message.
            if (m_memRechargeTimeRecordModel == null)
            {
                return;
            }

            // RechargeService does payment and saving; printing, the success message, logging and
            // the reset happen only when it returns true.
            if (RechargeService())
            {
                if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                {
                    // Prints the receipt from the RechargeTimeModel that RechargeService filled,
                    // passed as JSON.
                    PrintManager.MemReChageTimePrint(JsonHelper.ToJson(model));
                }

                MessageBoxHelper.ShowMessageBox("充值成功");
                string remark = string.Format("操作员：{0}，{1},会员：{2}，{3}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, m_memberModel.v_name, m_memberModel.v_no);
                //插入日志
                switch (PublicVariables.CurrentClientType)
                {
                    case SoftVersion.ClientType.收银PC:
                        SystemLogger.InsertLoggerToSystem(Constants.i_sys_log, remark);
                        break;
                    case SoftVersion.ClientType.管理平台:
                        SystemLogger.InsertLoggerToSystem(Constants.i_day_dk, remark);
                        break;
                    case SoftVersion.ClientType.PAD:
                        SystemLogger.InsertLoggerToSystem(Constants.i_day_dk, remark);
                        break;
                    case SoftVersion.ClientType.单机版:
                        SystemLogger.InsertLoggerToSystem(Constants.i_day_dk, remark);
                        break;
                    case SoftVersion.ClientType.微商城:
                        SystemLogger.InsertLoggerToSystem(Constants.i_day_dk, remark);
                        break;
                    default:
                        break;
                }
                // The form is reset after success, so the same items cannot be submitted twice for
                // this member.
                ClearForm();
            }
            else
            {
                MessageBoxHelper.ShowMessageBox("充值失败");
                // A record that already got a key is deleted, so a failed or cancelled recharge
                // does not leave its main record behind.
                if (m_memRechargeTimeRecordModel.pk > 0)
                {
                    MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                }
            }
        }

        /// <summary>
        /// 充值事物
        /// </summary>
        /// <returns>true 充值成功</returns>
        private bool RechargeService()
        {
            //会员储值提成比例100，固定金额或者储备金额的默认值是1
            long f_nums = 1;
            long f_rate = 100;
            bool res = false;
            // One unique number serves both as the payment order number and as the record's
            // v_dd_no, which links the payment to the record.
            String dd_no = CommonFunction.getUniquenessIDString();
            // Pay kind 15 with a positive amount needs the payment window first; a failed or
            // cancelled payment returns false before any database work.
            if (m_memRechargeTimeRecordModel.i_pay_kind == 15 && m_memRechargeTimeRecordModel.f_pay_money > 0)
            {

                if (!showZenrarenPayForm(m_memRechargeTimeRecordModel.f_pay_money.Value, dd_no))
                {
                    return res;
                }
            }
            using (GarviTro.zenraren_vip_proEntitiesConn entites = new GarviTro.zenraren_vip_proEntitiesConn())
            {
                // Every change below goes through one transaction, so the balances, detail rows,
                // member total and commissions are saved together or not at all.
                using (System.Data.Entity.DbContextTransaction bill = entites.Database.BeginTransaction())
                {
                    try
                    {
                        m_memRechargeTimeRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        // The main record is always stored with type 4.
                        m_memRechargeTimeRecordModel.i_type = 4;
                        m_memRechargeTimeRecordModel.v_card_no = m_memberModel.v_card_no;
                        m_memRechargeTimeRecordModel.v_hy_lx_name = m_memberModel.v_hy_lx_name;
                        m_memRechargeTimeRecordModel.v_hy_lx_no = m_memberModel.v_hy_lx_no;
                        m_memRechargeTimeRecordModel.v_hy_name = m_memberModel.v_name;
                        m_memRechargeTimeRecordModel.v_hy_no = m_memberModel.v_no;
                        m_memRechargeTimeRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        // Full price is the sum of price times count over all items, e.g. 30×5 +
                        // 20×2 = 190, regardless of what was actually paid.
                        m_memRechargeTimeRecordModel.f_money = m_SelectItemInfo.Sum(e => e.i_type_price * e.i_recharge_count);

                        //获取排班信息
                        emp_shift m_shiftModel = PublicVariables.CurrentShiftModel;
                        // Shift fields are filled only when a current shift exists; otherwise they
                        // keep whatever the dialog set.
                        if (m_shiftModel != null)
                        {
                            m_memRechargeTimeRecordModel.i_jb_pk = m_shiftModel.pk;
                            m_memRechargeTimeRecordModel.v_jb_name = m_shiftModel.v_jiaoban_name;
                        }
                        m_memRechargeTimeRecordModel.i_delete = 0;
                        m_memRechargeTimeRecordModel.i_revocation_type = 0;
                        m_memRechargeTimeRecordModel.v_dd_no = dd_no;
                        // The main record is added through the manager before the per-item work;
                        // the detail rows and commissions use the pk it holds after this call as
                        // their link.
                        MemberProfileManager.Instance.AddRechargeTimeRecord(m_memRechargeTimeRecordModel);

                        // The receipt model is built from the saved values, so it matches what was
                        // written.
                        model = new RechargeTimeModel();
                        model.MemCardNo = m_memRechargeTimeRecordModel.v_card_no;
                        model.MemName = m_memRechargeTimeRecordModel.v_hy_name;
                        model.MemTypeName = m_memRechargeTimeRecordModel.v_hy_lx_name;
                        model.Operator = PublicVariables.CurrentUser.v_name;
                        if (m_memRechargeTimeRecordModel.f_pay_money.HasValue)
                        {
                            model.Money = m_memRechargeTimeRecordModel.f_pay_money.Value;
                        }
                        else
                        {
                            model.Money = 0;
                        }
                        model.PayName = m_memRechargeTimeRecordModel.v_pay_kind_name;
                        model.DateTime = DateTime.Now;
                        model.Remark = m_memRechargeTimeRecordModel.v_mark;
                        List<mem_recharge_time_detail_record> m_memRechargeTimeDetailRecordList = new List<mem_recharge_time_detail_record>();
                        //已经充值的次数
                        int i_total_pay_time = 0;
                        RechargeTimeItemModel item = null;

                        foreach (var v in m_SelectItemInfo)
                        {
                            mem_recharge_time_detail_record m_memRechargeTimeDetailRecordModel = new mem_recharge_time_detail_record();
                            m_memRechargeTimeDetailRecordModel.v_good_no = v.typeModel.v_no;
                            m_memRechargeTimeDetailRecordModel.i_good_pk = v.typeModel.pk;
                            m_memRechargeTimeDetailRecordModel.i_good_time = v.i_recharge_count;
                            m_memRechargeTimeDetailRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                            m_memRechargeTimeDetailRecordModel.t_create_time = DateTime.Now;
                            m_memRechargeTimeDetailRecordModel.v_card_no = m_memberModel.v_card_no;
                            m_memRechargeTimeDetailRecordModel.v_good_name = v.typeModel.v_name;
                            // Each detail row is labelled as a card-issue count recharge, with
                            // detail type 2.
                            m_memRechargeTimeDetailRecordModel.v_good_type_name = "办卡充次";
                            m_memRechargeTimeDetailRecordModel.v_hy_no = m_memberModel.v_no;
                            m_memRechargeTimeDetailRecordModel.v_mark = v.v_mark;
                            m_memRechargeTimeDetailRecordModel.v_mem_name = m_memberModel.v_name;
                            m_memRechargeTimeDetailRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            m_memRechargeTimeDetailRecordModel.i_type = 2;
                            m_memRechargeTimeDetailRecordModel.i_delete = 0;
                            m_memRechargeTimeDetailRecordModel.f_price = v.i_type_price;

                            // Guards against dividing by zero when the full price is 0; in that
                            // case f_money and f_modify_price are left unset.
                            if (m_memRechargeTimeRecordModel.f_money != 0)
                            {
                                // Spreads the paid amount over the lines in proportion to full
                                // price. Example: paid 171 of a 190 full price gives a ratio of
                                // 0.9, so a 30×5 line gets 135. A null pay amount makes the result
                                // null.
                                m_memRechargeTimeDetailRecordModel.f_money = (decimal)v.i_recharge_count * v.i_type_price * (m_memRechargeTimeRecordModel.f_pay_money / m_memRechargeTimeRecordModel.f_money); // 行消费金额。
                                if (v.i_recharge_count != 0)
                                {
                                    // Unit price after the share-out, e.g. 135 / 5 = 27; skipped
                                    // for a count of 0 to avoid dividing by zero.
                                    m_memRechargeTimeDetailRecordModel.f_modify_price = m_memRechargeTimeDetailRecordModel.f_money / (decimal)v.i_recharge_count;
                                }
                            }
                            m_memRechargeTimeDetailRecordModel.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                            item = new RechargeTimeItemModel();
                            item.ItemName = m_memRechargeTimeDetailRecordModel.v_good_name;
                            item.ItemTime = (int)m_memRechargeTimeDetailRecordModel.i_good_time;

                            bool isUpdate = false;
                            // Gets the member's balance row for this item; isUpdate is set through
                            // ref to say whether the row already exists.
                            mem_items_time_data dataModel = MemberManager.Instance.GetItemsTimeData(m_memRechargeTimeDetailRecordModel, m_memberModel, v.i_type_price, ref isUpdate); //会员服务表
                            // A line with no balance row is skipped entirely: no detail row, no
                            // receipt item, and its count is not added to the member total.
                            if (dataModel != null)
                            {
                                if (!isUpdate)
                                {
                                    // A new balance row is inserted, while an existing one is
                                    // attached and marked Modified so that SaveChanges updates it.
                                    entites.mem_items_time_data.Add(dataModel);
                                }
                                else
                                {
                                    entites.mem_items_time_data.Attach(dataModel);
                                    entites.Entry(dataModel).State = System.Data.Entity.EntityState.Modified;
                                }
                                // The detail row records the item's i_total_time taken from the
                                // balance row.
                                m_memRechargeTimeDetailRecordModel.i_now_total_time = (int)dataModel.i_total_time;

                                entites.mem_recharge_time_detail_record.Add(m_memRechargeTimeDetailRecordModel);

                                item.ItemTotalTime = (int)dataModel.i_total_time;
                                model.RechargeTimeItemModelList.Add(item);
                                i_total_pay_time = i_total_pay_time + v.i_recharge_count;
                                m_memRechargeTimeDetailRecordList.Add(m_memRechargeTimeDetailRecordModel);
                            }
                        }
                        // The member's overall count goes up by the counts of the lines written,
                        // e.g. 5 + 2 = 7.
                        m_memberModel.i_total_time = m_memberModel.i_total_time + i_total_pay_time;
                        entites.mem_data.Attach(m_memberModel);
                        entites.Entry(m_memberModel).State = System.Data.Entity.EntityState.Modified;
                        //更新会员档案操作记录
                        if (!MemberManager.IsUpdateMemberProfileTime(m_memberModel, m_memRechargeTimeRecordModel, m_memRechargeTimeDetailRecordList, i_total_pay_time, ""))
                        {
                            return false;
                        }
                        List<emp_commission_record> m_yg_ticheng_record_list = new List<emp_commission_record>();
                        string i_enable_yuan_gong_ti_cheng = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
                        // Commission rows are created only when the employee-commission setting is
                        // "2".
                        if (i_enable_yuan_gong_ti_cheng == "2")//开启员工提成
                        {
                            foreach (empCommissionModel empCommissionModel in EmpCommissionRecordList)
                            {
                                // Entries without an employee are skipped.
                                if (empCommissionModel == null || empCommissionModel.empMemModel == null)
                                {
                                    continue;
                                }
                                emp_commission_record m_EmpCommissionModel = new emp_commission_record();
                                m_EmpCommissionModel.f_commission_money = empCommissionModel.fixedMoney;
                                m_EmpCommissionModel.f_commission_rate_money = empCommissionModel.rateMoney;
                                // Each commission counts as one unit, valued at the paid amount
                                // rather than the full price.
                                m_EmpCommissionModel.f_goods_amount = f_nums;
                                m_EmpCommissionModel.f_goods_money = m_memRechargeTimeRecordModel.f_pay_money;
                                m_EmpCommissionModel.f_goods_total_money = m_EmpCommissionModel.f_goods_money;
                                string i_emp_commission_type = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type); //提成方式
                                // Type "1" pays the fixed amount; any other value pays the
                                // rate-based amount.
                                if (i_emp_commission_type == "1")
                                {
                                    m_EmpCommissionModel.f_money = empCommissionModel.fixedMoney;
                                    m_EmpCommissionModel.i_commission_way = 1;
                                }
                                else
                                {
                                    m_EmpCommissionModel.f_money = empCommissionModel.rateMoney;
                                    m_EmpCommissionModel.i_commission_way = 0;
                                    // The ratio is taken only when both amounts are non-zero, to
                                    // avoid dividing by zero.
                                    if (m_EmpCommissionModel.f_money == 0 || m_EmpCommissionModel.f_goods_money == 0)
                                    {
                                        m_EmpCommissionModel.i_commission_rate = 0;
                                    }
                                    else
                                    {
                                        // Commission as a whole percentage of the paid amount,
                                        // e.g. 20 / 200 × 100 = 10.
                                        m_EmpCommissionModel.i_commission_rate = (int)((m_EmpCommissionModel.f_money / m_EmpCommissionModel.f_goods_money) * f_rate);
                                    }
                                }
                                m_EmpCommissionModel.v_goods_name = "办卡充值";
                                m_EmpCommissionModel.i_commission_kind = 2;
                                m_EmpCommissionModel.i_commission_rate = (int)empCommissionModel.rate;
                                m_EmpCommissionModel.i_operation_type = 1;
                                m_EmpCommissionModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                                m_EmpCommissionModel.t_create_time = DateTime.Now;
                                m_EmpCommissionModel.v_mem_name = m_memberModel.v_name;
                                m_EmpCommissionModel.v_mem_no = m_memberModel.v_no;
                                m_EmpCommissionModel.v_mem_type_name = m_memberModel.v_hy_lx_name;
                                m_EmpCommissionModel.v_mem_type_no = m_memberModel.v_hy_lx_no;
                                m_EmpCommissionModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                                m_EmpCommissionModel.v_staff_name = empCommissionModel.empMemModel.v_name;
                                m_EmpCommissionModel.v_staff_no = empCommissionModel.empMemModel.v_no;
                                m_EmpCommissionModel.i_staff_pk = empCommissionModel.empMemModel.pk;
                                m_EmpCommissionModel.i_correlate_type = 2;
                                m_EmpCommissionModel.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                                m_yg_ticheng_record_list.Add(m_EmpCommissionModel);
                            }
                        }
                        // AddRange runs only when there is at least one commission row.
                        if (m_yg_ticheng_record_list != null && m_yg_ticheng_record_list.Count > 0)
                        {
                            entites.emp_commission_record.AddRange(m_yg_ticheng_record_list);
                        }
                        // SaveChanges returns the number of rows written, and the commit follows
                        // it.
                        int state = entites.SaveChanges();
                        bill.Commit();
                        // Success, and the two web uploads of the commissions and the profile-time
                        // record, require at least one saved row.
                        if (state > 0)
                        {
                            res = true;
                            WebServiceManager.Instance.batchAddEmpCommissionRecord(m_yg_ticheng_record_list);
                            WebServiceManager.Instance.UpdateBossMemberProfileTime(m_memRechargeTimeRecordModel.pk);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog(this.GetType(), "服务卡充次保存错误：" + ex.Message, ex);
                        // Roll back only when success has not been reached; an exception after res
                        // became true is only logged, and the method still returns true.
                        if (!res)
                        {
                            bill.Rollback(); //回滚事物
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="dd_total_amount">支付金额</param>
        /// <param name="dd_no">单号</param>
        private bool showZenrarenPayForm(decimal dd_total_amount, string dd_no)
        {
            bool flag = true;
            // The payment window comes from the payment manager; when none is returned, the
            // payment counts as failed.
            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow zenrarenPayWindow = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (zenrarenPayWindow == null)
            {
                return false;
            }
            zenrarenPayWindow.m_payMoney = dd_total_amount;
            zenrarenPayWindow.currentBillsNo = dd_no;
            zenrarenPayWindow.Owner = this;
            zenrarenPayWindow.ShowDialog();
            // Only the window's isPaySuccess flag decides the result once the dialog has closed.
            if (!zenrarenPayWindow.isPaySuccess)
            {
                flag = false;
            }
            return flag;
        }
        #endregion
        #region 调出打票机设置界面
        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetPrinter_Click(object sender, RoutedEventArgs e)
        {
            // Opens the member print settings as a modal dialog owned by this window.
            MemberPrintSettingWindow settingWindow = new MemberPrintSettingWindow();
            settingWindow.Owner = this;
            settingWindow.ShowDialog();
        }
        #endregion


        #region 给table动态添加序号
        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #endregion

        #region 特殊页面关闭操作
        /// <summary>
        /// On close, the member lock held for the count operation is released and the fingerprint
        /// callbacks are released, so no late result reaches this closed window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            //释放此会员针对卡次操作的锁定状态
            MemberLockManager.Instance.UnLockMemeber();
            //指纹回调
            FingerReaderManager.FreeFingerprintDelegate();
        }
        #endregion
    }
}
