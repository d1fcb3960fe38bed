/*
 * Adds prepaid use counts for service items to one member's account. The cashier first finds the
 * member by one of three means chosen with the radio buttons: search text, an IC card read, or a
 * fingerprint match. Each path ends in loadMemberInfo, which sets the member field and fills the
 * read-only fields. An item dialog returns the header record, the item list and the employee
 * commission list, and the window keeps all three. Checkout checks that state, may take an
 * external payment, then saveJson writes the item count rows, the details, the member total and
 * the commissions in one transaction before printing, sending SMS and resetting. Closing releases
 * the member lock and the fingerprint callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using QuaviNex.Device;
using ElmeVia.Modules.WebManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.ZenrarenPayManager;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using GarviTro.BLL.MemberManagement;
using static VeltaVia.Modules.DeviceInterface.FingerReaderManager;
using QuaviNex.Log;
using FenteTia.Controls.CheckBoxs;
using ElmeVia.Modules.SMSFunction;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// RechargeTimeWindow.xaml 充次窗口
    /// </summary>
    public partial class RechargeTimeWindow : WindowBase
    {
        #region 属性
        /// <summary>
        /// 充值的会员信息  预选择
        /// </summary>
        private mem_data member;
        /// <summary>
        /// 选中的充值项目
        /// </summary>
        public List<GoodItemInfo> m_SelectItemInfo;
        /// <summary>
        /// 充次记录
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel;
        /// <summary>
        /// Card-reading mode read from settings: 0 checks the magnetic-stripe button, 1 the IC card
        /// button and 2 the fingerprint button. Other values leave the buttons as they are.
        /// </summary>
        private int SearchTYpe = 0;
        /// <summary>
        /// Starts true, so the search box keeps whatever is typed unless
        /// loadMemberManagerParameterSetting turns it off.
        /// </summary>
        private bool IsSearch = true;
        /// <summary>
        /// Shared by reference with the item dialog. It is replaced by the dialog's list on OK and
        /// read by saveJson when employee commissions are enabled.
        /// </summary>
        private ObservableCollection<empCommissionModel> EmpCommissionRecordList;
        /// <summary>
        /// 充次打印凭条数据
        /// </summary>
        private RechargeTimeModel rechargeTimeModel;
        /// <summary>
        /// Time of the previous key press in the search box. zenrarenTextBoxExSearch_KeyDown
        /// compares each new key against it to find gaps longer than 50 ms.
        /// </summary>
        private DateTime LastReadTime = DateTime.Now;
        #endregion

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public RechargeTimeWindow()
        {
            //初始化数据
            member = null;
            // The list is created before InitializeComponent. Any Checked handler that runs
            // reaches initWindowDatas, which clears this list rather than creating it.
            m_SelectItemInfo = new List<GoodItemInfo>();
            m_memRechargeTimeRecordModel = null;
            SearchTYpe = 0;
            IsSearch = true;
            EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
            rechargeTimeModel = null;
            InitializeComponent();
        }
        #endregion
        #region 控件加载事件
        /// <summary>
        /// 时间点卡充次窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings load first so the radio button and IsSearch are set before initWindowDatas
            // reads the stripe button's state to decide whether the search button shows.
            loadMemberManagerParameterSetting();
            initWindowDatas();
        }

        /// <summary>
        /// 加载会员管理参数配置 
        /// </summary>
        private void loadMemberManagerParameterSetting()
        {
            // Any failure here is logged and leaves SearchTYpe and IsSearch at their constructor
            // defaults, so the window still opens. This covers a database load error or
            // non-numeric text reaching Convert.ToInt32.
            try
            {
                //加载会员管理参数配置
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();
                //读卡方式
                string setValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(
                MemberManagerParameterSetting.i_chongzhi_card_medium);
                // A missing setting leaves whichever radio button the markup checked.
                if (setValue != null)
                {
                    // Setting IsChecked raises that button's Checked handler. The handler resets
                    // the window data and swaps which search controls are visible.
                    SearchTYpe = Convert.ToInt32(setValue);
                    switch (SearchTYpe)
                    {
                        case 0:
                            this.zenrarenRadioButtonCiTiaoCard.IsChecked = true;
                            break;
                        case 1:
                            this.zenrarenRadioButtonICCard.IsChecked = true;
                            break;
                        case 2:
                            this.zenrarenRadioButtonZhiwenCard.IsChecked = true;
                            break;
                    }
                }

                // Only the exact text "0" changes IsSearch. Null or any other value keeps manual
                // typing allowed.
                string enable_magcard_manual_input_num = MemberManagerParameterSetting.GetMemberManagerSettingForKey(
                    MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                // When manual input is disabled ("0"), IsSearch becomes false. That turns on the
                // key-timing check in the search box.
                if (enable_magcard_manual_input_num != null && enable_magcard_manual_input_num == "0")
                {
                    IsSearch = false;
                }
            }
            catch (Exception exp)
            {
                // The inner exception's message is logged when there is one, because a wrapped
                // error carries its real cause there.
                string loginfo = exp.InnerException == null ? exp.Message : exp.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "加载参数类型配置出错:" + loginfo, exp);
            }
        }

        /// <summary>
        /// 初始化窗口数据
        /// </summary>
        private void initWindowDatas()
        {
            // Blanks every displayed member field and drops the member, the receipt data, the
            // selected items and the commissions. It runs after a successful checkout and on every
            // search-mode switch.
            zenrarenTextBoxExMemberCode.Text = "";
            zenrarenTextBoxExMemberName.Text = "";
            zenrarenTextBoxExMemberNum.Text = "";
            TextBoxTotalMoney.Text = "";
            TextBoxMemType.Text = "";
            TextBoxJiFen.Text = "";
            TextBoxState.Text = "";
            TextBoxValidity.Text = "";
            this.zenrarenTextBoxExSearch.Text = "";
            member = null;
            rechargeTimeModel = null;
            // Clears the existing list in place instead of replacing it, so any holder of this
            // same instance also sees it emptied.
            this.m_SelectItemInfo.Clear();
            zenrarenDataGrid.ItemsSource = null;
            m_memRechargeTimeRecordModel = null;
            // A new collection is made rather than clearing the old one, so the collection handed
            // to an earlier item dialog keeps its entries.
            EmpCommissionRecordList = new ObservableCollection<empCommissionModel>();
            // IsChecked is a nullable bool, so comparing with true treats null as unchecked and
            // hides the button.
            zenrarenButtonExSearch.Visibility = zenrarenRadioButtonCiTiaoCard.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion

        #region 控件点击事件
        /// <summary>
        /// 读取ic卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExReadCard_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled during the blocking card read so repeated clicks cannot
            // start a second read. Every exit path below enables it again.
            zenrarenButtonExReadCard.IsEnabled = false;
            // A successful read leaves the card number in MwrfCard.vipCardID, which the next two
            // lookups use.
            bool readResult = ICCardFunction.ReadInfoFromICCard(true , true);
            if (!readResult)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            // A false result stops here before any local member is loaded or shown.
            bool local = VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true);
            if (!local)
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }
            mem_data TempMem = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
            // Members who fail the usage check are rejected here. loadMemberInfo repeats the same
            // check.
            if (!MemberManager.Instance.checkMemberUseStatus(TempMem))
            {
                zenrarenButtonExReadCard.IsEnabled = true;
                return;
            }

            loadMemberInfo(TempMem);
            zenrarenButtonExReadCard.IsEnabled = true;
        }

        /// <summary>
        /// 扩展功能按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            // The print settings dialog is owned by this window and shown modally, so the recharge
            // window waits until it closes.
            MemberPrintSettingWindow MemberPrintSettingWindow = new MemberPrintSettingWindow();
            MemberPrintSettingWindow.Owner = this;
            MemberPrintSettingWindow.ShowDialog();
        }

        /// <summary>
        /// 查询会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Releases any lock held from an earlier search first, so no lock stays on a member
            // who is no longer shown.
            MemberLockManager.Instance.UnLockMemeber();
            if (zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBox.Show("请输入查找条件", "提示");
                return;
            }
            bool isCan = false;
            // When searchMemberModel sets isCan to true it has handled the outcome itself. The
            // window then returns without touching the display.
            mem_data _searchMember = MemberManager.searchMemberModel(zenrarenTextBoxExSearch.Text.Trim(), this, ref isCan);
            if (isCan)
            {
                return;
            }
            // A member whose i_card_type is 1 or whose i_web_shop is 1 is dropped, the same as a
            // member who was not found.
            if (_searchMember != null && _searchMember.i_card_type == 1)
            {
                _searchMember = null;
            }
            if (_searchMember != null && _searchMember.i_web_shop == 1)
            {
                _searchMember = null;
            }
            if (_searchMember != null)
            {
                string v_mem_no = _searchMember.v_no;
                string v_card_no = _searchMember.v_card_no;
                // Locks the member with the ChargeTimes status. A failed lock returns before the
                // member is displayed or the log entry is written.
                bool lockSuccess = MemberLockManager.Instance.GetMemberStatus(v_mem_no, v_card_no, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.ChargeTimes);
                if (!lockSuccess)
                {
                    return;
                }
            }
            loadMemberInfo(_searchMember);
            // This log entry is written after loadMemberInfo whether or not that method accepted
            // the member.
            string opStr = string.Format("收银员{0}[{1}]通过普通搜索方式进入会员充次", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("会员充次操作", opStr, 0);
        }

        /// <summary>
        /// The common end of all three search paths. The member field changes only after
        /// checkMemberUseStatus passes, so a rejected member leaves the previous one in place. The
        /// nullable money, points, status and expiry values are read with .Value.
        /// </summary>
        private void loadMemberInfo(mem_data _searchMember)
        {
            if (!MemberManager.Instance.checkMemberUseStatus(_searchMember))
            {
                return;
            }
            member = _searchMember;
            zenrarenTextBoxExMemberCode.Text = _searchMember.v_no;
            // Adds the mobile number in brackets when there is one. For example, name "Ann" and
            // mobile "555" display as "Ann[555]".
            zenrarenTextBoxExMemberName.Text = string.IsNullOrEmpty(_searchMember.v_mobile) ? _searchMember.v_name : _searchMember.v_name + "[" + _searchMember.v_mobile + "]";
            zenrarenTextBoxExMemberNum.Text = _searchMember.v_card_no;
            // F2 formats to two decimals, so 12.5 shows as "12.50".
            TextBoxTotalMoney.Text = _searchMember.f_total_money.Value.ToString("F2");
            TextBoxMemType.Text = _searchMember.v_hy_lx_name;
            TextBoxJiFen.Text = _searchMember.f_total_jifen.Value.ToString();
            TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName(_searchMember.i_card_status.Value);
            // An i_qyyxq of 0 shows the fixed "permanent" label. Any other value shows
            // t_youxiao_time as a short date.
            TextBoxValidity.Text = _searchMember.i_qyyxq == 0 ? "永久" : _searchMember.t_youxiao_time.Value.ToShortDateString();
        }

        /// <summary>
        /// 切换查询类型，只显示对应的操作按钮
        /// </summary>
        /// <param name="buttonEx">需要显示的按钮</param>
        private void switchSearchMode(ZenrarenButtonSave buttonEx)
        {
            // Clears the data first, so changing mode drops any loaded member and selection. It
            // then hides both action buttons and shows only the one passed in. Passing null, as
            // fingerprint mode does, leaves both hidden.
            initWindowDatas();
            zenrarenButtonExSearch.Visibility = Visibility.Hidden;
            zenrarenButtonExReadCard.Visibility = Visibility.Hidden;
            if (buttonEx != null)
            {
                buttonEx.Visibility = Visibility.Visible;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window, and the Closed handler then releases the member lock.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            //释放指纹采集控件
            VeltaVia.Modules.ServiceManager.MemberLockManager.Instance.UnLockMemeber();
            // Frees the fingerprint delegate so the reader no longer calls back into this window
            // after it has closed.
            FingerReaderManager.FreeFingerprintDelegate();
        }
        /// <summary>
        /// 开启指纹采集线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRadioButtonZhiwenCard_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Fingerprint mode shows no action button but keeps the search box visible and
            // focused, so typed search still works alongside the reader.
            switchSearchMode(null);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Focus();
            zenrarenTextBoxExSearch.SelectAll();

            //刷指纹
            List<String> allFingerValus = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Capture starts only when at least one enrolled fingerprint exists. Otherwise the
            // search box is the only way in.
            if (allFingerValus != null && allFingerValus.Count > 0)
            {
                //调用指纹采集线程
                FingerReaderManager.FingerprintVerification(allFingerValus, new FingerprintVerificationCompleteDelegate(identifyFingerCallBack), new FingerprintDeviceOpenDelegate(fingerprintDeviceOpenCallBack));
            }
        }

        /// <summary>
        /// 指纹采集操作结果回调方法
        /// </summary>
        /// <param name="bVerificationSuccess">是否进行了指纹辨别操作</param>
        /// <param name="strIdentifyFingerprintBase64">指纹辨别字符串</param>
        /// <param name="nIdentifyScore">指纹辨别分数</param>
        private void identifyFingerCallBack(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Dispatcher.Invoke runs the handler on the window's UI thread and blocks the calling
            // thread until it finishes. This lets the handler touch controls and show message
            // boxes.
            this.Dispatcher.Invoke(new IdentifyFingerJobCallBack(identifyFingerJobCallBack), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }
        /// <summary>
        /// 指纹采集操作结果回调方法
        /// </summary>
        /// <param name="bVerificationSuccess">是否进行了指纹辨别操作</param>
        /// <param name="strIdentifyFingerprintBase64">指纹辨别字符串</param>
        /// <param name="nIdentifyScore">指纹辨别分数</param>
        private void identifyFingerJobCallBack(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Drops results that arrive after the cashier has switched to another mode.
            if (zenrarenRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }
            // Logs only the length of the fingerprint string, not its content.
            string infoStr = string.Format("当前读取指纹出现回调信息=====================>>>>>>>>>>>bVerificationSuccess:{0} strIdentifyFingerprintBase64Length:{1} nIdentifyScore:{2}", bVerificationSuccess, strIdentifyFingerprintBase64 == null ? 0 : strIdentifyFingerprintBase64.Length, nIdentifyScore);
            LogHelper.WriteDebugLog(GetType(), infoStr);
            // A false flag means no fingerprint was taken. The handler then shows a notice instead
            // of searching.
            if (bVerificationSuccess)
            {
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    //查找指纹存在会员
                    mem_data _findMem = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    // A matched member is checked through SelectWebMemberInfo by card number and
                    // then reloaded by pk, so the fields show freshly read data.
                    if (_findMem != null)
                    {
                        bool local = VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(_findMem.v_card_no, 1, true);
                        if (!local)
                        {
                            return;
                        }
                        _findMem = MemberProfileManager.Instance.getZLModel(_findMem.pk);
                    }
                    //加载会员信息
                    loadMemberInfo(_findMem);
                }

            }
            else
            {
                MessageBox.Show("当前设备没有采集指纹哦", "提示");
            }
        }

        private void fingerprintDeviceOpenCallBack(FingerprintDeviceOpenCode openCode)
        {
            // Uses the same Invoke pattern as identifyFingerCallBack, so the warning box is raised
            // on the UI thread.
            this.Dispatcher.Invoke(new FingerprintDeviceOpenCallBackDelegate(fingerprintDeviceOpenJobCallBack), openCode);
        }

        private void fingerprintDeviceOpenJobCallBack(FingerprintDeviceOpenCode openCode)
        {
            //打开成功
            if (openCode == FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                // A successful open is silent. Every other open code shows the warning to
                // reconnect the device.
                return;
            }
            MessageBox.Show("设备打开异常，请重新插拔设备进行尝试", "警告");
        }

        /// <summary>
        /// 切换为IC卡读卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            //Ic卡
            switchSearchMode(zenrarenButtonExReadCard);
            // IC mode reads only from the card, so the text box and its label are hidden.
            labelXSearchDescribe.Visibility = Visibility.Hidden;
            zenrarenTextBoxExSearch.Visibility = Visibility.Hidden;
        }

        private void zenrarenRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            //磁条卡
            switchSearchMode(zenrarenButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.Visibility = Visibility.Visible;
            zenrarenTextBoxExSearch.GetFocus();
        }

        private void zenrarenTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Reuses the search button handler. That handler never reads sender or e, so passing
            // null is enough.
            zenrarenButtonExSearch_Click(null, null);
        }
        /// <summary>
        /// 列表加载 行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1: the row at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 充次项目选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExSelectItem_Click(object sender, RoutedEventArgs e)
        {
            // Items can only be chosen once a member is loaded, because saveJson copies member
            // data into every record.
            if (member == null)
            {
                MessageBox.Show("请先选择会员", "提示");
                return;
            }
            else
            {
                SelectServicesProjectWindow SelectServicesProjectWindow = new SelectServicesProjectWindow();
                // If any earlier selection exists, the dialog opens in edit mode with the current
                // header, items and commissions passed by reference. Otherwise it starts fresh.
                if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo != null && m_SelectItemInfo.Count > 0) || (EmpCommissionRecordList != null && EmpCommissionRecordList.Count > 0))
                {
                    SelectServicesProjectWindow.EmpCommissionRecordList = EmpCommissionRecordList;
                    SelectServicesProjectWindow.m_SelectItemInfo = m_SelectItemInfo;
                    SelectServicesProjectWindow.m_memRechargeTimeRecordModel = m_memRechargeTimeRecordModel;
                    SelectServicesProjectWindow.isEdit = true;
                }
                else
                {
                    SelectServicesProjectWindow.isEdit = false;
                }
                SelectServicesProjectWindow.Owner = this;
                SelectServicesProjectWindow.ShowDialog();
                // Only an accepted dialog replaces the three pieces of state, so cancelling keeps
                // the earlier selection.
                if (SelectServicesProjectWindow.DialogResult.Value)
                {
                    m_memRechargeTimeRecordModel = SelectServicesProjectWindow.m_memRechargeTimeRecordModel;
                    m_SelectItemInfo = SelectServicesProjectWindow.m_SelectItemInfo;
                    EmpCommissionRecordList = SelectServicesProjectWindow.EmpCommissionRecordList;

                    // ItemsSource is set to null first because a plain List raises no change
                    // notifications. Setting it back forces the grid to rebuild its rows.
                    zenrarenDataGrid.ItemsSource = null;
                    zenrarenDataGrid.ItemsSource = m_SelectItemInfo;
                }
            }

        }
        /// <summary>
        /// 结账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenButtonExCheckout_Click(object sender, RoutedEventArgs e)
        {
            if (member == null)
            {
                MessageBox.Show("请先选择会员", "提示");
                return;
            }
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBox.Show("请选择充次项目", "提示");
                return;
            }
            // Without a header record, checkout returns silently with no message.
            if (m_memRechargeTimeRecordModel == null)
            {
                return;
            }
            //再次判断会员状态是否能操作
            if (!MemberManager.IsWebMemberInfo(ref member))
            {
                return;
            }
            bool isSuccess = saveJson();
            if (isSuccess)
            {
                //打印凭条
                if (zenrarenCheckBoxPrintVoucher.IsChecked == true)
                {
                    // Printing happens only after a successful save, because saveJson builds
                    // rechargeTimeModel.
                    ElmeVia.Modules.PrintManagerHelper.PrintManager.MemReChageTimePrint(JsonHelper.ToJson(rechargeTimeModel));
                }

                // SMS goes out only when the member's i_send_sms is 0 and a mobile number exists.
                if (member.i_send_sms == 0 && !string.IsNullOrEmpty(member.v_mobile))
                {
                    List<mem_data> list = new List<mem_data>();
                    list.Add(member);
                    SMSFunctionManager.SendSMSNofityForRechargeTime(list, m_memRechargeTimeRecordModel);
                }
                //购买成功
                MessageBox.Show("充次成功！", "提示");
                initWindowDatas();
            }
            else
            {
                MessageBox.Show("创建消费记录失败！", "提示");
                // A pk above 0 means AddRechargeTimeRecord stored the header. That header is
                // deleted so a failed checkout leaves no header behind.
                if (m_memRechargeTimeRecordModel.pk > 0)
                {
                    MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                }
            }
        }
        /// <summary>
        /// 保存账单记录
        /// </summary>
        private bool saveJson()
        {
            //提成商品数量
            int zrl = 1;
            //提成比例倍数
            int tcfzr = 100;
            // result becomes true only after SaveChanges reports rows and the commit succeeds.
            // Every earlier return or exception leaves it false.
            bool result = false;
            //更新会员主表
            int successTime = 0;
            //先支付
            string billsNo = CommonFunction.getUniquenessIDString();
            // The external payment dialog opens only for pay kind 15 with a positive amount. A
            // failed or cancelled payment returns false before any database work.
            if (m_memRechargeTimeRecordModel.i_pay_kind == 15 && m_memRechargeTimeRecordModel.f_pay_money > 0)
            {
                bool isPaySuccess = ZenrarenPayFormFunction(m_memRechargeTimeRecordModel.f_pay_money.Value, billsNo);
                if (!isPaySuccess)
                {
                    return result;
                }
            }
            using (var context = new zenraren_vip_proEntitiesConn())
            {
                using (var dbContextTransaction = context.Database.BeginTransaction())
                {
                    try
                    {
                        m_memRechargeTimeRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        m_memRechargeTimeRecordModel.i_type = 0;
                        m_memRechargeTimeRecordModel.v_card_no = member.v_card_no;
                        m_memRechargeTimeRecordModel.v_hy_lx_name = member.v_hy_lx_name;
                        m_memRechargeTimeRecordModel.v_hy_lx_no = member.v_hy_lx_no;
                        m_memRechargeTimeRecordModel.v_hy_name = member.v_name;
                        m_memRechargeTimeRecordModel.v_hy_no = member.v_no;
                        m_memRechargeTimeRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;
                        // List price total of the selection. For example, items at 30 × 5 and 20 ×
                        // 2 give 150 + 40 = 190.
                        m_memRechargeTimeRecordModel.f_money = m_SelectItemInfo.Sum(e => e.f_retail_price * e.i_recharge_count);
                        m_memRechargeTimeRecordModel.v_dd_no = billsNo;
                        m_memRechargeTimeRecordModel.i_zenraren_status = 0;

                        emp_shift shiftModel = PublicVariables.CurrentShiftModel;
                        if (shiftModel != null)
                        {
                            m_memRechargeTimeRecordModel.i_jb_pk = shiftModel.pk;
                            m_memRechargeTimeRecordModel.v_jb_name = shiftModel.v_jiaoban_name;
                        }
                        m_memRechargeTimeRecordModel.i_delete = 0;
                        m_memRechargeTimeRecordModel.i_revocation_type = 0;
                        // The header is stored before the details so that its pk can fill
                        // i_correlate_pk on each detail and commission row.
                        MemberProfileManager.Instance.AddRechargeTimeRecord(m_memRechargeTimeRecordModel);

                        rechargeTimeModel = new RechargeTimeModel();
                        rechargeTimeModel.MemCardNo = m_memRechargeTimeRecordModel.v_card_no;
                        rechargeTimeModel.MemName = m_memRechargeTimeRecordModel.v_hy_name;
                        rechargeTimeModel.MemTypeName = m_memRechargeTimeRecordModel.v_hy_lx_name;
                        rechargeTimeModel.Operator = PublicVariables.CurrentUser.v_name;
                        // A null pay amount prints as 0 on the receipt.
                        if (m_memRechargeTimeRecordModel.f_pay_money != null)
                        {
                            rechargeTimeModel.Money = m_memRechargeTimeRecordModel.f_pay_money.Value;
                        }
                        else
                        {
                            rechargeTimeModel.Money = 0;
                        }
                        rechargeTimeModel.PayName = m_memRechargeTimeRecordModel.v_pay_kind_name;
                        rechargeTimeModel.DateTime = DateTime.Now;
                        rechargeTimeModel.Remark = m_memRechargeTimeRecordModel.v_mark;

                        List<mem_recharge_time_detail_record> RechargeTimeRecordDetailList = new List<mem_recharge_time_detail_record>();
                        RechargeTimeItemModel RechargeTimeItem = null;
                        //操作流水信息
                        string goodMsgList = "";
                        foreach (GoodItemInfo item in m_SelectItemInfo)
                        {
                            mem_recharge_time_detail_record model = new mem_recharge_time_detail_record();
                            model.v_good_no = item.v_no;
                            model.i_good_pk = item.pk;
                            model.i_good_time = item.i_recharge_count;
                            model.i_operator_pk = PublicVariables.CurrentUser.pk;
                            model.t_create_time = DateTime.Now;
                            model.v_card_no = member.v_card_no;
                            model.v_good_name = item.v_name;
                            model.v_good_type_name = item.v_type_name;
                            model.v_hy_no = member.v_no;
                            model.v_mark = item.v_mark;
                            model.v_mem_name = member.v_name;
                            model.v_operator_name = PublicVariables.CurrentUser.v_name;
                            model.i_type = 0;
                            model.i_delete = 0;
                            model.f_price = item.f_retail_price;
                            // Spreads the amount actually paid over the items in proportion to
                            // list value. With a total of 190 and a payment of 152 the ratio is
                            // 0.8, so the 30 × 5 item gets 120 and a per-use price of 120 / 5 =
                            // 24. A zero total skips this step, which leaves f_money and
                            // f_modify_price unset.
                            if (m_memRechargeTimeRecordModel.f_money != 0)
                            {
                                model.f_money = ((decimal)(item.i_recharge_count) * item.f_retail_price) * (m_memRechargeTimeRecordModel.f_pay_money / m_memRechargeTimeRecordModel.f_money);
                                // Skips the per-use price for zero-count items, which avoids
                                // dividing by zero.
                                if (item.i_recharge_count != 0)
                                {
                                    model.f_modify_price = model.f_money / (decimal)(item.i_recharge_count);
                                }
                            }
                            model.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                            RechargeTimeItem = new RechargeTimeItemModel();
                            RechargeTimeItem.ItemName = model.v_good_name;
                            RechargeTimeItem.ItemTime = model.i_good_time.Value;
                            bool isNew = false;
                            // Returns the member's count row for this item and sets isNew.
                            mem_items_time_data items_time_data = MemberManager.Instance.GetItemsTimeData(model, member, item.f_retail_price.Value, ref isNew);
                            // A null row skips this item's detail record, receipt line and count,
                            // but the item still appears in goodMsgList below.
                            if (items_time_data != null)
                            {
                                // When isNew is false the row is added as a new entity. When it is
                                // true the row is attached and marked Modified so SaveChanges
                                // updates it.
                                if (!isNew)
                                {
                                    context.mem_items_time_data.Add(items_time_data);
                                }
                                else
                                {
                                    context.mem_items_time_data.Attach(items_time_data);
                                    context.Entry(items_time_data).State = EntityState.Modified;
                                }

                                // Stores the item's running total after this recharge on the
                                // detail, and the same value goes on the receipt line.
                                model.i_now_total_time = items_time_data.i_total_time.Value;
                                context.mem_recharge_time_detail_record.Add(model);

                                RechargeTimeItem.ItemTotalTime = items_time_data.i_total_time.Value;
                                rechargeTimeModel.RechargeTimeItemModelList.Add(RechargeTimeItem);
                                // Adds only counts that produced a row. For example, 5 + 2 gives a
                                // successTime of 7.
                                successTime += item.i_recharge_count;
                                RechargeTimeRecordDetailList.Add(model);
                            }

                            // Builds one entry per item in the form name[no][count 次];, for
                            // example "Cut[A1][5次];".
                            goodMsgList = string.Concat(goodMsgList, item.v_name, "[", item.v_no, "]", "[", item.i_recharge_count.ToString(), "次];");
                        }

                        // Raises the member's overall count by successTime. Attaching the member
                        // as Modified makes the same SaveChanges write it, for example 20 + 7 =
                        // 27.
                        member.i_total_time = member.i_total_time + successTime;
                        context.mem_data.Attach(member);
                        context.Entry(member).State = EntityState.Modified;
                        // A false result returns before SaveChanges, so nothing in this context is
                        // saved. The caller then reports failure and removes the header.
                        bool isUpdateMemberProfileTimeResult = VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberProfileTime(member, m_memRechargeTimeRecordModel, RechargeTimeRecordDetailList, successTime, "");
                        if (!isUpdateMemberProfileTimeResult)
                        {
                            return false;
                        }
                        // Appends the member's new overall count, for example " + 合计:27次;".
                        goodMsgList += " + 合计:" + member.i_total_time.ToString() + "次;";
                        //记录会员次数操作日志
                        string opStr = string.Format("收银员{0}[{1}]为会员{2}[{3}]充次成功,充次记录:{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, member.v_name, member.v_no, goodMsgList);
                        // The listed client types all write the same log entry. Any other client
                        // type writes none here.
                        switch (PublicVariables.CurrentClientType)
                        {
                            case QuaviNex.Common.SoftVersion.ClientType.TOLLEN:
                                SystemLogger.InsertLoggerToSystem("会员充次操作", opStr, 0);
                                break;
                            case QuaviNex.Common.SoftVersion.ClientType.DESKTOP:
                            case QuaviNex.Common.SoftVersion.ClientType.PET:
                            case QuaviNex.Common.SoftVersion.ClientType.HZDESKTOP:
                            case QuaviNex.Common.SoftVersion.ClientType.SQUARE:
                                SystemLogger.InsertLoggerToSystem("会员充次操作", opStr, 0);
                                break;
                        }
                        string paylog = string.Format("收银员{0}[{1}]为会员充次成功,充次记录:{2},支付金额{3},支付方式{4},支付日期{5}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, goodMsgList, m_memRechargeTimeRecordModel.f_pay_money, m_memRechargeTimeRecordModel.v_pay_kind_name, DateTime.Now);
                        SystemLogger.InsertLoggerToSystem("会员充次操作", paylog, 0);

                        // Receives the context so that the operator record can join this
                        // transaction's SaveChanges.
                        MemberManager.Instance.addMemberOperatorRecord(member, MemberProfileManager.MemberOperationType.MemberOperationTypeCCTime, context, 0, goodMsgList, 0, 0, 0, successTime);

                        List <emp_commission_record> commissionRecords = new List<emp_commission_record>();
                        // Commission rows are built only when the employee commission setting is
                        // "1".
                        var empCommissionType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
                        if (empCommissionType == "1")
                        {
                            foreach (var item in EmpCommissionRecordList)
                            {
                                // Entries without an employee are skipped.
                                if (item == null || null == item.empMemModel)
                                {
                                    continue;
                                }
                                else
                                {
                                    emp_commission_record record = new emp_commission_record();
                                    record.f_commission_money = item.fixedMoney;
                                    record.f_commission_rate_money = item.rateMoney;
                                    // Each commission counts one goods unit, valued at the whole
                                    // pay amount.
                                    record.f_goods_amount = zrl;
                                    record.f_goods_money = m_memRechargeTimeRecordModel.f_pay_money;
                                    record.f_goods_total_money = record.f_goods_money;
                                    var empTcType = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                                    // A commission type of "1" takes the fixed amount. Any other
                                    // value takes the rate amount and works out a percentage, so
                                    // 15 on 150 paid gives (15 / 150) × 100 = 10.
                                    if (empTcType == "1")
                                    {
                                        record.f_money = item.fixedMoney;
                                        record.i_commission_way = 1;
                                    }
                                    else
                                    {
                                        record.f_money = item.rateMoney;
                                        record.i_commission_way = 0;
                                        // A zero amount or zero payment gives a rate of 0 instead
                                        // of dividing by zero.
                                        if (record.f_money == 0 || record.f_goods_money == 0)
                                        {
                                            record.i_commission_rate = 0;
                                        }
                                        else
                                        {

                                            record.i_commission_rate
                                                = (int)((record.f_money / record.f_goods_money) * tcfzr);
                                        }
                                    }

                                    record.v_goods_name = "充时充次";
                                    record.i_commission_kind = 2;
                                    // i_commission_rate is set again here from item.rate, so this
                                    // value is what gets stored in both branches.
                                    record.i_commission_rate = (int)item.rate;
                                    record.i_operation_type = 1;
                                    record.i_operator_pk = PublicVariables.CurrentUser.pk;
                                    record.t_create_time = DateTime.Now;
                                    record.v_mem_name = member.v_name;
                                    record.v_mem_no = member.v_no;
                                    record.v_mem_type_name = member.v_hy_lx_name;
                                    record.v_mem_type_no = member.v_hy_lx_no;
                                    record.v_operator_name = PublicVariables.CurrentUser.v_name;
                                    record.v_staff_name = item.empMemModel.v_name;
                                    record.v_staff_no = item.empMemModel.v_no;
                                    record.i_staff_pk = item.empMemModel.pk;
                                    record.v_dd_no = billsNo;
                                    // Correlate type 2 together with the header pk links each
                                    // commission to this recharge.
                                    record.i_correlate_type = 2;
                                    record.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                                    commissionRecords.Add(record);
                                }
                            }
                        }

                        if (commissionRecords != null && commissionRecords.Count > 0)
                        {
                            context.emp_commission_record.AddRange(commissionRecords);
                        }

                        // One SaveChanges writes the count rows, the details, the member, the
                        // commissions and whatever the operator record added to the context, and
                        // the commit follows.
                        int num = context.SaveChanges();
                        dbContextTransaction.Commit();
                        // The uploads run only when rows were saved. If SaveChanges returns 0 the
                        // data is committed but result stays false.
                        if (num > 0)
                        {
                            result = true;
                            //上传员工提成
                            WebServiceManager.Instance.batchAddEmpCommissionRecord(commissionRecords);

                            WebServiceManager.Instance.UpdateBossMemberProfileTime(m_memRechargeTimeRecordModel.pk);
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception is logged. Before the commit it rolls back and leaves
                        // result false; the caller then reports failure and deletes the stored
                        // header record.
                        string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(this.GetType(), "会员充次保存错误：" + msg, ex);
                        if (!result)
                        {
                            dbContextTransaction.Rollback();
                        }
                    }
                }
            }
            return result;
        }



        /// <summary>
        /// Opens the payment dialog for the given amount and bill number. It returns false when no
        /// dialog could be created or when the dialog reports that payment did not succeed.
        /// </summary>
        private bool ZenrarenPayFormFunction(decimal payMoney, string billsNo)
        {
            bool result = true;
            VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge.TZXPayFormWindow ftzxPayFormWindow = VeltaVia.Modules.TzxPayManager.TzxPayManager.Instance.initTzxPayForm();
            if (null == ftzxPayFormWindow)
            {
                return false;
            }
            ftzxPayFormWindow.m_payMoney = payMoney;
            ftzxPayFormWindow.currentBillsNo = billsNo;
            ftzxPayFormWindow.Owner = this;
            ftzxPayFormWindow.ShowDialog();
            if (!ftzxPayFormWindow.isPaySuccess)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 查询框按键事件，按键间隔过长时清空输入内容。
        /// </summary>
        private void zenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // With manual input allowed, every key is kept.
            if (IsSearch)
            {
                return;
            }
            DateTime time = DateTime.Now;
            // A key more than 50 ms after the previous one clears the box before the key lands, so
            // only a fast burst of input survives. Keys at 0, 20 and 40 ms build up text, but a
            // key 200 ms later starts over.
            if (time.Subtract(this.LastReadTime).TotalMilliseconds > 50.0)
            {
                this.zenrarenTextBoxExSearch.Text = "";
            }
            // Updated on every key, so the gap is always measured from the key just before.
            this.LastReadTime = time;
        }
        #endregion

        /// <summary>
        /// Delegate types that let Dispatcher.Invoke pass the reader's callback arguments to the
        /// UI-thread handlers.
        /// </summary>
        private delegate void IdentifyFingerJobCallBack(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        private delegate void FingerprintDeviceOpenCallBackDelegate(FingerprintDeviceOpenCode openCode);
    }
}
