/*
 * Lets an operator find a member, pick package items with staff commissions, then pay for and
 * store a package time recharge. A member is found by typed search, card read or fingerprint, and
 * SearchMemberToRecharge fills the read-only fields and sets _memberModel, which every later step
 * requires. SelectCardProject hands the current selection to SelectPackageProjectWindow and takes
 * back its record model, items, commissions and package details. Save calls DBPackageRecharge,
 * which takes payment when needed, writes package, detail, time balance and commission rows in one
 * transaction, and fills m_pkgModel for the optional voucher print. ClearWindowsData resets all of
 * this state after a success or a change of search mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using System.Windows.Media.Animation;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Device;
using GarviTro.BLL;
using VeltaVia.Modules.Common;
using GarviTro;
using VeltaVia.Modules.LogManager;
using System.Windows.Threading;
using QuaviNex.Log;
using VeltaVia.Modules.DeviceInterface;
using System.Data;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Modules.TzxPayManager;
using System.Collections.ObjectModel;
using QuaviNex.Common;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SMSFunction;
using System.Data.Entity;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.Labels;
using FenteTia.Controls.Buttons;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using VeltaVia.Modules.ServiceManager;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.DataGrids;
using VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;


namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// 会员充值套餐窗体
    /// </summary>
    public partial class MemRechargePackageWindow : WindowBase
    {
        /// <summary>
        /// 当前会员数据
        /// </summary>
        mem_data _memberModel = null;

        /// <summary>
        /// 选择项目模型集合
        /// </summary>
        public List<PackageItemInfo> m_SelectItemInfo = new List<PackageItemInfo>();

        /// <summary>
        /// 充值套餐记录模型
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null;

        /// <summary>
        /// 充值卡载体
        /// </summary>
        private int m_MemberRechargeCardWay = 0;

        /// <summary>
        /// 是否允许手工输入卡号
        /// </summary>
        private bool _isReadFromScan = true;

        /// <summary>
        /// 职员提成记录
        /// </summary>
        private ObservableCollection<empCommissionModel> EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();

        /// <summary>
        /// 已选套餐明细
        /// </summary>
        private Dictionary<string, List<sale_package_detail>> m_SelectedPackageDetail = new Dictionary<string, List<sale_package_detail>>();

        /// <summary>
        /// 打印套餐模型
        /// </summary>
        private PackageModel m_pkgModel = null;

        /// <summary>
        /// 上次输入时间
        /// </summary>
        private DateTime _lastFirstCharInputTime = DateTime.Now;

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemRechargePackageWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 读取会员充值方式设置
        /// </summary>
        private void readMemberRechargeWaySetting()
        {
            // Any exception, including a non-numeric medium value in Convert.ToInt32, is logged
            // here, and the manual-input setting after it is then not read, so _isReadFromScan
            // keeps its default of true.
            try
            {
                // The settings are reloaded from the database first, so both key lookups below see
                // the refreshed values.
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                //读取充值卡载 体
                string temp = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
                if (temp != null)
                {
                    m_MemberRechargeCardWay = Convert.ToInt32(temp);
                    // A medium value outside 0 to 2 checks no radio button and leaves whichever
                    // one the layout already had.
                    switch (m_MemberRechargeCardWay)
                    {
                        case 0: tzxRadioButtonCiTiaoCard.IsChecked = true;
                            break;
                        case 1: tzxRadioButtonICCard.IsChecked = true;
                            break;
                        case 2: tzxRadioButtonZhiwenCard.IsChecked = true;
                            break;
                    }
                }
                //是否允许会员手工输入卡号
                string isInputCardNo = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                // Only an exact "0" changes the flag; a missing key or any other value keeps the
                // default.
                if (isInputCardNo != null && isInputCardNo == "0")
                {
                    _isReadFromScan = false;
                }
            }
            catch (Exception ex)
            {
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(MemRechargePackageWindow), "[Message:]" + msg, ex);
            }
        }
        /// <summary>
        /// 清除界面数据
        /// </summary>
        private void ClearWindowsData()
        {
            // Every member field and selection field is reset so nothing from a previous member
            // can reach the next save.
            tzxTextBoxExMemberCode.Text = "";
            tzxTextBoxExMemberName.Text = "";
            tzxTextBoxExMemberNum.Text = "";
            TextBoxTotalMoney.Text = "";
            TextBoxMemType.Text = "";
            TextBoxJiFen.Text = "";
            TextBoxState.Text = "";
            TextBoxValidity.Text = "";
            tzxTextBoxExSearch.Text = "";
            _memberModel = null;
            m_pkgModel = null;

            m_SelectItemInfo.Clear();
            tzxDataGrid.ItemsSource = null;
            m_memRechargeTimeRecordModel = null;
            // Fresh objects are assigned instead of calling Clear, so instances earlier shared
            // with a SelectPackageProjectWindow are left untouched.
            EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
            m_SelectedPackageDetail = new Dictionary<string, List<sale_package_detail>>();
            // The search button is shown only while the magnetic-strip radio is checked;
            // SwitchSearchWay collapses it again right after calling this method.
            tzxButtonExSearch.Visibility = tzxRadioButtonCiTiaoCard.IsChecked == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 切换搜索会员的方式
        /// </summary>
        /// <param name="saveBtn"></param>
        private void SwitchSearchWay(ZenrarenButtonSave saveBtn)
        {
            // Clearing first means a change of search mode drops any member and selection already
            // loaded; both action buttons are then hidden and only the one passed in is shown,
            // with null leaving both hidden as fingerprint mode does.
            ClearWindowsData();
            //切换寻找会员的方式
            tzxButtonExSearch.Visibility = System.Windows.Visibility.Collapsed;
            tzxButtonExReadCard.Visibility = System.Windows.Visibility.Collapsed;

            if (saveBtn != null)
                saveBtn.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 搜索到会员开始充值
        /// </summary>
        /// <param name="memberModel"></param>
        private void SearchMemberToRecharge(mem_data memberModel)
        {
            // A member the use-status check refuses is ignored, and _memberModel and the fields
            // keep whatever the previous member left there.
            if (!MemberManager.Instance.checkMemberUseStatus(memberModel))
            {
                return;
            }

            _memberModel = memberModel;

            tzxTextBoxExMemberCode.Text = memberModel.v_no;
            // The name shows alone when there is no mobile, otherwise it is followed by the mobile
            // in parentheses.
            tzxTextBoxExMemberName.Text = string.IsNullOrEmpty(memberModel.v_mobile) ? memberModel.v_name : memberModel.v_name + "(" + memberModel.v_mobile + ")";
            tzxTextBoxExMemberNum.Text = memberModel.v_card_no;
            // The balance is formatted to two decimals, so 12.5 shows as 12.50.
            TextBoxTotalMoney.Text = memberModel.f_total_money.Value.ToString("0.00");
            TextBoxMemType.Text = memberModel.v_hy_lx_name;
            TextBoxJiFen.Text = string.Format("{0}", memberModel.f_total_jifen.Value);
            TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName(memberModel.i_card_status.Value);
            // An i_qyyxq of 0 shows the permanent-validity text; any other value shows
            // t_youxiao_time as a short date.
            TextBoxValidity.Text = memberModel.i_qyyxq == 0 ? "永久有效" : memberModel.t_youxiao_time.Value.ToShortDateString();
        }

        /// <summary>
        /// 刷卡
        /// </summary>
        void tzxRadioButtonBrushCard_Click(object sender, RoutedEventArgs e)
        {
            // The read button is disabled while the card is read and the member looked up, and
            // every exit path below turns it back on, so a second click cannot start an
            // overlapping read.
            tzxButtonExReadCard.IsEnabled = false;
            bool isReadInfo = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!isReadInfo)
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }

            // The card id taken from MwrfCard.vipCardID is first passed to SelectWebMemberInfo; a
            // false result ends the read without touching the window.
            if (MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true) == false)
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }

            // The member is then loaded locally by card number and its use status is checked here
            // and once more inside SearchMemberToRecharge.
            mem_data memberModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            //会员当前使用状态
            if (!MemberManager.Instance.checkMemberUseStatus(memberModel))
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }
            SearchMemberToRecharge(memberModel);
            tzxButtonExReadCard.IsEnabled = true;
        }

        /// <summary>
        /// 打印设置
        /// </summary>
        void tzxButtonPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            // The print settings open as a modal child of this window, so this window waits until
            // they are closed.
            MemberPrintSettingWindow win = new MemberPrintSettingWindow();
            win.Owner = this;
            win.ShowDialog();
        }
        #region search

        /// <summary>
        /// 业务操作
        /// </summary>
        void tzxButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Any member locked by an earlier search is released before the new search starts.
            MemberLockManager.Instance.UnLockMemeber();
            if (tzxTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Show("请输入充值信息", "提示");
                return;
            }
            bool isOpeningMemberPanl = false;
            // searchMemberModel can open a member panel itself and reports that through the ref
            // flag; in that case this handler returns without showing anything.
            mem_data memberModel = MemberManager.searchMemberModel(tzxTextBoxExSearch.Text.Trim(), this, ref isOpeningMemberPanl);
            if (isOpeningMemberPanl)
                return;
            if (memberModel != null)
            {
                // Members with i_card_type 1 and members with i_web_shop 1 are both turned into
                // null here, so neither is loaded for recharge.
                if (memberModel.i_card_type.GetValueOrDefault() == 1)
                {
                    memberModel = null;
                }
            }
            if (memberModel != null)
            {
                if (memberModel.i_web_shop.GetValueOrDefault() == 1)
                {
                    memberModel = null;
                }
            }
            if (memberModel != null)
            {
                string content = memberModel.v_no;
                string value = memberModel.v_card_no;
                // The member is locked for the recharge status; when the lock is not granted the
                // search ends before any field is filled.
                bool isHaveLock = MemberLockManager.Instance.GetMemberStatus(content, value, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Recharge);
                if (isHaveLock == false) return;
            }
            //查询到会员
            SearchMemberToRecharge(memberModel);
            // The search is logged under member management with the operator's name and number,
            // whether or not a member was accepted.
            string _log = string.Format("（操作员：{0}-{1}）会员充值时间套餐检索会员信息", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员管理", _log);
        }
        #endregion
        #region 指纹读取回调

        /// <summary>
        /// 指纹读取回调
        /// </summary>
        private void FingerprintReaderCallback(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The fingerprint device calls back on its own thread, so Invoke runs the handling
            // synchronously on the UI thread, where controls and _memberModel can be touched.
            this.Dispatcher.Invoke(new Action<bool, string, int>(HandleFingerprintReader), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }

        /// <summary>
        /// 指纹读取后处理
        /// </summary>
        private void HandleFingerprintReader(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // IsChecked != false lets both a checked and an indeterminate radio through; once
            // fingerprint mode is unchecked, late callbacks are ignored.
            if (tzxRadioButtonZhiwenCard.IsChecked != false)
            {
                string content = string.Format("会员充值采集指纹结果为,采集成功:{0},得分：{1}", bVerificationSuccess, nIdentifyScore);
                LogHelper.WriteDebugLog(typeof(MemRechargePackageWindow), content);
                // Every result is logged with its score before anything else; a failed capture
                // only shows a message.
                if (bVerificationSuccess)
                {
                    if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                    {
                        // A matched member is refreshed through SelectWebMemberInfo by card number
                        // and then reloaded by pk instead of reusing this lookup; when no member
                        // matches, null goes on to SearchMemberToRecharge.
                        mem_data memberModel = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                        if (memberModel != null)
                        {
                            if (!MemberManager.SelectWebMemberInfo(memberModel.v_card_no, 1, true))
                            {
                                return;
                            }

                            memberModel = MemberProfileManager.Instance.getZLModel(memberModel.pk);
                        }
                        SearchMemberToRecharge(memberModel);
                    }
                }
                else
                {
                    MessageBoxHelper.Show("采集指纹失败", "提示");
                }
            }
        }
        #endregion
        #region 读卡
        /// <summary>
        /// 切换搜索提示
        /// </summary>
        void readCardManner_Click(object sender, RoutedEventArgs e)
        {
            // Card-reading mode hides the text search and leaves only the read button visible.
            SwitchSearchWay(tzxButtonExReadCard);
            labelXSearchDescribe.Visibility = System.Windows.Visibility.Collapsed;
            tzxTextBoxExSearch.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 资料卡搜索
        /// </summary>
        void dataCardManner_Click(object sender, RoutedEventArgs e)
        {
            // Data-card mode shows the search box, its label and the search button, and focuses
            // the box so typing can start at once.
            SwitchSearchWay(tzxButtonExSearch);
            labelXSearchDescribe.Visibility = System.Windows.Visibility.Visible;
            tzxTextBoxExSearch.Visibility = System.Windows.Visibility.Visible;
            tzxTextBoxExSearch.GetFocus();
        }
        /// <summary>
        /// 指纹采集
        /// </summary>
        void bancardManner_Click(object sender, RoutedEventArgs e)
        {
            // Fingerprint mode shows no action button; the search box is shown and focused while
            // the reader waits.
            SwitchSearchWay(null);
            labelXSearchDescribe.Visibility = System.Windows.Visibility.Visible;
            tzxTextBoxExSearch.Visibility = System.Windows.Visibility.Visible;

            tzxTextBoxExSearch.Focus();//需要使textbox获得焦点,才会产生闪烁
            tzxTextBoxExSearch.SelectAll();//选择文本光标闪烁

            //会员指纹初始化
            List<string> fingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Verification starts only when at least one member fingerprint exists; with a null or
            // empty list the mode switches but nothing listens for a finger.
            if (fingerList != null && fingerList.Count > 0)
            {
                //指纹采集
                FingerReaderManager.FingerprintVerification(fingerList, FingerprintReaderCallback, delegate(FingerReaderManager.FingerprintDeviceOpenCode code)
                {
                    // The device-open result can also arrive off the UI thread, so it is
                    // marshalled before any message box; only a code other than DeviceOpenSuccess
                    // shows the install prompt.
                    this.Dispatcher.Invoke(new Action(delegate()
                    {
                        if (code != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
                        {
                            MessageBoxHelper.Show("请安装指纹CS设备");
                        }
                    }));

                });
            }
        }
        #endregion
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="payMoney"></param>
        /// <returns></returns>
        private bool TzxPayment(decimal payMoney, string currentBillsNo)
        {
            // Returns false when initTzxPayForm gives no window, otherwise the modal pay window's
            // isPaySuccess once it closes. The bill number passed in is the same one later written
            // as the record's v_dd_no, which ties the payment to the saved recharge.
            bool isPaySuccess = true;
            TZXPayFormWindow payWin = TzxPayManager.Instance.initTzxPayForm();
            if (payWin == null)
            {
                return false;
            }

            payWin.m_payMoney = payMoney;
            payWin.currentBillsNo = currentBillsNo;

            payWin.Owner = this;
            payWin.ShowDialog();
            if (!payWin.isPaySuccess)
            {
                isPaySuccess = false;
            }
            return isPaySuccess;
        }


        /// <summary>
        /// 回车业务处理
        /// </summary>
        void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Pressing the search key in the box runs the search button's path, passing null
            // sender and args, which that handler does not read.
            tzxButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 序号自动加一
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based, so the first item shows 1 and the third shows 3.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 选择充值项目
        /// </summary>
        private void SelectCardProject(object sender, RoutedEventArgs e)
        {
            // Items can only be picked after a member is loaded.
            if (_memberModel == null)
            {
                MessageBoxHelper.Show("请选择会员", "提示"); return;
            }

            SelectPackageProjectWindow win = new SelectPackageProjectWindow();
            // When anything was picked before, the window opens in edit mode with copies of the
            // item and commission lists, while the record model and detail dictionary are passed
            // as the same objects rather than copies.
            if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo !=null && m_SelectItemInfo.Count > 0) || (EmpCommissionRecordList!=null && EmpCommissionRecordList.Count>0))
            {
                win.EmpCommissionRecordList = new ObservableCollection<empCommissionModel>(EmpCommissionRecordList);
                win.m_SelectItemInfo = new List<PackageItemInfo>(m_SelectItemInfo);
                win.m_memRechargeTimeRecordModel = this.m_memRechargeTimeRecordModel;
                win.m_PackageDetailDic = m_SelectedPackageDetail;
                win.isEdit = true;
            }
            else
            {
                win.isEdit = false;
            }
            win.Owner = this;
            win.ShowDialog();
            // Only an OK result replaces the four selection fields; on cancel the earlier
            // selection stays in place.
            if (win.DialogResult == true)
            {
                m_memRechargeTimeRecordModel = win.m_memRechargeTimeRecordModel;

                m_SelectItemInfo = win.m_SelectItemInfo;

                EmpCommissionRecordList = win.EmpCommissionRecordList;
                m_SelectedPackageDetail = win.m_PackageDetailDic;
            }

            // The grid is rebound in both cases so it shows whichever list m_SelectItemInfo now
            // refers to.
            tzxDataGrid.ItemsSource = m_SelectItemInfo;
        }

        /// <summary>
        /// 保存充值套餐
        /// </summary>
        private void Save(object sender, RoutedEventArgs e)
        {
            // The checks run in order: a member, at least one item, then a record model, the last
            // one failing without a message.
            if (_memberModel == null)
            {
                MessageBoxHelper.Show("请搜索会员", "提示"); return;
            }

            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.Show("请选择充值项目", "提示"); return;
            }
            if (m_memRechargeTimeRecordModel == null)
                return;


            // DBPackageRecharge does the payment and all database writes; printing, SMS, logging
            // and clearing happen only after it reports success.
            if (DBPackageRecharge())
            {
                if (tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    // The voucher prints from m_pkgModel as filled during the save, serialized to
                    // JSON.
                    PrintManager.MemReChagePackagePrint(JsonHelper.ToJson(m_pkgModel));
                }
                // An SMS goes out only when i_send_sms is 0 and the member has a mobile number;
                // the helper receives a one-member list.
                if (_memberModel.i_send_sms == 0 && !string.IsNullOrEmpty(_memberModel.v_mobile))
                {
                    List<mem_data> memDataList = new List<mem_data>();
                    memDataList.Add(_memberModel);
                    SMSFunctionManager.SendSMSNofityForRechargeTime(memDataList, m_memRechargeTimeRecordModel);
                }

                MessageBoxHelper.Show("充值成功", "提示");
                string content = string.Format("（操作员：{0}-{1}）会员充值时间套餐(会员：{2}【{3}】)", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _memberModel.v_name, _memberModel.v_card_no);
                // The log category depends on the client type: 前台 logs under 会员管理, the four
                // recharge types under 会员充值, and any other type writes no log.
                switch (PublicVariables.CurrentClientType)
                {
                    case SoftVersion.ClientType.前台: SystemLogger.InsertLoggerToSystem("会员管理", content); break;
                    case SoftVersion.ClientType.收银: SystemLogger.InsertLoggerToSystem("会员充值", content); break;
                    case SoftVersion.ClientType.前台充值: SystemLogger.InsertLoggerToSystem("会员充值", content); break;
                    case SoftVersion.ClientType.独立充值: SystemLogger.InsertLoggerToSystem("会员充值", content); break;
                    case SoftVersion.ClientType.集中充值: SystemLogger.InsertLoggerToSystem("会员充值", content); break;
                }
                // After clearing, a second click on save stops at the member check instead of
                // storing the same selection again.
                ClearWindowsData();
            }
            else
            {
                MessageBoxHelper.Show("充值失败", "提示");
                // The recharge record is deleted by pk only when pk is positive, because it is
                // written by AddRechargeTimeRecord rather than through the db context whose
                // transaction is rolled back.
                if (m_memRechargeTimeRecordModel.pk > 0)
                    MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
            }

        }

        /// <summary>
        /// 充值套餐数据更新
        /// </summary>
        /// <returns></returns>
        private bool DBPackageRecharge()
        {
            // pointFactor is stored as the goods amount of each commission row, and point scales a
            // money ratio to a whole-number percentage.
            const decimal pointFactor = 1;
            const int point = 100;

            bool bRes = false;

            // One generated id serves both as the payment bill number and as the record's v_dd_no.
            string currentBillsNo = CommonFunction.getUniquenessIDString();
            // Payment kind 15 with a positive amount goes through the pay window before any
            // database work; a payment that does not succeed returns false and nothing is written.
            if (m_memRechargeTimeRecordModel.i_pay_kind == 15 && m_memRechargeTimeRecordModel.f_pay_money > 0)
            {
                bool b = TzxPayment(m_memRechargeTimeRecordModel.f_pay_money.Value, currentBillsNo);
                if (b == false) return bRes;
            }

            decimal totalMoney = 0.00M;
            // All rows added to db below are saved in one transaction, so a failure before Commit
            // discards them together.
            using (var db = new zenraren_vip_proEntitiesConn())
            {
                using (var tran = db.Database.BeginTransaction())
                {
                    bool isCommitted = false;
                    try
                    {
                        #region 充值时间记录更新
                        // Example: items 3×20 and 2×20 give totalMoney 100, which also becomes the
                        // record's f_money below.
                        totalMoney = m_SelectItemInfo.Sum(e => e.i_recharge_count * e.f_price);

                        #region  记录充值套餐
                        m_memRechargeTimeRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_memRechargeTimeRecordModel.i_type = 3;  //套餐充值 (3, as MemPackageTimeWindow writes)
                        m_memRechargeTimeRecordModel.v_card_no = _memberModel.v_card_no;
                        m_memRechargeTimeRecordModel.v_hy_lx_name = _memberModel.v_hy_lx_name;
                        m_memRechargeTimeRecordModel.v_hy_lx_no = _memberModel.v_hy_lx_no;
                        m_memRechargeTimeRecordModel.v_hy_name = _memberModel.v_name;
                        m_memRechargeTimeRecordModel.v_hy_no = _memberModel.v_no;
                        m_memRechargeTimeRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        m_memRechargeTimeRecordModel.v_dd_no = currentBillsNo;
                        m_memRechargeTimeRecordModel.i_zenraren_status = 0;  //冲正成功 (0, as MemPackageTimeWindow writes)
                        m_memRechargeTimeRecordModel.f_money =totalMoney;
                        emp_shift m = PublicVariables.CurrentShiftModel;
                        if (m != null)
                        {
                            m_memRechargeTimeRecordModel.i_jb_pk = m.pk;
                            m_memRechargeTimeRecordModel.v_jb_name = m.v_jiaoban_name;
                        }

                        m_memRechargeTimeRecordModel.i_delete = 0;
                        m_memRechargeTimeRecordModel.i_revocation_type = 0;
                        // The record is stored through MemberProfileManager before the loop, and
                        // its pk is then copied as i_correlate_pk into every package, detail and
                        // commission row.
                        MemberProfileManager.Instance.AddRechargeTimeRecord(m_memRechargeTimeRecordModel);

                        //打印套餐模型
                        m_pkgModel = new PackageModel();
                        m_pkgModel.MemCardNo = m_memRechargeTimeRecordModel.v_card_no;
                        m_pkgModel.MemName = m_memRechargeTimeRecordModel.v_hy_name;
                        m_pkgModel.MemTypeName = m_memRechargeTimeRecordModel.v_hy_lx_name;
                        m_pkgModel.Operator = PublicVariables.CurrentUser.v_name;
                        // A null paid amount prints as 0.
                        if (m_memRechargeTimeRecordModel.f_pay_money.HasValue)
                        {
                            m_pkgModel.Money = m_memRechargeTimeRecordModel.f_pay_money.Value;
                        }
                        else
                        {
                            m_pkgModel.Money = 0.0M;
                        }
                        m_pkgModel.PayName = m_memRechargeTimeRecordModel.v_pay_kind_name;
                        m_pkgModel.DateTime = System.DateTime.Now;
                        m_pkgModel.Remark = m_memRechargeTimeRecordModel.v_mark;

                        m_pkgModel.RechargeTimeItemModelList = new List<PackageItemModel>();
                        //累计充值的次数
                        int addUpCount = 0;
                        //打印项目模型
                        PackageItemModel model = null;

                        //充值时间明细记录
                        List<mem_recharge_time_detail_record> timeDetailList = new List<mem_recharge_time_detail_record>();
                        #endregion
                        //项目分项记录
                        mem_recharge_package_record packageCourseRecordModel = null;
                        mem_recharge_time_detail_record recordModel = null;
                        // Each selected item always yields one package row, while its detail row,
                        // print line and count increase appear only when GetItemsTimeData returns
                        // an entity.
                        foreach(var item in m_SelectItemInfo){
                            //套餐分项记录添加
                            #region
                            packageCourseRecordModel = new mem_recharge_package_record();
                            packageCourseRecordModel.v_mark = item.v_mark;
                            packageCourseRecordModel.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                            packageCourseRecordModel.i_delete = 0;
                            packageCourseRecordModel.i_now_total_time = 0;
                            packageCourseRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                            packageCourseRecordModel.i_package_pk = item.pk;
                            packageCourseRecordModel.i_package_time = item.i_recharge_count;
                            packageCourseRecordModel.t_create_time = System.DateTime.Now;
                            packageCourseRecordModel.v_card_no = _memberModel.v_card_no;
                            packageCourseRecordModel.v_hy_no = _memberModel.v_no;
                            packageCourseRecordModel.v_mem_name = _memberModel.v_name;
                            packageCourseRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            packageCourseRecordModel.v_package_name = item.v_name;
                            packageCourseRecordModel.v_package_no = item.v_no;
                            packageCourseRecordModel.f_price = item.f_price;
                            // With 3×20 and 2×20 (total 100) and 80 paid, the paid amount is split
                            // in proportion: 60×0.8 gives 48 and 40×0.8 gives 32, so both unit
                            // prices become 16. A zero total skips the split, and a null
                            // f_pay_money makes the lifted division null.
                            if (totalMoney != 0.00M)
                            {
                                packageCourseRecordModel.f_money = (item.f_price * item.i_recharge_count) * (m_memRechargeTimeRecordModel.f_pay_money / totalMoney);
                                if (item.i_recharge_count != 0)
                                {
                                    packageCourseRecordModel.f_modify_price = packageCourseRecordModel.f_money / item.i_recharge_count;
                                }
                            }

                            db.mem_recharge_package_record.Add(packageCourseRecordModel);
                            #endregion
                            model = new PackageItemModel();
                            model.ItemName = "项目名称:"+item.v_name;
                            model.ItemTime = item.i_recharge_count;
                            model.PackageDetailsItemModelList = new List<PackageDetailsItemModel>();
                            
                            recordModel = new mem_recharge_time_detail_record();
                            recordModel.v_good_no = item.v_no;
                            recordModel.i_good_pk = item.pk;
                            recordModel.i_good_time = item.i_recharge_count;
                            recordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                            recordModel.t_create_time = System.DateTime.Now;
                            recordModel.v_card_no = _memberModel.v_card_no;
                            recordModel.v_good_name = item.v_name;
                            recordModel.v_good_type_name = "计次";
                            recordModel.v_hy_no = _memberModel.v_no;
                            recordModel.v_mark = item.v_mark;
                            recordModel.v_mem_name = _memberModel.v_name;
                            recordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                            recordModel.i_type = 3;  //套餐充值 (3, as MemPackageTimeWindow writes)
                            recordModel.i_delete = 0;
                            recordModel.f_price = item.f_price;
                            recordModel.i_package_pk = packageCourseRecordModel.i_package_pk;
                            // f_money was set to totalMoney above, so this split uses the same
                            // ratio as the package rows.
                            if (m_memRechargeTimeRecordModel.f_money != 0)
                            {
                                recordModel.f_money = item.i_recharge_count * item.f_price * (m_memRechargeTimeRecordModel.f_pay_money / m_memRechargeTimeRecordModel.f_money);
                                if (item.i_recharge_count != 0)
                                {
                                    recordModel.f_modify_price = recordModel.f_money / item.i_recharge_count;
                                }
                            }


                            recordModel.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                            #region 时间数据处理
                            bool isUpdateData = false;
                            // GetItemsTimeData returns the member's time entry for this item and
                            // sets isUpdateData to say whether it already exists; an existing
                            // entry is attached as modified, a new one is added.
                            mem_items_time_data entity = MemberManager.Instance.GetItemsTimeData(recordModel, _memberModel, item.f_price, ref isUpdateData);
                            if (entity != null)
                            {
                                if (!isUpdateData)
                                {
                                    db.mem_items_time_data.Add(entity);
                                }
                                else
                                {
                                    db.mem_items_time_data.Attach(entity);
                                    db.Entry<mem_items_time_data>(entity).State = EntityState.Modified;
                                }
                                // The detail row, print line and running total all take the item's
                                // new total time from that entry.
                                recordModel.i_now_total_time = entity.i_total_time.Value;
                                db.mem_recharge_time_detail_record.Add(recordModel);
                                timeDetailList.Add(recordModel);

                                model.ItemTotalTime = entity.i_total_time.Value;
                                m_pkgModel.RechargeTimeItemModelList.Add(model);

                                //更改模型数据为数据库数据
                                addUpCount += item.i_recharge_count;
                            }

                            #endregion
                        }
                        // The member's total time grows only by the counts of items that got a
                        // time entry, e.g. 5 plus items of 3 and 2 gives 10.
                        _memberModel.i_total_time = _memberModel.i_total_time + addUpCount;
                        db.mem_data.Attach(_memberModel);
                        db.Entry<mem_data>(_memberModel).State = EntityState.Modified;

                        //更改会员剩余时间和充值时间信息
                        //(会员、会员表中充值时间信息、充值时间记录表请求同异常回滚)
                        if (!MemberManager.IsUpdateMemberProfileTime(_memberModel, m_memRechargeTimeRecordModel, timeDetailList, addUpCount, ""))
                        {
                            // On failure the stored record is deleted and false returned before
                            // SaveChanges, so the rows added to db are never written and the
                            // transaction is disposed without a commit.
                            MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                            return false;
                        }

                        #endregion
                        #region 职员充值记录

                        List<emp_commission_record> list = new List<emp_commission_record>();

                        //读取职员充值参数
                        string isCommission = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
                        // Commission rows are built only when the commission setting is "1";
                        // otherwise the list stays empty and nothing is added to db.
                        if (isCommission == "1")
                        {
                            foreach (var item in EmpCommissionRecordList)
                            {
                                if (item == null || item.empMemModel == null)
                                    continue;
                                emp_commission_record record = new emp_commission_record();
                                record.f_commission_money = item.fixedMoney;
                                record.f_commission_rate_money = item.rateMoney;
                                record.f_goods_amount = pointFactor;
                                // Each row takes the whole paid amount as goods money; a null
                                // f_pay_money throws here and lands in the catch, which rolls
                                // back.
                                record.f_goods_money = m_memRechargeTimeRecordModel.f_pay_money.Value;//每个项目的金额
                                record.f_goods_total_money = record.f_goods_money;
                                // Setting "0" stores the fixed money with way 1; any other value
                                // stores the rate money with way 0.
                                string commissionWay = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                                if (commissionWay == "0")
                                {
                                    //定额
                                    record.f_money = item.fixedMoney;
                                    record.i_commission_way = 1;  //定额提成
                                }
                                else
                                {
                                    //比率
                                    record.f_money = item.rateMoney;
                                    record.i_commission_way = 0;  //比率提成
                                    if (record.f_money == 0 || record.f_goods_money == 0)
                                    {
                                        record.i_commission_rate = 0;
                                    }
                                    else
                                    {
                                        // Example: a rate money of 8 on 200 paid gives 0.04, times
                                        // 100 is 4.
                                        var rate = record.f_money / record.f_goods_money;
                                        record.i_commission_rate = (int)(rate * point);
                                    }
                                }

                                record.i_good_type = 0;  //项目 (0: service)
                                record.v_goods_name = "套餐充值";
                                record.i_commission_kind = 2;  //充值 (会员充值 类型为2)
                                // item.rate is cast to int, dropping any fraction, so 4.9 is
                                // stored as 4.
                                record.i_commission_rate = (int)item.rate;
                                record.i_operation_type = 1;  //销售
                                record.i_operator_pk = PublicVariables.CurrentUser.pk;
                                record.t_create_time = System.DateTime.Now;
                                record.v_mem_name = _memberModel.v_name;
                                record.v_mem_no = _memberModel.v_no;
                                record.v_mem_type_name = _memberModel.v_hy_lx_name;
                                record.v_mem_type_no = _memberModel.v_hy_lx_no;
                                record.v_operator_name = PublicVariables.CurrentUser.v_name;

                                record.v_staff_name = item.empMemModel.v_name;
                                record.v_staff_no = item.empMemModel.v_no;
                                record.i_staff_pk = item.empMemModel.pk;
                                record.i_delete = 0;

                                record.i_correlate_type = 3;  //充值 (3: a time/package recharge record)
                                record.i_correlate_pk = m_memRechargeTimeRecordModel.pk;

                                list.Add(record);
                            }
                        }

                        if (list != null && list.Count > 0)
                        {
                            db.emp_commission_record.AddRange(list);
                        }

                        #endregion
                        //提交充值时间套餐数据
                        int i = db.SaveChanges();
                        // isCommitted is set right after Commit succeeds so the catch never calls
                        // Rollback on a committed transaction.
                        tran.Commit();
                        isCommitted = true;

                        // The web service pushes run only when SaveChanges wrote at least one row,
                        // after the local commit; an exception from them is logged, but bRes is
                        // already true.
                        if (i > 0)
                        {
                            bRes = true;
                            WebServiceManager.Instance.batchAddEmpCommissionRecord(list);

                            WebServiceManager.Instance.UpdateBossMemberProfileTime(m_memRechargeTimeRecordModel.pk);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is logged when there is one, since it
                        // usually carries the database error.
                        string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(MemRechargePackageWindow), "[Message:]" + msg, ex);
                        if (!isCommitted)
                            tran.Rollback();
                    }
                }
            }
            // bRes is true only when the commit saved at least one row.
            return bRes;
        }



        #endregion
        #region 事件

        #region 搜索会员智能输入

        /// <summary>
        /// 输入时间大于指定时间，自动清除之前的输入
        /// </summary>
        private void tzxTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // While _isReadFromScan is true, the box keeps ordinary typing with no clearing.
            if (_isReadFromScan)
            {
                return;
            }

            DateTime dt = DateTime.Now;
            var ts = dt.Subtract(_lastFirstCharInputTime);

            // A pause of more than 50 ms since the previous key clears the box before the new key
            // lands, so only keys in a quick burst build up; keys 20 ms apart keep adding, a 300
            // ms pause starts over.
            if (ts.TotalMilliseconds > 50)
                tzxTextBoxExSearch.Text = "";
            _lastFirstCharInputTime = dt;
        }


        #endregion

        /// <summary>
        /// 界面加载
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            readMemberRechargeWaySetting();
            // This runs after the setting is read, because checking a radio button there also
            // clears the window. The search button stays shown in data-card mode.
            ClearWindowsData();
        }

        /// <summary>
        /// esc键退出界面
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window, which then runs Window_Closed.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }


        /// <summary>
        /// 界面关闭
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Closing releases the member lock taken by the search and drops the fingerprint
            // callback, so the device no longer calls into this window.
            MemberLockManager.Instance.UnLockMemeber();
            FingerReaderManager.FreeFingerprintDelegate();
        }

        #endregion
    }
}
