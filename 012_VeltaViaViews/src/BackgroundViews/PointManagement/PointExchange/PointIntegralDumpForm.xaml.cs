/*
 * Converts a member's points into stored balance. The member is found in one of three ways: by
 * search text (typed by hand or sent by a magnetic card reader), by reading an IC card, or by
 * fingerprint match. Each way ends in setMemberInfo, which fills m_modelMemberInfo and the display
 * fields. Typing an amount previews the money and the points left, using the member type's
 * f_jf_zcz rate. Saving checks the amount, changes the in-memory member, writes the points update,
 * a recharge record and a points record, syncs to the web, prints, logs and closes. Fingerprint
 * results arrive on another thread and are passed to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using GarviTro;
using GarviTro.BLL.MemberManagement;
using FenteTia.Template;
using VeltaVia.Modules.StaticVariables;
using GarviTro.BLL.PointManagement;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using QuaviNex.Common;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Modules.DeviceInterface;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;

namespace VeltaVia.Views.BackgroundViews.PointManagement.PointExchange
{
    /// <summary>
    /// 积分倾倒
    /// </summary>
    public partial class PointIntegralDumpForm : WindowBase
    {
        //会员信息数据
        public mem_data m_modelMemberInfo = null;
        //是否开启输入框卡号自动读取
        private Boolean m_bAutoReadCardNoFromTextBox = true;
        //上次按键时间
        private DateTime m_oLastCheckDateTime = DateTime.Now;

        /// <summary>
        /// These delegate types exist so the fingerprint callbacks, which arrive on a reader
        /// thread, can be wrapped and run on the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void FingerprintVerificationCompleteCallBack(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore);
        private delegate void FingerprintOpenDeviceCallBackFunc(FingerReaderManager.FingerprintDeviceOpenCode openCode);

        /// <summary>
        /// 构造函数
        /// </summary>
        public PointIntegralDumpForm()
        {
            InitializeComponent();

            // The form is a fixed-size dialog: the maximize and minimize buttons are hidden and
            // resizing is turned off.
            this.ShowMaximize = false;
            this.ShowMin = false;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
        }

        #region 事件相关业务代码
        /// <summary>
        /// 窗体初始化数据
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            // Setting IsChecked in code does not raise the WPF Click event, so the magnetic-card
            // click handler does not run here; the search box starts as laid out in XAML, and the
            // member fields are reset just as ClearMemberInfo does.
            this.zenrarenCheckBoxPrintVoucher.IsChecked = true;
            this.zenrarenRadioButtonCiTiaoCard.IsChecked = true;
            m_modelMemberInfo = null;
            this.zenrarenTextBoxExMemberNo.Text = "";
            this.zenrarenTextBoxExSrcPointSum.Text = "";
            this.zenrarenDecimalTextBoxUsePointValue.Focus();
            this.zenrarenTextBoxExPointToMoney.Text = "";
            this.zenrarenTextBoxExLeavePoint.Text = "";
            this.zenrarenTextBoxExLeaveJinEr.Text = "";
            this.zenrarenTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            // The time shows month and day without leading zeros and a 24-hour clock; it is filled
            // when the form loads or a member is set, not when the exchange is saved.
            this.zenrarenTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-M-d HH:mm:ss");

            //是否开启磁条卡号自动输入查询
            string strSettingValue = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_magcard_manual_input_num);
            // A setting of "1" means card numbers are typed by hand, so the KeyDown handler stops
            // clearing the search box. Any other value turns auto-read on. A missing setting
            // leaves the field at its initial true.
            if (null != strSettingValue)
            {
                if (strSettingValue == "1")
                {
                    m_bAutoReadCardNoFromTextBox = false;
                }
                else
                {
                    m_bAutoReadCardNoFromTextBox = true;
                }
            }
        }

        /// <summary>
        /// 类型IC卡
        /// </summary>
        private void zenrarenRadioButtonICCard_Click(object sender, RoutedEventArgs e)
        {
            // IC card mode shows only the read-card button and hides the search label and box. The
            // null checks allow this handler to run before those controls exist.
            ShowSearchButton(this.zenrarenButtonExReadCard);
            if (null != this.labelXSearchDescribe)
            {
                this.labelXSearchDescribe.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (null != this.zenrarenTextBoxExSearch)
            {
                this.zenrarenTextBoxExSearch.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Every mode switch drops the member already loaded, so Save cannot act on a member
            // found in another mode.
            ClearMemberInfo();
        }
        /// <summary>
        /// 类型：磁条卡
        /// </summary>
        private void zenrarenRadioButtonCiTiaoCard_Click(object sender, RoutedEventArgs e)
        {
            // Magnetic card mode shows the search button and focuses the search box, with its text
            // selected, ready for a swipe or typed input.
            ShowSearchButton(this.zenrarenButtonExSearch);
            this.labelXSearchDescribe.Visibility = System.Windows.Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = System.Windows.Visibility.Visible;
            this.zenrarenTextBoxExSearch.Focus();
            this.zenrarenTextBoxExSearch.SelectAll();
            ClearMemberInfo();
        }
        /// <summary>
        /// 类型：指纹卡
        /// </summary>
        private void zenrarenRadioButtonZhiwenCard_Click(object sender, RoutedEventArgs e)
        {
            // Passing null hides both buttons, but the search box stays visible, so a text search
            // still works through its own search event.
            ShowSearchButton(null);
            this.labelXSearchDescribe.Visibility = System.Windows.Visibility.Visible;
            this.zenrarenTextBoxExSearch.Visibility = System.Windows.Visibility.Visible;
            this.zenrarenTextBoxExSearch.Focus();
            this.zenrarenTextBoxExSearch.SelectAll();
            ClearMemberInfo();

            //得到要进行匹配的库中的所有指纹
            List<string> listFinger = MemberProfileManager.Instance.getFingerMemberFingerList();
            // Verification starts only when at least one enrolled fingerprint exists. Otherwise
            // nothing happens and no message is shown. Results come back through the two
            // InAnotherThread callbacks.
            if (null != listFinger && listFinger.Count > 0)
            {
                FingerReaderManager.FingerprintVerification(listFinger, FingerprintVerificationCompleteCallBackInAnotherThread, FingerprintOpenDeviceCallBackFuncInAnotherThread);
            }
        }
        /// <summary>
        /// 查询控件搜索
        /// </summary>
        private void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            // A search from inside the text box runs the same lookup as the query button; sender
            // and args are passed as null because the handler does not read them.
            btnOperationValidate_Click(null, null);
        }
        /// <summary>
        /// 查询
        /// </summary>
        private void btnOperationValidate_Click(object sender, RoutedEventArgs e)
        {
            //如果有解锁操作信息，需要解锁
            MemberLockManager.Instance.UnLockMemeber();
            // The current member is cleared before searching, so Save refuses until a lookup
            // succeeds. The display fields keep their old text until setMemberInfo or
            // ClearMemberInfo runs.
            m_modelMemberInfo = null;
            if (this.zenrarenTextBoxExSearch.Text.Trim().Length == 0)
            {
                MessageBoxHelper.ShowMessageBox("请输入查询值", "提示");
                return;
            }
            Boolean bCanLockOrUnLock = false;
            // searchMemberModel receives the trimmed text and this window. When it sets
            // bCanLockOrUnLock to true, the lookup ends here and no member is set.
            mem_data dataTemp = VeltaVia.Modules.MemberManager.MemberManager.searchMemberModel(this.zenrarenTextBoxExSearch.Text.Trim(), this, ref bCanLockOrUnLock);
            if (bCanLockOrUnLock)
            {
                return;
            }
            //如果是单卡，应在单卡中找卡号，找到后将单卡清除
            if (null != dataTemp && dataTemp.i_card_type == 1)
            {
                // A member with i_card_type 1 is treated as not found, and null goes on to
                // setMemberInfo, where checkMemberUseStatus decides what happens.
                dataTemp = null;
            }
            //查询是否取到相关信息
            if (null != dataTemp)
            {
                string strMemberNo = dataTemp.v_no;
                string strJingBanRen = dataTemp.v_card_no;

                // The lock status is checked by member number and card number with status Other. A
                // false result ends the lookup before any member is set.
                Boolean bCanContinue = MemberLockManager.Instance.GetMemberStatus(strMemberNo, strJingBanRen, QuaviNex.ZenrarenMemLocalServiceProxy.EMemberStatus.Other);
                if (!bCanContinue)
                {
                    return;
                }
            }
            setMemberInfo(dataTemp);
        }
        /// <summary>
        /// 指纹识别完成
        /// </summary>
        private void FingerprintVerificationCompleteCallBackInAnotherThread(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // Dispatcher.Invoke is synchronous, so the reader thread waits until the UI handler
            // returns, including any message box it shows.
            this.Dispatcher.Invoke(new FingerprintVerificationCompleteCallBack(FingerprintVerificationCompleteCallBack01), bVerificationSuccess, strIdentifyFingerprintBase64, nIdentifyScore);
        }
        /// <summary>
        /// 指纹识别完成
        /// </summary>
        private void FingerprintVerificationCompleteCallBack01(bool bVerificationSuccess, string strIdentifyFingerprintBase64, int nIdentifyScore)
        {
            // A result that arrives after the user has left fingerprint mode is dropped, so a late
            // match cannot load a member in another mode.
            if (this.zenrarenRadioButtonZhiwenCard.IsChecked == false)
            {
                return;
            }
            //显示指纹识别结果
            String strLog = String.Format("PointIntegralDumpForm:FingerprintVerificationCompleteCallBack01 bVerificationSuccess={0}, strIdentifyFingerprintBase64.Length={1}, nIdentifyScore={2}", bVerificationSuccess, null == strIdentifyFingerprintBase64 ? 0 : strIdentifyFingerprintBase64.Length, nIdentifyScore);
            // Only the template's length is logged; a null template is logged as length 0.
            LogHelper.WriteDebugLog(typeof(PointIntegralDumpForm), strLog);

            //指纹识别成功
            if (bVerificationSuccess)
            {
                if (null != strIdentifyFingerprintBase64 && strIdentifyFingerprintBase64.Length > 0)
                {
                    // A matched member is first refreshed from the server by card number and then
                    // read again locally by pk, so the form shows the downloaded figures. If the
                    // download fails, no member is set. A success with an empty template does
                    // nothing.
                    mem_data dataTemp = MemberProfileManager.Instance.getZLModelByFinger(strIdentifyFingerprintBase64);
                    if (null != dataTemp)
                    {
                        //在从服务器下载会员信息
                        if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(dataTemp.v_card_no, 1, true))
                        {
                            return;
                        }
                        //重新从本地数据库中获取会员信息
                        dataTemp = MemberProfileManager.Instance.getZLModel(dataTemp.pk);
                    }
                    setMemberInfo(dataTemp);
                }
            }
            //指纹识别失败
            else
            {
                MessageBoxHelper.ShowMessageBox("未找到匹配的指纹会员", "提示");
            }
        }


        /// <summary>
        /// 指纹识别仪连接结果CallBack，应用在AnotherThread上
        /// </summary>
        /// <param name="openCode"></param>
        private void FingerprintOpenDeviceCallBackFuncInAnotherThread(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // As with the verification callback, Invoke blocks the calling thread until the
            // message (if any) is dismissed.
            this.Dispatcher.Invoke(new FingerprintOpenDeviceCallBackFunc(FingerprintOpenDeviceCallBackFunc01), openCode);
        }

        /// <summary>
        /// 指纹识别仪连接结果CallBack，应用在本线程上
        /// </summary>
        /// <param name="openCode"></param>
        private void FingerprintOpenDeviceCallBackFunc01(FingerReaderManager.FingerprintDeviceOpenCode openCode)
        {
            // Every open code other than DeviceOpenSuccess leads to the same message. Nothing here
            // tries to open the device again.
            if (openCode != FingerReaderManager.FingerprintDeviceOpenCode.DeviceOpenSuccess)
            {
                MessageBoxHelper.ShowMessageBox("指纹仪打开失败，请连接指纹仪");
            }
        }
        #endregion

        #region 方法区

        /// <summary>
        /// 清空会员信息
        /// </summary>
        private void ClearMemberInfo()
        {
            // Resets the form to the state it has after loading, but leaves the card mode and the
            // print choice as they are.
            m_modelMemberInfo = null;
            this.zenrarenTextBoxExMemberNo.Text = "";
            this.zenrarenTextBoxExSrcPointSum.Text = "";
            this.zenrarenDecimalTextBoxUsePointValue.Focus();
            this.zenrarenTextBoxExPointToMoney.Text = "";
            this.zenrarenTextBoxExLeavePoint.Text = "";
            this.zenrarenTextBoxExLeaveJinEr.Text = "";
            this.zenrarenTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            this.zenrarenTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-M-d HH:mm:ss");
        }

        /// <summary>
        /// 切换查询按钮
        /// </summary>       
        private void ShowSearchButton(ZenrarenButtonSave oButton)
        {
            //按钮状态
            this.zenrarenButtonExSearch.Visibility = System.Windows.Visibility.Collapsed;
            // Both buttons are hidden first, so at most one is visible afterwards. Passing null,
            // as fingerprint mode does, leaves both hidden.
            this.zenrarenButtonExReadCard.Visibility = System.Windows.Visibility.Collapsed;

            if (null != oButton)
            {
                oButton.Visibility = System.Windows.Visibility.Visible;
            }
            //清空查询内容
            if (null != this.zenrarenRadioButtonCiTiaoCard && this.zenrarenRadioButtonCiTiaoCard.IsChecked == false)
            {
                this.zenrarenTextBoxExSearch.Text = "";
            }
        }
        /// <summary>
        /// setMemberInfo
        /// </summary>      
        private void setMemberInfo(mem_data pModelMemberInfo)
        {
            // If the use-status check fails, nothing changes, and the form keeps whatever member
            // it held before (null after a search).
            if (!VeltaVia.Modules.MemberManager.MemberManager.Instance.checkMemberUseStatus(pModelMemberInfo))
            {
                return;
            }
            //会员类型数据
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(pModelMemberInfo.v_hy_lx_no);

            // The member type is required because its f_jf_zcz rate drives both the preview and
            // the saved conversion. A missing type is reported, and the member is not set.
            if (null == lxModel)
            {
                MessageBoxHelper.ShowMessageBox("抱歉,没有找到会员类型表，请确认会员类型表是否已经被删除", "提示");
                return;
            }
            this.m_modelMemberInfo = pModelMemberInfo;
            this.zenrarenTextBoxExMemberNo.Text = pModelMemberInfo.v_no;
            // Points and balance are shown from the member record. The converted-money and
            // points-left previews are emptied and refill only when the amount text changes.
            this.zenrarenTextBoxExSrcPointSum.Text = pModelMemberInfo.f_total_jifen.ToString();

            this.zenrarenDecimalTextBoxUsePointValue.Focus();
            this.zenrarenTextBoxExPointToMoney.Text = "";
            this.zenrarenTextBoxExLeavePoint.Text = "";
            this.zenrarenTextBoxExLeaveJinEr.Text = pModelMemberInfo.f_total_money.ToString();

            this.zenrarenTextBoxExOperator.Text = PublicVariables.CurrentUser.v_name;
            this.zenrarenTextBoxExOperationTime.Text = DateTime.Now.ToString("yyyy-M-d HH:mm:ss");
        }

        /// <summary>
        /// 读取IC卡
        /// </summary>
        private void btnOperationReadCard_Click(object sender, RoutedEventArgs e)
        {
            // Reading the card fills MwrfCard.vipCardID. That ID is used first to download the
            // member from the server and then to load it from the local store. Any failure stops
            // quietly here.
            Boolean bRet = ICCardFunction.ReadInfoFromICCard(true, true);
            if (!bRet)
            {
                return;
            }
            if (!VeltaVia.Modules.MemberManager.MemberManager.SelectWebMemberInfo(QuaviNex.Device.MwrfCard.vipCardID, 1, true))
            {
                return;
            }
            //IC卡查询会员
            mem_data oMemData = MemberProfileManager.Instance.getZLModelByCardNoModel(QuaviNex.Device.MwrfCard.vipCardID);
            setMemberInfo(oMemData);
        }
        /// <summary>
        /// 确定
        /// </summary>
        private void btnOperationSave_Click(object sender, RoutedEventArgs e)
        {
            // Save needs a member and an amount greater than 0 and no more than f_total_jifen. For
            // example, with 500 points, an entry of 500 passes and 501 is rejected.
            if (null == m_modelMemberInfo)
            {
                MessageBoxHelper.ShowMessageBox("请先选择会员", "提示");
                return;
            }
            if (this.zenrarenDecimalTextBoxUsePointValue.InputValue <= 0)
            {
                MessageBoxHelper.ShowMessageBox("兑换积分数额必须是大于0的数", "提示");
                return;
            }
            if (this.zenrarenDecimalTextBoxUsePointValue.InputValue > m_modelMemberInfo.f_total_jifen)
            {
                MessageBoxHelper.ShowMessageBox("可用积分值不足，请重新输入", "提示");
                return;
            }
            // The member type is read again; if it is now missing, Save returns without a message.
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(m_modelMemberInfo.v_hy_lx_no);
            if (null == lxModel)
            {
                return;
            }
            //积分模型
            mem_integral integralModel = new mem_integral();
            integralModel.t_create_time = DateTime.Now;
            integralModel.v_card_no = m_modelMemberInfo.v_card_no;
            integralModel.v_hy_lx_name = m_modelMemberInfo.v_hy_lx_name;
            integralModel.v_hy_lx_no = m_modelMemberInfo.v_hy_lx_no;
            integralModel.v_hy_name = m_modelMemberInfo.v_name;
            integralModel.v_hy_no = m_modelMemberInfo.v_no;
            integralModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            integralModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            integralModel.i_kind = 7; // 积分倾倒：积分转余额（积分兑换类 6 礼品、7 倾倒、10 代金券）
            // The change is stored as a negative value, so entering 300 points records -300.
            integralModel.f_value = -this.zenrarenDecimalTextBoxUsePointValue.InputValue;
            // Money is the points divided by f_jf_zcz. For example, 300 points at a rate of 100
            // gives 3. A rate of 0 gives 0 money, yet the points are still deducted.
            integralModel.f_exchange_money = lxModel.f_jf_zcz == 0 ? 0 : this.zenrarenDecimalTextBoxUsePointValue.InputValue / lxModel.f_jf_zcz;
            // The converted money raises both the total balance and the gift balance, and f_value
            // is negative, so the point total falls by the amount entered. These in-memory changes
            // are made before the update call and are undone if that call or hyJfAdd fails, so a
            // retry starts from the original figures.
            m_modelMemberInfo.f_total_money = m_modelMemberInfo.f_total_money + integralModel.f_exchange_money;
            m_modelMemberInfo.f_zs_money = m_modelMemberInfo.f_zs_money + integralModel.f_exchange_money;//修改赠送余额
            m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen + integralModel.f_value;

            // The member's points and money are updated first; if this returns false, nothing else
            // is written and the in-memory member is put back to its original figures.
            if (!VeltaVia.Modules.MemberManager.MemberManager.IsUpdateMemberIntegral(this.m_modelMemberInfo, integralModel))
            {
                m_modelMemberInfo.f_total_money = m_modelMemberInfo.f_total_money - integralModel.f_exchange_money;
                m_modelMemberInfo.f_zs_money = m_modelMemberInfo.f_zs_money - integralModel.f_exchange_money;
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - integralModel.f_value;
                return;
            }
            //添加会员充值记录
            createMemChongzhi(integralModel);

            // The points record is stored after the member update and the recharge record. Its
            // result decides between the success path and the branch that undoes the in-memory
            // changes.
            bool bRet = IntegralManager.Instance.hyJfAdd(integralModel);
            if (bRet)
            {
                //更新WEB
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberIntegral(integralModel.pk);

                // This is the first of two success messages; the second, further down, gives the
                // figures.
                MessageBoxHelper.ShowMessageBox("积分倾倒成功", "提示");

                //记录日志信息(操作日志)
                String strLogString = String.Format("操作员：{0};操作员工号：{1};对会员卡号为：{2}的会员进行了倾倒积分,操作积分{3},", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, integralModel.v_card_no, this.zenrarenTextBoxExSrcPointSum.Text);
                SystemLogger.InsertLoggerToSystem("积分倾倒", strLogString, 0);
            }
            else
            {
                m_modelMemberInfo.f_total_money = m_modelMemberInfo.f_total_money - integralModel.f_exchange_money;
                m_modelMemberInfo.f_zs_money = m_modelMemberInfo.f_zs_money - integralModel.f_exchange_money;
                m_modelMemberInfo.f_total_jifen = m_modelMemberInfo.f_total_jifen - integralModel.f_value;
                MessageBoxHelper.ShowMessageBox("积分倾倒失败", "提示");
                return;
            }

            //修改会员的积分和金额
            MemberProfileManager.Instance.UpdateMemJiFen(m_modelMemberInfo);
            // The local profile's points and money are written from the in-memory member, which
            // already holds the adjusted totals.
            MemberProfileManager.Instance.UpdateMemMoney(m_modelMemberInfo);
            //打印凭据
            if (this.zenrarenCheckBoxPrintVoucher.IsChecked == true)
            {
                // The print data is JSON with two keys, jfModel and m_modelMemberInfo, holding the
                // points record and the adjusted member.
                Dictionary<string, object> tagObject = new Dictionary<string, object>();
                tagObject.Add("jfModel", integralModel);
                tagObject.Add("m_modelMemberInfo", m_modelMemberInfo);
                PrintManager.MemberIntegralOperationPrint(JsonHelper.ToJson(tagObject));
            }
            // f_value shows as negative here; for example, 300 points appears as -300.
            MessageBoxHelper.ShowInfoMessageBox(String.Format("倾倒积分成功\r\n倾倒积分值：{0}\r\n转入的金额为：{1}的余额", integralModel.f_value, integralModel.f_exchange_money), "提示");
            //记录会员积分操作日志
            string strlog = String.Format("操作员： {0} ； 工号： {1} ； 对会员： {4} ； 卡号： {5} 进行积分倾倒操作，倾倒积分值： {2} ； 转入金额为： {3} 的余额；", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, integralModel.f_value, integralModel.f_exchange_money, integralModel.v_hy_name, integralModel.v_hy_no);

            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem("积分倾倒", strlog, 0);


            // The window closes only on full success; each failure path returns earlier and leaves
            // it open for another try.
            this.Close();
        }

        /// <summary>
        /// Records the conversion as a recharge: nothing is paid, and the whole amount is both this
        /// recharge and a donation. It then syncs the recharge to the web and saves an operator
        /// record. Because it runs after the in-memory change, the totals copied here are the
        /// post-exchange figures.
        /// </summary>
        private void createMemChongzhi(mem_integral integralModel)
        {
            //会员充值记录
            mem_recharge_record rechargeModel = new mem_recharge_record();
            rechargeModel.f_benci_money = integralModel.f_exchange_money;
            rechargeModel.f_donate_money = integralModel.f_exchange_money;
            rechargeModel.f_pay_money = 0;
            // Cash, gift and total balances are snapshots taken after the exchange amount has been
            // added.
            rechargeModel.f_sc_total_money = m_modelMemberInfo.f_sc_money;
            rechargeModel.f_zs_total_money = m_modelMemberInfo.f_zs_money;
            rechargeModel.f_total_money = m_modelMemberInfo.f_total_money;
            rechargeModel.i_operator_pk = integralModel.i_operator_pk;
            rechargeModel.v_card_no = m_modelMemberInfo.v_card_no;
            rechargeModel.v_hy_lx_name = m_modelMemberInfo.v_hy_lx_name;
            rechargeModel.v_hy_lx_no = m_modelMemberInfo.v_hy_lx_no;
            rechargeModel.v_hy_name = m_modelMemberInfo.v_name;
            rechargeModel.v_hy_no = m_modelMemberInfo.v_no;
            rechargeModel.v_mark = integralModel.v_mark;
            rechargeModel.v_operator_name = integralModel.v_operator_name;
            rechargeModel.v_pay_kind_name = "积分倾倒";
            rechargeModel.i_pay_kind = GarviTro.BLL.MemberManagement.MemberProfileManager.PAYKIND_JIFEN_COL;
            rechargeModel.t_pay_time = DateTime.Now;
            // Shift fields are filled only while a shift is open; otherwise they stay at their
            // defaults.
            if (null != PublicVariables.CurrentShiftModel)
            {
                rechargeModel.i_jb_pk = PublicVariables.CurrentShiftModel.pk;
                rechargeModel.v_jb_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            }
            rechargeModel.i_operation_type = (int)MemberProfileManager.MemberOperationType.MemberOperationTypeJFDH;

            MemberProfileManager.Instance.hyCzjlAdd(rechargeModel);

            //更新WEB
            ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateBossMemberProfileMoney(rechargeModel.pk);

            using (zenraren_vip_proEntitiesConn oDBConnection = new zenraren_vip_proEntitiesConn())
            {
                // f_benci_money and f_donate_money were both set just above to the exchange
                // amount, and that value is passed here as the changed, donated and recharge
                // amounts. The record is saved in its own connection, which is disposed at the end
                // of the block.
                VeltaVia.Modules.MemberManager.MemberManager.Instance.addMemberOperatorRecord(m_modelMemberInfo, GarviTro.BLL.MemberManagement.MemberProfileManager.MemberOperationType.MemberOperationTypeJFDH, oDBConnection, rechargeModel.f_benci_money.Value, "积分倾倒", 0, rechargeModel.f_donate_money.Value, rechargeModel.f_benci_money.Value, 0);
                oDBConnection.SaveChanges();
            }

        }

        /// <summary>
        /// SrcPointSum 值改变
        /// </summary>
        private void zenrarenDecimalTextBoxUsePointValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The preview runs only while a member with a known type is loaded; before that,
            // typing changes nothing.
            if (null == m_modelMemberInfo)
            {
                return;
            }
            if (null == zenrarenDecimalTextBoxUsePointValue.Text)
            {
                return;
            }
            mem_type lxModel = MemberProfileManager.Instance.getLxModel(m_modelMemberInfo.v_hy_lx_no);
            if (null == lxModel)
            {
                return;
            }
            // With a rate of 0, the money preview keeps its previous text instead of showing a
            // result.
            if (lxModel.f_jf_zcz != 0)
            {
                this.zenrarenTextBoxExPointToMoney.Text = (this.zenrarenDecimalTextBoxUsePointValue.InputValue / lxModel.f_jf_zcz).ToString();
            }
            // Points left are the total minus the input; for example, 500 - 120 shows 380. An
            // entry above the total shows a negative figure, which Save then rejects.
            this.zenrarenTextBoxExLeavePoint.Text = (m_modelMemberInfo.f_total_jifen - this.zenrarenDecimalTextBoxUsePointValue.InputValue).ToString();
        }
        #region 读取磁条卡
        /// <summary>
        /// 键盘事件
        /// </summary>
        private void zenrarenTextBoxExSearch_KeyDown(object sender, KeyEventArgs e)
        {
            //磁条卡输入
            if (!m_bAutoReadCardNoFromTextBox)
            {
                // When card numbers are typed by hand, keystrokes are left alone.
                return;
            }
            DateTime oNow = DateTime.Now;
            // A card reader sends its characters in a quick burst. A key that comes more than 50
            // ms after the previous one clears the box before that key is added, so each swipe
            // starts fresh. For example, keys at 0 ms and 30 ms are kept together, but after a 200
            // ms pause the box clears.
            if (oNow.Subtract(m_oLastCheckDateTime).TotalMilliseconds > 50)
                this.zenrarenTextBoxExSearch.Text = "";
            m_oLastCheckDateTime = oNow;

            return;
        }
        #endregion
        #region 打印设置
        /// <summary>
        /// 打印设置
        /// </summary>
        private void btnShowXufeiXsm_Click(object sender, RoutedEventArgs e)
        {
            // Opens the print settings as a modal dialog owned by this form, so it stays on top
            // and blocks this form until it closes.
            VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow oWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.ParameterSetting.MemberPrintSettingWindow();
            oWindow.Owner = this;
            oWindow.ShowDialog();
        }
        #endregion
        #region WindowEvent
        /// <summary>
        /// The fingerprint callbacks are released when the form closes, whatever card mode was last
        /// in use.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            //关闭指纹仪
            FingerReaderManager.FreeFingerprintDelegate();
        }
        #endregion
        #endregion
    }
}
