/*
 * Lets an operator find a member by search text, IC card read or fingerprint match, then choose
 * packages and counts in SelectPackageSubitemWindow. It saves the top-up by crediting each package
 * item's count to the member. The member on screen is held in currentMemModel, and the dialog's
 * choices come back in m_SelectItemInfo, m_memRechargeTimeRecordModel, BillsEmpComms and
 * m_PackageDetailDic. tzxButtonDel_Click runs the save through AddPackageOrder. That method may
 * take payment first, stores the header record, writes the package, detail, member and commission
 * rows in one transaction, and then syncs to the web service. On success the voucher in
 * packageModel can be printed and initData resets the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.MemberManagement;
using GarviTro;
using QuaviNex.Common;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.RadioButtons;
using FenteTia.Controls.CheckBoxs;
using FenteTia.Controls.Labels;
using FenteTia.Controls.Buttons;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules;
using System.Collections.ObjectModel;
using System.Data.Entity;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.TzxPayManager;
using VeltaVia.Modules.MemberManager;
using QuaviNex.Device;
using QuaviNex.Log;
using ElmeVia.Modules.WebManager;
using System.Windows.Input;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.Common;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.BLL.GoodsManagement;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting;
using ElmeVia.Modules.SMSFunction;
using VallaNia.Modules.MemRechargePackagePrintManager.MemRechagePackagePrint;
using VeltaVia.ViewModels.BackgroundViewModels.EmployeeSetViewModels;
using CommonFunction = VeltaVia.Modules.Common.CommonFunction;

namespace VeltaVia.Views.BackgroundViews.MemberManagement.MemberCharge
{
    /// <summary>
    /// MemPackageTimeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemPackageTimeWindow : WindowBase
    {
        /// <summary>
        /// The member from the last accepted lookup; setMemInfoContent sets it, initData clears it,
        /// and the add and save buttons refuse to go on while it is null.
        /// </summary>
        private mem_data currentMemModel = null; // 当前会员

        /// <summary>
        /// Packages chosen in SelectPackageSubitemWindow; the grid binds to this list, and
        /// AddPackageOrder prices and saves one package row per entry.
        /// </summary>
        public List<PackageItemInfo> m_SelectItemInfo = new List<PackageItemInfo>(); // 选中的套餐
        /// <summary>
        /// Header record of the top-up, filled by the select dialog and completed in
        /// AddPackageOrder; its pk links every package, detail and commission row written
        /// afterwards.
        /// </summary>
        public mem_recharge_time_record m_memRechargeTimeRecordModel = null; // 充值次数记录

        /// <summary>
        /// Read from the card-medium setting in initCardTypeContent; the values 0, 1 and 2 select
        /// the three lookup radio buttons.
        /// </summary>
        private int iChongZhiType = 0; // 会员充值方式
        /// <summary>
        /// Cleared only when the manual-input setting is exactly "0"; while it is true,
        /// tzxTextBoxExSearch_KeyDown leaves typed text alone.
        /// </summary>
        private bool bIsManualInputCardNoEnable = true; // 是否启用会员卡号手动输入
        /// <summary>
        /// Commission entries handed back by the select dialog; they become emp_commission_record
        /// rows only when the commission setting is "1".
        /// </summary>
        private ObservableCollection<empCommissionModel> BillsEmpComms = new ObservableCollection<empCommissionModel>();//单据对应的员工提成

        /// <summary>
        /// Package details keyed by package number v_no and filled by the select dialog;
        /// AddPackageOrder uses an entry when present and otherwise loads the details through
        /// MarketingProgramManager.
        /// </summary>
        private Dictionary<string, List<sale_package_detail>> m_PackageDetailDic = new Dictionary<string, List<sale_package_detail>>();

        /// <summary>
        /// Voucher data built during AddPackageOrder and serialized to JSON for printing after a
        /// successful save.
        /// </summary>
        private PackageModel packageModel = null;
        /// <summary>
        /// Time of the previous key press in the search box, compared with the next one to tell
        /// card-reader bursts from typing.
        /// </summary>
        private DateTime cardScanLastTime = DateTime.Now;
        public MemPackageTimeWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings are applied first so the chosen radio button is already checked when
            // initData decides whether the search button is visible.
            this.initCardTypeContent();

            this.initData();
        }

        /// <summary>
        /// 获取当前设置的会员卡类型
        /// </summary>
        private void initCardTypeContent()
        {
            try
            {
                // Reloads the member settings from the database so the two lookups below see
                // current values.
                MemberManagerParameterSetting.UpdateMemberManagerParameterSettingFromDatabase();

                string settingContent = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_chongzhi_card_medium);
                if (settingContent != null)
                {
                    // A non-numeric setting makes Convert.ToInt32 throw; the exception lands in
                    // the catch below and no radio button is changed.
                    iChongZhiType = Convert.ToInt32(settingContent);
                    // Checking a radio button raises its Checked event, so the matching handler
                    // below also lays out the search controls and resets the form; values other
                    // than 0, 1 and 2 check none.
                    switch (iChongZhiType)
                    {
                        case 0:
                            this.tzxRadioButtonCiTiaoCard.IsChecked = true;
                            break;
                        case 1:
                            this.tzxRadioButtonICCard.IsChecked = true;
                            break;
                        case 2:
                            this.tzxRadioButtonZhiwenCard.IsChecked = true;
                            break;
                    }
                }

                string strValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
                // Any other value, or a missing setting, keeps manual card-number entry enabled.
                if (strValue != null && strValue == "0")
                {
                    bIsManualInputCardNoEnable = false;
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message.
                string inner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(MemPackageTimeWindow), "获取会员充值设置数据：信息出错" + inner, ex);
            }
        }

        /// <summary>
        /// 初始化所有的数据
        /// </summary>
        private void initData()
        {
            // Clears every member field shown in the form.
            tzxTextBoxExMemberCode.Text = "";
            tzxTextBoxExMemberName.Text = "";
            tzxTextBoxExMemberNum.Text = "";
            TextBoxTotalMoney.Text = "";
            TextBoxMemType.Text = "";
            TextBoxJiFen.Text = "";
            TextBoxState.Text = "";
            TextBoxValidity.Text = "";
            tzxTextBoxExSearch.Text = "";
            // With the member, record and both lists emptied, the next tzxButtonAdd_Click opens
            // the dialog in non-edit mode.
            currentMemModel = null;
            packageModel = null;
            m_SelectItemInfo.Clear(); // 绑定集合
            // Setting ItemsSource to null drops the binding so the emptied list leaves no stale
            // rows.
            tzxDataGrid.ItemsSource = null; // 清空数据和绑定
            m_memRechargeTimeRecordModel = null; // 充值记录记录体
            BillsEmpComms.Clear(); // 员工提成
            // Only the search-text mode keeps the search button; the IC card and fingerprint modes
            // hide it.
            tzxButtonExSearch.Visibility = tzxRadioButtonCiTiaoCard.IsChecked == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden; // 刷卡方式以外隐藏查找按钮
        }

        /// <summary>
        /// 设置搜索方式控件
        /// </summary>
        /// <param name="btn">需要显示的按钮</param>
        private void setSearchLayoutStyle(ZenrarenButtonSave btn)
        {
            // Every switch of lookup mode discards the current member and selection.
            initData();
            // Both buttons are hidden so that only the one passed in shows again; null leaves both
            // hidden, which the fingerprint mode relies on.
            tzxButtonExSearch.Visibility = System.Windows.Visibility.Hidden;
            tzxButtonExReadCard.Visibility = System.Windows.Visibility.Hidden;
            if (btn != null)
            {
                btn.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 设置会员卡信息控件的内容
        /// </summary>
        /// <param name="memModel">会员卡数据实体</param>
        private void setMemInfoContent(mem_data memModel)
        {
            // A member that fails the status check is ignored, and the previous currentMemModel
            // and field contents stay as they were.
            if (!MemberManager.Instance.checkMemberUseStatus(memModel))
            {
                return;
            }
            currentMemModel = memModel;
            tzxTextBoxExMemberCode.Text = memModel.v_no; // 会员编号
            // Shows the name followed by the mobile in full-width parentheses, or the bare name
            // when no mobile is stored.
            tzxTextBoxExMemberName.Text = string.IsNullOrEmpty(memModel.v_mobile) ? memModel.v_name : memModel.v_name + "（" + memModel.v_mobile + "）"; // 姓名
            tzxTextBoxExMemberNum.Text = memModel.v_card_no; // 卡号
            TextBoxTotalMoney.Text = memModel.f_total_money.Value.ToString("N2"); // 余额
            TextBoxMemType.Text = memModel.v_hy_lx_name; // 会员类型
            TextBoxJiFen.Text = memModel.f_total_jifen.Value.ToString(); // 积分
            TextBoxState.Text = MemberProfileManager.Instance.getCardStatusName(memModel.i_card_status.Value); // 卡状态
            // An i_qyyxq of 0 is shown as "不限"; any other value shows the date part of
            // t_youxiao_time.
            TextBoxValidity.Text = memModel.i_qyyxq == 0 ? "不限" : memModel.t_youxiao_time.Value.ToShortDateString(); // 有效期至
        }
        // 读卡按钮
        private void tzxButtonExReadCard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The button stays disabled during the read so a second click cannot start another
            // read, and both exit paths enable it again.
            tzxButtonExReadCard.IsEnabled = false;
            bool bFlag = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!bFlag)
            {
                tzxButtonExReadCard.IsEnabled = true;
                return;
            }

            // After a successful read, the card number is taken from MwrfCard.vipCardID; the web
            // member lookup must succeed before the local record is loaded by that number.
            if (MemberManager.SelectWebMemberInfo(MwrfCard.vipCardID, 1, true))
            {
                mem_data memModel = MemberProfileManager.Instance.getZLModelByCardNoModel(MwrfCard.vipCardID);
                // The status is checked here and again inside setMemInfoContent.
                if (MemberManager.Instance.checkMemberUseStatus(memModel))
                {
                    setMemInfoContent(memModel);
                }
            }
            tzxButtonExReadCard.IsEnabled = true;
        }

        private void tzxRadioButtonSetting_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the print-setting dialog modally over this window.
            MemberPrintSettingWindow window = new Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// 查询会员按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxButtonExSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Releases any member lock held from an earlier search before a new member is looked
            // up.
            MemberLockManager.Instance.UnLockMemeber();
            if (tzxTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.Instance.WaringMessageBox("搜索信息", "搜索内容不能为空");
                return;
            }
            bool isHasFinger = false;
            mem_data memModel = MemberManager.searchMemberModel(tzxTextBoxExSearch.Text.Trim(), this, ref isHasFinger);
            // When searchMemberModel sets isHasFinger, the search ends here without touching the
            // form.
            if (isHasFinger)
            {
                return;
            }
            if (memModel != null)
            {
                // Members with i_card_type 1 or i_web_shop 1 are discarded and treated like a
                // member that was not found.
                if (memModel.i_card_type == 1)
                {
                    memModel = null;
                }
                if (memModel != null && memModel.i_web_shop == 1)
                {
                    memModel = null;
                }
            }
            if (memModel != null)
            {
                string memno = memModel.v_no;
                string cardno = memModel.v_card_no;
                // The member must be lockable for a top-up; when GetMemberStatus returns false,
                // the form keeps its previous contents.
                bool flag = MemberLockManager.Instance.GetMemberStatus(memno, cardno, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Recharge);
                if (flag == false)
                {
                    return;
                }
            }
            // A null member is still passed on here, leaving the outcome to the status check in
            // setMemInfoContent.
            this.setMemInfoContent(memModel);

            // 日志记录
            string loggerContent = string.Format("操作人【{0}】工号【{1}】,会员充值操作，执行 '关键字【查找卡】' 完成", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.HuiYuanChongZhi, loggerContent, 0);
        }

        /// <summary>
        /// 指纹验证完成事件
        /// </summary>
        void doFingerprintVerificationCompleteEvent(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // The fingerprint library reports through this callback; Dispatcher.Invoke runs the
            // handler on the window's UI thread, since WPF controls may only be touched from the
            // thread that owns them.
            this.Dispatcher.Invoke(new LibFingerprint_VerificationCompleteEventHandler(setVerificationCompleteText), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }
        void setVerificationCompleteText(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // A result that arrives after the operator has switched to another lookup mode is
            // dropped.
            if (tzxRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }
            /* 指纹验证完成事件 */
            String InfoString = String.Format("会员充值操作：指纹验证完成事件，验证结果={0}，验证时指纹的相似度={1}", bVerificationSuccess, nIdentifyScore);
            LogHelper.WriteDebugLog(typeof(MemPackageTimeWindow), InfoString);
            if (bVerificationSuccess)
            {
                // A successful result with a null or empty template is ignored without a message.
                if (strIdentifyFingerprintBase64 != null && strIdentifyFingerprintBase64.Length > 0)
                {
                    mem_data memModel = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    if (memModel != null)
                    {
                        // The matched member is synced from the web first; on failure nothing is
                        // shown, and otherwise the local record is reloaded by pk to pick up the
                        // synced data.
                        if (MemberManager.SelectWebMemberInfo(memModel.v_card_no, 1, true) == false)
                        {
                            return;
                        }
                        memModel = MemberProfileManager.Instance.getZLModel(memModel.pk);
                    }
                    // Reached with a null member when no stored fingerprint matched.
                    setMemInfoContent(memModel);
                }
            }
            else
            {
                MessageBoxHelper.Instance.WaringMessageBox("验证失败", "指纹验证失败");
            }
        }
        /// <summary>
        /// 指纹设备打开完毕回调（关闭指纹设备时也会触发本事件）
        /// </summary>
        void doFingerprintDeviceOpenCompleteEvent(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Marshals the open result to the UI thread in the same way as the verification
            // callback.
            this.Dispatcher.Invoke(new LibFingerprint_DeviceOpenCompleteEventHandler(setDeviceOpenCompleteText), openCode);
        }
        void setDeviceOpenCompleteText(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            if (openCode != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                /* 启动设备异常 */
                MessageBoxHelper.Instance.WaringMessageBox("信息提示", "指纹设备启动异常");
            }
        }

        /// <summary>
        /// 二代证件阅读器选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRadioButtonICCard_Checked(object sender, RoutedEventArgs e)
        {
            // The IC card mode shows only the read button and hides the search text entry.
            this.setSearchLayoutStyle(this.tzxButtonExReadCard);
            labelXSearchDescribe.Visibility = Visibility.Hidden; // 隐藏搜索关键字Label
            tzxTextBoxExSearch.Visibility = Visibility.Hidden; // 隐藏搜索文本框
        }
        // 刷卡
        private void tzxRadioButtonCiTiaoCard_Checked(object sender, RoutedEventArgs e)
        {
            // The search-text mode shows the search button and puts focus in the search box for
            // scanned or typed input.
            this.setSearchLayoutStyle(tzxButtonExSearch);
            labelXSearchDescribe.Visibility = Visibility.Visible; // 显示搜索关键字Label
            tzxTextBoxExSearch.Visibility = Visibility.Visible; // 显示搜索文本框
            this.tzxTextBoxExSearch.GetFocus();
        }

        /// <summary>
        /// 指纹扫描选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxRadioButtonZhiwenCard_Checked(object sender, RoutedEventArgs e)
        {
            // The fingerprint mode shows no button, while the search box stays visible with its
            // text selected.
            setSearchLayoutStyle(null); // 隐藏所有按钮
            labelXSearchDescribe.Visibility = Visibility.Visible; // 显示搜索关键字Label
            tzxTextBoxExSearch.Visibility = Visibility.Visible; // 显示搜索文本框
            tzxTextBoxExSearch.Focus();
            tzxTextBoxExSearch.SelectAll();

            // Verification starts only when at least one member has a stored fingerprint; the
            // result comes back through doFingerprintVerificationCompleteEvent.
            List<string> allFingerList = MemberProfileManager.Instance.getFingerMemberFingerList();
            if (allFingerList != null && allFingerList.Count > 0)
            {
                // 验证指纹结果
                FingerReaderManager.FingerprintVerification(allFingerList, new FingerReaderManager.FingerprintVerificationCompleteDelegate(doFingerprintVerificationCompleteEvent), new FingerReaderManager.FingerprintDeviceOpenDelegate(doFingerprintDeviceOpenCompleteEvent));
            }
        }

        /// <summary>
        /// Returns false when no payment form can be created or when the modal form closes without
        /// isPaySuccess set; the bill number ties the payment to the order being saved.
        /// </summary>
        private bool openTzxPayWindow(decimal money, string billsNo)
        {
            bool isSuccess = true; // 是否支付成功
            TZXPayFormWindow payFormWindow = TzxPayManager.Instance.initTzxPayForm();
            if (payFormWindow == null)
            {
                return false;
            }
            payFormWindow.m_payMoney = money; // 需要支付的金额
            payFormWindow.currentBillsNo = billsNo;  // 单据号
            payFormWindow.Owner = this;
            payFormWindow.ShowDialog();

            // 支付成功或者失败
            if (!payFormWindow.isPaySuccess)
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// 按关键字查找会员信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxTextBoxExSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Pressing search in the box runs the same lookup as the search button.
            this.tzxButtonExSearch_Click(null, null);
        }

        /// <summary>
        /// 动态生成DataGrid序号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tzxDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is labelled 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void tzxButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adding packages needs a member first, because the saved rows copy the member's card
            // and number.
            if (currentMemModel == null)
            {
                MessageBoxHelper.Instance.WaringMessageBox("操作提示", "请选择会员");

                return;
            }

            SelectPackageSubitemWindow window = new SelectPackageSubitemWindow();
            // Any earlier dialog result opens the dialog in edit mode; the item and commission
            // lists are passed as new copies, while the record model and detail dictionary are
            // passed as the same instances.
            if (m_memRechargeTimeRecordModel != null || (m_SelectItemInfo != null && m_SelectItemInfo.Count > 0)
                || (BillsEmpComms != null && BillsEmpComms.Count > 0))
            {
                window.EmpCommissionRecordList = new ObservableCollection<empCommissionModel>(BillsEmpComms);
                window.m_SelectItemInfo = new List<PackageItemInfo>(m_SelectItemInfo);
                window.m_memRechargeTimeRecordModel = m_memRechargeTimeRecordModel;
                window.m_PackageDetailDic = m_PackageDetailDic;
                window.isEdit = true;
            }
            else
            {
                window.isEdit = false;
            }

            window.Owner = this;
            window.ShowDialog();
            // Results are taken over only when the dialog is confirmed; on cancel the previous
            // selection stays.
            if (window.DialogResult == true)
            {
                m_memRechargeTimeRecordModel = window.m_memRechargeTimeRecordModel;
                this.m_SelectItemInfo = window.m_SelectItemInfo;
                BillsEmpComms = window.EmpCommissionRecordList;
                this.m_PackageDetailDic = window.m_PackageDetailDic;
            }
            // The grid is rebound either way so it shows whichever list is current.
            tzxDataGrid.ItemsSource = m_SelectItemInfo;
        }

        private void tzxButtonDel_Click(object sender, RoutedEventArgs e)
        {
            if (currentMemModel == null)
            {
                MessageBoxHelper.Instance.WaringMessageBox("操作提示", "请选择会员");
                return;
            }
            // Saving needs at least one package and a header record from the select dialog;
            // without the record, the click does nothing.
            if (m_SelectItemInfo == null || m_SelectItemInfo.Count == 0)
            {
                MessageBoxHelper.Instance.WaringMessageBox("操作提示", "请先添加计次套餐");
                return;
            }

            if (m_memRechargeTimeRecordModel == null)
            {
                return;
            }

            // AddPackageOrder does the payment and the whole save; printing, SMS and logging below
            // happen only when it reports success.
            if (AddPackageOrder())
            {
                if (tzxCheckBoxPrintVoucher.IsChecked.GetValueOrDefault())
                {
                    // The voucher is printed from packageModel, which AddPackageOrder filled
                    // during this save.
                    PrintManager.MemReChagePackagePrint(QuaviNex.Common.JsonHelper.ToJson(packageModel));
                }
                // An SMS goes out only when i_send_sms is 0 and the member has a mobile number.
                if (currentMemModel.i_send_sms == 0 && !string.IsNullOrEmpty(currentMemModel.v_mobile))
                {
                    List<mem_data> allMemList = new List<mem_data> { currentMemModel };
                    SMSFunctionManager.SendSMSPackageRechargeTime(allMemList, m_memRechargeTimeRecordModel);
                }
                MessageBoxHelper.Instance.WaringMessageBox("操作提示", "操作成功");

                string loggerContent = string.Format("操作人[{0}]工号[{1}],计次套餐充值操作，会员[{2}]卡号[{3}]充套餐成功！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, currentMemModel.v_name, currentMemModel.v_card_no);
                // Client types not listed here write no log entry.
                switch (PublicVariables.CurrentClientType)
                {
                    case SoftVersion.ClientType.OrdinaryTZX:
                        SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.GellocTC, loggerContent, 0);
                        break;
                    case SoftVersion.ClientType.HuiYuan:
                        SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerContent, 0);
                        break;
                    case SoftVersion.ClientType.MobileTZX:
                        SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerContent, 0);
                        break;
                    case SoftVersion.ClientType.OrderCenter:
                        SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerContent, 0);
                        break;
                    case SoftVersion.ClientType.QueueClient:
                        SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerContent, 0);
                        break;
                }
                // Resets the form for the next member once everything is done.
                initData();

            }
            else
            {
                MessageBoxHelper.Instance.WaringMessageBox("操作提示", "会员充值操作取消");
                // A header that AddPackageOrder already stored (pk above 0) is deleted, so a
                // cancelled or failed top-up leaves no header behind.
                if (m_memRechargeTimeRecordModel.pk > 0)
                {
                    MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                }
            }
        }

        /// <summary>
        /// 添加会员计次套餐充值记录
        /// </summary>
        private bool AddPackageOrder()
        {
            // Goods quantity written to every commission row.
            int pcs = 1;

            // Scales a money ratio to a whole-number percentage in the rate branch below.
            int Percentage = 100;
            //能不能添加成功的标志位
            bool IsAddSuccess = false;
            // One unique number serves both as the payment bill number and as the order number
            // v_dd_no on the header.
            string OrderNo = CommonFunction.getUniquenessIDString();
            // Pay kind 15 with a positive amount goes through the payment form before any database
            // work, and a cancelled payment returns false with nothing written; a null f_pay_money
            // fails the comparison and skips payment.
            if(m_memRechargeTimeRecordModel.i_pay_kind == 15 && (m_memRechargeTimeRecordModel.f_pay_money > decimal.Zero))
            {
                if(!openTzxPayWindow(m_memRechargeTimeRecordModel.f_pay_money.Value, OrderNo))
                {
                    return IsAddSuccess;
                }
            }
            // Zero with two decimal places until the sum below replaces it.
            Decimal allRate = new Decimal(0, 0, 0, false, 2);
            // Kept so the member's in-memory total can be restored if the save fails.
            var originalTotalTime = currentMemModel.i_total_time;
            using (zenraren_vip_proEntitiesConn dbconn = new zenraren_vip_proEntitiesConn())
            {
                using (DbContextTransaction tran = dbconn.Database.BeginTransaction())
                {
                    try
                    {
                        // List value of the selection. For example, package A at price 100 with
                        // count 2 and package B at 50 with count 1 give 250, which is the base for
                        // splitting the paid amount over the packages.
                        allRate = m_SelectItemInfo.Sum(e => (decimal)e.i_recharge_count * e.f_price);
                        m_memRechargeTimeRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;
                        // The header always gets type 3, the current operator, the member's card,
                        // type and name, and cleared status fields, whatever the dialog put there.
                        m_memRechargeTimeRecordModel.i_type = 3;
                        m_memRechargeTimeRecordModel.v_card_no = currentMemModel.v_card_no;
                        m_memRechargeTimeRecordModel.v_hy_lx_name = currentMemModel.v_hy_lx_name;
                        m_memRechargeTimeRecordModel.v_hy_lx_no = currentMemModel.v_hy_lx_no;
                        m_memRechargeTimeRecordModel.v_hy_name = currentMemModel.v_name;
                        m_memRechargeTimeRecordModel.v_hy_no = currentMemModel.v_no;
                        m_memRechargeTimeRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;

                        m_memRechargeTimeRecordModel.v_dd_no = OrderNo;
                        m_memRechargeTimeRecordModel.i_zenraren_status = 0;
                        m_memRechargeTimeRecordModel.f_money = allRate; // 当前充值次数记录总额
                        emp_shift currentShiftModel = PublicVariables.CurrentShiftModel;
                        if (currentShiftModel != null)
                        {
                            m_memRechargeTimeRecordModel.i_jb_pk = currentShiftModel.pk;
                            m_memRechargeTimeRecordModel.v_jb_name = currentShiftModel.v_jiaoban_name;
                        }
                        m_memRechargeTimeRecordModel.i_delete = 0;
                        m_memRechargeTimeRecordModel.i_revocation_type = 0;
                        // The header is stored through MemberProfileManager before the loop, and
                        // its pk is then read as i_correlate_pk for every package, detail and
                        // commission row.
                        MemberProfileManager.Instance.AddRechargeTimeRecord(m_memRechargeTimeRecordModel);

                        packageModel = new PackageModel();
                        packageModel.MemCardNo = m_memRechargeTimeRecordModel.v_card_no;
                        packageModel.MemName = m_memRechargeTimeRecordModel.v_hy_name;
                        packageModel.MemTypeName = m_memRechargeTimeRecordModel.v_hy_lx_name;
                        packageModel.Operator = PublicVariables.CurrentUser.v_name;
                        packageModel.Money = m_memRechargeTimeRecordModel.f_pay_money.GetValueOrDefault();
                        packageModel.PayName = m_memRechargeTimeRecordModel.v_pay_kind_name;
                        packageModel.DateTime = DateTime.Now;
                        packageModel.Remark = m_memRechargeTimeRecordModel.v_mark;
                        // Each package adds one item here, holding one line per detail for the
                        // voucher.
                        packageModel.RechargeTimeItemModelList = new List<PackageItemModel>();

                        // Collects only the detail rows whose time data was found, for
                        // IsUpdateMemberProfileTime.
                        List<mem_recharge_time_detail_record> allDetailList = new List<mem_recharge_time_detail_record>(); // 所有成功的明细
                        mem_recharge_package_record packageRecord = null;
                        // Sum of the item counts actually credited, added to the member's
                        // i_total_time after the loop.
                        int totalCount = 0;
                        PackageItemModel recordPackageModel = null;
                        string remark = "";
                        foreach (var recordModel in m_SelectItemInfo)
                        {
                            packageRecord = new mem_recharge_package_record();
                            packageRecord.v_mark = recordModel.v_mark;
                            packageRecord.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                            packageRecord.i_delete = 0;
                            packageRecord.i_now_total_time = 0;
                            packageRecord.i_operator_pk = PublicVariables.CurrentUser.pk;
                            packageRecord.i_package_pk = recordModel.pk;
                            packageRecord.i_package_time = recordModel.i_recharge_count;
                            packageRecord.t_create_time = DateTime.Now;
                            packageRecord.v_card_no = currentMemModel.v_card_no;
                            packageRecord.v_hy_no = currentMemModel.v_no;
                            packageRecord.v_mem_name = currentMemModel.v_name;
                            packageRecord.v_operator_name = PublicVariables.CurrentUser.v_name;
                            packageRecord.v_package_name = recordModel.v_name;
                            packageRecord.v_package_no = recordModel.v_no;
                            packageRecord.f_price = recordModel.f_price;
                            // The paid amount is split in proportion to list value. With 200 paid
                            // and allRate 250, A gets 100*2*(200/250) = 160 and B gets 40, so the
                            // shares add up to the payment. When allRate is zero, f_money is left
                            // unset.
                            if (allRate != decimal.Zero)
                            {
                                packageRecord.f_money = recordModel.f_price * (decimal)recordModel.i_recharge_count *
                                    (m_memRechargeTimeRecordModel.f_pay_money / allRate);

                                if (recordModel.i_recharge_count != 0)
                                {
                                    // Per-unit price after the split, 160 / 2 = 80 for A; skipped
                                    // when the count is zero.
                                    packageRecord.f_modify_price = packageRecord.f_money / (decimal)recordModel.i_recharge_count;
                                }
                            }

                            dbconn.mem_recharge_package_record.Add(packageRecord);

                            recordPackageModel = new PackageItemModel();
                            recordPackageModel.ItemName = "【套餐明细】" + recordModel.v_name;
                            recordPackageModel.ItemTime = recordModel.i_recharge_count;
                            recordPackageModel.PackageDetailsItemModelList = new List<PackageDetailsItemModel>();


                            List<sale_package_detail> allPackageDetailList = null;
                            // Details cached by the dialog take priority over a fresh database
                            // lookup.
                            if (m_PackageDetailDic.ContainsKey(recordModel.v_no))
                            {
                                allPackageDetailList = m_PackageDetailDic[recordModel.v_no];
                            }
                            else
                            {
                                allPackageDetailList = MarketingProgramManager.Instance.GetPackageDetailModelListByPackageNo(recordModel.v_no);
                            }
                            // A package without details is still saved as a package row, but adds
                            // nothing to the voucher, the remark or the member's total.
                            if (allPackageDetailList == null)
                            {
                                continue;
                            }


                            // Detail list value for this package. Details X at 30 with count 2 and
                            // Y at 40 with count 1, bought twice, give (60+40)*2 = 200.
                            decimal allDetailCountRate = allPackageDetailList.Sum(e => (decimal)e.f_price.Value * (decimal)e.i_count.Value
                                * (decimal)recordModel.i_recharge_count);


                            PackageDetailsItemModel packageDetailModelItem = null;
                            foreach (var detailModel in allPackageDetailList)
                            {
                                mem_recharge_time_detail_record detailModelItem = null;
                                // Zero with one decimal place; either branch below replaces it
                                // with the item's retail price.
                                decimal price = new decimal(0, 0, 0, false, 1);
                                packageDetailModelItem = new PackageDetailsItemModel();
                                // An i_type of 0 refers to a service item; any other value refers
                                // to goods.
                                if (detailModel.i_type == 0)
                                {
                                    base_server_item_info itemsModel = GoodsManagement.Instance.GetServiceItemModel((int)detailModel.i_good_pk);
                                    if (itemsModel == null)
                                    {
                                        MessageBoxHelper.Instance.WaringMessageBox("操作提示", "计次套餐：" + detailModel.v_good_name + "（" + detailModel.v_good_no + ",服务项目已不存在，请取消相关计次套餐添加");
                                        // Returning here leaves the transaction uncommitted, and
                                        // the caller's failure branch deletes the header stored
                                        // earlier.
                                        return false;
                                    }
                                    detailModelItem = new mem_recharge_time_detail_record();

                                    detailModelItem.v_good_no = itemsModel.v_no;
                                    detailModelItem.i_good_pk = itemsModel.pk;
                                    detailModelItem.v_good_name = itemsModel.v_name;
                                    detailModelItem.v_good_no = itemsModel.v_no;
                                    detailModelItem.v_good_type_name = itemsModel.v_type_name;
                                    price = itemsModel.f_retail_price.Value;
                                }
                                else
                                {
                                    base_goods_info goodsModel = GoodsManagement.Instance.GetGoodsModel((int)detailModel.i_good_pk);
                                    if (goodsModel == null)
                                    {
                                        MessageBoxHelper.Instance.WaringMessageBox("操作提示", "计次套餐：" + detailModel.v_good_name + "（" + detailModel.v_good_no + ",商品已不存在，请取消相关计次套餐添加");
                                        return false;
                                    }
                                    detailModelItem = new mem_recharge_time_detail_record();

                                    detailModelItem.v_good_no = goodsModel.v_no;
                                    detailModelItem.i_good_pk = goodsModel.pk;
                                    detailModelItem.v_good_name = goodsModel.v_name;
                                    detailModelItem.v_good_no = goodsModel.v_no;
                                    detailModelItem.v_good_type_name = goodsModel.v_type_name;
                                    price = goodsModel.f_retail_price.Value;
                                }
                                // The credited count is the detail count times the package count,
                                // 2*2 = 4 for X in the example above.
                                detailModelItem.i_good_time = detailModel.i_count * recordModel.i_recharge_count;
                                detailModelItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                                detailModelItem.t_create_time = DateTime.Now;
                                detailModelItem.v_card_no = currentMemModel.v_card_no;
                                detailModelItem.v_hy_no = currentMemModel.v_no;
                                detailModelItem.v_mark = recordModel.v_mark;
                                detailModelItem.v_mem_name = currentMemModel.v_name;
                                detailModelItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                                detailModelItem.i_type = detailModel.i_type;
                                detailModelItem.i_delete = 0;
                                detailModelItem.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                                // Detail rows link both to the header and to their package through
                                // the package pk.
                                detailModelItem.i_package_pk = packageRecord.i_package_pk;
                                detailModelItem.f_price = detailModel.f_price;
                                if (allDetailCountRate != decimal.Zero)
                                {
                                    // Splits the package's share over its details by list value. X
                                    // gets 4*30*(160/200) = 96 and Y gets 2*40*0.8 = 64, which
                                    // together make the package's 160. With a zero base, f_money
                                    // stays unset.
                                    detailModelItem.f_money = detailModelItem.i_good_time * detailModelItem.f_price *
                                        (packageRecord.f_money / allDetailCountRate);
                                    if (detailModelItem.i_good_time != 0)
                                    {
                                        // Per-use price after the split, 96 / 4 = 24 for X.
                                        detailModelItem.f_modify_price = detailModelItem.f_money / detailModelItem.i_good_time;
                                    }
                                }

                                packageDetailModelItem.ItemDetailsName = detailModelItem.v_good_name;
                                packageDetailModelItem.ItemDetailsTime = detailModelItem.i_good_time.Value;

                                bool isFlag = false;
                                // GetItemsTimeData returns the member's time row for this item,
                                // with isFlag telling whether the row already exists: false means
                                // insert, true means update. A null result skips crediting this
                                // detail, though the detail still appears on the voucher.
                                mem_items_time_data insertModel = MemberManager.Instance.GetItemsTimeData(detailModelItem, currentMemModel, price, ref isFlag);
                                if (insertModel != null)
                                {
                                    if (isFlag == false)
                                    {
                                        MemberProfileManager.Instance.AddItemsTimeData(insertModel);
                                    }
                                    else
                                    {
                                        MemberProfileManager.Instance.UpdateItemsTimeData(insertModel);
                                    }
                                    // Only credited details count toward the member's total.
                                    totalCount = totalCount + detailModel.i_count.Value * recordModel.i_recharge_count;
                                    // Stores the item's balance after this top-up on the detail
                                    // row and on the voucher line.
                                    detailModelItem.i_now_total_time = insertModel.i_total_time.Value;
                                    dbconn.mem_recharge_time_detail_record.Add(detailModelItem);
                                    packageDetailModelItem.ItemDetailsTotalTime = insertModel.i_total_time.Value;
                                    allDetailList.Add(detailModelItem);
                                }
                                recordPackageModel.PackageDetailsItemModelList.Add(packageDetailModelItem);
                                
                            }
                            packageModel.RechargeTimeItemModelList.Add(recordPackageModel);

                            remark = remark + " 【套餐明细】" + recordModel.v_name + "（" + recordModel.v_no+")" + ":" + recordModel.i_recharge_count.ToString() + " ";
                        }
                        // The member is attached and marked modified so SaveChanges in this
                        // context writes the new total.
                        currentMemModel.i_total_time = currentMemModel.i_total_time + totalCount;
                        dbconn.mem_data.Attach(currentMemModel);
                        dbconn.Entry(currentMemModel).State = System.Data.Entity.EntityState.Modified;
                        // 修改会员表中的数据,以及会员记录明细表中的数据、插入会员充值次数记录明细表中的数据
                        if (!MemberManager.IsUpdateMemberProfileTime(currentMemModel, m_memRechargeTimeRecordModel, allDetailList, totalCount, ""))
                        {
                            // When the profile update fails, the stored header is deleted and the
                            // in-memory total restored before returning false.
                            MemberProfileManager.Instance.DeleteRechargeTimeRecord(m_memRechargeTimeRecordModel.pk);
                            currentMemModel.i_total_time = originalTotalTime;
                            return false;
                        }
                        // The remark lists each package as " 【套餐明细】name（no):count " and ends with
                        // the member's new total.
                        remark = remark + " 合计：" + currentMemModel.i_total_time.ToString() + "次";
                        
                        string loggerInfo = string.Format("操作人【{0}】工号【{1}】，会员【{2}】编号【{3}】计次套餐充值成功！{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, currentMemModel.v_name, currentMemModel.v_no, remark);
                        switch (PublicVariables.CurrentClientType)
                        {
                            case SoftVersion.ClientType.OrdinaryTZX:
                                SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.GellocTC, loggerInfo, 0);
                                break;
                            case SoftVersion.ClientType.HuiYuan:
                                SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerInfo, 0);
                                break;
                            case SoftVersion.ClientType.MobileTZX:
                                SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerInfo, 0);
                                break;
                            case SoftVersion.ClientType.OrderCenter:
                                SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerInfo, 0);
                                break;
                            case SoftVersion.ClientType.QueueClient:
                                SystemLogger.InsertLoggerToSystem(SystemLogger.SystemLoggerMenu.H5OrderKey, loggerInfo, 0);
                                break;
                        }
                        List<emp_commission_record> empRecordList = new List<emp_commission_record>()
                        { };


                        // Commission rows are built only when this setting is exactly "1".
                        string isEmpCommission = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_yuan_gong_ti_cheng);
                        if (isEmpCommission == "1")
                        {
                            foreach (var empCommissionModel in BillsEmpComms)
                            {
                                // Entries without a chosen employee are skipped.
                                if(empCommissionModel == null || empCommissionModel.empMemModel == null)
                                {
                                    continue;
                                }
                                emp_commission_record empRecordItem = new emp_commission_record();
                                empRecordItem.f_commission_money = empCommissionModel.fixedMoney;
                                empRecordItem.f_commission_rate_money = empCommissionModel.rateMoney;

                                empRecordItem.f_goods_amount = pcs;
                                // Each commission row refers to the whole paid amount of the
                                // top-up, not to a single package.
                                empRecordItem.f_goods_money = m_memRechargeTimeRecordModel.f_pay_money.Value;
                                empRecordItem.f_goods_total_money = empRecordItem.f_goods_money;
                                string modelValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_emp_commission_type);
                                // A setting of "0" selects fixed-amount commission
                                // (i_commission_way 1); any other value uses the rate amount
                                // (i_commission_way 0).
                                if (modelValue == "0")
                                {// 固定金额提成
                                    empRecordItem.f_money = empCommissionModel.fixedMoney;
                                    empRecordItem.i_commission_way = 1;
                                }
                                else
                                {
                                    empRecordItem.f_money = empCommissionModel.rateMoney;
                                    empRecordItem.i_commission_way = 0;
                                    // A zero amount or a zero paid total gives a rate of 0 instead
                                    // of dividing by zero.
                                    if (empRecordItem.f_money == 0 || empRecordItem.f_goods_money == 0)
                                    {
                                        empRecordItem.i_commission_rate = 0;
                                    }
                                    else
                                    {
                                        empRecordItem.i_commission_rate = (int)(((decimal)empRecordItem.f_money / ((decimal)empRecordItem.f_goods_money)) * Percentage); // 强转100倍
                                    }
                                }

                                empRecordItem.v_goods_name = "会员充值";
                                empRecordItem.i_commission_kind = 2; // 会员充值 类型为2
                                empRecordItem.i_commission_rate = (int)empCommissionModel.rate;//需求更改固定使用员工中所选比例
                                empRecordItem.i_operation_type = 1;
                                empRecordItem.i_operator_pk = PublicVariables.CurrentUser.pk;
                                empRecordItem.t_create_time = DateTime.Now;
                                empRecordItem.v_mem_name = currentMemModel.v_name;
                                empRecordItem.v_mem_no = currentMemModel.v_no;
                                empRecordItem.v_mem_type_name = currentMemModel.v_hy_lx_name;
                                empRecordItem.v_mem_type_no = currentMemModel.v_hy_lx_no;
                                empRecordItem.v_operator_name = PublicVariables.CurrentUser.v_name;
                                empRecordItem.v_staff_name = empCommissionModel.empMemModel.v_name;
                                empRecordItem.v_staff_no = empCommissionModel.empMemModel.v_no;
                                empRecordItem.i_staff_pk = empCommissionModel.empMemModel.pk;
                                empRecordItem.i_delete = 0;
                                empRecordItem.i_correlate_type = 3;
                                empRecordItem.i_correlate_pk = m_memRechargeTimeRecordModel.pk;
                                empRecordList.Add(empRecordItem);
                            }
                        }
                        if (empRecordList != null && empRecordList.Count > 0)
                        {
                            dbconn.emp_commission_record.AddRange(empRecordList);
                        }
                        // SaveChanges writes the package rows, detail rows, member total and
                        // commission rows together, and the transaction is committed whatever
                        // count comes back.
                        int count = dbconn.SaveChanges();
                        tran.Commit();
                        // Success, and the web sync below, need at least one written row; a zero
                        // count returns false, so the caller's failure branch deletes the header.
                        if (count > 0)
                        {
                            IsAddSuccess = true;
                            WebServiceManager.Instance.batchAddEmpCommissionRecord(empRecordList);
                            WebServiceManager.Instance.UpdateBossMemberProfileTime(m_memRechargeTimeRecordModel.pk);
                        }
                    }
                    catch (Exception ex)
                    {
                        string inner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                        LogHelper.WriteErrorLog(typeof(MemPackageTimeWindow), "计次套餐充值保存出错：" + inner, ex);
                        // IsAddSuccess is set only after the commit, so a failing web call
                        // leaves the saved top-up alone.
                        if (!IsAddSuccess)
                        {
                            // Restores the member's in-memory total before the transaction is
                            // rolled back.
                            currentMemModel.i_total_time = originalTotalTime;
                            tran.Rollback();
                        }
                    }
                }
            }


            return IsAddSuccess;
        }

        private void tzxTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // When manual entry is allowed, typed text is never cleared.
            if (bIsManualInputCardNoEnable)
            {
                return;
            }

            DateTime now = DateTime.Now;
            // A gap of more than 50 ms starts a new input burst, so the earlier text is cleared
            // before WPF inserts the key's character. A reader sending keys faster than that fills
            // the box, while typing at about 200 ms per key keeps only the last character.
            if (now.Subtract(this.cardScanLastTime).TotalMilliseconds > 50)
                this.tzxTextBoxExSearch.Text = "";
            this.cardScanLastTime = now;
        }

        /// <summary>
        /// 按ESC键关闭操作窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void WindowBase_Closed(object sender, EventArgs e)
        {
            // Releases the member lock taken during search and detaches the fingerprint callbacks
            // when the window closes.
            MemberLockManager.Instance.UnLockMemeber();
            FingerReaderManager.FreeFingerprintDelegate();
        }

        /// <summary>
        /// Signatures used to wrap the fingerprint handlers for Dispatcher.Invoke.
        /// </summary>
        private delegate void LibFingerprint_VerificationCompleteEventHandler(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        private delegate void LibFingerprint_DeviceOpenCompleteEventHandler(FingerReaderManager.FingerprintDeviceOpenCode openCode);
    }
}
