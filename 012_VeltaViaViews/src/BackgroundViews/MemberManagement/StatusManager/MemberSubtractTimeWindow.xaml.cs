/*
 * Lets an operator take prepaid service time back from a member: the member is found by a search
 * box, an IC card read or a fingerprint, and one or more time items are then subtracted as a
 * single reversal. On load, a stored setting picks which input-mode radio button is checked. That
 * button's Checked handler resets the window and shows the matching controls. A found member is
 * kept in m_memData. SelectItemProjectWindow then fills m_SelectItemInfo and
 * m_memRechargeTimeRecordModel. Only when all three are present does the subtract button run
 * MemberSubtractTimeCard, which writes the record, the per-item rows and the member total in one
 * transaction and builds the print model.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Device;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Labels;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.DeviceInterface;
using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using static ElmeVia.Modules.ParameterSetting.MemberManagerParameterSetting;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.StatusManager
{
    /// <summary>
    /// MemberSubtractTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSubtractTimeWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// mem_data模型
        /// </summary>
        private mem_data m_memData = null;

        /// <summary>
        /// 选择的物品信息
        /// </summary>
        public List<GoodsOrServerItemInfo> m_SelectItemInfo = new List<GoodsOrServerItemInfo>();

        /// <summary>
        /// 会员充时详情数据
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// 充值卡类型
        /// </summary>
        private int g_IChongzhiCardType = 0;

        /// <summary>
        /// 是否后台导入设置(TRUE可以输入)
        /// </summary>
        private bool bImportSet = true;

        /// <summary>
        /// 打印模型
        /// </summary>
        RechargeTimeModel rechargeTimeModel = null;

        /// <summary>
        /// 当前事件
        /// </summary>
        private DateTime oldTime = DateTime.Now;

        #endregion

        /// <summary>
        /// 指纹验证完成UI回调委托
        /// </summary>
        private delegate void FingerprintVerificationCompleteUIDelegate(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);

        /// <summary>
        /// 指纹设备打开失败UI回调委托
        /// </summary>
        private delegate void FingerprintDeviceOpenFailUIDelegate(FingerprintDeviceOpenCode openCode);

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberSubtractTimeWindow()
        {
            InitializeComponent();
        }

        #region Initlialize加载方法

        /// <summary>
        /// 加载控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //获取配置读取方式
            initSetting();

            //初始化页面数据
            initWindowData();
        }

        /// <summary>
        /// 获取配置读取方式
        /// </summary>
        private void initSetting()
        {
            //刷新缓存中的配置信息
            UpdateMemberManagerParameterSettingFromDatabase();

            #region 充值读卡类型
            // A null setting leaves no radio button checked, so no input mode is set up. Setting
            // IsChecked to true raises that button's Checked event, so the matching handler below
            // runs during load. For example, "2" checks the fingerprint button and starts
            // fingerprint verification.
            string strIChongzhiCardMedium = GetMemberManagerSettingForKey(i_chongzhi_card_medium);
            if (strIChongzhiCardMedium != null)
            {
                g_IChongzhiCardType = Convert.ToInt32(strIChongzhiCardMedium);
                switch (g_IChongzhiCardType)
                {
                    case 0://磁条卡
                        zenrarenRadioButtonCiTiaoCard.IsChecked = true;
                        break;
                    case 1://IC卡
                        zenrarenRadioButtonICCard.IsChecked = true;
                        break;
                    case 2://指纹
                        zenrarenRadioButtonZhiwenCard.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
            #endregion

            #region 是否后台导入设置(TRUE可以输入)
            // Only the exact string "0" turns bImportSet off. A null value or any other value
            // leaves it true, and then the search box KeyDown handler returns at once without
            // clearing anything.
            string bImportSetting = GetMemberManagerSettingForKey(i_enable_magcard_manual_input_num);
            if (bImportSetting != null && bImportSetting == "0")
            {
                bImportSet = false;
            }
            #endregion
        }


        /// <summary>
        /// 初始化页面数据
        /// </summary>
        private void initWindowData()
        {
            // Resets the member display, the search text and all shared state. It is called on
            // every mode switch and after each successful subtraction.
            zenrarenTextBoxExMemberCode.Text = "";
            zenrarenTextBoxExMemberName.Text = "";
            zenrarenTextBoxExMemberNum.Text = "";
            TextBoxTotalMoney.Text = "";
            TextBoxMemType.Text = "";
            TextBoxJiFen.Text = "";
            TextBoxState.Text = "";
            TextBoxValidity.Text = "";

            zenrarenTextBoxExSearch.Text = "";

            // Clearing the member, the item list and the record model means the select-goods and
            // subtract buttons warn or stop until a member is loaded again.
            m_memData = null;
            rechargeTimeModel = null;
            m_SelectItemInfo.Clear();
            zenrarenDataGrid.ItemsSource = null;

            m_memRechargeTimeRecordModel = null;

            // Hides the search button. The radio button handlers call this through
            // initSearchButtonUsable and then show whichever control their mode needs.
            zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 会员卡信息详细信息显示
        /// </summary>
        private void readMemberCardlInformation(mem_data memData)
        {
            // When the member fails the usability check, the method returns before touching
            // m_memData or any text box, so the previous state stays in place.
            if (!MemberManager.Instance.checkMemberUseStatus(memData)) return;

            m_memData = memData;
            zenrarenTextBoxExMemberCode.Text = memData.v_no;
            // When a mobile number exists, it is appended directly after the name. Otherwise only
            // the name is shown.
            zenrarenTextBoxExMemberName.Text = string.IsNullOrEmpty(memData.v_mobile) ? memData.v_name : memData.v_name + "" + memData.v_mobile + "";
            zenrarenTextBoxExMemberNum.Text = memData.v_card_no;
            TextBoxTotalMoney.Text = memData.f_total_money.Value.ToString("");
            TextBoxMemType.Text = memData.v_hy_lx_name;
            TextBoxJiFen.Text = memData.f_total_jifen.Value.ToString();
            TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName(memData.i_card_status.Value);
            // The expiry date is shown only when i_qyyxq is nonzero. A value of 0 leaves the field
            // blank.
            TextBoxValidity.Text = memData.i_qyyxq == 0 ? "" : memData.t_youxiao_time.Value.ToShortDateString();
        }

        #endregion

        #region Button事件

        /// <summary>
        /// 判断当前控件是否可用
        /// </summary>
        /// <param name="obj"></param>
        private void initSearchButtonUsable(ZenrarenButtonSave obj)
        {
            // Clears all member data first. It then hides both the search and read-card buttons
            // and shows only the one passed in. Passing null, as the fingerprint mode does, leaves
            // both hidden.
            initWindowData();

            zenrarenButtonExSearch.Visibility = Visibility.Collapsed;
            zenrarenButtonExReadCard.Visibility = Visibility.Collapsed;

            if (obj != null) obj.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 读卡
        /// </summary>
        private void ZenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the card is read and the member is looked up. Each
            // early return below turns it back on, so a failure never leaves the button dead.
            zenrarenButtonExReadCard.IsEnabled = false;
            bool bResult = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!bResult)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            // The card number comes from MwrfCard.vipCardID after a successful read. The web
            // lookup runs first, and then the local profile is loaded by that same card number.
            bool B = MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true);
            if (!B)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            mem_data temMemData = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);

            // A rejected member re-enables the button and leaves the window without a member.
            if (!MemberManager.Instance.checkMemberUseStatus(temMemData))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            readMemberCardlInformation(temMemData);
            zenrarenButtonExReadCard.IsEnabled = true;
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            // The print settings dialog is modal and owned by this window, so this window waits
            // until it closes.
            MemberPrintSettingWindow window = new MemberPrintSettingWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        #endregion

        #region Search搜索事件

        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenImageButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            //取消解锁
            MemberLockManager.Instance.UnLockMemeber();

            // A blank or whitespace-only search only shows a warning. It does not search.
            if (zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowWarning("请输入搜索条件！");
                return;
            }
            bool useWebSearch = false;
            // When the search call reports useWebSearch, this handler stops at once and loads no
            // member itself.
            mem_data model = MemberManager.searchMemberModel(zenrarenTextBoxExSearch.Text.Trim(), this, ref useWebSearch);
            if (useWebSearch)
            {
                return;
            }
            // A model with i_card_type 1 is dropped. From here on it is handled exactly like a
            // search that found nothing.
            if (model != null && model.i_card_type == 1)
            {
                model = null;
            }
            if (model != null)
            {
                string MemberCode = model.v_no;
                string MemberCardNumber = model.v_card_no;

                // The lock check runs with EMemberStatus.Other. A false result stops the handler
                // before the member is displayed or stored.
                bool B = MemberLockManager.Instance.GetMemberStatus(MemberCode, MemberCardNumber, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                if (!B) return;
            }
            // This line is also reached with a null model when nothing usable was found.
            readMemberCardlInformation(model);
        }

        #region 指纹验证
        /// <summary>
        /// 指纹验证完成回调函数 ------ 线程回调函数
        /// </summary>
        /// <param name="bVerificationSuccess"></param>
        /// <param name="strIdentifyFingerprintFeatureValueBase64"></param>
        /// <param name="nIdentifyScore"></param>
        private void FingerprintVerificationCompleteCallback(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The verification callback is handed to the UI thread with Dispatcher.Invoke, which
            // blocks the calling thread until the UI handler has finished.
            this.Dispatcher.Invoke(new FingerprintVerificationCompleteUIDelegate(FingerprintVerificationCompleteCallbackUI), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }

        /// <summary>
        /// 指纹验证完成回调函数 ------ UI主线程回调函数
        /// </summary>
        /// <param name="bVerificationSuccess"></param>
        /// <param name="strIdentifyFingerprintFeatureValueBase64"></param>
        /// <param name="nIdentifyScore"></param>
        private void FingerprintVerificationCompleteCallbackUI(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            //输入方式为刷卡消费则不执行搜索会员逻辑
            if (zenrarenRadioButtonZhiwenCard.IsChecked == false)
                return;
            // The log line includes the verification result and the match score.
            string str = string.Format("ReadFinger=>指纹验证完成回调函数bVerificationSuccess={0},nIdentifyScore={1}", bVerificationSuccess, nIdentifyScore);
            // The debug log records the verification result and the score, even when a match is
            // later found.
            LogHelper.WriteDebugLog(this.GetType(), str);
            if (bVerificationSuccess == true)
            {
                // A null or empty feature string does nothing, even when verification reports
                // success.
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    // The member is first matched locally by fingerprint. The web copy is then
                    // refreshed by card number, and the profile is reloaded by pk so that the
                    // display uses the refreshed data. When no match is found, null is passed on
                    // for display.
                    mem_data fingerModel = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    if (fingerModel != null)
                    {
                        bool B = MemberManager.SelectWebMemberInfo(fingerModel.v_card_no, 1, true);
                        if (!B) return;
                        fingerModel = MemberProfileManager.Instance.getZLModel(fingerModel.pk);
                    }
                    readMemberCardlInformation(fingerModel);
                }
            }
            else
            {
                // Every failed verification shows this warning, whatever caused it.
                MessageBoxHelper.ShowWarning("向上级会员指纹未注册，请重新采集或联系管理员操作。");
            }
        }

        /// <summary>
        /// 指纹设备打开失败回调函数 ------ 线程回调函数
        /// </summary>
        private void FingerprintVerificationDeviceOpenFailCallback(FingerprintDeviceOpenCode openCode)
        {
            // Like the verification callback, a device-open result is marshalled to the UI thread
            // with Dispatcher.Invoke before any message box is shown.
            this.Dispatcher.Invoke(new FingerprintDeviceOpenFailUIDelegate(FingerprintVerificationDeviceOpenFailCallbackUI), openCode);
        }

        /// <summary>
        /// 指纹设备打开失败回调函数 ------ UI主线程回调函数
        /// </summary>
        /// <param name="openCode"></param>
        private void FingerprintVerificationDeviceOpenFailCallbackUI(FingerprintDeviceOpenCode openCode)
        {
            // A DeviceOpenSuccess code is ignored. Every other code shows the failure message.
            if (openCode != FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                MessageBoxHelper.Show("向上级，指纹功能打开失败");
            }
        }
        #endregion

        /// <summary>
        /// 刷卡按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // In IC card mode only the read-card button is shown, and the search label and text
            // box are hidden.
            initSearchButtonUsable(zenrarenButtonExReadCard);
            labelXSearchDescribe.Visibility = Visibility.Collapsed;
            zenrarenTextBoxExSearch.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 磁条卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            // In magnetic card mode the search button, label and text box are shown, and focus
            // moves to the box for typed or swiped input.
            initSearchButtonUsable(zenrarenButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.GetFocus();
        }

        /// <summary>
        /// 指纹按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // In fingerprint mode no button is shown. The text box stays visible, so a member can
            // still be searched by text.
            initSearchButtonUsable(null);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;

            zenrarenTextBoxExSearch.Focus();
            zenrarenTextBoxExSearch.SelectAll();

            // Verification starts only when at least one registered fingerprint exists. Results
            // come back through the two callbacks above, and FreeFingerprintDelegate releases them
            // when the window closes.
            List<string> lFinger = MemberProfileManager.Instance.getFingerMemberFingerList();
            if (lFinger != null && lFinger.Count > 0)
            {
                FingerprintVerification(lFinger, FingerprintVerificationCompleteCallback, FingerprintVerificationDeviceOpenFailCallback);
            }
        }

        /// <summary>
        /// 搜索变动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Reuses the search button handler. That handler never reads sender or e, so null
            // arguments are enough.
            ZenrarenImageButtonExSearch_Click(null, null);
        }
        #endregion

        #region 充时方法
        /// <summary>
        /// 合并数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are numbered from 1: index 0 shows 1, and index 4 shows 5.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 选择物品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonSelectGoods_Click(object sender, RoutedEventArgs e)
        {
            // An item can be chosen only after a member has been loaded.
            if (m_memData == null)
            {
                MessageBoxHelper.ShowWarning("当前会员为空,无法继续操作.");
                return;
            }


            SelectItemProjectWindow window = new SelectItemProjectWindow();
            // Edit mode is used when a record model or at least one selected item already exists.
            // The current list and record are then passed to the dialog so it can start from them.
            if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo != null && m_SelectItemInfo.Count > 0))
            {
                window.m_SelectItemInfo = this.m_SelectItemInfo;
                window.m_memRechargeTimeRecordModel = this.m_memRechargeTimeRecordModel;
                window.isEdit = true;

            }
            else
            {
                window.isEdit = false;
            }
            window.m_memData = m_memData;
            window.Owner = this;
            window.ShowDialog();

            // After the modal dialog closes, both values are read back every time. Whatever the
            // dialog holds then becomes the selection shown in the grid.
            m_memRechargeTimeRecordModel = window.m_memRechargeTimeRecordModel;
            m_SelectItemInfo = window.m_SelectItemInfo;

            zenrarenDataGrid.ItemsSource = m_SelectItemInfo;
        }

        /// <summary>
        /// 减时操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenButtonOperationSubtractTime_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: member, then items, then record. A missing record is the
            // only case that returns without a message.
            if (m_memData == null)
            {
                MessageBoxHelper.ShowWarning("当前会员为空,无法继续操作.");
            }
            else if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.ShowWarning("未选择需要充值的会员服务项目,操作失败.");
            }
            else if (m_memRechargeTimeRecordModel == null)
            {
                return;
            }
            else
            {
                // On success, the voucher is printed from rechargeTimeModel, which
                // MemberSubtractTimeCard built during the same call. The log is written, and then
                // the window is reset.
                bool isSuccess = MemberSubtractTimeCard();
                if (isSuccess)
                {
                    //打印
                    if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                    {
                        PrintManager.MemReChageTimePrint(JsonHelper.ToJson(rechargeTimeModel));
                    }
                    MessageBoxHelper.ShowSuccess("减时成功");

                    //添加日志 {0}，操作员{1}，会员卡号{2}减时，减时后余额{3}
                    string strLog = string.Format("{0}，操作员{1}，会员卡号{2}减时，减时后余额{3}",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        zenrarenTextBoxExMemberNum.Text,
                        TextBoxJiFen.Text);
                    SystemLogger.InsertLoggerToSystem("会员减时", strLog, 0);

                    initWindowData();
                }
                else
                {

                    // On failure, the stored time record is deleted only when its pk is above
                    // zero. A record with pk 0 or less is left alone.
                    MessageBoxHelper.ShowWarning("减时失败,请重新减时操作.");

                    //删除该充时记录
                    if (m_memRechargeTimeRecordModel.pk > 0)
                    {
                        MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                    }
                }
            }
        }

        /// <summary>
        /// 减时
        /// </summary>
        /// <returns></returns>
        private bool MemberSubtractTimeCard()
        {

            // Stays false unless SaveChanges reports at least one written row. Each early return
            // before that also yields false.
            bool isSuccess = false;

            //初始化会员信息
            bool success = MemberManager.SelectWebMemberInfo(m_memData.v_card_no, 1, true);
            // The member is refreshed from the web and then reloaded locally by card number. This
            // way the totals changed below start from current data and not from what the window
            // showed.
            if (!success) return false;

            m_memData = MemberProfileManager.Instance.getZLModelByCardNoModel(m_memData.v_card_no);

            //会员退款为负数
            m_memRechargeTimeRecordModel.f_pay_money = m_memRechargeTimeRecordModel.f_pay_money.HasValue ? -Math.Abs(m_memRechargeTimeRecordModel.f_pay_money.Value) : (decimal?)null;

            // For pay kind 6, the payment dialog opens with the negative amount. If the payment is
            // not confirmed, the method returns false before anything is written to the database.
            if (m_memRechargeTimeRecordModel.i_pay_kind == 6)
            {
                if (!ChangeToPayManager(m_memRechargeTimeRecordModel.f_pay_money.Value)) return isSuccess;
            }

            // Member and item-time changes, detail rows and the operation record all go through
            // this one context. They are saved by a single SaveChanges inside one transaction.
            using (zenraren_vip_proEntitiesConn dbContext = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction transaction = dbContext.Database.BeginTransaction())
                {
                    try
                    {
                        // The record is marked as a refund (i_type 2) and stamped with the current
                        // operator and the refreshed member's card, type and identity fields.
                        m_memRechargeTimeRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_memRechargeTimeRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        m_memRechargeTimeRecordModel.i_type = 2;//1充值、2退款
                        m_memRechargeTimeRecordModel.v_card_no = m_memData.v_card_no;
                        m_memRechargeTimeRecordModel.v_hy_lx_name = m_memData.v_hy_lx_name;
                        m_memRechargeTimeRecordModel.v_hy_lx_no = m_memData.v_hy_lx_no;
                        m_memRechargeTimeRecordModel.v_hy_name = m_memData.v_name;
                        m_memRechargeTimeRecordModel.v_hy_no = m_memData.v_no;

                        // Shift fields are filled only when a current shift exists. Otherwise they
                        // keep the values they already had.
                        emp_shift model = PublicVariables.CurrentShiftModel;
                        if (model != null)
                        {
                            m_memRechargeTimeRecordModel.i_jb_pk = model.pk;
                            m_memRechargeTimeRecordModel.v_jb_name = model.v_jiaoban_name;
                        }
                        m_memRechargeTimeRecordModel.i_delete = 0;
                        m_memRechargeTimeRecordModel.i_revocation_type = 0;
                        // AddRechargeTimeRecord is called without dbContext. The detail rows below
                        // link to the record through its pk as it stands after this call.
                        MemberProfileManager.Instance.AddRechargeTimeRecord(m_memRechargeTimeRecordModel);

                        #region 打印模型
                        // The print model is built here and read by the click handler only after
                        // this method returns true.
                        rechargeTimeModel = new RechargeTimeModel();
                        rechargeTimeModel.MemCardNo = m_memRechargeTimeRecordModel.v_card_no;
                        rechargeTimeModel.MemName = m_memRechargeTimeRecordModel.v_hy_name;
                        rechargeTimeModel.MemTypeName = m_memRechargeTimeRecordModel.v_hy_lx_name;
                        rechargeTimeModel.Operator = PublicVariables.CurrentUser.v_name;
                        if (m_memRechargeTimeRecordModel.f_pay_money.HasValue)
                        {
                            rechargeTimeModel.Money = m_memRechargeTimeRecordModel.f_pay_money.Value;
                        }
                        else
                        {
                            rechargeTimeModel.Money = decimal.Zero;
                        }

                        rechargeTimeModel.PayName = m_memRechargeTimeRecordModel.v_pay_kind_name;
                        rechargeTimeModel.DateTime = DateTime.Now;
                        rechargeTimeModel.Remark = m_memRechargeTimeRecordModel.v_mark;
                        #endregion

                        //物品时效明细
                        List<mem_recharge_time_detail_record> l_memTimeGoodsDetail = new List<mem_recharge_time_detail_record>();

                        // recharge_count collects the negated counts of all processed items. For
                        // example, items with counts 3 and 2 give -5.
                        int recharge_count = 0;
                        RechargeTimeItemModel itemModel = null;
                        string strDetail = "";
                        foreach (GoodsOrServerItemInfo model1 in m_SelectItemInfo)
                        {
                            mem_items_time_data time = MemberProfileManager.Instance.GetItemsTimeDataModel(model1.pk);
                            // Items without a time-data row are skipped. They add no detail row,
                            // print line or count.
                            if (time == null) continue;
                            mem_recharge_time_detail_record model2 = new mem_recharge_time_detail_record();
                            model2.v_good_no = model1.v_good_no;
                            model2.i_good_pk = model1.i_good_pk;
                            // The detail row stores the count as negative, so subtracting 3 is
                            // recorded as -3.
                            model2.i_good_time = -model1.i_recharge_count;
                            model2.i_operator_pk = PublicVariables.CurrentUser.pk;
                            model2.t_create_time = System.DateTime.Now;
                            model2.v_card_no = m_memData.v_card_no;
                            model2.v_good_name = model1.v_good_name;
                            model2.v_good_type_name = model1.v_type_name;
                            model2.v_hy_no = m_memData.v_no;
                            model2.v_mark = model1.v_mark;
                            model2.v_mem_name = m_memData.v_name;
                            model2.v_operator_name = PublicVariables.CurrentUser.v_name;
                            model2.i_type = model1.i_type;
                            model2.i_delete = 0;
                            model2.i_correlate_pk = m_memRechargeTimeRecordModel.pk;

                            itemModel = new RechargeTimeItemModel();
                            itemModel.ItemName = model2.v_good_name;
                            itemModel.ItemTime = model2.i_good_time.Value;

                            // An item's remaining time is reduced only when it covers the full
                            // count. For example, 5 with a count of 3 becomes 2, while 2 with a
                            // count of 3 stays 2. In both cases the detail row is still added and
                            // recharge_count still drops by 3.
                            if (time.i_total_time >= model1.i_recharge_count)
                            {
                                time.i_total_time += -model1.i_recharge_count;
                                time.i_operator_pk = PublicVariables.CurrentUser.pk;
                                time.v_operator_name = PublicVariables.CurrentUser.v_name;
                                dbContext.mem_items_time_data.Attach(time);
                                dbContext.Entry(time).State = EntityState.Modified;
                            }
                            // The detail row and the print line both record the item's remaining
                            // time after this step.
                            model2.i_now_total_time = time.i_total_time.Value;
                            dbContext.mem_recharge_time_detail_record.Add(model2);

                            itemModel.ItemTotalTime = time.i_total_time.Value;
                            rechargeTimeModel.RechargeTimeItemModelList.Add(itemModel);

                            recharge_count += -model1.i_recharge_count;

                            strDetail += "-物品编号:" + model1.v_good_no + "-物品名称:" + model1.v_good_name + "-减时数量:" + model1.i_recharge_count + ";";

                            l_memTimeGoodsDetail.Add(model2);
                        }

                        // The member total falls by the sum over all items. For example, 20 plus a
                        // recharge_count of -5 gives 15.
                        m_memData.i_total_time += recharge_count;

                        strDetail = strDetail + "$超本次减时以后的总量:" + m_memData.i_total_time;

                        //添加日志
                        //管理员{0}（工号{1}） 会员{2}（工号{3}）
                        //由于当前会员反结算 导致减时 {4}
                        string strLog = string.Format("管理员{0}（工号{1}） 会员{2}（工号{3}）由于当前会员反结算 导致减时 {4}",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        m_memData.v_name,
                        m_memData.v_no,
                        strDetail);
                        // The system log is written before the member update and the save. It is
                        // therefore recorded even when a later step fails.
                        SystemLogger.InsertLoggerToSystem("会员减时", strLog, 0);

                        // A false result returns before SaveChanges, so none of the context's
                        // pending changes are written and the transaction is never committed.
                        if (!MemberManager.IsReverseUpdateMemberProfileTime(m_memData, m_memRechargeTimeRecordModel, l_memTimeGoodsDetail, recharge_count))
                        {
                            return false;

                        }

                        // The operation record is added through dbContext, so it is saved by the
                        // same SaveChanges as the member and item changes.
                        MemberManager.Instance.addMemberOperatorRecord(m_memData,
                            MemberProfileManager.MemberOperationType.MemberOperationTypeFCCTime,
                            dbContext,
                            0,
                            strDetail,
                            0,
                            0,
                            0,
                            recharge_count
                            );

                        // The refreshed member object is attached as modified, so its new
                        // i_total_time is written on save.
                        dbContext.mem_data.Attach(m_memData);
                        dbContext.Entry(m_memData).State = EntityState.Modified;
                        //保存
                        int num = dbContext.SaveChanges();
                        // The transaction commits before the row count is checked. Success and the
                        // server notification both need at least one saved row.
                        transaction.Commit();
                        if (num > 0)
                        {
                            isSuccess = true;
                            //到服务器交易成功
                            WebServiceManager.Instance.ReverseBossMemberProfileReviceTime(m_memRechargeTimeRecordModel.pk);
                        }
                    }
                    catch
                    {
                        // Any exception in the block rolls back the transaction and leaves the
                        // result false.
                        transaction.Rollback();
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 调用支付
        /// </summary>
        /// <param name="money"></param>
        private bool ChangeToPayManager(decimal money)
        {
            // Returns false when no payment form can be created. Otherwise the result is the
            // form's isPaySuccess value after the modal form closes.
            bool isSuccess = true;
            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow view = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (view == null) return false;
            view.m_payMoney = money;
            view.Owner = this;
            view.ShowDialog();

            if (!view.isPaySuccess) isSuccess = false;
            return isSuccess;
        }

        #endregion


        #region 当做：扫描枪同时输入键盘事件
        /// <summary>
        /// 充时输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // While manual input is allowed, keystrokes are never cleared.
            if (bImportSet) return;

            DateTime newTime = DateTime.Now;
            // When two keys come more than 50 ms apart, the box is cleared before the new key, so
            // only a fast burst of keys builds up text. For example, keys 20 ms apart keep adding
            // to the text, while a 200 ms pause starts it over.
            if (newTime.Subtract(oldTime).TotalMilliseconds > 50) zenrarenTextBoxExSearch.Text = "";
            oldTime = newTime;
        }
        #endregion

        #region 窗体事件
        /// <summary>
        /// 按Esc关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Escape closes the window, which also runs the Closed cleanup below.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// 释放窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZenrarenWindow_Closed(object sender, EventArgs e)
        {
            //取消解锁
            MemberLockManager.Instance.UnLockMemeber();
            // Closing releases the member lock and the fingerprint callbacks, so a verification
            // result arriving later does not reach this window.
            FreeFingerprintDelegate();
        }
        #endregion
    }
}
